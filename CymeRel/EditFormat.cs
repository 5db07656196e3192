/*
 * A dialog that edits the column layout and date, time and separator options of ASCII data files,
 * and packs them into one ¬-separated text string. Column order is set with two rows of
 * HeaderFormat tiles kept in one list: the used row comes first, then the unused row. Combo boxes,
 * check boxes and text boxes hold the remaining options. A constructor starts from defaults, from
 * defaults for a folder's data type, or from a saved string. In each, the image table is filled
 * before the header arrays are replaced, and Init builds the tiles only after those arrays are
 * final. Combo, separator-text and tile changes call DisplayASCIIExample, which rebuilds the
 * string through GetFormatSettings, the same method behind FormatSettings.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using VirtualFileSystem;
using DataIO;
using Charting;
using Indicators;
using Tools;


namespace CymeRel
{
	public class EditFormat : System.Windows.Forms.Form
	{


		public const int DEFAULT_TYPE = 0;
		public const int INTRA_DAY_TYPE = 1;
		public const int DAILY_TYPE = 2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxColumnSeperator;
		private System.Windows.Forms.CheckBox checkBoxIncludeHeader;
		private System.Windows.Forms.Label labelUnUsedItems;
		private System.Windows.Forms.Label labelUsedItems;
		private System.Windows.Forms.GroupBox groupBoxHeader;
		private System.Windows.Forms.ComboBox comboBoxTime;
		private System.Windows.Forms.ComboBox comboBoxDateSeperator;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox comboBoxDate;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.GroupBox groupBoxDateTimeFormat;
		private System.Windows.Forms.TextBox textBoxFileExtention;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.ComboBox comboBoxColumnSeperator;
		private System.Windows.Forms.CheckBox checkBoxUserDefinedColumnSeperator;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.CheckBox checkBoxAllData;
		private System.Windows.Forms.TextBox textBoxDaySpan;
		private IContainer components;

		/// <summary>
		/// Sizes of the two tile rows; grid holds the used tiles at indices 0 to maxUsedHeaders-1
		/// and the unused tiles right after them, so every index into grid depends on these two
		/// values.
		/// </summary>
		private int maxUsedHeaders = 10;
		private int maxUnUsedHeaders = 10;
		/// <summary>
		/// Pixels added to the image size to get a tile's size, so a 52x16 image gives 54x19 tiles.
		/// </summary>
		private int tileBorderWidth = 2;
		private int tileBorderHeight = 3;
		private ArrayList grid = new ArrayList();
		/// <summary>
		/// Default column order; InitImageHash pairs each name with the image list entry at the
		/// same position, so image i is shown for the i-th name.
		/// </summary>
		private string[] usedHeader = { "date", "symbol", "period", "time", "open", 
										 "high", "low","close",
										 "volume" , "OInt" };
		/// <summary>
		/// A single blank name fills no tile, because Init skips blank names.
		/// </summary>
		private string[] unUsedHeader = { "" };
		/// <summary>
		/// Holds the last string built by GetFormatSettings.
		/// </summary>
		private string format = "";
		private string dataType = "";
		/// <summary>
		/// Stays false until every combo box has a selection; DisplayASCIIExample checks it because
		/// GetFormatSettings reads SelectedItem of each combo.
		/// </summary>
		private bool formInit = false;
		private Hashtable imageHashTable = new Hashtable();
		private Color usedBackgroundColor = SystemColors.ControlLight;
		private Color unUsedBackgroundColor = SystemColors.ControlDark;


		/// <summary>
		/// With dataType left blank, the time combo and the day-span controls end up disabled. Init
		/// runs before ResetComboBoxes here, and formInit keeps the combo events fired during the
		/// reset from building the string early.
		/// </summary>
		public EditFormat()
		{
			InitializeComponent();
			InitImageHash();
			Init();
			ResetComboBoxes();
			DisplayASCIIExample();
		}


		public EditFormat(Folder folder)
		{
			InitializeComponent();

			// Runs before the switch, so the image keys come from the default names. A data type
			// matched by no case keeps the field-initialiser headers.
			InitImageHash();
			dataType = CymeRelFolder.DataType(folder);
			switch (dataType)
			{
				case CymeRelFolder.INTRADAY_DATA :
				{
					usedHeader = StockData.FormatData.DEFAULT_INTRADAY_USED_HEADER;
					unUsedHeader = StockData.FormatData.DEFAULT_INTRADAY_UNUSED_HEADER;
					break;
				}
				case CymeRelFolder.DAILY_DATA :
				{
					usedHeader = StockData.FormatData.DEFAULT_DAILY_USED_HEADER;
					unUsedHeader = StockData.FormatData.DEFAULT_DAILY_UNUSED_HEADER;
					break;
				}
				case CymeRelFolder.LIVE_DATA :
				{
					usedHeader = StockData.FormatData.DEFAULT_DAILY_USED_HEADER;
					unUsedHeader = StockData.FormatData.DEFAULT_DAILY_UNUSED_HEADER;
					break;
				}
			}
			Init();
			ResetComboBoxes();
			DisplayASCIIExample();

		}
		/// <summary>
		/// ResetComboBoxes comes first so the saved values overwrite its index-0 defaults.
		/// SetFormatSettings comes before Init because it replaces the header arrays that Init lays
		/// onto the tiles, and combo events fired meanwhile do nothing while grid is still empty.
		/// </summary>
		public EditFormat(string compressedFormat, string dataType)
		{
			this.dataType = dataType;
			InitializeComponent();
			InitImageHash();
			ResetComboBoxes();
			SetFormatSettings(compressedFormat);
			Init();
			DisplayASCIIExample();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EditFormat));
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxColumnSeperator = new System.Windows.Forms.TextBox();
			this.checkBoxIncludeHeader = new System.Windows.Forms.CheckBox();
			this.labelUnUsedItems = new System.Windows.Forms.Label();
			this.labelUsedItems = new System.Windows.Forms.Label();
			this.groupBoxHeader = new System.Windows.Forms.GroupBox();
			this.label4 = new System.Windows.Forms.Label();
			this.checkBoxUserDefinedColumnSeperator = new System.Windows.Forms.CheckBox();
			this.comboBoxColumnSeperator = new System.Windows.Forms.ComboBox();
			this.comboBoxTime = new System.Windows.Forms.ComboBox();
			this.comboBoxDateSeperator = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.comboBoxDate = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.groupBoxDateTimeFormat = new System.Windows.Forms.GroupBox();
			this.textBoxFileExtention = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.checkBoxAllData = new System.Windows.Forms.CheckBox();
			this.textBoxDaySpan = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.groupBoxHeader.SuspendLayout();
			this.groupBoxDateTimeFormat.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(170, 84);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 16);
			this.label1.TabIndex = 4;
			this.label1.Text = "Column seperator";
			// 
			// textBoxColumnSeperator
			// 
			this.textBoxColumnSeperator.Enabled = false;
			this.textBoxColumnSeperator.Location = new System.Drawing.Point(458, 82);
			this.textBoxColumnSeperator.Name = "textBoxColumnSeperator";
			this.textBoxColumnSeperator.Size = new System.Drawing.Size(21, 20);
			this.textBoxColumnSeperator.TabIndex = 3;
			this.textBoxColumnSeperator.Text = ";";
			this.textBoxColumnSeperator.TextChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
			this.textBoxColumnSeperator.Leave += new System.EventHandler(this.textBoxColumnSeperator_Leave);
			this.textBoxColumnSeperator.Enter += new System.EventHandler(this.textBoxColumnSeperator_Leave);
			// 
			// checkBoxIncludeHeader
			// 
			this.checkBoxIncludeHeader.Checked = true;
			this.checkBoxIncludeHeader.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxIncludeHeader.Location = new System.Drawing.Point(8, 84);
			this.checkBoxIncludeHeader.Name = "checkBoxIncludeHeader";
			this.checkBoxIncludeHeader.Size = new System.Drawing.Size(128, 16);
			this.checkBoxIncludeHeader.TabIndex = 2;
			this.checkBoxIncludeHeader.Text = "Include header in file";
			this.checkBoxIncludeHeader.CheckedChanged += new System.EventHandler(this.checkBoxIncludeHeader_CheckedChanged);
			// 
			// labelUnUsedItems
			// 
			this.labelUnUsedItems.Location = new System.Drawing.Point(8, 52);
			this.labelUnUsedItems.Name = "labelUnUsedItems";
			this.labelUnUsedItems.Size = new System.Drawing.Size(48, 24);
			this.labelUnUsedItems.TabIndex = 1;
			this.labelUnUsedItems.Text = "Unused Items";
			// 
			// labelUsedItems
			// 
			this.labelUsedItems.Location = new System.Drawing.Point(8, 20);
			this.labelUsedItems.Name = "labelUsedItems";
			this.labelUsedItems.Size = new System.Drawing.Size(32, 24);
			this.labelUsedItems.TabIndex = 0;
			this.labelUsedItems.Text = "Used Items";
			// 
			// groupBoxHeader
			// 
			this.groupBoxHeader.BackColor = System.Drawing.SystemColors.Control;
			this.groupBoxHeader.Controls.Add(this.label4);
			this.groupBoxHeader.Controls.Add(this.textBoxColumnSeperator);
			this.groupBoxHeader.Controls.Add(this.checkBoxUserDefinedColumnSeperator);
			this.groupBoxHeader.Controls.Add(this.comboBoxColumnSeperator);
			this.groupBoxHeader.Controls.Add(this.label1);
			this.groupBoxHeader.Controls.Add(this.checkBoxIncludeHeader);
			this.groupBoxHeader.Controls.Add(this.labelUnUsedItems);
			this.groupBoxHeader.Controls.Add(this.labelUsedItems);
			this.groupBoxHeader.Location = new System.Drawing.Point(12, 12);
			this.groupBoxHeader.Name = "groupBoxHeader";
			this.groupBoxHeader.Size = new System.Drawing.Size(608, 112);
			this.groupBoxHeader.TabIndex = 0;
			this.groupBoxHeader.TabStop = false;
			this.groupBoxHeader.Text = "ASCII Data Column Format";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(345, 84);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(17, 15);
			this.label4.TabIndex = 7;
			this.label4.Text = "or";
			// 
			// checkBoxUserDefinedColumnSeperator
			// 
			this.checkBoxUserDefinedColumnSeperator.Location = new System.Drawing.Point(370, 85);
			this.checkBoxUserDefinedColumnSeperator.Name = "checkBoxUserDefinedColumnSeperator";
			this.checkBoxUserDefinedColumnSeperator.Size = new System.Drawing.Size(89, 15);
			this.checkBoxUserDefinedColumnSeperator.TabIndex = 6;
			this.checkBoxUserDefinedColumnSeperator.Text = "User-defined";
			this.checkBoxUserDefinedColumnSeperator.CheckedChanged += new System.EventHandler(this.checkBoxUserDefinedColumnSeperator_CheckedChanged);
			// 
			// comboBoxColumnSeperator
			// 
			this.comboBoxColumnSeperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxColumnSeperator.Items.AddRange(new object[] {
																		 ";",
																		 ",",
																		 "SPACE",
																		 "TAB"});
			this.comboBoxColumnSeperator.Location = new System.Drawing.Point(268, 82);
			this.comboBoxColumnSeperator.Name = "comboBoxColumnSeperator";
			this.comboBoxColumnSeperator.Size = new System.Drawing.Size(68, 21);
			this.comboBoxColumnSeperator.TabIndex = 5;
			// 
			// comboBoxTime
			// 
			this.comboBoxTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxTime.ItemHeight = 13;
			this.comboBoxTime.Items.AddRange(new object[] {
															  "HHMM",
															  "HH:MM",
															  "HHhMM",
															  "HH-MM"});
			this.comboBoxTime.Location = new System.Drawing.Point(527, 20);
			this.comboBoxTime.Name = "comboBoxTime";
			this.comboBoxTime.Size = new System.Drawing.Size(64, 21);
			this.comboBoxTime.TabIndex = 6;
			this.comboBoxTime.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
			// 
			// comboBoxDateSeperator
			// 
			this.comboBoxDateSeperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDateSeperator.ItemHeight = 13;
			this.comboBoxDateSeperator.Items.AddRange(new object[] {
																	   "None",
																	   "/",
																	   "\\",
																	   "-"});
			this.comboBoxDateSeperator.Location = new System.Drawing.Point(268, 20);
			this.comboBoxDateSeperator.Name = "comboBoxDateSeperator";
			this.comboBoxDateSeperator.Size = new System.Drawing.Size(56, 21);
			this.comboBoxDateSeperator.TabIndex = 5;
			this.comboBoxDateSeperator.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(459, 24);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(68, 16);
			this.label5.TabIndex = 3;
			this.label5.Text = "Time Format";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(12, 24);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(68, 16);
			this.label3.TabIndex = 1;
			this.label3.Text = "Date Format";
			// 
			// comboBoxDate
			// 
			this.comboBoxDate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDate.ItemHeight = 13;
			this.comboBoxDate.Items.AddRange(new object[] {
															  "YYYYMMDD",
															  "YYYYDDMM",
															  "DDMMYYYY",
															  "MMDDYYYY",
															  "YYMMDD",
															  "YYDDMM",
															  "DDMMYY",
															  "MMDDYY"});
			this.comboBoxDate.Location = new System.Drawing.Point(80, 20);
			this.comboBoxDate.Name = "comboBoxDate";
			this.comboBoxDate.Size = new System.Drawing.Size(92, 21);
			this.comboBoxDate.TabIndex = 0;
			this.comboBoxDate.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(188, 24);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(84, 16);
			this.label6.TabIndex = 4;
			this.label6.Text = "Date seperator";
			// 
			// groupBoxDateTimeFormat
			// 
			this.groupBoxDateTimeFormat.Controls.Add(this.comboBoxTime);
			this.groupBoxDateTimeFormat.Controls.Add(this.comboBoxDateSeperator);
			this.groupBoxDateTimeFormat.Controls.Add(this.label5);
			this.groupBoxDateTimeFormat.Controls.Add(this.label3);
			this.groupBoxDateTimeFormat.Controls.Add(this.comboBoxDate);
			this.groupBoxDateTimeFormat.Controls.Add(this.label6);
			this.groupBoxDateTimeFormat.Location = new System.Drawing.Point(12, 128);
			this.groupBoxDateTimeFormat.Name = "groupBoxDateTimeFormat";
			this.groupBoxDateTimeFormat.Size = new System.Drawing.Size(608, 56);
			this.groupBoxDateTimeFormat.TabIndex = 1;
			this.groupBoxDateTimeFormat.TabStop = false;
			this.groupBoxDateTimeFormat.Text = "Date and Time Format";
			// 
			// textBoxFileExtention
			// 
			this.textBoxFileExtention.Location = new System.Drawing.Point(88, 253);
			this.textBoxFileExtention.Name = "textBoxFileExtention";
			this.textBoxFileExtention.Size = new System.Drawing.Size(28, 20);
			this.textBoxFileExtention.TabIndex = 4;
			this.textBoxFileExtention.Text = ".txt";
			this.textBoxFileExtention.Leave += new System.EventHandler(this.textBoxFileExtention_Leave);
			this.textBoxFileExtention.Enter += new System.EventHandler(this.textBoxFileExtention_Leave);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(12, 257);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 16);
			this.label2.TabIndex = 3;
			this.label2.Text = "File extention";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(12, 281);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 6;
			this.buttonCancel.Text = "Cancel";
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(544, 281);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 5;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// imageList
			// 
			this.imageList.ImageSize = new System.Drawing.Size(52, 16);
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.textBoxDaySpan);
			this.groupBox1.Controls.Add(this.label9);
			this.groupBox1.Controls.Add(this.checkBoxAllData);
			this.groupBox1.Location = new System.Drawing.Point(13, 189);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(608, 57);
			this.groupBox1.TabIndex = 7;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Date Span";
			// 
			// checkBoxAllData
			// 
			this.checkBoxAllData.Checked = true;
			this.checkBoxAllData.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxAllData.Location = new System.Drawing.Point(10, 20);
			this.checkBoxAllData.Name = "checkBoxAllData";
			this.checkBoxAllData.Size = new System.Drawing.Size(145, 24);
			this.checkBoxAllData.TabIndex = 0;
			this.checkBoxAllData.Text = "All available data or last";
			this.checkBoxAllData.CheckedChanged += new System.EventHandler(this.checkBoxAllData_CheckedChanged);
			// 
			// textBoxDaySpan
			// 
			this.textBoxDaySpan.Enabled = false;
			this.textBoxDaySpan.Location = new System.Drawing.Point(148, 22);
			this.textBoxDaySpan.Name = "textBoxDaySpan";
			this.textBoxDaySpan.Size = new System.Drawing.Size(40, 20);
			this.textBoxDaySpan.TabIndex = 2;
			this.textBoxDaySpan.Text = "1825";
			this.textBoxDaySpan.Leave += new System.EventHandler(this.textBoxDaySpan_Leave);
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(195, 25);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(71, 15);
			this.label9.TabIndex = 4;
			this.label9.Text = "trading days";
			// 
			// EditFormat
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(630, 313);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.textBoxFileExtention);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.groupBoxDateTimeFormat);
			this.Controls.Add(this.groupBoxHeader);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "EditFormat";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ASCII File Format";
			this.MouseEnter += new System.EventHandler(this.EditFormat_MouseEnter);
			this.MouseLeave += new System.EventHandler(this.EditFormat_MouseLeave);
			this.groupBoxHeader.ResumeLayout(false);
			this.groupBoxDateTimeFormat.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Rebuilds the string from the current controls on each read.
		/// </summary>
		public string FormatSettings 
		{
			get { return GetFormatSettings(); }
		}

		private void ResetComboBoxes()
		{
			// The time format is enabled only for intraday data.
			if (dataType == CymeRelFolder.INTRADAY_DATA)
				comboBoxTime.Enabled = true;
			else
				comboBoxTime.Enabled = false;
			comboBoxDate.SelectedIndex = 0;
			comboBoxDateSeperator.SelectedIndex = 0;
			comboBoxTime.SelectedIndex = 0;
			comboBoxColumnSeperator.SelectedIndex = 0;
			// Set last, because the SelectedIndex assignments above raise
			// comboBox_SelectedIndexChanged, and the string must not be built while a later combo
			// still has no selected item.
			formInit = true;
		}
		#endregion

		/// <summary>
		/// Keys images by header name, taking image i for usedHeader[i]; each constructor calls
		/// this before usedHeader is replaced.
		/// </summary>
		private void InitImageHash()
		{
			for (int i = 0 ; i < usedHeader.Length; i++)
				imageHashTable.Add(usedHeader[i], imageList.Images[i]);

		}

		/// <summary>
		/// Creates both tile rows, adds them to the form and fills them from usedHeader and
		/// unUsedHeader. Tiles sit in form coordinates over groupBoxHeader: startX begins right of
		/// the unused label, 12 + 8 + 48 = 68, and each row is centred on its label, 12 + 20 + (24
		/// - 19) / 2 = 34 for the used row.
		/// </summary>
		private void Init()
		{
			int x, y;
			int j;
			int imagesUsed;
			// Fallback tile size, used when there is no first image to measure.
			int tileWidth = 54;
			int tileHeight = 19;
			Bitmap bitmap = null;
			int startX = groupBoxHeader.Location.X + labelUnUsedItems.Location.X + labelUnUsedItems.Width;
			int startYUsed = groupBoxHeader.Location.Y + labelUsedItems.Location.Y + (labelUsedItems.Height - tileHeight) / 2;
			int startYUnUsed = groupBoxHeader.Location.Y + labelUnUsedItems.Location.Y + (labelUnUsedItems.Height - tileHeight) / 2;

			
			// the date span can only be changed for daily data
			HeaderFormat.ClearStaticVars();
			if (dataType != CymeRelFolder.DAILY_DATA)
				checkBoxAllData.Enabled = textBoxDaySpan.Enabled = false;

			if (usedHeader.Length > 0)
				bitmap = (Bitmap)imageList.Images[0];
			if (bitmap != null)
			{
				tileWidth = bitmap.Width + tileBorderWidth;
				tileHeight = bitmap.Height + tileBorderHeight;
			}
			
			// Create tiles
			
			// Create used items
			for (j = 0; j < maxUsedHeaders; j++)
			{
				try
				{
					grid.Add(new HeaderFormat(usedBackgroundColor,
						tileWidth, 
						tileHeight, 
						grid,
						HeaderFormat.USED_GRID));
					// With 54-pixel tiles, used tile j sits at x = 68 + 54j, so the tenth tile
					// starts at 554.
					x = j * tileWidth + startX;
					
					y = startYUsed;
					((HeaderFormat)grid[j]).Location=new System.Drawing.Point(x, y);
					((HeaderFormat)grid[j]).AfterHeaderChange += new HeaderFormat.AfterHeaderChangeHandler(AfterHeaderChange);
					Controls.Add((HeaderFormat)grid[j]);
				}
				catch
				{
					System.Console.WriteLine("Exception caught for tile[{0}, {1}]", 0, j);
				}
			}
			// create unused items
			imagesUsed = j;
			for (j = 0; j < maxUnUsedHeaders; j++)
			{
				try
				{
					grid.Add(new HeaderFormat(unUsedBackgroundColor,
						tileWidth, 
						tileHeight,
						grid,
						HeaderFormat.UN_USED_GRID));

					x = j * tileWidth + startX;
					y = startYUnUsed;
					((HeaderFormat)grid[imagesUsed]).Location=new System.Drawing.Point(x, y);
					((HeaderFormat)grid[imagesUsed]).AfterHeaderChange += new HeaderFormat.AfterHeaderChangeHandler(AfterHeaderChange);
					Controls.Add((HeaderFormat)grid[imagesUsed]);
					imagesUsed++;
				}
				catch
				{
					System.Console.WriteLine("Exception caught for tile[{0}, {1}]", 0, j);
				}
			}

			// initialize tiles
			for (j = 0; j < usedHeader.Length; j++)
				if (usedHeader[j] != "")
				{
					((HeaderFormat)grid[j]).SetHeaderImage((Bitmap)imageHashTable[usedHeader[j]], usedHeader[j]);
					((HeaderFormat)grid[j]).PutItem();
				}
			// As in the used row above, names fill tiles in order from the first slot of the row,
			// and blank names, as in the default unused list, leave their tile empty.
			for (j = 0; j < unUsedHeader.Length; j++)
				if (unUsedHeader[j] != "")
				{
					((HeaderFormat)grid[maxUsedHeaders + j]).SetHeaderImage((Bitmap)imageHashTable[unUsedHeader[j]], unUsedHeader[j]);
					((HeaderFormat)grid[maxUsedHeaders + j]).PutItem();
				}
			

			// The tiles were added to the form itself and overlap the group box, so the group box
			// is moved behind them.
			groupBoxHeader.SendToBack();
		}


		private void EditFormat_MouseLeave(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Each time the pointer enters the form, the static HeaderFormat methods
		/// RemoveBlanksToLeft and RestoreAppearance run.
		/// </summary>
		private void EditFormat_MouseEnter(object sender, System.EventArgs e)
		{
			HeaderFormat.RemoveBlanksToLeft();
			HeaderFormat.RestoreAppearance();
			
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Refreshes format only once tiles exist and every combo has a selection; the result is
		/// kept in the format field.
		/// </summary>
		private void DisplayASCIIExample()
		{
			if (grid.Count > 0 && formInit)
			{
				GetFormatSettings();
			}
		}

		/// <summary>
		/// Packs the settings into eleven ¬-separated fields in a fixed order that
		/// SetFormSettingsVersion0 reads back by index. With the defaults and tiles date and symbol
		/// in use, this gives 0¬YYYYMMDD¬None¬HHMM¬.txt¬;¬True¬date~symbol¬¬True¬1825.
		/// </summary>
		private string GetFormatSettings()
		{
			string version = "0";
			string date = comboBoxDate.SelectedItem.ToString();
			string dateSeperator = comboBoxDateSeperator.SelectedItem.ToString();
			string time = comboBoxTime.SelectedItem.ToString();
			string fileExtention = textBoxFileExtention.Text;
			string columnSeperator = GetColumnSeperator();
			string includeHeader = checkBoxIncludeHeader.Checked.ToString();
			string usedHeaderText = "";
			string unUsedHeaderText = "";
			string allData = checkBoxAllData.Checked.ToString();
			string daySpan = textBoxDaySpan.Text;
			int i;

			// A ~ follows a header only when the next tile is filled, so a run date, open, close
			// gives date~open~close; the i < maxUsedHeaders - 1 test keeps the last used tile from
			// looking into the unused row.
			for (i = 0; i < maxUsedHeaders; i++)
				if (((HeaderFormat)grid[i]).HasItem)
					usedHeaderText = usedHeaderText +
						((HeaderFormat)grid[i]).Header + 
						(i < maxUsedHeaders -1 && ((HeaderFormat)grid[i + 1]).HasItem ? "~" : "");
			// i2 advances only past filled tiles, so this collects the run of filled tiles
			// starting at the first unused slot. With slots 10 and 11 holding open and high and
			// slot 12 empty, it yields open~high and adds nothing more.
			for (int cnt = 0, i2 = maxUsedHeaders; cnt < maxUnUsedHeaders; cnt++)
				if (((HeaderFormat)grid[i2]).HasItem)
				{
					unUsedHeaderText = unUsedHeaderText +
						((HeaderFormat)grid[i2]).Header + 
						(cnt < maxUnUsedHeaders -1 && ((HeaderFormat)grid[i2 + 1]).HasItem ? "~" : "");
					i2++;
				}

			format = version + "¬";
			format = format + date + "¬";
			format = format + dateSeperator + "¬"; 
			format = format + time + "¬"; 
			format = format + fileExtention + "¬";
			format = format + columnSeperator + "¬";
			format = format + includeHeader + "¬";
			format = format + usedHeaderText + "¬";
			format = format + unUsedHeaderText + "¬";
			format = format + allData + "¬"; 
			format = format + daySpan;
			return format;
		}

		/// <summary>
		/// Maps the combo's SPACE and TAB entries to the real characters; SetColumnSeperator does
		/// the reverse.
		/// </summary>
		private string GetColumnSeperator()
		{
			string columnSeperator = ";";

			if (checkBoxUserDefinedColumnSeperator.Checked)
				columnSeperator = textBoxColumnSeperator.Text;
			else
			{
				columnSeperator = (string)comboBoxColumnSeperator.SelectedItem;
				if ((string)comboBoxColumnSeperator.SelectedItem == "SPACE")
					columnSeperator = " ";
				else if ((string)comboBoxColumnSeperator.SelectedItem == "TAB")
					columnSeperator = "\t";
			}
			return columnSeperator;

		}

		/// <summary>
		/// Convert.ToBoolean throws on anything but true or false text, in any case, and the catch
		/// then leaves the day-span text as it was.
		/// </summary>
		private void SetDaySpan(string allData, string daySpan)
		{
			if (dataType != CymeRelFolder.DAILY_DATA)
			{
				checkBoxAllData.Enabled = textBoxDaySpan.Enabled = false;
				return;
			}

			try
			{
				checkBoxAllData.Checked = Convert.ToBoolean(allData);
				textBoxDaySpan.Text = daySpan;
			}
			catch
			{
				return;
			}

		}

		private void SetColumnSeperator(string seperator)
		{
			int i;
			checkBoxUserDefinedColumnSeperator.Checked = true;

			// An empty saved separator falls back to the semicolon.
			if (seperator == "")
				seperator = ";";
			// The four listed separators select their combo entry; anything else, such as |, goes
			// into the user-defined text box. Changing Checked raises
			// checkBoxUserDefinedColumnSeperator_CheckedChanged, which switches which of the two
			// controls is enabled.
			switch (seperator)
			{
				case ";" :
				{
					checkBoxUserDefinedColumnSeperator.Checked = false;
					i = comboBoxColumnSeperator.Items.IndexOf(";");
					comboBoxColumnSeperator.SelectedIndex = i;
					break;
				}
				case "," :
				{
					checkBoxUserDefinedColumnSeperator.Checked = false;
					i = comboBoxColumnSeperator.Items.IndexOf(",");
					comboBoxColumnSeperator.SelectedIndex = i;
					break;
				}
				case " " :
				{
					checkBoxUserDefinedColumnSeperator.Checked = false;
					i = comboBoxColumnSeperator.Items.IndexOf("SPACE");
					comboBoxColumnSeperator.SelectedIndex = i;
					break;
				}
				case "\t" :
				{
					checkBoxUserDefinedColumnSeperator.Checked = false;
					i = comboBoxColumnSeperator.Items.IndexOf("TAB");
					comboBoxColumnSeperator.SelectedIndex = i;
					break;
				}
				default :
				{
					checkBoxUserDefinedColumnSeperator.Checked = true;
					textBoxColumnSeperator.Text = seperator;
					break;
				}
			}
		}

		private void SetFormatSettings(string compressedFormat)
		{
			// Splits on ¬; the leading version field picks the parser, and any version other than
			// 0 leaves the controls as they are.
			string[] fields = compressedFormat.Split("¬"[0]);
			string version = fields[0];

			switch (version)
			{
				case "0" :
				{
					SetFormSettingsVersion0(fields);
					break;
				}
			}

		}

		private void SetFormSettingsVersion0(string[] fields)
		{
			int i;
			string date = fields[1];
			string dateSeperator = fields[2];
			string time = fields[3];
			string fileExtention = fields[4];
			SetColumnSeperator(fields[5]);
			string includeHeader = fields[6];
			string usedHead = fields[7];
			string[] usedHeadSpl = usedHead.Split('~');
			string notUsedHead = fields[8];
			string[] notUsedHeadSpl = notUsedHead.Split('~');
			string allData = "";
			string daySpan = "";

			// Strings with only nine fields lack the date span, which then keeps the form's
			// defaults.
			if (fields.Length > 9 )
			{
				allData = fields[9];
				daySpan = fields[10];
				SetDaySpan(allData, daySpan);
			}

			// The header arrays are only stored here; Init, run later by the constructor, places
			// them on the tiles.
			usedHeader = new string[usedHeadSpl.Length];
			unUsedHeader = new string[notUsedHeadSpl.Length];

			for (i = 0; i < usedHeadSpl.Length; i++)
				usedHeader[i] = usedHeadSpl[i];
			for (i = 0; i < notUsedHeadSpl.Length; i++)
				unUsedHeader[i] = notUsedHeadSpl[i];
			// initialize controls

			
			FormSettings.SetControl(Controls, "comboBoxDate",  "ComboBox", date);
			FormSettings.SetControl(Controls, "comboBoxDateSeperator",  "ComboBox", dateSeperator);
			FormSettings.SetControl(Controls, "comboBoxTime",  "ComboBox", time);
			FormSettings.SetControl(Controls, "textBoxFileExtention",  "TextBox", fileExtention);
			FormSettings.SetControl(Controls, "checkBoxIncludeHeader",  "CheckBox", includeHeader);

		}

		private void comboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{			
			DisplayASCIIExample();
		}

		/// <summary>
		/// Raised by each tile through the AfterHeaderChange event wired in Init.
		/// </summary>
		private void AfterHeaderChange()
		{
			DisplayASCIIExample();
		}


		private void checkBoxIncludeHeader_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Only one way of choosing the column separator is active at a time, and
		/// GetColumnSeperator reads this same check box to pick its source.
		/// </summary>
		private void checkBoxUserDefinedColumnSeperator_CheckedChanged(object sender, System.EventArgs e)
		{
			if (checkBoxUserDefinedColumnSeperator.Checked)
			{
				textBoxColumnSeperator.Enabled = true;
				comboBoxColumnSeperator.Enabled = false;
			}
			else
			{
				textBoxColumnSeperator.Enabled = false;
				comboBoxColumnSeperator.Enabled = true;
			}

		}

		/// <summary>
		/// Also wired to Enter, so the check runs when the box gains focus too; empty or
		/// multi-character text is replaced by a semicolon.
		/// </summary>
		private void textBoxColumnSeperator_Leave(object sender, System.EventArgs e)
		{
			if (textBoxColumnSeperator.Text == "" || textBoxColumnSeperator.Text.Length > 1)
			{
				MessageBox.Show("Select a single seperator character", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				textBoxColumnSeperator.Text = ";";
			}
		}

		/// <summary>
		/// Also run on Enter. Blank text is reset to .txt and a missing dot is added, so csv
		/// becomes .csv.
		/// </summary>
		private void textBoxFileExtention_Leave(object sender, System.EventArgs e)
		{
			if (textBoxFileExtention.Text.Trim() == "")
			{
				MessageBox.Show("Please enter a valid file extension", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				textBoxFileExtention.Text = ".txt";
			}
			else if (textBoxFileExtention.Text[0] != '.')
				textBoxFileExtention.Text = "." + textBoxFileExtention.Text;
		}

		private void checkBoxAllData_CheckedChanged(object sender, System.EventArgs e)
		{
			if (checkBoxAllData.Checked)
				textBoxDaySpan.Enabled = false;
			else
				textBoxDaySpan.Enabled = true;

		}

		/// <summary>
		/// Convert.ToInt32 throws on text such as abc or on values beyond int range, and 0 or below
		/// is turned into the same error; focus then returns to the box with the bad text kept.
		/// </summary>
		private void textBoxDaySpan_Leave(object sender, System.EventArgs e)
		{
			try
			{
				int i = Convert.ToInt32(textBoxDaySpan.Text);
				if (i < 1)
					throw new Exception();
			}
			catch
			{
				MessageBox.Show("Enter an integer number larger than 0", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				textBoxDaySpan.Focus();
			}

		}

	}
}

/*
 * Lets the user choose a directory, list the files there that match a search pattern, preview one
 * selected file as raw text or as parsed columns, and import the checked files as symbols into a
 * portfolio folder. Choosing a directory builds the file list and one ImportFile per file, kept in
 * the same order as the list items. Selecting a file, switching tabs, or changing the separator or
 * header mode all end in PopulateContentView, which redraws the preview. The handlers write static
 * ImportFile settings that every ImportFile instance reads. The per-column combo boxes built for
 * the preview are later read by ImportSymbol when headers are user defined.
 */
namespace Tools
{
	using System;
	using System.IO;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using VirtualFileSystem;
	using StockData;
	using CymeRel;

	/// <summary>
	/// Summary description for ImportPortfolioDlg.
	/// </summary>
	public class ImportPortfolioDlg : System.Windows.Forms.Form
	{
		private const int MAX_NUM_COLUMNS = 8;
		/// <summary>
		/// Pixels taken off a list view's width before it is split into equal columns.
		/// </summary>
		private const int RIGHT_BORDER = 25;
		/// <summary>
		/// Cap on the rows shown in the parsed preview; longer files end with an EXCERPT row.
		/// </summary>
		private const int NUM_DISPLAY_ROWS = 100;
		private const string EXCERPT = "End of Excerpt";

		private string[] fileHeader = {"Name", "Type", "Date Created"};
		private string path = "";
		private string searchPattern = "";

		/// <summary>
		/// True shows the parsed preview, false the raw text; set only by
		/// tabControl_SelectedIndexChanged.
		/// </summary>
		private bool showImport = true;

		/// <summary>
		/// One header picker per preview column, laid over the preview list's header row; each
		/// SelectedIndex is an index into ImportFile.comboBoxItems.
		/// </summary>
		private System.Windows.Forms.ComboBox[] comboBox;
		private Folder folder;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxFileExtension;
		private System.Windows.Forms.Button buttonChangeDir;
		private System.Windows.Forms.Label labelDirToBeImported;
		/// <summary>
		/// Parallel to listViewFiles.Items: importFile[i] belongs to the item at index i.
		/// </summary>
		private ImportFile[] importFile = null;
		private System.Windows.Forms.ListView listViewFiles;
		private System.Windows.Forms.ListView listViewPreview;
		private System.Windows.Forms.Button buttonSelectAll;
		private System.Windows.Forms.Button buttonUnselectAll;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.RadioButton radioButtonUserDefine;
		private System.Windows.Forms.RadioButton radioButtonAutoDetect;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.RadioButton radioButtonDaily;
		private System.Windows.Forms.RadioButton radioButtonIntraday;
		private System.Windows.Forms.ComboBox comboBoxSeperator;
		private System.Windows.Forms.TextBox textBoxOriginal;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabPageOriginalData;
		private System.Windows.Forms.TabPage tabPageImportData;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ImportPortfolioDlg(Folder folder)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.folder = folder;

			// Builds a single placeholder combo box; the tab handler at the end of the constructor
			// removes it again, because tab 0 shows the raw text.
			InitListViewImport(1);
			InitForm();

			// The three file-list columns share the width equally: (508 - 25 - 1) / 3 = 160 pixels
			// each.
			CreateColumnHeader(listViewFiles, fileHeader, (listViewFiles.Width - RIGHT_BORDER -1) /fileHeader.Length);

			// Calling the handlers with null pushes the controls' initial state into the static
			// ImportFile settings before any file is loaded.
			radioButtonOriginal_CheckedChanged(null, null);
			radioButtonAutoDetect_CheckedChanged(null, null);
			comboBoxSeperator_TextChanged(null, null);
			tabControl_SelectedIndexChanged(null, null);

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ImportPortfolioDlg));
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.listViewPreview = new System.Windows.Forms.ListView();
			this.label3 = new System.Windows.Forms.Label();
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxFileExtension = new System.Windows.Forms.TextBox();
			this.buttonChangeDir = new System.Windows.Forms.Button();
			this.labelDirToBeImported = new System.Windows.Forms.Label();
			this.listViewFiles = new System.Windows.Forms.ListView();
			this.buttonSelectAll = new System.Windows.Forms.Button();
			this.buttonUnselectAll = new System.Windows.Forms.Button();
			this.textBoxOriginal = new System.Windows.Forms.TextBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.radioButtonUserDefine = new System.Windows.Forms.RadioButton();
			this.radioButtonAutoDetect = new System.Windows.Forms.RadioButton();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.radioButtonIntraday = new System.Windows.Forms.RadioButton();
			this.radioButtonDaily = new System.Windows.Forms.RadioButton();
			this.comboBoxSeperator = new System.Windows.Forms.ComboBox();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabPageOriginalData = new System.Windows.Forms.TabPage();
			this.tabPageImportData = new System.Windows.Forms.TabPage();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.tabPageOriginalData.SuspendLayout();
			this.tabPageImportData.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(575, 465);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "Import";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(18, 466);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Cancel";
			// 
			// listViewPreview
			// 
			this.listViewPreview.FullRowSelect = true;
			this.listViewPreview.Location = new System.Drawing.Point(8, 8);
			this.listViewPreview.MultiSelect = false;
			this.listViewPreview.Name = "listViewPreview";
			this.listViewPreview.Size = new System.Drawing.Size(632, 120);
			this.listViewPreview.TabIndex = 7;
			this.listViewPreview.View = System.Windows.Forms.View.Details;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(407, 270);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(96, 16);
			this.label3.TabIndex = 8;
			this.label3.Text = "Column Seperator";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(533, 75);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(76, 15);
			this.label1.TabIndex = 6;
			this.label1.Text = "File Extension";
			// 
			// textBoxFileExtension
			// 
			this.textBoxFileExtension.Location = new System.Drawing.Point(612, 72);
			this.textBoxFileExtension.Name = "textBoxFileExtension";
			this.textBoxFileExtension.Size = new System.Drawing.Size(39, 20);
			this.textBoxFileExtension.TabIndex = 5;
			this.textBoxFileExtension.Text = "*.txt";
			this.textBoxFileExtension.Leave += new System.EventHandler(this.textBoxFileExtension_Leave);
			// 
			// buttonChangeDir
			// 
			this.buttonChangeDir.Location = new System.Drawing.Point(17, 41);
			this.buttonChangeDir.Name = "buttonChangeDir";
			this.buttonChangeDir.TabIndex = 2;
			this.buttonChangeDir.Text = "Location";
			this.buttonChangeDir.Click += new System.EventHandler(this.buttonChangeDir_Click);
			// 
			// labelDirToBeImported
			// 
			this.labelDirToBeImported.Location = new System.Drawing.Point(108, 46);
			this.labelDirToBeImported.Name = "labelDirToBeImported";
			this.labelDirToBeImported.Size = new System.Drawing.Size(419, 14);
			this.labelDirToBeImported.TabIndex = 1;
			this.labelDirToBeImported.Text = "N/A";
			// 
			// listViewFiles
			// 
			this.listViewFiles.CheckBoxes = true;
			this.listViewFiles.FullRowSelect = true;
			this.listViewFiles.HideSelection = false;
			this.listViewFiles.Location = new System.Drawing.Point(17, 69);
			this.listViewFiles.MultiSelect = false;
			this.listViewFiles.Name = "listViewFiles";
			this.listViewFiles.Size = new System.Drawing.Size(508, 141);
			this.listViewFiles.TabIndex = 18;
			this.listViewFiles.View = System.Windows.Forms.View.Details;
			this.listViewFiles.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listViewFiles_MouseUp);
			// 
			// buttonSelectAll
			// 
			this.buttonSelectAll.Location = new System.Drawing.Point(578, 99);
			this.buttonSelectAll.Name = "buttonSelectAll";
			this.buttonSelectAll.Size = new System.Drawing.Size(75, 51);
			this.buttonSelectAll.TabIndex = 20;
			this.buttonSelectAll.Text = "Select All Files for Import";
			this.buttonSelectAll.Click += new System.EventHandler(this.buttonSelectAll_Click);
			// 
			// buttonUnselectAll
			// 
			this.buttonUnselectAll.Location = new System.Drawing.Point(579, 157);
			this.buttonUnselectAll.Name = "buttonUnselectAll";
			this.buttonUnselectAll.Size = new System.Drawing.Size(75, 51);
			this.buttonUnselectAll.TabIndex = 21;
			this.buttonUnselectAll.Text = "Unselect All Files";
			this.buttonUnselectAll.Click += new System.EventHandler(this.buttonUnselectAll_Click);
			// 
			// textBoxOriginal
			// 
			this.textBoxOriginal.Location = new System.Drawing.Point(8, 8);
			this.textBoxOriginal.Multiline = true;
			this.textBoxOriginal.Name = "textBoxOriginal";
			this.textBoxOriginal.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxOriginal.Size = new System.Drawing.Size(632, 120);
			this.textBoxOriginal.TabIndex = 26;
			this.textBoxOriginal.Text = "";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.radioButtonUserDefine);
			this.groupBox2.Controls.Add(this.radioButtonAutoDetect);
			this.groupBox2.Location = new System.Drawing.Point(211, 253);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(180, 44);
			this.groupBox2.TabIndex = 27;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Header";
			// 
			// radioButtonUserDefine
			// 
			this.radioButtonUserDefine.Location = new System.Drawing.Point(94, 13);
			this.radioButtonUserDefine.Name = "radioButtonUserDefine";
			this.radioButtonUserDefine.Size = new System.Drawing.Size(84, 24);
			this.radioButtonUserDefine.TabIndex = 1;
			this.radioButtonUserDefine.Text = "User Define";
			// 
			// radioButtonAutoDetect
			// 
			this.radioButtonAutoDetect.Checked = true;
			this.radioButtonAutoDetect.Location = new System.Drawing.Point(5, 15);
			this.radioButtonAutoDetect.Name = "radioButtonAutoDetect";
			this.radioButtonAutoDetect.Size = new System.Drawing.Size(81, 19);
			this.radioButtonAutoDetect.TabIndex = 0;
			this.radioButtonAutoDetect.TabStop = true;
			this.radioButtonAutoDetect.Text = "Auto Detect";
			this.radioButtonAutoDetect.CheckedChanged += new System.EventHandler(this.radioButtonAutoDetect_CheckedChanged);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.radioButtonIntraday);
			this.groupBox3.Controls.Add(this.radioButtonDaily);
			this.groupBox3.Location = new System.Drawing.Point(16, 2);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(143, 36);
			this.groupBox3.TabIndex = 28;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Data Type";
			// 
			// radioButtonIntraday
			// 
			this.radioButtonIntraday.Location = new System.Drawing.Point(75, 12);
			this.radioButtonIntraday.Name = "radioButtonIntraday";
			this.radioButtonIntraday.Size = new System.Drawing.Size(64, 17);
			this.radioButtonIntraday.TabIndex = 1;
			this.radioButtonIntraday.Text = "Intraday";
			// 
			// radioButtonDaily
			// 
			this.radioButtonDaily.Checked = true;
			this.radioButtonDaily.Location = new System.Drawing.Point(13, 13);
			this.radioButtonDaily.Name = "radioButtonDaily";
			this.radioButtonDaily.Size = new System.Drawing.Size(50, 16);
			this.radioButtonDaily.TabIndex = 0;
			this.radioButtonDaily.TabStop = true;
			this.radioButtonDaily.Text = "Daily";
			this.radioButtonDaily.CheckedChanged += new System.EventHandler(this.radioButtonDaily_CheckedChanged);
			// 
			// comboBoxSeperator
			// 
			this.comboBoxSeperator.Items.AddRange(new object[] {
															   "",
															   ",",
															   ";",
															   "Space",
															   "Tab"});
			this.comboBoxSeperator.Location = new System.Drawing.Point(501, 267);
			this.comboBoxSeperator.Name = "comboBoxSeperator";
			this.comboBoxSeperator.Size = new System.Drawing.Size(57, 21);
			this.comboBoxSeperator.TabIndex = 29;
			this.comboBoxSeperator.TextChanged += new System.EventHandler(this.comboBoxSeperator_TextChanged);
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabPageOriginalData);
			this.tabControl.Controls.Add(this.tabPageImportData);
			this.tabControl.Location = new System.Drawing.Point(5, 300);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(656, 162);
			this.tabControl.TabIndex = 30;
			this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
			// 
			// tabPageOriginalData
			// 
			this.tabPageOriginalData.Controls.Add(this.textBoxOriginal);
			this.tabPageOriginalData.Location = new System.Drawing.Point(4, 22);
			this.tabPageOriginalData.Name = "tabPageOriginalData";
			this.tabPageOriginalData.Size = new System.Drawing.Size(648, 136);
			this.tabPageOriginalData.TabIndex = 0;
			this.tabPageOriginalData.Text = "Original";
			// 
			// tabPageImportData
			// 
			this.tabPageImportData.Controls.Add(this.listViewPreview);
			this.tabPageImportData.Location = new System.Drawing.Point(4, 22);
			this.tabPageImportData.Name = "tabPageImportData";
			this.tabPageImportData.Size = new System.Drawing.Size(648, 136);
			this.tabPageImportData.TabIndex = 1;
			this.tabPageImportData.Text = "Import";
			// 
			// ImportPortfolioDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(671, 504);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.comboBoxSeperator);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.buttonUnselectAll);
			this.Controls.Add(this.buttonSelectAll);
			this.Controls.Add(this.listViewFiles);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBoxFileExtension);
			this.Controls.Add(this.buttonChangeDir);
			this.Controls.Add(this.labelDirToBeImported);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "ImportPortfolioDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Import Portfolio";
			this.groupBox2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.tabPageOriginalData.ResumeLayout(false);
			this.tabPageImportData.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		
		private void PopulateListViewFiles()
		{
			// GetFilesInDir returns null when the directory does not exist.
			FileInfo[] files = GetFilesInDir(path, searchPattern);
			ListViewItem lvItem;
			
			listViewFiles.Items.Clear();
			listViewFiles.BeginUpdate();
			for(int i=0; i<files.Length; i++)
			{
				lvItem = new ListViewItem();
			
				// Tag keeps the full path and Text the bare name; for "msft.txt" the Type column
				// shows "txt".
				lvItem.Tag = files[i].FullName;
				lvItem.Text = files[i].Name;
				lvItem.SubItems.Add(files[i].Extension.Replace(".", ""));
				lvItem.SubItems.Add(files[i].CreationTime.ToString());
	
				listViewFiles.Items.Add(lvItem);			
			}
			listViewFiles.EndUpdate();	
			
			// The ImportFile array is rebuilt in the same order as the items, so a list index also
			// indexes importFile. Each file is read with the separator that is current at this
			// point.
			importFile = new ImportFile[files.Length];
			for(int i=0; i<files.Length; i++)
				importFile[i] = new ImportFile(files[i].FullName, ImportFile.ColumnSeperator);
		}

		private void PopulateListViewImport()
		{
			// MultiSelect is off, so the first selected item is the only one.
			if (listViewFiles.SelectedItems.Count == 0)  
				return;

			ListViewItem lvItemFile = listViewFiles.SelectedItems[0];
			ListViewItem lvItem;
			int numColumns;
			int numRows;
			int index = listViewFiles.SelectedIndices[0];

			if(lvItemFile == null) return;
			
			if ((importFile[index].Column == null) 
				||(importFile[index].NumColumns == 0) 
				||(importFile[index].NumEntries == 0))
				return;
			
			numColumns 	= importFile[index].NumColumns;
			// Rows shown are the smaller of 100 and the length of column 0; a file with 250 rows
			// shows 100 rows plus an excerpt marker row.
			numRows		= NUM_DISPLAY_ROWS > importFile[index].Column[0].Length ? importFile[index].Column[0].Length : NUM_DISPLAY_ROWS;
			
			// The combo boxes are recreated for every preview, so any user-picked headers reset to
			// index 0.
			InitListViewImport(numColumns);
	
			if(ImportFile.AutoDetectColumnHeaders)
			{
				// The detected headers are shared by every file, so the shown file's are detected anew.
				importFile[index].Parse();
				for (int i=0; i<numColumns; i++)
				{
					// A negative detected header leaves that column's picker at index 0.
					if(importFile[index].ColumnHeaders[i] >= 0)
					{
						comboBox[i].SelectedIndex = importFile[index].ColumnHeaders[i];
						comboBox[i].Enabled = !radioButtonAutoDetect.Checked;
					}
				}
			}

			listViewPreview.Items.Clear();
			listViewPreview.BeginUpdate();
			for (int i=0; i<numRows; i++)
			{
				lvItem = new ListViewItem();
			
				lvItem.Text = importFile[index].Column[0][i];
				for (int j=1; j<numColumns; j++)
					lvItem.SubItems.Add(importFile[index].Column[j][i]);	
	
				listViewPreview.Items.Add(lvItem);			
			}
			if(numRows < importFile[index].NumEntries)
			{
				lvItem = new ListViewItem();
				lvItem.Text = EXCERPT;
				for (int j=1; j<numColumns; j++)
					lvItem.SubItems.Add(EXCERPT);	
	
				listViewPreview.Items.Add(lvItem);	
			}
			listViewPreview.EndUpdate();
			
		}	
	
		private void PopulateListViewOriginal()
		{
			// The raw-text tab has no column pickers, so they are removed before the early
			// returns.
			RemoveComboBoxControls();

			if (listViewFiles.SelectedItems.Count == 0)  
				return;
		
			ListViewItem lvItemFile = listViewFiles.SelectedItems[0];
			int index = listViewFiles.SelectedIndices[0];
			string originalData = "";

			if(lvItemFile == null) return;
			
			if((importFile[index].OriginalData == null)||
				(importFile[index].OriginalData.Length == 0))
				return;

			// Joins the stored lines with "\n" into one string for the multiline box.
			for (int i=0; i<importFile[index].OriginalData.Length; i++)
				originalData += importFile[index].OriginalData[i] + "\n";	

			textBoxOriginal.Text = originalData;
		}

		private void PopulateContentView()
		{
			if(showImport)
				PopulateListViewImport();
			else
				PopulateListViewOriginal();
		}

		private void InitListViewImport(int numColumns)
		{
			// Converts the preview list's position into form coordinates. With the tab control at
			// (5, 300), the page at (4, 22) and the list at (8, 8), the pickers start at (17,
			// 330). The original-data page's offset is used, which matches the import page's
			// offset of (4, 22).
			int left 	= this.tabControl.Location.X + tabPageOriginalData.Location.X + listViewPreview.Location.X;
			int top		= this.tabControl.Location.Y + tabPageOriginalData.Location.Y + listViewPreview.Location.Y;
			int width	= ColumnWidth(numColumns);

			RemoveComboBoxControls();
			comboBox	= new ComboBox[numColumns];
			
			for(int i=0; i<numColumns; i++) comboBox[i] = new ComboBox();
			this.Controls.AddRange(comboBox);

			for(int i=0; i<numColumns; i++)
			{
				comboBox[i].DropDownStyle = ComboBoxStyle.DropDownList;
				comboBox[i].Location = new Point(left + i * width, top);
				comboBox[i].Size = new Size(width, 21);
				comboBox[i].Items.AddRange(ImportFile.comboBoxItems);
				comboBox[i].SelectedIndex = 0;
				comboBox[i].BringToFront();
			}
			// The column headers are left blank and sized like the pickers, so each picker sits
			// over its column.
			CreateColumnHeader(listViewPreview, new string[numColumns], width);
		}
		
		private int ColumnWidth(int numColumns)
		{
			// Integer division over the preview width: 7 columns give (632 - 25 - 1) / 7 = 86
			// pixels. numColumns must be positive.
			return (listViewPreview.Width - RIGHT_BORDER -1) /numColumns;
		}
		
		private void RemoveComboBoxControls()
		{
			// Takes the pickers off the form and drops the array; calling it with no pickers does
			// nothing.
			if(comboBox!=null && comboBox.Length>0)
			{
				for(int i=0; i<comboBox.Length; i++) 
				{
					this.Controls.Remove(comboBox[i]);
					comboBox[i] = null;
				}
			}
			comboBox = null;
		}
		
		private void InitForm()
		{
			//path must be provided by outer program
			searchPattern = textBoxFileExtension.Text;
			// path stays empty until a directory is chosen in buttonChangeDir_Click.
			labelDirToBeImported.Text = path;
		}
		
		private FileInfo[] GetFilesInDir(string path, string searchPattern)
		{
			DirectoryInfo dir = new DirectoryInfo(path);
			if(!dir.Exists) return null;

			return dir.GetFiles(searchPattern);
		}
		
		/// <summary>
		/// Replaces every column of the list with equal-width columns titled from headers.
		/// </summary>
		private void CreateColumnHeader(ListView listView, string[] headers, int width)
		{
			ColumnHeader colHeader;
			int numHeaders = headers.Length;
			
			listView.BeginUpdate();
		
			listView.Columns.Clear();
			for(int i=0; i<numHeaders; i++)
			{
				colHeader		= new ColumnHeader();
				colHeader.Width = width;
				colHeader.Text	= headers[i];
			
				listView.Columns.Add(colHeader);
			}
			listView.EndUpdate();
		}

		/// <summary>
		/// Imports each checked file as a symbol of the folder, named after the file; a file whose
		/// rows do not parse is reported and skipped.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			string notImported = "";
			// The same index i addresses the list item and its ImportFile. The symbol is the file
			// name without its extension, upper-cased, so "msft.txt" becomes "MSFT".
			for (int i = 0; i < listViewFiles.Items.Count; i++)
				if (listViewFiles.Items[i].Checked && !ImportSymbol(importFile[i], Path.GetFileNameWithoutExtension(listViewFiles.Items[i].Text).ToUpper()))
					notImported += listViewFiles.Items[i].Text + "\n";
			if (notImported != "")
				MessageBox.Show("The following files could not be imported:\n" + notImported, "Import", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			// The dialog closes with OK even when some files were reported as not imported.
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Writes the file's rows, mapped by the column headers (the preview's when they are user
		/// defined), into the symbol's archive and formats the symbol's file; false when a date
		/// or price does not parse or the date or close column is missing.
		/// </summary>
		public bool ImportSymbol(ImportFile file, string symbol)
		{
			string dataType = CymeRelFolder.DataType(folder);
			// Rejects a file with no parsed columns, a target that is not a portfolio folder, or a
			// symbol for which ValidateFilename returns a message.
			if (file.Column == null || folder.FolderType != Folder.TYPE_PORTFOLIO || NewSymbol.ValidateFilename(symbol) != "")
				return false;
			// The file's own detected headers are used when auto detect is on, when no pickers
			// exist, or when the picker count differs from this file's column count.
			bool fileHeaders = ImportFile.AutoDetectColumnHeaders || comboBox == null || comboBox.Length != file.NumColumns;
			if (fileHeaders)
				file.Parse();
			// Slots are indexed by header index. Header 0 is never stored, and when two columns
			// share a header the later one wins.
			string[][] column = new string[ImportFile.comboBoxItems.Length][];
			for (int j = 0; j < file.NumColumns; j++)
			{
				int header = fileHeaders ? file.ColumnHeaders[j] : comboBox[j].SelectedIndex;
				if (header > 0) column[header] = file.Column[j];
			}
			// Date, Time, Open, High, Low, Close, Volume; a missing price column takes the close.
			int[] dates = column[1] == null ? null : DateFormat.KnownDateFormat(column[1]);
			bool intraday = dataType == "Intraday Data";
			// Fails without parsed dates or a close column. Intraday data also needs a time
			// column, and any data type other than daily or intraday fails.
			if (dates == null || column[7] == null || (intraday && column[2] == null) || !(intraday || dataType == "Daily Data"))
				return false;
			// A file with only date and close columns gets open, high and low equal to the close.
			for (int k = 4; k < 7; k++) if (column[k] == null) column[k] = column[7];
			// The row count comes from the parsed dates; a price column with fewer rows throws and
			// returns false in the catch.
			int n = dates.Length;
			DailyData daily = new DailyData(n);
			IntradayData bars = new IntradayData(n);
			try
			{
				for (int i = 0; i < n; i++)
				{
					// Both containers are filled in the same pass; only the one matching the data
					// type is saved.
					daily.date.data[i] = bars.date.data[i] = dates[i];
					// A time such as "09:30" becomes 930.
					if (intraday) bars.time.data[i] = Convert.ToInt32(column[2][i].Replace(":", ""));
					daily.open.data[i] = bars.open.data[i] = Convert.ToSingle(column[4][i]);
					daily.high.data[i] = bars.high.data[i] = Convert.ToSingle(column[5][i]);
					daily.low.data[i] = bars.low.data[i] = Convert.ToSingle(column[6][i]);
					daily.close.data[i] = bars.close.data[i] = Convert.ToSingle(column[7][i]);
					daily.volume.data[i] = bars.volume.data[i] = column[8] == null ? 0 : Convert.ToInt64(column[8][i]);
				}
			}
			catch
			{
				// Any failed number conversion or short column makes the whole file not imported.
				return false;
			}
			// An intraday symbol's period is the minutes between its first two bars.
			string period = "";
			if (intraday)
				period = (n < 2) ? "1" : Math.Max(1, (bars.time.data[1] / 100 * 60 + bars.time.data[1] % 100) - (bars.time.data[0] / 100 * 60 + bars.time.data[0] % 100)).ToString();
			// An existing symbol folder of the same name is reused; otherwise a new one is added
			// under the portfolio.
			Folder symbolFolder = Folder.folderEdit.VirtualFolderNameAlreadyExist(symbol, folder);
			if (symbolFolder == null)
				symbolFolder = folder.AddSubFolder(symbol, NewSymbol.ComposePhysicalFolderName(dataType, symbol, FormatData.GetFileExtension(folder.FolderFormat), period, "_"),
					folder.PhysicalFolderPath, symbol, Folder.TYPE_SYMBOL, "", "", "", "", "", "", period, "");
			Directory.CreateDirectory(folder.PhysicalFolderPath);
			if (intraday)
				return bars.SaveArchive(symbolFolder.FullPhysicalFolderName, symbol) && new IntradayData().Format(symbolFolder.FullPhysicalFolderName, folder.FolderFormat, symbol);
			return daily.SaveArchive(symbolFolder.FullPhysicalFolderName, symbol) && new DailyData().Format(symbolFolder.FullPhysicalFolderName, folder.FolderFormat, symbol);
		}

		private void buttonChangeDir_Click(object sender, System.EventArgs e)
		{
			if(folderBrowserDialog.ShowDialog() == DialogResult.OK) 
			{
				// A new directory rebuilds the list and the ImportFile array; the preview is not
				// redrawn until a file is selected.
				labelDirToBeImported.Text = path = folderBrowserDialog.SelectedPath;
				PopulateListViewFiles();
			}
		}
		
		private void buttonSelectAll_Click(object sender, System.EventArgs e)
		{
			SelectAll(true);
		}

		private void buttonUnselectAll_Click(object sender, System.EventArgs e)
		{
			SelectAll(false);
		}
		
		/// <summary>
		/// Sets every item's check box, which decides what buttonOK_Click imports.
		/// </summary>
		private void SelectAll(bool selectAll)
		{
			listViewFiles.BeginUpdate();
			for(int i=0; i<listViewFiles.Items.Count; i++)
				listViewFiles.Items[i].Checked = selectAll;

			listViewFiles.EndUpdate();
		}
		
		private void textBoxFileExtension_Leave(object sender, System.EventArgs e)
		{
			// The new pattern takes effect the next time PopulateListViewFiles builds the list.
			searchPattern = textBoxFileExtension.Text;
			PopulateContentView();
		}

		private void listViewFiles_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			PopulateContentView();
		}

		private void radioButtonOriginal_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		private void radioButtonAutoDetect_CheckedChanged(object sender, System.EventArgs e)
		{
			// The flag is static, so it applies to every ImportFile. Only the selected file is
			// parsed again here.
			ImportFile.AutoDetectColumnHeaders = radioButtonAutoDetect.Checked;		//static
			if (listViewFiles.SelectedItems.Count == 0) 
				return;

			int index = listViewFiles.SelectedIndices[0];

			//re-parse all the imported data
			importFile[index].Parse();

			//populate list view files control based on new setting
			PopulateContentView();
		}

		private void tabControl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Tab 0 holds the raw text; any other tab shows the parsed preview.
			if(tabControl.SelectedIndex == 0) showImport = false;
			else showImport = true;
			
			PopulateContentView();
		}


		private void comboBoxSeperator_TextChanged(object sender, System.EventArgs e)
		{
			// "Space" and "Tab" in any letter case map to a space and a tab character. Any other
			// text, such as ",", is used as the separator as it stands.
			ImportFile.ColumnSeperator = comboBoxSeperator.Text;
			switch(comboBoxSeperator.Text.ToLower())
			{
				case "space":
					ImportFile.ColumnSeperator = " ";
					break;
				case "tab":
					ImportFile.ColumnSeperator = "\t";
					break;				
				default:
					break;
			}
			if (listViewFiles.SelectedItems.Count == 0) 
				return;

			int index = listViewFiles.SelectedIndices[0];

			//re-parse all the imported data
			importFile[index].Parse();

			//populate list view files control based on new setting
			PopulateContentView();
		}

		private void radioButtonDaily_CheckedChanged(object sender, System.EventArgs e)
		{
			// Static setting read by ImportFile; it records whether the Daily option is checked.
			ImportFile.DailyNotIntraday = radioButtonDaily.Checked;
		}


	}
}

/*
 * Runs a Windows Forms dialog that collects one or more stock symbols, either typed or imported
 * from a text file, and adds each one as a symbol subfolder under the portfolio folder passed to
 * the constructor. Each edit to the symbol text, period or separator reruns ComposeFilename, which
 * refills the parallel arrays virtualFolderNames and physicalFolderNames. DisplayFilenames
 * previews those arrays, and the Closing handler checks them. When the dialog closes with OK, the
 * handler rejects empty input, period clashes, refused merges, illegal characters and lite-version
 * limits by cancelling the close. Otherwise it calls AddSubFolder for each symbol and records the
 * new full virtual names.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using VirtualFileSystem;
using StockData;
using Tools;

namespace CymeRel
{
	/// <summary>
	/// Summary description for NewSymbol.
	/// </summary>
	public class NewSymbol : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label labelSeperator;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBoxSeperator;
		private System.Windows.Forms.ComboBox comboBoxPeriod;
		private System.Windows.Forms.TextBox textBoxSymbol;
		/// <summary>
		/// virtualFolderNames and physicalFolderNames are index-aligned, so entry i of each belongs
		/// to the same symbol. Both are null when no symbol is entered; fullVirtualFolderName is
		/// filled only by a successful OK close.
		/// </summary>
		private string[] virtualFolderNames, physicalFolderNames, fullVirtualFolderName;
		private System.Windows.Forms.Label labelLocation;
		private System.Windows.Forms.Label labelPhysicalFilename;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton radioButtonImport;
		private System.Windows.Forms.RadioButton radioButtonUserDefine;
		private System.Windows.Forms.Button buttonImport;
		private System.Windows.Forms.OpenFileDialog openFileDialogImport;
		private System.Windows.Forms.Label labelLitePeriod;
		private Folder folder=null;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Only the reference is kept; the folder gets its new subfolders in NewSymbol_Closing.
		/// </summary>
		public NewSymbol(ref Folder folder)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			comboBoxPeriod.Items.AddRange(new Object[] { "1", "2","5","10","15","20","30","60","120","240"});
			
			this.folder = folder;
			labelPhysicalFilename.Text="";
			labelLocation.Text=folder.PhysicalFolderPath;

			// Index 2 selects period "5". Setting it raises SelectedValueChanged, which runs
			// ComposeFilename with the empty symbol box, so folder must already be assigned above.
			comboBoxPeriod.SelectedIndex=2;
			// Called directly so the controls match the designer's default of User-define being
			// checked.
			radioButtonUserDefine_CheckedChanged(null,null);
//only intraday has period
			
			if (folder.folderParent.VirtualFolderName !=CymeRelFolder.INTRADAY_VIRTUAL_FOLDER_NAME)
			{
				// These stay disabled outside intraday portfolios; their values are still passed
				// to ComposePhysicalFolderName, which ignores them unless the data type is
				// intraday.
				comboBoxPeriod.Enabled=false;
				textBoxSeperator.Enabled=false;
			}

			
			textBoxSymbol.Focus();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(NewSymbol));
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.labelSeperator = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxSeperator = new System.Windows.Forms.TextBox();
            this.comboBoxPeriod = new System.Windows.Forms.ComboBox();
            this.textBoxSymbol = new System.Windows.Forms.TextBox();
            this.labelLocation = new System.Windows.Forms.Label();
            this.labelPhysicalFilename = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.buttonImport = new System.Windows.Forms.Button();
            this.radioButtonUserDefine = new System.Windows.Forms.RadioButton();
            this.radioButtonImport = new System.Windows.Forms.RadioButton();
            this.openFileDialogImport = new System.Windows.Forms.OpenFileDialog();
            this.labelLitePeriod = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonOK.Location = new System.Drawing.Point(335, 290);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonCancel.Location = new System.Drawing.Point(10, 292);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(18, 263);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(50, 14);
            this.label4.TabIndex = 15;
            this.label4.Text = "Location";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(18, 237);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(64, 14);
            this.label3.TabIndex = 14;
            this.label3.Text = "Filename(s)";
            // 
            // labelSeperator
            // 
            this.labelSeperator.Location = new System.Drawing.Point(18, 212);
            this.labelSeperator.Name = "labelSeperator";
            this.labelSeperator.Size = new System.Drawing.Size(54, 14);
            this.labelSeperator.TabIndex = 13;
            this.labelSeperator.Text = "Seperator";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(18, 187);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(48, 16);
            this.label2.TabIndex = 12;
            this.label2.Text = "Period";
            // 
            // textBoxSeperator
            // 
            this.textBoxSeperator.Location = new System.Drawing.Point(79, 210);
            this.textBoxSeperator.Name = "textBoxSeperator";
            this.textBoxSeperator.Size = new System.Drawing.Size(24, 20);
            this.textBoxSeperator.TabIndex = 18;
            this.textBoxSeperator.Text = "_";
            this.textBoxSeperator.TextChanged += new System.EventHandler(this.textBoxSeperator_TextChanged);
            // 
            // comboBoxPeriod
            // 
            this.comboBoxPeriod.DisplayMember = "1";
            this.comboBoxPeriod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPeriod.Location = new System.Drawing.Point(79, 184);
            this.comboBoxPeriod.Name = "comboBoxPeriod";
            this.comboBoxPeriod.Size = new System.Drawing.Size(50, 21);
            this.comboBoxPeriod.TabIndex = 17;
            this.comboBoxPeriod.SelectedValueChanged += new System.EventHandler(this.comboBoxPeriod_SelectedValueChanged);
            // 
            // textBoxSymbol
            // 
            this.textBoxSymbol.Location = new System.Drawing.Point(92, 51);
            this.textBoxSymbol.Multiline = true;
            this.textBoxSymbol.Name = "textBoxSymbol";
            this.textBoxSymbol.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxSymbol.Size = new System.Drawing.Size(296, 98);
            this.textBoxSymbol.TabIndex = 16;
            this.textBoxSymbol.Text = "";
            this.textBoxSymbol.TextChanged += new System.EventHandler(this.textBoxSymbol_TextChanged);
            // 
            // labelLocation
            // 
            this.labelLocation.Location = new System.Drawing.Point(79, 264);
            this.labelLocation.Name = "labelLocation";
            this.labelLocation.Size = new System.Drawing.Size(331, 14);
            this.labelLocation.TabIndex = 20;
            // 
            // labelPhysicalFilename
            // 
            this.labelPhysicalFilename.Location = new System.Drawing.Point(80, 239);
            this.labelPhysicalFilename.Name = "labelPhysicalFilename";
            this.labelPhysicalFilename.Size = new System.Drawing.Size(332, 14);
            this.labelPhysicalFilename.TabIndex = 19;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.buttonImport);
            this.groupBox1.Controls.Add(this.radioButtonUserDefine);
            this.groupBox1.Controls.Add(this.radioButtonImport);
            this.groupBox1.Controls.Add(this.textBoxSymbol);
            this.groupBox1.Location = new System.Drawing.Point(10, 10);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(400, 162);
            this.groupBox1.TabIndex = 21;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Symbol(s)";
            // 
            // buttonImport
            // 
            this.buttonImport.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonImport.Location = new System.Drawing.Point(91, 18);
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.TabIndex = 19;
            this.buttonImport.Text = "Import";
            this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
            // 
            // radioButtonUserDefine
            // 
            this.radioButtonUserDefine.Checked = true;
            this.radioButtonUserDefine.Location = new System.Drawing.Point(11, 47);
            this.radioButtonUserDefine.Name = "radioButtonUserDefine";
            this.radioButtonUserDefine.Size = new System.Drawing.Size(81, 20);
            this.radioButtonUserDefine.TabIndex = 18;
            this.radioButtonUserDefine.TabStop = true;
            this.radioButtonUserDefine.Text = "User-define";
            this.radioButtonUserDefine.CheckedChanged += new System.EventHandler(this.radioButtonUserDefine_CheckedChanged);
            // 
            // radioButtonImport
            // 
            this.radioButtonImport.Location = new System.Drawing.Point(12, 17);
            this.radioButtonImport.Name = "radioButtonImport";
            this.radioButtonImport.Size = new System.Drawing.Size(64, 22);
            this.radioButtonImport.TabIndex = 17;
            this.radioButtonImport.Text = "Import";
            this.radioButtonImport.CheckedChanged += new System.EventHandler(this.radioButtonImport_CheckedChanged);
            // 
            // openFileDialogImport
            // 
            this.openFileDialogImport.Filter = "text files|*.txt|All files|*.*";
            // 
            // labelLitePeriod
            // 
            this.labelLitePeriod.Location = new System.Drawing.Point(144, 188);
            this.labelLitePeriod.Name = "labelLitePeriod";
            this.labelLitePeriod.Size = new System.Drawing.Size(260, 15);
            this.labelLitePeriod.TabIndex = 22;
            // 
            // NewSymbol
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(418, 327);
            this.Controls.Add(this.labelLitePeriod);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.labelLocation);
            this.Controls.Add(this.labelPhysicalFilename);
            this.Controls.Add(this.textBoxSeperator);
            this.Controls.Add(this.comboBoxPeriod);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.labelSeperator);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "NewSymbol";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "New  Symbol";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.NewSymbol_Closing);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
		/// <summary>
		/// Stays null if the dialog was cancelled, or if every entered symbol already existed and
		/// was merged.
		/// </summary>
		public string[] FullVirtualFolderNames
		{
			get
			{
				return fullVirtualFolderName;
			}
		}
		private void NewSymbol_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (DialogResult==DialogResult.Cancel)
				return;

			if (DialogResult==DialogResult.OK)
			if (physicalFolderNames==null || physicalFolderNames.Length==0)
			{
				MessageBox.Show("No symbol(s) entered","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
				e.Cancel=true;
				return;
			}

			int num=0;
			string existedSymbols="", notExistedSymbols="";
			int numExisting=0;
			// A symbol counts as existing if either its physical or its virtual name is already
			// present under this folder.
			for (int i=0;i<physicalFolderNames.Length;i++)
				if (Folder.folderEdit.PhysicalFolderNameAlreadyExist(physicalFolderNames[i],folder)!=null 
					|| Folder.folderEdit.VirtualFolderNameAlreadyExist(virtualFolderNames[i],folder)!=null)
				{
					existedSymbols+=physicalFolderNames[i]+"\n";
					numExisting++;
					Folder existingFolder=Folder.folderEdit.VirtualFolderNameAlreadyExist(virtualFolderNames[i],folder);
					// For intraday data, the existing folder's FolderInfo holds its period; a
					// mismatch with the selected period blocks the close entirely.
					if (existingFolder!=null && CymeRelFolder.DataType(folder)==CymeRelFolder.INTRADAY_DATA && existingFolder.FolderInfo!=(string)comboBoxPeriod.SelectedItem)
					{
						MessageBox.Show("You cannot have the same symbol and different periods. Create another portfolio for "+virtualFolderNames[i],"Warning",MessageBoxButtons.OK,MessageBoxIcon.Error);
						e.Cancel=true;
						return;
					}
				}
				else
					notExistedSymbols+=virtualFolderNames[i]+" ";

			if (existedSymbols!="")
			{
				DialogResult dr;

				if (numExisting>1)
					dr=MessageBox.Show("More than one symbol in you list already exist in the portfolio. Do you want to merge the symbols with the current portfolio?"+existedSymbols, "Warning", MessageBoxButtons.YesNo,MessageBoxIcon.Warning);
				else
					dr=MessageBox.Show("The following symbol already exist in the portfolio: "+existedSymbols+"Do you want to merge the symbol(s) with the current portfolio?","Warning",MessageBoxButtons.YesNo,MessageBoxIcon.Warning);

				if (dr==DialogResult.No)
				{
					e.Cancel=true;
					return;
				}
				// When every symbol already exists, the arrays are cleared and the dialog closes
				// without adding anything.
				if (notExistedSymbols=="")
				{
					virtualFolderNames=null;
					physicalFolderNames=null;
					return;
				}
				// Keeps only the new symbols, so "AAA BBB CCC" with BBB existing becomes "AAA CCC
				// ". The arrays are then rebuilt for the checks below.
				textBoxSymbol.Text=notExistedSymbols;
				ComposeFilename();
			}

			string existedIllegals="";
			// ValidateFilename reports only the first offending character per name, and each
			// character is listed once across all names.
			for (int j=0;j<physicalFolderNames.Length;j++)
			{
				string illegal=ValidateFilename(physicalFolderNames[j]);
				if ((illegal!="") && existedIllegals.IndexOf(illegal)==-1) existedIllegals+=illegal+" ";
			}

			if (existedIllegals!="")
			{
				MessageBox.Show("The following characters are illegal:\n"+existedIllegals,
					"Error",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				e.Cancel=true;
				return;
			}
			// Lite limits count the symbols already in every portfolio of that data type plus the
			// new ones. For example, 90 existing daily symbols plus 15 new gives 105, which
			// exceeds 100 by 5.
			if(!Versioning.FullVersion)
			{
				switch(CymeRelFolder.DataType(folder)) 
				{
					case "Daily Data":
						num=physicalFolderNames.Length+NumDailyFolders();
						if (num>100)
						{
							MessageBox.Show("Sorry, you exceed (with "+(num-100).ToString()+") the maximum allowed daily symbols for the lite version","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
							e.Cancel=true;
							return;
						}
						break;
					case "Intraday Data":
						num=physicalFolderNames.Length+NumIntradayFolders();
						if (num>50)
						{
							MessageBox.Show("Sorry, you exceed (with "+(num-50).ToString()+") the maximum allowed intraday symbols for the lite version","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
							e.Cancel=true;
							return;
						}
						break;
					case "Live Data":
						num=physicalFolderNames.Length+NumLiveFolders();
						if (num>25)
						{
							MessageBox.Show("Sorry, you exceed (with "+(num-25).ToString()+") the maximum allowed live symbols for the lite version","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
							e.Cancel=true;
							return;
						}
						break;
				}
			}

			fullVirtualFolderName=new string[physicalFolderNames.Length];
			for (int i=0;i<physicalFolderNames.Length;i++)
			{
				// Only intraday symbols store a period; other data types pass an empty string.
				string period=(CymeRelFolder.DataType(folder)==CymeRelFolder.INTRADAY_DATA) ? comboBoxPeriod.Text.Trim() : "";
				folder.AddSubFolder(virtualFolderNames[i],physicalFolderNames[i],folder.PhysicalFolderPath,virtualFolderNames[i],Folder.TYPE_SYMBOL,"","","","","","",period,"");
				// Takes the last entry of subFolders as the folder that AddSubFolder just added.
				fullVirtualFolderName[i]=((Folder)folder.subFolders[folder.subFolders.Count-1]).FullVirtualFolderName;
			}
		}

		/// <summary>
		/// All three input handlers rebuild the names and refresh the preview, so the arrays always
		/// track the current inputs.
		/// </summary>
		private void comboBoxPeriod_SelectedValueChanged(object sender, System.EventArgs e)
		{
			ComposeFilename();
			DisplayFilenames();	
		}

		private void textBoxSymbol_TextChanged(object sender, System.EventArgs e)
		{
			ComposeFilename();
			DisplayFilenames();		
		}

		private void textBoxSeperator_TextChanged(object sender, System.EventArgs e)
		{
			ComposeFilename();
			DisplayFilenames();		
		}

		private void radioButtonImport_CheckedChanged(object sender, System.EventArgs e)
		{
			buttonImport.Enabled=true;
			textBoxSymbol.Enabled=false;
		}

		private void radioButtonUserDefine_CheckedChanged(object sender, System.EventArgs e)
		{
			buttonImport.Enabled=false;
			textBoxSymbol.Enabled=true;
		}

		/// <summary>
		/// Shows a single name as is. For longer lists it shows the first four followed by "etc.",
		/// so six names give four names and then "etc.".
		/// </summary>
		private void DisplayFilenames()
		{
			if (physicalFolderNames==null || physicalFolderNames[0]=="")
				return;
			if (physicalFolderNames.Length==1)
				labelPhysicalFilename.Text=physicalFolderNames[0];
			else
			if (physicalFolderNames.Length>1)
			{
				int len=(4>physicalFolderNames.Length)?physicalFolderNames.Length:4;
				labelPhysicalFilename.Text="";
				for (int i=0;i<len;i++)
					labelPhysicalFilename.Text+=physicalFolderNames[i]+"   ";
			}
			if (physicalFolderNames.Length>4)
				labelPhysicalFilename.Text+="etc.";
		}

		/// <summary>
		/// Splits the text on ; , space, tab and line breaks, upper-cases and trims each piece,
		/// blanks later duplicates, and compacts the rest. For example, "msft, ibm;MSFT" splits
		/// into MSFT, "", IBM, MSFT and returns [MSFT, IBM]. It returns null when nothing remains.
		/// </summary>
		private string[] ExtractSymbols()
		{
			string[] temps, symbols;
			
			char[] seperators={';',',',' ','\t','\n','\r'};
			int num=0;

			if (textBoxSymbol.Text.Trim()=="")
				return null;
			symbols=textBoxSymbol.Text.Trim().Split(seperators);
			if (symbols==null)
				return null;

			for (int i=0;i<symbols.Length;i++)
				symbols[i]=symbols[i].ToUpper().Trim();
			// Because the pieces were upper-cased first, duplicate removal ignores case, and the
			// first occurrence keeps its position.
			for (int i=0;i<symbols.Length;i++)
				for (int j=i+1;j<symbols.Length;j++)
					if (symbols[i]==symbols[j]) symbols[j]="";

			for (int i=0;i<symbols.Length;i++)
				if (symbols[i]!="")
					num++;
			if (num==0)
				return null;
			temps=new string[num];
			for (int i=0, j=0;i<symbols.Length;i++)
				if (symbols[i]!="")
					temps[j++]=symbols[i];
			return temps;
		}

		/// <summary>
		/// Rebuilds both arrays from the current text, period and separator; the physical extension
		/// comes from the folder's format.
		/// </summary>
		public void ComposeFilename()
		{
			virtualFolderNames=ExtractSymbols();
			if (virtualFolderNames==null)
			{
				physicalFolderNames=null;
				labelPhysicalFilename.Text="";
			}
			else
			{
				physicalFolderNames=new string[virtualFolderNames.Length];
				for (int i=0;i<physicalFolderNames.Length;i++)
					physicalFolderNames[i]=ComposePhysicalFolderName(CymeRelFolder.DataType(folder),virtualFolderNames[i],FormatData.GetFileExtension(folder.FolderFormat),comboBoxPeriod.Text,textBoxSeperator.Text);
			}
		}

		/// <summary>
		/// For intraday data, "MSFT" with separator "_" and period "5" gives "MSFT_5" plus the
		/// extension. Any other type gives "MSFT" plus the extension.
		/// </summary>
		public static string ComposePhysicalFolderName(string dataType, string virtualFolderName, string extension, string period, string periodSeperator)
		{
			string periodSuffix=(dataType==CymeRelFolder.INTRADAY_DATA)? periodSeperator+period : "";
			return virtualFolderName+periodSuffix+extension;
		}

		/// <summary>
		/// Each non-empty line is trimmed and joined with spaces. Assigning Text raises
		/// TextChanged, which recomputes the names. A null load leaves the box untouched.
		/// </summary>
		private void buttonImport_Click(object sender, System.EventArgs e)
		{
			if (openFileDialogImport.ShowDialog()==DialogResult.OK)
			{
				string[] lines=DataIO.FileTextIO.Load(openFileDialogImport.FileName);
				string symbols="";
				if (lines==null) 
					return;
				textBoxSymbol.Text="";
				for (int i=0;i<lines.Length;i++)
					if (lines[i]!="")
						symbols+=lines[i].Trim()+" ";
				textBoxSymbol.Text=symbols;
			}
		}

		/// <summary>
		/// Counts grandchildren of the data-type root, that is, the symbol subfolders inside every
		/// portfolio. The two methods that follow do the same for the intraday and live roots.
		/// </summary>
		public static int NumDailyFolders()
		{
			int num=0;
			
			Folder dailyFolder=Folder.GetHash(@"CymeRel\Daily Data");
			for (int i=0;i<dailyFolder.subFolders.Count;i++)
				num+=((Folder)dailyFolder.subFolders[i]).subFolders.Count;
			return num;
		}

		public static int NumIntradayFolders()
		{
			int num=0;
			
			Folder dailyFolder=Folder.GetHash(@"CymeRel\Intraday Data");
			for (int i=0;i<dailyFolder.subFolders.Count;i++)
				num+=((Folder)dailyFolder.subFolders[i]).subFolders.Count;
			return num;
		}

		public static int NumLiveFolders()
		{
			int num=0;
			
			Folder dailyFolder=Folder.GetHash(@"CymeRel\Live Data");
			for (int i=0;i<dailyFolder.subFolders.Count;i++)
				num+=((Folder)dailyFolder.subFolders[i]).subFolders.Count;
			return num;
		}

		/// <summary>
		/// Returns the first listed illegal character found. Otherwise it returns the first
		/// character if it is numeric or a dot. It returns an empty string when the name passes.
		/// </summary>
		public static string ValidateFilename(string filename)
		{
			string[] illegalCharacters={"@","\"","/","\\","[","]",":",";","=",","};
			for (int i=0;i<illegalCharacters.Length;i++)
				if (filename.IndexOf(illegalCharacters[i])>=0)
					return illegalCharacters[i];
			if (FormatData.IsNumeric(filename[0].ToString()))
				return filename[0].ToString();
			else if (filename[0].ToString()==".")
				return ".";
			
			return "";
		}
	}
}

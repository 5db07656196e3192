/*
 * Fills a two-column list with the folder's name, type, data type and location. A symbol then adds
 * its data file's path, size, write time and optional interval. Any other folder adds its
 * directory, child count and file extension. The dialog's title carries the folder name.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using VirtualFileSystem;
using StockData;

namespace CymeRel
{
	/// <summary>
	/// Shows the properties of a symbol or a portfolio.
	/// </summary>
	public class Properties : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView listView;
		private System.Windows.Forms.Button buttonOK;

		public Properties(ref Folder folder)
		{
			InitializeComponent();
			this.Text = folder.VirtualFolderName + " Properties";
			Add("Name", folder.VirtualFolderName);
			Add("Type", folder.FolderType);
			Add("Data type", CymeRelFolder.DataType(folder));
			Add("Location", folder.FullVirtualFolderName);
			if (folder.FolderType == Folder.TYPE_SYMBOL)
			{
				FileInfo file = new FileInfo(folder.FullPhysicalFolderName);
				Add("File", folder.FullPhysicalFolderName);
				// A symbol whose file does not exist yet shows 'no data yet' and an empty modified
				// time instead of failing.
				Add("Size", file.Exists ? file.Length + " bytes" : "no data yet");
				Add("Modified", file.Exists ? file.LastWriteTime.ToString() : "");
				if (folder.FolderInfo != "")
					Add("Interval", folder.FolderInfo + " min");
			}
			else
			{
				Add("Directory", folder.PhysicalFolderPath);
				Add("Contains", folder.subFolders.Count + " items");
				if (folder.FolderFormat != "")
					Add("File extension", FormatData.GetFileExtension(folder.FolderFormat));
			}
		}

		private void Add(string property, string value)
		{
			listView.Items.Add(new ListViewItem(new string[] { property, value }));
		}

		private void InitializeComponent()
		{
			this.listView = new System.Windows.Forms.ListView();
			this.buttonOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.listView.Columns.Add("Property", 100, HorizontalAlignment.Left);
			this.listView.Columns.Add("Value", 260, HorizontalAlignment.Left);
			this.listView.FullRowSelect = true;
			this.listView.Location = new System.Drawing.Point(8, 8);
			this.listView.Size = new System.Drawing.Size(370, 180);
			this.listView.View = System.Windows.Forms.View.Details;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(303, 196);
			this.buttonOK.Text = "OK";
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonOK;
			this.ClientSize = new System.Drawing.Size(386, 228);
			this.Controls.Add(this.listView);
			this.Controls.Add(this.buttonOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Properties";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
	}
}

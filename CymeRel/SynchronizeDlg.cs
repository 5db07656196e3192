/*
 * Edits the synchronize path of the folder given to the constructor, starting from its current
 * value. Browse seeds a folder picker with the typed path and copies back only a confirmed choice.
 * OK writes the trimmed text into the folder, while Cancel leaves the folder untouched.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VirtualFileSystem;

namespace CymeRel
{
	/// <summary>
	/// Edits the portfolio's synchronize setting: the folder on disk it is kept in step with.
	/// </summary>
	public class SynchronizeDlg : System.Windows.Forms.Form
	{
		private Folder folder;
		private System.Windows.Forms.Label labelPath;
		private System.Windows.Forms.TextBox textBoxPath;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		public SynchronizeDlg(Folder folder)
		{
			this.folder = folder;
			InitializeComponent();
			this.Text = "Synchronize " + folder.VirtualFolderName;
			textBoxPath.Text = folder.FolderSynchronize;
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// An empty box stores an empty path.
			folder.FolderSynchronize = textBoxPath.Text.Trim();
		}

		private void buttonBrowse_Click(object sender, System.EventArgs e)
		{
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			dlg.SelectedPath = textBoxPath.Text;
			if (dlg.ShowDialog() == DialogResult.OK)
				textBoxPath.Text = dlg.SelectedPath;
			dlg.Dispose();
		}

		private void InitializeComponent()
		{
			this.labelPath = new System.Windows.Forms.Label();
			this.textBoxPath = new System.Windows.Forms.TextBox();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.labelPath.Location = new System.Drawing.Point(12, 12);
			this.labelPath.Size = new System.Drawing.Size(300, 16);
			this.labelPath.Text = "Synchronize this portfolio with the folder:";
			this.textBoxPath.Location = new System.Drawing.Point(12, 32);
			this.textBoxPath.Size = new System.Drawing.Size(280, 20);
			this.buttonBrowse.Location = new System.Drawing.Point(298, 31);
			this.buttonBrowse.Size = new System.Drawing.Size(30, 22);
			this.buttonBrowse.Text = "...";
			this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(172, 66);
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(253, 66);
			this.buttonCancel.Text = "Cancel";
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(340, 100);
			this.Controls.Add(this.labelPath);
			this.Controls.Add(this.textBoxPath);
			this.Controls.Add(this.buttonBrowse);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SynchronizeDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
	}
}

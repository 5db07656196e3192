/*
 * Modal question about replacing a folder that already exists at the destination. The caller reads
 * the pressed button from the dialog result, where Yes to All comes back as OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VirtualFileSystem
{
	/// <summary>
	/// Asks what to do when a folder of the same name is already at the destination: Yes
	/// replaces this one, No skips this one, OK replaces all, Cancel skips the rest.
	/// </summary>
	public class DuplicateFolderNames : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelMessage;
		private System.Windows.Forms.Button buttonYes;
		private System.Windows.Forms.Button buttonYesToAll;
		private System.Windows.Forms.Button buttonNo;
		private System.Windows.Forms.Button buttonCancel;

		public DuplicateFolderNames(string physicalFolderName, string sourceFullPhysicalFolderName, string destFullPhysicalFolderName)
		{
			InitializeComponent();
			// Shows the destination path before the source path, each on its own line.
			this.labelMessage.Text = "This folder already contains '" + physicalFolderName + "'.\n\n" +
				"Would you like to replace\n" + destFullPhysicalFolderName + "\n\nwith\n" + sourceFullPhysicalFolderName + "?";
		}

		/// <summary>
		/// Enter presses Yes and Escape presses Cancel.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelMessage = new System.Windows.Forms.Label();
			this.buttonYes = new System.Windows.Forms.Button();
			this.buttonYesToAll = new System.Windows.Forms.Button();
			this.buttonNo = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.labelMessage.Location = new System.Drawing.Point(12, 12);
			this.labelMessage.Size = new System.Drawing.Size(370, 130);
			this.buttonYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.buttonYes.Location = new System.Drawing.Point(12, 150);
			this.buttonYes.Text = "&Yes";
			this.buttonYesToAll.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonYesToAll.Location = new System.Drawing.Point(105, 150);
			this.buttonYesToAll.Text = "Yes to &All";
			this.buttonNo.DialogResult = System.Windows.Forms.DialogResult.No;
			this.buttonNo.Location = new System.Drawing.Point(198, 150);
			this.buttonNo.Text = "&No";
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(291, 150);
			this.buttonCancel.Text = "Cancel";
			this.AcceptButton = this.buttonYes;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(394, 185);
			this.Controls.Add(this.labelMessage);
			this.Controls.Add(this.buttonYes);
			this.Controls.Add(this.buttonYesToAll);
			this.Controls.Add(this.buttonNo);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DuplicateFolderNames";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Confirm Folder Replace";
			this.ResumeLayout(false);
		}
	}
}

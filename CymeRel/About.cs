using System;
using System.Drawing;
using System.Windows.Forms;

namespace CymeRel
{
	/// <summary>
	/// Shows the version and the copyright.
	/// </summary>
	public class About : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelText;
		private System.Windows.Forms.Button buttonOK;

		public About()
		{
			InitializeComponent();
			labelText.Text = "CymeRel\nVersion " + Versioning.CURRENT_VERSION +
				(Versioning.FullVersion ? "" : " Lite") + "\n\n" + Versioning.COPYRIGHT;
		}

		private void InitializeComponent()
		{
			this.labelText = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.labelText.Location = new System.Drawing.Point(12, 12);
			this.labelText.Size = new System.Drawing.Size(300, 80);
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(237, 98);
			this.buttonOK.Text = "OK";
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonOK;
			this.ClientSize = new System.Drawing.Size(324, 132);
			this.Controls.Add(this.labelText);
			this.Controls.Add(this.buttonOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "About";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About CymeRel";
			this.ResumeLayout(false);
		}
	}
}

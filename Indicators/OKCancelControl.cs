/*
 * Strip of two buttons that turns their clicks into parameterless OK and Cancel events for the
 * hosting dialog. Subscribers are kept in private delegate fields through explicit add and remove
 * accessors. Each click handler invokes its delegate only when something has subscribed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Indicators
{
	/// <summary>
	/// Summary description for OKCancelControl.
	/// </summary>
	public class OKCancelControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		
		private System.ComponentModel.Container components = null;

		public delegate void OKHandler();
		public delegate void CancelHandler();
		private CancelHandler cancel;
		private OKHandler ok;
		
		[Category("Action")]
		public event CancelHandler Cancel{
			add{cancel += value;}
			remove{cancel -= value;}
		}
		
		public event OKHandler OK{
			add{ok += value;}
			remove{ok -= value;}
		}

		public OKCancelControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Dock = System.Windows.Forms.DockStyle.Left;
			this.buttonCancel.Location = new System.Drawing.Point(0, 0);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 24);
			this.buttonCancel.TabIndex = 0;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Dock = System.Windows.Forms.DockStyle.Right;
			this.buttonOK.Location = new System.Drawing.Point(216, 0);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 24);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// OKCancelControl
			// 
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Name = "OKCancelControl";
			this.Size = new System.Drawing.Size(291, 24);
			this.ResumeLayout(false);

		}
		#endregion

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// Each button also carries a DialogResult, so in a modal form the click sets the
			// form's result as well as raising this event.
			if (cancel != null)
				cancel();
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			if (ok != null)
				ok();
		}
	}
}

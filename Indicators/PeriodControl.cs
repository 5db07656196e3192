/*
 * User control with one text box holding the indicator's period, which defaults to 10.
 * StoreInitialSetup snapshots the text and RestoreInitialSetup puts it back. The validator reuses
 * that snapshot as its fallback.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Indicators
{
	public class PeriodControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label label1;
		private string startUpPeriod;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.TextBox textBoxPeriod;
		public PeriodControl()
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
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxPeriod = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(3, 5);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Ticks (peroid)";
			// 
			// textBoxPeriod
			// 
			this.textBoxPeriod.Location = new System.Drawing.Point(86, 1);
			this.textBoxPeriod.Name = "textBoxPeriod";
			this.textBoxPeriod.Size = new System.Drawing.Size(40, 20);
			this.textBoxPeriod.TabIndex = 1;
			this.textBoxPeriod.Text = "10";
			this.textBoxPeriod.Leave += new System.EventHandler(this.textBoxPeriod_Leave);
			this.textBoxPeriod.Enter += new System.EventHandler(this.textBoxPeriod_Leave);
			// 
			// PeriodControl
			// 
			this.Controls.Add(this.textBoxPeriod);
			this.Controls.Add(this.label1);
			this.Name = "PeriodControl";
			this.Size = new System.Drawing.Size(132, 25);
			this.ResumeLayout(false);

		}
		#endregion
		
		public void StoreInitialSetup(){
			startUpPeriod = textBoxPeriod.Text;
		}
		
		public void RestoreInitialSetup(){
			textBoxPeriod.Text = startUpPeriod;
		}
		
		public int Period{
			// The text is parsed on every read, and text that isn't an integer makes
			// Convert.ToInt32 throw.
			get{ return System.Convert.ToInt32(textBoxPeriod.Text);}
		}
		
		private void textBoxPeriod_Leave(object sender, System.EventArgs e)
		{
			int aValue = 0;
			// Runs on Enter and on Leave. Zero or a negative number is forced into the catch, as
			// are non-numeric text and values beyond int range, so "0" and "abc" both reset the
			// box to the stored text.
			try{
				aValue = System.Convert.ToInt32(textBoxPeriod.Text);
				if (aValue <= 0)
					throw new Exception();
			}
			catch{
				MessageBox.Show("Period must be a positive integer.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				textBoxPeriod.Text = startUpPeriod.ToString();
			}
		}
	}
}

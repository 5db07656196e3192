/*
 * User control holding an on/off switch and two numeric text boxes for overbought and oversold
 * levels, which a dialog draws as guide lines. The text stays the source of truth: the level
 * properties parse it on each read and write it on each set. StoreInitialSetup snapshots both
 * texts and RestoreInitialSetup puts them back. The validation handlers also fall back to that
 * snapshot, so it must be taken before the user edits.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Indicators
{
	public class OBOSControl : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox checkBoxOBOS;
		private System.Windows.Forms.TextBox textBoxOverboughtLevel;
		private System.Windows.Forms.TextBox textBoxOversoldLevel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		
		private string startUpOverboughtLevel;
		private string startUpOversoldLevel;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public OBOSControl()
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
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxOversoldLevel = new System.Windows.Forms.TextBox();
			this.textBoxOverboughtLevel = new System.Windows.Forms.TextBox();
			this.checkBoxOBOS = new System.Windows.Forms.CheckBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.textBoxOversoldLevel);
			this.groupBox1.Controls.Add(this.textBoxOverboughtLevel);
			this.groupBox1.Controls.Add(this.checkBoxOBOS);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(224, 72);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Show Overbought Oversold Levels";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 43);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(90, 15);
			this.label2.TabIndex = 4;
			this.label2.Text = "Oversold level";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 22);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(93, 15);
			this.label1.TabIndex = 3;
			this.label1.Text = "Overbought level";
			// 
			// textBoxOversoldLevel
			// 
			this.textBoxOversoldLevel.Location = new System.Drawing.Point(104, 41);
			this.textBoxOversoldLevel.Name = "textBoxOversoldLevel";
			this.textBoxOversoldLevel.Size = new System.Drawing.Size(42, 20);
			this.textBoxOversoldLevel.TabIndex = 2;
			this.textBoxOversoldLevel.Text = "-1";
			this.textBoxOversoldLevel.Leave += new System.EventHandler(this.textBoxOversoldLevel_Leave);
			this.textBoxOversoldLevel.Enter += new System.EventHandler(this.textBoxOversoldLevel_Leave);
			// 
			// textBoxOverboughtLevel
			// 
			this.textBoxOverboughtLevel.Location = new System.Drawing.Point(104, 18);
			this.textBoxOverboughtLevel.Name = "textBoxOverboughtLevel";
			this.textBoxOverboughtLevel.Size = new System.Drawing.Size(41, 20);
			this.textBoxOverboughtLevel.TabIndex = 1;
			this.textBoxOverboughtLevel.Text = "1";
			this.textBoxOverboughtLevel.Leave += new System.EventHandler(this.textBoxOverboughtLevel_Leave);
			this.textBoxOverboughtLevel.Enter += new System.EventHandler(this.textBoxOverboughtLevel_Leave);
			// 
			// checkBoxOBOS
			// 
			this.checkBoxOBOS.Checked = true;
			this.checkBoxOBOS.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxOBOS.Location = new System.Drawing.Point(184, -2);
			this.checkBoxOBOS.Name = "checkBoxOBOS";
			this.checkBoxOBOS.Size = new System.Drawing.Size(18, 16);
			this.checkBoxOBOS.TabIndex = 0;
			this.checkBoxOBOS.CheckedChanged += new System.EventHandler(this.checkBoxOBOS_CheckedChanged);
			// 
			// OBOSControl
			// 
			this.Controls.Add(this.groupBox1);
			this.Name = "OBOSControl";
			this.Size = new System.Drawing.Size(224, 72);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		
		public void StoreInitialSetup(){
			startUpOverboughtLevel = textBoxOverboughtLevel.Text;
			startUpOversoldLevel = textBoxOversoldLevel.Text;
		}
		
		public void RestoreInitialSetup(){
			textBoxOverboughtLevel.Text = startUpOverboughtLevel;
			textBoxOversoldLevel.Text = startUpOversoldLevel;
		}
		
		public float OverboughtLevel{
			get{ return (float)System.Convert.ToDouble(textBoxOverboughtLevel.Text);}
			set{ textBoxOverboughtLevel.Text = value.ToString();}
		}
		
		public float OversoldLevel{
			get{ return (float)System.Convert.ToDouble(textBoxOversoldLevel.Text);}
			set{ textBoxOversoldLevel.Text = value.ToString();}
		}
		/// <summary>
		/// Read-only here; only the user's click changes it, and it starts checked.
		/// </summary>
		public bool UseOBOS{
			get{ return checkBoxOBOS.Checked;}
		}
		
		private void textBoxOverboughtLevel_Leave(object sender, System.EventArgs e)
		{
			// Runs on Enter as well as Leave, so bad text is caught both when focus arrives and
			// when it goes. The parsed value is discarded; only the check matters.
			try{
				System.Convert.ToDouble(textBoxOverboughtLevel.Text);
			}
			catch{
				MessageBox.Show("Please enter a float (decimal) number.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				textBoxOverboughtLevel.Text = startUpOverboughtLevel;
			}
		}
		
		private void textBoxOversoldLevel_Leave(object sender, System.EventArgs e)
		{
			try{
				System.Convert.ToDouble(textBoxOversoldLevel.Text);
			}
			catch{
				MessageBox.Show("Please enter a float (decimal) number.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				textBoxOversoldLevel.Text = startUpOversoldLevel;
			}
		}

		private void checkBoxOBOS_CheckedChanged(object sender, System.EventArgs e)
		{
			// Unticking greys out both levels, and the values stay as typed.
			if (checkBoxOBOS.Checked)
				textBoxOverboughtLevel.Enabled = textBoxOversoldLevel.Enabled = true;
			else
				textBoxOverboughtLevel.Enabled = textBoxOversoldLevel.Enabled = false;
		}
	}
}

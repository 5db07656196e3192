/*
 * Lets the user pick which price series an indicator is computed from, and pulls that series out
 * of the loaded stock data. Six radio buttons select close, low, high, open, or an average of four
 * or three of these. StoreInitialSetup copies their checked states into the startUp fields, and
 * RestoreInitialSetup writes them back; a parent dialog relies on this to undo edits on Cancel.
 * GetSourceData and the static GetCloseLowHigh both find the open, high, low and close matrices by
 * matching the data object's ToString text against three type names. A data object whose text
 * matches none of them yields no series.
 */
using System;
using System.Windows.Forms;
using Matrix;
using StockData;

namespace Indicators
{
	public class SourceOHLCControl : System.Windows.Forms.UserControl
	{
		#region GUI
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.LinkLabel linkLabelWhyNot;

		/// <summary>
		/// Snapshot of each radio button's Checked state, filled by StoreInitialSetup and read back
		/// by RestoreInitialSetup.
		/// </summary>
		protected bool startUpOpen;
		protected bool startUpHigh;
		protected bool startUpLow;
		protected bool startUpClose;
		protected bool startUpCLHO;
		protected bool startUpCLH;

		private System.Windows.Forms.RadioButton radioButtonClose;
		private System.Windows.Forms.RadioButton radioButtonLow;
		private System.Windows.Forms.RadioButton radioButtonHigh;
		private System.Windows.Forms.RadioButton radioButtonOpen;
		private System.Windows.Forms.RadioButton radioButtonCloseLowHighOpen;
		private System.Windows.Forms.RadioButton radioButtonCloseLowHigh;
		#endregion GUI

		private System.ComponentModel.Container components = null;

		public SourceOHLCControl()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.linkLabelWhyNot = new System.Windows.Forms.LinkLabel();
			this.label1 = new System.Windows.Forms.Label();
			this.radioButtonClose = new System.Windows.Forms.RadioButton();
			this.radioButtonLow = new System.Windows.Forms.RadioButton();
			this.radioButtonHigh = new System.Windows.Forms.RadioButton();
			this.radioButtonOpen = new System.Windows.Forms.RadioButton();
			this.radioButtonCloseLowHighOpen = new System.Windows.Forms.RadioButton();
			this.radioButtonCloseLowHigh = new System.Windows.Forms.RadioButton();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.radioButtonCloseLowHigh);
			this.groupBox1.Controls.Add(this.radioButtonCloseLowHighOpen);
			this.groupBox1.Controls.Add(this.radioButtonOpen);
			this.groupBox1.Controls.Add(this.radioButtonHigh);
			this.groupBox1.Controls.Add(this.radioButtonLow);
			this.groupBox1.Controls.Add(this.radioButtonClose);
			this.groupBox1.Controls.Add(this.linkLabelWhyNot);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox1.Location = new System.Drawing.Point(0, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(264, 182);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Source";
			// 
			// linkLabelWhyNot
			// 
			this.linkLabelWhyNot.Location = new System.Drawing.Point(194, 155);
			this.linkLabelWhyNot.Name = "linkLabelWhyNot";
			this.linkLabelWhyNot.Size = new System.Drawing.Size(59, 17);
			this.linkLabelWhyNot.TabIndex = 7;
			this.linkLabelWhyNot.TabStop = true;
			this.linkLabelWhyNot.Text = "(why not?)";
			this.linkLabelWhyNot.Click += new System.EventHandler(this.linkLabelWhyNot_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 156);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(184, 11);
			this.label1.TabIndex = 6;
			this.label1.Text = "*Not recommended for Live quotes";
			// 
			// radioButtonClose
			// 
			this.radioButtonClose.Checked = true;
			this.radioButtonClose.Location = new System.Drawing.Point(17, 18);
			this.radioButtonClose.Name = "radioButtonClose";
			this.radioButtonClose.TabIndex = 8;
			this.radioButtonClose.TabStop = true;
			this.radioButtonClose.Text = "Close";
			// 
			// radioButtonLow
			// 
			this.radioButtonLow.Location = new System.Drawing.Point(17, 39);
			this.radioButtonLow.Name = "radioButtonLow";
			this.radioButtonLow.TabIndex = 9;
			this.radioButtonLow.Text = "Low*";
			// 
			// radioButtonHigh
			// 
			this.radioButtonHigh.Location = new System.Drawing.Point(17, 62);
			this.radioButtonHigh.Name = "radioButtonHigh";
			this.radioButtonHigh.TabIndex = 10;
			this.radioButtonHigh.Text = "High*";
			// 
			// radioButtonOpen
			// 
			this.radioButtonOpen.Location = new System.Drawing.Point(17, 88);
			this.radioButtonOpen.Name = "radioButtonOpen";
			this.radioButtonOpen.Size = new System.Drawing.Size(73, 24);
			this.radioButtonOpen.TabIndex = 11;
			this.radioButtonOpen.Text = "Open*";
			// 
			// radioButtonCloseLowHighOpen
			// 
			this.radioButtonCloseLowHighOpen.Location = new System.Drawing.Point(17, 109);
			this.radioButtonCloseLowHighOpen.Name = "radioButtonCloseLowHighOpen";
			this.radioButtonCloseLowHighOpen.Size = new System.Drawing.Size(227, 24);
			this.radioButtonCloseLowHighOpen.TabIndex = 12;
			this.radioButtonCloseLowHighOpen.Text = "Average of Close, Low, High and Open*";
			// 
			// radioButtonCloseLowHigh
			// 
			this.radioButtonCloseLowHigh.Location = new System.Drawing.Point(17, 130);
			this.radioButtonCloseLowHigh.Name = "radioButtonCloseLowHigh";
			this.radioButtonCloseLowHigh.Size = new System.Drawing.Size(193, 24);
			this.radioButtonCloseLowHigh.TabIndex = 13;
			this.radioButtonCloseLowHigh.Text = "Average of Close, Low and High*";
			// 
			// SourceOHLCControl
			// 
			this.Controls.Add(this.groupBox1);
			this.Name = "SourceOHLCControl";
			this.Size = new System.Drawing.Size(264, 182);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public void StoreInitialSetup()
		{
			startUpOpen = radioButtonOpen.Checked;
			startUpHigh = radioButtonHigh.Checked;
			startUpLow = radioButtonLow.Checked;
			startUpClose = radioButtonClose.Checked;
			startUpCLHO = radioButtonCloseLowHighOpen.Checked;
			startUpCLH = radioButtonCloseLowHigh.Checked;
		}

		public void RestoreInitialSetup()
		{
			// Setting an auto-check radio button to true unchecks its siblings in the group box.
			// After the six assignments, only the button stored as checked stays selected.
			radioButtonOpen.Checked = startUpOpen;
			radioButtonHigh.Checked = startUpHigh;
			radioButtonLow.Checked = startUpLow;
			radioButtonClose.Checked = startUpClose;
			radioButtonCloseLowHighOpen.Checked = startUpCLHO;
			radioButtonCloseLowHigh.Checked = startUpCLH;
		}

		public MatrixFloat GetSourceData( StockDataBase stockData )
		{
			MatrixFloat o = null;
			MatrixFloat h = null;
			MatrixFloat l = null;
			MatrixFloat c = null;
			MatrixFloat ret = null;

			// When the text matches no case, o, h, l and c stay null, so a single-price choice
			// returns null.
			switch( stockData.ToString() )
			{
				case "StockData.DailyData" :
					o = ((DailyData)stockData).open;
					h = ((DailyData)stockData).high;
					l = ((DailyData)stockData).low;
					c = ((DailyData)stockData).close;
					break;
				case "StockData.IntradayData" :
					o = ((IntradayData)stockData).open;
					h = ((IntradayData)stockData).high;
					l = ((IntradayData)stockData).low;
					c = ((IntradayData)stockData).close;
					break;
				case "StockData.LiveData" :
					o = ((LiveData)stockData).open;
					h = ((LiveData)stockData).high;
					l = ((LiveData)stockData).low;
					c = ((LiveData)stockData).close;
					break;
			}

			// The chain tests the buttons in a fixed order and takes the first checked one; if
			// none is checked, the result stays null.
			if( radioButtonClose.Checked )
				ret = c;
			else if( radioButtonLow.Checked )
				ret = l;
			else if( radioButtonHigh.Checked )
				ret = h;
			else if( radioButtonOpen.Checked )
				ret = o;
			else if( radioButtonCloseLowHighOpen.Checked )
			{
				ret = IndMath.Add( o, h );
				ret = IndMath.Add( ret, l );
				ret = IndMath.Add( ret, c );
				ret = IndMath.Multiply( ret, 0.25F );
			}
			else if( radioButtonCloseLowHigh.Checked )
			{
				ret = IndMath.Add( h, l );
				ret = IndMath.Add( ret, c );
				// Three-way average computed as sum times 0.333333. Example: high 12, low 9 and
				// close 10 sum to 31, giving about 10.33.
				ret = IndMath.Multiply( ret, 0.333333F );
			}

			return ret;
		}

		public static MatrixFloat[] GetCloseLowHigh( StockDataBase stockData )
		{
			// Always returns a three-element array ordered close, low, high; the entries stay null
			// when the type name matches no case.
			MatrixFloat[] ret = new MatrixFloat[ 3 ];

			switch( stockData.ToString() )
			{
				case "StockData.DailyData" :
					ret[ 2 ] = ((DailyData)stockData).high;
					ret[ 1 ] = ((DailyData)stockData).low;
					ret[ 0 ] = ((DailyData)stockData).close;
					break;
				case "StockData.IntradayData" :
					ret[ 2 ] = ((IntradayData)stockData).high;
					ret[ 1 ] = ((IntradayData)stockData).low;
					ret[ 0 ] = ((IntradayData)stockData).close;
					break;
				case "StockData.LiveData" :
					ret[ 2 ] = ((LiveData)stockData).high;
					ret[ 1 ] = ((LiveData)stockData).low;
					ret[ 0 ] = ((LiveData)stockData).close;
					break;
			}

			return ret;
		}

		private void linkLabelWhyNot_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show( "It's not recommended to use the (*)sources as a source for live quote indicators since the open/high/low quotes are not true ticker period open/high/low quotes but rather the open/high/low of the day thus far. However, you can use the close price as a source for live quotes indicators.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
	}
}

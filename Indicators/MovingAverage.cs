/*
 * Dialog that lets the user pick a source series and a period for a moving average, then computes
 * it from stock data on request. The constructor wires up the OK and Cancel buttons. Load
 * snapshots the child controls' settings, and Cancel puts those settings back, so a cancelled edit
 * leaves the dialog as it was when shown.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Matrix;
using StockData;

namespace Indicators
{
	public partial class MovingAverage : IndicatorDlg
	{
		private OKCancelControl okCancelControl;
		private SourceOHLCControl sourceOHLCControl;
		private System.ComponentModel.IContainer components = null;
		private PeriodControl periodControl;

		public MovingAverage(string uniqueName, string graphViewMethod)
		{
			InitializeComponent();
			okCancelControl.OK += new OKCancelControl.OKHandler(click_OK);
			okCancelControl.Cancel += new OKCancelControl.CancelHandler(click_Cancel);
			UniqueName = uniqueName;
			GraphViewMethod = graphViewMethod;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Forms Designer generated code
		private void InitializeComponent()
		{
			this.okCancelControl = new OKCancelControl();
			this.periodControl = new PeriodControl();
			this.sourceOHLCControl = new SourceOHLCControl();
			this.SuspendLayout();
			// 
			// okCancelControl
			// 
			this.okCancelControl.Location = new System.Drawing.Point(5, 229);
			this.okCancelControl.Name = "okCancelControl";
			this.okCancelControl.Size = new System.Drawing.Size(279, 24);
			this.okCancelControl.TabIndex = 1;
			// 
			// periodControl
			// 
			this.periodControl.Location = new System.Drawing.Point(6, 193);
			this.periodControl.Name = "periodControl";
			this.periodControl.Size = new System.Drawing.Size(132, 25);
			this.periodControl.TabIndex = 2;
			// 
			// sourceOHLCControl
			// 
			this.sourceOHLCControl.Location = new System.Drawing.Point(13, 0);
			this.sourceOHLCControl.Name = "sourceOHLCControl";
			this.sourceOHLCControl.Size = new System.Drawing.Size(264, 182);
			this.sourceOHLCControl.TabIndex = 0;
			// 
			// MovingAverage
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(291, 257);
			this.Controls.Add(this.sourceOHLCControl);
			this.Controls.Add(this.periodControl);
			this.Controls.Add(this.okCancelControl);
			this.Name = "MovingAverage";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Moving Average";
			this.Load += new System.EventHandler(this.MovingAverage_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void click_OK(){
		}

		private void click_Cancel(){
			// Cancel restores the snapshot taken on Load, while OK keeps whatever the user
			// entered.
			RestoreInitialSetup();
		}
		
		public override void StoreInitialSetup(){
			sourceOHLCControl.StoreInitialSetup();	
			periodControl.StoreInitialSetup();
		}
		
		public override void RestoreInitialSetup(){
			sourceOHLCControl.RestoreInitialSetup();
			periodControl.RestoreInitialSetup();
		}
		
		public MatrixFloat ApplyIndicator(StockData.StockDataBase stockData)
       {
           MatrixFloat source = sourceOHLCControl.GetSourceData(stockData);
           // When there is no source data, the method returns null instead of a result, so callers
           // must check for it.
           if (source == null) return null;
           return CalcMovingAverage(source);
       }

        private void MovingAverage_Load(object sender, System.EventArgs e)
        {
            StoreInitialSetup();
        }
	}
}

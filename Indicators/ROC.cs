/*
 * Dialog for the rate-of-change indicator, where the user picks a source series, a period and
 * optional overbought and oversold levels. ApplyIndicator turns stock data into the percentage
 * change of each row against the row one period earlier. When the levels are switched on, it adds
 * two flat level series. Load snapshots all three child controls and Cancel restores them.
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
	public class ROC : IndicatorDlg
	{
		private PeriodControl periodControl;
		private SourceOHLCControl sourceOHLCControl;
		private OKCancelControl okCancelControl;
		private OBOSControl obosControl;
		private System.ComponentModel.IContainer components = null;

		public ROC(string uniqueName, string graphViewMethod)
		{
			InitializeComponent();
			okCancelControl.OK += new OKCancelControl.OKHandler(click_OK);
			okCancelControl.Cancel += new OKCancelControl.CancelHandler(click_Cancel);
			UniqueName = uniqueName;
			GraphViewMethod = graphViewMethod;
			// The dialog opens with the levels at 1% and -1%, a band around the centre line. Load
			// then saves them as the Cancel state.
			obosControl.OverboughtLevel = 1;
			obosControl.OversoldLevel = -1;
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
			this.periodControl = new PeriodControl();
			this.sourceOHLCControl = new SourceOHLCControl();
			this.okCancelControl = new OKCancelControl();
			this.obosControl = new OBOSControl();
			this.SuspendLayout();
			// 
			// periodControl
			// 
			this.periodControl.Location = new System.Drawing.Point(7, 193);
			this.periodControl.Name = "periodControl";
			this.periodControl.Size = new System.Drawing.Size(137, 25);
			this.periodControl.TabIndex = 3;
			// 
			// sourceOHLCControl
			// 
			this.sourceOHLCControl.Location = new System.Drawing.Point(11, 8);
			this.sourceOHLCControl.Name = "sourceOHLCControl";
			this.sourceOHLCControl.Size = new System.Drawing.Size(264, 182);
			this.sourceOHLCControl.TabIndex = 0;
			// 
			// okCancelControl
			// 
			this.okCancelControl.Location = new System.Drawing.Point(5, 306);
			this.okCancelControl.Name = "okCancelControl";
			this.okCancelControl.Size = new System.Drawing.Size(278, 24);
			this.okCancelControl.TabIndex = 4;
			// 
			// obosControl
			// 
			this.obosControl.Location = new System.Drawing.Point(14, 223);
			this.obosControl.Name = "obosControl";
			this.obosControl.OverboughtLevel = 1F;
			this.obosControl.OversoldLevel = -1F;
			this.obosControl.Size = new System.Drawing.Size(215, 72);
			this.obosControl.TabIndex = 5;
			// 
			// ROC
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(289, 336);
			this.Controls.Add(this.obosControl);
			this.Controls.Add(this.okCancelControl);
			this.Controls.Add(this.sourceOHLCControl);
			this.Controls.Add(this.periodControl);
			this.Name = "ROC";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Rate of Change";
			this.Load += new System.EventHandler(this.ROC_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void click_OK(){
		}

		private void click_Cancel(){
			RestoreInitialSetup();
		}
		
		public override void StoreInitialSetup(){
			sourceOHLCControl.StoreInitialSetup();	
			periodControl.StoreInitialSetup();
			obosControl.StoreInitialSetup();
		}
		
		public override void RestoreInitialSetup(){
			sourceOHLCControl.RestoreInitialSetup();
			periodControl.RestoreInitialSetup();
			obosControl.RestoreInitialSetup();
		}
		
		public MatrixFloat[] ApplyIndicator(StockDataBase stockData){
			// construct Buffer Array and fill it
			int numSeries;
			if (obosControl.UseOBOS)
				numSeries = 3;
			else
				numSeries = 1;
			// Slot 0 holds the rate of change; slots 1 and 2, present only when levels are on,
			// hold the overbought and oversold lines.
			MatrixFloat[] result = new MatrixFloat[numSeries];
			MatrixFloat data = sourceOHLCControl.GetSourceData(stockData);
			// When there is no source data, the whole array is replaced by null.
			if (data == null) return null;
			result[0] = CalcROC(data);
			
			if (obosControl.UseOBOS){
				result[1] = new MatrixFloat(data.DimX, 1);
				result[2] = new MatrixFloat(data.DimX, 1);
				result[1].Fill(obosControl.OverboughtLevel);
				result[2].Fill(obosControl.OversoldLevel);
			}
			return result;
		}

		private MatrixFloat CalcROC(MatrixFloat data){
			ROI aROI = data.GetROI();
			// The result length is the ROI width, while the level series use DimX.
			MatrixFloat result = new MatrixFloat(aROI.dx, 1);
	
			int Nx = aROI.dx;
			int period = periodControl.Period;
	
			// A series shorter than the period has no row to compare against, so every row is 0.
			if (Nx < period){
				
				for (int dx = 0; dx < Nx; dx++)
					result.data[dx] = 0;
				return result;
			}
		
			// fill up buffer
			for (int dx = 0; dx < period; dx++)
				result.data[dx] = 0;
		
			// Percent change over period rows: with period 2 and data 10, 11, 12, row 2 is
			// 100*(12-10)/10 = 20.
			for (int dx = period; dx <Nx; dx++)
				result.data[dx] = 100* (data.data[dx]-data.data[dx-period])/data.data[dx-period];
		
			return result;
		}
        private void ROC_Load(object sender, System.EventArgs e)
        {
            StoreInitialSetup();
        }
	}
}

/*
 * Builds the Relative Strength Index dialog and computes its series from the price chosen in the
 * source control. The Load handler snapshots the child controls, and Cancel restores that
 * snapshot. ApplyIndicator gets one price series, runs CalcRSI over it using the period control's
 * value, and can append flat overbought and oversold lines of the same length.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Matrix;
using StockData;

namespace Indicators
{
	public class RSI : Indicators.IndicatorDlg
	{
		SourceOHLCControl sourceOHLCControl;
		PeriodControl periodControl;
		OKCancelControl okCancelControl;
		OBOSControl obosControl;

		private System.ComponentModel.IContainer components = null;

		public RSI( string uniqueName, string graphViewMethod ) : base() 
		{
			InitializeComponent();

			okCancelControl.OK += new OKCancelControl.OKHandler( click_OK );
			okCancelControl.Cancel += new OKCancelControl.CancelHandler( click_Cancel );
			UniqueName = uniqueName;
			GraphViewMethod = graphViewMethod;
			// These run after InitializeComponent, so they replace the designer's 1 and -1 with
			// levels on the 0 to 100 RSI scale.
			obosControl.OverboughtLevel = 70;
			obosControl.OversoldLevel = 30;
		}
	
		override protected void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.sourceOHLCControl = new Indicators.SourceOHLCControl();
			this.periodControl = new Indicators.PeriodControl();
			this.okCancelControl = new Indicators.OKCancelControl();
			this.obosControl = new Indicators.OBOSControl();
			this.SuspendLayout();
			// 
			// sourceOHLCControl
			// 
			this.sourceOHLCControl.Location = new System.Drawing.Point(12, 7);
			this.sourceOHLCControl.Name = "sourceOHLCControl";
			this.sourceOHLCControl.Size = new System.Drawing.Size(264, 180);
			this.sourceOHLCControl.TabIndex = 0;
			// 
			// periodControl
			// 
			this.periodControl.Location = new System.Drawing.Point(7, 190);
			this.periodControl.Name = "periodControl";
			this.periodControl.Size = new System.Drawing.Size(132, 25);
			this.periodControl.TabIndex = 1;
			// 
			// okCancelControl
			// 
			this.okCancelControl.Location = new System.Drawing.Point(4, 314);
			this.okCancelControl.Name = "okCancelControl";
			this.okCancelControl.Size = new System.Drawing.Size(282, 24);
			this.okCancelControl.TabIndex = 2;
			// 
			// obosControl
			// 
			this.obosControl.Location = new System.Drawing.Point(11, 222);
			this.obosControl.Name = "obosControl";
			this.obosControl.OverboughtLevel = 1F;
			this.obosControl.OversoldLevel = -1F;
			this.obosControl.Size = new System.Drawing.Size(217, 72);
			this.obosControl.TabIndex = 3;
			// 
			// RSI
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(289, 342);
			this.Controls.Add(this.obosControl);
			this.Controls.Add(this.okCancelControl);
			this.Controls.Add(this.periodControl);
			this.Controls.Add(this.sourceOHLCControl);
			this.Name = "RSI";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Relative Strength Index";
			this.Load += new System.EventHandler(this.RSI_Load);
			this.ResumeLayout(false);

		}

		private void click_OK()
		{
		}

		private void click_Cancel()
		{
			RestoreInitialSetup();
		}

		public override void StoreInitialSetup()
		{
			sourceOHLCControl.StoreInitialSetup();
			periodControl.StoreInitialSetup();
			obosControl.StoreInitialSetup();
		}

		public override void RestoreInitialSetup()
		{
			sourceOHLCControl.RestoreInitialSetup();
			periodControl.RestoreInitialSetup();
			obosControl.RestoreInitialSetup();
		}

		public MatrixFloat[] ApplyIndicator( StockDataBase stockData)
		{
			// Slot 0 is always the RSI; slots 1 and 2 are added only when the overbought/oversold
			// lines are enabled.
			int dataArraySize = obosControl.UseOBOS ? 3 : 1;
			MatrixFloat[] data = new MatrixFloat[ dataArraySize ];

			MatrixFloat source = sourceOHLCControl.GetSourceData( stockData );
			if( source == null )
				return null;
			data[ 0 ] = CalcRSI( source );

			if( obosControl.UseOBOS )
			{
				data[ 1 ] = new MatrixFloat( source.DimX, 1 );
				data[ 2 ] = new MatrixFloat( source.DimX, 1 );
				data[ 1 ].Fill( obosControl.OverboughtLevel );
				data[ 2 ].Fill( obosControl.OversoldLevel );
			}

			return data;
		}

		private MatrixFloat CalcRSI( MatrixFloat data )
		{
			MatrixFloat change;
			MatrixFloat result = new MatrixFloat( data.DimX, 1 );
			int nPoints = data.DimX;
			int nRsiPeriod = periodControl.Period;
			// With fewer points than the period, no window fits, so the whole output is zero.
			if( nPoints < nRsiPeriod )
			{
				for( int i = 0; i < nPoints; i++ )
					result.data[ i ] = 0;
				return result;
			}

			for( int i = 0; i < nRsiPeriod; i++ )
				result.data[ i ] = 0;

			change = IndMath.Gain( data );
			change = IndMath.Add( change, -1 );

			for( int i = nRsiPeriod; i < nPoints; i++ )
			{
				float pluses = 0;
				// Starting minuses at epsilon keeps the ratio finite when a window has no
				// non-positive change; the result then tends to 100. Example: pluses 3 and minuses
				// -1 give |3 / -1| = 3, and 100 - 100 / 4 = 75.
				float minuses = System.Single.Epsilon;

				for( int j = 0; j < nRsiPeriod; j++ )
				{
					if( change.data[ i - j ] > 0 )
						pluses += change.data[ i - j ];
					else
						minuses += change.data[ i - j ];
				}

				result.data[ i ] = 100 - 100 / ( 1 + System.Math.Abs( pluses / minuses ) );
			}

			return result;
		}

		private void RSI_Load(object sender, System.EventArgs e)
		{
			StoreInitialSetup();
		}
	}
}

/*
 * Builds the Stochastic dialog and computes its two lines from close, low and high data.
 * ApplyIndicator fetches those three series through SourceOHLCControl.GetCloseLowHigh and passes
 * them to CalcStochastic. When enabled, it also appends flat overbought and oversold lines whose
 * length comes from the data's NumEntries. CalcStochastic reads three periods from the text box
 * controls. Raw %K uses the highest high and lowest low over the %Kp window; result 0 is its
 * moving average over the smoothing period, and result 1 is a further moving average of that over
 * the %Dp period. Load snapshots the controls and Cancel restores them.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Matrix;
using StockData;

namespace Indicators
{
	public class Stochastic : Indicators.IndicatorDlg
	{
		TextBoxControl textBoxControlKp;
		TextBoxControl textBoxControlKpSmooth;
		TextBoxControl textBoxControlDp;
		OBOSControl obosControl;
		OKCancelControl okCancelControl;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.LinkLabel linkLabelWhyNot;
		private System.ComponentModel.IContainer components = null;

		public Stochastic( string uniqueName, string graphViewMethod ) : base() 
		{
			InitializeComponent();

			okCancelControl.OK += new OKCancelControl.OKHandler( click_OK );
			okCancelControl.Cancel += new OKCancelControl.CancelHandler( click_Cancel );
			UniqueName = uniqueName;
			GraphViewMethod = graphViewMethod;
			// The levels are fractions because raw %K divides a distance by a high-low range
			// rather than using a 0 to 100 scale. They replace the designer's 1 and -1.
			obosControl.OverboughtLevel = 0.7F;
			obosControl.OversoldLevel = 0.3F;
		}
	
		override protected void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.textBoxControlKp = new Indicators.TextBoxControl();
			this.textBoxControlKpSmooth = new Indicators.TextBoxControl();
			this.textBoxControlDp = new Indicators.TextBoxControl();
			this.obosControl = new Indicators.OBOSControl();
			this.okCancelControl = new Indicators.OKCancelControl();
			this.label1 = new System.Windows.Forms.Label();
			this.linkLabelWhyNot = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// textBoxControlKp
			// 
			this.textBoxControlKp.FloatType = false;
			this.textBoxControlKp.LabelText = "%Kp period";
			this.textBoxControlKp.Location = new System.Drawing.Point(12, 8);
			this.textBoxControlKp.MaxValueFloat = 3.402823E+38F;
			this.textBoxControlKp.MaxValueInt = 2147483647;
			this.textBoxControlKp.MinValueFloat = -3.402823E+38F;
			this.textBoxControlKp.MinValueInt = 1;
			this.textBoxControlKp.Name = "textBoxControlKp";
			this.textBoxControlKp.Size = new System.Drawing.Size(276, 21);
			this.textBoxControlKp.TabIndex = 0;
			this.textBoxControlKp.TextBoxText = "10";
			// 
			// textBoxControlKpSmooth
			// 
			this.textBoxControlKpSmooth.FloatType = false;
			this.textBoxControlKpSmooth.LabelText = "%Kp smoothing period";
			this.textBoxControlKpSmooth.Location = new System.Drawing.Point(12, 34);
			this.textBoxControlKpSmooth.MaxValueFloat = 3.402823E+38F;
			this.textBoxControlKpSmooth.MaxValueInt = 2147483647;
			this.textBoxControlKpSmooth.MinValueFloat = -3.402823E+38F;
			this.textBoxControlKpSmooth.MinValueInt = 1;
			this.textBoxControlKpSmooth.Name = "textBoxControlKpSmooth";
			this.textBoxControlKpSmooth.Size = new System.Drawing.Size(276, 21);
			this.textBoxControlKpSmooth.TabIndex = 1;
			this.textBoxControlKpSmooth.TextBoxText = "1";
			// 
			// textBoxControlDp
			// 
			this.textBoxControlDp.FloatType = false;
			this.textBoxControlDp.LabelText = "%Dp period";
			this.textBoxControlDp.Location = new System.Drawing.Point(12, 59);
			this.textBoxControlDp.MaxValueFloat = 3.402823E+38F;
			this.textBoxControlDp.MaxValueInt = 2147483647;
			this.textBoxControlDp.MinValueFloat = -3.402823E+38F;
			this.textBoxControlDp.MinValueInt = 1;
			this.textBoxControlDp.Name = "textBoxControlDp";
			this.textBoxControlDp.Size = new System.Drawing.Size(276, 21);
			this.textBoxControlDp.TabIndex = 1;
			this.textBoxControlDp.TextBoxText = "5";
			// 
			// obosControl
			// 
			this.obosControl.Location = new System.Drawing.Point(13, 87);
			this.obosControl.Name = "obosControl";
			this.obosControl.OverboughtLevel = 1F;
			this.obosControl.OversoldLevel = -1F;
			this.obosControl.Size = new System.Drawing.Size(279, 72);
			this.obosControl.TabIndex = 3;
			// 
			// okCancelControl
			// 
			this.okCancelControl.Location = new System.Drawing.Point(5, 200);
			this.okCancelControl.Name = "okCancelControl";
			this.okCancelControl.Size = new System.Drawing.Size(291, 24);
			this.okCancelControl.TabIndex = 4;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 172);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(149, 17);
			this.label1.TabIndex = 5;
			this.label1.Text = "*Not recommended for Live quotes";
			// 
			// linkLabelWhyNot
			// 
			this.linkLabelWhyNot.Location = new System.Drawing.Point(150, 172);
			this.linkLabelWhyNot.Name = "linkLabelWhyNot";
			this.linkLabelWhyNot.Size = new System.Drawing.Size(59, 13);
			this.linkLabelWhyNot.TabIndex = 6;
			this.linkLabelWhyNot.TabStop = true;
			this.linkLabelWhyNot.Text = "(why not?)";
			this.linkLabelWhyNot.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelWhyNot_LinkClicked);
			// 
			// Stochastic
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(300, 230);
			this.Controls.Add(this.linkLabelWhyNot);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.okCancelControl);
			this.Controls.Add(this.obosControl);
			this.Controls.Add(this.textBoxControlDp);
			this.Controls.Add(this.textBoxControlKpSmooth);
			this.Controls.Add(this.textBoxControlKp);
			this.Name = "Stochastic";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Stochastic";
			this.Load += new System.EventHandler(this.Stochastic_Load);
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
			obosControl.StoreInitialSetup();
			textBoxControlKp.StoreInitialSetup();
			textBoxControlKpSmooth.StoreInitialSetup();
			textBoxControlDp.StoreInitialSetup();
		}

		public override void RestoreInitialSetup()
		{
			obosControl.RestoreInitialSetup();
			textBoxControlKp.RestoreInitialSetup();
			textBoxControlKpSmooth.RestoreInitialSetup();
			textBoxControlDp.RestoreInitialSetup();
		}

		public MatrixFloat[] ApplyIndicator( StockDataBase stockData )
		{
			// Slots 0 and 1 hold the two stochastic lines; slots 2 and 3 are added only for the
			// overbought/oversold lines.
			int dataArraySize = obosControl.UseOBOS ? 4 : 2;
			int nPoints = stockData.NumEntries;
			MatrixFloat[] data = new MatrixFloat[ dataArraySize ];
			MatrixFloat[] signal;

			MatrixFloat[] closeLowHigh = SourceOHLCControl.GetCloseLowHigh( stockData );
			if( closeLowHigh == null )
				return null;

			signal = CalcStochastic( closeLowHigh );
			data[ 0 ] = signal[ 0 ];
			data[ 1 ] = signal[ 1 ];

			if( obosControl.UseOBOS )
			{
				data[ 2 ] = new MatrixFloat( nPoints, 1 );
				data[ 3 ] = new MatrixFloat( nPoints, 1 );
				data[ 2 ].Fill( obosControl.OverboughtLevel );
				data[ 3 ].Fill( obosControl.OversoldLevel );
			}

			return data;
		}

		private MatrixFloat[] CalcStochastic( MatrixFloat[] data )
		{
			// Array order is close at 0, low at 1 and high at 2, as GetCloseLowHigh fills it.
			int nPoints = data[ 0 ].DimX;

			MatrixFloat[] result = new MatrixFloat[ 2 ];
			MatrixFloat mK = new MatrixFloat( nPoints, 1 );
			for( int i = 0; i < result.Length; i++ )
				result[ i ] = new MatrixFloat( nPoints, 1 );
			int nKp = textBoxControlKp.TextBoxValueInt;
			int nKpSmooth = textBoxControlKpSmooth.TextBoxValueInt;
			int nDp = textBoxControlDp.TextBoxValueInt;
			// The first computed point is index nKp + nDp - 1; with the defaults 10 and 5 that is
			// index 14. Shorter data returns all zeros.
			if( nPoints < nKp + nDp - 1 )
			{
				for( int i = 0; i < nPoints; i++ )
				{
					for( int j = 0; j < result.Length; j++ )
					result[ j ].data[ i ] = 0;
				}
				return result;
			}

			for( int i = 0; i < nKp + nDp - 1; i++ )
			{
				for( int j = 0; j < result.Length; j++ )
					result[ j ].data[ i ] = 0;
			}

			// Because the designer sets each period's minimum to 1, i - j never drops below nDp,
			// so the window reads stay inside the arrays.
			for( int i = nKp + nDp - 1; i < nPoints; i++ )
			{
				float priceHi = data[ 2 ].data[ i ];
				float priceLo = data[ 1 ].data[ i ];

				// The window is the nKp entries ending at i: highest high and lowest low.
				for( int j = 0; j < nKp; j++ )
				{
					if( data[ 2 ].data[ i - j ] > priceHi )
						priceHi = data[ 2 ].data[ i - j ];
					if( data[ 1 ].data[ i - j ] < priceLo )
						priceLo = data[ 1 ].data[ i - j ];
				}

				// Epsilon keeps a window where high equals low from dividing by zero. Example:
				// close 12, high 15, low 9 gives 3 / 6 = 0.5.
				mK.data[ i ] = ( data[ 0 ].data[ i ] - priceLo ) / ( priceHi - priceLo + System.Single.Epsilon );
			}

			result[ 0 ] = IndMath.MovingAverage( mK, nKpSmooth );
			result[ 1 ] = IndMath.MovingAverage( result[ 0 ], nDp );

			return result;
		}

		private void Stochastic_Load(object sender, System.EventArgs e)
		{
			StoreInitialSetup();
		}

		private void linkLabelWhyNot_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			MessageBox.Show( "The stochastic indicator requires close, low and high stock data. Live quotes does not produce true high/low quotes but rather the high/low of the day thus far. However, you can use the stochastic indicator on intraday and daily portfolios.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information );		
		}
	}
}

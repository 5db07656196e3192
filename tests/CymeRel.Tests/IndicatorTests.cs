/*
 * Checks the indicator math on small price series against values worked out by hand. Prices builds
 * one row per close with consecutive integer dates, open equal to the close, and high and low one
 * above and one below it; this fixes the ranges the stochastic uses. Each indicator is built from
 * a name and a view string, then ApplyIndicator computes it over the whole DailyData.
 */
using System;
using Indicators;
using Matrix;
using StockData;
using Xunit;

namespace CymeRel.Tests
{
	public class IndicatorTests
	{
		private static DailyData Prices(float[] closes)
		{
			DailyData data = new DailyData(closes.Length);
			for (int i = 0; i < closes.Length; i++)
			{
				data.date.data[i] = 20240101 + i;
				data.open.data[i] = data.close.data[i] = closes[i];
				data.high.data[i] = closes[i] + 1;
				data.low.data[i] = closes[i] - 1;
			}
			return data;
		}

		[Fact]
		public void MovingAverageAveragesThePeriod()
		{
			// MovingAverage averages over as many earlier values as exist, up to the period: 2,
			// (2+4)/2=3, (2+4+6)/3=4, then (4+6+8)/3=6 and (6+8+10)/3=8.
			MatrixFloat data = new MatrixFloat(5, 1);
			float[] values = { 2, 4, 6, 8, 10 };
			values.CopyTo(data.data, 0);
			MatrixFloat average = IndMath.MovingAverage(data, 3);
			Assert.Equal(new float[] { 2, 3, 4, 6, 8 }, average.data);
		}

		[Fact]
		public void IndicatorDialogsComputeFromTheClose()
		{
			DailyData prices = Prices(new float[] { 10, 11, 12, 11, 13, 14, 13, 15, 16, 17, 16, 18, 19, 20, 21 });

			// Default period 10, on the close.
			MovingAverage movingAverage = new MovingAverage("ma", "VIEW_ON_STOCK_GRAPH");
			// The last ten closes, 14, 13, 15, 16, 17, 16, 18, 19, 20 and 21, sum to 169, so the
			// average at row 14 is 16.9.
			MatrixFloat average = movingAverage.ApplyIndicator(prices);
			Assert.Equal(prices.NumEntries, average.DimX);
			Assert.Equal(16.9f, average.data[14], 3);

			// ROC compares a close with the one ten rows back: row 9 reads 0, and row 14 compares
			// 21 with the 13 of row 4.
			ROC roc = new ROC("roc", "VIEW_ON_NEW_GRAPH");
			MatrixFloat[] rates = roc.ApplyIndicator(prices);
			Assert.Equal(0f, rates[0].data[9]);
			Assert.Equal(100f * (21 - 13) / 13, rates[0].data[14], 3);
			Assert.True(rates[1].data[0] > rates[2].data[0]);

			// The expected RSI sums the relative changes of rows 5 to 14 into gains and losses, a
			// ten-row period ending at row 14.
			float gains = 0, losses = 0;
			for (int i = 5; i <= 14; i++)
			{
				float change = prices.close.data[i] / prices.close.data[i - 1] - 1;
				if (change > 0) gains += change; else losses += change;
			}
			RSI rsi = new RSI("rsi", "VIEW_ON_NEW_GRAPH");
			MatrixFloat[] strength = rsi.ApplyIndicator(prices);
			Assert.Equal(100 - 100 / (1 + Math.Abs(gains / losses)), strength[0].data[14], 2);

			// Both stochastic lines have one value per row.
			Stochastic stochastic = new Stochastic("stochastic", "VIEW_ON_NEW_GRAPH");
			MatrixFloat[] k = stochastic.ApplyIndicator(prices);
			Assert.Equal(prices.NumEntries, k[0].DimX);
			Assert.Equal(prices.NumEntries, k[1].DimX);
			// %K over the last 10 rows: (close 21 - lowest low 12) / (highest high 22 - lowest low
			// 12); the lowest close there is 13.
			Assert.Equal((21f - 12) / (22 - 12), k[0].data[14], 3);
		}
	}
}

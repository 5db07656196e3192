using System;
using System.Drawing;

namespace Charting
{
	/// <summary>
	/// Summary description for Legend.
	/// </summary>
	public class Legend
	{
        private const string LEGEND_SEPERATOR = ": "; // separator string between axis description and value

		public Legend()
		{	}

		/// <summary>
		/// Updates the pane legend.
		/// </summary>
		public static void DrawLegend(Graph graph, Graphics pane1Graphics, float xScreen, int numDecimals)
		{
			// Draws the y series values first and the x values below them, all at the cursor's
			// entry.
			Pane1_ShowCursorValues(graph, pane1Graphics, xScreen, numDecimals);
		}

		/// <summary>
		/// Writes the screen value inside the screen box.
		/// </summary>
		private static void Pane1_ShowCursorValues(Graph graph, Graphics pane1Graphics, float xScreen, int numDecimals)
		{
            int arrayIndex, numEntriesPlotted;
            int numEntriesShown = 0;
            float auxVal;
            int xVal;
            String auxStr;
            Brush drawBrush;

			// If this graph is small, don't bother to draw its legend
			if (!graph.MaxNotMin)
				return;

			// Find out which entry should be shown
			arrayIndex = (int)Math.Round(graph.XScreen2Value(xScreen), 0);
			
			// Stops when the cursor lies outside the data, so no out-of-range entry is read.
			if (arrayIndex < 0 | arrayIndex >= graph.numEntries)
				return;

			// Don't bother if there no legend information
			if (graph.menuItemShow == null)
				return;

			// Draw y legend
            numEntriesPlotted = 0;
            numEntriesShown = 0;
			while (numEntriesPlotted < graph.yData.Count)
            {
                auxVal = graph.YData(numEntriesPlotted, arrayIndex);
                // Colour and visibility are matched to the series by the same index as yData.
                drawBrush = (Brush)graph.yDataColorScheme[numEntriesPlotted];

                if (graph.menuItemShow.MenuItems[numEntriesPlotted].Checked)
                {
                    auxStr = Decimal.Round(GraphAxis.Float2Dec(auxVal), numDecimals).ToString();
                    // The text goes right of the plot area, in the right margin, one line per
                    // shown entry.
                    pane1Graphics.DrawString(graph.yDataLegend[numEntriesPlotted].ToString() + LEGEND_SEPERATOR + auxStr,
                                             graph.Font, drawBrush,
                                             Graph.GRAPH_WIDTH - graph.chart.xMarginRight + graph.chart.xPaddingRight / 2,
                                             graph.yMarginTop + (graph.Font.Height + GraphStyle.legendLineSpacing) * numEntriesShown);
                }
                else
                    numEntriesShown--;

                numEntriesPlotted++;
				numEntriesShown++;
			}

            // Draw x legend last
            drawBrush = GraphStyle.axisLabelsColor;
            numEntriesPlotted = 0; 
            // The x values continue on the lines after the last shown y value.
            while (numEntriesPlotted < graph.xData.Count)
            {
                xVal = graph.XData(numEntriesPlotted, arrayIndex);
                if (graph.DrawXAxis)
                    pane1Graphics.DrawString(graph.xDataLegend[numEntriesPlotted].ToString() + LEGEND_SEPERATOR + xVal.ToString(),
                                             graph.Font, drawBrush,
                                             Graph.GRAPH_WIDTH - graph.chart.xMarginRight + graph.chart.xPaddingRight / 2,
                                             graph.yMarginTop + (graph.Font.Height + GraphStyle.legendLineSpacing) * numEntriesShown);
                numEntriesPlotted++;
				numEntriesShown++;
			}
		}
	}
}

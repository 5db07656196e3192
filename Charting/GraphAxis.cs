using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Charting
{
	/// <summary>
	/// Summary description for GraphAxis.
	/// </summary>
	public class GraphAxis
	{
		public GraphAxis()
		{ 
		}

        /// <summary>
        /// Fills the plot area with the vertical background gradient and outlines it; the returned
        /// rectangle is what later text is centred in.
        /// </summary>
        public static Rectangle DrawBasicFrame(Graphics graphics, Graph graph)
        {

            // The frame width is measured against a fixed 776 pixel chart width, not the control's
            // width, so the right margin is subtracted from 776.
            Rectangle boundsRect = new Rectangle(graph.chart.xMarginLeft, graph.yMarginTop, Graph.GRAPH_WIDTH - (graph.chart.xMarginLeft + graph.chart.xMarginRight), graph.Height - graph.yMarginTop - graph.yMarginBottom);
            Pen borderPen = new Pen(Color.Black, 1);
            // The 90 degree angle makes the gradient run top to bottom, from the top colour to the
            // bottom colour.
            Brush boundsBrush = new LinearGradientBrush(boundsRect, GraphStyle.backgroundColorGradientTop, GraphStyle.backgroundColorGradientBottom, 90f, true);

            borderPen.Color = GraphStyle.borderColor;
            borderPen.Width = GraphStyle.borderWidth;
            borderPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

            // draw visible rectangle area
            graphics.FillRectangle(boundsBrush, boundsRect);
            graphics.DrawRectangle(borderPen, boundsRect);

            // Pen and brush are created per call, so both are disposed here once drawing is done.
            borderPen.Dispose();
            boundsBrush.Dispose();

            return (boundsRect);
        }


        /// <summary>
        /// Draws the frame, then, only when the graph is maximised, the background text, y
        /// gridlines with value labels and x gridlines with date labels.
        /// </summary>
        public static void DrawAxis(System.Drawing.Graphics graphics, Graph graph)
        {
            // pen used to draw rectangle borders
            Pen borderPen = new Pen(Color.Black, 1);
            Font auxFont = new Font("Arial", graph.graphStyle.graphBackgroundTextHeight);
            float y=0, dy;
            float xPos=0;
            SizeF font_size;
            float val;
            int numYAxisLines;
            bool isMultiPane = (graph.xData.Count>1);


            // Draw the basic graphics
            Rectangle boundsRect = GraphAxis.DrawBasicFrame(graphics, graph);

            // A minimised graph gets only the bare frame; no text, grid or labels.
            if (graph.MaxNotMin)
            {
                //
                // Draw graph's background strings 
                //
                if (graph.graphStyle.ShowBackgroundText)
                {
                    // default value for background text
                    if (graph.graphStyle.graphBackgroundText == "")
                        graph.graphStyle.graphBackgroundText = graph.Symbol;
                    // Measuring first lets the text be centred both ways inside the frame.
                    SizeF auxSize = graphics.MeasureString(graph.graphStyle.graphBackgroundText, auxFont);
                    graphics.DrawString(graph.graphStyle.graphBackgroundText,
                                        auxFont,
                                        GraphStyle.graphBackgroundTextBrush,
                                        graph.chart.xMarginLeft + (boundsRect.Width - auxSize.Width) / 2,
                                        graph.yMarginTop + boundsRect.Height / 2 - auxSize.Height / 2);
                }

                //
                // Draw &&  Calculate y axis values
                //

                int numDecimals = graph.NumDecimals();

                borderPen.DashStyle = GraphStyle.gridDashStyle;
                borderPen.Color = GraphStyle.gridColor;
                borderPen.Width = GraphStyle.gridWidth;

                // Measure the current graph's font so that we know how many lines of text will fit
                numYAxisLines = (int)(0.5*graph.Height / graph.Font.Height);
                // Dividing by count + 1 keeps the first and last gridlines off the top and bottom
                // borders.
                dy = (graph.Height - graph.yMarginTop - graph.yMarginBottom) / (float)(numYAxisLines + 1 );
                for (int i = 0; i < numYAxisLines; i++)
                {
                    decimal val2;
                    SizeF label_size;
                    y = (float)(graph.yMarginTop + dy * (i + 1));

                    // Draw Y gridline
                    graphics.DrawLine(borderPen, graph.chart.xMarginLeft, y, Graph.GRAPH_WIDTH-graph.chart.xMarginRight, y);
                                        
                    // Convert screen coordinates to graph internal values
                    val = graph.YScreen2Value(y);

                    // The value is taken from the gridline's screen position, then rounded to the
                    // graph's own number of decimals so labels match the legend.
                    val2 = Decimal.Round(GraphAxis.Float2Dec(val), numDecimals);
                    label_size = graphics.MeasureString(val2.ToString(), graph.Font);
                    graphics.DrawString(val2.ToString(),
                                        graph.Font,
                                        GraphStyle.axisLabelsColor,
                                        graph.chart.xMarginLeft - label_size.Width - graph.chart.xPaddingLeft / 2,
                                        y - graph.Font.Height / 2);
                }

                //
                // Draw && Calculate x axis 
                //
                string	[] xAxisLabels	  = null;
                float	[] xAxisLabelsPos = null;
                string	[] xAxisLabels2	  = null;
                float	[] xAxisLabelsPos2= null;
                // Only one of the primary or secondary label sets is filled, except in multi-pane
                // graphs where both may be.
                XAxisLabels(graph, out xAxisLabels, out xAxisLabelsPos, out xAxisLabels2, out xAxisLabelsPos2);

                // restore pen values
                borderPen.Color = GraphStyle.gridColor;
                // Primary x labels are drawn at the top edge of the control, at y = 1.
                xPos = 1;

                if (xAxisLabels != null)
                {
                    for (int i=0;i<xAxisLabels.Length;i++)
                    {
                        font_size = graphics.MeasureString(xAxisLabels[i].ToString(), graph.Font);

                        graphics.DrawLine(borderPen, xAxisLabelsPos[i], graph.yMarginTop, 
                                          xAxisLabelsPos[i], graph.Height - graph.yMarginBottom);
						// Gridlines are drawn even when x axis labels are turned off.
						if (graph.DrawXAxis)
							graphics.DrawString(xAxisLabels[i].ToString(), graph.Font, 
											GraphStyle.axisLabelsColor, xAxisLabelsPos[i]-font_size.Width/2, xPos);
                    }
                }

                // update xPos for some extra indentation for the secondary labels
                if (isMultiPane && xAxisLabels2 != null)
                {
                    // Secondary labels go one text line below the primary ones so the two rows
                    // don't overlap.
                    xPos = xPos + graph.Font.Height + 1;

                    // restore pen values
                    borderPen.Color = GraphStyle.secondaryGridColor;
                    borderPen.DashStyle = GraphStyle.secondaryGridDashStyle;

                    for (int i=0;i<xAxisLabels2.Length;i++)
                    {
                        font_size = graphics.MeasureString(xAxisLabels2[i].ToString(), graph.Font);
                        graphics.DrawLine(borderPen, xAxisLabelsPos2[i], graph.yMarginTop, 
                                          xAxisLabelsPos2[i], graph.Height - graph.yMarginBottom);
						if (graph.DrawXAxis)
							graphics.DrawString(xAxisLabels2[i].ToString(), graph.Font, 
											GraphStyle.axisLabelsColorSecondary, xAxisLabelsPos2[i]-font_size.Width/2, xPos);
                    }
                } 

            } // if (maximizedDraw)

            // free memory
            borderPen.Dispose();
            auxFont.Dispose();
        }


        /// <summary>
        /// Converts a float to decimal for rounding; a value Convert.ToDecimal rejects, such as
        /// NaN, infinity or one out of decimal range, becomes zero instead of throwing.
        /// </summary>
        public static decimal Float2Dec(float floatVal)
        {
            decimal retVal;

            try { retVal = Convert.ToDecimal(floatVal); }
            catch
            {
                retVal = new Decimal();
            }

            return retVal;
        }


		///
		/// Figures out where to put what type of axis-labels
		///
        private static void XAxisLabels(Graph graph, out string[] xAxisLabels, out float[] xAxisLabelsPos,
                                        out string[] xAxisLabels2, out float[] xAxisLabelsPos2)
        {
            // The first and last visible x values are treated as dates in YYYYMMDD form and split
            // into year, month and day strings.
            string dateFormat = StockData.FormatData.DEFAULT_DATE_FORMAT;
            int firstDate  = graph.XData(0, graph.XStart);
            int lastDate   = graph.XData(0, graph.XStop);
            
            // Parse dates into year month and day
            string currYearStr;
            string currMonthStr;
            string currDayStr;
            string endYearStr;
            string endMonthStr;
            string endDayStr;

            int currYear=0;
            int currMonth=0;
            int currDay=0;

            int endYear=0;
            int endMonth=0;
            int endDay=0;

            // we may be in a multi-plot situation...
            bool isMultiPane = (graph.xData.Count>1);

            // default values
            xAxisLabels   = null;
            xAxisLabelsPos= null;
            xAxisLabels2  = null;
            xAxisLabelsPos2  = null;

            StockData.FormatData.FormatDate(out currYearStr, out currMonthStr, out currDayStr, firstDate.ToString(), dateFormat);
            StockData.FormatData.FormatDate(out endYearStr, out endMonthStr, out endDayStr, lastDate.ToString(), dateFormat);

            // Convert date to year (int), months (int), and days (int)
            try
            {
                currYear = Convert.ToInt32(currYearStr);
                currMonth = Convert.ToInt32(currMonthStr);
                currDay = Convert.ToInt32(currDayStr);
                endYear = Convert.ToInt32(endYearStr);
                endMonth = Convert.ToInt32(endMonthStr);
                endDay = Convert.ToInt32(endDayStr);
            }
            catch
            {
            }


            //
            // Draw x-axis labels on graph
            //

            // Can the x-axis be calculated in terms of years?
            if (StepInYears(graph, endYear, currYear, out xAxisLabels, out xAxisLabelsPos, false))
                return;

            // Can the x-axis also be calculated in terms of months
            if (StepInMonths(graph, endYear, currYear, endMonth, currMonth, out xAxisLabels, out xAxisLabelsPos, false))
                return;

            // Or by days? If not, or if there is a second x axis, try the minutes
            if (!StepInDays(graph, out xAxisLabels, out xAxisLabelsPos, false) || isMultiPane)
                StepInMinutes(graph, out xAxisLabels2, out xAxisLabelsPos2, false);
        }

        /// <summary>
        /// Picks a year step so the label count stays at or below the maximum; returns false if
        /// even step 1 gives fewer than the minimum, unless forceResult is set.
        /// </summary>
        private static bool StepInYears(Graph graph, int stopYear, int startYear, 
                out string[] xAxisLabels, out float[] xAxisLabelsPos, bool forceResult)
        {
            xAxisLabels = null;
            xAxisLabelsPos = null;

            int[] year;
            int[] index;
            int currEntry=0;
            int numLabels;
            int skipBy=0;
            // With an 11 pixel font the limits are (int)(776 / 33) = 23 labels at most and
            // (int)(776 / 66) = 11 at least.
            int maxNumLabels = (int)(Graph.GRAPH_WIDTH / (graph.Font.Height * 3.0f));
            int minNumLabels = (int)(Graph.GRAPH_WIDTH / (graph.Font.Height * 6.0f));

            // Calculate how many years to skip to produce the correct number of candidates
            do
            {
                skipBy++;
                // For example 1990 to 2010 gives 20 years; step 1 yields 20 labels, within the 23
                // maximum.
                numLabels = (int)System.Math.Ceiling((float)(stopYear - startYear) / (float)skipBy);
            } while (numLabels > maxNumLabels);

            if (numLabels < minNumLabels && !forceResult)
                return false;
        
            //
            // Generate year strings for this x axis inc every n-th year
            //
            xAxisLabels   = new string[numLabels];
            year          = new int[numLabels]; 
            xAxisLabelsPos= new float[numLabels]; 
            index         = new int[numLabels]; 

            for (int i=0, skipNo=0; i<numLabels; i++, skipNo+=skipBy)
            {
                // Labels start the year after the first visible year, since the first year is
                // already partly under way on the left edge.
                year[i] = startYear + skipNo + 1;
                xAxisLabels[i] = year[i].ToString();
            }

            //
            // Step forward through the graph's entries to find which entries corresponds to the
            // previously calculated strings
            //
            // note that we dont check [i], but [i+1]
            for (int i=graph.XStart;i<graph.XStop;i++)
            {
                // A jump of more than 5000 between neighbouring YYYYMMDD values marks a change of
                // year; dividing by 10000 leaves the year to compare with the next expected label.
                if ((graph.XData(0, i+1) - graph.XData(0, i)) > 5000 && 
                    currEntry < numLabels && 
                    year[currEntry] == (graph.XData(0, i+1))/10000)
                    index[currEntry++] = i+1;
            }

            // Calculate the screen position of the text
            for (int i=0;i<xAxisLabels.Length;i++)
            {
                // Convert graph coordinates to screen coordinates
                xAxisLabelsPos[i] = graph.XValue2Screen(index[i]);
                // Labels whose position falls left of the plot area are given -1 to mark them as
                // off screen.
                if (xAxisLabelsPos[i] < graph.chart.xMarginLeft)
                    xAxisLabelsPos[i] = -1;
            }

            return true;
        }

        /// <summary>
        /// Entry 0 is empty so months 1 to 12 index straight into the table.
        /// </summary>
        private static string[] MONTHS = {"", "Jan", "Feb", "Mar", "Apr", "May", "Jun",
                                         "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" }; 

        private static bool StepInMonths(Graph graph, int stopYear, 
                                         int startYear, int stopMonth, int startMonth, 
                                         out string[] xAxisLabels, out float[] xAxisLabelsPos, bool forceResult)
        {
            xAxisLabels = null;
            xAxisLabelsPos = null;

            int[] yearMonth;
            int[] index;
            int currEntry=0;
            int numLabels;
            int skipBy=0;
            int maxNumLabels = (int)(Graph.GRAPH_WIDTH / (graph.Font.Height * 4.0f));
            int minNumLabels = 3;

            // Calculate how many months to skip to produce the correct number of candidates
            do
            {
                skipBy++;
                // the +1 accounts for the startYear and stopYear parts of the year that don't fit into
                // whole years
                //                        whole years here             remaining months of startyear    stop year    + 1
                numLabels = (int)System.Math.Ceiling((float)((stopYear - startYear - 1) * 12 + stopMonth + 12 - startMonth + 1) / (float)skipBy);

            } while (numLabels > maxNumLabels);

            if (numLabels < minNumLabels && !forceResult)
                return false;
        
            //
            // Generate year & month strings for this x axis inc every n-th month
            //
            xAxisLabels   = new string[numLabels];
            xAxisLabelsPos= new float[numLabels]; 
            yearMonth = new int[numLabels]; 
            index     = new int[numLabels]; 

            for (int i=0, skipNo=0; i<numLabels; i++, skipNo+=skipBy)
            {
                // Builds YYYYMM for the month after each step, carrying whole years into the year
                // part. For example startYear 2009, startMonth 11, skipNo 2: 200900 + 1 + 100 + 1
                // = 201002.
                yearMonth[i] = startYear * 100 + (skipNo + startMonth) % 12 + ((skipNo + startMonth) / 12) * 100 + 1;
                // The label is the month name plus a two digit year, such as "Feb'10"; it takes
                // the two characters after the century in the YYYYMM string.
                xAxisLabels[i] = MONTHS[((skipNo+startMonth)%12) + 1] + "'" + yearMonth[i].ToString().Substring(2,2);
            }

            //
            // Step forward through the graph's entries to find which entries corresponds to the
            // previously calculated strings
            //
            // note that we dont check [i], but [i+1]
            for (int i=graph.XStart;i<graph.XStop;i++)
            {
                // A jump of more than 20 between neighbouring YYYYMMDD values marks a change of
                // month; dividing by 100 leaves YYYYMM.
                if ((graph.XData(0, i+1) - graph.XData(0, i)) > 20 && 
                    currEntry < numLabels && 
                    yearMonth[currEntry] == (graph.XData(0, i+1))/100) 
                                index[currEntry++] = i+1;
            }

            // Calculate the screen position of the text
            for (int i=0;i<xAxisLabels.Length;i++)
            {
                // An index still at zero means no entry matched that month, so the label is
                // blanked and marked off screen.
                if (index[i] > 0)
                {
                    // Convert graph coordinates to screen coordinates
                    xAxisLabelsPos[i] = graph.XValue2Screen(index[i]);

                    // Since we calculate a new position for the label, we should check to see 
                    // that the label isn't shown past the axis
                    if (xAxisLabelsPos[i] < graph.chart.xMarginLeft)
                        xAxisLabelsPos[i] = -1;
                }
                else
                {
                    xAxisLabels[i] = "";
                    xAxisLabelsPos[i] = -1;
                }
            }

            return true;
        }

        /// <summary>
        /// Labels every n-th visible entry with its day and month name; n grows until the labels
        /// fit.
        /// </summary>
        private static bool StepInDays(Graph graph, out string[] xAxisLabels, out float[] xAxisLabelsPos, bool forceResult)
        {
            xAxisLabels = null;
            xAxisLabelsPos = null;

            int[] index;
            string labelDate; // temp storage of multi-plot x position
            int prevDate=0;

            // we may be in a multi-plot situation...
            bool isMultiPane = (graph.xData.Count>1);

            int numLabels;
            int skipBy=0;
            int maxNumLabels = (int)(Graph.GRAPH_WIDTH / (graph.Font.Height * 4.0f));
            int minNumLabels = 2;

            // Calculate how many days to skip to produce the correct number of candidates
            do
            {
                skipBy++;
                // The count includes both ends of the visible range, hence the + 1.
                numLabels = (int)System.Math.Ceiling((double)(graph.XStop - graph.XStart + 1) / (float)skipBy);
            } while (numLabels > maxNumLabels);

            if (numLabels < minNumLabels && !forceResult)
                return false;
        
            //
            // Generate day & month strings for this x axis inc every n-th entry
            //
            xAxisLabels   = new string[numLabels];
            xAxisLabelsPos= new float[numLabels]; 
            index     = new int[numLabels]; 

            if (!isMultiPane) // make up our own xAxisLabels using dates
            {
                for (int i=0, skipNo=0; i<numLabels; skipNo+=skipBy, i++)
                {
                    // Entries past the end of the data, or repeating the date just labelled, get
                    // an empty label at index 0.
                    if ((graph.XStart + skipNo) < graph.numEntries && 
                         graph.XData(0, graph.XStart + skipNo) != prevDate)
                    {
                        labelDate = graph.XData(0, graph.XStart + skipNo).ToString();

                        // Characters 6-7 of the YYYYMMDD string are the day and 4-5 the month,
                        // giving labels such as "05 Mar".
                        xAxisLabels[i] = labelDate.Substring(6,2) + " " + MONTHS[Convert.ToInt32(labelDate.Substring(4, 2))];
                  
                        index[i]  = graph.XStart + skipNo;
                        prevDate = graph.XData(0, graph.XStart + skipNo);
                    }
                    else
                    {
                        xAxisLabels[i] = "";
                        index[i] = 0;
                    }
                }
            } 
            else  
            { // label the first new date within each step
                // With several x series one date can cover many entries, so each step is scanned
                // for its first entry with a new date.
                int currLabel = 0;
                int skip=0;
                for (int i=0; i<numLabels; i++)
                {                    
                    for (int j = 0; j<skipBy; j++)
                    {
                        if ((graph.XStart + skip + j) < graph.numEntries && 
                            graph.XData(0, graph.XStart + skip + j) != prevDate)
                        {
                            labelDate = graph.XData(0, graph.XStart + skip + j).ToString();
                            xAxisLabels[currLabel] = labelDate.Substring(6,2) + " " + MONTHS[Convert.ToInt32(labelDate.Substring(4, 2))];

                            index[currLabel]  = graph.XStart + skip + j;
                            prevDate = graph.XData(0, graph.XStart + skip + j);
                            break;
                        }
                        else
                        {
                            xAxisLabels[currLabel] = "";
                            index[currLabel] = 0;
                        }
                    }
                    currLabel++;
                    skip += skipBy;
                }
            }
 
            //
            // Calculate the screen position of the text
            //
            for (int i=0;i<xAxisLabels.Length;i++)
            {
                    // Convert graph coordinates to screen coordinates
                    xAxisLabelsPos[i] = graph.XValue2Screen(index[i]);

                    // Since we calculate a new position for the label, we should check to see 
                    // that the label isn't shown past the axis
                    if (xAxisLabelsPos[i] < graph.chart.xMarginLeft)
                        xAxisLabelsPos[i] = -1;
            }

            return true;
        }

        /// <summary>
        /// Labels every n-th visible entry with the raw value of the second x series.
        /// </summary>
        private static bool StepInMinutes(Graph graph, out string[] xAxisLabels, out float[] xAxisLabelsPos, bool forceResult)
        {
            xAxisLabels = null;
            xAxisLabelsPos = null;

            int[] index;
            string labelTime; // temp storage of multi-plot x position

            int numLabels;
            int skipBy=0;
            int maxNumLabels = (int)(Graph.GRAPH_WIDTH / (graph.Font.Height * 4.0f));
            int minNumLabels = 2;

            // Calculate how many entries to skip to produce the correct number of candidates
            do
            {
                skipBy++;
                numLabels = (int)System.Math.Ceiling((double)(graph.XStop - graph.XStart + 1) / (float)skipBy);
            } while (numLabels > maxNumLabels);

            if (numLabels < minNumLabels && !forceResult)
                return false;
        
            //
            // Generate minute strings for this x axis inc every n-th entry
            //
            xAxisLabels   = new string[numLabels];
            xAxisLabelsPos= new float[numLabels]; 
            index     = new int[numLabels]; 

            // Just use minute data as the xaxis labels (use as secondary too)
            int skip=0;
            for (int i=0; i<numLabels; i++, skip += skipBy)
            {                    
                if (graph.XStart + skip < graph.numEntries)
                {
                    // Second x series (index 1), unlike the dates, which come from series 0.
                    labelTime = graph.XData(1, graph.XStart + skip).ToString();
                    xAxisLabels[i] = labelTime;
                    index[i] = graph.XStart + skip;
                }
                else
                {
                    xAxisLabels[i] = "";
                    index[i] = 0;
                }
            }

            //
            // Calculate the screen position of the text
            //
            for (int i=0;i<xAxisLabels.Length;i++)
            {
                    // Convert graph coordinates to screen coordinates
                    xAxisLabelsPos[i] = graph.XValue2Screen(index[i]);

                    // Since we calculate a new position for the label, we should check to see 
                    // that the label isn't shown past the axis
                    if (xAxisLabelsPos[i] < graph.chart.xMarginLeft)
                        xAxisLabelsPos[i] = -1;
            }

            return true;
        }
	}
}

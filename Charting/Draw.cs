using System;
using System.Drawing;
using System.Windows.Forms;
using Matrix;

namespace Charting
{

    /// <summary>
    /// Static drawing routines for a Graph; each returns false if a drawing step throws, true
    /// otherwise.
    /// </summary>
    public class Draw
    {


        public Draw()
        {
        } // END of constructor Draw


        public static bool LineGraph(Graphics graphics, Graph graph, bool onlyDrawNonStockGraphs)
        {
            float x, y, y2;
            int firstGraphIndex = 0;
            // Step through the data in index units: when xScaleFactor is below 1 (more points than
            // pixels), skip 1/xScaleFactor points per step so each step covers about one screen
            // unit; e.g. factor 0.25 gives a step of 4 points, factor 3 gives a step of 1.
            double temp_scale = graph.xScaleFactor < 1 ? 1f / graph.xScaleFactor : 1f;
            // Series 0 to 3 hold open, high, low and close for the bar and candle charts, so
            // starting at 4 draws only the overlay series on top of them.
            if (onlyDrawNonStockGraphs) firstGraphIndex = 4;

            for (int index = firstGraphIndex; index < graph.yData.Count; index++)
            {
                Pen curveColor = new Pen((Brush)graph.yDataColorScheme[index], GraphStyle.lineWidth);
                if (((System.Windows.Forms.Menu)graph.menuItemShow).MenuItems[index].Checked)
                {
                    double i = graph.chart.xStart;
                    double n = 0;
                    // Stop one step short of xStop because each segment also reads the point one
                    // step ahead.
                    while (i <= graph.chart.xStop - temp_scale)
                    {
                        int num = (int)Math.Round(i, 0);				// current data point
                        int next_num = (int)Math.Round(i + temp_scale, 0);

                        // n advances by the same step as i, but x multiplies it by xScaleFactor,
                        // so a step of 4 at factor 0.25 moves one screen unit.
                        int num_screen = (int)Math.Round(n, 0);				// current screen point
                        try
                        {
                            x = num_screen * graph.xScaleFactor + graph.chart.xMarginLeft;
                            y = graph.YValue2Screen(((MatrixFloat)graph.yData[index]).data[num]);
                            y2 = graph.YValue2Screen(((MatrixFloat)graph.yData[index]).data[next_num]);
                            // The segment always ends xScaleFactor further right, which matches
                            // the next step only when temp_scale is 1 or 1/xScaleFactor.
                            graphics.DrawLine(curveColor, x, y, x + graph.xScaleFactor, y2);
                        } // END of try 
                        catch
                        {
                            curveColor.Dispose();
                            // Any failure (for example an index past the end of data) abandons the
                            // rest of the series and the remaining series.
                            return false;
                        } // END of catch

                        i += temp_scale;			// increment x value
                        n += temp_scale;			// increment screen value location
                    } // END of while
                } // END of if
                curveColor.Dispose();
            } // END of for

            return true;
        } // END of LineGraph

        /// <summary>
        /// Draws the lines like LineGraph and shades series 0 where it crosses the levels given by
        /// the first values of the last two series.
        /// </summary>
        public static bool LineFillGraph(Graphics graphics, Graph graph)
        { // this funcion draws chart like LineGraph plut fill above line area by masked clolor
            float x, y, xCross, y2, y_start;
            double i;
            bool raisingcp = false;
            // The right clip edge is computed from a fixed width of 776, not from graph.Width.
            float lmargin = graph.chart.xMarginLeft, rmargin = Graph.GRAPH_WIDTH - graph.chart.xMarginRight;

            double temp_scale = graph.xScaleFactor < 1 ? 1f / graph.xScaleFactor : 1f;
            if (graph.yData.Count > 2)
            { // at least of 3 lines 

                // Only the last two series serve as reference levels; raisingcp flips per level,
                // so the first level shades one crossing direction and the second the opposite
                // direction.
                for (int index = graph.yData.Count - 2; index < graph.yData.Count; index++)
                {
                    // The level is the series' value at index 0, converted to a screen y.
                    y_start = graph.YValue2Screen(((MatrixFloat)graph.yData[index]).data[0]);
                    raisingcp = !raisingcp;

                    if (((System.Windows.Forms.Menu)graph.menuItemShow).MenuItems[index].Checked)
                    { //the fold belong checked curve only draw masked
                        double ix = graph.chart.xStart;
                        double n = 0;
                        while (ix <= graph.chart.xStop - temp_scale)
                        {
                            int num = (int)Math.Round(ix, 0);				// current data point
                            int next_num = (int)Math.Round(ix + temp_scale, 0);

                            int num_screen = (int)Math.Round(n, 0);				// current screen point

                            x = num_screen * graph.xScaleFactor + graph.chart.xMarginLeft;
                            y = graph.YValue2Screen(((MatrixFloat)graph.yData[0]).data[num]);
                            y2 = graph.YValue2Screen(((MatrixFloat)graph.yData[0]).data[next_num]);

                            // Screen y grows downward, so y above y_start and y2 below it means
                            // the price rose through the level.
                            if ((y > y_start && y2 < y_start && raisingcp != false) || (y < y_start && y2 > y_start && !raisingcp))
                            { //there is one cross point
                                System.Collections.ArrayList points = new System.Collections.ArrayList();

                                // CrossPoint returns the x coordinate where the line crosses the level; it
                                // is clamped into the plot margins before use as a polygon vertex
                                // on the level.
                                xCross = CrossPoint(x, y, (float)(x + (float)temp_scale * graph.xScaleFactor), y2, y_start);
                                if (xCross < lmargin) xCross = lmargin;
                                else if (xCross > rmargin) xCross = rmargin;
                                points.Add(new PointF(xCross, y_start));
                                n += temp_scale;
                                // The inner scan starts at the next point and collects the curve
                                // until it crosses back through the level.
                                i = ix + temp_scale;
                                while (i <= graph.chart.xStop - temp_scale)
                                { //below line
                                    num = (int)Math.Round(i, 0);				// current data point
                                    next_num = (int)Math.Round(i + temp_scale, 0);
                                    num_screen = (int)Math.Round(n, 0);				// current screen point

                                    x = num_screen * graph.xScaleFactor + graph.chart.xMarginLeft;
                                    y = graph.YValue2Screen(((MatrixFloat)graph.yData[0]).data[num]);
                                    y2 = graph.YValue2Screen(((MatrixFloat)graph.yData[0]).data[next_num]);

                                    // This is the opposite crossing direction, which closes the
                                    // shaded region.
                                    if ((y < y_start && y2 > y_start && raisingcp != false) || (y > y_start && y2 < y_start && !raisingcp))
                                    { //there is cross point below line,then compl
                                        xCross = CrossPoint(x, y, (float)(x + (float)temp_scale * graph.xScaleFactor), y2, y_start);
                                        if (xCross < lmargin) xCross = lmargin;
                                        else if (xCross > rmargin) xCross = rmargin;
                                        points.Add(new PointF(xCross, y_start));
                                        // Setting ix to i lets the outer loop resume after the
                                        // closed region instead of rescanning it.
                                        ix = i;
                                        break;
                                    } // END of if
                                    if (x < lmargin) x = lmargin;
                                    else if (x > rmargin) x = rmargin;
                                    PointF po = new PointF(x, y);
                                    points.Add(po);

                                    i += temp_scale;			// increment x value
                                    n += temp_scale;			// increment screen value location
                                } // END of while

                                // The curve ran to the window's end without crossing back, so
                                // close the polygon down to the level at the last x.
                                if (i >= graph.chart.xStop && ix != i)
                                { // to final many not complete
                                    xCross = x + (float)temp_scale * graph.xScaleFactor;
                                    if (xCross < lmargin) xCross = lmargin;
                                    else if (xCross > rmargin) xCross = rmargin;
                                    points.Add(new PointF(xCross, y2));
                                    points.Add(new PointF(xCross, y_start));
                                }

                                PointF[] points_a = new PointF[points.Count];
                                for (int it = 0; it < points.Count; it++) points_a[it] = (PointF) points[it];
                                points.Clear();
                                // Each closed region is filled on its own with series 0's brush,
                                // before the lines are drawn over it.
                                graphics.FillPolygon((Brush)graph.yDataColorScheme[0], points_a);

                            } // end of one cross point

                            ix += temp_scale;			// increment x value
                            n += temp_scale;			// increment screen value location
                        } // END of while
                    } // END of if checked
                } // END of for 
            } // END of if
            // Lines are drawn last so they stay visible above the shading.
            return LineGraph(graphics, graph, false);
        } // END of plut fill function

        /// <summary>
        /// Solves the line through (x1,y1) and (x2,y2) for the x where it reaches height y; e.g.
        /// (0,10),(10,0) at y=5 gives 5. Equal y1 and y2 make beta zero, which gives infinity or
        /// NaN in float arithmetic.
        /// </summary>
        static float CrossPoint(float x1, float y1, float x2, float y2, float y)
        {
            float beta = (y2 - y1) / (x2 - x1);
            float alpha = y1 - beta * x1;

            return (y - alpha) / beta;
        }
        /// <summary>
        /// Draws series 0 as vertical bars from the value down to a base line, then draws that base
        /// line.
        /// </summary>
        public static bool SimpleBarGraph(Graphics graphics, Graph graph)
        { // draw line graphs or histograms
            float x, y, base_line;
            float width;
            Pen curveColor = new Pen((Brush)graph.yDataColorScheme[0], 1);					// pen to draw with ... color could be changed
            // line width
            width = 0f;
            // Same stepping rule as LineGraph: skip points when there are more points than screen
            // units.
            double temp_scale = graph.xScaleFactor < 1 ? 1f / graph.xScaleFactor : 1f;

            // calculate a decent bar width to be used for bar graphs (histograms)
            width = .25f * ((float)graph.Width - (float)graph.chart.xMarginRight - graph.chart.xMarginLeft) / (graph.chart.xStop - graph.chart.xStart);
            // Bar width is a quarter of the plot width per data point in the window, capped at 4;
            // e.g. 400 pixels over 200 points gives 0.5.
            if (width > 4f) width = 4f;					// don't let bars get too thick
            curveColor.Width = width;

            // The base line sits at the bottom of the plot area above the bottom margin and
            // padding.
            base_line = (float)graph.Height - graph.yMarginBottom - Graph.yPaddingBottom;

            // DRAW LINE GRAPHS
            if (((System.Windows.Forms.Menu)graph.menuItemShow).MenuItems[0].Checked)
            { // draw this line graph only if the menu item for it is checked
                //start index of draw ,just current window
                double i = graph.chart.xStart;
                double n = 0;
                while (i <= graph.chart.xStop)
                { // draw screen section in steps of 1
                    int num = (int)Math.Round(i, 0);		// round to nearest number to match indexing
                    int num2 = (int)Math.Round(n, 0);
                    try
                    { // attempt drawing operation .... some segments of draw could cause the app to crash ...seems to be is a rounding error somewhere
                        x = (float)num2 * graph.xScaleFactor + graph.chart.xMarginLeft;
                        y = graph.YValue2Screen(((MatrixFloat)graph.yData[0]).data[num]);
                        // A zero value is drawn at the base line so it shows as no bar rather than
                        // a bar to the scaled zero position.
                        if (((MatrixFloat)graph.yData[0]).data[num] == 0) y = base_line;			// for histograms
                        graphics.DrawLine(curveColor, x, y, x, base_line);
                    } // END of try   
                    catch
                    { // catch exceptions
                        curveColor.Dispose();			// dispose of pen 
                        return false;					// return failure
                    } // END of catch

                    i += temp_scale;			// increment x value
                    n += temp_scale;			// increment screen value location
                } // END of while

            } // END of if draw line graph


            curveColor.Color = Color.Black;				// draw left verticle bar 
            // The pen is capped at 2 so the base line stays thin even when bars are wide.
            if (curveColor.Width > 2) curveColor.Width = 2;
            graphics.DrawLine(curveColor, (float)graph.chart.xMarginLeft, base_line, (float)Graph.GRAPH_WIDTH - graph.chart.xMarginRight, base_line);

            // END of draw verticle bar bar graph


            curveColor.Dispose();			// dispose of pen

            return true;					// return success
        } // END SimpleBarGraph 

        /// <summary>
        /// Draws open-high-low-close bars from series 0 to 3, then the overlay lines from series 4
        /// on.
        /// </summary>
        public static bool BarGraph(Graphics graphics, Graph graph)
        { // draw line graphs for ohlc graphs
            float x, yopen, yhigh, ylow, yclose;
            Pen curveColor = new Pen(Color.Blue, 1);					// pen to draw with ...
            float width = 0f;
            // The legends must name open, high, low and close (or current) in series 0 to 3 in
            // that order; otherwise nothing is drawn and false is returned.
            double temp_scale = graph.xScaleFactor < 1 ? 1f / graph.xScaleFactor : 1f;
            // make sure it is an open,high,low close graph before attempting graph
            if (((string)graph.yDataLegend[0]).IndexOf("open") < 0 || ((string)graph.yDataLegend[1]).IndexOf("high") < 0 || ((string)graph.yDataLegend[2]).IndexOf("low") < 0 ||
                (((string)graph.yDataLegend[3]).IndexOf("close") < 0 && ((string)graph.yDataLegend[3]).IndexOf("current") < 0)) return false;


            // calculate a decent bar width to be used for bar graphs (histograms)
            width = .25f * ((float)graph.Width - (float)graph.chart.xMarginRight - graph.chart.xMarginLeft) / (graph.chart.xStop - graph.chart.xStart);
            // The cap of 6 limits tick length; the pen takes half of it so ticks stay thinner than
            // they are long.
            if (width > 6f) width = 6f;					// don't let bars get too thick
            curveColor.Width = width / 2f;				// draw verticle divide line 


            // DRAW OHLC GRAPH
            //start index of draw, just current window           
            double i = graph.chart.xStart;
            double n = 0;
            while (i <= graph.chart.xStop)
            { // draw screen section in steps of 1
                int num = (int)Math.Round(i, 0);		// round to nearest number to match indexing
                int num_screen = (int)Math.Round(n, 0);
                try
                { // attempt drawing operation .... some segments of draw could cause the app to crash ...seems to be is a rounding error somewhere
                    // x comes from XValue2Screen of the data index, so num_screen is not used
                    // here.
                    x = graph.XValue2Screen(num);
                    yopen = graph.YValue2Screen(((MatrixFloat)graph.yData[0]).data[num]);
                    yhigh = graph.YValue2Screen(((MatrixFloat)graph.yData[1]).data[num]);
                    ylow = graph.YValue2Screen(((MatrixFloat)graph.yData[2]).data[num]);
                    yclose = graph.YValue2Screen(((MatrixFloat)graph.yData[3]).data[num]);

                    graphics.DrawLine(curveColor, x, ylow, x, yhigh);		// draw verticle line
                    // The open tick points left and the close tick points right of the vertical
                    // line.
                    graphics.DrawLine(curveColor, x, yopen, x - width, yopen);		// draw open horizontal line
                    graphics.DrawLine(curveColor, x, yclose, x + width, yclose);	// draw close horizontal line

                } // END of try   
                catch
                { // catch exceptions
                    curveColor.Dispose();
                    return false;
                } // END of catch

                i += temp_scale;			// increment x value
                n += temp_scale;			// increment screen value location
            } // END draw OHLC 

            curveColor.Dispose();			// dispose of pen

            // Optionally...draw selected line graphs over candle sticks
            return LineGraph(graphics, graph, true);	// success of the line graphs
        } // END BarGraph




        /// <summary>
        /// Draws candlesticks from series 0 to 3, then the overlay lines from series 4 on.
        /// </summary>
        public static bool CandleStickGraph(Graphics graphics, Graph graph)
        {
            float x, yopen, yhigh, ylow, yclose;
            Pen curveColor = new Pen(Color.Blue, 1);					// pen to draw with ...
            float width = 0f;
            double temp_scale = graph.xScaleFactor < 1 ? 1f / graph.xScaleFactor : 1f;

            // make sure it is an open,high,low close graph before attempting graph
            if (((string)graph.yDataLegend[0]).IndexOf("open") < 0 || ((string)graph.yDataLegend[1]).IndexOf("high") < 0 || ((string)graph.yDataLegend[2]).IndexOf("low") < 0 ||
                (((string)graph.yDataLegend[3]).IndexOf("close") < 0 && ((string)graph.yDataLegend[3]).IndexOf("current") < 0)) return false;

            width = .25f * ((float)graph.Width - (float)graph.chart.xMarginRight - graph.chart.xMarginLeft) / (graph.chart.xStop - graph.chart.xStart);
            // Bodies are 2 × width wide, so the cap of 4 limits a body to 8 pixels.
            if (width > 4f) width = 4f;					// don't let bars get too thick
            curveColor.Width = 1.5f;

            double i = graph.chart.xStart;
            double n = 0;
            while (i <= graph.chart.xStop)
            { // draw screen section in steps of 1
                int num = (int)Math.Round(i, 0);		// round to nearest number to match indexing
                int num_screen = (int)Math.Round(n, 0);
                try
                { // attempt drawing operation .... some segments of draw could cause the app to crash ...seems to be is a rounding error somewhere
                    x = graph.XValue2Screen(num);
                    yopen = graph.YValue2Screen(((MatrixFloat)graph.yData[0]).data[num]);
                    yhigh = graph.YValue2Screen(((MatrixFloat)graph.yData[1]).data[num]);
                    ylow = graph.YValue2Screen(((MatrixFloat)graph.yData[2]).data[num]);
                    yclose = graph.YValue2Screen(((MatrixFloat)graph.yData[3]).data[num]);

                    // raising stock
                    if (yclose >= yopen)
                    {
                        // A filled body spans from yopen down to yclose; when both are equal its
                        // height is zero.
                        graphics.FillRectangle(Brushes.Blue, x - width, yopen, 2 * width, yclose - yopen);
                        // The wicks run from the body edges to the low and high values.
                        graphics.DrawLine(curveColor, x, yopen, x, ylow);     // draw low line
                        graphics.DrawLine(curveColor, x, yclose, x, yhigh);   // draw high line

                    }
                    // dropping stock
                    else
                    {
                        // The other case gets an outlined body from yclose down to yopen, keeping
                        // the height positive.
                        graphics.DrawRectangle(curveColor, x - width, yclose, 2 * width, yopen - yclose);
                        graphics.DrawLine(curveColor, x, yopen, x, ylow);     // draw low line
                        graphics.DrawLine(curveColor, x, yclose, x, yhigh);   // draw high line
                    }
                } // END of try   
                catch
                { // catch exceptions
                    curveColor.Dispose();
                    return false;
                } // END of catch

                i += temp_scale;			// increment x value
                n += temp_scale;			// increment screen value location
            } // END draw OHLC 

            curveColor.Dispose();

            // Optionally...draw selected line graphs over candle sticks
            return LineGraph(graphics, graph, true);	// success of the line graphs
        } // END CandleStickGraph
    } // END Draw
} // Charting

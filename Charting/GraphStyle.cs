/*
 * Holds the drawing settings for graphs: colors, brushes, pens, dash styles, widths and a font.
 * Most are static fields shared by every graph, with three instance fields for each graph's
 * background text. GraphAxis reads the static gradient, border and grid values when it frames and
 * grids a graph, and Legend reads the label brush and the line spacing. The static fields are
 * public and writable, so changing one affects every graph drawn after it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using StockData;

namespace Charting
{
	/// <summary>
	/// Summary description for GraphStyle.
	/// </summary>
	public class GraphStyle
	{
                                   
		public const float SMALL_BACKGROUND_TEXT_HEIGHT = 15;

		public GraphStyle()
		{	}

        public static Font font   = new Font(new FontFamily("Arial"), 7);

		// colors
        public static Color backgroundColorGradientTop    = Color.FromArgb(255, 255, 153);
        public static Color backgroundColorGradientBottom = Color.FromArgb(255, 255, 204);
        public static Color borderColor  = Color.DarkGoldenrod;
        public static int   borderWidth  = 2;
        public static Brush axisLabelsColor = Brushes.Blue;
        public static Brush axisLabelsColorSecondary = Brushes.Red;
        public static Color gridColor                = Color.FromArgb(0, 153, 255); 
		public static DashStyle gridDashStyle        = DashStyle.Dot;
        public static Color secondaryGridColor       = Color.FromArgb(255, 153, 0); 
		public static DashStyle secondaryGridDashStyle = DashStyle.Dash;
		public static float gridWidth = 1;

        public static Brush graphBackgroundTextBrush = Brushes.GreenYellow;
		/// <summary>
		/// Empty means not set: the first time DrawAxis draws the background text, it replaces an
		/// empty value with the graph's symbol, and that value then stays on this style.
		/// </summary>
		public string graphBackgroundText            = "";
		/// <summary>
		/// DrawAxis uses this as the size of the Arial font it creates for the background text.
		/// </summary>
		public float  graphBackgroundTextHeight      = 30;  // This is the default value!
        private bool  showBackgroundText             = true;

		public static Color  selectionLineColor   = Color.DarkGray;
        public static int    selectionLineWidth   = 2;
        /// <summary>
        /// The pen is built once, when the type is initialized, so later changes to
        /// selectionLineColor or selectionLineWidth do not reach it.
        /// </summary>
        public  static Pen    selectionLinePen     = new Pen(selectionLineColor, (float)selectionLineWidth);

        public static Brush[] STOCK_COLOR_SCHEME        = { Brushes.DarkMagenta, Brushes.Green, Brushes.Red, Brushes.Blue };
        public static Brush   VOLUME_COLOR_SCHEME       = Brushes.Green;
        public static Brush[] INDICATOR_3_COLOR_SCHEME  = { Brushes.Blue, Brushes.Green, Brushes.Orange };
        public static Brush[] INDICATOR_4_COLOR_SCHEME  = { Brushes.Blue, Brushes.Red, Brushes.Green, Brushes.Orange };
        public static Brush[] MOVING_AVERAGE_COLORS     = { Brushes.Orange, Brushes.OrangeRed, Brushes.Tomato, Brushes.ForestGreen, Brushes.DarkGreen};
        public static float   lineWidth = 1;
        /// <summary>
        /// Extra pixels added to the font height between successive legend lines drawn by Legend.
        /// </summary>
        public static int legendLineSpacing = 2;

		/// <summary>
		/// Read by DrawAxis; when false, no background text is drawn.
		/// </summary>
		public bool ShowBackgroundText
		{
            get { return showBackgroundText; }
            set { showBackgroundText = value; }
		}
	}
}

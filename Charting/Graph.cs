/*
 * Draws one pane of a stock chart as a Windows Forms control, and converts between data indices
 * and values and screen pixels. A paint or RefreshGraph call runs DrawGraph. DrawGraph sizes the
 * margins, picks the visible index window, computes the x and y scales, then draws the axes and
 * series into an off-screen bitmap that is copied to the control in one step. Mouse handlers use
 * the same scales to draw a snapped selection line, a legend and a zoom box on the transparent
 * overlay picture box, and to change the window. The window (xStart, xStop) and the x margins live
 * on the shared Chart object. Zoom mode, graph style, the mouse flags and the last selection x are
 * static, so every Graph instance sees the same values. Each indicator sub-graph gets a row of
 * buttons and a block of Show menu items, and both are found by sub-graph index.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using StockData;
using VirtualFileSystem;


namespace Charting
{
	public class Graph : GraphData
	{
		// VARIABLES
		public const int LINE_SPACING = 1;
        public const bool SHOW_BORDER = false;
		/// <summary>
		/// When there are fewer entries than this, XAxis ignores the chart's x-axis mode and shows
		/// every entry.
		/// </summary>
		private const int MIN_TICKS = 10;
				
		/// <summary>
		/// Shared by all graphs; YAxisParams subtracts 2*(top+bottom), so the defaults of 5 and 5
		/// take 20 px from the plot height.
		/// </summary>
		public static int yPaddingTop = 5, yPaddingBottom = 5;

		private IContainer components;
		private System.Windows.Forms.PictureBox pictureBox1;
		/// <summary>
		/// Static, so the last mouse move over any graph sets them; ShowPane1 draws nothing for any
		/// graph while mouseYOverGraph is false.
		/// </summary>
		private static bool mouseOverGraph = false, mouseYOverGraph = false;
        /// <summary>
        /// Last clamped (not snapped) selection-line x; RefreshGraph re-raises ShowPane1Graph with
        /// it and ShowPane1 draws the legend at it.
        /// </summary>
        private static float selectionXScreen = 0;
		private System.Windows.Forms.ImageList graphImageList;
		/// <summary>
		/// Switches the mouse handling of every graph at once: left-drag zooms in and right-click
		/// zooms out instead of opening the menu.
		/// </summary>
		private static bool zoomMode = false;
        /// <summary>
        /// Style shared by all graphs; the per-graph force flags in DrawGraph override it.
        /// </summary>
        private static string graphType = LINE_GRAPH;
        public const string LINE_GRAPH = "LINE_GRAPH";
        public const string BAR_GRAPH = "BAR_GRAPH";
        public const string CANDLESTICK_GRAPH = "CANDLESTICK_GRAPH";
        /// <summary>
        /// Computed once in the constructor: 776 - 20 - 10 - 8 = 738 px from the left, 1 px down.
        /// </summary>
        private Point closeBoxLocation;
        /// <summary>
        /// Set by GetGraphYMargins while maximized, and forced to 2 while minimized.
        /// </summary>
        public int yMarginTop, yMarginBottom;
        /// <summary>
        /// Copies of the maximized margins, saved on minimize and restored on maximize.
        /// </summary>
        private int yMarginTopMaximize, yMarginBottomMaximize;
        /// <summary>
        /// Data indices under the mouse at left press and left release in zoom mode; a zoom-in uses
        /// them as the new window.
        /// </summary>
        private int xStartTemp, xStopTemp;
		/// <summary>
		/// Written by XAxisParams and YAxisParams on each draw; the four conversion methods below
		/// depend on them.
		/// </summary>
		public float yMax, yMin, yScaleFactor, xScaleFactor;
		public float yScreenOffset, xScreenOffset;
				
		private bool drawXAxis;
		private Cursor zoomCursor;
		private string dataType;

        // for quick access to containing chart
        public Chart chart;
        public Charts charts;
        private const int Y_PADDING = 5;
        public const int X_GRAPH_MENU_MARGIN = 50;
        /// <summary>
        /// Fixed plot width used for every x calculation instead of the control's Width; it matches
        /// the designer size.
        /// </summary>
        public const int GRAPH_WIDTH = 776;

        private System.Windows.Forms.ImageList imageListGraph;
		private System.Windows.Forms.PictureBox pictureBoxMinMax;
		private System.Windows.Forms.PictureBox pictureBoxClose;
		/// <summary>
		/// Cached on each draw and passed to the legend so its values use the same rounding as the
		/// axis.
		/// </summary>
		private int numDecimals;

        /// <summary>
        /// maxNotMin is true while the graph is expanded; drawSelectionLine follows it on min/max
        /// clicks and is cleared for missing volume data.
        /// </summary>
        private bool primaryGraphOfChart, maxNotMin, drawSelectionLine;
        public const int SCROLL_BAR_WIDTH = 20;
        /// <summary>
        /// Height restored when maximizing; it stays 0 until the StartUpHeight setter is used.
        /// </summary>
        private int startUpHeight;
        private ToolTip toolTip;
        /// <summary>
        /// Collapsed height: one text line plus 4 px, enough for the title that DrawGraph writes
        /// while minimized.
        /// </summary>
        private int minimizeHeight;
        private string symbol;
        private System.Windows.Forms.ContextMenu contextMenuMain;
        public System.Windows.Forms.MenuItem menuItemShow;
        private System.Windows.Forms.MenuItem menuItemTechnical; // indicators
        public const int DX_LEFT = 8;

		// EVENTS
		public delegate void RemoveChartHandler(TabPage tabPage);
		/// <summary>
		/// Raised with the hosting TabPage when the primary graph's close box is clicked, so the
		/// whole chart can be removed.
		/// </summary>
		[Category("Action")] public event RemoveChartHandler RemoveChart;

		/// <summary>
		/// Raised after a mouse zoom with the new window; ZoomOut can pass values outside the data
		/// range.
		/// </summary>
		public delegate void ZoomHandler(int xStart, int xStop);
		public event ZoomHandler ZoomGraph;

        /// <summary>
        /// Raised on a mouse move with no button pressed and after RefreshGraph, carrying the x to
        /// show the selection line at.
        /// </summary>
        public delegate void ShowPane1Handler(float xScreen);
		public event ShowPane1Handler ShowPane1Graph;

        /// <summary>
        /// Raised when GetGraphXMargins widens the shared margins, so the other graphs can redraw
        /// with them.
        /// </summary>
        public delegate void RefreshAllGraphsHandler(bool forceRefresh);
        public event RefreshAllGraphsHandler RefreshAllGraphs;

        /// <summary>
        /// Raised by a non-primary graph's close box to remove only this graph.
        /// </summary>
        public delegate void RemoveGraphHandler(Graph graph);
        public event RemoveGraphHandler RemoveGraph;


		/// <summary>
		/// The components container owns both image lists and the tooltip, because they were
		/// created with it in InitializeComponent.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null) components.Dispose();
			base.Dispose(disposing);
		}


		/// <summary>
		/// imageListGraph is read by index elsewhere: 0 and 1 are the maximize/minimize icons, 2
		/// close, 3 and 4 the closed and open eye, 5 edit; image 0 of graphImageList becomes the
		/// zoom cursor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Graph));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.graphImageList = new System.Windows.Forms.ImageList(this.components);
            this.imageListGraph = new System.Windows.Forms.ImageList(this.components);
            this.pictureBoxMinMax = new System.Windows.Forms.PictureBox();
            this.pictureBoxClose = new System.Windows.Forms.PictureBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.contextMenuMain = new System.Windows.Forms.ContextMenu();
            this.menuItemShow = new System.Windows.Forms.MenuItem();
            this.menuItemTechnical = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(776, 170);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.MouseHover += new System.EventHandler(this.pictureBox1_MouseHover);
            this.pictureBox1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseUp);
            this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
            this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
            // 
            // graphImageList
            // 
            this.graphImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.graphImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("graphImageList.ImageStream")));
            this.graphImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // imageListGraph
            // 
            this.imageListGraph.ImageSize = new System.Drawing.Size(10, 10);
            this.imageListGraph.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListGraph.ImageStream")));
            this.imageListGraph.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // pictureBoxMinMax
            // 
            this.pictureBoxMinMax.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxMinMax.Location = new System.Drawing.Point(1, 1);
            this.pictureBoxMinMax.Name = "pictureBoxMinMax";
            this.pictureBoxMinMax.Size = new System.Drawing.Size(10, 10);
            this.pictureBoxMinMax.TabIndex = 1;
            this.pictureBoxMinMax.TabStop = false;
            this.pictureBoxMinMax.Click += new System.EventHandler(this.pictureBoxMinMax_Click);
            // 
            // pictureBoxClose
            // 
            this.pictureBoxClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxClose.Location = new System.Drawing.Point(13, 1);
            this.pictureBoxClose.Name = "pictureBoxClose";
            this.pictureBoxClose.Size = new System.Drawing.Size(10, 10);
            this.pictureBoxClose.TabIndex = 2;
            this.pictureBoxClose.TabStop = false;
            this.pictureBoxClose.Click += new System.EventHandler(this.pictureBoxClose_Click);
            // 
            // contextMenuMain
            // 
            this.contextMenuMain.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemShow,
            this.menuItemTechnical});
            // 
            // menuItemShow
            // 
            this.menuItemShow.Index = 0;
            this.menuItemShow.Text = "Show";
            // 
            // menuItemTechnical
            // 
            this.menuItemTechnical.Index = 1;
            this.menuItemTechnical.Text = "Technical";
            // 
            // Graph
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.pictureBoxClose);
            this.Controls.Add(this.pictureBoxMinMax);
            this.Controls.Add(this.pictureBox1);
            this.Name = "Graph";
            this.Size = new System.Drawing.Size(776, 170);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Graph_MouseMove);
            this.ResumeLayout(false);

		}


		/// <summary>
		/// Order matters: controls and image lists must exist before the cursor and icons are read,
		/// and closeBoxLocation must be set before ShowPrimaryGraphViewButtons places the buttons
		/// at it; charts must be non-null for the indicator menu copy.
		/// </summary>
		public Graph(bool drawXAxis, string xMode, Chart chart, Charts charts, bool primaryGraph, string symbol) : base(null)
		{
			InitializeComponent();
			this.drawXAxis = drawXAxis;
			this.chart = chart;
			this.charts = charts;
			this.primaryGraphOfChart = primaryGraph;
			this.symbol = symbol;
			maxNotMin = drawSelectionLine = true;
			// The selection line and legend are drawn on pictureBox1 over the graph, which shows
			// through it.
			pictureBox1.BackColor = Color.Transparent;
			// With a 13 px font the collapsed graph is 17 px tall.
			minimizeHeight = Font.Height + 4;
			zoomCursor = GetZoomCursor();
			closeBoxLocation = new Point(GRAPH_WIDTH - SCROLL_BAR_WIDTH - pictureBoxClose.Width - DX_LEFT, 1);
			CopyIndicatorMenuItems();
			ShowPrimaryGraphViewButtons();
		}

		// PROPERTIES

		public int StartUpHeight
		{ 
			// Write-only; pictureBoxMinMax_Click reads it as the height to restore.
			set{ startUpHeight = value; }
		}
    
        public string Symbol
        {
            get {return symbol;}
        }

		/// <summary>
		/// The setter changes only the flag; it does not resize the control or swap the icon as
		/// pictureBoxMinMax_Click does.
		/// </summary>
		public bool MaxNotMin
		{
			get{ return maxNotMin; }
			set 
			{ 
				maxNotMin = value;				
			}
		}

        public bool DrawSelectionLine
        {
            get { return drawSelectionLine; }
            set { drawSelectionLine = value; }
        }

        public string DataType
        {
            get { return dataType; }
            set { dataType = value; }
        }

		public static bool ZoomMode
		{
			get{ return zoomMode; }
			set{ zoomMode = value; }
		}

		public bool DrawXAxis
		{
			get{ return drawXAxis;}
		}

        public static string GraphType
        {
            set { graphType = value; }
            get { return graphType; }        
        }

		/// <summary>
		/// Reads and writes the window on the Chart, so every Graph built with the same Chart
		/// shares it.
		/// </summary>
		public int XStop
		{ 
			set{ chart.xStop = value; }
            get { return chart.xStop; }
		}

		public int XStart
		{ 
			set { chart.xStart = value; }
            get { return chart.xStart; }
		}
        public ArrayList YDataColorScheme
        {
            set { yDataColorScheme = value; }
        }
		// METHODS

		private void CopyIndicatorMenuItems()
		{            
			// Copies only the text of each indicator menu item into a new MenuItem under
			// Technical, and routes clicks to charts.MenuItemClicked with the copy as sender.
			for(int i = 0; i < charts.contextMenuIndicators.MenuItems.Count; i++)
			{
				MenuItem menuItem = new MenuItem(charts.contextMenuIndicators.MenuItems[i].Text);
                menuItem.Click += new System.EventHandler(charts.MenuItemClicked);
				menuItemTechnical.MenuItems.Add(menuItem);
			}
		}


		/// <summary>
		/// Builds the zoom cursor from an icon handle made from the first image of graphImageList.
		/// </summary>
		private Cursor GetZoomCursor()
		{
			IntPtr cursorPtr = ((Bitmap)graphImageList.Images[0]).GetHicon();
			return new Cursor(cursorPtr);
		}

		/// <summary>
		/// Every paint redraws the whole graph from the data through DrawGraph.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
            DrawGraph(e.Graphics);
		}


		/// <summary>
		/// Sets the visible index window from the chart's x-axis mode before the scales are
		/// computed.
		/// </summary>
		private void XAxis()
		{
			String xMode = Charts.xAxisMode;  
			// Example: with 8 entries the mode becomes ALL_TICKS and the window is 0..7; an unset
			// window (0, 0) is handled the same way.
			if (numEntries<MIN_TICKS || (chart.xStart == 0 && chart.xStop == 0)) xMode = "ALL_TICKS";
		
			switch(xMode)
			{
				// On new live data the window slides right by one entry and keeps its width, but
				// only while its right end is short of the last entry; clearing the flag limits it
				// to one step per new-data signal.
				case "CURRENT_WIDTH" : if(NewLiveData && chart.xStop < numEntries-1)
										{
												chart.xStop++;
												chart.xStart += 1;
												NewLiveData = false;
										}
										break;
				case "ALL_TICKS" :		chart.xStart = 0; chart.xStop = numEntries-1;
										break;
			}
		}

        /// <summary>
        /// Draws straight to the control, tells listeners to redraw the selection line and legend,
        /// then Refresh repaints through OnPaint.
        /// </summary>
        public void RefreshGraph()
        {
            Graphics graphics;

            // If CreateGraphics throws, the refresh is dropped with nothing drawn and no event
            // raised.
            try { graphics = CreateGraphics(); }
            catch { return; }

            DrawGraph(graphics);

            // Passes the stored selection x, so the line and legend come back at the same place
            // after a redraw.
            if (ShowPane1Graph != null) ShowPane1Graph(selectionXScreen);

            graphics.Dispose();
            Refresh();                        
        }

		/// <summary>
		/// All drawing goes into a control-sized bitmap that is then copied to the target in one
		/// DrawImage call. With one entry or none, a message is written instead of the series, and
		/// only daily, intraday and live folders get a message. The main path depends on order:
		/// margins first, because the x scale reads chart.xMarginLeft and xMarginRight; then the
		/// window from XAxis, which both scale methods read; then axes and series, which use the
		/// scales.
		/// </summary>
		private void DrawGraph(Graphics graphics)
		{
            Image buffer = new Bitmap(this.Width, this.Height);
            Graphics graphicsPaint = Graphics.FromImage(buffer);

            // Live data also shows the tick count, or a closed-markets message when
            // DataIO.GlobalTime reports the markets closed.
            if (numEntries <= 1)
            {
                switch (VirtualFileSystem.CymeRelFolder.DataType(folder))
                {
                    case CymeRelFolder.DAILY_DATA:
                    case CymeRelFolder.INTRADAY_DATA:
                        WriteMessage(graphicsPaint, "This ticker symbol contains no data ... download data first (right click on symbol and select Update->Now)");
                        graphics.DrawImage(buffer, ClientRectangle);
                        graphicsPaint.Dispose();
                        buffer.Dispose();
                        break;
                    case CymeRelFolder.LIVE_DATA:
                        if (DataIO.GlobalTime.MarketsOpen(0)) WriteMessage(graphicsPaint, "Waiting for more data... Ticks received: " + numEntries);
                        else WriteMessage(graphicsPaint, "The markets are close... unable to stream live data");
                        graphics.DrawImage(buffer, ClientRectangle);
                        graphicsPaint.Dispose();
                        buffer.Dispose();
                        break;
                }
            }
            else
            {
                // A volume graph with no volume data shows only a frame and a message, and drops
                // its selection line.
                if (((string)title[0] == VOLUME_DATA_TITLE) && !VolumeDataAvailable)
                {
                    drawSelectionLine = false;
                    GraphAxis.DrawBasicFrame(graphicsPaint, this);
                    WriteMessage(graphicsPaint, "No volume data available for this symbol");
                    graphics.DrawImage(buffer, ClientRectangle);
                    graphicsPaint.Dispose();
                    buffer.Dispose();
                }
                else
                {

                    // Reads yMax and yMin as the last YAxisParams call left them; before the first
                    // one both are 0, giving 3 decimals.
                    numDecimals = NumDecimals();

                    if (maxNotMin) GetGraphYMargins(); // calculated once even if multiple yData's are being plotted

                    GetGraphXMargins(graphicsPaint); // this one adjusts the menu location

                    XAxis();

                    XAxisParams();
                    YAxisParams();

                    GraphAxis.DrawAxis(graphicsPaint, this);

                    // A minimized graph keeps margins of 2 and shows only its title, drawn by
                    // WriteMessage.
                    if (maxNotMin)
                    {
                        // The force flags are checked in this order and override the shared
                        // graphType.
                        if (forceSimpleBarGraph) Draw.SimpleBarGraph(graphicsPaint, this);
                        else if (forceLineGraph) Draw.LineGraph(graphicsPaint, this, false);
                        else if (forceLineFillGraph) Draw.LineFillGraph(graphicsPaint, this);
                        else
                        {
                            switch (graphType)
                            {
                                case LINE_GRAPH: Draw.LineGraph(graphicsPaint, this, false); break;
                                case BAR_GRAPH: Draw.BarGraph(graphicsPaint, this); break;
                                case CANDLESTICK_GRAPH: Draw.CandleStickGraph(graphicsPaint, this); break;
                            }
                        }
                    }
                    else WriteMessage(graphicsPaint, (string)title[0]);

                    graphics.DrawImage(buffer, ClientRectangle);
                    graphicsPaint.Dispose();
                    buffer.Dispose();
                }
            }
		} 


        /// <summary>
        /// Draws the text into a fresh bitmap that is transparent except for the text, so copying
        /// it overlays the message on what the target already holds.
        /// </summary>
        private void WriteMessage(Graphics graphics, string message)
        {
            Image buffer = new Bitmap(this.Width, this.Height);
            Graphics graphicsPaint = Graphics.FromImage(buffer);

            SizeF textSize = graphics.MeasureString(message, this.Font);
            // Centered in the plot area without the 50 px menu strip. Example: left margin 40,
            // right margin 100, text 200 px wide gives (776 - 40 - 100 - 50 - 200) / 2 + 40 = 233.
            graphicsPaint.DrawString(message, this.Font, Brushes.Blue, ((GRAPH_WIDTH - chart.xMarginLeft - chart.xMarginRight - X_GRAPH_MENU_MARGIN - textSize.Width) / 2) + chart.xMarginLeft, Height / 2 - textSize.Height / 2);

            graphics.DrawImage(buffer, ClientRectangle);
            graphicsPaint.Dispose();
            buffer.Dispose();
        }
   

		/// <summary>
		/// Indices at or past numEntries read as 0 instead of indexing the series array.
		/// </summary>
		public float YData(int array, int index)
		{
			if(index < numEntries) 
				return ((Matrix.MatrixFloat)yData[array]).data[index];
			else return 0;
		}

		/// <summary>
		/// Same bound as YData: indices at or past numEntries give 0.
		/// </summary>
		public int XData(int array, int index)
		{
			if(index < numEntries) return ((Matrix.MatrixInt)xData[array]).data[index];
			else return 0;
		}

        /// <summary>
        /// Removes a sub-graph's block of Show items by removing at the block's first index again
        /// and again, since later items shift down each time. Example: line counts [4, 1, 2] and
        /// sub-graph 2 remove items 5 and 6. It must run before the sub-graph's line count is
        /// removed, and any exception is ignored.
        /// </summary>
        public void RemoveContextMenuItems(int subGraphIndex)
        {
            int globalLineIndex = Index_SubGraphIndexToGlobalLine(subGraphIndex);

            try
            {
                for (int i = 0; i < (int)numLinesPerSubGraph[subGraphIndex]; i++)
                menuItemShow.MenuItems.RemoveAt(globalLineIndex);
            }
            catch { }
        }

		/// <summary>
		/// Returns true only when the Show menu already has one item per series; otherwise it
		/// returns false, including after it adds items.
		/// </summary>
		public bool SetContextMenu()
		{
			if(yData.Count == 0) return false;

			if(menuItemShow.MenuItems != null && menuItemShow.MenuItems.Count == yData.Count)  return true;

			// Adds items only for series past the current count, so existing check states survive
			// and item i stays paired with series i.
			for(int i = menuItemShow.MenuItems.Count; i < yData.Count; i++)
			{
				MenuItem menuItem = new MenuItem();
				menuItem.Text = (string)yDataLegend[i];
				menuItem.Checked = true;
                menuItem.Click += new System.EventHandler(this.menuItemShow_Click);	

				menuItemShow.MenuItems.Add(menuItem);
			}
            
			// For stock data the first four items take their checks from the four Config.Show
			// settings of the chart's system config.
			if((string)title[0] == STOCK_DATA_TITLE)
			{
                menuItemShow.MenuItems[0].Checked = Config.ShowOpen(chart.systemConfig);
                menuItemShow.MenuItems[1].Checked = Config.ShowHigh(chart.systemConfig);
                menuItemShow.MenuItems[2].Checked = Config.ShowLow(chart.systemConfig);
                menuItemShow.MenuItems[3].Checked = Config.ShowClose(chart.systemConfig);
			}
            ContextMenu = contextMenuMain;
			return false;
		}

		/// <summary>
		/// Rounding follows the visible range: below 1 gives 3 decimals, below 10 gives 2, below
		/// 100 gives 1, otherwise 0. Example: yMin 12.5 and yMax 18 give a range of 5.5 and 2
		/// decimals.
		/// </summary>
		public int NumDecimals()
		{	
			return ((yMax-yMin) < 1)?3:((yMax-yMin) < 10)?2:((yMax-yMin) < 100)?1:0;			
		}
		
		private void XAxisParams()
		{
            if (null == xData)
                return;
			// Pixels per data index. Example: margins 40 and 100 with window 0..99 give (776 -
			// 140) / 99 ≈ 6.42.
			xScaleFactor =(GRAPH_WIDTH - (chart.xMarginLeft + chart.xMarginRight + float.Epsilon))/ (chart.xStop - chart.xStart);
			xScreenOffset = chart.xMarginLeft;
		}

        /// <summary>
        /// Finds the y range of the checked series inside the visible window only, then derives the
        /// pixels per unit and the screen y of yMin.
        /// </summary>
        private void YAxisParams()
		{
			yMax = 0.01F; yMin = 0; yScaleFactor = 0; yScreenOffset = 0; // default settings
			
			if(yData == null || yData.Count == 0) return;
			
			yMax = float.MinValue; yMin = float.MaxValue;
            // Builds the Show menu first if needed, because its check states choose which series
            // count toward the range.
            if (menuItemShow.MenuItems.Count == 0) SetContextMenu();


			for(int i = 0; i < yData.Count; i++)
			{
				// Item i is read as the check for series i, so the menu and yData must keep the
				// same order.
				if((menuItemShow.MenuItems.Count > 0 && menuItemShow.MenuItems[i].Checked)|| (menuItemShow.MenuItems.Count == 0))
				{
					for(int j = chart.xStart; j <= chart.xStop; j++)
					{
						float value = (((Matrix.MatrixFloat)yData[i]).data[j]);
						if (value > yMax) yMax = value;
						if (value < yMin) yMin = value;				
					}
				}
			}
			
			// Example: Height 170 with margins 15 and 2 leaves 170 - 17 - 20 = 133 px; a range of
			// 10 to 20 gives 13.3 px per unit.
			if (yMax > yMin) yScaleFactor = (Height - (yMarginTop + yMarginBottom) - 2*(yPaddingTop + yPaddingBottom))/(yMax - yMin);
			else yScaleFactor = (Height - (yMarginTop + yMarginBottom) - 2*(yPaddingTop + yPaddingBottom))/(0.01F*(yMax != 0 ? Math.Abs(yMax) : 1)); // constant graph for yMax = yMin: a range of 1% of the value, 0.01 at zero

            // Screen y of yMin; with Height 170 and bottom margin 2 it is 170 - 2 - 10 = 158, so
            // the whole padding sits below the lowest value.
            yScreenOffset = Height - yMarginBottom - (yPaddingTop + yPaddingBottom);
		}

        /// <summary>
        /// Redraws the overlay with the selection line and legend, and also draws it straight onto
        /// the control.
        /// </summary>
        public void ShowPane1(float xScreen)
        {
            // Uses the static flag, so the last mouse move over any graph decides whether this
            // graph draws.
            if (!mouseYOverGraph) return;

            if (pictureBox1.Image != null) pictureBox1.Image.Dispose();
            pictureBox1.Image = new Bitmap(pictureBox1.Width, pictureBox1.Height);
            Graphics image = Graphics.FromImage(pictureBox1.Image);
            Graphics graphics = CreateGraphics();
            Pane1_ShowSelectionLine(xScreen, image);

            Legend.DrawLegend(this, image, selectionXScreen, numDecimals);

            graphics.DrawImage(pictureBox1.Image, ClientRectangle);
            graphics.Dispose();
            image.Dispose();
        }

        /// <summary>
        /// Swaps in a blank transparent overlay, removing the selection line, box and legend.
        /// </summary>
        private void Pane1_Clear()
        {
            if (pictureBox1.Image != null) pictureBox1.Image.Dispose();
            pictureBox1.Image = new Bitmap(pictureBox1.Width, pictureBox1.Height);
            Graphics image = Graphics.FromImage(pictureBox1.Image);
            Graphics graphics = CreateGraphics();

            graphics.DrawImage(pictureBox1.Image, ClientRectangle);
            graphics.Dispose();
            image.Dispose();
        }
        /// <summary>
        /// Clamps x to the plot area, snaps it to the nearest data index and draws a vertical line
        /// there between the y margins.
        /// </summary>
        public void Pane1_ShowSelectionLine(float xScreen, Graphics pane1Graphics)
        {
            if (!drawSelectionLine) return;

            if (numEntries<2) return;

            Pen pen = GraphStyle.selectionLinePen;

            if (xScreen < chart.xMarginLeft) xScreen = chart.xMarginLeft;
            if (xScreen > GRAPH_WIDTH - chart.xMarginRight) xScreen = GRAPH_WIDTH - chart.xMarginRight;

            // Example: left margin 40, 6.42 px per index, window from 0, mouse at 100 gives 60 /
            // 6.42 ≈ 9.35, so index 9 and a line at x ≈ 97.8.
            int pos = (int)Math.Round(XScreen2Value(xScreen), 0);
            float x1 = XValue2Screen(pos);

            pane1Graphics.DrawLine(pen, x1, yMarginTop, x1, Height - yMarginBottom);

            // Stores the clamped x, not the snapped one; the legend uses it as given.
            selectionXScreen = xScreen;
        }

        /// <summary>
        /// Draws the dashed zoom box from the snapped drag-start index to the current mouse x, with
        /// the legend at the box's right edge.
        /// </summary>
        private void Pane1_DrawSelectionBox(float x2)
        {
            if (pictureBox1.Image != null) pictureBox1.Image.Dispose();
            pictureBox1.Image = new Bitmap(pictureBox1.Width, pictureBox1.Height);
            Graphics image = Graphics.FromImage(pictureBox1.Image);
            Graphics graphics = CreateGraphics();

            Pen pen = new Pen(Color.Olive, 2);
            float x1 = XValue2Screen(xStartTemp);
            pen.DashStyle = DashStyle.Dash;
            // Swapping lets the box be dragged to the left; both edges are then clamped to the
            // plot area.
            if (x2 < x1) { float temp = x1; x1 = x2; x2 = temp; }
            if (x1 < chart.xMarginLeft) x1 = chart.xMarginLeft;
            if (x2 > GRAPH_WIDTH - chart.xMarginRight) x2 = GRAPH_WIDTH - chart.xMarginRight;

            Legend.DrawLegend(this, image, x2, numDecimals);

            image.DrawRectangle(pen, x1, yMarginTop, x2 - x1, Height - yMarginTop - yMarginBottom);
            pen.Dispose();
            image.Dispose();
            graphics.Dispose();
        }


		/// <summary>
		/// Widens the window by zoomFactor around the data index under x, keeping that index
		/// centered.
		/// </summary>
		private void ZoomOut(float zoomFactor, float x)
		{
			float halfWidth = ((float)chart.xStop-(float)chart.xStart)/2;
			float xValue = XScreen2Value(x);

			// Example: window 20..60 (half width 20), mouse at index 40, factor 2 gives 0..80; no
			// clamping is done here.
			chart.xStart = (int)Math.Round(xValue - zoomFactor*halfWidth);
			chart.xStop = (int)Math.Round(xValue + zoomFactor*halfWidth);

            if (ZoomGraph != null) ZoomGraph(chart.xStart, chart.xStop);
		}

        /// <summary>
        /// Applies a window from outside and redraws; the right end is clamped to the last entry
        /// and the left end to 0.
        /// </summary>
        public void Zoom(int xStart, int xStop)
        {
            chart.xStart = xStart; chart.xStop = xStop;
            // Example: with 50 entries a requested stop of 80 becomes 49.
            if (chart.xStop >= numEntries) chart.xStop = numEntries - 1;
            if (chart.xStart < 0) chart.xStart = 0;

            Graphics graphics = CreateGraphics();
            DrawGraph(graphics);
            graphics.Dispose();
        }

		/// <summary>
		/// Ends a zoom drag: the release index and the press index become the new window.
		/// </summary>
		private void ZoomIn(float x)
		{
			xStopTemp = (int)Math.Round(XScreen2Value(x),0);

			// A drag that starts and ends on the same index is ignored; otherwise the two indices
			// are sorted so xStart < xStop.
			if(xStopTemp == xStartTemp) return;
			else if(xStopTemp < xStartTemp) {chart.xStart = xStopTemp; chart.xStop = xStartTemp;}
			else {chart.xStart = xStartTemp; chart.xStop = xStopTemp;}

            if (ZoomGraph != null) ZoomGraph(chart.xStart, chart.xStop);
            // Removes the zoom box from the overlay after the new window is announced.
            Pane1_Clear();
        }

		
		/// <summary>
		/// Screen y grows downward, so larger values move up from yScreenOffset; YScreen2Value is
		/// its inverse.
		/// </summary>
		public float YValue2Screen(float yValue)
		{
			return yScreenOffset - (yValue - yMin)*yScaleFactor;
		}
		public float XValue2Screen(int index)
		{
			return xScreenOffset + (xScaleFactor * (index - chart.xStart));
		}
		public float YScreen2Value(float yScreenPos)
		{
			return ((yScreenOffset - yScreenPos)/yScaleFactor + yMin);
		}
		public float XScreen2Value(float xScreenPos)
		{
			return (xScreenPos-xScreenOffset)/xScaleFactor +  chart.xStart;
		}

		private void Graph_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		/// <summary>
		/// Updates the shared hover flags and the cursor, then shows the selection line on a plain
		/// move or the zoom box on a left drag in zoom mode.
		/// </summary>
		private void pictureBox1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
            if (numEntries <= 1) return;

			// The y test uses only the y margins; mouseOverGraph also needs x inside the plot and
			// picks the cross or zoom cursor.
			if(e.Y <= Height - yMarginBottom && e.Y >= yMarginTop) mouseYOverGraph = true;
			else mouseYOverGraph = false;
			if(e.X <= GRAPH_WIDTH - chart.xMarginRight && e.X >= chart.xMarginLeft && mouseYOverGraph) mouseOverGraph = true;
			else mouseOverGraph = false;
			if(mouseOverGraph) 
				if(Graph.zoomMode) Cursor = zoomCursor;
				else Cursor = Cursors.Cross;
			else Cursor = Cursors.Default;

            // Both branches depend on the scales from the last draw.
            switch (e.Button)
            {
                case MouseButtons.None:  if (ShowPane1Graph != null) ShowPane1Graph(e.X);
                                         break;

                case MouseButtons.Left:  if (Graph.zoomMode) Pane1_DrawSelectionBox(e.X);
                                         break;

            }
		}


		/// <summary>
		/// ContextMenu is cleared on every press and set back only for a right press outside zoom
		/// mode, so the menu appears only then and never on graphs with one entry or none.
		/// </summary>
		private void pictureBox1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
            ContextMenu = null;

            if (numEntries <= 1) return;

			switch (e.Button)
			{
                case MouseButtons.Right: 
                                        if (Graph.zoomMode)
                                        {
                                            ContextMenu = null;
                                            ZoomOut(2, e.X);
                                        }
                                        else ContextMenu = contextMenuMain;
                                        break;
				
                // Stores the snapped start index for ZoomIn and Pane1_DrawSelectionBox.
                case MouseButtons.Left : if (Graph.zoomMode) xStartTemp = (int)Math.Round(XScreen2Value(e.X),0);
                                        break;
			}
		}

		/// <summary>
		/// Only a left release in zoom mode acts; it finishes the zoom drag.
		/// </summary>
		private void pictureBox1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
            if (numEntries <= 1) return;

            switch (e.Button)
            {
                case MouseButtons.Left: if (Graph.zoomMode) ZoomIn(e.X);
                                        break;
            }
        }	


		private void pictureBox1_MouseHover(object sender, System.EventArgs e)
		{
		}


        /// <summary>
        /// The item's position in the Show menu is its global line index, which is mapped back to
        /// its sub-graph.
        /// </summary>
        private void menuItemShow_Click(object sender, System.EventArgs e)
        {                        
            int globalLineIndex = ((MenuItem)sender).Index;
            int subLineIndex;
            int subGraphIndex = Index_GlobalLineToSubGraphIndex(out subLineIndex, globalLineIndex);

            // Sub-graph 0 lines are hidden only through the check state; indicator sub-graphs also
            // flip their show flag and eye icon.
            ModifyMenuItemCheckState(globalLineIndex);     

            // if indicator, hide/show indicator
            if (subGraphIndex > 0) ModifyShowHide(subGraphIndex);
        }

        private void ModifyMenuItemCheckState(int globalLineIndex)
        {
            MenuItem menuItem = menuItemShow.MenuItems[globalLineIndex];            
            menuItem.Checked = !menuItem.Checked;
        }
			
		/// <summary>
		/// Expects the sender to sit two levels below the TabPage that is passed to RemoveChart.
		/// </summary>
		private void linkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{			
            if (RemoveChart != null) RemoveChart((TabPage)((Control)sender).Parent.Parent); 
        }
   
        /// <summary>
        /// The top margin holds one row of x-axis text, or two when there are two x arrays.
        /// Example: a 13 px font gives 29 or 15 px, and 1 px when no axis is drawn.
        /// </summary>
        private void GetGraphYMargins()
        {
            if (xData.Count == 2 && drawXAxis) yMarginTop = 2 * Font.Height + 3;
            else if (drawXAxis) yMarginTop = Font.Height + 2;
            else yMarginTop = 1;
            
            yMarginBottom = 2; // space for scroll bar
		}

        /// <summary>
        /// Widens the shared chart margins so the largest y label fits on the left and the widest
        /// legend label on the right; margins only grow here. When either grows, other graphs are
        /// told to redraw with the new margins.
        /// </summary>
        private void GetGraphXMargins(System.Drawing.Graphics graphics)
		{
            float xMarginLeft = chart.xMarginLeft - chart.xPaddingLeft;
            float xMarginRight = chart.xMarginRight - chart.xPaddingRight - X_GRAPH_MENU_MARGIN;
            bool changeMenuLocation = false;

            // Scans every entry of every series, not just the visible window; starting at 0 means
            // data that is all negative measures the label "0".
            float largestValue = 0F; for (int j = 0; j < yData.Count; j++) for (int i = 0; i < numEntries; i++) if (YData(j, i) > largestValue) largestValue = YData(j, i);
            string textYMax = decimal.Round(GraphAxis.Float2Dec(largestValue), NumDecimals()).ToString();
			SizeF textYMaxSize = graphics.MeasureString(textYMax, Font); // Always need to know this
			
			// readjust gutter area size
			if (textYMaxSize.Width > xMarginLeft) 
			{
				changeMenuLocation = true;
				// Example: label 37.4 px wide with 30 px available becomes 38, and xMarginLeft
				// becomes 38 plus the left padding.
				xMarginLeft = (float)Math.Ceiling(textYMaxSize.Width);
			}
			chart.xMarginLeft = (int)xMarginLeft + chart.xPaddingLeft; 

			for(int j = 0; j < yData.Count; j++)
			{
				SizeF textLegendLabel = graphics.MeasureString((string)yDataLegend[j], Font);
				// The legend width needed includes the left margin without padding: a 60 px label
				// with a 38 px margin needs 98 px.
				float legendWidth = textLegendLabel.Width + chart.xMarginLeft - chart.xPaddingLeft;
				if (legendWidth > xMarginRight) 
				{
					xMarginRight = (float)Math.Ceiling(legendWidth);
					changeMenuLocation = true;
				}
			}
			
			chart.xMarginRight = (int)xMarginRight + chart.xPaddingRight + X_GRAPH_MENU_MARGIN; // space for icons etc, not used for drawing graphs, hence not in chart.xMarginLeft

            // Forces the other graphs to redraw, because the margins they read from the chart have
            // changed.
            if (changeMenuLocation && RefreshAllGraphs != null) RefreshAllGraphs(true);
			
		}

 		/// <summary>
 		/// Toggles the graph between expanded and collapsed. It saves the expanded y margins before
 		/// collapsing and restores them when expanding, then repaints.
 		/// </summary>
 		private void pictureBoxMinMax_Click(object sender, System.EventArgs e)
		{
			maxNotMin = !maxNotMin;
            drawSelectionLine = maxNotMin;
			if(maxNotMin) 
			{
				pictureBoxMinMax.Image = imageListGraph.Images[0];
                Height = startUpHeight;
                yMarginBottom = yMarginBottomMaximize;
                yMarginTop = yMarginTopMaximize;
			}
			else 
			{
				pictureBoxMinMax.Image = imageListGraph.Images[1];
				Height = minimizeHeight;
                yMarginBottomMaximize = yMarginBottom;
                yMarginTopMaximize = yMarginTop;
                yMarginBottom = yMarginTop = 2;
            }
            Invalidate();
		}

		/// <summary>
		/// The primary graph closes its whole chart (its Parent is taken as the TabPage); other
		/// graphs remove only themselves.
		/// </summary>
		private void pictureBoxClose_Click(object sender, System.EventArgs e)
		{
            if (primaryGraphOfChart && RemoveChart != null) RemoveChart((TabPage)Parent);
            else if (RemoveGraph != null) RemoveGraph(this);
		}

		/// <summary>
		/// Places the close box at closeBoxLocation and the min/max box 11 px to its left, both
		/// with icons and tooltips.
		/// </summary>
		private void ShowPrimaryGraphViewButtons()
		{
			// shift the close button to the left so as to not occlude the menu
			toolTip.SetToolTip(pictureBoxClose, "Close graph");
			pictureBoxClose.Location = closeBoxLocation;

			// add maximise/minimize button
			pictureBoxMinMax.Image = imageListGraph.Images[0]; 
			toolTip.SetToolTip(pictureBoxMinMax, "Minimize/maximize graph");
			// Example: 738 - 10 - 1 = 727.
			pictureBoxMinMax.Location = new Point(pictureBoxClose.Location.X - pictureBoxClose.Width - 1,1);

			pictureBoxClose.Image = imageListGraph.Images[2];
		}

        // add this to the list that controls the indicator buttons
        public void AddGraphViewButtons()
        {            
            // primary indicator graph
            if (ContainsIndicatorsOnly && NumSubGraphs == 1) AddEditButton();
            else
            {
                // One row per indicator: close, show/hide and edit, stepping 11 px left from the
                // close box (738, 727, 716). Each row sits (rows so far + 1) * 11 + 1 px down, so
                // the first row is at y = 12.
                PictureBox[] buttons = new PictureBox[3];

                Controls.Add(pictureBox1);

                for (int i = 0; i < buttons.Length; i++)
                {
                    buttons[i] = new PictureBox();
                    buttons[i].Location = new Point(pictureBoxClose.Location.X - (pictureBoxClose.Width + 1) * i, (graphViewButtons.Count+1) * (pictureBoxClose.Height + 1) + pictureBoxClose.Location.Y);
                    buttons[i].Cursor = Cursors.Hand;
                    buttons[i].Size = new Size(10, 10);
                    // The tag is the index of the newest sub-graph, so it is right only if that
                    // sub-graph was added before this call; click handlers read it back.
                    buttons[i].Tag = NumSubGraphs - 1;
                    Controls.Add(buttons[i]);
                }

                toolTip.SetToolTip(buttons[0], "Remove indicator");
                buttons[0].Image = imageListGraph.Images[2];
                buttons[0].Click += new System.EventHandler(this.pictureBoxCloseIndicator_Click);

                toolTip.SetToolTip(buttons[1], "Show/Hide indicator");
                buttons[1].Image = imageListGraph.Images[4];
                buttons[1].Click += new System.EventHandler(this.pictureBoxHideShowIndicator_Click);

                toolTip.SetToolTip(buttons[2], "Edit indicator parameters");
                buttons[2].Image = imageListGraph.Images[5];
                buttons[2].Click += new System.EventHandler(this.pictureBoxEditIndicator_Click);

                // Behind the buttons: Mono's Controls.Add of a child it holds leaves it on top.
                pictureBox1.SendToBack();
                // graphViewButtons and showNotHide are indexed by sub-graph, matching the button
                // tags.
                graphViewButtons.Add(buttons);
                showNotHide.Add(true);

            }
        }


		/// <summary>
		/// An indicator-only graph gets a single edit button in the close-box row, two slots left:
		/// 738 - 22 = 716, at y = 1.
		/// </summary>
		private void AddEditButton()
		{
			PictureBox menuItem = new PictureBox();
            int j = 2;

			Controls.Add(pictureBox1);

			menuItem.Location = new Point(pictureBoxClose.Location.X - (pictureBoxClose.Width + 1) * j,pictureBoxClose.Location.Y);
			menuItem.Cursor = Cursors.Hand;
			menuItem.Size = new Size(10,10);
            menuItem.Tag = NumSubGraphs - 1;
			Controls.Add(menuItem);
			toolTip.SetToolTip(menuItem, "Edit indicator parameters");
			menuItem.Image = imageListGraph.Images[5];
			menuItem.Click += new System.EventHandler(this.pictureBoxEditIndicator_Click);
            

			pictureBox1.SendToBack();

            graphViewButtons.Add(menuItem);
            showNotHide.Add(true);
		}

        /// <summary>
        /// Working from the last row down, each later row takes its predecessor's tag minus one and
        /// its predecessor's location. Descending order means row i reads row i-1 before that row
        /// moves. Then the removed row's controls leave the form.
        /// </summary>
        private void RemoveGraphViewButtons(int index)
        {
            PictureBox[] currentControls = (PictureBox[])graphViewButtons[index];
            // move all tags to right to prepare for the removal of sub-graph picture controls
            for (int i = graphViewButtons.Count - 1; i >= index + 1; i--)
            {
                for (int j = 0; j < ((PictureBox[])graphViewButtons[i]).Length; j++)
                {
                    int tag = (int)((PictureBox[])graphViewButtons[i])[j].Tag;
                    ((PictureBox[])graphViewButtons[i])[j].Tag = tag - 1;
                    ((PictureBox[])graphViewButtons[i])[j].Location = ((PictureBox[])graphViewButtons[i - 1])[j].Location;
                }
            }

            for (int i = 0; i < currentControls.Length; i++)
                Controls.Remove(currentControls[i]);
        }

        /// <summary>
        /// Order matters: menu items and buttons are removed while the line counts and rows still
        /// include this sub-graph, then the sub-graph itself, then the data is rebuilt and redrawn.
        /// </summary>
        private void pictureBoxCloseIndicator_Click(object sender, System.EventArgs e)
        {
            int subGraphIndex = (int)((PictureBox)sender).Tag;

            RemoveContextMenuItems(subGraphIndex);
            RemoveGraphViewButtons(subGraphIndex);
            RemoveSubGraph(subGraphIndex);

            GenerateData(stockData);
            RefreshGraph();
        }

        /// <summary>
        /// Keeps the button icon and the Show menu check in step, then rebuilds the data so the
        /// hidden state takes effect.
        /// </summary>
        private void pictureBoxHideShowIndicator_Click(object sender, System.EventArgs e)
        {
            int subGraphIndex = (int)((PictureBox)sender).Tag;
            int globalLineIndex = Index_SubGraphIndexToGlobalLine(subGraphIndex);
                        
            ModifyShowHide(subGraphIndex);
            ModifyMenuItemCheckState(globalLineIndex);

            GenerateData(stockData); RefreshGraph();
        }

        // assumes images in imageListGraph stay where they are
        private void ModifyShowHide(int subLineIndex)
        {
            // The argument is a sub-graph index. Errors are swallowed, and the flag flip on the
            // first line stays even if the icon step throws.
            try
            {
                showNotHide[subLineIndex] = !((bool)showNotHide[subLineIndex]);
                PictureBox[] buttons = (PictureBox[])graphViewButtons[subLineIndex];
                if ((bool)showNotHide[subLineIndex]) buttons[1].Image = imageListGraph.Images[4]; // eye open
                else buttons[1].Image = imageListGraph.Images[3];// eye closed
            }
            catch { }            
        }
             
		/// <summary>
		/// The sub-graph's data object is shown as a modal Form; only OK regenerates the data and
		/// redraws.
		/// </summary>
		private void pictureBoxEditIndicator_Click(object sender, System.EventArgs e)
		{
            int subGraphIndex = (int)((PictureBox)sender).Tag;

			DialogResult dialogResult = ((Form)subData[subGraphIndex]).ShowDialog();                        
			
            if (dialogResult == DialogResult.OK)
			{
				GenerateData(stockData);RefreshGraph();
			}
		}

        // subLineIndex = 0 to Line.Count-1 for a sub-graph
        public int Index_GlobalLineToSubGraphIndex(out int subLineIndex, int globalLineIndex)
        {
            int total = 0;
            int prevTotal = 0;

            total = (int)numLinesPerSubGraph[0];
            int upper = total - 1;

            if (upper >= globalLineIndex) { subLineIndex = globalLineIndex; return 0; }

            prevTotal = total = 0;

            int i;

            for (i = 0; i < numLinesPerSubGraph.Count; i++)
            {
                total += (int)numLinesPerSubGraph[i];

                upper = total - 1;

                if (upper >= globalLineIndex)
                {
                    break;
                }
                prevTotal = total;
            }
            // If the index is past the last line, the loop ends with i equal to the count and the
            // line is taken relative to the full total.
            subLineIndex = globalLineIndex - prevTotal;

            return i;
        }

        // tells you the sequential index of the menu item when it is shown last in that sequence
        public int Index_SubGraphIndexToGlobalLine(int subGraphIndex)
        {
            // Sums the line counts of all earlier sub-graphs: counts [4, 1, 2] and sub-graph 2
            // give 5; any exception gives 0.
            int total = 0;

            try
            {
                for (int i = 0; i < subGraphIndex; i++)
                    total += (int)numLinesPerSubGraph[i];
            }
            catch { return 0; }

            return total;
        }
    }
}

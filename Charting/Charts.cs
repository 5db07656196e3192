/*
 * Shows one tab per data folder. Each tab's Tag holds a Chart. In that Chart's graphs list, index
 * 0 is the primary price graph, docked directly on the tab, and later entries are secondary graphs
 * held in a scrolling panel that is always the tab's Controls[1]. A 20-second timer compares each
 * folder's file timestamp with the one stored on its Chart, and reloads and regenerates every
 * graph in the Chart when the timestamp changes. Toolbar buttons and menus write static settings
 * (graph type, zoom mode, x-axis mode) shared by every graph. Indicator dialogs either add a
 * subgraph to the primary graph or add a new secondary graph.
 */
#region Using directives
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using StockData;
using VirtualFileSystem;
using DataIO;
using System.Runtime.InteropServices;
#endregion

namespace Charting
{
    /// <summary>
    /// Holds the toolbar, indicator and x-axis menus. Routes Graph events (remove, zoom, pane,
    /// refresh) back to the selected tab's Chart.
    /// </summary>
    public class Charts : Form
    {
        #region Declarations
        private System.ComponentModel.IContainer components;
        private TabControl tabControl;
        private Timer timerRefreshGraph;
        private ToolBar toolBar;
        private ToolBarButton toolBarButtonSep1;
        private ToolBarButton toolBarButtonSep2;
        private ToolBarButton toolBarButtonSep3;
        private ToolBarButton toolBarButtonZoomMode;
        private ToolBarButton toolBarButtonLineGraph;
        private ToolBarButton toolBarButtonBarGraph;
        private ToolBarButton toolBarButtonCandlestickGraph;
        private ImageList imageList;
        /// <summary>
        /// Cached from the configuration at construction and refreshed after the config dialog. New
        /// graphs take their size from these.
        /// </summary>
        private Size primaryGraphSize, secondaryGraphSize;
        private ChartMain chartMain;
        private RichTextBox richTextBox;
        private DataIO.WebBrowser webBrowser;
		/// <summary>
		/// The heartbeat icon is swapped with the form's own icon on each timer tick while
		/// heartBeatMode is on.
		/// </summary>
		private Icon originalSystemIcon, heartBeatIcon;
		
		/// <summary>
		/// Set true at construction and whenever a tab is added, and set false in Dispose, so any
		/// code reading it can tell whether the window is still in use.
		/// </summary>
		public bool active;
		/// <summary>
		/// True while the form shows originalSystemIcon. It is flipped on every heartbeat tick.
		/// </summary>
		private bool originalIcon;
		
		/// <summary>
		/// The two values xAxisMode takes. ALL_TICKS is the default, and zooming switches to
		/// CURRENT_WIDTH.
		/// </summary>
		public const string ALL_TICKS   = "ALL_TICKS";
		public const string CURRENT_WIDTH   = "CURRENT_WIDTH";
		
		/// <summary>
		/// Static, so the heartbeat and the x-axis mode apply to every Charts window at once.
		/// </summary>
		public static bool heartBeatMode = false;
		public static string xAxisMode = ALL_TICKS;

		private System.Windows.Forms.ToolBarButton toolBarButtonSep5;
        public  System.Windows.Forms.ContextMenu contextMenuIndicators;
        private System.Windows.Forms.MenuItem menuItemMovingAverage;
        private System.Windows.Forms.MenuItem menuItemStochastics;
        private ToolbarDropDownButton toolbarDropDownButtonXAxisScale;
        private System.Windows.Forms.ToolBarButton toolBarButtonSep7;
        private ToolbarDropDownButton toolbarDropDownButtonIndicators;
        private System.Windows.Forms.ContextMenu contextMenuXAxisScale;
        private System.Windows.Forms.MenuItem menuItemCurrentXScale;
        private System.Windows.Forms.MenuItem menuItemViewAll;
		private System.Windows.Forms.ImageList imageListIndicators;
        private System.Windows.Forms.ImageList imageListXAxisScale;
        private System.Windows.Forms.ToolBarButton toolBarButtonConfig;
        private System.Windows.Forms.MenuItem menuItemROC;
        private System.Windows.Forms.MenuItem menuItemRSI;
		private System.Windows.Forms.MenuItem menuItemComingSoon;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItemVolume;
        private System.Windows.Forms.ToolBarButton toolBarButtonSeperator6;
       #endregion
        
        #region Win32 Specific Calls
        [DllImport("User32.dll")]
        private static extern int SendMessage(IntPtr hWnd, uint msg, int wparam, int lparam);
        /// <summary>
        /// Vertical-scroll message and its scroll-to-end code, used with SendMessage to scroll the
        /// rich text box.
        /// </summary>
        private const int WM_VSCROLL = 0x115;
        private const int SB_BOTTOM = 7;
        #endregion 

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
			// Cleared first, so the flag already reads false while the components are being torn
			// down.
			active = false;
			if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Graph sizes come from the shared settings; the refresh timer runs while the window is
        /// open.
        /// </summary>
        public Charts(ChartMain chartMain)
        {
            this.chartMain = chartMain;
            InitializeComponent();
            primaryGraphSize   = new Size(Graph.GRAPH_WIDTH, Convert.ToInt32(chartMain.systemConfig.PrimaryGraphHeight));
            secondaryGraphSize = new Size(Graph.GRAPH_WIDTH, Convert.ToInt32(chartMain.systemConfig.SecondaryGraphHeight));
            originalSystemIcon = this.Icon;
            // The heartbeat icon is built from the first toolbar image, so imageList must already
            // be loaded by InitializeComponent.
            heartBeatIcon      = Icon.FromHandle(((Bitmap)imageList.Images[0]).GetHicon());
            originalIcon       = true;
            active             = true;
            timerRefreshGraph.Start();
        }
        #endregion

        #region InitializeComponent
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Charts));
            this.tabControl = new System.Windows.Forms.TabControl();
            this.contextMenuIndicators = new System.Windows.Forms.ContextMenu();
            this.menuItemMovingAverage = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItemROC = new System.Windows.Forms.MenuItem();
            this.menuItemRSI = new System.Windows.Forms.MenuItem();
            this.menuItemStochastics = new System.Windows.Forms.MenuItem();
            this.menuItemComingSoon = new System.Windows.Forms.MenuItem();
			this.menuItemVolume = new System.Windows.Forms.MenuItem();
            this.timerRefreshGraph = new System.Windows.Forms.Timer(this.components);
            this.toolBar = new System.Windows.Forms.ToolBar();
            this.toolBarButtonSep1 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonLineGraph = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonBarGraph = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonCandlestickGraph = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonSep2 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonSep5 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonSep3 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonZoomMode = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonSeperator6 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonSep7 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonConfig = new System.Windows.Forms.ToolBarButton();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.richTextBox = new System.Windows.Forms.RichTextBox();
            this.toolbarDropDownButtonXAxisScale = new ToolbarDropDownButton();
            this.contextMenuXAxisScale = new System.Windows.Forms.ContextMenu();
            this.menuItemCurrentXScale = new System.Windows.Forms.MenuItem();
            this.menuItemViewAll = new System.Windows.Forms.MenuItem();
            this.imageListXAxisScale = new System.Windows.Forms.ImageList(this.components);
            this.toolbarDropDownButtonIndicators = new ToolbarDropDownButton();
            this.imageListIndicators = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.ContextMenu = null;
            this.tabControl.Location = new System.Drawing.Point(8, 40);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(776, 416);
            this.tabControl.TabIndex = 1;
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
            // 
            // contextMenuIndicators
            // 
            this.contextMenuIndicators.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								  this.menuItemVolume,
																								  this.menuItem3,
																								  this.menuItemMovingAverage,
																								  this.menuItemROC,
																								  this.menuItemRSI,
																								  this.menuItemStochastics,
																								  this.menuItemComingSoon});
            // 
            // menuItemVolume
            // 
            this.menuItemVolume.Enabled = false;
            this.menuItemVolume.Index = 0;
            this.menuItemVolume.Text = "Volume";
            this.menuItemVolume.Click += new System.EventHandler(this.MenuItemClicked);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 1;
            this.menuItem3.Text = "-";
            // 
            // menuItemMovingAverage
            // 
            this.menuItemMovingAverage.Index = 2;
            this.menuItemMovingAverage.Text = "Moving Average";
            this.menuItemMovingAverage.Click += new System.EventHandler(this.MenuItemClicked);
            // 
            // menuItemROC
            // 
            this.menuItemROC.Index = 3;
            this.menuItemROC.Text = "Rate of Change (ROC)";
            this.menuItemROC.Click += new System.EventHandler(this.MenuItemClicked);
            // 
            // menuItemRSI
            // 
            this.menuItemRSI.Index = 4;
            this.menuItemRSI.Text = "Relative Strength Index (RSI)";
            this.menuItemRSI.Click += new System.EventHandler(this.MenuItemClicked);
            // 
            // menuItemStochastics
            // 
            this.menuItemStochastics.Index = 5;
            this.menuItemStochastics.Text = "Stochastics";
            this.menuItemStochastics.Click += new System.EventHandler(this.MenuItemClicked);
            // 
            // menuItemComingSoon
            // 
            this.menuItemComingSoon.Index = 6;
            this.menuItemComingSoon.Text = "(more indicators comming soon...)";
            this.menuItemComingSoon.Click += new System.EventHandler(this.MenuItemClicked);
            // 
            // timerRefreshGraph
            // 
            this.timerRefreshGraph.Interval = 20000;
            this.timerRefreshGraph.Tick += new System.EventHandler(this.timerRefreshGraph_Tick);
            // 
            // toolBar
            // 
            this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																					   this.toolBarButtonSep1,
																					   this.toolBarButtonLineGraph,
																					   this.toolBarButtonBarGraph,
																					   this.toolBarButtonCandlestickGraph,
																					   this.toolBarButtonSep2,
																					   this.toolBarButtonSep5,
																					   this.toolBarButtonSep3,
																					   this.toolBarButtonZoomMode,
																					   this.toolBarButtonSeperator6,
																					   this.toolBarButtonSep7,
																					   this.toolBarButtonConfig});
            this.toolBar.ButtonSize = new System.Drawing.Size(23, 22);
            this.toolBar.DropDownArrows = true;
            this.toolBar.ImageList = this.imageList;
            this.toolBar.Location = new System.Drawing.Point(0, 0);
            this.toolBar.Name = "toolBar";
            this.toolBar.ShowToolTips = true;
            this.toolBar.Size = new System.Drawing.Size(794, 28);
            this.toolBar.TabIndex = 2;
            this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
            // 
            // toolBarButtonSep1
            // 
            this.toolBarButtonSep1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonLineGraph
            // 
            this.toolBarButtonLineGraph.ImageIndex = 0;
            this.toolBarButtonLineGraph.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.toolBarButtonLineGraph.Tag = "lineGraph";
            this.toolBarButtonLineGraph.ToolTipText = "Line graph";
            // 
            // toolBarButtonBarGraph
            // 
            this.toolBarButtonBarGraph.ImageIndex = 1;
            this.toolBarButtonBarGraph.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.toolBarButtonBarGraph.Tag = "barGraph";
            this.toolBarButtonBarGraph.ToolTipText = "Bar graph";
            // 
            // toolBarButtonCandlestickGraph
            // 
            this.toolBarButtonCandlestickGraph.ImageIndex = 2;
            this.toolBarButtonCandlestickGraph.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.toolBarButtonCandlestickGraph.Tag = "candlestickGraph";
            this.toolBarButtonCandlestickGraph.ToolTipText = "Candlestick graph";
            // 
            // toolBarButtonSep2
            // 
            this.toolBarButtonSep2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonSep5
            // 
            this.toolBarButtonSep5.Tag = "indicators";
            // 
            // toolBarButtonSep3
            // 
            this.toolBarButtonSep3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonZoomMode
            // 
            this.toolBarButtonZoomMode.ImageIndex = 3;
            this.toolBarButtonZoomMode.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.toolBarButtonZoomMode.Tag = "zoomMode";
            this.toolBarButtonZoomMode.ToolTipText = "Click button and then left mouse button on graph to zoom in and right to zoom out";
            // 
            // toolBarButtonSep7
            // 
            this.toolBarButtonSep7.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonConfig
            // 
            this.toolBarButtonConfig.ImageIndex = 5;
            this.toolBarButtonConfig.Tag = "config";
            this.toolBarButtonConfig.ToolTipText = "Chart configuration";
            // 
            // imageList
            // 
            this.imageList.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // richTextBox
            // 
            this.richTextBox.Location = new System.Drawing.Point(8, 592);
            this.richTextBox.Name = "richTextBox";
            this.richTextBox.Size = new System.Drawing.Size(776, 72);
            this.richTextBox.TabIndex = 4;
            this.richTextBox.Text = "";
            // 
            // toolbarDropDownButtonXAxisScale
            // 
            this.toolbarDropDownButtonXAxisScale.ContextMenu = this.contextMenuXAxisScale;
            this.toolbarDropDownButtonXAxisScale.Location = new System.Drawing.Point(138, 0);
            this.toolbarDropDownButtonXAxisScale.Name = "toolbarDropDownButtonXAxisScale";
            this.toolbarDropDownButtonXAxisScale.Size = new System.Drawing.Size(27, 24);
            this.toolbarDropDownButtonXAxisScale.TabIndex = 5;
            this.toolbarDropDownButtonXAxisScale.ToolBarContextMenu = this.contextMenuXAxisScale;
            this.toolbarDropDownButtonXAxisScale.ToolBarImageIndex = 0;
            this.toolbarDropDownButtonXAxisScale.ToolBarImageList = this.imageListXAxisScale;
            this.toolbarDropDownButtonXAxisScale.ToolBarToolTipText = "x-axis scale";
            // 
            // contextMenuXAxisScale
            // 
            this.contextMenuXAxisScale.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								   this.menuItemCurrentXScale,
																								   this.menuItemViewAll});
            // 
            // menuItemCurrentXScale
            // 
            this.menuItemCurrentXScale.Index = 0;
            this.menuItemCurrentXScale.Text = "Current X Scale";
            this.menuItemCurrentXScale.Click += new System.EventHandler(this.menuItemCurrentXScale_Click);
            // 
            // menuItemViewAll
            // 
            this.menuItemViewAll.Checked = true;
            this.menuItemViewAll.Index = 1;
            this.menuItemViewAll.Text = "View All";
            this.menuItemViewAll.Click += new System.EventHandler(this.menuItemViewAll_Click);
            // 
            // imageListXAxisScale
            // 
            this.imageListXAxisScale.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListXAxisScale.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListXAxisScale.ImageStream")));
            this.imageListXAxisScale.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // toolbarDropDownButtonIndicators
            // 
            this.toolbarDropDownButtonIndicators.Location = new System.Drawing.Point(84, 0);
            this.toolbarDropDownButtonIndicators.Name = "toolbarDropDownButtonIndicators";
            this.toolbarDropDownButtonIndicators.Size = new System.Drawing.Size(26, 24);
            this.toolbarDropDownButtonIndicators.TabIndex = 6;
            this.toolbarDropDownButtonIndicators.ToolBarContextMenu = this.contextMenuIndicators;
            this.toolbarDropDownButtonIndicators.ToolBarImageIndex = 0;
            this.toolbarDropDownButtonIndicators.ToolBarImageList = this.imageListIndicators;
            this.toolbarDropDownButtonIndicators.ToolBarToolTipText = "Indicators";
            // 
            // imageListIndicators
            // 
            this.imageListIndicators.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListIndicators.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListIndicators.ImageStream")));
            this.imageListIndicators.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // Charts
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(794, 672);
            this.Controls.Add(this.toolbarDropDownButtonIndicators);
            this.Controls.Add(this.toolbarDropDownButtonXAxisScale);
            this.Controls.Add(this.richTextBox);
            this.Controls.Add(this.toolBar);
            this.Controls.Add(this.tabControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Charts";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Chart";
            this.ResumeLayout(false);

        }
        #endregion

        #region Methods
        /// <summary>
        /// Builds a tab for a folder. It holds the primary graph, a panel, and a volume graph
        /// placed in that panel at position 1, with all of them sharing one Chart.
        /// </summary>
        public void AddChartToNewTab(Folder folder)
        {
            string dataType; 
			TabPage tabPage = new TabPage();
            Panel panel = new Panel();

			// Returns null when the archive has no entries. That null is passed on to the primary
			// graph and to GenerateData unchanged.
			StockDataBase graphData = LoadGraph(out dataType, folder);
            Chart chart = new Chart(chartMain.systemConfig);
            // The primary graph is added to the tab before the panel, so the graph becomes
            // Controls[0] and the panel Controls[1]. ChartControlsLocation and AddToControl rely
            // on those indexes.
            Graph graph = AddGraph(chart, folder, tabPage, primaryGraphSize, true, true, graphData, dataType, "STOCK_DATA",-1);
            tabPage.Controls.Add(panel);
            panel.AutoScroll = true;
            AddGraph(chart, folder, tabPage, secondaryGraphSize, false, false,null, dataType, "VOLUME_DATA",1);
            // Generated only after both graphs are registered with the Chart, so the volume graph
            // also receives data.
            chart.GenerateData(graphData);
            // Storing the current timestamp means the first timer tick does not reload this data
            // unless the file has changed since.
            chart.lastUpdate = LastUpdate(folder);
            chart.folder = folder;
            // Tag is set before the page is added and selected, so the SelectedIndexChanged
            // handler can cast it to a Chart.
            tabPage.Tag = chart;
            tabControl.Controls.Add(tabPage);
            tabControl.SelectedIndex = tabControl.TabCount - 1;
            // An empty type leaves Graph.GraphType as it is and only syncs the toolbar buttons to
            // this folder's data type.
            ChangeGraphType("", folder);
			active = true;
            ChartControlsLocation(tabPage);
        }  

        /// <summary>
        /// Sizes the primary graph to the configured height and puts the panel directly under it,
        /// filling the rest of the tab. For example, with a 416-high tab control and a primary
        /// height of 250, the panel is 126 high at y = 252.
        /// </summary>
        private void ChartControlsLocation(TabPage tabPage)
        {
            int primaryHeight  = Convert.ToInt32(chartMain.systemConfig.PrimaryGraphHeight);
            
            tabPage.Controls[0].Height = primaryHeight;
            tabPage.Controls[1].Height = this.tabControl.Height - primaryHeight - 40;
            tabPage.Controls[1].Width  = 768;
            tabPage.Controls[1].Location = new Point(0,primaryHeight + 2);
        }

        private void ChartsControlsLocation() 
        {
            for (int i = 0; i < tabControl.TabCount; i++)
                ChartControlsLocation((TabPage)tabControl.Controls[i]);
        }

        /// <summary>
        /// Creates a graph, wires its events to this form, places it on the tab or in the panel,
        /// and registers it with the Chart at graphPosition. The position -1 means no fixed slot.
        /// </summary>
        private Graph AddGraph(Chart chart, Folder folder , TabPage tabPage,Size size,bool primaryGraph,
                                bool drawXAxis, object graphData, string dataType, string graphDataType, int graphPosition) 
        {
            Graph graph = new Graph(drawXAxis,ALL_TICKS,chart,this,primaryGraph, folder.VirtualFolderName);
            graph.folder = folder;
            graph.Dock = DockStyle.Top;
            // A zero width or height keeps the Graph's own default size. Either way, StartUpHeight
            // records the size actually used.
            if(size.Height != 0 && size.Width != 0)
                graph.Size = size;
            graph.StartUpHeight = graph.Size.Height;
            graph.RemoveChart    += new Graph.RemoveChartHandler(graph_RemoveTabPage);
            graph.RemoveGraph    += new Graph.RemoveGraphHandler(graph_RemoveGraph);                                    
            graph.ZoomGraph      += new Graph.ZoomHandler(graph_Zoom); 
            graph.ShowPane1Graph += new Graph.ShowPane1Handler(graph_ShowPane1);
            graph.RefreshAllGraphs += new Graph.RefreshAllGraphsHandler(RefreshSelectedChart);
            // Only the call that creates the tab passes a data type. Later graphs pass "" so the
            // tab title and graph data type stay unchanged.
            if (dataType != "")
                tabPage.Text = dataType + folder.VirtualFolderName;
            if(dataType != "")
                graph.DataType = dataType;
            // Placed in the controls before chart.AddGraph, with the same position number passed
            // to both.
            AddToControl(tabPage, graph, primaryGraph, graphPosition);
            chart.AddGraph(graph, graphDataType, graphData,graphPosition);
            return graph;
        }
        
        /// <summary>
        /// Primary graphs go straight onto the tab. Secondary graphs are re-inserted into the panel
        /// by rebuilding its control list, because the order of the collection decides the docking
        /// order.
        /// </summary>
        private void AddToControl(TabPage tabPage, Graph graph, bool primaryGraph, int graphPositionInChartArray) 
        {
            // The chart position counts the primary graph as 0, so one is subtracted to get an
            // index among the panel's graphs. For example, 1 becomes 0 and -1 becomes -2.
            graphPositionInChartArray--;
            if (primaryGraph)
                tabPage.Controls.Add(graph);
            else 
            {
                ArrayList controls = new ArrayList(tabPage.Controls[1].Controls);
                tabPage.Controls[1].Controls.Clear();

                // If the index is out of range, the new graph goes first and the old graphs follow
                // in their previous order. With an empty panel and position 1, the index 0 is
                // greater than count-1 = -1, so the graph is simply added.
                if(graphPositionInChartArray < 0 || graphPositionInChartArray > (controls.Count-1))
                {
                    tabPage.Controls[1].Controls.Add(graph);
                    for (int j = 0; j < controls.Count; j++)
                        tabPage.Controls[1].Controls.Add((Graph)controls[j]);
                }
                else
                {
                    // This walks count+1 slots and puts the new graph where count - j equals the
                    // index. For example, with 3 graphs and index 1 it lands at j = 2, and the old
                    // graphs fill slots 0, 1 and 3.
                    int j=0, k=0;
                    for(; j < (controls.Count + 1); j++)
                        if ((controls.Count - j) == graphPositionInChartArray) //0 is main graph eg if GraphPositionInChart = 1 then start at count-1 
                            tabPage.Controls[1].Controls.Add(graph);
                        else
                            tabPage.Controls[1].Controls.Add((Graph)controls[k++]);
                }
            }
        }
        
        /// <summary>
        /// New graph added from menu
        /// </summary>
        private Graph AddGraph(object graphData, string graphDataType)
        {
            // Always targets the selected tab, so a tab must be selected when an indicator is
            // added.
            TabPage tabPage = tabControl.SelectedTab;
            Chart chart = (Chart)tabPage.Tag;
            // Position -1 becomes -2 in AddToControl, so the graph goes first in the panel's
            // collection.
            return AddGraph(chart, chart.folder, tabPage, secondaryGraphSize, false, false, graphData, "", graphDataType, -1);
        }
        
        /// <summary>
        /// Invalidates two levels: each tab's direct children (the primary graph and the panel),
        /// and the children of those (the graphs inside the panel).
        /// </summary>
        public void InvalidateCharts() 
        {
            for (int i = 0; i < tabControl.TabCount; i++)
            {
                for (int j = 0; j < tabControl.TabPages[i].Controls.Count; j++)
                {
                    tabControl.TabPages[i].Controls[j].Invalidate();
                    for (int k = 0; k < tabControl.TabPages[i].Controls[j].Controls.Count; k++)
                        tabControl.TabPages[i].Controls[j].Controls[k].Invalidate();
                }
            }
        }

        /// <summary>
        /// Called by the timer with false, so only charts whose file changed are reloaded. It is
        /// called with true after a switch back to View All.
        /// </summary>
        public void RefreshCharts(bool forceRefresh) 
        {
            for(int i = 0; i < tabControl.TabCount; i++)
                RefreshChart(tabControl.TabPages[i], (Chart)tabControl.TabPages[i].Tag, forceRefresh);
        }

        /// <summary>
        /// This is the handler for each graph's RefreshAllGraphs event, and it refreshes only the
        /// selected tab.
        /// </summary>
        public void RefreshSelectedChart(bool forceRefresh) 
        {
            TabPage tabPage = tabControl.SelectedTab;
            Chart chart = (Chart)tabPage.Tag;

            RefreshChart(tabPage, chart, forceRefresh);
        }

        /// <summary>
        /// Reloads the folder when its timestamp has changed or when forced. Every graph in the
        /// Chart then regenerates from the same data.
        /// </summary>
        private void RefreshChart(TabPage tabPage, Chart chart, bool forceRefresh) 
        {
            string lastUpdate    = LastUpdate(chart.folder);
            bool newPriceData    = chart.lastUpdate != lastUpdate;

            if (newPriceData || forceRefresh) 
            {
                //recreate the standard graph
                StockDataBase graphData = null;
                string dataType;
                graphData = LoadGraph(out dataType, chart.folder);
                // An empty load returns before lastUpdate is stored, so the next tick tries again.
                if (graphData == null)
                    return;
                ((Graph)chart.graphs[0]).ReplaceSubGraph(graphData, 0);
                chart.stockData = graphData;
                //refresh all the graphs
                for (int i = 0; i < chart.NumGraphsInChart; i++)
                {
                    ((Graph)chart.graphs[i]).GenerateData(graphData);
                    ((Graph)chart.graphs[i]).RefreshGraph();
                    // A forced refresh with an unchanged file regenerates the graphs but does not
                    // mark them as having new live data.
                    if (newPriceData)
                        ((Graph)chart.graphs[i]).NewLiveData = true;
                }
                // Stored last, so a load that returned early leaves the old timestamp in place.
                chart.lastUpdate = lastUpdate; 
            }
        }
        
        /// <summary>
        /// Returns the last write time of the watched path as text, or "" if that path is not an
        /// existing file. RefreshChart compares only these strings.
        /// </summary>
        private string LastUpdate(Folder folder) 
        {
            string watchedPath = "";
            string lastUpdate;
            switch (VirtualFileSystem.CymeRelFolder.DataType(folder)) 
            {
                case CymeRelFolder.DAILY_DATA: 
                case CymeRelFolder.INTRADAY_DATA: 
                    watchedPath = CymeRelFolder.GetArchiveFilename(folder.FullPhysicalFolderName);
                    break;
                //Live data might not exist yet if no updates, so take file
                //path of directory (should still exist) to determine if any updates
                case CymeRelFolder.LIVE_DATA: 
                    watchedPath = folder.FullPhysicalFolderName;
                    break;
            }
            FileInfo file = new FileInfo(watchedPath);
            if (!file.Exists)
                return "";
            lastUpdate = file.LastWriteTime.ToString().Trim();
            return lastUpdate;
        }
        
        /// <summary>
        /// Loads the folder's archive into the data class that matches its type. It also returns a
        /// tab-title prefix through dataType, and returns null when no entries were loaded.
        /// </summary>
        private StockDataBase LoadGraph(out string dataType, Folder folder) 
        {
            StockDataBase graphData = null;
            dataType = "";

            switch (VirtualFileSystem.CymeRelFolder.DataType(folder)) 
            {
                case CymeRelFolder.DAILY_DATA: 
                    int daySpan = -1;
                    bool allData = false;
                    // The format settings come from the parent folder. When the all-data flag is
                    // set, -1 replaces the configured day span.
                    allData = StockData.FormatData.GetAllDataChecked(folder.folderParent.FolderFormat);
                    daySpan = StockData.FormatData.GetDaySpan(folder.folderParent.FolderFormat);
                    graphData = new DailyData();
                    if(allData)
                        daySpan = -1;
                    ((DailyData)graphData).LoadArchive(CymeRelFolder.GetArchiveFilename(folder.FullPhysicalFolderName), daySpan);
                    dataType = "Daily: ";
                    break;
                case CymeRelFolder.INTRADAY_DATA: 
                    graphData = new IntradayData();
                    ((IntradayData)graphData).LoadArchive(CymeRelFolder.GetArchiveFilename(folder.FullPhysicalFolderName));
                    dataType = "Intraday: ";
                    break;
                case CymeRelFolder.LIVE_DATA:
                    graphData = new LiveData();
                    ((LiveData)graphData).LoadArchive(folder.FullPhysicalFolderName);
                    dataType = "Live: ";
                    break;
            }
            if (graphData.NumEntries == 0)
                return null;
            return graphData;
        }
        #endregion

        #region Events

        #region toolBar
        /// <summary>
        /// Dispatches on each button's Tag string. Buttons without a tag, such as the separators,
        /// match no case.
        /// </summary>
        private void toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            TabPage tabPage = tabControl.SelectedTab;
            switch ((string)e.Button.Tag) 
            {
                case "zoomMode":
                    // ZoomMode is static on Graph, so the toggle affects every graph in every tab.
                    if(e.Button.Pushed)
                        Graph.ZoomMode = true;
                    else
                        Graph.ZoomMode = false;   
					break;
                case "lineGraph":
                    ChangeGraphType(Graph.LINE_GRAPH, ((Chart)tabPage.Tag).folder);
                    break;
                case "barGraph":
                    ChangeGraphType(Graph.BAR_GRAPH, ((Chart)tabPage.Tag).folder);
                    break;
                case "candlestickGraph":
                    ChangeGraphType(Graph.CANDLESTICK_GRAPH, ((Chart)tabPage.Tag).folder);
                    break;
				case "config":
                    Config dlg = new Config(chartMain.systemConfig);
                    DialogResult dr = dlg.ShowDialog();
                    // Only an OK result with UpdateChartsNow set applies the change. The cached
                    // sizes are updated first, then graph heights and then layout, so the panel is
                    // placed against the new primary height.
                    if (dr == System.Windows.Forms.DialogResult.OK && dlg.UpdateChartsNow) 
                    {
                        secondaryGraphSize.Height = Convert.ToInt32(chartMain.systemConfig.SecondaryGraphHeight);
                        primaryGraphSize.Height   = Convert.ToInt32(chartMain.systemConfig.PrimaryGraphHeight);
                        ModifyGraphHeights();
                        ChartsControlsLocation();
                        InvalidateCharts();
                    }
                    dlg.Dispose();
                    break;
            }
        }
        
        /// <summary>
        /// Graph 0 of each Chart gets the primary height and every other graph the secondary
        /// height. An exception on one graph is ignored so the rest are still resized.
        /// </summary>
        private void ModifyGraphHeights() 
        {
            for (int i = 0; i < tabControl.TabCount; i++) 
            {
                Chart chart = (Chart)tabControl.TabPages[i].Tag;
                for (int j = 0; j < chart.NumGraphsInChart; j++) 
                {
                    try 
                    {
                        if(j == 0)
                            ((Graph)chart.graphs[j]).Height = Convert.ToInt32(chartMain.systemConfig.PrimaryGraphHeight);
                        else
                            ((Graph)chart.graphs[j]).Height = Convert.ToInt32(chartMain.systemConfig.SecondaryGraphHeight);
                    }
                    catch{}
                }
            }
        }
        #endregion

        #region Method: ChangeGraphType
        /// <summary>
        /// Toolbar buttons 1 to 3 are line, bar and candlestick, because button 0 is a separator.
        /// An empty graphType leaves the pushed state and Graph.GraphType unchanged.
        /// </summary>
        private void ChangeGraphType(string graphType, Folder folder) 
        {
            switch (graphType) 
            {
                case Graph.LINE_GRAPH:
                    toolBar.Buttons[1].Pushed   = true;
                    toolBar.Buttons[2].Pushed   = false;
                    toolBar.Buttons[3].Pushed   = false;
                    toolBar.Buttons[2].Enabled = true;
                    toolBar.Buttons[3].Enabled = true;
                    break;
                case Graph.BAR_GRAPH:
                    toolBar.Buttons[1].Pushed   = false;
                    toolBar.Buttons[2].Pushed   = true;
                    toolBar.Buttons[3].Pushed   = false;
                    toolBar.Buttons[2].Enabled = true;
                    toolBar.Buttons[3].Enabled = true;
                    break;
                case Graph.CANDLESTICK_GRAPH:
                    toolBar.Buttons[1].Pushed   = false;
                    toolBar.Buttons[2].Pushed   = false;
                    toolBar.Buttons[3].Pushed   = true;
                    toolBar.Buttons[2].Enabled = true;
                    toolBar.Buttons[3].Enabled = true;
                    break;
            }
            if ((this.tabControl.TabCount == 0))
                return;
            TabPage tabPage = tabControl.SelectedTab;
            // If nothing is selected, the last tab is used.
            if (tabPage == null)
                tabPage = tabControl.TabPages[tabControl.TabCount - 1];
            string type = VirtualFileSystem.CymeRelFolder.DataType(folder);
            // Live folders are forced to the line graph, with the bar and candlestick buttons
            // disabled. Other data types re-enable them.
            if (type == CymeRelFolder.LIVE_DATA) 
            {
                toolBar.Buttons[1].Pushed = true;
                toolBar.Buttons[2].Pushed = false;
                toolBar.Buttons[2].Enabled = false;
                toolBar.Buttons[3].Pushed = false;
                toolBar.Buttons[3].Enabled = false;
                graphType = Graph.LINE_GRAPH;
            }
            else 
            {
                toolBar.Buttons[2].Enabled = true;
                toolBar.Buttons[3].Enabled = true;
            }

            // GraphType is static, so this changes the drawing style for all graphs. Only this
            // tab's primary graph is repainted here.
            if (graphType != "")
                Graph.GraphType = graphType;

            Chart chart = (Chart)tabPage.Tag;
            if (chart.NumGraphsInChart > 0) 
            {
                Graph graph = (Graph)chart.graphs[0];
                graph.Invalidate();
            }
        }
        #endregion

        #region tabControl_selectedIndexChanged
        /// <summary>
        /// Syncs the graph-type buttons to the data type of the newly selected tab's folder.
        /// </summary>
        private void tabControl_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            TabPage tabPage = tabControl.SelectedTab;
            if(tabPage == null)
                return;
            ChangeGraphType("", ((Chart)tabPage.Tag).folder);
        }
        #endregion

        #region Method: graph_RemoveTabPage
        /// <summary>
        /// The page selected after removal is read, and the buttons are synced to its folder.
        /// The window closes when its last tab is removed.
        /// </summary>
        private void graph_RemoveTabPage(TabPage tabPage) 
        {
            tabControl.Controls.Remove(tabPage);
            TabPage selectedPage = tabControl.SelectedTab;

            if(selectedPage != null) ChangeGraphType("", ((Chart)selectedPage.Tag).folder);
            if(tabControl.Controls.Count == 0)
                Close();
        }
        #endregion

        #region Method: graph_RemoveGraph
        /// <summary>
        /// Takes the graph out of the selected tab's panel and out of its Chart. The Volume menu
        /// item is re-enabled when graphs[1] is titled Volume.
        /// </summary>
        private void graph_RemoveGraph(Graph graph) 
        {
            TabPage tabPage = tabControl.SelectedTab;
            Chart chart = (Chart)tabPage.Tag;

            if(((string)((Graph)chart.graphs[1]).title[0] == "Volume") && (contextMenuIndicators.MenuItems[0].Text.ToLower().Trim() == "volume"))
                contextMenuIndicators.MenuItems[0].Enabled = true;
            
            tabPage.Controls[1].Controls.Remove(graph);
            chart.RemoveGraph(graph);            
            tabPage.Invalidate();
        }
        #endregion

        #region Method: graph_Zoom
        /// <summary>
        /// Switches the x-axis mode to the current width, then applies the same range to every
        /// graph in the Chart so they stay aligned.
        /// </summary>
        private void graph_Zoom(int xStart, int xStop) 
        {
            TabPage tabPage = tabControl.SelectedTab;
            Chart chart = (Chart)tabPage.Tag;
			
			// The menu handler is called directly for its effect of setting the mode and the
			// checkmarks. It does not use its arguments.
			menuItemCurrentXScale_Click(null,null);

            for (int i = 0; i < chart.NumGraphsInChart; i++) 
                ((Graph)chart.graphs[i]).Zoom(xStart, xStop);
        }
        #endregion

        #region Method:  graph_ShowPane1
        /// <summary>
        /// Broadcasts the x position from one graph to every graph in the selected Chart.
        /// </summary>
        private void graph_ShowPane1(float x) 
        {
            TabPage tabPage = tabControl.SelectedTab;
            Chart chart = (Chart)tabPage.Tag;
            for (int i = 0; i < chart.NumGraphsInChart; i++) 
                ((Graph)chart.graphs[i]).ShowPane1(x);
        }
        #endregion

        #region Method: Chart_Idle
        /// <summary>
        /// Runs one refresh at once, then restarts the timer so the next tick comes a full interval
        /// after this refresh.
        /// </summary>
        private void Chart_Idle(object o, EventArgs e) 
        {
            //We restart timer just in case a large amount of processing occurs.
            // We don't want charts processing one right after another.
            timerRefreshGraph.Stop();
            timerRefreshGraph_Tick(null,null);
            timerRefreshGraph.Start();
        }
        #endregion

        #region Method: timerRefreshGraph_Tick
        /// <summary>
        /// The timer is stopped while charts load, so a refresh that takes longer than the
        /// 20-second interval cannot trigger overlapping ticks.
        /// </summary>
        private void timerRefreshGraph_Tick(object sender, System.EventArgs e)
        {
            timerRefreshGraph.Stop();
            if(heartBeatMode)
            {
                // Alternates the two icons, so in heartbeat mode the icon changes once per tick.
                if(originalIcon)
                    this.Icon = heartBeatIcon;
                else
                    this.Icon = originalSystemIcon;
                originalIcon = !originalIcon;
            }
            RefreshCharts(false);
            timerRefreshGraph.Start();            
        }
        #endregion

        #region Method: ScrollToBottom
        /// <summary>
        /// Sends the scroll-to-bottom message to the rich text box's window handle so its last line
        /// is shown.
        /// </summary>
        private void ScrollToBottom() 
        {
            SendMessage(this.richTextBox.Handle, WM_VSCROLL, SB_BOTTOM, 0);
        }
        #endregion

		#region Indicators

		#region Methods
		/// <summary>
		/// Shared Click handler that picks an action by comparing the clicked item's text with each
		/// item's text, so the menu texts must stay distinct. The separator item has no handler.
		/// </summary>
		public void MenuItemClicked(object sender, System.EventArgs e)
		{
			string itemText = ((MenuItem)sender).Text;
			if(itemText == menuItemVolume.Text)
				Volume_Click();
			else if(itemText == menuItemMovingAverage.Text)
				menuItemMovingAverage_Click();
			else if(itemText == menuItemROC.Text)
				menuItemROC_Click();
			else if(itemText == menuItemRSI.Text)
				menuItemRSI_Click();
			else if(itemText == menuItemStochastics.Text)
				menuItemStochastics_Click();
			else if(itemText == menuItemComingSoon.Text)
				menuItemComingSoon_Click();
		}

        #region Method: menuItemMovingAverage_Click
        private void menuItemMovingAverage_Click() 
        {
            // Created to overlay on the primary graph. The other indicators ask for a graph of
            // their own.
            Indicators.MovingAverage indicator = new Indicators.MovingAverage("abc", "VIEW_ON_STOCK_GRAPH");
			AddIndicator(indicator,indicator.Name);
        }
        #endregion

		#region Method: menuItemROC_Click
		private void menuItemROC_Click() 
		{
			Indicators.ROC indicator = new Indicators.ROC("abc", "VIEW_ON_NEW_GRAPH");
			AddIndicator(indicator,indicator.Name);
		}
		#endregion

		#region Method: menuItemRSI_Click
		private void menuItemRSI_Click() 
		{
			Indicators.RSI indicator = new Indicators.RSI("abc", "VIEW_ON_NEW_GRAPH");
			AddIndicator(indicator,indicator.Name);
		}
		#endregion

		#region Method: menuItemStochastics_Click
		private void menuItemStochastics_Click()
		{
			Indicators.Stochastic indicator = new Indicators.Stochastic("stochastic", "VIEW_ON_NEW_GRAPH");
			AddIndicator(indicator,indicator.Name);
		}
		#endregion

		#region Method: AddIndicator
		/// <summary>
		/// Shows the indicator's dialog modally. On OK, its GraphViewMethod decides between adding
		/// a subgraph to the primary graph and adding a new secondary graph. GenerateData then runs
		/// over the stored stock data so the new indicator has values.
		/// </summary>
		private void AddIndicator(object indicator,string indicatorName)
		{
			// Every indicator passed in must be a Form, and on OK it must also be an
			// Indicators.IndicatorDlg.
			DialogResult indicatorResult = ((Form)indicator).ShowDialog();

            if (indicatorResult == DialogResult.OK) 
            {
                TabPage tabPage = tabControl.SelectedTab;
                Chart chart = (Chart)tabPage.Tag;

                Graph graph = null;
                if(((Indicators.IndicatorDlg)indicator).GraphViewMethod == "VIEW_ON_STOCK_GRAPH") 
                {
                    graph = (Graph)chart.graphs[0];
                    graph.AddSubGraph(indicator,indicatorName);
                    chart.GenerateData(chart.stockData);
                    graph.AddGraphViewButtons();
                }
                else 
                {
                    graph = AddGraph(indicator,indicatorName);
                    chart.GenerateData(chart.stockData);
                    graph.AddGraphViewButtons();
                }
                if(graph!=null)
                    graph.Invalidate();
            }
		}
		#endregion

        #region Method: Volume_Click
        /// <summary>
        /// Adds a volume graph at position 1 unless graphs[1] is already titled Volume. The count
        /// check comes first so a Chart with only the primary graph is not indexed past its end.
        /// </summary>
        private void Volume_Click() 
        {
            TabPage tabPage = tabControl.SelectedTab;
            Chart chart = (Chart)tabPage.Tag;

            if(chart.graphs.Count > 1 && ((string)((Graph)chart.graphs[1]).title[0] == "Volume"))
                MessageBox.Show("A volume graph already exist!","Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            else 
            {
                Graph graph = AddGraph(chart, chart.folder, tabPage, secondaryGraphSize, false, false, null, "", "VOLUME_DATA",1);
                chart.GenerateData(chart.stockData);
                if(graph!=null)
                    graph.Invalidate();
            }
        }
        #endregion

		#endregion

		#region Events
		#region Method: menuItemCurrentXScale_Click
		private void menuItemCurrentXScale_Click(object sender, System.EventArgs e) 
        {
			// This only sets the mode and the checkmarks. The narrower axis takes effect on the
			// next zoom or redraw.
			Charts.xAxisMode = Charts.CURRENT_WIDTH;
			this.contextMenuXAxisScale.MenuItems[0].Checked = true;
			this.contextMenuXAxisScale.MenuItems[1].Checked = false;
		}
		#endregion

		#region Method: menuItemViewAll_Click
		private void menuItemViewAll_Click(object sender, System.EventArgs e) 
        {
			// Switches back to showing all ticks and forces every chart to reload and regenerate,
			// so zoomed graphs return to their full range.
			Charts.xAxisMode = Charts.ALL_TICKS;
			this.contextMenuXAxisScale.MenuItems[0].Checked = false;
			this.contextMenuXAxisScale.MenuItems[1].Checked = true;
			RefreshCharts(true);
		}
		#endregion

		#region menuItemComingSoon_Click
		private void menuItemComingSoon_Click()
		{
			MessageBox.Show("More indicators will be added with each new release so remember to update your software on a regular basis!","Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
		#endregion
		#endregion

		#endregion

		#endregion
    }
}

/*
 * Main window of a desktop stock-data application. It loads a tree of root, portfolio-holder,
 * portfolio and symbol folders from a system file, shows it in a tree view and a folder view, and
 * sends menu and toolbar commands to whichever of the two holds the selection. The constructor
 * builds everything in a fixed order, and the two views never call each other: their events come
 * back to handlers here that call the other view. The shared selectedFolders list, the static
 * Folder.navigate history and rootFolder link most handlers. Three timers drive scheduled
 * portfolio updates, live symbol refreshes with a status-bar countdown, and one homepage contact.
 * Closing can hide the window to the tray while schedules are pending, and disposal saves the tree
 * and config.
 */
namespace CymeRel
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.IO;
	using System.Threading;
	using System.Windows.Forms;
	using Tools;
	using VirtualFileSystem;
	using Charting;
	using System.Resources;
	using StockDataFetch;
	using StockData;
	using DataIO;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Holds the whole application state. The views, timers and dialogs reach one another only
	/// through the handlers below.
	/// </summary>
	public class CymeRelForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Win32 SendMessage, used only by ScrollToBottom to move the rich text box's vertical
        /// scroll position.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern int SendMessage(IntPtr hWnd, uint msg, int wparam, int lparam);
        /// <summary>
        /// Standard Win32 values: the vertical-scroll message and, below, its scroll-to-bottom
        /// request code.
        /// </summary>
        private const int WM_VSCROLL = 0x115;
        private const int SB_BOTTOM = 7;

        /// <summary>
        /// Minute of the day (0 to 1439) in which ScheduleTimer last ran a full pass. A tick in
        /// that same minute returns at once, so the 20-second schedule timer runs at most one pass
        /// per minute. Starting at 0 means a first tick that falls in minute 0 counts as already
        /// handled.
        /// </summary>
        private int lastScheduleEvent = 0;
        /// <summary>
        /// Flips on every live tick in heartbeat mode, so the form icon alternates between
        /// heartBeatIcon and originalSystemIcon.
        /// </summary>
        private bool originalIcon = true;
        private Icon originalSystemIcon;
        private Icon heartBeatIcon;
        private Icon streamingIcon;
        private Icon emptyIcon;

        /// <summary>
        /// Static, so code outside the form can switch it. timerLive_Tick copies it into
        /// Charts.heartBeatMode on each tick and blinks the window icon while it is set.
        /// </summary>
        public static bool heartBeatMode = false;
        Charting.ChartMain chartMain = new Charting.ChartMain();
      
        /// <summary>
        /// This instance is passed to ViewTree and ViewFolder in CustomComponentsInit. The
        /// SelectedFolders setter clears it and then points the field at another list.
        /// </summary>
        ArrayList selectedFolders = new ArrayList();

        /// <summary>
        /// Built empty in LoadConfig, then filled from the system file or with default stocks.
        /// Every handler reads the tree from here.
        /// </summary>
        private Folder rootFolder;   
        /// <summary>
        /// Set by GetLiveFolder, and stays null when the root has no live-data child.
        /// LiveUpdateTimer checks for that.
        /// </summary>
        private Folder liveFolder;
        private SystemConfig systemConfig;
        /// <summary>
        /// Set only by the tray Exit item, so CymeRel_Closing skips the scheduled-portfolio prompt
        /// and the form really closes.
        /// </summary>
        private bool quitNow = false;

        /// <summary>
        /// Passed to the root Folder's constructor in LoadConfig.
        /// </summary>
        FolderEdit folderEdit = new FolderEdit();

        private ViewTree viewTree;
        private ViewFolder viewFolder;
        private ViewCommonElements viewCommonElements;

        private SystemStatus systemStatus;

        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.ToolBar toolBar;
        private System.Windows.Forms.StatusBar statusBar;
        private System.Windows.Forms.ToolBarButton toolBarButtonSep1;
        private System.Windows.Forms.StatusBarPanel statusBarPanel1;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.MenuItem menuItem8;
        private System.Windows.Forms.MenuItem menuItem9;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItem10;
        private System.Windows.Forms.ToolBarButton toolBarButtonBack;
        private System.Windows.Forms.ToolBarButton toolBarButtonForward;
        private System.Windows.Forms.ToolBarButton toolBarButtonNewPortfolio;
        private System.Windows.Forms.ToolBarButton toolBarButtonNewSymbol;
        private System.Windows.Forms.ToolBarButton toolBarButtonSep3;
        private System.Windows.Forms.ToolBarButton toolBarButtonSep4;
        private System.Windows.Forms.ToolBarButton toolBarButtonCut;
        private System.Windows.Forms.ToolBarButton toolBarButtonCopy;
        private System.Windows.Forms.ToolBarButton toolBarButtonPaste;
        private System.Windows.Forms.ToolBarButton toolBarButtonDelete;
        private System.Windows.Forms.ToolBarButton toolBarButtonRename;
        private System.Windows.Forms.ToolBarButton toolBarButtonSep5;
        private System.Windows.Forms.ToolBarButton toolBarButtonConfig;
        private System.Windows.Forms.ToolBarButton toolBarButtonSep6;
        private System.Windows.Forms.ToolBarButton toolBarButtonUpdateNow;
        private System.Windows.Forms.ToolBarButton toolBarButtonSchedule;
        private System.Windows.Forms.ToolBarButton toolBarButtonPlay;
        private System.Windows.Forms.ToolBarButton toolBarButtonFormat;
        private System.Windows.Forms.ToolBarButton toolBarButtonSep7;
        private System.Windows.Forms.ToolBarButton toolBarButtonProperties;
        private System.Windows.Forms.ToolBarButton toolBarButtonSep8;
        private System.Windows.Forms.ToolBarButton toolBarButtonHelp;
        private System.Windows.Forms.ImageList imageListButtons;
        private System.Windows.Forms.ToolBarButton toolBarButtonUp;
        private System.Windows.Forms.ToolBarButton toolBarButtonSep9;
        private System.Windows.Forms.ContextMenu contextMenuNotify;
        private System.Windows.Forms.MenuItem menuItemNotifyRestore;
        private System.Windows.Forms.MenuItem menuItemNotifyExit;
        private System.Windows.Forms.MenuItem mainMenuItemNew;
        private System.Windows.Forms.MenuItem mainMenuItemExit;
        private System.Windows.Forms.MenuItem mainMenuItemEdit;
        private System.Windows.Forms.MenuItem mainMenuItemCut;
        private System.Windows.Forms.MenuItem mainMenuItemFile;
        private System.Windows.Forms.MenuItem mainMenuItemCopy;
        private System.Windows.Forms.MenuItem mainMenuItemPaste;
        private System.Windows.Forms.MenuItem mainMenuItemDelete;
        private System.Windows.Forms.MenuItem mainMenuItemRename;
        private System.Windows.Forms.MenuItem mainMenuItemConfig;
        private System.Windows.Forms.MenuItem mainMenuItemData;
        private System.Windows.Forms.MenuItem mainMenuItemUpdate;
        private System.Windows.Forms.MenuItem mainMenuItemUpdateNow;
        private System.Windows.Forms.MenuItem mainMenuItemSchedule;
        private System.Windows.Forms.MenuItem mainMenuItemFormat;
        private System.Windows.Forms.MenuItem mainMenuItemView;
        private System.Windows.Forms.MenuItem mainMenuItemTable;
        private System.Windows.Forms.MenuItem mainMenuItemProperties;
        private System.Windows.Forms.MenuItem mainMenuItemHelp;
        private System.Windows.Forms.MenuItem mainMenuItemAbout;
        private System.Windows.Forms.GroupBox groupBoxLeft;
        private System.Windows.Forms.GroupBox groupBoxRight;
        private System.Windows.Forms.MenuItem mainMenuItemNewPortfolio;
        private System.Windows.Forms.MenuItem mainMenuItemNewSymbol;
        private System.Windows.Forms.ToolBarButton toolBarButtonTable;
        private System.Windows.Forms.ToolBarButton toolBarButtonStop;
        private System.Windows.Forms.MenuItem menuItemMainTools;
        private System.Windows.Forms.ToolBarButton toolBarButtonSymbolSearch;
        private System.Windows.Forms.MenuItem mainMenuItemToolsSymbolSearch;
        private System.Windows.Forms.Timer timerSchedule;
        private System.Windows.Forms.Timer timerLive;
        public System.Windows.Forms.RichTextBox richTextBox;
        private System.Windows.Forms.MenuItem mainMenuItemContents;
        private System.Windows.Forms.MenuItem mainMenuItemContactUs;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem mainMenuItemCheckForUpdates;
        private DataIO.WebBrowser webBrowser;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Timer timerGeneral;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem mainMenuItemChart;
        private System.Windows.Forms.ToolBarButton toolBarButtonChart;
        private System.Windows.Forms.StatusBarPanel statusBarPanel2;
        private System.Windows.Forms.ImageList imageListOther;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem mainMenuItemSelectAll;
        private System.Windows.Forms.MenuItem mainMenuItemInvertSelection;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Most recent live pass, returned by LiveUpdateTimer. timerLive_Tick starts a new pass
        /// only when this is null or Done, and shows the countdown only while it reports live
        /// stocks.
        /// </summary>
        private Update update = null;
        /// <summary>
        /// Whole-second time of the last live pass. -1 means no symbol was playing, and 0 is forced
        /// by LiveUpdateOptions. Both make currentTime minus lastTime larger than any refresh
        /// interval, so the next tick starts a pass as soon as the other conditions allow.
        /// </summary>
        private long lastTime = -1;
        /// <summary>
        /// DateTime ticks are 100 ns units, so dividing by TicksPerSecond (10,000,000) gives whole
        /// seconds. timerLive_Tick rewrites this value on every tick.
        /// </summary>
        private long currentTime = (DateTime.Now.Ticks / TimeSpan.TicksPerSecond);
        /// <summary>
        /// Start time in the same whole-second unit, handed to SystemStatus in the constructor.
        /// </summary>
        private long appStartTime = (DateTime.Now.Ticks / TimeSpan.TicksPerSecond);
      
        /// <summary>
        /// Cleared on the first Activated event, so the welcome check runs once even though
        /// Activated fires on every activation.
        /// </summary>
        bool firstLoad = true;      

        /// <summary>
        /// Queues system messages. Its MessageAvailable event, wired in CustomComponentsLayOut,
        /// updates the first status-bar panel.
        /// </summary>
        private Messaging messaging = new Messaging();

		/// <summary>
		/// The order matters. LoadConfig creates rootFolder and systemConfig, which
		/// CustomComponentsInit hands to the views. InitializeComponent adds those view controls to
		/// Controls, and CustomComponentsLayOut then wires their events. GetLiveFolder and the
		/// first view population need the loaded tree.
		/// </summary>
		public CymeRelForm()
		{
            // Progress display that this constructor moves through values 0 to 3 as startup steps
            // finish.
            Work work = new Work("Starting CymeRel...",3,330);
            work.StartThread(); 

            work.Ready=true;
            work.ProgressValue = 0;

            LoadConfig();

            work.ProgressValue = 1;
            // Each Sleep holds the UI thread for 300 ms, adding to startup time.
            Thread.Sleep(300);

            CustomComponentsInit();

            InitializeComponent();
            CustomComponentsLayOut();


            // Must run after LoadConfig, since it searches the loaded root's direct children.
            GetLiveFolder();

            // The history object has to exist before view_MainFormOptions, because that calls
            // NavigationOptions, which reads IsFirstEntry and IsLastEntry.
            Folder.navigate = new Navigate();

            view_MainFormOptions(rootFolder);           
            NavigationOptions(rootFolder);

            // LockEntries stays true while the tree is first expanded and the root listed, and is
            // released right after.
            Folder.navigate.LockEntries = true;
            Thread.Sleep(300);
                                    
            work.ProgressValue = 2;
            Thread.Sleep(300);

            this.view_ExpandTreeList(rootFolder);
            // Lists the root with a fresh header and records it as a navigation entry, so history
            // starts at the root.
            this.view_PopulateListView(rootFolder,false,true,true);
            Folder.navigate.LockEntries = false;

            // Created after the views. SaveConfig and the general timer call into it.
            this.systemStatus = new SystemStatus(this.systemConfig,this.messaging,appStartTime);

			// InitializeComponent gave the message box a height of 39; zero height collapses it at
			// the bottom of the window.
			richTextBox.Size = new System.Drawing.Size(800, 0);
			
			// Tray and status icons come from imageListOther slots 0, 1 and 2 (heartbeat,
			// streaming, empty), converted through GetHicon. timerLive_Tick swaps them in.
			heartBeatIcon = System.Drawing.Icon.FromHandle(((Bitmap)imageListOther.Images[0]).GetHicon());
			streamingIcon = System.Drawing.Icon.FromHandle(((Bitmap)imageListOther.Images[1]).GetHicon());
            emptyIcon = System.Drawing.Icon.FromHandle(((Bitmap)imageListOther.Images[2]).GetHicon());

            // Loads the icon that heartbeat blinking switches back to, taken from the
            // Charting.Charts resources rather than this form's.
            ResourceManager resources = new ResourceManager(typeof(Charting.Charts));
            originalSystemIcon = (System.Drawing.Icon)resources.GetObject("$this.Icon");

            // The three tick handlers read systemConfig, liveFolder, systemStatus and the icons,
            // all set above.
            timerSchedule.Start();
            timerLive.Start();
            timerGeneral.Start();

            work.ProgressValue = 3;

            // Gives the tree view a reference back to this form.
            this.viewTree.CymeRelForm_ = this;
		}

		/// <summary>
		/// Runs SaveConfig on every call, whatever the value of disposing, before any component is
		/// released.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
              this.SaveConfig();

			if( disposing )
			{
				if (components != null) 
				{
					notifyIcon.Dispose();
					components.Dispose();					
				}
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// A failed load of an empty or missing system file quietly gets default content. A failed
        /// load of a file with text warns first, then gets the same defaults. The config file sits
        /// next to the executable and names the system file.
        /// </summary>
        private void LoadConfig()
        {
            rootFolder = new Folder(folderEdit,@"CymeRel", @"", "CymeRel",Folder.TYPE_ROOT,"");
            systemConfig = new SystemConfig();

            string rootPath = Application.ExecutablePath;
            string path= Path.GetDirectoryName(rootPath);
            string content = "";
            byte checksum;
            int error = 0;
      
            systemConfig.Load(path + "/config.cfg");
            // Read only to tell an empty or missing file, which loads as "", apart from a corrupt
            // one.
            content = FileTextIO.LoadAsString(path + "/" + systemConfig.SystemFile);

            if (!rootFolder.Load(path + "/" + systemConfig.SystemFile))
            {
                // A system file that is there but does not load is corrupt.
                if(content != "")
                    error = -1;
                if(error == -1)
                    MessageBox.Show("Virtual File System is corrupt or unable to load. Loading default.","Warning",MessageBoxButtons.OK,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button1);
                
                // Fills rootFolder with default content when the saved tree could not be loaded.
                BasicStocks stocks = new BasicStocks(path,rootFolder);
                stocks.Create();
            }
        }

        /// <summary>
        /// Also subscribed to ViewCommon.SaveConfig, so the views can force a save. The checksum is
        /// taken from the file just written, so rootFolder.Save must come first. The config file is
        /// written last.
        /// </summary>
        private void SaveConfig()
        {
            byte checksum;

            string rootPath = Application.ExecutablePath;
            string path= Path.GetDirectoryName(rootPath);
         
            // HomepagePinged is cleared and PingHomepage is called with true on every save.
            this.systemStatus.HomepagePinged = false;
            this.systemStatus.PingHomepage(true);

            rootFolder.Save(path + "/" + this.systemConfig.SystemFile);

            // One byte computed over the saved file's text, stored through QLRegistry as the
            // system file's signature.
            checksum = Cryption.Checksum(FileTextIO.LoadAsString(path + "/" + systemConfig.SystemFile));
            QLRegistry.WriteSystemFileSignature(checksum);


            systemConfig.Save(path + "/config.cfg");
        }

        /// <summary>
        /// All three views share rootFolder, systemConfig, the selectedFolders instance and
        /// chartMain. Must run before InitializeComponent, which adds these controls to the form.
        /// </summary>
        private void CustomComponentsInit()
        {
            this.viewTree = new ViewTree(this.rootFolder,this.systemConfig,this.selectedFolders,this.chartMain);
            this.viewFolder = new ViewFolder(this.systemConfig,this.selectedFolders,this.chartMain);
            this.viewCommonElements = new ViewCommonElements();
            this.webBrowser = new DataIO.WebBrowser(90);
        }

        /// <summary>
        /// Static events on Update, ViewCommonElements and ViewCommon hold references to this
        /// form's handlers. Events from both views are routed back to form handlers that update the
        /// other view, for example a cut in the list marks icons in the tree.
        /// </summary>
        private void CustomComponentsLayOut()
        {
            // Live refreshes and list repopulation requested by Update reach the views through
            // these two handlers.
            global::CymeRel.Update.RefreshLiveItem += new CymeRel.Update.RefreshLiveItemHandler(this.viewFolder_RefreshLiveSymbol);
            global::CymeRel.Update.PopulateListViewExternal += new CymeRel.Update.PopulateListViewHandler(this.view_PopulateListView);

            ViewCommonElements.CommonLiveUpdateOptions += new CymeRel.ViewCommonElements.CommonLiveUpdateOptionsHandler(this.LiveUpdateOptions);
            ViewCommonElements.CommonPopulateListView += new CymeRel.ViewCommonElements.CommonPopulateListViewHandler(this.view_PopulateListView);
            ViewCommon.SaveConfig += new CymeRel.ViewCommon.SaveConfigHandler(this.SaveConfig);

            // viewTree
            this.viewTree.Dock = System.Windows.Forms.DockStyle.Left;
            // Docking to the left and to Fill decides the final bounds. The Location and Size
            // values only seed the layout.
            this.viewTree.Location = new System.Drawing.Point(0, 53);
            this.viewTree.Name = "viewTree";
            this.viewTree.Size = new System.Drawing.Size(150, 373);
            this.viewTree.TabIndex = 6;
            this.viewTree.TabStop = false;
            this.viewTree.PopulateListView += new CymeRel.ViewTree.PopulateListViewHandler(this.view_PopulateListView);
            this.viewTree.MainFormOptions += new CymeRel.ViewTree.MainFormOptionsHandler(this.view_MainFormOptions);
            this.viewTree.PopulateTreeListExternal += new CymeRel.ViewTree.PopulateTreeListHandler(this.view_PopulateTreeList);
            this.viewTree.ExpandTreeListExternal += new CymeRel.ViewTree.ExpandTreeListHandler(this.view_ExpandTreeList);
            this.viewTree.CutIcon += new CymeRel.ViewTree.CutIconHandler(this.viewTree_CutIcon);
            
            // viewFolder
            this.viewFolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewFolder.Location = new System.Drawing.Point(153, 75);
            this.viewFolder.Name = "viewFolder";
            this.viewFolder.Size = new System.Drawing.Size(495, 214);
            this.viewFolder.TabIndex = 8;
            this.viewFolder.ExpandTreeList += new CymeRel.ViewFolder.ExpandTreeListHandler(this.view_ExpandTreeList);
            this.viewFolder.RefreshEditNode += new CymeRel.ViewFolder.RefreshEditNodeHandler(this.viewFolder_RefreshEditNode);
            this.viewFolder.PopulateTreeList += new CymeRel.ViewFolder.PopulateTreeListHandler(this.view_PopulateTreeList);
            this.viewFolder.MainFormOptions += new CymeRel.ViewFolder.MainFormOptionsHandler(this.view_MainFormOptions);
            this.viewFolder.PopulateListViewExternal += new CymeRel.ViewFolder.PopulateListViewHandler(this.view_PopulateListView);
            this.viewFolder.EditOptions += new CymeRel.ViewFolder.EditOptionsHandler(this.EditOptions);
            this.viewFolder.SelectedTreeListItem += new CymeRel.ViewFolder.SelectedTreeListItemHandler(this.viewFolder_SelectedTreeListItem);
            this.viewFolder.LiveUpdateOptions += new CymeRel.ViewFolder.LiveUpdateOptionsHandler(this.LiveUpdateOptions);
            this.viewFolder.CutIcon += new CymeRel.ViewFolder.CutIconHandler(this.viewFolder_CutIcon);
            this.viewFolder.AppSelectedFolders += new CymeRel.ViewFolder.AppSelectedFoldersHandler(this.GetSelectedFolders);

            this.messaging.MessageAvailable += new CymeRel.Messaging.MessageAvailableHandler(this.message_MessageAvailable);

            // WebBrowser
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.webBrowser.Location = new System.Drawing.Point(0, 465);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new System.Drawing.Size(800, 130);
            this.webBrowser.TabIndex = 10;
        }


        #region Windows Form Designer generated code
        /// <summary>
        /// Toolbar buttons carry string Tag values that toolBar_ButtonClick switches on, so
        /// renaming a Tag needs a matching case there. The timers tick every 20000 ms (schedule),
        /// 500 ms (live) and 10000 ms (general) but start only in the constructor. Controls are
        /// added from Fill to edges, which sets the docking order.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ResourceManager resources = new ResourceManager(typeof(CymeRelForm));
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.mainMenuItemFile = new System.Windows.Forms.MenuItem();
            this.mainMenuItemNew = new System.Windows.Forms.MenuItem();
            this.mainMenuItemNewPortfolio = new System.Windows.Forms.MenuItem();
            this.mainMenuItemNewSymbol = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.mainMenuItemExit = new System.Windows.Forms.MenuItem();
            this.mainMenuItemEdit = new System.Windows.Forms.MenuItem();
            this.mainMenuItemCut = new System.Windows.Forms.MenuItem();
            this.mainMenuItemCopy = new System.Windows.Forms.MenuItem();
            this.mainMenuItemPaste = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.mainMenuItemDelete = new System.Windows.Forms.MenuItem();
            this.mainMenuItemRename = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.mainMenuItemConfig = new System.Windows.Forms.MenuItem();
            this.mainMenuItemData = new System.Windows.Forms.MenuItem();
            this.mainMenuItemUpdate = new System.Windows.Forms.MenuItem();
            this.mainMenuItemUpdateNow = new System.Windows.Forms.MenuItem();
            this.mainMenuItemSchedule = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.mainMenuItemFormat = new System.Windows.Forms.MenuItem();
            this.menuItemMainTools = new System.Windows.Forms.MenuItem();
            this.mainMenuItemToolsSymbolSearch = new System.Windows.Forms.MenuItem();
            this.mainMenuItemView = new System.Windows.Forms.MenuItem();
            this.mainMenuItemChart = new System.Windows.Forms.MenuItem();
            this.mainMenuItemTable = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.mainMenuItemProperties = new System.Windows.Forms.MenuItem();
            this.mainMenuItemHelp = new System.Windows.Forms.MenuItem();
            this.mainMenuItemContents = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.mainMenuItemCheckForUpdates = new System.Windows.Forms.MenuItem();
            this.mainMenuItemContactUs = new System.Windows.Forms.MenuItem();
            this.menuItem10 = new System.Windows.Forms.MenuItem();
            this.mainMenuItemAbout = new System.Windows.Forms.MenuItem();
            this.toolBar = new System.Windows.Forms.ToolBar();
            this.toolBarButtonSep1 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonBack = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonForward = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonUp = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonSep3 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonNewPortfolio = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonNewSymbol = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonSep4 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonCut = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonCopy = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonPaste = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonDelete = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonRename = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonSep5 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonConfig = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonSep6 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonUpdateNow = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonSchedule = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonStop = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonPlay = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonFormat = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonSep7 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonSymbolSearch = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonChart = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonTable = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonProperties = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonSep8 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonHelp = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonSep9 = new System.Windows.Forms.ToolBarButton();
            this.imageListButtons = new System.Windows.Forms.ImageList(this.components);
            this.statusBar = new System.Windows.Forms.StatusBar();
            this.statusBarPanel1 = new System.Windows.Forms.StatusBarPanel();
            this.statusBarPanel2 = new System.Windows.Forms.StatusBarPanel();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuNotify = new System.Windows.Forms.ContextMenu();
            this.menuItemNotifyRestore = new System.Windows.Forms.MenuItem();
            this.menuItemNotifyExit = new System.Windows.Forms.MenuItem();
            this.timerSchedule = new System.Windows.Forms.Timer(this.components);
            this.groupBoxLeft = new System.Windows.Forms.GroupBox();
            this.groupBoxRight = new System.Windows.Forms.GroupBox();
            this.timerLive = new System.Windows.Forms.Timer(this.components);
            this.richTextBox = new System.Windows.Forms.RichTextBox();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.timerGeneral = new System.Windows.Forms.Timer(this.components);
            this.imageListOther = new System.Windows.Forms.ImageList(this.components);
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.mainMenuItemSelectAll = new System.Windows.Forms.MenuItem();
            this.mainMenuItemInvertSelection = new System.Windows.Forms.MenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).BeginInit();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mainMenuItemFile,
            this.mainMenuItemEdit,
            this.mainMenuItemData,
            this.menuItemMainTools,
            this.mainMenuItemView,
            this.mainMenuItemHelp});
            // 
            // mainMenuItemFile
            // 
            this.mainMenuItemFile.Index = 0;
            this.mainMenuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mainMenuItemNew,
            this.menuItem5,
            this.mainMenuItemExit});
            this.mainMenuItemFile.Text = "File";
            // 
            // mainMenuItemNew
            // 
            this.mainMenuItemNew.Index = 0;
            this.mainMenuItemNew.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mainMenuItemNewPortfolio,
            this.mainMenuItemNewSymbol});
            this.mainMenuItemNew.Text = "New";
            // 
            // mainMenuItemNewPortfolio
            // 
            this.mainMenuItemNewPortfolio.Index = 0;
            this.mainMenuItemNewPortfolio.Text = "Portfolio";
            this.mainMenuItemNewPortfolio.Click += new System.EventHandler(this.mainMenuItemNewPortfolio_Click);
            // 
            // mainMenuItemNewSymbol
            // 
            this.mainMenuItemNewSymbol.Index = 1;
            this.mainMenuItemNewSymbol.Text = "Symbol";
            this.mainMenuItemNewSymbol.Click += new System.EventHandler(this.mainMenuItemNewSymbol_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 1;
            this.menuItem5.Text = "-";
            // 
            // mainMenuItemExit
            // 
            this.mainMenuItemExit.Index = 2;
            this.mainMenuItemExit.Text = "Exit";
            this.mainMenuItemExit.Click += new System.EventHandler(this.mainMenuItemExit_Click);
            // 
            // mainMenuItemEdit
            // 
            this.mainMenuItemEdit.Index = 1;
            this.mainMenuItemEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mainMenuItemCut,
            this.mainMenuItemCopy,
            this.mainMenuItemPaste,
            this.menuItem8,
            this.mainMenuItemDelete,
            this.mainMenuItemRename,
            this.menuItem1,
            this.mainMenuItemSelectAll,
            this.mainMenuItemInvertSelection,
            this.menuItem9,
            this.mainMenuItemConfig});
            this.mainMenuItemEdit.Text = "Edit";
            // 
            // mainMenuItemCut
            // 
            this.mainMenuItemCut.Index = 0;
            this.mainMenuItemCut.Text = "Cut";
            this.mainMenuItemCut.Click += new System.EventHandler(this.mainMenuItemCut_Click);
            // 
            // mainMenuItemCopy
            // 
            this.mainMenuItemCopy.Index = 1;
            this.mainMenuItemCopy.Text = "Copy";
            this.mainMenuItemCopy.Click += new System.EventHandler(this.mainMenuItemCopy_Click);
            // 
            // mainMenuItemPaste
            // 
            this.mainMenuItemPaste.Index = 2;
            this.mainMenuItemPaste.Text = "Paste";
            this.mainMenuItemPaste.Click += new System.EventHandler(this.mainMenuItemPaste_Click);
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 3;
            this.menuItem8.Text = "-";
            // 
            // mainMenuItemDelete
            // 
            this.mainMenuItemDelete.Index = 4;
            this.mainMenuItemDelete.Text = "Delete";
            this.mainMenuItemDelete.Click += new System.EventHandler(this.mainMenuItemDelete_Click);
            // 
            // mainMenuItemRename
            // 
            this.mainMenuItemRename.Index = 5;
            this.mainMenuItemRename.Text = "Rename";
            this.mainMenuItemRename.Click += new System.EventHandler(this.mainMenuItemRename_Click);
            // 
            // menuItem9
            // 
            this.menuItem9.Index = 9;
            this.menuItem9.Text = "-";
            // 
            // mainMenuItemConfig
            // 
            this.mainMenuItemConfig.Index = 10;
            this.mainMenuItemConfig.Text = "Config";
            this.mainMenuItemConfig.Click += new System.EventHandler(this.mainMenuItemConfig_Click);
            // 
            // mainMenuItemData
            // 
            this.mainMenuItemData.Index = 2;
            this.mainMenuItemData.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mainMenuItemUpdate,
            this.menuItem4,
            this.mainMenuItemFormat,
            new System.Windows.Forms.MenuItem("Import...", new System.EventHandler(this.mainMenuItemImport_Click)),
            new System.Windows.Forms.MenuItem("Synchronize...", new System.EventHandler(this.mainMenuItemSynchronize_Click))});
            this.mainMenuItemData.Text = "Data";
            // 
            // mainMenuItemUpdate
            // 
            this.mainMenuItemUpdate.Index = 0;
            this.mainMenuItemUpdate.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mainMenuItemUpdateNow,
            this.mainMenuItemSchedule});
            this.mainMenuItemUpdate.Text = "Update";
            // 
            // mainMenuItemUpdateNow
            // 
            this.mainMenuItemUpdateNow.Index = 0;
            this.mainMenuItemUpdateNow.Text = "Now";
            this.mainMenuItemUpdateNow.Click += new System.EventHandler(this.mainMenuItemUpdateNow_Click);
            // 
            // mainMenuItemSchedule
            // 
            this.mainMenuItemSchedule.Index = 1;
            this.mainMenuItemSchedule.Text = "Schedule";
            this.mainMenuItemSchedule.Click += new System.EventHandler(this.mainMenuItemSchedule_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 1;
            this.menuItem4.Text = "-";
            // 
            // mainMenuItemFormat
            // 
            this.mainMenuItemFormat.Index = 2;
            this.mainMenuItemFormat.Text = "Format";
            this.mainMenuItemFormat.Click += new System.EventHandler(this.mainMenuItemFormat_Click);
            // 
            // menuItemMainTools
            // 
            this.menuItemMainTools.Index = 3;
            this.menuItemMainTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mainMenuItemToolsSymbolSearch});
            this.menuItemMainTools.Text = "Tools";
            // 
            // mainMenuItemToolsSymbolSearch
            // 
            this.mainMenuItemToolsSymbolSearch.Index = 0;
            this.mainMenuItemToolsSymbolSearch.Text = "Symbol Search";
            this.mainMenuItemToolsSymbolSearch.Click += new System.EventHandler(this.mainMenuItemToolsSymbolSearch_Click);
            // 
            // mainMenuItemView
            // 
            this.mainMenuItemView.Index = 4;
            this.mainMenuItemView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mainMenuItemChart,
            this.mainMenuItemTable,
            this.menuItem3,
            this.mainMenuItemProperties});
            this.mainMenuItemView.Text = "View";
            // 
            // mainMenuItemChart
            // 
            this.mainMenuItemChart.Index = 0;
            this.mainMenuItemChart.Text = "Chart";
            this.mainMenuItemChart.Click += new System.EventHandler(this.mainMenuItemChart_Click);
            // 
            // mainMenuItemTable
            // 
            this.mainMenuItemTable.Index = 1;
            this.mainMenuItemTable.Text = "Table";
            this.mainMenuItemTable.Click += new System.EventHandler(this.mainMenuItemTable_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 2;
            this.menuItem3.Text = "-";
            // 
            // mainMenuItemProperties
            // 
            this.mainMenuItemProperties.Index = 3;
            this.mainMenuItemProperties.Text = "Properties";
            this.mainMenuItemProperties.Click += new System.EventHandler(this.mainMenuItemProperties_Click);
            // 
            // mainMenuItemHelp
            // 
            this.mainMenuItemHelp.Index = 5;
            this.mainMenuItemHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mainMenuItemContents,
            this.menuItem2,
            this.mainMenuItemCheckForUpdates,
            this.mainMenuItemContactUs,
            this.menuItem10,
            this.mainMenuItemAbout});
            this.mainMenuItemHelp.Text = "Help";
            // 
            // mainMenuItemContents
            // 
            this.mainMenuItemContents.Index = 0;
            this.mainMenuItemContents.Text = "Contents";
            this.mainMenuItemContents.Click += new System.EventHandler(this.mainMenuItemContent_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 1;
            this.menuItem2.Text = "-";
            // 
            // mainMenuItemCheckForUpdates
            // 
            this.mainMenuItemCheckForUpdates.Index = 2;
            this.mainMenuItemCheckForUpdates.Text = "Check for Updates";
            this.mainMenuItemCheckForUpdates.Click += new System.EventHandler(this.mainMenuItemCheckForUpdates_Click);
            // 
            // mainMenuItemContactUs
            // 
            this.mainMenuItemContactUs.Index = 3;
            this.mainMenuItemContactUs.Text = "Contact Us";
            this.mainMenuItemContactUs.Click += new System.EventHandler(this.mainMenuItemContactUs_Click);
            // 
            // menuItem10
            // 
            this.menuItem10.Index = 4;
            this.menuItem10.Text = "-";
            // 
            // mainMenuItemAbout
            // 
            this.mainMenuItemAbout.Index = 5;
            this.mainMenuItemAbout.Text = "About";
            this.mainMenuItemAbout.Click += new System.EventHandler(this.mainMenuItemAbout_Click);
            // 
            // toolBar
            // 
            this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.toolBar.AutoSize = false;
            this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.toolBarButtonSep1,
            this.toolBarButtonBack,
            this.toolBarButtonForward,
            this.toolBarButtonUp,
            this.toolBarButtonSep3,
            this.toolBarButtonNewPortfolio,
            this.toolBarButtonNewSymbol,
            this.toolBarButtonSep4,
            this.toolBarButtonCut,
            this.toolBarButtonCopy,
            this.toolBarButtonPaste,
            this.toolBarButtonDelete,
            this.toolBarButtonRename,
            this.toolBarButtonSep5,
            this.toolBarButtonConfig,
            this.toolBarButtonSep6,
            this.toolBarButtonUpdateNow,
            this.toolBarButtonSchedule,
            this.toolBarButtonStop,
            this.toolBarButtonPlay,
            this.toolBarButtonFormat,
            this.toolBarButtonSep7,
            this.toolBarButtonSymbolSearch,
            this.toolBarButtonChart,
            this.toolBarButtonTable,
            this.toolBarButtonProperties,
            this.toolBarButtonSep8,
            this.toolBarButtonHelp,
            this.toolBarButtonSep9});
            this.toolBar.ButtonSize = new System.Drawing.Size(23, 23);
            this.toolBar.DropDownArrows = true;
            this.toolBar.ImageList = this.imageListButtons;
            this.toolBar.Location = new System.Drawing.Point(0, 0);
            this.toolBar.Name = "toolBar";
            this.toolBar.ShowToolTips = true;
            this.toolBar.Size = new System.Drawing.Size(900, 25);
            this.toolBar.TabIndex = 0;
            this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
            // 
            // toolBarButtonSep1
            // 
            this.toolBarButtonSep1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonBack
            // 
            this.toolBarButtonBack.ImageIndex = 12;
            this.toolBarButtonBack.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
            this.toolBarButtonBack.Tag = "Back";
            this.toolBarButtonBack.ToolTipText = "Back";
            // 
            // toolBarButtonForward
            // 
            this.toolBarButtonForward.ImageIndex = 13;
            this.toolBarButtonForward.Tag = "Forward";
            this.toolBarButtonForward.ToolTipText = "Forward";
            // 
            // toolBarButtonUp
            // 
            this.toolBarButtonUp.ImageIndex = 11;
            this.toolBarButtonUp.Tag = "Up";
            this.toolBarButtonUp.ToolTipText = "Up";
            // 
            // toolBarButtonSep3
            // 
            this.toolBarButtonSep3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonNewPortfolio
            // 
            this.toolBarButtonNewPortfolio.ImageIndex = 0;
            this.toolBarButtonNewPortfolio.Tag = "NewPortfolio";
            this.toolBarButtonNewPortfolio.ToolTipText = "Create new portfolio";
            // 
            // toolBarButtonNewSymbol
            // 
            this.toolBarButtonNewSymbol.ImageIndex = 1;
            this.toolBarButtonNewSymbol.Tag = "NewSymbol";
            this.toolBarButtonNewSymbol.ToolTipText = "Create new symbol";
            // 
            // toolBarButtonSep4
            // 
            this.toolBarButtonSep4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonCut
            // 
            this.toolBarButtonCut.ImageIndex = 15;
            this.toolBarButtonCut.Tag = "Cut";
            this.toolBarButtonCut.ToolTipText = "Cut";
            // 
            // toolBarButtonCopy
            // 
            this.toolBarButtonCopy.ImageIndex = 18;
            this.toolBarButtonCopy.Tag = "Copy";
            this.toolBarButtonCopy.ToolTipText = "Copy";
            // 
            // toolBarButtonPaste
            // 
            this.toolBarButtonPaste.ImageIndex = 16;
            this.toolBarButtonPaste.Tag = "Paste";
            this.toolBarButtonPaste.ToolTipText = "Paste";
            // 
            // toolBarButtonDelete
            // 
            this.toolBarButtonDelete.ImageIndex = 3;
            this.toolBarButtonDelete.Tag = "Delete";
            this.toolBarButtonDelete.ToolTipText = "Delete";
            // 
            // toolBarButtonRename
            // 
            this.toolBarButtonRename.ImageIndex = 14;
            this.toolBarButtonRename.Tag = "Rename";
            this.toolBarButtonRename.ToolTipText = "Rename";
            // 
            // toolBarButtonSep5
            // 
            this.toolBarButtonSep5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonConfig
            // 
            this.toolBarButtonConfig.ImageIndex = 4;
            this.toolBarButtonConfig.Tag = "Config";
            this.toolBarButtonConfig.ToolTipText = "System Configuration";
            // 
            // toolBarButtonSep6
            // 
            this.toolBarButtonSep6.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonUpdateNow
            // 
            this.toolBarButtonUpdateNow.ImageIndex = 5;
            this.toolBarButtonUpdateNow.Tag = "UpdateNow";
            this.toolBarButtonUpdateNow.ToolTipText = "Update now";
            // 
            // toolBarButtonSchedule
            // 
            this.toolBarButtonSchedule.ImageIndex = 6;
            this.toolBarButtonSchedule.Tag = "Schedule";
            this.toolBarButtonSchedule.ToolTipText = "Schedule update";
            // 
            // toolBarButtonStop
            // 
            this.toolBarButtonStop.ImageIndex = 19;
            this.toolBarButtonStop.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.toolBarButtonStop.Tag = "Stop";
            this.toolBarButtonStop.ToolTipText = "Stop Live Update";
            // 
            // toolBarButtonPlay
            // 
            this.toolBarButtonPlay.ImageIndex = 17;
            this.toolBarButtonPlay.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
            this.toolBarButtonPlay.Tag = "Play";
            this.toolBarButtonPlay.ToolTipText = "Live update";
            // 
            // toolBarButtonFormat
            // 
            this.toolBarButtonFormat.ImageIndex = 7;
            this.toolBarButtonFormat.Tag = "Format";
            this.toolBarButtonFormat.ToolTipText = "Format data";
            // 
            // toolBarButtonSep7
            // 
            this.toolBarButtonSep7.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonSymbolSearch
            // 
            this.toolBarButtonSymbolSearch.ImageIndex = 20;
            this.toolBarButtonSymbolSearch.Tag = "SymbolSearch";
            this.toolBarButtonSymbolSearch.ToolTipText = "Symbol search ";
            // 
            // toolBarButtonChart
            // 
            this.toolBarButtonChart.ImageIndex = 21;
            this.toolBarButtonChart.Tag = "Chart";
            this.toolBarButtonChart.ToolTipText = "View data in chart";
            // 
            // toolBarButtonTable
            // 
            this.toolBarButtonTable.ImageIndex = 8;
            this.toolBarButtonTable.Tag = "Table";
            this.toolBarButtonTable.ToolTipText = "View data in table";
            // 
            // toolBarButtonProperties
            // 
            this.toolBarButtonProperties.ImageIndex = 9;
            this.toolBarButtonProperties.Tag = "Properties";
            this.toolBarButtonProperties.ToolTipText = "Properties";
            // 
            // toolBarButtonSep8
            // 
            this.toolBarButtonSep8.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonHelp
            // 
            this.toolBarButtonHelp.ImageIndex = 10;
            this.toolBarButtonHelp.Tag = "Help";
            this.toolBarButtonHelp.ToolTipText = "Help";
            // 
            // toolBarButtonSep9
            // 
            this.toolBarButtonSep9.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // imageListButtons
            // 
            this.imageListButtons.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListButtons.ImageStream")));
            this.imageListButtons.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // statusBar
            // 
            this.statusBar.Location = new System.Drawing.Point(0, 528);
            this.statusBar.Name = "statusBar";
            this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.statusBarPanel1,
            this.statusBarPanel2});
            this.statusBar.ShowPanels = true;
            this.statusBar.Size = new System.Drawing.Size(900, 22);
            this.statusBar.TabIndex = 3;
            this.statusBar.Text = "Ready";
            this.statusBar.PanelClick += new System.Windows.Forms.StatusBarPanelClickEventHandler(this.statusBar_PanelClick);
            // 
            // statusBarPanel1
            // 
            this.statusBarPanel1.Icon = ((System.Drawing.Icon)(resources.GetObject("statusBarPanel1.Icon")));
            this.statusBarPanel1.Text = "No system messages";
            this.statusBarPanel1.ToolTipText = "Click here for system messages";
            this.statusBarPanel1.Width = 700;
            // 
            // statusBarPanel2
            // 
            this.statusBarPanel2.Icon = ((System.Drawing.Icon)(resources.GetObject("statusBarPanel2.Icon")));
            this.statusBarPanel2.MinWidth = 200;
            this.statusBarPanel2.Width = 200;
            // 
            // notifyIcon
            // 
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
            this.notifyIcon.Text = "CymeRel - Updates Scheduled";
            this.notifyIcon.Visible = true;
            this.notifyIcon.DoubleClick += new System.EventHandler(this.notifyIcon_DoubleClick);
            this.notifyIcon.ContextMenu = this.contextMenuNotify;
            // 
            // contextMenuNotify
            // 
            this.contextMenuNotify.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemNotifyRestore,
            this.menuItemNotifyExit});
            // 
            // menuItemNotifyRestore
            // 
            this.menuItemNotifyRestore.Index = 0;
            this.menuItemNotifyRestore.Text = "Restore";
            this.menuItemNotifyRestore.Click += new System.EventHandler(this.menuItemNotifyRestore_Click);
            // 
            // menuItemNotifyExit
            // 
            this.menuItemNotifyExit.Index = 1;
            this.menuItemNotifyExit.Text = "Exit";
            this.menuItemNotifyExit.Click += new System.EventHandler(this.menuItemNotifyExit_Click);
            // 
            // timerSchedule
            // 
            this.timerSchedule.Interval = 20000;
            this.timerSchedule.Tick += new System.EventHandler(this.timerSchedule_Tick);
            // 
            // groupBoxLeft
            // 
            this.groupBoxLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.groupBoxLeft.Location = new System.Drawing.Point(0, 53);
            this.groupBoxLeft.Name = "groupBoxLeft";
            this.groupBoxLeft.Size = new System.Drawing.Size(76, 373);
            this.groupBoxLeft.TabIndex = 6;
            this.groupBoxLeft.TabStop = false;
            this.groupBoxLeft.Text = "groupBoxLeft";
            // 
            // groupBoxRight
            // 
            this.groupBoxRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxRight.Location = new System.Drawing.Point(79, 53);
            this.groupBoxRight.Name = "groupBoxRight";
            this.groupBoxRight.Size = new System.Drawing.Size(663, 373);
            this.groupBoxRight.TabIndex = 8;
            this.groupBoxRight.TabStop = false;
            this.groupBoxRight.Text = "Right";
            // 
            // timerLive
            // 
            this.timerLive.Interval = 500;
            this.timerLive.Tick += new System.EventHandler(this.timerLive_Tick);
            // 
            // richTextBox
            // 
            this.richTextBox.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.richTextBox.Location = new System.Drawing.Point(0, 489);
            this.richTextBox.Name = "richTextBox";
            this.richTextBox.Size = new System.Drawing.Size(900, 39);
            this.richTextBox.TabIndex = 9;
            this.richTextBox.Text = "";
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(0, 25);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 464);
            this.splitter1.TabIndex = 11;
            this.splitter1.TabStop = false;
            // 
            // timerGeneral
            // 
            this.timerGeneral.Interval = 10000;
            this.timerGeneral.Tick += new System.EventHandler(this.timerGeneral_Tick);
            // 
            // imageListOther
            // 
            this.imageListOther.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListOther.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListOther.ImageStream")));
            this.imageListOther.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 6;
            this.menuItem1.Text = "-";
            // 
            // mainMenuItemSelectAll
            // 
            this.mainMenuItemSelectAll.Index = 7;
            this.mainMenuItemSelectAll.Text = "Select All";
            this.mainMenuItemSelectAll.Click += new System.EventHandler(this.mainMenuItemSelectAll_Click);
            // 
            // mainMenuItemInvertSelection
            // 
            this.mainMenuItemInvertSelection.Index = 8;
            this.mainMenuItemInvertSelection.Text = "Invert  Selection";
            this.mainMenuItemInvertSelection.Click += new System.EventHandler(this.mainMenuItemInvertSelection_Click);
            // 
            // CymeRelForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(900, 550);
            this.Controls.Add(this.viewFolder);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.viewTree);
            this.Controls.Add(this.webBrowser);
            this.Controls.Add(this.richTextBox);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.toolBar);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu;
            this.Name = "CymeRelForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "CymeRel";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.CymeRel_Closing);
            this.SizeChanged += new System.EventHandler(this.CymeRel_SizeChanged);
            this.Activated += new System.EventHandler(this.CymeRelForm_Activated);
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// WinForms needs a single-threaded apartment for its controls, the clipboard and dialogs.
        /// </summary>
        [STAThread]
        static void Main() 
        {
          CymeRelForm cymeRelForm = null;

            // Both checks run before any window is built. A process whose name is not CymeRel
            // exits without a message.
            if(!ValidInstance())
                return;

            // Builds the form and starts the message loop only when this is the only process with
            // the name.
            if(SingleInstance())
            { 
                cymeRelForm = new CymeRelForm();
                Application.Run(cymeRelForm);
            }
        }


        /// <summary>
        /// Counts processes named CymeRel, this one included. ValidInstance has already made sure
        /// the current name matches, so the count is at least 1. With a second copy running it is
        /// 2, so this shows the error and returns false.
        /// </summary>
        private static bool SingleInstance()
        {
            Process[] pArray = Process.GetProcessesByName("CymeRel");

            if(pArray.Length !=1)
            {   
                MessageBox.Show("CymeRel is already running!","Error",MessageBoxButtons.OK,MessageBoxIcon.Error,MessageBoxDefaultButton.Button1);
                
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requires the running process to be named CymeRel. SingleInstance looks processes up
        /// by that name, so its count only holds under this name.
        /// </summary>
        static private bool ValidInstance()
        {
            Process process = Process.GetCurrentProcess();

            if(process.ProcessName !="CymeRel")
                return false;

            return true;
        }


        /// <summary>
        /// The getter never returns an empty list. When nothing is selected it adds the tree's
        /// selected folder, which is root if no node is selected. Callers can therefore index [0],
        /// and reading the property changes the list.
        /// </summary>
        public ArrayList SelectedFolders
        {	
            get
            {
                if(this.selectedFolders.Count==0)
                {
                  Folder folder = this.TreeViewSelectedFolder;
                  selectedFolders.Clear();
                  selectedFolders.Add(folder);
                }

                return selectedFolders;
            }

            set
            {
                // Clears the old list before swapping the reference, which also empties it for
                // anything else still holding that instance.
                this.selectedFolders.Clear();
                selectedFolders =value;
            }
        }
       
      /// <summary>
      /// Method form of SelectedFolders, subscribed to viewFolder.AppSelectedFolders so the list
      /// view can ask for the current selection.
      /// </summary>
      public ArrayList GetSelectedFolders()
      {      
        return this.SelectedFolders; 
      }

      /// <summary>
      /// A tree node's FullPath is the key in Folder's hash table, so the node maps straight to its
      /// Folder. With no node selected this returns rootFolder.
      /// </summary>
      public Folder TreeViewSelectedFolder
      {	
        get
        {
          Folder folder;
          TreeNode node = this.viewFolder_SelectedTreeListItem();

          if(node==null)
            folder = this.rootFolder;
          else
            folder = (Folder)Folder.GetHash(node.FullPath);

          return folder;
        }
      }
     
      /// <summary>
      /// Decides whether a command goes to the tree or the list. It returns true when the list view
      /// has no selection list, when nothing is selected in the tree, or when a single selection is
      /// the tree's own folder. For example, tree on CymeRel/A and one list item CymeRel/A/X
      /// selected: the names differ, so it returns false and commands go to viewFolder.
      /// </summary>
      public bool IsTreeViewSelectedFolder
      {	
        get
        {
            if(this.viewFolder.SelectedFolders==null)
                return true;
                
            // More than one selected item can only come from the list view, so it returns false.
            if(this.SelectedFolders.Count>1)
                return false;
             
          Folder folder;
          TreeNode node = this.viewFolder_SelectedTreeListItem();

          if(node==null)
            return true;
        
          folder = (Folder)Folder.GetHash(node.FullPath);

          // Compared by full virtual name, not by reference.
          if(((Folder)this.SelectedFolders[0]).FullVirtualFolderName == folder.FullVirtualFolderName)
            return true;
          else
            return false;
        }
      }

        

      /// <summary>
      /// Shows the welcome message only on a new installation, and only on the first activation.
      /// </summary>
      private void CymeRelForm_Activated(object sender, System.EventArgs e)
      {
        if(!firstLoad)
            return;
            
        if(QLRegistry.NewInstallation)    
            this.messaging.DisplayMessageNow("Thank you for choosing CymeRel!\nTo learn more about this application please read the tutorial in the Help section."); 
            
        firstLoad = false;
      }
      
      
      /// <summary>
      /// Pings the homepage, then asks for "STATUS". Both responses are discarded.
      /// </summary>
      private void ContactHomepage()
      {
        string response = this.systemStatus.PingHomepage(false);
        response = this.systemStatus.CheckSystemStatus("STATUS");
      }

      private void navigate_DisplayNewAddress(VirtualFileSystem.Folder folder)
      {
      }

      /// <summary>
      /// A cut made in the list view marks the same folders in the tree.
      /// </summary>
      private void viewFolder_CutIcon(ArrayList SelectedFolders)
      {
        this.viewTree.CutViewTreeIcon(SelectedFolders);
      }

      /// <summary>
      /// A cut made in the tree marks the same folders in the list view.
      /// </summary>
      private void viewTree_CutIcon(ArrayList SelectedFolders)
      {
        this.viewFolder.CutViewFolderIcon(SelectedFolders);
      }

      /// <summary>
      /// Reached from the static Update.RefreshLiveItem event when a live symbol's data changes.
      /// </summary>
      private void viewFolder_RefreshLiveSymbol(Folder folder)
      {
        this.viewFolder.RefreshLiveSymbol(folder);
      }

      private TreeNode viewFolder_SelectedTreeListItem()
      {
        TreeNode item = null;

        item = this.viewTree.SelectedTreeNode;
        return item;
      }

      /// <summary>
      /// Shared by several view and Update events. A null folder means the tree's current
      /// selection. Symbol folders return without touching the list. Only when navigationEntry is
      /// true does the shown folder become the history's current entry.
      /// </summary>
      private void view_PopulateListView(Folder folder,bool keepTopItem,bool forceNewHeader,bool navigationEntry)
      {   

        if(folder==null)
          folder = this.TreeViewSelectedFolder;
          
        
        if(folder.FolderType==Folder.TYPE_SYMBOL)
            return;
          
        this.viewFolder.PopulateListView(folder,keepTopItem,forceNewHeader);
        
        if(navigationEntry)
            Folder.navigate.Entry  = folder;
            
            
        this.navigate_DisplayNewAddress(folder);    
      }


      /// <summary>
      /// Expands the tree down to the folder, used after navigation and by list-view requests.
      /// </summary>
      private void view_ExpandTreeList(Folder folder)
      {
        this.viewTree.ExpandTreeNode(folder);
        this.navigate_DisplayNewAddress(folder);
      }

      /// <summary>
      /// Forwards a rename made in the list view to the matching tree node, found by the folder's
      /// full virtual name.
      /// </summary>
      private void viewFolder_RefreshEditNode(Folder folder, string newLabel)
      {
        TreeNode node = this.viewTree.GetHash(folder.FullVirtualFolderName);
        this.viewTree.AfterLabelEdit(folder,node,newLabel);
        this.navigate_DisplayNewAddress(folder);
      }

      /// <summary>
      /// Rebuilds the tree from the folder and records it in history only when navigationEntry is
      /// true.
      /// </summary>
      private void view_PopulateTreeList(Folder folder,bool navigationEntry)
      {
        
        this.viewTree.PopulateTreeList(folder);
        if(navigationEntry)
            Folder.navigate.Entry  = folder;
        this.navigate_DisplayNewAddress(folder);
      }

      /// <summary>
      /// Each line sets a toolbar button and its menu item together through chained assignment.
      /// Everything except Config and Help is first disabled, then re-enabled by folder type. A
      /// null folder leaves only Config and Help enabled and skips the live, navigation and edit
      /// updates; NavigationClick relies on that.
      /// </summary>
      private void view_MainFormOptions(VirtualFileSystem.Folder folder)
      {
        this.toolBarButtonConfig.Enabled=this.mainMenuItemConfig.Enabled = true;

        this.toolBarButtonHelp.Enabled = true;

        this.toolBarButtonNewPortfolio.Enabled=this.mainMenuItemNewPortfolio.Enabled = false;
        this.toolBarButtonNewSymbol.Enabled=this.mainMenuItemNewSymbol.Enabled=false;
        this.toolBarButtonRename.Enabled=this.mainMenuItemRename.Enabled=false;
        this.toolBarButtonDelete.Enabled=this.mainMenuItemDelete.Enabled=false;
        this.toolBarButtonPaste.Enabled=this.mainMenuItemPaste.Enabled=false;
        this.toolBarButtonCopy.Enabled=this.mainMenuItemCopy.Enabled=false;
        this.toolBarButtonCut.Enabled=this.mainMenuItemCut.Enabled=false;
        this.toolBarButtonUpdateNow.Enabled=this.mainMenuItemUpdateNow.Enabled=false;
        this.toolBarButtonSchedule.Enabled=this.mainMenuItemSchedule.Enabled=false;
        this.toolBarButtonFormat.Enabled=this.mainMenuItemFormat.Enabled=false;
        this.toolBarButtonTable.Enabled=this.mainMenuItemTable.Enabled=false; 
        this.toolBarButtonChart.Enabled=this.mainMenuItemChart.Enabled=false;
        this.toolBarButtonProperties.Enabled=this.mainMenuItemProperties.Enabled=false;
        this.mainMenuItemSelectAll.Enabled=this.mainMenuItemInvertSelection.Enabled=false;
        
        if(folder!=null)
        {
          switch(folder.FolderType)
          {
          case Folder.TYPE_SYMBOL:
            
            // Symbols in the recycle bin can still be deleted, shown in a table or chart and
            // inspected, but not updated, scheduled or renamed.
            if(CymeRelFolder.DataType(folder) != "Recycle Bin")
            {
                this.toolBarButtonNewSymbol.Enabled=this.mainMenuItemNewSymbol.Enabled=true;
                this.toolBarButtonUpdateNow.Enabled=this.mainMenuItemUpdateNow.Enabled=true;
                this.toolBarButtonSchedule.Enabled=this.mainMenuItemSchedule.Enabled=true;
                this.toolBarButtonRename.Enabled=this.mainMenuItemRename.Enabled=true;
            }
            
            this.mainMenuItemSelectAll.Enabled=this.mainMenuItemInvertSelection.Enabled=true;
                
            this.toolBarButtonDelete.Enabled=this.mainMenuItemDelete.Enabled=true;   
            this.toolBarButtonTable.Enabled=this.mainMenuItemTable.Enabled=true;  
            this.toolBarButtonChart.Enabled=this.mainMenuItemChart.Enabled=true;  
            this.toolBarButtonProperties.Enabled=this.mainMenuItemProperties.Enabled=true;   
            
            break;

          case Folder.TYPE_PORTFOLIO:
          
            if(CymeRelFolder.DataType(folder) != "Recycle Bin")
            {  
                this.toolBarButtonSchedule.Enabled=this.mainMenuItemSchedule.Enabled=true;
                this.toolBarButtonRename.Enabled=this.mainMenuItemRename.Enabled=true;  
                this.toolBarButtonNewSymbol.Enabled=this.mainMenuItemNewSymbol.Enabled=true;
                this.toolBarButtonFormat.Enabled=this.mainMenuItemFormat.Enabled=true;
                this.toolBarButtonUpdateNow.Enabled=this.mainMenuItemUpdateNow.Enabled=true;
                this.toolBarButtonSchedule.Enabled=this.mainMenuItemSchedule.Enabled=true; 
                this.toolBarButtonChart.Enabled=this.mainMenuItemChart.Enabled=true;     
            }
           
            // Live-data portfolios are refreshed by the live timer, so Schedule and Format, just
            // enabled above, are turned off again.
            if(CymeRelFolder.DataType(folder) == CymeRelFolder.LIVE_DATA)
            {  
                this.toolBarButtonSchedule.Enabled=this.mainMenuItemSchedule.Enabled=false;
                this.toolBarButtonFormat.Enabled=this.mainMenuItemFormat.Enabled=false;
            }
            
  
            this.mainMenuItemSelectAll.Enabled=this.mainMenuItemInvertSelection.Enabled=true;
            this.toolBarButtonDelete.Enabled=this.mainMenuItemDelete.Enabled=true; 
            this.toolBarButtonProperties.Enabled=this.mainMenuItemProperties.Enabled=true;    
            
            
            break;

          // A holder only allows new portfolios and update-now. Delete, properties and select-all
          // stay disabled.
          case Folder.TYPE_PORTFOLIO_HOLDER:
 
           
            if(CymeRelFolder.DataType(folder) != "Recycle Bin")
            {
                this.toolBarButtonNewPortfolio.Enabled=this.mainMenuItemNewPortfolio.Enabled=true;
                this.toolBarButtonUpdateNow.Enabled=this.mainMenuItemUpdateNow.Enabled=true;
            } 
  
            break;

          }
        }
        
        if(folder!=null)
        {
            this.LiveUpdateOptions(false);
            this.NavigationOptions(folder);
            // A folder with an empty type gets EditOptions(null), which also disables the Delete
            // just enabled in the switch.
            if(folder.FolderType!="")
                this.EditOptions(folder);
            else
                this.EditOptions(null);   
        }

      }

      /// <summary>
      /// Null disables copy, cut, delete and rename but leaves Paste as it was. Recycle-bin folders
      /// lose paste, copy, cut and rename, but Delete is left alone. Otherwise Paste is set in four
      /// places, including the list view's two context menus, from whether the folder is a valid
      /// paste destination.
      /// </summary>
      private void EditOptions(Folder folder)
      {
        if(folder==null)
        {
          this.toolBarButtonCopy.Enabled=this.mainMenuItemCopy.Enabled=false;
          this.toolBarButtonCut.Enabled=this.mainMenuItemCut.Enabled=false;
          this.toolBarButtonDelete.Enabled=this.mainMenuItemDelete.Enabled=false;
          this.toolBarButtonRename.Enabled=this.mainMenuItemRename.Enabled=false;
        }
        else
        {

            if(CymeRelFolder.DataType(folder) == "Recycle Bin")
            {
                this.toolBarButtonPaste.Enabled=this.mainMenuItemPaste.Enabled=false;
                this.toolBarButtonCopy.Enabled=this.mainMenuItemCopy.Enabled=false;
                this.toolBarButtonCut.Enabled=this.mainMenuItemCut.Enabled=false;
                this.toolBarButtonRename.Enabled=this.mainMenuItemRename.Enabled=false;
            }
            else
            {
          // A TYPE_ROOT folder matches no case, so its Copy and Cut keep the values
          // view_MainFormOptions gave them.
          switch(folder.FolderType)
          {
            case Folder.TYPE_PORTFOLIO:
            case Folder.TYPE_SYMBOL:

              this.toolBarButtonCopy.Enabled=this.mainMenuItemCopy.Enabled=true;
              this.toolBarButtonCut.Enabled=this.mainMenuItemCut.Enabled=true;
              break;
            
            case Folder.TYPE_PORTFOLIO_HOLDER:
              this.toolBarButtonCopy.Enabled=this.mainMenuItemCopy.Enabled=false;
              this.toolBarButtonCut.Enabled=this.mainMenuItemCut.Enabled=false;
              break;
          }
          
            this.toolBarButtonPaste.Enabled=this.mainMenuItemPaste.Enabled=viewFolder.menuItemOffPortfolioPaste.Enabled=viewFolder.menuItemOffSymbolPaste.Enabled=VirtualFileSystem.Folder.folderEdit.ValidDestination(folder);
         
          }
        }
      }

      /// <summary>
      /// Sets the Play and Stop buttons from the live-data state of the current selection. Symbols
      /// get toggle buttons whose Pushed state shows streaming on or off. Portfolios and holders
      /// get plain push buttons, with both enabled when the selection is mixed. refreshCheckboxes
      /// is true when called after a start or stop.
      /// </summary>
      private void LiveUpdateOptions(bool refreshCheckboxes)
      {
        // The live folder is looked up by its full virtual name through the hash table, not taken
        // from the liveFolder field.
        Folder liveFolder = Folder.GetHash(CymeRelFolder.LIVE_FULL_VIRTUAL_FOLDER_NAME);
        
       
       bool allChecked = ViewCommonElements.AllLiveSubFoldersSameState(liveFolder,false);
        
        if(refreshCheckboxes)
            this.viewFolder.RefreshCheckboxes();
        
        // lastTime = 0 makes the elapsed-time check in timerLive_Tick pass at once, so a change to
        // every live symbol leads to a refresh on the next eligible tick.
        if(allChecked)
            lastTime=0;
        
        // Both buttons start disabled, and only a live-data selection enables them again below.
        this.toolBarButtonPlay.Enabled=false;
        this.toolBarButtonStop.Enabled=false;
        
        // The SelectedFolders getter guarantees element [0], so the type of the first selected
        // folder decides the case.
        if(CymeRelFolder.DataType((Folder)SelectedFolders[0])==CymeRelFolder.LIVE_DATA)
        {
          if(((Folder)SelectedFolders[0]).FolderType==Folder.TYPE_SYMBOL)
          {
            bool allSelectedChecked = ViewCommonElements.AllSelectedLiveSubFoldersSameState(SelectedFolders,false);
            bool allSelectedUnchecked = ViewCommonElements.AllSelectedLiveSubFoldersSameState(SelectedFolders,true);
            
            this.toolBarButtonPlay.Style = ToolBarButtonStyle.ToggleButton;
            this.toolBarButtonStop.Style = ToolBarButtonStyle.ToggleButton;
            this.toolBarButtonPlay.ToolTipText = "Start streaming live data";
            this.toolBarButtonStop.ToolTipText = "Stop streaming live data";
                    
            // Example: three selected symbols for which allSelectedChecked is true. Play is
            // enabled and unpushed, Stop is disabled and pushed.
            if(allSelectedChecked)
            {
              this.toolBarButtonPlay.Enabled = true;
              this.toolBarButtonPlay.Pushed  = false;      
              this.toolBarButtonStop.Enabled = false;
              this.toolBarButtonStop.Pushed  = true;      
            }
            else if(allSelectedUnchecked)
            {
              this.toolBarButtonPlay.Enabled = false;
              this.toolBarButtonPlay.Pushed = true;
              this.toolBarButtonStop.Enabled = true;
              this.toolBarButtonStop.Pushed  = false;      
  
            }
            else
            {
              this.toolBarButtonPlay.Enabled = true;
              this.toolBarButtonPlay.Pushed  = false;
              this.toolBarButtonStop.Enabled = true;
              this.toolBarButtonStop.Pushed = false;    
            }
           
          }
          
          
          if(((Folder)SelectedFolders[0]).FolderType==Folder.TYPE_PORTFOLIO)
          { 
              bool allSelectedChecked = ViewCommonElements.AllSelectedLiveSubFoldersSameState(SelectedFolders,false);
              bool allSelectedUnchecked = ViewCommonElements.AllSelectedLiveSubFoldersSameState(SelectedFolders,true);
            
              this.toolBarButtonPlay.Pushed = false;
              this.toolBarButtonStop.Pushed = false;
              
              this.toolBarButtonPlay.Style = ToolBarButtonStyle.PushButton;
              this.toolBarButtonStop.Style = ToolBarButtonStyle.PushButton;
              this.toolBarButtonPlay.ToolTipText = "Start streaming live data";
              this.toolBarButtonStop.ToolTipText = "Stop streaming live data";
              this.toolBarButtonStop.Enabled = true;
              this.toolBarButtonPlay.Enabled = true;
              
              // Only a uniform selection disables one of the two buttons. A mixed selection keeps
              // both enabled.
              if(allSelectedUnchecked)
              {
                this.toolBarButtonStop.Enabled = true;
                this.toolBarButtonPlay.Enabled = false;
              }
              else if(allSelectedChecked)
              {
                this.toolBarButtonStop.Enabled = false;
                this.toolBarButtonPlay.Enabled = true;
              }
          }
          
          if(((Folder)SelectedFolders[0]).FolderType==Folder.TYPE_PORTFOLIO_HOLDER)
          { 
              bool allSelectedChecked = ViewCommonElements.AllSelectedLiveSubFoldersSameState(SelectedFolders,false);
              bool allSelectedUnchecked = ViewCommonElements.AllSelectedLiveSubFoldersSameState(SelectedFolders,true);
            
              this.toolBarButtonPlay.Pushed = false;
              this.toolBarButtonStop.Pushed = false;
              
              this.toolBarButtonPlay.Style = ToolBarButtonStyle.PushButton;
              this.toolBarButtonStop.Style = ToolBarButtonStyle.PushButton;
              this.toolBarButtonPlay.ToolTipText = "Start streaming live data";
              this.toolBarButtonStop.ToolTipText = "Stop streaming live data";
              this.toolBarButtonStop.Enabled = true;
              this.toolBarButtonPlay.Enabled = true;
              
              if(allSelectedUnchecked)
              {
                this.toolBarButtonStop.Enabled = true;
                this.toolBarButtonPlay.Enabled = false;
              }
              else if(allSelectedChecked)
              {
                this.toolBarButtonStop.Enabled = false;
                this.toolBarButtonPlay.Enabled = true;
              }
          }
        }
        else if (this.toolBarButtonPlay.Enabled || this.toolBarButtonStop.Enabled)
        {
            this.toolBarButtonPlay.Enabled = false;
            this.toolBarButtonStop.Enabled = false;
            this.toolBarButtonPlay.ToolTipText = "Start streaming live data";
            this.toolBarButtonStop.ToolTipText = "Stop streaming live data";
        }
        
      }

      /// <summary>
      /// Forward is disabled at the newest history entry, Back at the oldest, and Up at the root.
      /// </summary>
      private void NavigationOptions(Folder folder)
      {
        if(Folder.navigate.IsLastEntry)
          this.toolBarButtonForward.Enabled =false;
        else
          this.toolBarButtonForward.Enabled =true;

        if(Folder.navigate.IsFirstEntry)
          this.toolBarButtonBack.Enabled =false;
        else
          this.toolBarButtonBack.Enabled =true;

        if(CymeRelFolder.IsRoot(folder))
          this.toolBarButtonUp.Enabled =false;
        else
          this.toolBarButtonUp.Enabled =true;
      }
		
     

      /// <summary>
      /// Looks only at the root's direct children and keeps the first match. liveFolder stays null
      /// when none matches.
      /// </summary>
      private void GetLiveFolder()
      {
        //non recursive search for "Live Data" folder
        for(int i =0 ; i <rootFolder.subFolders.Count; i++)
        {  
          if(((Folder)rootFolder.subFolders[i]).VirtualFolderName == CymeRelFolder.LIVE_VIRTUAL_FOLDER_NAME)
          {
            this.liveFolder = (Folder)rootFolder.subFolders[i];
            break;
          }
        }  
      }

      /// <summary>
      /// Runs scheduled portfolio updates on the UI thread with both timers paused. timenow is
      /// fixed at the start; each pass re-reads the clock. A checked schedule fires when its minute
      /// lies between timenow and the current minute, is due today and has not run. A pass that
      /// fires anything forces another pass, so schedules whose minute arrives during a long update
      /// still run.
      /// </summary>
      private void ScheduleTimer()
      {
             
        ArrayList originalPortfolios = null;
        ArrayList folders = Scheduler.GetPortfolios(this.rootFolder,ref originalPortfolios);
        
        bool[] iDone = new bool[folders.Count];
        bool allDone = false;     
        string schedule;
        string timeDay = DateTime.Now.Date.ToLongDateString();
        int eventTime;
        int currentTime;
                      
        // Minute of the day, the unit compared against schedule times below and stored in
        // lastScheduleEvent.
        int timenow = (int)DateTime.Now.TimeOfDay.TotalMinutes;
        
        Update update = new Update(systemConfig);

        if(timenow==lastScheduleEvent)
            return;
       

        // Pausing both timers keeps their ticks from stacking up while the synchronous updates
        // below run.
        this.timerSchedule.Enabled=this.timerLive.Enabled=false;
            
        
        for(int i=0;i<folders.Count; i++)
        {
          schedule = ((Folder)folders[i]).FolderSchedule;
          
          // Unchecked schedules start marked done, so they can never fire or keep the loop going.
          if(Scheduler.GetScheduleChecked(schedule))
            iDone[i] = false;
          else
            iDone[i] = true;
        }
       
        do 
        {
          allDone = true;    
           
          currentTime = (int)DateTime.Now.TimeOfDay.TotalMinutes;    
                    
          for(int i=0;i<folders.Count; i++)
          {
            schedule = ((Folder)folders[i]).FolderSchedule;
            
            if(Scheduler.GetScheduleChecked(schedule))
            {
              eventTime = Convert.ToInt32(Scheduler.GetScheduleTime(schedule));
              timeDay = Scheduler.GetScheduleDate(schedule);
             
              // Example: a pass starting at 570 (9:30) runs A at 570, and the update takes three
              // minutes. The next pass reads 573, so B at 572 qualifies (570 ≤ 572 ≤ 573) and
              // runs. A third pass fires nothing and the loop ends.
              if(eventTime>=timenow && eventTime<=currentTime && Scheduler.ScheduledForToday(schedule) && (iDone[i] == false))
              {
                // A form hidden to the tray by CymeRel_Closing is shown again while a scheduled
                // update runs.
                this.Show();
                this.WindowState = FormWindowState.Normal;

                update.UpdateActive((Folder)folders[i],true,true);            
                iDone[i] = true;
                allDone = false;
              }    
            }
          }
        } while(!allDone);
       
       folders.Clear();
       originalPortfolios.Clear();

       this.timerSchedule.Enabled=this.timerLive.Enabled=true;
       // Records the start minute, so further ticks in that minute return early.
       lastScheduleEvent = timenow;
      }

      /// <summary>
      /// Collects the grandchildren of the live folder (live folder, then portfolio, then symbol)
      /// whose LiveSettings have Play set. It hands them to ViewCommon.UpdateNow and keeps the
      /// resulting Update in this.update for timerLive_Tick.
      /// </summary>
      private Update LiveUpdateTimer()
      {
        ArrayList folders = new ArrayList();
        
        // Only the live timer is paused: toggling the schedule timer on every live tick would
        // restart its interval, so it would never tick while markets are open.
        this.timerLive.Enabled=false;
     
        // The timer is turned back on before this early return, so live updating is not left
        // stopped.
        if(this.liveFolder==null)
        {
            this.timerLive.Enabled=true;
            return null;
        }
        
       
        for(int i=0;i<liveFolder.subFolders.Count; i++)
        {  
          // Portfolios without a sub-folder list are skipped.
          if(((Folder)liveFolder.subFolders[i]).subFolders!=null)
          {
          for(int j=0;j<((Folder)liveFolder.subFolders[i]).subFolders.Count;j++)
          {
            Folder folder = (Folder)((Folder)liveFolder.subFolders[i]).subFolders[j];            
            LiveSettings liveSettings = new LiveSettings(folder);
            
            if(liveSettings.Play)
            {
              folders.Add(folder);
            }
          }
          }
        }
          
        
        // -1 when nothing is playing, so the next tick past the interval check tries again;
        // otherwise the current second starts the countdown.
        if(folders.Count==0)
          this.lastTime=-1;
        else
          this.lastTime = (DateTime.Now.Ticks / TimeSpan.TicksPerSecond);
          
        
        ViewCommon update = new ViewCommon();
        // UpdateNow runs even with an empty list.
        this.update = update.UpdateNow(systemConfig,folders,false);
        
        this.timerLive.Enabled=true;
        return this.update;
      }

      private void timerSchedule_Tick(object sender, System.EventArgs e)
      {
        this.ScheduleTimer();  
      }

	/// <summary>
	/// Scrolls the message box to its last line with the Win32 message declared at the top of the
	/// class.
	/// </summary>
	public void ScrollToBottom()
	{
		SendMessage(richTextBox.Handle, WM_VSCROLL, SB_BOTTOM, 0);
	}

      /// <summary>
      /// Runs every 500 ms. Markets count as always open when LiveTradingHoursUpdate is "false"
      /// (any case); otherwise GlobalTime decides. Heartbeat mode flips the window icon on each
      /// tick, a full blink every second.
      /// </summary>
      private void timerLive_Tick(object sender, System.EventArgs e)
      {

        bool marketsOpen = systemConfig.LiveTradingHoursUpdate.ToLower() =="false"? true:GlobalTime.MarketsOpen(1);
        
        this.currentTime = (DateTime.Now.Ticks / TimeSpan.TicksPerSecond);
        
        if(heartBeatMode)
        {
          Charts.heartBeatMode=true;
          if(this.originalIcon)
            this.Icon = this.heartBeatIcon;
          else 
            this.Icon = this.originalSystemIcon;
         
          this.originalIcon=!this.originalIcon;
        }
        else
          Charts.heartBeatMode=false;

        // LiveRefreshRate is in minutes. Example: rate 2 gives 120 s. With lastTime 1000 and
        // currentTime 1120, 120 ≥ 120, so a new pass starts if the previous Update is done and
        // markets are open.
        if(currentTime-this.lastTime>=Convert.ToInt32(systemConfig.LiveRefreshRate)*60)
          if(update==null || update.Done)
            if(marketsOpen)
                update=LiveUpdateTimer();
        
        if(update!=null && update.NumLiveStocks > 0 && marketsOpen!=false)
        {
          // Example: rate 2, lastTime 1000, currentTime 1050 gives 120 - 50 = 70 seconds left. Odd
          // and even values alternate the streaming and empty icons, which makes it blink. A
          // negative count, possible while an update runs past the interval, gives -1 or 0 from %
          // in C#, so it shows the empty icon.
          long countDown = Convert.ToInt32(systemConfig.LiveRefreshRate) * 60 - (currentTime - this.lastTime);  

          if(countDown%2==1)
            this.statusBar.Panels[1].Icon = streamingIcon;
          else
            this.statusBar.Panels[1].Icon = emptyIcon;

          this.statusBar.Panels[1].Text = "Next live update in: " + countDown.ToString() + " seconds";
        }
        else if(!marketsOpen)
        {
            this.statusBar.Panels[1].Text = "Markets closed";
            this.statusBar.Panels[1].Icon = null;
        }
        else
        {
          this.statusBar.Panels[1].Text = "";
          this.statusBar.Panels[1].Icon = null;
        }
      }
      
      /// <summary>
      /// Waits until the static Update.UpdateCompleted is set. It then contacts the homepage once,
      /// and the timer is stopped during the call and started again after.
      /// </summary>
      private void timerGeneral_Tick(object sender, System.EventArgs e)
      {
        if(!global::CymeRel.Update.UpdateCompleted)
            return;
            
        this.timerGeneral.Stop();
        if(!this.systemStatus.HomepagePinged)            
            this.ContactHomepage();
        this.timerGeneral.Start();
      }

      private void CymeRel_SizeChanged(object sender, System.EventArgs e)
      {
      }

      /// <summary>
      /// Brings back a form hidden to the tray by CymeRel_Closing.
      /// </summary>
      private void menuItemNotifyRestore_Click(object sender, System.EventArgs e)
      {
        this.Show();
        this.WindowState = FormWindowState.Normal;
      }

      /// <summary>
      /// quitNow makes CymeRel_Closing return at once, so the tray Exit closes even with schedules
      /// pending.
      /// </summary>
      private void menuItemNotifyExit_Click(object sender, System.EventArgs e)
      {
        this.quitNow = true;
        this.Close();
      }

      private void notifyIcon_DoubleClick(object sender, System.EventArgs e)
      {
        this.menuItemNotifyRestore_Click(sender,e);
      }

      /// <summary>
      /// Counts portfolios with checked, unexpired schedules. With none, or with No, the form
      /// closes. Cancel keeps it open. Yes hides it to the tray and cancels the close, so
      /// timerSchedule keeps running. Example: two pending schedules give "You have 2 portfolios
      /// scheduled for updating."
      /// </summary>
      private void CymeRel_Closing(object sender, System.ComponentModel.CancelEventArgs e)
      {
        if(this.quitNow)
            return;

        int numScheduled = 0;
        ArrayList originalPortfolios = null;
        ArrayList folders = Scheduler.GetPortfolios(this.rootFolder,ref originalPortfolios);   

        if(folders==null)
            return;
            
        for(int i=0;i<folders.Count;i++)
        {  
            string schedule = ((Folder)folders[i]).FolderSchedule;
          
            if(Scheduler.GetScheduleChecked(schedule) && !Scheduler.ScheduleHasExpired(schedule) )
                numScheduled++;
        }
        if(numScheduled > 0)
        {
            DialogResult result = MessageBox.Show("You have " + numScheduled.ToString() + " portfolios scheduled for updating.\n To you want to minimize the application to your system tray?",
                            "Information",MessageBoxButtons.YesNoCancel,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
                            
            if(result == DialogResult.No)
                return;  
                          
            if(result == DialogResult.Cancel)
                e.Cancel = true;

            else
            {
                this.Hide();
                e.Cancel = true;
            }
        }
      }

      /// <summary>
      /// Like most menu handlers below, it sends the command to the tree's or the list's own
      /// handler, chosen by IsTreeViewSelectedFolder, with null sender and arguments.
      /// </summary>
      private void mainMenuItemNewPortfolio_Click(object sender, System.EventArgs e)
      {
          if(selectedFolders!=null)
          {
            Folder folder = (Folder)selectedFolders[0];

            if(this.IsTreeViewSelectedFolder) 
                this.viewTree.menuItemPortfolioHolderNewPortfolio_Click(null,null);
            else
                this.viewFolder.menuItemPortfolioHolderNewPortfolio_Click(null,null);     
          }

      }

      private void mainMenuItemNewSymbol_Click(object sender, System.EventArgs e)
      {    
          if(selectedFolders!=null)
          {
            Folder folder = (Folder)selectedFolders[0];

            if(this.IsTreeViewSelectedFolder) 
              this.viewTree.menuItemPortfolioNewSymbol_Click(null,null);
            else
              this.viewFolder.menuItemPortfolioNewSymbol_Click(null,null);     
          }
      }

      private void mainMenuItemImport_Click(object sender, System.EventArgs e)
      {
          if(this.selectedFolders!=null)
          {
            Folder folder = (Folder)selectedFolders[0];

            if(this.IsTreeViewSelectedFolder) 
              this.viewTree.menuItemImport_Click(null,null);
            else
              this.viewFolder.menuItemImport_Click(null,null);     
          }
      }

      /// <summary>
      /// Reading the SelectedFolders property fills an empty selection from the tree before the
      /// field is indexed.
      /// </summary>
      private void mainMenuItemDelete_Click(object sender, System.EventArgs e)
      {   
          if((SelectedFolders!=null))
          {
            Folder folder = (Folder)selectedFolders[0];

            if(this.IsTreeViewSelectedFolder) 
              this.viewTree.menuItemDelete_Click(null,null);
            else
              this.viewFolder.menuItemDelete_Click(null,null);    
          }
      }

      /// <summary>
      /// The dialog gets systemConfig by ref, so it can replace the instance held here.
      /// </summary>
      private void mainMenuItemConfig_Click(object sender, System.EventArgs e)
      {
        if(this.systemConfig == null)
            MessageBox.Show("Configuration not avialable","Error",MessageBoxButtons.OK,MessageBoxIcon.Error,MessageBoxDefaultButton.Button1);
            
        Config dlg = new Config(ref this.systemConfig);
        dlg.ShowDialog(this);
      }

      private void mainMenuItemUpdateNow_Click(object sender, System.EventArgs e)
      {
          if(selectedFolders!=null)
          {
            Folder folder = (Folder)selectedFolders[0];

            if(this.IsTreeViewSelectedFolder) 
                this.viewTree.menuItemUpdateNow_Click(null,null);
            else
                this.viewFolder.menuItemUpdateNow_Click(null,null);     
          }
      }

      /// <summary>
      /// Schedules always apply to the tree's selected folder (root when none), not to a list
      /// selection.
      /// </summary>
      private void mainMenuItemSchedule_Click(object sender, System.EventArgs e)
      {
      
          if(this.TreeViewSelectedFolder!=null)
            ViewCommon.EditSchedulerDlg(this.TreeViewSelectedFolder);
      }

      /// <summary>
      /// Format applies to the first selected folder only.
      /// </summary>
      private void mainMenuItemFormat_Click(object sender, System.EventArgs e)
      {
        if(this.selectedFolders!=null)
          {
            Folder folder = (Folder)selectedFolders[0];
                 
            if(folder!=null)
                ViewCommon.EditFormatDlg(folder);
          }
      }

      private void mainMenuItemPartition_Click(object sender, System.EventArgs e)
      {
        MessageBox.Show("Process not yet implemented.","Info",MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
      }

      private void mainMenuItemStockSplit_Click(object sender, System.EventArgs e)
      {
        MessageBox.Show("Process not yet implemented.","Info",MessageBoxButtons.OK,MessageBoxIcon.Information,MessageBoxDefaultButton.Button1);
      }

      /// <summary>
      /// Synchronize always goes to the tree view's handler.
      /// </summary>
      private void mainMenuItemSynchronize_Click(object sender, System.EventArgs e)
      {
        if(this.selectedFolders!=null)
          {
            Folder folder = (Folder)selectedFolders[0];
            this.viewTree.menuItemPortfolioSynchronize_Click(null,null);     
          }
      }
      
      /// <summary>
      /// Charts the whole selection. Through the property, an empty selection becomes the tree's
      /// folder.
      /// </summary>
      private void mainMenuItemChart_Click(object sender, System.EventArgs e)
      {
       this.chartMain.DisplayChartDlg(this.SelectedFolders,this.systemConfig);
      }
      
      /// <summary>
      /// Table view is always opened through the list view.
      /// </summary>
      private void mainMenuItemTable_Click(object sender, System.EventArgs e)
      {
        this.viewFolder.menuItemViewTable_Click(null,null);
      }

      private void mainMenuItemProperties_Click(object sender, System.EventArgs e)
      {
          if(selectedFolders!=null)
          {
            Folder folder = (Folder)selectedFolders[0];

            if(this.IsTreeViewSelectedFolder) 
              this.viewTree.menuItemProperties_Click(null,null);
            else
              this.viewFolder.menuItemProperties_Click(null,null);    
          }
      }

      /// <summary>
      /// Goes through CymeRel_Closing, so pending schedules can turn Exit into hiding to the tray.
      /// </summary>
      private void mainMenuItemExit_Click(object sender, System.EventArgs e)
      {
        this.Close();
      }

      private void mainMenuItemCut_Click(object sender, System.EventArgs e)
      {
        if(SelectedFolders!=null)
          {
            Folder folder = (Folder)selectedFolders[0];

            if(this.IsTreeViewSelectedFolder) 
              this.viewTree.menuItemCut_Click(null,null);
            else
              this.viewFolder.menuItemCut_Click(null,null);
          }

      }

      /// <summary>
      /// Copy always goes to the tree view's handler.
      /// </summary>
      private void mainMenuItemCopy_Click(object sender, System.EventArgs e)
      {
           if(selectedFolders!=null)
          {
            Folder folder = (Folder)selectedFolders[0];
            this.viewTree.menuItemCopy_Click(null,null);
          }
      }

      private void mainMenuItemPaste_Click(object sender, System.EventArgs e)
      {
        if(this.SelectedFolders==null)
            return;
            
        // Pastes into the selection whatever has focus: under Mono the tree and the list lose it
        // to a dialog, the main menu or the toolbar.
        viewFolder.Paste(this.selectedFolders);
      }

      /// <summary>
      /// Reads the property, so an empty selection is filled from the tree first.
      /// </summary>
      private void mainMenuItemRename_Click(object sender, System.EventArgs e)
      {
        if(SelectedFolders!=null)
          {
            Folder folder = (Folder)SelectedFolders[0];

            if(this.IsTreeViewSelectedFolder) 
              this.viewTree.menuItemRename_Click(null,null);
            else
              this.viewFolder.menuItemRename_Click(null,null);   
          }
      }
 
      private void mainMenuItemSelectAll_Click(object sender, System.EventArgs e)
      {
        this.viewFolder.SelectAll();
      }

      private void mainMenuItemInvertSelection_Click(object sender, System.EventArgs e)
      {
        this.viewFolder.InvertSelection();
      }


      /// <summary>
      /// Opens the help file by a relative name through the shell. Any exception shows "Help file
      /// not found".
      /// </summary>
      private void mainMenuItemContent_Click(object sender, System.EventArgs e)
      {
        try
        {
          Process currentProcess = Process.Start("CymeRel.chm");
        }
        catch(Exception)
        {
            MessageBox.Show("Help file not found.","Error",MessageBoxButtons.OK,MessageBoxIcon.Error,MessageBoxDefaultButton.Button1);
        }
      }

      private void mainMenuItemAbout_Click(object sender, System.EventArgs e)
      {
        About about = new About();
        about.ShowDialog();
      }

      /// <summary>
      /// Asks the status service for "UPDATES"; the response is discarded.
      /// </summary>
      private void mainMenuItemCheckForUpdates_Click(object sender, System.EventArgs e)
      {
        string response = this.systemStatus.CheckSystemStatus("UPDATES");
      }

      /// <summary>
      /// Opens the contact page with the shell's default handler. A Win32Exception with one
      /// specific error code shows its message, and other Win32Exceptions are ignored. Any other
      /// exception shows its message.
      /// </summary>
      private void mainMenuItemContactUs_Click(object sender, System.EventArgs e)
      {
        string url = "http://www.vendor.example/index.php?contactus.php";

        try
        {
          Process p = Process.Start(url);
        }
        catch(System.ComponentModel.Win32Exception win32Exception)
        {
          if(win32Exception.ErrorCode == -2147467259)
            MessageBox.Show(win32Exception.Message);
        }
        catch(System.Exception otherException)
        {
          MessageBox.Show(otherException.Message);
        }
      }

      /// <summary>
      /// Shows queued messages and resets the panel text. message_MessageAvailable sets it again
      /// when a new one arrives.
      /// </summary>
      private void statusBar_PanelClick(object sender, System.Windows.Forms.StatusBarPanelClickEventArgs e)
      {
        if(systemStatus ==null)
            return;
            
        this.messaging.DisplayWaitingMessage();
        this.statusBarPanel1.Text = "No new messages";
      }

      private void message_MessageAvailable()
      {
        this.statusBarPanel1.Text = "New message available";
      }

    /// <summary>
    /// 1 starts streaming and -1 stops it, as passed from the toolbar. The buttons are then
    /// recomputed with the list's checkboxes refreshed.
    /// </summary>
    private void Play_Click(int action)
    {
        this.viewFolder.LiveStartStop(action);
        this.LiveUpdateOptions(true);
    }

    /// <summary>
    /// Opens an external symbol-lookup page, with the same error handling as Contact Us.
    /// </summary>
    private void mainMenuItemToolsSymbolSearch_Click(object sender, System.EventArgs e)
    {
        string url = "http://finance.yahoo.com/l";

        try
        {
          Process p = Process.Start(url);
        }
        catch(System.ComponentModel.Win32Exception win32Exception)
        {
          if(win32Exception.ErrorCode == -2147467259)
            MessageBox.Show(win32Exception.Message);
        }
        catch(System.Exception otherException)
        {
          MessageBox.Show(otherException.Message);
        }
    }

     /// <summary>
     /// Two switches on the button's Tag. The first runs commands that need no selection. The
     /// second runs after SelectedFolders is read, which also fills an empty selection.
     /// NavigationClick sees every tag but acts only on Back, Forward and Up.
     /// </summary>
     private void toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e )
      {
        switch((string)e.Button.Tag)
        {
            case "Config":
                this.mainMenuItemConfig_Click(null,null);
                break;

            case "Schedule":
                this.mainMenuItemSchedule_Click(null,null);
                break;

            case "UpdateNow":
                this.mainMenuItemUpdateNow_Click(null,null);
                break;

            case "Import":
                this.mainMenuItemImport_Click(null,null);
                break;

            case "Help":
                this.mainMenuItemContent_Click(null,null);
                break;

            case "Play":
                this.Play_Click(1);
                break;
            
            case "Stop":
                this.Play_Click(-1);
                break;
                
            case "SymbolSearch":
                this.mainMenuItemToolsSymbolSearch_Click(null,null);
                break;
        }

        if(SelectedFolders!=null)
        {
        Folder folder = (Folder)selectedFolders[0];
        
            this.NavigationClick(folder,(string)e.Button.Tag);      
            switch((string)e.Button.Tag)
            {
              case "NewPortfolio":
                this.mainMenuItemNewPortfolio_Click(null,null);
                break;
                
              case "NewSymbol":
                this.mainMenuItemNewSymbol_Click(null,null);
                break;

              case "Import":
                this.mainMenuItemImport_Click(null,null);
                break;

              case "Paste":
                 this.mainMenuItemPaste_Click(null,null);
                 break;

              case "Rename":
                this.mainMenuItemRename_Click(null,null);
                break;

              case "Copy":
                    this.mainMenuItemCopy_Click(null,null);
                    break;

              case "Cut":
                this.mainMenuItemCut_Click(null,null);
                break;

              case "Delete":
                this.mainMenuItemDelete_Click(null,null);
                break;

              case "Format":
                this.mainMenuItemFormat_Click(null,null);
                break;

              case "Chart":
                  this.mainMenuItemChart_Click(null,null);
                 break;

              case "Table":
                this.mainMenuItemTable_Click(null,null);
                break;

              case "Properties":
                this.mainMenuItemProperties_Click(null,null);
                break;

            }
          }


      }
      
      /// <summary>
      /// Back and Forward lower navigate.Index by one around the Back or Forward call and raise it
      /// again afterwards, with LockEntries set throughout. A null destination only restores Index
      /// and unlocks. Otherwise the destination becomes the only selection and is shown with
      /// navigationEntry false, so the move adds no new history entry.
      /// </summary>
      private void NavigationClick(Folder folder,string button)
      {
      
        if(button == "Back" || button == "Forward")
        {
          VirtualFileSystem.Folder.navigate.LockEntries = true;
          VirtualFileSystem.Folder.navigate.Index -= 1;

          Folder objFolder;
          
          if(button == "Back")
            objFolder = VirtualFileSystem.Folder.navigate.Back();
          else
            objFolder = VirtualFileSystem.Folder.navigate.Forward();
                
          selectedFolders.Clear();          
          selectedFolders.Add(objFolder);
          
          // Disables commands for the moment, since a null folder leaves only Config and Help
          // enabled.
          view_MainFormOptions(null);
          
          if(objFolder==null)
          {
            VirtualFileSystem.Folder.navigate.Index += 1;
            VirtualFileSystem.Folder.navigate.LockEntries = false;
            return;
          }
            
          view_ExpandTreeList(objFolder);
          view_PopulateListView(objFolder,true,false,false);
          
          VirtualFileSystem.Folder.navigate.Index += 1;
          VirtualFileSystem.Folder.navigate.LockEntries = false;
        }

        // Up shows the parent from navigate.Up with entries locked, then leaves Index one higher
        // than before.
        if(button == "Up")
        {
          Folder objFolder = VirtualFileSystem.Folder.navigate.Up(folder);
          selectedFolders.Clear();
          selectedFolders.Add(objFolder);
          view_MainFormOptions(null);
          VirtualFileSystem.Folder.navigate.LockEntries = true;
          view_ExpandTreeList(objFolder);
          view_PopulateListView(objFolder,true,false,false);
          VirtualFileSystem.Folder.navigate.LockEntries = false;
          VirtualFileSystem.Folder.navigate.Index += 1;
        }
        

      }

	}
}

/*
 * A user control that builds the right-click menus for portfolio holders, daily, intraday and live
 * portfolios, and the recycle bin, plus a 16x16 icon list whose indexes the static icon helpers
 * return. Every menu item's Click is wired to a handler here, and each handler acts on the folders
 * in selectedFolders. Many handlers are empty virtual methods that do nothing unless a subclass
 * overrides them. Live play state is read and saved per folder through LiveSettings, recursing
 * through subFolders. After a dialog or a live start/stop, the static events
 * CommonPopulateListView and CommonLiveUpdateOptions tell subscribers to refresh.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using VirtualFileSystem;
using Tools;

namespace CymeRel
{
	public class ViewCommonElements : System.Windows.Forms.UserControl
	{
		#region declarations
		/// <summary>
		/// Action codes for menuItemLiveStartStopHelper. ACTION_NONE, or any other value, leaves
		/// Play as it was, but the settings are still saved.
		/// </summary>
		public const int ACTION_TOGGLE = 0;
		public const int ACTION_FALSE = -1;
		public const int ACTION_TRUE = 1;
		public const int ACTION_NONE = 2;
		
		protected System.Windows.Forms.ContextMenu contextMenuPortfolioHolder;
		private System.Windows.Forms.MenuItem menuItemUpdate;
		private System.Windows.Forms.MenuItem menuItemPortfolioHolderUpdateNow;
		private System.Windows.Forms.MenuItem menuItemPortfolioHolderUpdateSchedule;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItemPortfolioHolderNewPortfolio;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		protected System.Windows.Forms.ContextMenu contextMenuDailyPortfolio;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItemDailyPortfolioUpdateNow;
		private System.Windows.Forms.MenuItem menuItemDailyPortfolioUpdateSchedule;
		private System.Windows.Forms.MenuItem menuItemDailyPortfolioFormat;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItemDailyPortfolioNewSymbol;
		private System.Windows.Forms.MenuItem menuItemDailyPortfolioDelete;
		private System.Windows.Forms.MenuItem menuItemDailyPortfolioRename;
		private System.Windows.Forms.MenuItem menuItemDailyPortfolioProperties;
		private System.Windows.Forms.MenuItem menuItem5;
		protected System.Windows.Forms.ContextMenu contextMenuIntradayPortfolio;
		private System.Windows.Forms.MenuItem menuItem14;
		private System.Windows.Forms.MenuItem menuItem17;
		private System.Windows.Forms.MenuItem menuItem20;
		private System.Windows.Forms.MenuItem menuItemIntradayPortfolioUpdate;
		private System.Windows.Forms.MenuItem menuItemIntradayPortfolioUpdateNow;
		private System.Windows.Forms.MenuItem menuItemIntradayPortfolioUpdateSchedule;
		private System.Windows.Forms.MenuItem menuItemIntradayPortfolioFormat;
		private System.Windows.Forms.MenuItem menuItemIntradayPortfolioDelete;
		private System.Windows.Forms.MenuItem menuItemIntradayPortfolioRename;
		private System.Windows.Forms.MenuItem menuItemIntradayPortfolioNew;
		private System.Windows.Forms.MenuItem menuItemIntradayPortfolioNewSymbol;
		private System.Windows.Forms.MenuItem menuItemIntradayPortfolioProperties;
		protected System.Windows.Forms.ContextMenu contextMenuLivePortfolio;
		private System.Windows.Forms.MenuItem menuItemLivePortfolioUpdate;
		private System.Windows.Forms.MenuItem menuItemLivePortfolioUpdateSchedule;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItemLivePortfolioDelete;
		private System.Windows.Forms.MenuItem menuItemLivePortfolioRename;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem menuItem11;
		private System.Windows.Forms.MenuItem menuItemLivePortfolioNewSymbol;
		private System.Windows.Forms.MenuItem menuItem13;
		private System.Windows.Forms.MenuItem menuItemLivePortfolioProperties;
		protected System.Windows.Forms.ContextMenu contextMenuLivePortfolioHolder;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuItem15;
		private System.Windows.Forms.MenuItem menuItemLivePortfolioHolderUpdateSchedule;
		private System.Windows.Forms.MenuItem menuItemLivePortfolioHolderPortfolio;
		protected VirtualFileSystem.SystemConfig systemConfig;
		private System.Windows.Forms.MenuItem menuItemLivePortfolioUpdateNow;
		private System.Windows.Forms.MenuItem menuItemLivePortfolioHolderUpdateNow;
		protected System.Windows.Forms.ImageList imageListIcons;
		protected System.Windows.Forms.ContextMenu contextMenuRecyclePortfolioHolder;
		private System.Windows.Forms.MenuItem menuItemRecyclePortfolioHolderEmpty;
		protected System.Windows.Forms.ContextMenu contextItemRecyclePortfolio;
		private System.Windows.Forms.MenuItem menuItemRecyclePortfolioErase;
		private System.Windows.Forms.MenuItem menuItemRecyclePortfolioRestore;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.MenuItem menuItem16;
		private System.Windows.Forms.MenuItem menuItem18;
		private System.Windows.Forms.MenuItem menuItem19;
		private System.Windows.Forms.MenuItem menuItem21;
		private System.Windows.Forms.MenuItem menuItem22;
		private System.Windows.Forms.MenuItem menuItemCut;
		private System.Windows.Forms.MenuItem menuItemCopy;
		private System.Windows.Forms.MenuItem menuItemLivePortfolioUpdatePeriodicStart;
		private System.Windows.Forms.MenuItem menuItemLivePortfolioUpdatePeriodicStop;
		private System.Windows.Forms.MenuItem menuItemLivePortfolioHolderUpdatePeriodicStart;
		private System.Windows.Forms.MenuItem menuItemLivePortfolioHolderUpdatePeriodicStop;
		protected System.Windows.Forms.MenuItem menuItemLivePortfolioStreaming;
		private System.Windows.Forms.MenuItem menuItemLivePortfolioHolderUpdateStreaming;
		private System.Windows.Forms.MenuItem menuItem24;
		private System.Windows.Forms.MenuItem menuItem23;
		private System.Windows.Forms.MenuItem menuItem25;
		private System.Windows.Forms.MenuItem menuItem26;
		private System.Windows.Forms.MenuItem menuItemDailyPortfolioViewChart;
		private System.Windows.Forms.MenuItem menuItem27;
		private System.Windows.Forms.MenuItem menuItemIntradayPortfolioViewChart;
		private System.Windows.Forms.MenuItem menuItemLivePortfolioViewChart;
		/// <summary>
		/// Handlers cast each entry to Folder, and several index [0] with no count check, so the
		/// list must be non-null and hold at least one folder when those items are clicked.
		/// </summary>
		protected System.Collections.ArrayList selectedFolders;

		/// <summary>
		/// Raised with true after Start All or Stop All. Those handlers invoke it directly, so it
		/// needs at least one subscriber before they run.
		/// </summary>
		[Category("Action")] public static event CommonLiveUpdateOptionsHandler CommonLiveUpdateOptions;
		public delegate void CommonLiveUpdateOptionsHandler(bool updateCheckBoxes);
		/// <summary>
		/// Static, so one subscription serves every instance. It is raised with (folder, false,
		/// false, false) after the schedule, format and import dialogs, and is null-checked each
		/// time.
		/// </summary>
		public static event CommonPopulateListViewHandler CommonPopulateListView;
		public delegate void CommonPopulateListViewHandler(Folder folder, bool keepTopItem, bool forceNewHeader, bool navigationEntry);
		public delegate void CommonPopulateTreeListHandler(Folder folder, bool navigationEntry);
		#endregion

		#region constructors
		/// <summary>
		/// Builds every menu and the icon list. selectedFolders is left unassigned here.
		/// </summary>
		public ViewCommonElements()
		{
			InitializeComponent();
		}
		#endregion

		#region protected overrides
		/// <summary>
		/// components owns imageListIcons, which was created with it as container, so disposing
		/// components frees the icon images.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ViewCommonElements));
			contextMenuPortfolioHolder = new System.Windows.Forms.ContextMenu();
			menuItemUpdate = new System.Windows.Forms.MenuItem();
			menuItemPortfolioHolderUpdateNow = new System.Windows.Forms.MenuItem();
			menuItemPortfolioHolderUpdateSchedule = new System.Windows.Forms.MenuItem();
			menuItem1 = new System.Windows.Forms.MenuItem();
			menuItemPortfolioHolderNewPortfolio = new System.Windows.Forms.MenuItem();
			contextMenuDailyPortfolio = new System.Windows.Forms.ContextMenu();
			menuItem2 = new System.Windows.Forms.MenuItem();
			menuItemDailyPortfolioUpdateNow = new System.Windows.Forms.MenuItem();
			menuItemDailyPortfolioUpdateSchedule = new System.Windows.Forms.MenuItem();
			menuItemDailyPortfolioFormat = new System.Windows.Forms.MenuItem();
			menuItem12 = new System.Windows.Forms.MenuItem();
			menuItem16 = new System.Windows.Forms.MenuItem();
			menuItem9 = new System.Windows.Forms.MenuItem();
			menuItem3 = new System.Windows.Forms.MenuItem();
			menuItemDailyPortfolioDelete = new System.Windows.Forms.MenuItem();
			menuItemDailyPortfolioRename = new System.Windows.Forms.MenuItem();
			menuItem6 = new System.Windows.Forms.MenuItem();
			menuItem7 = new System.Windows.Forms.MenuItem();
			menuItemDailyPortfolioNewSymbol = new System.Windows.Forms.MenuItem();
			menuItem5 = new System.Windows.Forms.MenuItem();
			menuItemDailyPortfolioProperties = new System.Windows.Forms.MenuItem();
			contextMenuIntradayPortfolio = new System.Windows.Forms.ContextMenu();
			menuItemIntradayPortfolioUpdate = new System.Windows.Forms.MenuItem();
			menuItemIntradayPortfolioUpdateNow = new System.Windows.Forms.MenuItem();
			menuItemIntradayPortfolioUpdateSchedule = new System.Windows.Forms.MenuItem();
			menuItemIntradayPortfolioFormat = new System.Windows.Forms.MenuItem();
			menuItem14 = new System.Windows.Forms.MenuItem();
			menuItemCut = new System.Windows.Forms.MenuItem();
			menuItemCopy = new System.Windows.Forms.MenuItem();
			menuItem22 = new System.Windows.Forms.MenuItem();
			menuItemIntradayPortfolioDelete = new System.Windows.Forms.MenuItem();
			menuItemIntradayPortfolioRename = new System.Windows.Forms.MenuItem();
			menuItem17 = new System.Windows.Forms.MenuItem();
			menuItemIntradayPortfolioNew = new System.Windows.Forms.MenuItem();
			menuItemIntradayPortfolioNewSymbol = new System.Windows.Forms.MenuItem();
			menuItem20 = new System.Windows.Forms.MenuItem();
			menuItemIntradayPortfolioProperties = new System.Windows.Forms.MenuItem();
			contextMenuLivePortfolio = new System.Windows.Forms.ContextMenu();
			menuItemLivePortfolioUpdate = new System.Windows.Forms.MenuItem();
			menuItemLivePortfolioUpdateNow = new System.Windows.Forms.MenuItem();
			menuItemLivePortfolioStreaming = new System.Windows.Forms.MenuItem();
			menuItemLivePortfolioUpdatePeriodicStart = new System.Windows.Forms.MenuItem();
			menuItemLivePortfolioUpdatePeriodicStop = new System.Windows.Forms.MenuItem();
			menuItemLivePortfolioUpdateSchedule = new System.Windows.Forms.MenuItem();
			menuItem4 = new System.Windows.Forms.MenuItem();
			menuItem21 = new System.Windows.Forms.MenuItem();
			menuItem19 = new System.Windows.Forms.MenuItem();
			menuItem18 = new System.Windows.Forms.MenuItem();
			menuItemLivePortfolioDelete = new System.Windows.Forms.MenuItem();
			menuItemLivePortfolioRename = new System.Windows.Forms.MenuItem();
			menuItem10 = new System.Windows.Forms.MenuItem();
			menuItem11 = new System.Windows.Forms.MenuItem();
			menuItemLivePortfolioNewSymbol = new System.Windows.Forms.MenuItem();
			menuItem13 = new System.Windows.Forms.MenuItem();
			menuItemLivePortfolioProperties = new System.Windows.Forms.MenuItem();
			contextMenuLivePortfolioHolder = new System.Windows.Forms.ContextMenu();
			menuItem8 = new System.Windows.Forms.MenuItem();
			menuItemLivePortfolioHolderUpdateNow = new System.Windows.Forms.MenuItem();
			menuItemLivePortfolioHolderUpdateStreaming = new System.Windows.Forms.MenuItem();
			menuItemLivePortfolioHolderUpdatePeriodicStart = new System.Windows.Forms.MenuItem();
			menuItemLivePortfolioHolderUpdatePeriodicStop = new System.Windows.Forms.MenuItem();
			menuItemLivePortfolioHolderUpdateSchedule = new System.Windows.Forms.MenuItem();
			menuItem15 = new System.Windows.Forms.MenuItem();
			menuItemLivePortfolioHolderPortfolio = new System.Windows.Forms.MenuItem();
			imageListIcons = new System.Windows.Forms.ImageList(components);
			contextMenuRecyclePortfolioHolder = new System.Windows.Forms.ContextMenu();
			menuItemRecyclePortfolioHolderEmpty = new System.Windows.Forms.MenuItem();
			contextItemRecyclePortfolio = new System.Windows.Forms.ContextMenu();
			menuItemRecyclePortfolioErase = new System.Windows.Forms.MenuItem();
			menuItemRecyclePortfolioRestore = new System.Windows.Forms.MenuItem();
			menuItem24 = new System.Windows.Forms.MenuItem();
			menuItem23 = new System.Windows.Forms.MenuItem();
			menuItem25 = new System.Windows.Forms.MenuItem();
			menuItemDailyPortfolioViewChart = new System.Windows.Forms.MenuItem();
			menuItem26 = new System.Windows.Forms.MenuItem();
			menuItemLivePortfolioViewChart = new System.Windows.Forms.MenuItem();
			menuItem27 = new System.Windows.Forms.MenuItem();
			menuItemIntradayPortfolioViewChart = new System.Windows.Forms.MenuItem();
			// 
			// contextMenuPortfolioHolder
			// 
			contextMenuPortfolioHolder.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				menuItemUpdate,
				menuItem23,
				menuItem1});
			// 
			// menuItemUpdate
			// 
			menuItemUpdate.Index = 0;
			menuItemUpdate.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				menuItemPortfolioHolderUpdateNow,
				menuItemPortfolioHolderUpdateSchedule});
			menuItemUpdate.Text = "Update";
			// 
			// menuItemPortfolioHolderUpdateNow
			// 
			menuItemPortfolioHolderUpdateNow.Index = 0;
			menuItemPortfolioHolderUpdateNow.Text = "Now";
			menuItemPortfolioHolderUpdateNow.Click += new System.EventHandler(menuItemUpdateNow_Click);
			// 
			// menuItemPortfolioHolderUpdateSchedule
			// 
			menuItemPortfolioHolderUpdateSchedule.Index = 1;
			menuItemPortfolioHolderUpdateSchedule.Text = "Schedule...";
			menuItemPortfolioHolderUpdateSchedule.Click += new System.EventHandler(menuItemPortfolioUpdateSchedule_Click);
			// 
			// menuItem1
			// 
			menuItem1.Index = 2;
			menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				menuItemPortfolioHolderNewPortfolio});
			menuItem1.Text = "New";
			// 
			// menuItemPortfolioHolderNewPortfolio
			// 
			menuItemPortfolioHolderNewPortfolio.Index = 0;
			menuItemPortfolioHolderNewPortfolio.Text = "Portfolio";
			menuItemPortfolioHolderNewPortfolio.Click += new System.EventHandler(menuItemPortfolioHolderNewPortfolio_Click);
			// 
			// contextMenuDailyPortfolio
			// 
			contextMenuDailyPortfolio.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				menuItem2,
				menuItem25,
				menuItemDailyPortfolioFormat,
				menuItem12,
				menuItem16,
				menuItem9,
				menuItem3,
				menuItemDailyPortfolioDelete,
				menuItemDailyPortfolioRename,
				menuItem6,
				menuItem7,
				menuItem5,
				menuItemDailyPortfolioProperties});
			// 
			// menuItem2
			// 
			menuItem2.Index = 0;
			menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				menuItemDailyPortfolioUpdateNow,
				menuItemDailyPortfolioUpdateSchedule});
			menuItem2.Text = "Update";
			// 
			// menuItemDailyPortfolioUpdateNow
			// 
			menuItemDailyPortfolioUpdateNow.Index = 0;
			menuItemDailyPortfolioUpdateNow.Text = "Now";
			menuItemDailyPortfolioUpdateNow.Click += new System.EventHandler(menuItemUpdateNow_Click);
			// 
			// menuItemDailyPortfolioUpdateSchedule
			// 
			menuItemDailyPortfolioUpdateSchedule.Index = 1;
			menuItemDailyPortfolioUpdateSchedule.Text = "Schedule...";
			menuItemDailyPortfolioUpdateSchedule.Click += new System.EventHandler(menuItemPortfolioUpdateSchedule_Click);
			// 
			// menuItemDailyPortfolioFormat
			// 
			menuItemDailyPortfolioFormat.Index = 2;
			menuItemDailyPortfolioFormat.Text = "Format...";
			menuItemDailyPortfolioFormat.Click += new System.EventHandler(menuItemPortfolioFormat_Click);
			// 
			// menuItem12
			// 
			menuItem12.Index = 3;
			menuItem12.Text = "-";
			// 
			// menuItem16
			// 
			menuItem16.Index = 4;
			menuItem16.Text = "Cut";
			menuItem16.Click += new System.EventHandler(menuItemCut_Click);
			// 
			// menuItem9
			// 
			menuItem9.Index = 5;
			menuItem9.Text = "Copy";
			menuItem9.Click += new System.EventHandler(menuItemCopy_Click);
			// 
			// menuItem3
			// 
			menuItem3.Index = 6;
			menuItem3.Text = "-";
			// 
			// menuItemDailyPortfolioDelete
			// 
			menuItemDailyPortfolioDelete.Index = 7;
			menuItemDailyPortfolioDelete.Text = "Delete";
			menuItemDailyPortfolioDelete.Click += new System.EventHandler(menuItemDelete_Click);
			// 
			// menuItemDailyPortfolioRename
			// 
			menuItemDailyPortfolioRename.Index = 8;
			menuItemDailyPortfolioRename.Text = "Rename";
			menuItemDailyPortfolioRename.Click += new System.EventHandler(menuItemRename_Click);
			// 
			// menuItem6
			// 
			menuItem6.Index = 9;
			menuItem6.Text = "-";
			// 
			// menuItem7
			// 
			menuItem7.Index = 10;
			menuItem7.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				menuItemDailyPortfolioNewSymbol});
			menuItem7.Text = "New";
			// 
			// menuItemDailyPortfolioNewSymbol
			// 
			menuItemDailyPortfolioNewSymbol.Index = 0;
			menuItemDailyPortfolioNewSymbol.Text = "Symbol";
			menuItemDailyPortfolioNewSymbol.Click += new System.EventHandler(menuItemPortfolioNewSymbol_Click);
			// 
			// menuItem5
			// 
			menuItem5.Index = 11;
			menuItem5.Text = "-";
			// 
			// menuItemDailyPortfolioProperties
			// 
			menuItemDailyPortfolioProperties.Index = 12;
			menuItemDailyPortfolioProperties.Text = "Properties";
			menuItemDailyPortfolioProperties.Click += new System.EventHandler(menuItemProperties_Click);
			// 
			// contextMenuIntradayPortfolio
			// 
			contextMenuIntradayPortfolio.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				menuItemIntradayPortfolioUpdate,
				menuItem27,
				menuItemIntradayPortfolioFormat,
				menuItem14,
				menuItemCut,
				menuItemCopy,
				menuItem22,
				menuItemIntradayPortfolioDelete,
				menuItemIntradayPortfolioRename,
				menuItem17,
				menuItemIntradayPortfolioNew,
				menuItem20,
				menuItemIntradayPortfolioProperties});
			// 
			// menuItemIntradayPortfolioUpdate
			// 
			menuItemIntradayPortfolioUpdate.Index = 0;
			menuItemIntradayPortfolioUpdate.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				menuItemIntradayPortfolioUpdateNow,
				menuItemIntradayPortfolioUpdateSchedule});
			menuItemIntradayPortfolioUpdate.Text = "Update";
			// 
			// menuItemIntradayPortfolioUpdateNow
			// 
			menuItemIntradayPortfolioUpdateNow.Index = 0;
			menuItemIntradayPortfolioUpdateNow.Text = "Now";
			menuItemIntradayPortfolioUpdateNow.Click += new System.EventHandler(menuItemUpdateNow_Click);
			// 
			// menuItemIntradayPortfolioUpdateSchedule
			// 
			menuItemIntradayPortfolioUpdateSchedule.Index = 1;
			menuItemIntradayPortfolioUpdateSchedule.Text = "Schedule...";
			menuItemIntradayPortfolioUpdateSchedule.Click += new System.EventHandler(menuItemPortfolioUpdateSchedule_Click);
			// 
			// menuItemIntradayPortfolioFormat
			// 
			menuItemIntradayPortfolioFormat.Index = 2;
			menuItemIntradayPortfolioFormat.Text = "Format...";
			menuItemIntradayPortfolioFormat.Click += new System.EventHandler(menuItemPortfolioFormat_Click);
			// 
			// menuItem14
			// 
			menuItem14.Index = 3;
			menuItem14.Text = "-";
			// 
			// menuItemCut
			// 
			menuItemCut.Index = 4;
			menuItemCut.Text = "Cut";
			menuItemCut.Click += new System.EventHandler(menuItemCut_Click);
			// 
			// menuItemCopy
			// 
			menuItemCopy.Index = 5;
			menuItemCopy.Text = "Copy";
			menuItemCopy.Click += new System.EventHandler(menuItemCopy_Click);
			// 
			// menuItem22
			// 
			menuItem22.Index = 6;
			menuItem22.Text = "-";
			// 
			// menuItemIntradayPortfolioDelete
			// 
			menuItemIntradayPortfolioDelete.Index = 7;
			menuItemIntradayPortfolioDelete.Text = "Delete";
			menuItemIntradayPortfolioDelete.Click += new System.EventHandler(menuItemDelete_Click);
			// 
			// menuItemIntradayPortfolioRename
			// 
			menuItemIntradayPortfolioRename.Index = 8;
			menuItemIntradayPortfolioRename.Text = "Rename";
			menuItemIntradayPortfolioRename.Click += new System.EventHandler(menuItemRename_Click);
			// 
			// menuItem17
			// 
			menuItem17.Index = 9;
			menuItem17.Text = "-";
			// 
			// menuItemIntradayPortfolioNew
			// 
			menuItemIntradayPortfolioNew.Index = 10;
			menuItemIntradayPortfolioNew.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				menuItemIntradayPortfolioNewSymbol});
			menuItemIntradayPortfolioNew.Text = "New";
			// 
			// menuItemIntradayPortfolioNewSymbol
			// 
			menuItemIntradayPortfolioNewSymbol.Index = 0;
			menuItemIntradayPortfolioNewSymbol.Text = "Symbol";
			menuItemIntradayPortfolioNewSymbol.Click += new System.EventHandler(menuItemPortfolioNewSymbol_Click);
			// 
			// menuItem20
			// 
			menuItem20.Index = 11;
			menuItem20.Text = "-";
			// 
			// menuItemIntradayPortfolioProperties
			// 
			menuItemIntradayPortfolioProperties.Index = 12;
			menuItemIntradayPortfolioProperties.Text = "Properties";
			menuItemIntradayPortfolioProperties.Click += new System.EventHandler(menuItemProperties_Click);
			// 
			// contextMenuLivePortfolio
			// 
			contextMenuLivePortfolio.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				menuItemLivePortfolioUpdate,
				menuItem26,
				menuItem4,
				menuItem21,
				menuItem19,
				menuItem18,
				menuItemLivePortfolioDelete,
				menuItemLivePortfolioRename,
				menuItem10,
				menuItem11,
				menuItem13,
				menuItemLivePortfolioProperties});
			contextMenuLivePortfolio.Popup += new System.EventHandler(contextMenuLivePortfolio_Popup);
			// 
			// menuItemLivePortfolioUpdate
			// 
			menuItemLivePortfolioUpdate.Index = 0;
			menuItemLivePortfolioUpdate.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				menuItemLivePortfolioUpdateNow,
				menuItemLivePortfolioStreaming,
				menuItemLivePortfolioUpdateSchedule});
			menuItemLivePortfolioUpdate.Text = "Update";
			// 
			// menuItemLivePortfolioUpdateNow
			// 
			menuItemLivePortfolioUpdateNow.Index = 0;
			menuItemLivePortfolioUpdateNow.Text = "Now";
			menuItemLivePortfolioUpdateNow.Click += new System.EventHandler(menuItemUpdateNow_Click);
			// 
			// menuItemLivePortfolioStreaming
			// 
			menuItemLivePortfolioStreaming.Index = 1;
			menuItemLivePortfolioStreaming.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				menuItemLivePortfolioUpdatePeriodicStart,
				menuItemLivePortfolioUpdatePeriodicStop});
			menuItemLivePortfolioStreaming.Text = "Streaming";
			menuItemLivePortfolioStreaming.Click += new System.EventHandler(menuItemLivePortfolioUpdateStart_Click);
			// 
			// menuItemLivePortfolioUpdatePeriodicStart
			// 
			menuItemLivePortfolioUpdatePeriodicStart.Index = 0;
			menuItemLivePortfolioUpdatePeriodicStart.Text = "Start All";
			menuItemLivePortfolioUpdatePeriodicStart.Click += new System.EventHandler(menuItemLiveUpdatePeriodicStart_Click);
			// 
			// menuItemLivePortfolioUpdatePeriodicStop
			// 
			menuItemLivePortfolioUpdatePeriodicStop.Index = 1;
			menuItemLivePortfolioUpdatePeriodicStop.Text = "Stop All";
			menuItemLivePortfolioUpdatePeriodicStop.Click += new System.EventHandler(menuItemLiveUpdatePeriodicStop_Click);
			// 
			// menuItemLivePortfolioUpdateSchedule
			// 
			menuItemLivePortfolioUpdateSchedule.Index = 2;
			menuItemLivePortfolioUpdateSchedule.Text = "Schedule";
			menuItemLivePortfolioUpdateSchedule.Click += new System.EventHandler(menuItemPortfolioUpdateSchedule_Click);
			// 
			// menuItem4
			// 
			menuItem4.Index = 2;
			menuItem4.Text = "-";
			// 
			// menuItem21
			// 
			menuItem21.Index = 3;
			menuItem21.Text = "Cut";
			menuItem21.Click += new System.EventHandler(menuItemCut_Click);
			// 
			// menuItem19
			// 
			menuItem19.Index = 4;
			menuItem19.Text = "Copy";
			menuItem19.Click += new System.EventHandler(menuItemCopy_Click);
			// 
			// menuItem18
			// 
			menuItem18.Index = 5;
			menuItem18.Text = "-";
			// 
			// menuItemLivePortfolioDelete
			// 
			menuItemLivePortfolioDelete.Index = 6;
			menuItemLivePortfolioDelete.Text = "Delete";
			menuItemLivePortfolioDelete.Click += new System.EventHandler(menuItemDelete_Click);
			// 
			// menuItemLivePortfolioRename
			// 
			menuItemLivePortfolioRename.Index = 7;
			menuItemLivePortfolioRename.Text = "Rename";
			menuItemLivePortfolioRename.Click += new System.EventHandler(menuItemRename_Click);
			// 
			// menuItem10
			// 
			menuItem10.Index = 8;
			menuItem10.Text = "-";
			// 
			// menuItem11
			// 
			menuItem11.Index = 9;
			menuItem11.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				menuItemLivePortfolioNewSymbol});
			menuItem11.Text = "New";
			// 
			// menuItemLivePortfolioNewSymbol
			// 
			menuItemLivePortfolioNewSymbol.Index = 0;
			menuItemLivePortfolioNewSymbol.Text = "Symbol";
			menuItemLivePortfolioNewSymbol.Click += new System.EventHandler(menuItemPortfolioNewSymbol_Click);
			// 
			// menuItem13
			// 
			menuItem13.Index = 10;
			menuItem13.Text = "-";
			// 
			// menuItemLivePortfolioProperties
			// 
			menuItemLivePortfolioProperties.Index = 11;
			menuItemLivePortfolioProperties.Text = "Properties";
			menuItemLivePortfolioProperties.Click += new System.EventHandler(menuItemProperties_Click);
			// 
			// contextMenuLivePortfolioHolder
			// 
			contextMenuLivePortfolioHolder.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				menuItem8,
				menuItem24,
				menuItem15});
			contextMenuLivePortfolioHolder.Popup += new System.EventHandler(contextMenuLivePortfolioHolder_Popup);
			// 
			// menuItem8
			// 
			menuItem8.Index = 0;
			menuItem8.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				menuItemLivePortfolioHolderUpdateNow,
				menuItemLivePortfolioHolderUpdateStreaming,
				menuItemLivePortfolioHolderUpdateSchedule});
			menuItem8.Text = "Update";
			// 
			// menuItemLivePortfolioHolderUpdateNow
			// 
			menuItemLivePortfolioHolderUpdateNow.Index = 0;
			menuItemLivePortfolioHolderUpdateNow.Text = "Now";
			menuItemLivePortfolioHolderUpdateNow.Click += new System.EventHandler(menuItemUpdateNow_Click);
			// 
			// menuItemLivePortfolioHolderUpdateStreaming
			// 
			menuItemLivePortfolioHolderUpdateStreaming.Index = 1;
			menuItemLivePortfolioHolderUpdateStreaming.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				menuItemLivePortfolioHolderUpdatePeriodicStart,
				menuItemLivePortfolioHolderUpdatePeriodicStop});
			menuItemLivePortfolioHolderUpdateStreaming.Text = "Streaming";
			// 
			// menuItemLivePortfolioHolderUpdatePeriodicStart
			// 
			menuItemLivePortfolioHolderUpdatePeriodicStart.Index = 0;
			menuItemLivePortfolioHolderUpdatePeriodicStart.Text = "Start All";
			menuItemLivePortfolioHolderUpdatePeriodicStart.Click += new System.EventHandler(menuItemLiveUpdatePeriodicStart_Click);
			// 
			// menuItemLivePortfolioHolderUpdatePeriodicStop
			// 
			menuItemLivePortfolioHolderUpdatePeriodicStop.Index = 1;
			menuItemLivePortfolioHolderUpdatePeriodicStop.Text = "Stop All";
			menuItemLivePortfolioHolderUpdatePeriodicStop.Click += new System.EventHandler(menuItemLiveUpdatePeriodicStop_Click);
			// 
			// menuItemLivePortfolioHolderUpdateSchedule
			// 
			menuItemLivePortfolioHolderUpdateSchedule.Index = 2;
			menuItemLivePortfolioHolderUpdateSchedule.Text = "Schedule";
			menuItemLivePortfolioHolderUpdateSchedule.Click += new System.EventHandler(menuItemPortfolioUpdateSchedule_Click);
			// 
			// menuItem15
			// 
			menuItem15.Index = 2;
			menuItem15.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				menuItemLivePortfolioHolderPortfolio});
			menuItem15.Text = "New";
			// 
			// menuItemLivePortfolioHolderPortfolio
			// 
			menuItemLivePortfolioHolderPortfolio.Index = 0;
			menuItemLivePortfolioHolderPortfolio.Text = "Portfolio";
			menuItemLivePortfolioHolderPortfolio.Click += new System.EventHandler(menuItemPortfolioHolderNewPortfolio_Click);
			// 
			// imageListIcons
			// 
			imageListIcons.ImageSize = new System.Drawing.Size(16, 16);
			imageListIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListIcons.ImageStream")));
			imageListIcons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// contextMenuRecyclePortfolioHolder
			// 
			contextMenuRecyclePortfolioHolder.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				menuItemRecyclePortfolioHolderEmpty});
			// 
			// menuItemRecyclePortfolioHolderEmpty
			// 
			menuItemRecyclePortfolioHolderEmpty.Index = 0;
			menuItemRecyclePortfolioHolderEmpty.Text = "Empty";
			menuItemRecyclePortfolioHolderEmpty.Click += new System.EventHandler(menuItemRecyclePortfolioHolderEmpty_Click);
			// 
			// contextItemRecyclePortfolio
			// 
			contextItemRecyclePortfolio.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				menuItemRecyclePortfolioErase,
				menuItemRecyclePortfolioRestore});
			// 
			// menuItemRecyclePortfolioErase
			// 
			menuItemRecyclePortfolioErase.Index = 0;
			menuItemRecyclePortfolioErase.Text = "Erase";
			menuItemRecyclePortfolioErase.Click += new System.EventHandler(menuItemRecyclePortfolioErase_Click);
			// 
			// menuItemRecyclePortfolioRestore
			// 
			menuItemRecyclePortfolioRestore.Index = 1;
			menuItemRecyclePortfolioRestore.Text = "Restore";
			menuItemRecyclePortfolioRestore.Click += new System.EventHandler(menuItemRecyclePortfolioRestore_Click);
			// 
			// menuItem24
			// 
			menuItem24.Index = 1;
			menuItem24.Text = "-";
			// 
			// menuItem23
			// 
			menuItem23.Index = 1;
			menuItem23.Text = "-";
			// 
			// menuItem25
			// 
			menuItem25.Index = 1;
			menuItem25.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				menuItemDailyPortfolioViewChart});
			menuItem25.Text = "View";
			// 
			// menuItemDailyPortfolioViewChart
			// 
			menuItemDailyPortfolioViewChart.Index = 0;
			menuItemDailyPortfolioViewChart.Text = "Charts";
			menuItemDailyPortfolioViewChart.Click += new System.EventHandler(menuItemDailyPortfolioViewChart_Click);
			// 
			// menuItem26
			// 
			menuItem26.Index = 1;
			menuItem26.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				menuItemLivePortfolioViewChart});
			menuItem26.Text = "View";
			// 
			// menuItemLivePortfolioViewChart
			// 
			menuItemLivePortfolioViewChart.Index = 0;
			menuItemLivePortfolioViewChart.Text = "Charts";
			menuItemLivePortfolioViewChart.Click += new System.EventHandler(menuItemLivePortfolioViewChart_Click);
			// 
			// menuItem27
			// 
			menuItem27.Index = 1;
			menuItem27.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				menuItemIntradayPortfolioViewChart});
			menuItem27.Text = "View";
			// 
			// menuItemIntradayPortfolioViewChart
			// 
			menuItemIntradayPortfolioViewChart.Index = 0;
			menuItemIntradayPortfolioViewChart.Text = "Charts";
			menuItemIntradayPortfolioViewChart.Click += new System.EventHandler(menuItemIntradayPortfolioViewChart_Click);
			// 
			// ViewCommonElements
			// 
			Name = "ViewCommonElements";
			Size = new System.Drawing.Size(272, 152);
		}
		#endregion

		#region enums and properties
		/// <summary>
		/// Returns the live list reference, not a copy; the cut and copy handlers clone it
		/// themselves.
		/// </summary>
		public ArrayList SelectedFolders
		{
			get {return selectedFolders;}
		}
		#endregion

		#region Icon selection
		/// <summary>
		/// Maps a folder to an imageListIcons index: symbol 3, portfolio 4, holder 1, and 6 only
		/// for a holder named exactly "Recycle Bin" (the string switch is case-sensitive). Any
		/// other folder type, such as root, gets 0.
		/// </summary>
		static public int GetViewFolderIcon(Folder folder)
		{
			int icon = 0;
			
			//get proper icon
			switch (folder.FolderType)
			{
				case Folder.TYPE_SYMBOL:  //As a symbol today, it is not a portfolio type.
					icon=3;  
					break;
				case Folder.TYPE_PORTFOLIO:  //All the children in today’s tree
					icon=4;  
					break;
				case Folder.TYPE_PORTFOLIO_HOLDER:  //might be titled “Personal” or “Business” or “Watch” or any custom title
				{
					switch (folder.VirtualFolderName)
					{
						case "Recycle Bin":
							icon=6;
							break;
						default:
							icon=1;
							break;
					}
					break;
				}
			}

			return icon;
		}
		/// <summary>
		/// Same mapping for items in cut mode: symbols become 7 and portfolios 8, while holders and
		/// the recycle bin keep 1 and 6.
		/// </summary>
		static public int GetCutViewFolderIcon(Folder folder)
		{
			int icon = 0;
			
			//get proper icon
			switch (folder.FolderType)
			{
				case Folder.TYPE_SYMBOL:  //As a symbol today, it is not a portfolio type.
					icon=7;  
					break;
				case Folder.TYPE_PORTFOLIO:  //All the children in today’s tree
					icon=8;  
					break;
				case Folder.TYPE_PORTFOLIO_HOLDER:  //might be titled “Personal” or “Business” or “Watch” or any custom title
				{
					switch (folder.VirtualFolderName)
					{
						case "Recycle Bin":
							icon=6;
							break;
						default:
							icon=1;
							break;
					}
					break;
				}
			}

			return icon;
		}
		/// <summary>
		/// Fills an open/closed index pair, for example portfolio open 5 and closed 4, holder 2/1,
		/// recycle bin 6/6. A null folder, or a type no case matches, leaves the caller's ref
		/// values as they came in.
		/// </summary>
		static public void GetViewTreeIcons(ref int openIcon, ref int closeIcon, Folder folder)
		{
			if (folder == null)
				return;

			//get proper icon
			switch (folder.FolderType)
			{
				case Folder.TYPE_ROOT:
					openIcon=0;
					closeIcon=0;
					break;
				case Folder.TYPE_PORTFOLIO:  //All the children in today’s tree
				{
					openIcon  = 5;
					closeIcon = 4;
					break;
				}
				case Folder.TYPE_SYMBOL:  //As a symbol today, it is not a portfolio type.
				{
					openIcon=3;  
					closeIcon=3;
					break;
				}
				case Folder.TYPE_PORTFOLIO_HOLDER:  //might be titled “Personal” or “Business” or “Watch” or any custom title
				{
					switch (folder.VirtualFolderName)
					{
						case "Recycle Bin":
							openIcon  = 6;
							closeIcon = 6;
							break;
						default:
							openIcon  = 2;
							closeIcon = 1;
							break;
					}
					break;
				}
			}
		}
		/// <summary>
		/// Starts from the normal tree pair and then overrides only portfolios to open 7, closed 8.
		/// A cut symbol therefore keeps 3/3 in the tree, though GetCutViewFolderIcon gives it 7 in
		/// the list.
		/// </summary>
		static public void GetCutViewTreeIcons(ref int openIcon, ref int closeIcon, Folder folder)
		{
			if (folder == null)
				return;

			//get proper icon
			GetViewTreeIcons(ref openIcon, ref closeIcon, folder);
			switch (folder.FolderType)
			{
				case Folder.TYPE_PORTFOLIO:  //All the children in today’s tree
				{
					openIcon  = 7;
					closeIcon = 8;
					break;
				}
			}
		}
		#endregion Icon selection

		#region Menu events
		/// <summary>
		/// Wired to every Update &gt; Now item; does nothing unless overridden.
		/// </summary>
		public virtual void menuItemUpdateNow_Click(object sender, System.EventArgs e)
		{
		}
		public virtual void menuItemPortfolioHolderNewPortfolio_Click(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// Needs exactly one selected folder: more than one shows an error, and an empty list fails
		/// on the [0] index. OK from SynchronizeDlg returns at once.
		/// </summary>
		public void menuItemPortfolioSynchronize_Click(object sender, System.EventArgs e)
		{
			if (SelectedFolders.Count>1)
			{
				MessageBox.Show("Select only one portfolio.","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
			else
			{
				//open dialog
				SynchronizeDlg dlg = new SynchronizeDlg((Folder)SelectedFolders[0]);
	
				// and run it
				if (DialogResult.OK==dlg.ShowDialog())
					return;

				// Reached only when the dialog closes without OK.
				MessageBox.Show("Keep in mind that if the folders are pasted, they must also be synchronized. - see this message in the s/w for more info","Reminder",MessageBoxButtons.OK,MessageBoxIcon.Information);

				// cleanup
				dlg.Dispose();
			}
		}
		protected virtual void menuItemPortfolioPartition_Click(object sender, System.EventArgs e)
		{
		}
		protected virtual void menuItemPortfolioStockSplit_Click(object sender, System.EventArgs e)
		{
		}
		public virtual void menuItemDelete_Click(object sender, System.EventArgs e)
		{
		}
		public virtual void menuItemRename_Click(object sender, System.EventArgs e)
		{
		}
		public virtual void menuItemPortfolioNewSymbol_Click(object sender, System.EventArgs e)
		{
		}
		public virtual void menuItemProperties_Click(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// Shared by every Schedule item. Only the first selected folder is edited and refreshed,
		/// even when several are selected.
		/// </summary>
		protected void menuItemPortfolioUpdateSchedule_Click(object sender, System.EventArgs e)
		{
			ViewCommon.EditSchedulerDlg((Folder)SelectedFolders[0]);

			if (CommonPopulateListView != null)
				CommonPopulateListView((Folder)SelectedFolders[0],false,false,false);
		}
		/// <summary>
		/// Unlike scheduling, this opens one format dialog per selected folder and refreshes the
		/// list after each one.
		/// </summary>
		protected void menuItemPortfolioFormat_Click(object sender, System.EventArgs e)
		{
			for (int i=0; i<SelectedFolders.Count; i++)
			{
				ViewCommon.EditFormatDlg((Folder)SelectedFolders[i]);

				if (CommonPopulateListView != null)
					CommonPopulateListView((Folder)SelectedFolders[i],false,false,false);
			}
		}
		#endregion Menu events

		#region menu routines
		/// <summary>
		/// Toggles each node separately. For example, a portfolio whose symbol A plays and B is
		/// stopped ends with A stopped and B playing, and the portfolio's own flag also flips.
		/// </summary>
		public void menuItemLivePortfolioUpdateStart_Click(object sender, System.EventArgs e)
		{
			for (int i=0; i<SelectedFolders.Count; i++)
				menuItemLiveStartStopHelper((Folder)SelectedFolders[i], ACTION_TOGGLE);
		}
		/// <summary>
		/// Public way to apply any action code to every selected folder's whole tree.
		/// </summary>
		public void LiveStartStop(int action)
		{
			for (int i=0; i<SelectedFolders.Count; i++)
				menuItemLiveStartStopHelper((Folder)SelectedFolders[i], action);
		}

		/// <summary>
		/// Depth-first: children are handled before the folder itself. Each node's LiveSettings is
		/// loaded, changed by the action and always saved. The return value is this folder's final
		/// Play, which callers use to drive the children.
		/// </summary>
		protected bool menuItemLiveStartStopHelper(Folder folder, int action)
		{
			for (int i=0; i<folder.subFolders.Count; i++)
				menuItemLiveStartStopHelper((Folder)folder.subFolders[i], action);

			LiveSettings live = new LiveSettings(folder);

			switch (action)
			{
				case ACTION_FALSE:  // false
					live.Play=false;
					break;
				case ACTION_TOGGLE:  // toggle
					live.Play =! live.Play;
					break;
				case ACTION_TRUE:  // true
					live.Play=true;
					break;
				default:
					break;
			}

			live.SaveLiveSettings();
			return live.Play;
		}

		/// <summary>
		/// Disables all four Start/Stop items, then ORs in each selection. Start is enabled if any
		/// symbol below a selected folder is stopped, Stop if any symbol is playing. For example, a
		/// portfolio whose two symbols both play leaves Start off and turns Stop on, and a
		/// portfolio with no symbols leaves both off.
		/// </summary>
		private void SetContextMenuStartStop()
		{
			menuItemLivePortfolioUpdatePeriodicStart.Enabled=false;
			menuItemLivePortfolioUpdatePeriodicStop.Enabled=false;
			menuItemLivePortfolioHolderUpdatePeriodicStart.Enabled=false;
			menuItemLivePortfolioHolderUpdatePeriodicStop.Enabled=false;

			for (int i=0; i<SelectedFolders.Count; i++)
			{
				Folder folder = (Folder)SelectedFolders[i];
				LiveSettings live = new LiveSettings(folder);

				switch (folder.FolderType)
				{
					case Folder.TYPE_PORTFOLIO:  //All the children in today’s tree
						menuItemLivePortfolioUpdatePeriodicStart.Enabled |= !AllLiveSubFoldersSameState(folder, true);
						menuItemLivePortfolioUpdatePeriodicStop.Enabled |= !AllLiveSubFoldersSameState(folder, false);
						break;
					case Folder.TYPE_PORTFOLIO_HOLDER:  //might be titled “Personal” or “Business” or “Watch” or any custom title
						menuItemLivePortfolioHolderUpdatePeriodicStart.Enabled |= !AllLiveSubFoldersSameState(folder, true);
						menuItemLivePortfolioHolderUpdatePeriodicStop.Enabled |= !AllLiveSubFoldersSameState(folder, false);
						break;
				}
			}
		}
		/// <summary>
		/// Recomputes Start/Stop availability each time the menu opens, so it reflects the current
		/// live settings.
		/// </summary>
		private void contextMenuLivePortfolio_Popup(object sender, System.EventArgs e)
		{
			SetContextMenuStartStop();
		}
		private void contextMenuLivePortfolioHolder_Popup(object sender, System.EventArgs e)
		{
			SetContextMenuStartStop();
		}

		/// <summary>
		/// Only symbol folders test Play; other folders pass on their children's results. A subtree
		/// with no symbols gives true, and a null folder, including a null child, gives false. For
		/// example, a portfolio with symbols playing/playing gives true for playNotStop=true and
		/// false for false.
		/// </summary>
		public static bool AllLiveSubFoldersSameState(Folder folder, bool playNotStop)
		{
			if (folder==null)
				return false;

			bool sameState=true;

			if (folder.FolderType==Folder.TYPE_SYMBOL)
			{
				LiveSettings live = new LiveSettings(folder);
				if (playNotStop)
					sameState &= live.Play;
				else
					sameState &= !live.Play;
			}

			if (folder.subFolders!=null)
			{
				for (int i=0; i<folder.subFolders.Count; i++)
					sameState &= AllLiveSubFoldersSameState((Folder)folder.subFolders[i], playNotStop);
			}

			return sameState;
		}
		/// <summary>
		/// A null or empty list gives true; otherwise every listed folder's subtree must match.
		/// </summary>
		public static bool AllSelectedLiveSubFoldersSameState(ArrayList folders, bool playNotStop)
		{
			if (folders==null)
				return true;

			bool sameState=true;
			for (int i=0; i<folders.Count; i++)
				sameState &= AllLiveSubFoldersSameState((Folder)folders[i], playNotStop);

			return sameState;
		}

		#region delete/cut/copy/paste
		/// <summary>
		/// Cuts selected folders.
		/// </summary>
		public virtual void menuItemCut_Click(object sender, System.EventArgs e)
		{
			// A shallow clone: later changes to the selection don't alter the list handed to
			// folderEdit, but the Folder objects are shared.
			ArrayList list = (ArrayList)SelectedFolders.Clone();
			Folder.folderEdit.SourceInCutMode(list);
		}
		/// <summary>
		/// Copies selected folders.
		/// </summary>
		public void menuItemCopy_Click(object sender, System.EventArgs e)
		{
			ArrayList list = (ArrayList)SelectedFolders.Clone();
			Folder.folderEdit.SourceInCopyMode(list);
		}
		#endregion delete/cut/copy/paste

		#region recycle menuItems
		protected virtual void menuItemRecyclePortfolioErase_Click(object sender, System.EventArgs e)
		{
		}
		protected virtual void menuItemRecyclePortfolioHolderEmpty_Click(object sender, System.EventArgs e)
		{
		}
		protected virtual void menuItemRecyclePortfolioRestore_Click(object sender, System.EventArgs e)
		{
		}
		#endregion end recycle menuItems

		/// <summary>
		/// Forces every selected tree to stopped, then asks subscribers to update their options
		/// with updateCheckBoxes true.
		/// </summary>
		private void menuItemLiveUpdatePeriodicStop_Click(object sender, System.EventArgs e)
		{
			for (int i=0; i<SelectedFolders.Count; i++)
				menuItemLiveStartStopHelper((Folder)SelectedFolders[i], ACTION_FALSE);

			CommonLiveUpdateOptions(true);
		}
		/// <summary>
		/// Forces every selected tree to playing, then raises the same options event.
		/// </summary>
		private void menuItemLiveUpdatePeriodicStart_Click(object sender, System.EventArgs e)
		{
			for (int i=0; i<SelectedFolders.Count; i++)
				menuItemLiveStartStopHelper((Folder)SelectedFolders[i], ACTION_TRUE);

			CommonLiveUpdateOptions(true);
		}
		/// <summary>
		/// The first call already toggles the whole tree; its returned state is then forced onto
		/// each direct child's subtree. Trace: a stopped holder with playing portfolio P and symbol
		/// S first becomes S stopped, P stopped, holder playing (returns true), then P and S are
		/// set back to playing, so everything ends playing.
		/// </summary>
		protected void menuItemLivePortfolioHolderUpdateStartStop_Click(object sender, System.EventArgs e)
		{
			Folder folder = (Folder)SelectedFolders[0];
			int toggle=ACTION_TOGGLE;

			toggle = menuItemLiveStartStopHelper((Folder)SelectedFolders[0], ACTION_TOGGLE)?ACTION_TRUE:ACTION_FALSE;
			for (int j=0; j<folder.subFolders.Count; j++)
				menuItemLiveStartStopHelper((Folder)folder.subFolders[j], toggle);
		}
		public void menuItemImport_Click(object sender, System.EventArgs e)
		{
			//open dialog
			ImportPortfolioDlg dlg = new ImportPortfolioDlg((Folder)SelectedFolders[0]);

			// and run it; the list view refreshes to show what was imported
			if (DialogResult.OK==dlg.ShowDialog() && CommonPopulateListView != null)
				CommonPopulateListView((Folder)SelectedFolders[0],false,false,false);

			// cleanup
			dlg.Dispose();
		}

		/// <summary>
		/// Matches by FullVirtualFolderName, not by reference, so a different Folder object with
		/// the same path counts as a current cut/copy source. Linear scan over SourceFolders.
		/// </summary>
		protected bool SourcedFolder(Folder folder)
		{
			for (int i=0; i<Folder.folderEdit.SourceFolders.Count; i++)
				if (((Folder)Folder.folderEdit.SourceFolders[i]).FullVirtualFolderName==folder.FullVirtualFolderName)
					return true;
			
			return false;
		}

		/// <summary>
		/// Wired to the View &gt; Charts items of the daily, live and intraday menus; empty unless
		/// overridden.
		/// </summary>
		protected virtual void menuItemDailyPortfolioViewChart_Click(object sender, System.EventArgs e)
		{
		}
		protected virtual void menuItemLivePortfolioViewChart_Click(object sender, System.EventArgs e)
		{
		}
		protected virtual void menuItemIntradayPortfolioViewChart_Click(object sender, System.EventArgs e)
		{
		}
		#endregion menu routine
	}
}

/*
 * Shows the children of the folder chosen in the application's tree as rows of a details ListView,
 * picking column headers, icons and context menu from the folder type and the data kind (live,
 * daily, intraday or recycle bin), and runs the menu actions on those rows. The control does not
 * navigate by itself: it asks the host for the current tree node and selection through events such
 * as SelectedTreeListItem and AppSelectedFolders, and raises PopulateListViewExternal,
 * PopulateTreeList and ExpandTreeList so the host redraws after each edit. Each row's Tag holds
 * its folder's full virtual name, and Folder.GetHash turns it back into a Folder whenever a row is
 * acted on. Shared state includes the selectedFolders list, rebuilt on every read of
 * SelectedFolders, the static Folder.folderEdit cut and paste state, and mouse flags set in
 * listView_MouseDown and read in listView_ItemCheck.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using VirtualFileSystem;
using DataIO;
using Charting;
using StockData;
using StockDataFetch;

namespace CymeRel
{
    /// <summary>
    /// Relies on ViewCommonElements for systemConfig, selectedFolders, imageListIcons, the
    /// portfolio and recycle bin context menus, the icon helpers and the base menu handlers it
    /// overrides.
    /// </summary>
    public class ViewFolder : ViewCommonElements
    {
        /// <summary>
        /// Number of comma-separated fields a live data line must have, and also the number of
        /// columns in liveSymbolHeader.
        /// </summary>
        private const int NUM_LIVE_COLUMNS = 9;

        private ChartMain chartMain;  //reference to the current instantiation of an object of type Chart

        //private: ViewFolder
        //Description:
        //This program is part of the CymeRel suite.
        //This class views the folders and files inside a Window(text) view or in
        //a standard Windows folder view.  It also has the capability to perform
        //actions using the information and symbols from the views.
        //Folder paths are relative to current directory
        //
        //Control flow method:
        //The receiving object should know which object has been 
        //clicked on, i.e. Context menu invoked.
        //The object that invokes a delegated event method passes the clicked on
        //object information to the receiving object.
        //The delegate method is updated to be 'public' access so that the object
        //may be passed to this and other methods. 
        //
        //Folder View Heirachy:
        //CymeRel -> CymeRel\Live Data -> Live Data\Portfolio -> Symbols
        //CymeRel -> CymeRel\Daily Data -> Daily Data\Portfolio -> Symbols
        //CymeRel -> CymeRel\Intraday Data (<x>min) -> Intraday Data\Portfolio -> Symbols
        //CymeRel -> CymeRel\Recycle Bin -> Recycle Bin\Portfolio -> Symbols
        private ListView listView;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private ContextMenu contextMenuSymbol;
        private MenuItem menuItemSymbolDelete;

        private MenuItem menuItem7;
        private MenuItem menuItemSymbolUpdate;
        private MenuItem menuItemSymbolUpdateNow;
        private MenuItem menuItemSymbolProperties;

        private ContextMenu contextMenuOffPortfolio;
        private ContextMenu contextMenuOffPortfolioHolder;

        private ContextMenu contextMenuOffSymbol;
        private MenuItem menuItemOffSymbolNewSymbol;

        private MenuItem menuItemOffPortfolioNewPortfolio;

        private MenuItem menuItemView;

        private ContextMenu contextMenuLiveSymbol;
        private MenuItem menuItemLiveSymbolUpdateNow;
        private MenuItem menuItemLiveSymbolDelete;

        private MenuItem menuItem22;
        private MenuItem menuItemLiveSymbolProperties;
        private MenuItem menuItemLiveSymbolViewTable;

        private MenuItem menuItem12;

        private MenuItem menuItem18;
        private MenuItem menuItemSymbolCut;
        private MenuItem menuItemSymbolCopy;

        public MenuItem menuItemOffSymbolPaste;
        public MenuItem menuItemOffPortfolioPaste;

        private MenuItem menuItemSymbolRename;

        private MenuItem menuItemLiveSymbolRename;
        private MenuItem menuItemViewChart;
        private MenuItem menuItemLiveSymbolViewChart;
        private MenuItem menuItemLiveSymbolUpdateStreaming;
        private MenuItem menuItemLiveSymbolUpdateStreamingStart;
        private MenuItem menuItemLiveSymbolUpdateStreamingStop;
        private MenuItem menuItemLiveSymbolUpdate;
        private MenuItem menuItemLiveSymbolView;
        private MenuItem menuItem24;
        private MenuItem menuItemViewTable;

        //array containing the column headers
        private string[] portfolioHeader = { "Portfolios", "Items" };
        /// <summary>
        /// Column order matches the sub-items AddStandardSymbolItem adds after the symbol name:
        /// Period, Last Updated, File Size.
        /// </summary>
        private string[] standardSymbolHeader = { "Symbol", "Period", "Last Updated", "File Size" };
        /// <summary>
        /// Column order matches the recycle bin branch of AddItem: data type, original location,
        /// date deleted.
        /// </summary>
        private string[] recycleHeader = { "Name", "Data Type", "Original Location", "Date Deleted" };
        /// <summary>
        /// Index 2 (Time) gets an "h" inserted by LoadLiveLastEntry, and index 7 (Change) sets the
        /// row colour in ColorCodeLiveRows.
        /// </summary>
        private string[] liveSymbolHeader = { "Stream  Symbol", "Date", "Time", "Open", "High", "Low", "Last", "Change", "Volume" };
        /// <summary>
        /// The symbol column is fixed at 100 pixels and Volume at 80; CreateHeader shares the
        /// remaining width among the seven -1 entries.
        /// </summary>
        private int[] liveSymbolHeaderWidths = { 100, -1, -1, -1, -1, -1, -1, -1, 80 }; // -1 are automatically resizable
        private string[] portfolioHolderHeader = { "Folders", "Items" };
        /// <summary>
        /// Set on a left single click over a row and cleared after listView_ItemCheck uses it, so
        /// only a toggle that follows a click on an item is saved.
        /// </summary>
        private bool isClickOnItem = false;
        /// <summary>
        /// True from a left single mouse down until mouse up; while it is set, listView_ItemCheck
        /// cancels check changes.
        /// </summary>
        private bool isClickOnFolder = false;
        /// <summary>
        /// Set by a left mouse down with two or more clicks; the next listView_ItemCheck reverts
        /// its change and clears the flag.
        /// </summary>
        private bool isDoubleClick = false;
        /// <summary>
        /// DateTime.Now.Ticks of the last attempt to start a label edit, read and updated by
        /// listView_BeforeLabelEdit.
        /// </summary>
        private long lastTimeTryToEdit = 0;

        /// <summary>
        /// Keeps the shared configuration and selection list and builds the standard symbol header;
        /// no event handlers can be attached yet, so ParentFolder is null and CreateHeader leaves
        /// checkboxes off.
        /// </summary>
        public ViewFolder(SystemConfig systemConfig, ArrayList selectedFolders, ChartMain chartMain): base()
        {
            InitializeComponent();

            this.systemConfig = systemConfig;
            this.selectedFolders = selectedFolders;

            CreateHeader(standardSymbolHeader, null);

            this.chartMain = chartMain;
        }

        /// <summary>
        /// Parameterless form that builds the same default header but leaves chartMain null.
        /// </summary>
        private ViewFolder(): base()
        {
            InitializeComponent();

            //create a instance of the default view with headers
            CreateHeader(standardSymbolHeader, null);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ViewFolder));
            this.listView = new System.Windows.Forms.ListView();
            this.contextMenuSymbol = new System.Windows.Forms.ContextMenu();
            this.menuItemSymbolUpdate = new System.Windows.Forms.MenuItem();
            this.menuItemSymbolUpdateNow = new System.Windows.Forms.MenuItem();
            this.menuItemView = new System.Windows.Forms.MenuItem();
            this.menuItemViewChart = new System.Windows.Forms.MenuItem();
            this.menuItemViewTable = new System.Windows.Forms.MenuItem();
            this.menuItem12 = new System.Windows.Forms.MenuItem();
            this.menuItemSymbolCut = new System.Windows.Forms.MenuItem();
            this.menuItemSymbolCopy = new System.Windows.Forms.MenuItem();
            this.menuItem18 = new System.Windows.Forms.MenuItem();
            this.menuItemSymbolDelete = new System.Windows.Forms.MenuItem();
            this.menuItemSymbolRename = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.menuItemSymbolProperties = new System.Windows.Forms.MenuItem();
            this.contextMenuOffPortfolio = new System.Windows.Forms.ContextMenu();
            this.menuItemOffPortfolioPaste = new System.Windows.Forms.MenuItem();
            this.menuItemOffPortfolioNewPortfolio = new System.Windows.Forms.MenuItem();
            this.contextMenuOffPortfolioHolder = new System.Windows.Forms.ContextMenu();
            this.contextMenuOffSymbol = new System.Windows.Forms.ContextMenu();
            this.menuItemOffSymbolPaste = new System.Windows.Forms.MenuItem();
            this.menuItemOffSymbolNewSymbol = new System.Windows.Forms.MenuItem();
            this.contextMenuLiveSymbol = new System.Windows.Forms.ContextMenu();
            this.menuItemLiveSymbolUpdate = new System.Windows.Forms.MenuItem();
            this.menuItemLiveSymbolUpdateNow = new System.Windows.Forms.MenuItem();
            this.menuItemLiveSymbolUpdateStreaming = new System.Windows.Forms.MenuItem();
            this.menuItemLiveSymbolUpdateStreamingStart = new System.Windows.Forms.MenuItem();
            this.menuItemLiveSymbolUpdateStreamingStop = new System.Windows.Forms.MenuItem();
            this.menuItemLiveSymbolView = new System.Windows.Forms.MenuItem();
            this.menuItemLiveSymbolViewChart = new System.Windows.Forms.MenuItem();
            this.menuItemLiveSymbolViewTable = new System.Windows.Forms.MenuItem();
            this.menuItem24 = new System.Windows.Forms.MenuItem();
            this.menuItemLiveSymbolDelete = new System.Windows.Forms.MenuItem();
            this.menuItemLiveSymbolRename = new System.Windows.Forms.MenuItem();
            this.menuItem22 = new System.Windows.Forms.MenuItem();
            this.menuItemLiveSymbolProperties = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
            // 
            // imageListIcons
            // 
            this.imageListIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListIcons.ImageStream")));
            // 
            // listView
            // 
            this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listView.HideSelection = false;
            this.listView.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.listView.Location = new System.Drawing.Point(0, 0);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(232, 104);
            this.listView.SmallImageList = this.imageListIcons;
            this.listView.TabIndex = 0;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listView_MouseDown);
            this.listView.DoubleClick += new System.EventHandler(this.listView_DoubleClick);
            this.listView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listView_MouseUp);
            this.listView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listView_KeyUp);
            this.listView.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listView_AfterLabelEdit);
            this.listView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_ColumnClick);
            this.listView.MouseLeave += new System.EventHandler(this.listView_MouseLeave);
            this.listView.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listView_BeforeLabelEdit);
            this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
            this.listView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listView_ItemCheck);
            // 
            // contextMenuSymbol
            // 
            this.contextMenuSymbol.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemSymbolUpdate,
            this.menuItemView,
            this.menuItem12,
            this.menuItemSymbolCut,
            this.menuItemSymbolCopy,
            this.menuItem18,
            this.menuItemSymbolDelete,
            this.menuItemSymbolRename,
            this.menuItem7,
            this.menuItemSymbolProperties});
            // 
            // menuItemSymbolUpdate
            // 
            this.menuItemSymbolUpdate.Index = 0;
            this.menuItemSymbolUpdate.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemSymbolUpdateNow});
            this.menuItemSymbolUpdate.Text = "Update";
            // 
            // menuItemSymbolUpdateNow
            // 
            this.menuItemSymbolUpdateNow.Index = 0;
            this.menuItemSymbolUpdateNow.Text = "Now";
            this.menuItemSymbolUpdateNow.Click += new System.EventHandler(this.menuItemUpdateNow_Click);
            // 
            // menuItemView
            // 
            this.menuItemView.Index = 1;
            this.menuItemView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemViewChart,
            this.menuItemViewTable});
            this.menuItemView.Text = "View";
            // 
            // menuItemViewChart
            // 
            this.menuItemViewChart.Index = 0;
            this.menuItemViewChart.Text = "Chart";
            this.menuItemViewChart.Click += new System.EventHandler(this.menuItemViewChart_Click);
            // 
            // menuItemViewTable
            // 
            this.menuItemViewTable.Index = 1;
            this.menuItemViewTable.Text = "Table";
            this.menuItemViewTable.Click += new System.EventHandler(this.menuItemViewTable_Click);
            // 
            // menuItem12
            // 
            this.menuItem12.Index = 2;
            this.menuItem12.Text = "-";
            // 
            // menuItemSymbolCut
            // 
            this.menuItemSymbolCut.Index = 3;
            this.menuItemSymbolCut.Text = "Cut";
            this.menuItemSymbolCut.Click += new System.EventHandler(this.menuItemCut_Click);
            // 
            // menuItemSymbolCopy
            // 
            this.menuItemSymbolCopy.Index = 4;
            this.menuItemSymbolCopy.Text = "Copy";
            this.menuItemSymbolCopy.Click += new System.EventHandler(this.menuItemCopy_Click);
            // 
            // menuItem18
            // 
            this.menuItem18.Index = 5;
            this.menuItem18.Text = "-";
            // 
            // menuItemSymbolDelete
            // 
            this.menuItemSymbolDelete.Index = 6;
            this.menuItemSymbolDelete.Text = "Delete";
            this.menuItemSymbolDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
            // 
            // menuItemSymbolRename
            // 
            this.menuItemSymbolRename.Index = 7;
            this.menuItemSymbolRename.Text = "Rename";
            this.menuItemSymbolRename.Click += new System.EventHandler(this.menuItemRename_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 8;
            this.menuItem7.Text = "-";
            // 
            // menuItemSymbolProperties
            // 
            this.menuItemSymbolProperties.Index = 9;
            this.menuItemSymbolProperties.Text = "Properties";
            this.menuItemSymbolProperties.Click += new System.EventHandler(this.menuItemProperties_Click);
            // 
            // contextMenuOffPortfolio
            // 
            this.contextMenuOffPortfolio.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemOffPortfolioPaste,
            this.menuItemOffPortfolioNewPortfolio});
            // 
            // menuItemOffPortfolioPaste
            // 
            this.menuItemOffPortfolioPaste.Index = 0;
            this.menuItemOffPortfolioPaste.Text = "Paste";
            this.menuItemOffPortfolioPaste.Click += new System.EventHandler(this.menuItemPaste_Click);
            // 
            // menuItemOffPortfolioNewPortfolio
            // 
            this.menuItemOffPortfolioNewPortfolio.Index = 1;
            this.menuItemOffPortfolioNewPortfolio.Text = "New Portfolio";
            this.menuItemOffPortfolioNewPortfolio.Click += new System.EventHandler(this.menuItemOffPortfolioNewPortfolio_Click);
            // 
            // contextMenuOffSymbol
            // 
            this.contextMenuOffSymbol.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemOffSymbolPaste,
            this.menuItemOffSymbolNewSymbol});
            // 
            // menuItemOffSymbolPaste
            // 
            this.menuItemOffSymbolPaste.Index = 0;
            this.menuItemOffSymbolPaste.Text = "Paste";
            this.menuItemOffSymbolPaste.Click += new System.EventHandler(this.menuItemPaste_Click);
            // 
            // menuItemOffSymbolNewSymbol
            // 
            this.menuItemOffSymbolNewSymbol.Index = 1;
            this.menuItemOffSymbolNewSymbol.Text = "New Symbol";
            this.menuItemOffSymbolNewSymbol.Click += new System.EventHandler(this.menuItemOffSymbolNewSymbol_Click);
            // 
            // contextMenuLiveSymbol
            // 
            this.contextMenuLiveSymbol.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemLiveSymbolUpdate,
            this.menuItemLiveSymbolView,
            this.menuItem24,
            this.menuItemLiveSymbolDelete,
            this.menuItemLiveSymbolRename,
            this.menuItem22,
            this.menuItemLiveSymbolProperties});
            this.contextMenuLiveSymbol.Popup += new System.EventHandler(this.contextMenuLiveSymbol_Popup);
            // 
            // menuItemLiveSymbolUpdate
            // 
            this.menuItemLiveSymbolUpdate.Index = 0;
            this.menuItemLiveSymbolUpdate.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemLiveSymbolUpdateNow,
            this.menuItemLiveSymbolUpdateStreaming});
            this.menuItemLiveSymbolUpdate.Text = "Update";
            // 
            // menuItemLiveSymbolUpdateNow
            // 
            this.menuItemLiveSymbolUpdateNow.Index = 0;
            this.menuItemLiveSymbolUpdateNow.Text = "Now";
            this.menuItemLiveSymbolUpdateNow.Click += new System.EventHandler(this.menuItemUpdateNow_Click);
            // 
            // menuItemLiveSymbolUpdateStreaming
            // 
            this.menuItemLiveSymbolUpdateStreaming.Index = 1;
            this.menuItemLiveSymbolUpdateStreaming.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemLiveSymbolUpdateStreamingStart,
            this.menuItemLiveSymbolUpdateStreamingStop});
            this.menuItemLiveSymbolUpdateStreaming.Text = "Streaming";
            // 
            // menuItemLiveSymbolUpdateStreamingStart
            // 
            this.menuItemLiveSymbolUpdateStreamingStart.Index = 0;
            this.menuItemLiveSymbolUpdateStreamingStart.Text = "Start";
            this.menuItemLiveSymbolUpdateStreamingStart.Click += new System.EventHandler(this.menuItemLiveSymbolUpdateStreamingStart_Click);
            // 
            // menuItemLiveSymbolUpdateStreamingStop
            // 
            this.menuItemLiveSymbolUpdateStreamingStop.Index = 1;
            this.menuItemLiveSymbolUpdateStreamingStop.Text = "Stop";
            this.menuItemLiveSymbolUpdateStreamingStop.Click += new System.EventHandler(this.menuItemLiveSymbolUpdateStreamingStop_Click);
            // 
            // menuItemLiveSymbolView
            // 
            this.menuItemLiveSymbolView.Index = 1;
            this.menuItemLiveSymbolView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemLiveSymbolViewChart,
            this.menuItemLiveSymbolViewTable});
            this.menuItemLiveSymbolView.Text = "View";
            // 
            // menuItemLiveSymbolViewChart
            // 
            this.menuItemLiveSymbolViewChart.Index = 0;
            this.menuItemLiveSymbolViewChart.Text = "Chart";
            this.menuItemLiveSymbolViewChart.Click += new System.EventHandler(this.menuItemLiveSymbolViewChart_Click);
            // 
            // menuItemLiveSymbolViewTable
            // 
            this.menuItemLiveSymbolViewTable.Index = 1;
            this.menuItemLiveSymbolViewTable.Text = "Table";
            this.menuItemLiveSymbolViewTable.Click += new System.EventHandler(this.menuItemViewTable_Click);
            // 
            // menuItem24
            // 
            this.menuItem24.Index = 2;
            this.menuItem24.Text = "-";
            // 
            // menuItemLiveSymbolDelete
            // 
            this.menuItemLiveSymbolDelete.Index = 3;
            this.menuItemLiveSymbolDelete.Text = "Delete";
            this.menuItemLiveSymbolDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
            // 
            // menuItemLiveSymbolRename
            // 
            this.menuItemLiveSymbolRename.Index = 4;
            this.menuItemLiveSymbolRename.Text = "Rename";
            this.menuItemLiveSymbolRename.Click += new System.EventHandler(this.menuItemRename_Click);
            // 
            // menuItem22
            // 
            this.menuItem22.Index = 5;
            this.menuItem22.Text = "-";
            // 
            // menuItemLiveSymbolProperties
            // 
            this.menuItemLiveSymbolProperties.Index = 6;
            this.menuItemLiveSymbolProperties.Text = "Properties";
            this.menuItemLiveSymbolProperties.Click += new System.EventHandler(this.menuItemProperties_Click);
            // 
            // ViewFolder
            // 
            this.Controls.Add(this.listView);
            this.Name = "ViewFolder";
            this.Size = new System.Drawing.Size(232, 104);
            this.ResumeLayout(false);

        }
        #endregion

      #region Event Handlers and Delegates

        //Gets the array list of the selected folders
        //Allows the receiving object to obtain the value of the parameter
        public ArrayList SelectedFolders
        {
            // Rebuilds the shared selectedFolders list from the ListView's selected rows on every
            // read, so a list returned earlier changes under its holder at the next read, and each
            // read costs one Folder.GetHash per selected row.
            get
            {
                selectedFolders.Clear();

                Folder folder;
                ListView.SelectedListViewItemCollection itemCollection = listView.SelectedItems;

                //Populate ArrayList with objects of type Folder
                for (int i = 0; i < itemCollection.Count; i++)
                {
                    // The Tag set in AddItem is the full virtual name, which is the key GetHash
                    // looks the folder up by.
                    folder = Folder.GetHash((string)itemCollection[i].Tag);
                    selectedFolders.Add(folder);
                }

                // Returns null, not an empty list, when nothing is selected; the shared list then
                // falls back to what the application selects (the tree's folder), never empty.
                if (selectedFolders.Count == 0)
                {
                    if (AppSelectedFolders != null) AppSelectedFolders();
                    return null;
                }
                else return selectedFolders;
            }
        }

        /// <summary>
        /// The folder whose children the list shows, found by asking the host for its selected tree
        /// node and looking up that node's FullPath; null while no SelectedTreeListItem handler is
        /// attached.
        /// </summary>
        public Folder ParentFolder
        {
            get
            {
                if ((SelectedTreeListItem != null))
                {
                    TreeNode node = SelectedTreeListItem();
                    Folder folder = Folder.GetHash(node.FullPath);
                    return folder;
                }
                else return null;
            }
        }

        //used by the context menu
        //and the paste method
        //must be public or this form won't display the list view
        public void PopulateListView(Folder folder, bool keepTopItem, bool forceNewHeader )
        {
            // don't refresh when this is empty --- nothnig to refresh
            if (folder == null) return;

            int i;
            string type;
            int topItem = 0;
            //manage header creation
            bool createHeader = true;

            // Remembers the index of the first visible row so the scroll position can be restored
            // after the rows are rebuilt; with no rows TopItem is null and the index stays 0.
            if (keepTopItem)
                //Retain top most item for scroll position
                if (listView.TopItem != null)
                    topItem = listView.TopItem.Index;


            try
            {
                // Columns are rebuilt unless forceNewHeader is false and the first selected row
                // shares its VirtualFolderPath with the folder shown. Each read of SelectedFolders
                // here rebuilds the list, and a read with nothing selected raises
                // AppSelectedFolders; any exception from the check leaves createHeader true.
                if (!forceNewHeader &&
                    (this.SelectedFolders != null) &&
                    this.SelectedFolders.Count > 0 &&
                    ((Folder)this.SelectedFolders[0]).VirtualFolderPath == folder.VirtualFolderPath) 
                    createHeader = false; 
            }
            catch { }



            //we need this to populate our listview with all the items and clear the old ones
            if (folder.subFolders.Count > 0)
                type = ((Folder)folder.subFolders[0]).FolderType;
            else  //if there aren't any sub folders we can pass on the current folder type
                switch (folder.FolderType)
                {
                    // With no children, the type a child would have is used, so an empty portfolio
                    // holder gets the portfolio layout and an empty portfolio the symbol layout;
                    // any other empty folder falls back to the portfolio layout.
                    case Folder.TYPE_PORTFOLIO_HOLDER:
                        type = Folder.TYPE_PORTFOLIO;
                        break;
                    case Folder.TYPE_PORTFOLIO:
                        type = Folder.TYPE_SYMBOL;
                        break;
                    default:
                        type = Folder.TYPE_PORTFOLIO;
                        break;
                }


            // Clearing between BeginUpdate and EndUpdate keeps the list from repainting row by row
            // while it is rebuilt.
            listView.BeginUpdate();
            listView.Items.Clear();

            // The child type decides header and menu: symbols go to PopulateSymbolFolder,
            // portfolios to PopulatePortfolioFolder, and holders or any unknown type to
            // PopulatePortfolioHolderFolder.
            switch (type)
            {
                case Folder.TYPE_SYMBOL:
                    PopulateSymbolFolder(ref folder, createHeader);
                    break;
                case Folder.TYPE_PORTFOLIO:
                    PopulatePortfolioFolder(ref folder, createHeader);
                    break;
                case Folder.TYPE_PORTFOLIO_HOLDER:
                    PopulatePortfolioHolderFolder(ref folder, createHeader);
                    break;
                default:
                    //unknown or undefined folder type
                    PopulatePortfolioHolderFolder(ref folder, createHeader);
                    break;
            }

            // EnsureVisible runs from the last row up to the saved index, so the final call
            // scrolls the old top row back into view; with 30 rows and topItem 12 the calls run
            // from 29 down to 12.
            if (keepTopItem)
                for (i = listView.Items.Count - 1; i >= topItem; i--)
                    listView.EnsureVisible(i);

            listView.EndUpdate();

            // Re-applies the stored sort when FolderSorting reports the folder as invalidated,
            // with toggle false so the direction is kept; SortRows asks the host to repopulate in
            // turn, so this round trip ends once Invalidated returns false.
            if (FolderSorting.Invalidated(this.ParentFolder)) SortRows(FolderSorting.SortedColumn(this.ParentFolder), false);
        }

        //We need to set the checkboxes for the currently selected folder.  
        public void RefreshCheckboxes()
        {
            // Only a live-data portfolio shows checkboxes, the same rule CreateHeader uses, so any
            // other folder is left alone.
            Folder folder = ParentFolder; 
            if (CymeRelFolder.DataType(folder) != CymeRelFolder.LIVE_DATA || folder.FolderType != Folder.TYPE_PORTFOLIO) return; 

            Folder currentFolder;
            LiveSettings liveSettings;
            for (int i = 0; i < listView.Items.Count; i ++)
            {
                // Each row's Checked comes from its saved LiveSettings.Play; these assignments
                // raise listView_ItemCheck, which only saves settings after a left click on an
                // item has set isClickOnItem.
                currentFolder = Folder.GetHash((string)listView.Items[i].Tag);
                liveSettings = new LiveSettings(currentFolder);
                listView.Items[i].Checked = liveSettings.Play;
            }
        }

        public void SelectAll()
        {
            for (int i = 0; i < listView.Items.Count; i++) listView.Items[i].Selected = true;
        }

        public void InvertSelection()
        {
            for (int i = 0; i < listView.Items.Count; i++) listView.Items[i].Selected = !listView.Items[i].Selected;
        }

        /// <summary>
        /// Appends rows for the last numNewItems children of the shown folder, which assumes new
        /// children were added at the end of subFolders, then asks the host to repopulate the list,
        /// keeping the scroll position and forcing new headers.
        /// </summary>
        private void AddItemsToListView(int numNewItems)
        {
            Folder subFolder;

            //This view may already be displayed, so we refresh it.
            //Add the new items to the listview

            Folder currentFolder = this.ParentFolder;

            if (numNewItems > 0)
            {
                listView.BeginUpdate();
                for (int i = 0; i < numNewItems; i++)
                {
                    // With 7 children and 2 new ones the indices read are 7 - 2 + 0 = 5 and 7 - 2
                    // + 1 = 6.
                    subFolder = (Folder)currentFolder.subFolders[currentFolder.subFolders.Count - numNewItems + i];
                    AddItem(ref subFolder);
                }
                listView.EndUpdate();
            }
            if (PopulateListViewExternal != null) PopulateListViewExternal(currentFolder, true, true, false);
        }

        /// <summary>
        /// Picks the recycle bin, live or standard symbol header by data kind and also puts the
        /// symbol context menu on the control before adding one row per child.
        /// </summary>
        private void PopulateSymbolFolder(ref Folder folder, bool createHeader)
        {
            if (createHeader)
                if (CymeRelFolder.DataType(folder) == "Recycle Bin") CreateHeader(recycleHeader, null);
                else if (CymeRelFolder.DataType(folder) == CymeRelFolder.LIVE_DATA) CreateHeader(liveSymbolHeader, liveSymbolHeaderWidths);
                else CreateHeader(standardSymbolHeader, null);

            //Set the context menu for this folder type and assign to current view
            this.ContextMenu = contextMenuSymbol;

            Folder subFolder;
            for (int i = 0; i < folder.subFolders.Count; i++)
            {
                subFolder = (Folder)folder.subFolders[i];
                AddItem(ref subFolder);
            }
        }

        /// <summary>
        /// Uses the recycle bin header inside the recycle bin and the portfolio header elsewhere;
        /// the control's ContextMenu is left as it was.
        /// </summary>
        private void PopulatePortfolioFolder(ref Folder folder, bool createHeader)
        {
            if (createHeader)
                if (CymeRelFolder.DataType(folder) == "Recycle Bin") CreateHeader(recycleHeader, null);
                else CreateHeader(portfolioHeader, null);


            Folder subFolder;
            for (int i = 0; i < folder.subFolders.Count; i++)
            {
                subFolder = (Folder)folder.subFolders[i];
                AddItem(ref subFolder);
            }
        }

        /// <summary>
        /// Uses the folder header and the portfolio holder context menu whatever the data kind.
        /// </summary>
        private void PopulatePortfolioHolderFolder(ref Folder folder, bool createHeader)
        {
            if (createHeader)  CreateHeader(portfolioHolderHeader, null);

            //Set the context menu for this folder type and assign to current view
            this.ContextMenu = contextMenuPortfolioHolder;

            Folder subFolder;
            for (int i = 0; i < folder.subFolders.Count; i++)
            {
                subFolder = (Folder)folder.subFolders[i];
                AddItem(ref subFolder);
            }

        }

        /// <summary>
        /// Builds one row for a folder: Text is the virtual name and Tag the full virtual name used
        /// to find the folder again. Live symbols get no icon (index -1); when
        /// Folder.folderEdit.Mode is 1 and SourcedFolder accepts the folder the cut icon is used,
        /// otherwise the normal icon. The sub-items added next must line up with the header the
        /// Populate methods chose.
        /// </summary>
        private void AddItem(ref Folder folder)
        {
            string temp;
            //Add a new ListViewItem to the browser view
            ListViewItem newItem = new ListViewItem();

            //The title of the listview item is the label without any suffixes
            newItem.Text = folder.VirtualFolderName;

            //The tag of the listview item contains the path to the file with the label and suffix
            newItem.Tag = folder.FullVirtualFolderName;

            //If live data view don't use no special icons
            if ((folder.FolderType == Folder.TYPE_SYMBOL) && (CymeRelFolder.DataType(folder) == CymeRelFolder.LIVE_DATA)) newItem.ImageIndex = -1;

            //Check to see if this symbol is declared a source symbol. If so, set an alternate icon unless it's an item copied during paste
            else if (Folder.folderEdit.Mode == 1 && SourcedFolder(folder)) newItem.ImageIndex = GetCutViewFolderIcon(folder);
            else newItem.ImageIndex = GetViewFolderIcon(folder);


            // Outside the recycle bin the sub-items depend on the folder type: symbols fill the
            // data columns, portfolios and holders get only an item count, and other types get no
            // sub-items.
            if (CymeRelFolder.DataType(folder) != "Recycle Bin")
                switch (folder.FolderType)
                {
                    case Folder.TYPE_SYMBOL:
                        if (CymeRelFolder.DataType(folder) == CymeRelFolder.LIVE_DATA) AddLiveSymbolItem(ref folder, ref newItem);
                        else AddStandardSymbolItem(ref folder, ref newItem);
                        break;
                    case Folder.TYPE_PORTFOLIO:
                    case Folder.TYPE_PORTFOLIO_HOLDER:
                        // A count of 1 reads "1 file"; any other count, such as 0 or 3, reads "0
                        // files" or "3 files".
                        temp = System.Convert.ToString(folder.subFolders.Count);
                        temp += (temp == "1" ? " file" : " files");
                        newItem.SubItems.Add(temp);
                        break;
                }
            else
            {
                // The original location shown is the folder's full physical name.
                temp = RecycleBin.GetDataType(folder.FolderRecycle);
                newItem.SubItems.Add(temp);

                temp = folder.FullPhysicalFolderName;
                newItem.SubItems.Add(temp);

                temp = RecycleBin.GetDateDeleted(folder.FolderRecycle);
                newItem.SubItems.Add(temp);
            }

            listView.Items.Add(newItem);
        }

        /// <summary>
        /// Fills the live columns from the last line of the symbol's data file and sets the
        /// checkbox from the saved LiveSettings.Play; with no usable last line the row gets a
        /// single "No data" cell.
        /// </summary>
        private void AddLiveSymbolItem(ref Folder folder, ref ListViewItem lvi)
        {
            string[] columns;
            LiveSettings liveSettings = new LiveSettings(folder);

            //display 'No Data' if there is no data
            columns = LoadLiveLastEntry(folder);
            if (columns != null)
            {
                // Index 0 is skipped because the symbol is already the row's Text, so fields 1 to
                // 8 become sub-items 1 to 8.
                for (int j = 1; j < columns.Length; j++)
                    lvi.SubItems.Add(columns[j]);
                ColorCodeLiveRows(columns, lvi);
            }
            else lvi.SubItems.Add("No data");

            //set checkbox status
            if (liveSettings.Play) lvi.Checked = true;
            else lvi.Checked = false;

        }

        /// <summary>
        /// Updates in place the row whose Tag matches the folder, rewriting only changed cells
        /// instead of rebuilding the list.
        /// </summary>
        public void RefreshLiveSymbol(Folder folder)
        {
            if (folder == null) return;
            if (CymeRelFolder.DataType(folder) != CymeRelFolder.LIVE_DATA) return;  //only do this for live data

            string[] columns;
            bool matchColumns = true;
            for (int i = 0; i < listView.Items.Count; i++)
                if ((string)(listView.Items[i].Tag) == folder.FullVirtualFolderName)
                {
                    columns = LoadLiveLastEntry(folder);
                    // If the file has no usable last line the loop stops and the row keeps its old
                    // cells.
                    if (columns == null) break;
                    //try loading column comparisons
                    try
                    {
                        // A row showing only "No data" has two cells, so reading SubItems[2]
                        // throws and the catch below rebuilds the row instead.
                        for (int j = 1; j < columns.Length; j++)
                            if (listView.Items[i].SubItems[j].Text != columns[j]) matchColumns = false;
                    }
                    catch
                    {
                        //otherwise try reloading this row
                        try
                        {
                            // Rebuilds the row by dropping every cell after the first and adding
                            // the live cells again; if even that throws, the row is skipped.
                            ListViewItem lvi = listView.Items[i];
                            while (lvi.SubItems.Count > 1) lvi.SubItems.RemoveAt(1);
                            AddLiveSymbolItem(ref folder, ref lvi);
                            listView.Items[i] = lvi;
                        }
                        catch { continue; }
                    }

                    //update row if columns don't match
                    if (!matchColumns)
                    {
                        try
                        {
                            // Only cells whose text differs are assigned; the row is then
                            // recoloured and only its bounds are invalidated, so only that row is
                            // repainted.
                            for (int j = 1; j < columns.Length; j++)
                                if (listView.Items[i].SubItems[j].Text != columns[j]) listView.Items[i].SubItems[j].Text = columns[j];
                            ColorCodeLiveRows(columns, listView.Items[i]);
                            listView.Invalidate(listView.Items[i].Bounds);
                        }
                        catch { }
                    }
                }


        }

        /// <summary>
        /// Colours the row by field 7, the Change value: green above zero, red below and orange at
        /// zero. LoadLiveLastEntry does not turn that field into "-", so a zero change reaches here
        /// as "0".
        /// </summary>
        private void ColorCodeLiveRows(string[] columns, ListViewItem lvi)
        {
            float val = (float)System.Convert.ToDouble(columns[7]);
            if (val > 0) lvi.ForeColor = Color.Green;
            else if (val < 0) lvi.ForeColor = Color.Red;
            else if (val == 0) lvi.ForeColor = Color.Orange;
        }

        /// <summary>
        /// Reads the symbol's data file and returns its last non-blank line split into
        /// NUM_LIVE_COLUMNS display strings, or null when the file is empty or that line does not
        /// have exactly nine comma-separated fields. Element 0 is not filled; callers take the
        /// symbol from the row text.
        /// </summary>
        private string[] LoadLiveLastEntry(Folder folder)
        {
            char quoteDelimiter = '"';
            char subsDelim = ' ';
            string[] raw = null;
            string[] columnsTemp = null;
            string[] columns = new string[NUM_LIVE_COLUMNS];

            // With an empty physical name the file is not read, and an array of nine nulls is
            // returned rather than null.
            if (folder.FullPhysicalFolderName != "")
            {
                //read the file
                raw = FileTextIO.Load(folder.FullPhysicalFolderName);
                // A missing file, no lines, or a single empty line all count as no data.
                if (raw == null || raw.Length == 0 || (raw.Length == 1 && raw[0] == "")) return null;

                //find the last entry
                for (int i = raw.Length - 1; i >= 0; i--)
                    if (raw[i].Trim() != "")
                    {
                        // Quotes are turned into spaces before splitting on commas and the fields
                        // are trimmed later, so "ABC" in quotes and ABC give the same field.
                        columnsTemp = raw[i].Replace(quoteDelimiter, subsDelim).Split(',');
                        break;
                    }

                // After the count check, the Time field at index 2 is trimmed and gets an "h" two
                // characters before its end, so 0935 becomes 09h35; a field shorter than two
                // characters makes Insert throw, and the empty catch leaves it unchanged.
                if (columnsTemp == null || columnsTemp.Length != NUM_LIVE_COLUMNS) return null;

                // Column 0 = Symbol
                try { columnsTemp[2] = columnsTemp[2].Trim().Insert(columnsTemp[2].Trim().Length - 2, "h"); }
                catch
                {; }

                //we can now attack the '0' values --> '-'
                for (int i = 1; i < columnsTemp.Length; i++)
                {
                    // A field that is exactly "0" shows as "-", except Change at index 7, which
                    // must stay numeric for ColorCodeLiveRows; so a zero volume shows "-" but a
                    // zero change shows "0".
                    columns[i] = columnsTemp[i].Trim();
                    if (columns[i] == "0" && i != 7) columns[i] = "-";
                }
            }
            return columns;
        }
        
        /// <summary>
        /// Adds Period, Last Updated and File Size, taking date and size from the archive file
        /// named by CymeRelFolder.GetArchiveFilename rather than from the data file; nothing is
        /// added when the physical name is empty.
        /// </summary>
        private void AddStandardSymbolItem(ref Folder folder, ref ListViewItem lvi)
        {
            //show symbol data info
            if (folder.FullPhysicalFolderName != "")
            {
                string temp;

                FileInfo fileInfo = new FileInfo(folder.FullPhysicalFolderName);
                FileInfo systemArchive = new FileInfo(CymeRelFolder.GetArchiveFilename(folder.FullPhysicalFolderName));

                // Column: Period
                temp = "";
                // Daily data reads "Daily", intraday data reads FolderInfo plus minutes, and any
                // other data kind leaves the Period cell empty.
                switch ((CymeRelFolder.DataType(folder)))
                {
                    case CymeRelFolder.DAILY_DATA:
                        temp = "Daily";
                        break;
                    case CymeRelFolder.INTRADAY_DATA:
                        // FolderInfo 1 gives "1 minute"; 5 gives "5 minutes".
                        temp = folder.FolderInfo.ToString();
                        temp += (temp == "1" ? " minute" : " minutes");
                        break;
                }
                lvi.SubItems.Add(temp);

                // Third Column: Last Updated
                if (systemArchive.Exists)
                    temp = systemArchive.LastWriteTime.ToShortDateString() + "  " + systemArchive.LastWriteTime.ToShortTimeString();
                else temp = "Unavailable";
                lvi.SubItems.Add(temp);


                // Fourth Column: File Size
                if (systemArchive.Exists)
                {
                    // Size is in thousands of bytes rounded down: 1,234,567 bytes gives 1234,
                    // shown as "1,234 KB"; 500 bytes round to 0 but are shown as "1 KB", while an
                    // empty archive shows "0 KB".
                    int kbytes = (int)Math.Floor(systemArchive.Length / 1000F);
                    temp = System.Convert.ToString(kbytes);
                    if (kbytes >= 1000) temp = temp.Insert(temp.Length - 3, ",");
                    if (kbytes == 0 && systemArchive.Length > 0) temp = "1";
                    temp += " KB";
                }
                else temp = "Unavailable";
                lvi.SubItems.Add(temp);
            }
        }

        /// <summary>
        /// Replaces every column with one per header entry and sets widths, turning checkboxes on
        /// only for a live-data portfolio. Positive entries in columnWidths are kept as fixed
        /// widths; the rest share what is left of the list width after a 25-pixel margin for the
        /// scroll bar. A null or wrongly sized columnWidths gives every column an equal share.
        /// </summary>
        private void CreateHeader(string[] header, int[] columnWidths)
        {
            int i;
            int columnWidth;
            int availableWidth;
            int numFlexibleColumns = 0;
            Folder folder = this.ParentFolder;

            ColumnHeader columnHeader;

            listView.BeginUpdate();
            //delete current columns
            listView.Columns.Clear();

            if (folder != null && CymeRelFolder.DataType(folder) == CymeRelFolder.LIVE_DATA && folder.FolderType == Folder.TYPE_PORTFOLIO) listView.CheckBoxes = true;
            else listView.CheckBoxes = false;

            //leave enough space for the scroll bar
            availableWidth = listView.Width - 25;

            //divide equally
            columnWidth = availableWidth / header.Length;
            // With the control 232 pixels wide and four headers, each equal share is (232 - 25) /
            // 4 = 51 pixels.
            int fixedWidthAllocated = 0;
            int available = 0;

            //if columnWidths == null there are no fixed columns width
            if (columnWidths == null || columnWidths.Length != header.Length)
            {
                columnWidths = new int[header.Length];
                for (i = 0; i < header.Length; i++)
                    columnWidths[i] = columnWidth;
            }

            // numFlexibleColumns counts the columns given a positive width, and
            // fixedWidthAllocated sums their widths.
            for (i = 0; i < header.Length; i++)
                if (columnWidths[i] > 0)
                {
                    fixedWidthAllocated += columnWidths[i];
                    numFlexibleColumns++;
                }


            // For the live header in a list 525 pixels wide, 500 pixels are available, 100 + 80 =
            // 180 go to the two fixed columns, and each of the seven -1 columns gets (500 - 180) /
            // 7 = 45 pixels.
            if (numFlexibleColumns != header.Length)
            {
                columnWidth = (availableWidth - fixedWidthAllocated) / (header.Length - numFlexibleColumns);
                for (i = 0; i < header.Length; i++)
                    if (columnWidths[i] <= 0)
                        columnWidths[i] = columnWidth;
            }

            for (i = 0; i < header.Length; i++)
            {
                columnHeader = new ColumnHeader();
                // The header text carries FolderSorting's direction mark for that column, so
                // headers must be rebuilt to show a new direction.
                columnHeader.Text = header[i] + "  " + FolderSorting.GetSortingDirection(this.ParentFolder, i);
                columnHeader.Width = columnWidths[i];
                listView.Columns.Add(columnHeader);
            }

            listView.EndUpdate();
        }

        /// <summary>
        /// Reports the first selected row's folder to the host, or the shown folder when nothing is
        /// selected; reading SelectedFolders with nothing selected also raises AppSelectedFolders.
        /// </summary>
        private void listView_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (MainFormOptions != null)
            {
                ArrayList selected = this.SelectedFolders;
                if (selected != null)
                    MainFormOptions((Folder)selected[0]);
                else MainFormOptions(this.ParentFolder);
            }
        }

        /// <summary>
        /// Chooses the context menu before the right-click menu appears and records left-click
        /// state for listView_ItemCheck. The menu depends on whether a row is under the pointer,
        /// the shown folder's type and its data kind.
        /// </summary>
        private void listView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            Folder folder = this.ParentFolder;

            ListViewItem item = listView.GetItemAt(e.X, e.Y);

            isClickOnItem = false; // this determines if the click is on empty space (i.e no item)

            isDoubleClick = false;
            if (e.Button == MouseButtons.Left && e.Clicks >= 2)
                isDoubleClick = true;

            // Label editing is switched on at every mouse down and off again after a successful
            // rename in listView_AfterLabelEdit; listView_BeforeLabelEdit decides whether an edit
            // may start.
            listView.LabelEdit = true;
            //We need to determine what was right clicked on and display the proper context menu
            if (e.Button == MouseButtons.Right)
            {
                this.Cursor = Cursors.WaitCursor;

                // A click on empty space gets the paste and new-item menu for a holder or a
                // portfolio, and EditOptions lets the host enable or disable its items; other
                // folder types get the holder's empty-space menu.
                if (item == null)
                {
                    switch (folder.FolderType)
                    {
                        case Folder.TYPE_PORTFOLIO_HOLDER:  //we need to disable the paste when nothing has been selected.
                            this.ContextMenu = contextMenuOffPortfolio;
                            if (EditOptions != null) EditOptions(folder);
                            break;
                        case Folder.TYPE_PORTFOLIO:  //we need to disable the paste when nothing has been selected.
                            this.ContextMenu = contextMenuOffSymbol;
                            if (EditOptions != null) EditOptions(folder);
                            break;
                        default:
                            this.ContextMenu = contextMenuOffPortfolioHolder;
                            break;
                    }

                    // Empty space in the recycle bin shows no context menu.
                    if (CymeRelFolder.DataType(folder) == "Recycle Bin") this.ContextMenu = null;
                }
                else if (folder != null)
                {
                    // The row under the pointer is the one its menu acts on, wherever on the row
                    // the click falls; a row already selected keeps the selection as it is.
                    if (!item.Selected)
                    {
                        listView.SelectedItems.Clear();
                        item.Selected = true;
                    }

                    // On a row, the menu depends on what the shown folder holds: a holder's rows
                    // are portfolios, whose menu comes from the data kind; a portfolio's rows are
                    // symbols, whose menu comes from the parent's name.
                    switch (folder.FolderType)
                    {
                        case Folder.TYPE_PORTFOLIO_HOLDER:
                            switch (CymeRelFolder.DataType(folder))
                            {
                                case CymeRelFolder.DAILY_DATA:
                                    this.ContextMenu = contextMenuDailyPortfolio;
                                    break;
                                case CymeRelFolder.INTRADAY_DATA:
                                    this.ContextMenu = contextMenuIntradayPortfolio;
                                    break;
                                case CymeRelFolder.LIVE_DATA:
                                    this.ContextMenu = contextMenuLivePortfolio;
                                    // For live portfolios the start and stop items are also set
                                    // from the host's first selected folder before the menu shows.
                                    menuItemLiveStartStopHelper((Folder)this.AppSelectedFolders()[0], 2);
                                    break;
                                case "Recycle Bin":
                                    this.ContextMenu = contextItemRecyclePortfolio;
                                    break;
                            }
                            break;
                        case Folder.TYPE_PORTFOLIO:
                            // The data kind is read from the parent's virtual name, so symbols in
                            // a live portfolio get the live symbol menu and recycled ones the
                            // recycle menu.
                            switch (folder.folderParent.VirtualFolderName)
                            {
                                case CymeRelFolder.LIVE_DATA:
                                    this.ContextMenu = contextMenuLiveSymbol;
                                    break;
                                case "Recycle Bin":
                                    this.ContextMenu = contextItemRecyclePortfolio;
                                    break;
                                default:
                                    this.ContextMenu = contextMenuSymbol;
                                    break;
                            }

                            break;
                        default:
                            // Any other shown folder lists holders: the recycle bin gets its own
                            // menu and every other folder the portfolio holder menu.
                            switch (folder.VirtualFolderName)
                            {
                                case "Recycle Bin":
                                    this.ContextMenu = contextMenuRecyclePortfolioHolder;
                                    break;
                                default:
                                    this.ContextMenu = contextMenuPortfolioHolder;
                                    break;
                            }
                            break;
                    }
                }

                this.Cursor = Cursors.Arrow;
            }
            else if (e.Button == MouseButtons.Left && e.Clicks == 1)
            {
                isClickOnFolder = true; //we need this to control the select multiple checkbox
                if (item != null) isClickOnItem = true; // leave this is, it's for the click on empty space (i.e no item)
            }
        }


        /// <summary>
        /// Opens a chart for a symbol row and asks the host to expand any other folder in the tree;
        /// Enter in listView_KeyUp takes the same path.
        /// </summary>
        private void listView_DoubleClick(object sender, System.EventArgs e)
        {
            if (listView.SelectedItems.Count == 0) return;

            ListViewItem selected = listView.SelectedItems[0];
            if (selected != null)
            {
                Folder folder = Folder.GetHash((string)selected.Tag);

                if (folder.FolderType == Folder.TYPE_SYMBOL)
                    menuItemViewChart_Click(null, null);
                else if (ExpandTreeList != null) ExpandTreeList(folder);
            }
        }

        /// <summary>
        /// Pastes into the host's selected folder rather than the list's selected row; its first
        /// element is the target.
        /// </summary>
        private void menuItemPaste_Click(object sender, System.EventArgs e)
        {
            //a portfolio needs to be selected first

            ArrayList selected = this.AppSelectedFolders();

            Paste(selected);
        
        }


        /// <summary>
        /// Pastes the cut or copied folders into the first element of selectedFolders and brings
        /// list and tree up to date. The child count taken before the paste is compared with the
        /// count after to find how many rows to add. Icons are reset and CutIcon is raised with
        /// null once the paste is attempted, so cut marks disappear even when it returns -1.
        /// </summary>
        public void Paste(ArrayList selectedFolders)
        {
            if (selectedFolders == null || selectedFolders.Count == 0) return;

            //Keep old number of child nodes to tally the newly added nodes
            int oldNumChild = ((Folder)selectedFolders[0]).subFolders.Count;

            // The symbol limit is checked before anything is changed; over the limit only a
            // message is shown.
            if (ViewCommon.ExceedMaxSymbols(selectedFolders))
            {
                MessageBox.Show("Maximum number of symbols exceeded for the lite version.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            int result = FolderEdit.Paste((Folder)selectedFolders[0]);
            ResetIcons();
            if (CutIcon != null) CutIcon(null);

            if (result == -1) return;

            // Folders copied by the paste are handed to Update.Format before the views are
            // refreshed.
            if (Folder.folderEdit.CopiedFolders != null && Folder.folderEdit.CopiedFolders.Count > 0) global::CymeRel.Update.Format(Folder.folderEdit.CopiedFolders, true);

            // now we add any new children to the treeview.
            int currentNumChild = ((Folder)selectedFolders[0]).subFolders.Count;
            // A portfolio with 4 symbols that holds 6 after the paste gives 2 new rows.
            int numNewItems = currentNumChild - oldNumChild;

            // Result 0 appends only the new rows; any other result except -1 repopulates the whole
            // list without keeping the scroll position.
            if (result == 0) AddItemsToListView(numNewItems);
            else
            {
                Folder currentFolder = (Folder)selectedFolders[0];
                if (PopulateListViewExternal != null) PopulateListViewExternal(currentFolder, false, false, true);
            }

            // The tree is redrawn and expanded at the host's selected folder, read again after the
            // paste.
            if (PopulateTreeList != null) PopulateTreeList((Folder)this.AppSelectedFolders()[0], false);
            if (ExpandTreeList != null) ExpandTreeList((Folder)this.AppSelectedFolders()[0]);
        }
        /// <summary>
        /// Opens the new-symbol dialog for a portfolio and returns true when it gave back an array,
        /// false when it gave back null.
        /// </summary>
        private bool AddNewSymbol(Folder parent)
        {
            string[] error = ViewCommon.NewSymbolDlg(parent);
            if (error != null)
            {
                // The length of the returned array is taken as the number of symbols added; a
                // portfolio that the list does not show is only refreshed there.
                if (parent == this.ParentFolder) AddItemsToListView(error.Length);
                else if (PopulateListViewExternal != null) PopulateListViewExternal(this.ParentFolder, true, true, false);
                // LiveUpdateOptions with true asks the host to bring the checkboxes in line with
                // the saved live settings.
                if (LiveUpdateOptions != null) LiveUpdateOptions(true);
            }
            else return false;

            return true;
        }

        private void menuItemOffSymbolNewSymbol_Click(object sender, System.EventArgs e) => AddNewSymbol(this.ParentFolder);


        /// <summary>
        /// Adds symbols to the single selected row's folder when it is a portfolio, otherwise to
        /// the shown folder, and then expands the selected row's folder in the tree.
        /// </summary>
        public override void menuItemPortfolioNewSymbol_Click(object sender, System.EventArgs e)
        {
            if (this.SelectedFolders.Count > 1)
            {
                MessageBox.Show("Select only one portfolio.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Folder folder = (Folder)this.SelectedFolders[0];

            if (!AddNewSymbol(folder.FolderType == Folder.TYPE_PORTFOLIO ? folder : this.ParentFolder)) return;

            if (ExpandTreeList != null) ExpandTreeList((Folder)folder); 
        }

        /// <summary>
        /// Creates a portfolio under the first selected row, or under the shown folder when no row
        /// is selected, then redraws and expands the tree there and repopulates the list for that
        /// folder.
        /// </summary>
        private void menuItemOffPortfolioNewPortfolio_Click(object sender, System.EventArgs e)
        {

            ArrayList selectedFolders = this.SelectedFolders;

            Folder folder;
            if (selectedFolders == null) folder = this.ParentFolder; 
            else folder = (Folder)this.SelectedFolders[0]; 

            Folder newFolder = ViewCommon.NewPortfolioDlg(folder); 
            if (newFolder == null) return;

            // Add a folder if we have a created a new directory
            if (PopulateTreeList != null) PopulateTreeList(folder, false);
            if (ExpandTreeList != null) ExpandTreeList(folder);
            if (PopulateListViewExternal != null) PopulateListViewExternal(folder, true, true, false); 
        }


        /// <summary>
        /// Refuses a multiple selection, then shares the portfolio creation path above.
        /// </summary>
        public override void menuItemPortfolioHolderNewPortfolio_Click(object sender, EventArgs e)
        {
            if (this.SelectedFolders.Count > 1)
            {
                MessageBox.Show("Select only one portfolio holder.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            menuItemOffPortfolioNewPortfolio_Click(sender, e); 
        }

        /// <summary>
        /// Delete inside the recycle bin goes to the erase handler, elsewhere to
        /// menuItemDelete_Click; Enter acts as a double click.
        /// </summary>
        private void listView_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Delete:
                    if (this.SelectedFolders != null && CymeRelFolder.DataType((Folder)this.SelectedFolders[0]) == "Recycle Bin") menuItemRecyclePortfolioErase_Click(null, null);
                    else menuItemDelete_Click(null, null);
                    break;

                case Keys.Enter:
                    listView_DoubleClick(null, null);
                    break;
            }
        }

        /// <summary>
        /// Deletes the selected rows' folders after two checks: something must be selected, and the
        /// first selected folder must not be a permanent folder.
        /// </summary>
        public override void menuItemDelete_Click(object sender, System.EventArgs e)
        {
            ListView.SelectedListViewItemCollection selectedItems = listView.SelectedItems;
            if (selectedItems.Count == 0)
            {
                MessageBox.Show("Select folder(s) to delete.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Folder parent;
            Folder currentFolder = (Folder)this.SelectedFolders[0];

            // Only the first selected folder is tested, and the message turns plural when more
            // than one row is selected.
            if (ViewCommon.PermanentFolder((Folder)this.SelectedFolders[0]))
            {
                string s = (this.SelectedFolders.Count > 1 ? "s" : "");
                MessageBox.Show("This folder" + s + " my not be delete.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The same FolderEdit.Delete call is used inside and outside the recycle bin; only its
            // third argument differs, true outside and false inside.
            if (CymeRelFolder.DataType((Folder)this.SelectedFolders[0]) != "Recycle Bin")
                parent = FolderEdit.Delete(this.SelectedFolders, true, true);
            else parent = FolderEdit.Delete(this.SelectedFolders, true, false);

            // A null parent from FolderEdit.Delete means nothing is refreshed.
            if (parent != null)
            {
                // Remove a folder if we have a deleted a folder
                if (PopulateListViewExternal != null) PopulateListViewExternal(parent, true, false, false);
                // The tree is redrawn at the parent unless it is a portfolio, and the recycle bin
                // node is redrawn in every case.
                if (parent.FolderType != (Folder.TYPE_PORTFOLIO))
                    if (PopulateTreeList != null) PopulateTreeList(parent, false);
                Folder folder = Folder.GetHash(CymeRelFolder.RECYCLE_FULL_VIRTUAL_FOLDER_NAME);
                if (PopulateTreeList != null) PopulateTreeList(folder, false);
            }
        }

        /// <summary>
        /// Shows one modal Properties dialog after another for each folder the host reports as
        /// selected, disposing each before the next opens.
        /// </summary>
        public override void menuItemProperties_Click(object sender, System.EventArgs e)
        {
            ArrayList selectedFolders = this.AppSelectedFolders();
            for (int i = 0; i < selectedFolders.Count; i++)
            {
                Folder folder = (Folder)selectedFolders[i];
                Properties properties = new Properties(ref folder);
                properties.ShowDialog();
                properties.Dispose();
            }
        }

        //We need to disable rename when more than one item is selected
        public override void menuItemRename_Click(object sender, System.EventArgs e)
        {
            // Rename works on exactly one selected row: more than one or none shows an error and
            // no edit starts.
            ListView.SelectedListViewItemCollection selectedItems = listView.SelectedItems;
            if (selectedItems.Count > 1)
            {
                MessageBox.Show("You can not rename multiple labels at the same time.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            else if (selectedItems.Count == 0)
            {
                MessageBox.Show("Select a folder to rename.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return; 
            }

            if (selectedItems != null)
            {
                // LabelEdit must be on before BeginEdit, because the ListView only starts an edit
                // while label editing is enabled.
                listView.LabelEdit = true;
                selectedItems[0].BeginEdit();
            }
        }

        private void listView_BeforeLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
        {

            // a little bit of a hack to prevent a condition in which the col
            // editor apears even though single click edit is disabled

            long timeSinceLastTryToEdit = System.DateTime.Now.Ticks;
            // DateTime ticks are 100 ns, so this window cancels an edit that starts between 0.3 s
            // and 1 s after the previous try to edit.
            if (timeSinceLastTryToEdit - lastTimeTryToEdit > 3000000 && timeSinceLastTryToEdit - lastTimeTryToEdit < 10000000)
            {
                e.CancelEdit = true;
            }
            // The time of each try is stored whether or not it was cancelled, so the window is
            // measured from the latest try.
            lastTimeTryToEdit = timeSinceLastTryToEdit;

            Folder currentFolder = (Folder)this.SelectedFolders[0];

            // Permanent folders are refused whatever the timing.
            if (ViewCommon.PermanentFolder(currentFolder)) e.CancelEdit = true; 
         
        }

        /// <summary>
        /// Checks the typed label and, when it passes, renames the folder: for a symbol the data
        /// and archive files on disk and then the virtual name, for anything else through the
        /// host's RefreshEditNode. Every rejection sets CancelEdit so the old text comes back.
        /// </summary>
        private void listView_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
        {
            Folder folder = (Folder)this.SelectedFolders[0];

            // The row index is taken first so its Tag can be updated once the folder's full name
            // has changed.
            int index = listView.SelectedIndices[0];
            //user cancels the label edit
            if (e.Label == null)
            {
                // Label is null when the edit is cancelled or the text was left unchanged, so
                // nothing is done.
                e.CancelEdit = true;
                return;
            }
            else
            {
                //Validate its integret. i.e. The label is not blank.
                //Verify this label does not contain illegal characters
                string edittedLabel = e.Label.Trim();
                if (edittedLabel.Length > 0)
                {
                    if (NewSymbol.ValidateFilename(edittedLabel) == "") {; }
                    else
                    {
                        e.CancelEdit = true;
                        MessageBox.Show("Invalid character in the label.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                else
                {
                    e.CancelEdit = true;
                    MessageBox.Show("Invalid label. The label cannot be blank", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                //check to see if the folder label already exists
                //must use e.Label to check against the indexed value of the name being renamed
                //must also change the name of the physical file.
                if (folder.FolderType == Folder.TYPE_SYMBOL)
                {
                    string addSuffix = "";
                    string physicalFolder;

                    // Finds the suffix between the virtual name and FolderInfo inside the physical
                    // name; if the virtual name is not found, IndexOf gives -1 and index1 becomes
                    // its length minus one, which fails the first test and leaves the suffix
                    // empty.
                    int index1 = folder.PhysicalFolderName.IndexOf(folder.VirtualFolderName) + folder.VirtualFolderName.Length;
                    int index2 = folder.PhysicalFolderName.IndexOf(folder.FolderInfo);
                    if (index1 >= folder.VirtualFolderName.Length & index2 - index1 >= 0)
                        addSuffix = folder.PhysicalFolderName.Substring(index1, index2 - index1);
                    // The would-be physical name, built with the label in upper case, is only used
                    // to test for a duplicate in the same portfolio before anything is renamed.
                    physicalFolder = NewSymbol.ComposePhysicalFolderName(CymeRelFolder.DataType(folder),
                                                                         edittedLabel.ToUpper(),
                                                                         FormatData.GetFileExtension(folder.folderParent.FolderFormat),
                                                                         folder.FolderInfo,
                                                                         addSuffix);

                    //check to see if this symbol name already exist.
                    if (Folder.folderEdit.PhysicalFolderNameAlreadyExist(physicalFolder, folder.folderParent) != null)
                    {
                        MessageBox.Show("The symbols already exist in the portfolio.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        e.CancelEdit = true;
                        return;
                    }
                }
                //a portfolio folder
                else if (folder.FolderType == Folder.TYPE_PORTFOLIO)
                {
                    //check to see if this portfolio already exist.
                    if (Folder.folderEdit.VirtualFolderNameAlreadyExist(edittedLabel, folder.folderParent) != null)
                    {
                        MessageBox.Show("The portfolio already exist.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        e.CancelEdit = true;
                        return;
                    }
                }
                //end verify this symbol name already exist

                listView.LabelEdit = false;

                if (folder.FolderType == Folder.TYPE_SYMBOL)
                {
                    // The new physical name keeps everything past the old virtual name's length,
                    // which assumes the physical name starts with the virtual name: ABC.csv
                    // renamed to XYZ becomes XYZ.csv.
                    string fullPhysOldName = folder.FullPhysicalFolderName;
                    // Only the symbol part at the start of the physical name changes; the rest,
                    // the extension with it, stays.
                    folder.PhysicalFolderName = edittedLabel + folder.PhysicalFolderName.Substring(folder.VirtualFolderName.Length);

                    // The data file and its archive file are both renamed from names built on the
                    // old path, and only then does the virtual name follow.
                    FolderEdit.RenameFile(fullPhysOldName, folder.FullPhysicalFolderName);
                    FolderEdit.RenameFile(CymeRelFolder.GetArchiveFilename(fullPhysOldName), CymeRelFolder.GetArchiveFilename(folder.FullPhysicalFolderName));
                    folder.RenameVirtualFolderName(edittedLabel);
                }
                else
                {
                    if (RefreshEditNode != null) if (folder.FolderType != Folder.TYPE_SYMBOL) RefreshEditNode(folder, edittedLabel);
                }

                // The Tag is reset to the folder's current full name so later Folder.GetHash
                // lookups for this row find the folder.
                listView.Items[index].Tag = folder.FullVirtualFolderName;
            }
        }
    
        /// <summary>
        /// Updates the folders the host reports as selected through ViewCommon.UpdateNow, then
        /// repopulates the list at the shown folder without keeping the scroll position; with a
        /// null selection nothing happens.
        /// </summary>
        public override void menuItemUpdateNow_Click(object sender, System.EventArgs e)
        {
            ArrayList selectedFolders = this.AppSelectedFolders();
            if (selectedFolders != null)
            {
                ViewCommon commerical = new ViewCommon();
                commerical.UpdateNow(systemConfig, selectedFolders, true);
                if (PopulateListViewExternal != null) PopulateListViewExternal(this.ParentFolder, false, false, false);
            }
        }

        /// <summary>
        /// Passes the list's selected folders, null when no row is selected, with the system
        /// configuration to the chart dialog.
        /// </summary>
        private void menuItemViewChart_Click(object sender, System.EventArgs e) => chartMain.DisplayChartDlg(SelectedFolders, systemConfig);

        private void menuItemLiveSymbolViewChart_Click(object sender, System.EventArgs e) => menuItemViewChart_Click(sender, e);

        /// <summary>
        /// Opens each folder in the selectedFolders field with the application the shell links to
        /// its file type; the field is used as last filled, without a new read of SelectedFolders.
        /// </summary>
        public void menuItemViewTable_Click(object sender, System.EventArgs e)
        {
            Process process;
            string fileExtension = "";
            Folder folder = ParentFolder;
            for (int i = 0; i < selectedFolders.Count; i++)
            {
                try
                {
                    // The extension comes from the shown folder's format and only appears in the
                    // error message.
                    fileExtension = StockData.FormatData.GetFileExtension(folder.FolderFormat);
                    string data = ((Folder)selectedFolders[i]).FullPhysicalFolderName; 
                    process = Process.Start(data);
                }
                catch
                {
                    // The first folder that fails to open shows one message and ends the loop.
                    MessageBox.Show("File not found or there is no application associated with the '" 
                        + fileExtension + "' file type", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                }
            }
        }

        /// <summary>
        /// Erases the recycle bin's first child until none are left, so the loop ends only once
        /// each RecycleBin.Erase call has taken that child out of subFolders; the recycle bin node
        /// in the tree is then redrawn.
        /// </summary>
        protected override void menuItemRecyclePortfolioHolderEmpty_Click(object sender, System.EventArgs e)
        {
            Folder folder = Folder.GetHash(CymeRelFolder.RECYCLE_FULL_VIRTUAL_FOLDER_NAME);
            while (folder.subFolders.Count > 0) RecycleBin.Erase((Folder)folder.subFolders[0]);
            if (PopulateTreeList != null) PopulateTreeList(folder, false);
        }

        protected override void menuItemRecyclePortfolioErase_Click(object sender, System.EventArgs e)
        {
            // The parent is taken before erasing so the list and tree can be refreshed at it
            // afterwards.
            Folder folder = ((Folder)this.SelectedFolders[0]).folderParent;
            for (int i = 0; i < this.SelectedFolders.Count; i++) RecycleBin.Erase((Folder)this.SelectedFolders[i]);

            if (PopulateListViewExternal != null) PopulateListViewExternal(folder, false, false, false);
            if ((PopulateTreeList != null) && (folder != null)) PopulateTreeList(folder, false);
        }


        protected override void menuItemRecyclePortfolioRestore_Click(object sender, System.EventArgs e)
        {
            Folder lastRestored = null;
            Folder restoredPortfolio;
            string listOfSymbolsNotRestored = "";
            Folder oldFolder = ((Folder)this.SelectedFolders[0]).folderParent; //need to refresh the recyle bin listview later

            for (int i = 0; i < this.SelectedFolders.Count; i++)
            {
                // RecycleBin.Restore returns the portfolio the folder went back to, or null;
                // failures are gathered by physical name into one message at the end.
                restoredPortfolio = RecycleBin.Restore((Folder)this.SelectedFolders[i]);
                if (restoredPortfolio != null) 
                    lastRestored = restoredPortfolio;
                else listOfSymbolsNotRestored += ((Folder)this.SelectedFolders[i]).PhysicalFolderName + "\n"; 
            }

            // we need to restore and refresh the symbols

            if (PopulateListViewExternal != null) PopulateListViewExternal(oldFolder, false, false, false); 

            // The recycle bin node is redrawn, then only the last portfolio restored into, if any,
            // is redrawn and expanded.
            Folder recycleBin = Folder.GetHash(CymeRelFolder.RECYCLE_FULL_VIRTUAL_FOLDER_NAME);
            if (this.PopulateTreeList != null && recycleBin != null) PopulateTreeList(recycleBin, false);

            if (this.PopulateTreeList != null && lastRestored != null)
            {
                    PopulateTreeList(lastRestored, false);
            }

            if (ExpandTreeList != null && lastRestored != null)
                    ExpandTreeList(lastRestored);

            if (listOfSymbolsNotRestored != "") MessageBox.Show("The following symbol(s) could not be restored because the original portfolio(s) does not exist:\n" + listOfSymbolsNotRestored, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }




        /// <summary>
        /// Does nothing with no selected row; otherwise the base handler records the source
        /// folders, and both their rows and the host get the cut icon.
        /// </summary>
        public override void menuItemCut_Click(object sender, System.EventArgs e)
        {
            if (listView.SelectedItems.Count == 0) return; 

            base.menuItemCut_Click(sender, e);
            CutViewFolderIcon(Folder.folderEdit.SourceFolders);
            if (CutIcon != null) CutIcon(Folder.folderEdit.SourceFolders);
        }
        /// <summary>
        /// Resets every row to its normal icon, then gives the cut icon to the i-th selected row
        /// for the i-th folder, so the folders must come in the order of the ListView's selection;
        /// indices past the selection are skipped by the empty catch.
        /// </summary>
        public void CutViewFolderIcon(ArrayList SelectedFolders)
        {
            //Helper method for the context menu handler
            ResetIcons();
            for (int i = 0; i < SelectedFolders.Count; i++)
            {
                Folder folder = (Folder)SelectedFolders[i];
                try
                {
                    listView.SelectedItems[i].ImageIndex = GetCutViewFolderIcon(folder);
                }
                catch { }
            }
        }
        /// <summary>
        /// Gives each row the icon for its folder, found from its Tag, which clears any cut marks.
        /// </summary>
        private void ResetIcons()
        {
            Folder folder;
            for (int i = 0; i < listView.Items.Count; i++)
            {
                folder = (Folder)Folder.GetHash((string)listView.Items[i].Tag);
                listView.Items[i].ImageIndex = GetViewFolderIcon(folder);
            }
        }

        /// <summary>
        /// Saves a user's checkbox toggle in a live portfolio as the symbol's LiveSettings.Play,
        /// and reverts toggles that come from a double click or arrive while isClickOnFolder is
        /// set.
        /// </summary>
        private void listView_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // a click on the checkbox creates a double click event and a checkbox event
            // the double click checked event is prevented from this code.

            if (isDoubleClick)
            {
                // Setting NewValue back to CurrentValue cancels the change; the flag is cleared so
                // only one toggle is undone.
                e.NewValue = e.CurrentValue;
                isDoubleClick = false;
                return;
            }

            ListViewItem lvi = listView.Items[e.Index];

            string tag = (string)lvi.Tag;
            Folder folder = Folder.GetHash((string)tag);
            LiveSettings liveSettings = new LiveSettings(folder);

            // if we clicked on the folder don't allow an item to be checked from a previous click on an item
            if (isClickOnFolder)
                e.NewValue = e.CurrentValue; 

            else
            {
                // save the LiveSettings
                if (isClickOnItem)
                {

                    // During ItemCheck the row still has its old state, so Play takes the new one:
                    // an unchecked row that is clicked gets Play true; LiveUpdateOptions(false)
                    // then tells the host without asking it to resync checkboxes.
                    liveSettings.Play = !lvi.Checked;
                    liveSettings.SaveLiveSettings();
                    if (LiveUpdateOptions != null) LiveUpdateOptions(false); 
                }

                // Clearing the flag means one left click on an item saves at most one change.
                isClickOnItem = false;
            }
        }

        /// <summary>
        /// Applies start to the first selected row's folder and asks the host to resync checkboxes;
        /// with nothing selected nothing happens.
        /// </summary>
        private void menuItemLiveSymbolUpdateStreamingStart_Click(object sender, System.EventArgs e)
        {
            if (this.SelectedFolders != null)
            {
                menuItemLiveStartStopHelper((Folder)SelectedFolders[0], 1);
                LiveUpdateOptions(true);
            }
        }

        private void menuItemLiveSymbolUpdateStreamingStop_Click(object sender, System.EventArgs e)
        {
            if (this.SelectedFolders != null)
            {
                menuItemLiveStartStopHelper((Folder)SelectedFolders[0], -1);
                LiveUpdateOptions(true);
            }
        }

        //Contact Menu Popup
        private void SetSymbolContextMenuStartStop()
        {
            // Runs as the live symbol menu opens: Start is disabled when
            // AllLiveSubFoldersSameState holds for true, and Stop when it holds for false.
            if (this.SelectedFolders[0] != null)
            {
                Folder folder = (Folder) this.SelectedFolders[0];
                LiveSettings liveSettings = new LiveSettings(folder);

                menuItemLiveSymbolUpdateStreamingStart.Enabled = !AllLiveSubFoldersSameState(folder, true);
                menuItemLiveSymbolUpdateStreamingStop.Enabled = !AllLiveSubFoldersSameState(folder, false);
            }
        }

        private void contextMenuLiveSymbol_Popup(object sender, System.EventArgs e) => SetSymbolContextMenuStartStop();

        /// <summary>
        /// Ends the window in which listView_ItemCheck reverts toggles after a left single click.
        /// </summary>
        private void listView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) => isClickOnFolder = false;

        private void listView_MouseLeave(object sender, System.EventArgs e) {;}


        private void listView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e) => SortRows(e.Column, true); 

        private void SortRows(int column, bool toggle)
        {
            if (toggle)
                if (FolderSorting.GetSortingDirection(ParentFolder, column) == '\u25B2')
                    FolderSorting.Sort(ParentFolder, listView, column, true);
                else FolderSorting.Sort(ParentFolder, listView, column, false);
            else
                if (FolderSorting.GetSortingDirection(ParentFolder, column) == '\u25B2')
                    FolderSorting.Sort(ParentFolder, listView, column, false);
                else FolderSorting.Sort(ParentFolder, listView, column, true);

            // Forcing new headers lets the column texts pick up the direction marks FolderSorting
            // now reports.
            if (PopulateListViewExternal != null) PopulateListViewExternal(ParentFolder, false, true, false); 
        }

      #endregion

      #region Delegates

    //delegate ViewFolderExpandTreeList
    //description:
    //Sends a Folder to ExpandTreeList
    public delegate void ExpandTreeListHandler(Folder folder);
    /// <summary>
    /// Raised to open a folder's node in the tree after double clicks, pastes, new symbols and
    /// portfolios, and restores.
    /// </summary>
    [Category("Action")]
    public event ExpandTreeListHandler ExpandTreeList;


    //Renames the selected folder in the tree list
    public delegate void RefreshEditNodeHandler(Folder folder, string newLabel);
    /// <summary>
    /// Raised with the trimmed new label when a row that is not a symbol is renamed.
    /// </summary>
    public event RefreshEditNodeHandler RefreshEditNode;

    //delegate PopulateTreeList
    //description:
    //updates the appearance of the tree list
    //We need to call ExpandTreeList separately if we want to expand it.
    public delegate void PopulateTreeListHandler(Folder folder, bool navigationEntry);
    /// <summary>
    /// Raised after pastes, deletes, new portfolios, erases and restores; every call in this class
    /// passes navigationEntry as false.
    /// </summary>
    public event PopulateTreeListHandler PopulateTreeList;
   
    //delegate MainFormStatusBar
    //description:
    //updates the appearance of the status bar
    //by obtaining the currently selected folders from tree list
    public delegate void MainFormOptionsHandler(Folder folder);
    /// <summary>
    /// Raised on each selection change with the first selected folder, or the shown folder when
    /// none is selected.
    /// </summary>
    public event MainFormOptionsHandler MainFormOptions;
      

    //delegate PopulateListView
    //description:
    //Update the list view if changes are made
    public delegate void PopulateListViewHandler(Folder folder, bool keepTopItem, bool forceNewHeader, bool navigationEntry);
    /// <summary>
    /// Edit handlers here refresh through this event rather than by calling PopulateListView,
    /// letting the host choose how to redraw; its first three arguments match PopulateListView's.
    /// </summary>
    public event PopulateListViewHandler PopulateListViewExternal;

    //private: EditOptions
    //description:
    //This program handles functions that are adapted from windows
    //standard context menu.  Essentially, it sets the top and bottom buttons
    //to enabled or disabled mode.
    public delegate void EditOptionsHandler(Folder folder);
    /// <summary>
    /// Raised only for right clicks on empty space in a holder or portfolio, with the shown folder.
    /// </summary>
    public event EditOptionsHandler EditOptions;



    //call with SelectedFoldersItem(), then script will assume Folder is in first element [0]
    public delegate ArrayList  AppSelectedFoldersHandler();
    /// <summary>
    /// Paste, Properties, Update Now and the live portfolio menu set-up read the host's selection
    /// through this handler, several of them without a null check and indexing element 0, so it has
    /// to be attached before those menus are used.
    /// </summary>
    public event AppSelectedFoldersHandler AppSelectedFolders;  
      


    //delegate SelectedFoldersItem
    //description:
    //retrieve the selected folders
    //must return as a TreeNode
    public delegate TreeNode SelectedTreeListItemHandler();
    /// <summary>
    /// ParentFolder depends on this handler; without it ParentFolder is null.
    /// </summary>
    public event SelectedTreeListItemHandler SelectedTreeListItem;


    //delegate CutIconHandler
    //description:
    //When an item is cut, the icons should change to indicate the items
    //to be cut.
    public delegate void CutIconHandler(ArrayList SelectedFolders);
    /// <summary>
    /// Raised with the source folders after a cut and with null after a paste attempt.
    /// </summary>
    public event CutIconHandler CutIcon; 

    //delegate: LiveUpdateOptionsHandler
    //Since some asynchronous even resets the checkboxes to match the settings
    //we may need to inform this object to change the checkboxes as well. 
    public delegate void LiveUpdateOptionsHandler(bool updateCheckBoxes);
    /// <summary>
    /// Raised with true after new symbols and streaming start or stop, and with false after a
    /// checkbox toggle is saved.
    /// </summary>
    public event LiveUpdateOptionsHandler LiveUpdateOptions; 

      #endregion


   }
}

/*
 * Shows the folder tree and keeps a hash of nodes, keyed by lower-cased full virtual name, in step
 * with it. PopulateTreeList rebuilds a branch from the folder model. Every rename or rebuild first
 * removes the old keys, so the hash matches the node paths. Selection, right-click and key events
 * make the chosen folder the only entry in selectedFolders and raise PopulateListView and
 * MainFormOptions. The menu overrides act on SelectedTreeFolder, then rebuild and reselect the
 * affected branch.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using VirtualFileSystem;
using Charting;

namespace CymeRel
{
	/// <summary>
	/// The tree of the folders: the root, the portfolio holders and the portfolios (symbols are
	/// shown in the list only). A node's FullPath is its folder's FullVirtualFolderName, and the
	/// shared selectedFolders list follows the selected node.
	/// </summary>
	public class ViewTree : ViewCommonElements
	{
		private System.Windows.Forms.TreeView treeView;
		private Folder rootFolder;
		private ChartMain chartMain;
		/// <summary>
		/// Tree nodes by the lower-cased full virtual name of their folder.
		/// </summary>
		private Hashtable nodes = new Hashtable();
		public CymeRelForm CymeRelForm_;

		public ViewTree(Folder rootFolder, SystemConfig systemConfig, ArrayList selectedFolders, ChartMain chartMain) : base()
		{
			InitializeComponent();
			this.rootFolder = rootFolder;
			this.systemConfig = systemConfig;
			this.selectedFolders = selectedFolders;
			this.chartMain = chartMain;
			PopulateTreeList(rootFolder);
		}

		private void InitializeComponent()
		{
			this.treeView = new System.Windows.Forms.TreeView();
			this.SuspendLayout();
			this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView.HideSelection = false;
			this.treeView.ImageList = this.imageListIcons;
			this.treeView.LabelEdit = true;
			this.treeView.Name = "treeView";
			this.treeView.PathSeparator = Folder.PATH_SPERATOR;
			this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
			this.treeView.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterExpandCollapse);
			this.treeView.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterExpandCollapse);
			this.treeView.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView_BeforeLabelEdit);
			this.treeView.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView_AfterLabelEdit);
			this.treeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView_MouseDown);
			this.treeView.KeyUp += new System.Windows.Forms.KeyEventHandler(this.treeView_KeyUp);
			this.Controls.Add(this.treeView);
			this.Name = "ViewTree";
			this.ResumeLayout(false);
		}

		#region tree access
		public TreeNode SelectedTreeNode
		{
			get { return treeView.SelectedNode; }
		}

		/// <summary>
		/// The folder of the selected node, or the root when none is selected.
		/// </summary>
		public Folder SelectedTreeFolder
		{
			get
			{
				if (treeView.SelectedNode == null) return rootFolder;
				// Works because the tree's PathSeparator is the folder separator, so a node's
				// FullPath equals its folder's full virtual name.
				return Folder.GetHash(treeView.SelectedNode.FullPath);
			}
		}

		public TreeNode GetHash(string fullVirtualFolderName)
		{
			// Lookup ignores case because keys are stored lower-cased; an unknown name gives null.
			return (TreeNode)nodes[fullVirtualFolderName.ToLower()];
		}

		/// <summary>
		/// Rebuilds the nodes below the folder's node from the folder tree; a folder that has no
		/// node yet (a symbol, or a new folder) rebuilds from its parent.
		/// </summary>
		public void PopulateTreeList(Folder folder)
		{
			if (folder == null) return;
			TreeNode node = GetHash(folder.FullVirtualFolderName);
			// A folder without a node, or a symbol, is handled by rebuilding its parent's branch.
			// Only a root with no node at all resets the whole tree.
			if (node == null || folder.FolderType == Folder.TYPE_SYMBOL)
			{
				if (folder.folderParent != null) PopulateTreeList(folder.folderParent);
				else if (node == null)
				{
					// The hash is cleared with the nodes so it keeps no keys of removed nodes; the
					// root node is then rebuilt from scratch and opened.
					treeView.Nodes.Clear();
					nodes.Clear();
					treeView.Nodes.Add(NewNode(folder));
					AddChildNodes(folder, (TreeNode)treeView.Nodes[0]);
					treeView.Nodes[0].Expand();
				}
				return;
			}
			treeView.BeginUpdate();
			// Must run before Clear, while the children are still in the tree and their FullPath
			// gives the keys they were stored under.
			RemoveHashes(node);
			node.Nodes.Clear();
			AddChildNodes(folder, node);
			treeView.EndUpdate();
		}

		private TreeNode NewNode(Folder folder)
		{
			TreeNode node = new TreeNode(folder.VirtualFolderName);
			// A later node for the same name replaces the earlier entry.
			nodes[folder.FullVirtualFolderName.ToLower()] = node;
			SetIcons(node, folder, false);
			return node;
		}

		private void AddChildNodes(Folder folder, TreeNode node)
		{
			foreach (Folder subFolder in folder.subFolders)
			{
				if (subFolder.FolderType == Folder.TYPE_SYMBOL) continue;
				TreeNode child = NewNode(subFolder);
				node.Nodes.Add(child);
				AddChildNodes(subFolder, child);
			}
		}

		private void RemoveHashes(TreeNode node)
		{
			foreach (TreeNode child in node.Nodes)
			{
				// The key comes from FullPath, which matches the key NewNode stored only while the
				// node texts agree with the folder names.
				nodes.Remove(child.FullPath.ToLower());
				RemoveHashes(child);
			}
		}

		private void SetIcons(TreeNode node, Folder folder, bool cut)
		{
			int openIcon = 0, closeIcon = 0;
			if (cut) GetCutViewTreeIcons(ref openIcon, ref closeIcon, folder);
			else GetViewTreeIcons(ref openIcon, ref closeIcon, folder);
			// An expanded node shows the open icon and a collapsed one the closed icon; the same
			// index is used when selected, so selection does not change the icon.
			node.ImageIndex = node.IsExpanded ? openIcon : closeIcon;
			node.SelectedImageIndex = node.ImageIndex;
		}

		/// <summary>
		/// Opens the folder's node and selects it, which shows the folder in the list.
		/// </summary>
		public void ExpandTreeNode(Folder folder)
		{
			if (folder == null) return;
			// A symbol has no node, so its portfolio is opened instead.
			if (folder.FolderType == Folder.TYPE_SYMBOL) folder = folder.folderParent;
			TreeNode node = GetHash(folder.FullVirtualFolderName);
			if (node == null) return;
			node.Expand();
			// When the selection changes, this raises AfterSelect, which refreshes the shared
			// selection and the list.
			treeView.SelectedNode = node;
		}

		/// <summary>
		/// Renames the folder and its node; the nodes below are keyed by the new name.
		/// </summary>
		public void AfterLabelEdit(Folder folder, TreeNode node, string newLabel)
		{
			// The folder is renamed first, so FullVirtualFolderName already gives the new key.
			folder.RenameVirtualFolderName(newLabel);
			if (node == null) return;
			// The old key is read from FullPath before node.Text changes. The children are then
			// rebuilt so their keys follow the new path.
			nodes.Remove(node.FullPath.ToLower());
			RemoveHashes(node);
			node.Text = newLabel;
			nodes[folder.FullVirtualFolderName.ToLower()] = node;
			node.Nodes.Clear();
			AddChildNodes(folder, node);
		}

		/// <summary>
		/// Shows the cut icon on the nodes of the folders; null or an empty list shows none.
		/// </summary>
		public void CutViewTreeIcon(ArrayList folders)
		{
			// Every node is first reset to its normal icon, so an earlier cut marking is cleared
			// before the new folders are marked.
			foreach (TreeNode node in nodes.Values)
				SetIcons(node, Folder.GetHash(node.FullPath), false);
			if (folders == null) return;
			foreach (Folder folder in folders)
			{
				TreeNode node = GetHash(folder.FullVirtualFolderName);
				if (node != null) SetIcons(node, folder, true);
			}
		}

		/// <summary>
		/// Makes the folder the only one in the shared selection.
		/// </summary>
		private void SelectOnly(Folder folder)
		{
			selectedFolders.Clear();
			selectedFolders.Add(folder);
		}
		#endregion

		#region tree events
		private void treeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			Folder folder = SelectedTreeFolder;
			if (folder == null) return;
			SelectOnly(folder);
			if (PopulateListView != null) PopulateListView(folder, false, true, true);
			if (MainFormOptions != null) MainFormOptions(folder);
		}

		private void treeView_AfterExpandCollapse(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			SetIcons(e.Node, Folder.GetHash(e.Node.FullPath), false);
		}

		private void treeView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Right) return;
			TreeNode node = treeView.GetNodeAt(e.X, e.Y);
			// The menu is cleared first, so a click on empty space, or on a folder without a menu,
			// shows none.
			this.ContextMenu = null;
			if (node == null) return;
			// The clicked node is selected before the menu opens, so handlers reading
			// SelectedTreeFolder act on it.
			treeView.SelectedNode = node;
			Folder folder = Folder.GetHash(node.FullPath);
			SelectOnly(folder);
			this.ContextMenu = NodeContextMenu(folder);
		}

		/// <summary>
		/// The menu of a holder or a portfolio, by its data type; the root has none.
		/// </summary>
		private ContextMenu NodeContextMenu(Folder folder)
		{
			string dataType = CymeRelFolder.DataType(folder);
			switch (folder.FolderType)
			{
				case Folder.TYPE_PORTFOLIO_HOLDER:
					// The recycle bin is a holder, so its type is checked before the live type;
					// any other holder gets the general holder menu.
					if (dataType == "Recycle Bin") return contextMenuRecyclePortfolioHolder;
					if (dataType == CymeRelFolder.LIVE_DATA) return contextMenuLivePortfolioHolder;
					return contextMenuPortfolioHolder;
				case Folder.TYPE_PORTFOLIO:
					switch (dataType)
					{
						case CymeRelFolder.DAILY_DATA: return contextMenuDailyPortfolio;
						case CymeRelFolder.INTRADAY_DATA: return contextMenuIntradayPortfolio;
						case CymeRelFolder.LIVE_DATA: return contextMenuLivePortfolio;
						case "Recycle Bin": return contextItemRecyclePortfolio;
					}
					break;
			}
			return null;
		}

		private void treeView_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Delete:
					// Delete erases when the selected folder belongs to the recycle bin and
					// otherwise runs the normal delete; F2 starts label editing.
					if (CymeRelFolder.DataType(SelectedTreeFolder) == "Recycle Bin") menuItemRecyclePortfolioErase_Click(null, null);
					else menuItemDelete_Click(null, null);
					break;
				case Keys.F2:
					menuItemRename_Click(null, null);
					break;
			}
		}

		private void treeView_BeforeLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			// Permanent folders cannot be renamed; their edit is cancelled before it starts.
			if (ViewCommon.PermanentFolder(Folder.GetHash(e.Node.FullPath))) e.CancelEdit = true;
		}

		private void treeView_AfterLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			// A null label means the edit was left without change.
			if (e.Label == null) return;
			Folder folder = Folder.GetHash(e.Node.FullPath);
			string label = e.Label.Trim();
			// The edit is always cancelled so the raw text is not applied; on success
			// AfterLabelEdit sets the trimmed text and rebuilds the keys itself.
			e.CancelEdit = true;
			if (label.Length == 0 || NewSymbol.ValidateFilename(label) != "")
			{
				MessageBox.Show("Invalid label. The label cannot be blank or hold an illegal character.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// An unchanged name skips the duplicate check; any other name must not exist in the
			// same parent.
			if (label != folder.VirtualFolderName && Folder.folderEdit.VirtualFolderNameAlreadyExist(label, folder.folderParent) != null)
			{
				MessageBox.Show("The portfolio already exist.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			AfterLabelEdit(folder, e.Node, label);
			SelectOnly(folder);
			if (PopulateListView != null) PopulateListView(folder, false, true, false);
		}
		#endregion

		#region menu overrides
		public override void menuItemPortfolioHolderNewPortfolio_Click(object sender, System.EventArgs e)
		{
			Folder holder = SelectedTreeFolder;
			// With a portfolio selected, the new portfolio goes into its holder.
			if (holder.FolderType == Folder.TYPE_PORTFOLIO) holder = holder.folderParent;
			if (holder.FolderType != Folder.TYPE_PORTFOLIO_HOLDER || CymeRelFolder.DataType(holder) == "Recycle Bin")
			{
				MessageBox.Show("Select a portfolio holder (Daily, Intraday or Live Data).", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// A cancelled dialog returns null and leaves the tree unchanged. Otherwise the
			// holder's branch is rebuilt, opened and shown in the list.
			if (ViewCommon.NewPortfolioDlg(holder) == null) return;
			PopulateTreeList(holder);
			ExpandTreeNode(holder);
			if (PopulateListView != null) PopulateListView(holder, true, true, false);
		}

		public override void menuItemPortfolioNewSymbol_Click(object sender, System.EventArgs e)
		{
			Folder folder = SelectedTreeFolder;
			if (folder.FolderType != Folder.TYPE_PORTFOLIO || CymeRelFolder.DataType(folder) == "Recycle Bin")
			{
				MessageBox.Show("Select a portfolio.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			if (ViewCommon.NewSymbolDlg(folder) == null) return;
			if (PopulateListView != null) PopulateListView(folder, true, true, false);
		}

		public override void menuItemDelete_Click(object sender, System.EventArgs e)
		{
			Folder folder = SelectedTreeFolder;
			if (ViewCommon.PermanentFolder(folder))
			{
				MessageBox.Show("This folder my not be delete.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			ArrayList folders = new ArrayList();
			folders.Add(folder);
			// The last argument is false when the folder is already in the recycle bin; a null
			// result skips the refresh.
			Folder parent = FolderEdit.Delete(folders, true, CymeRelFolder.DataType(folder) != "Recycle Bin");
			if (parent == null) return;
			// The parent's branch and the recycle bin's branch are both rebuilt before the parent
			// is selected.
			PopulateTreeList(parent);
			PopulateTreeList(Folder.GetHash(CymeRelFolder.RECYCLE_FULL_VIRTUAL_FOLDER_NAME));
			ExpandTreeNode(parent);
		}

		public override void menuItemRename_Click(object sender, System.EventArgs e)
		{
			if (treeView.SelectedNode != null) treeView.SelectedNode.BeginEdit();
		}

		public override void menuItemProperties_Click(object sender, System.EventArgs e)
		{
			Folder folder = SelectedTreeFolder;
			Properties properties = new Properties(ref folder);
			properties.ShowDialog();
		}

		public override void menuItemUpdateNow_Click(object sender, System.EventArgs e)
		{
			ArrayList folders = new ArrayList();
			folders.Add(SelectedTreeFolder);
			new ViewCommon().UpdateNow(systemConfig, folders, true);
		}

		public override void menuItemCut_Click(object sender, System.EventArgs e)
		{
			// The tree's folder becomes the whole selection before the base cut runs; the cut
			// icons are then drawn here and passed on through CutIcon.
			SelectOnly(SelectedTreeFolder);
			base.menuItemCut_Click(sender, e);
			CutViewTreeIcon(Folder.folderEdit.SourceFolders);
			if (CutIcon != null) CutIcon(Folder.folderEdit.SourceFolders);
		}

		protected override void menuItemRecyclePortfolioHolderEmpty_Click(object sender, System.EventArgs e)
		{
			// The loop below relies on each Erase removing that child from subFolders, taking
			// index 0 until the bin is empty.
			Folder folder = Folder.GetHash(CymeRelFolder.RECYCLE_FULL_VIRTUAL_FOLDER_NAME);
			while (folder.subFolders.Count > 0) RecycleBin.Erase((Folder)folder.subFolders[0]);
			PopulateTreeList(folder);
			if (PopulateListView != null) PopulateListView(folder, false, false, false);
		}

		protected override void menuItemRecyclePortfolioErase_Click(object sender, System.EventArgs e)
		{
			Folder folder = SelectedTreeFolder;
			Folder parent = folder.folderParent;
			// Only a folder inside the recycle bin that has a parent is erased; otherwise nothing
			// happens.
			if (CymeRelFolder.DataType(folder) != "Recycle Bin" || parent == null) return;
			RecycleBin.Erase(folder);
			PopulateTreeList(parent);
			ExpandTreeNode(parent);
		}

		protected override void menuItemRecyclePortfolioRestore_Click(object sender, System.EventArgs e)
		{
			Folder folder = SelectedTreeFolder;
			Folder recycleBin = Folder.GetHash(CymeRelFolder.RECYCLE_FULL_VIRTUAL_FOLDER_NAME);
			Folder restored = RecycleBin.Restore(folder);
			PopulateTreeList(recycleBin);
			// The bin is rebuilt either way; a null result is reported as a missing original
			// portfolio and leaves the bin selected.
			if (restored == null)
			{
				MessageBox.Show("The following symbol(s) could not be restored because the original portfolio(s) does not exist:\n" + folder.PhysicalFolderName, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				ExpandTreeNode(recycleBin);
				return;
			}
			PopulateTreeList(restored);
			ExpandTreeNode(restored);
		}

		protected override void menuItemDailyPortfolioViewChart_Click(object sender, System.EventArgs e)
		{
			// Charts use the shared selection, which right-click and AfterSelect set to the node's
			// folder.
			chartMain.DisplayChartDlg(SelectedFolders, systemConfig);
		}

		protected override void menuItemLivePortfolioViewChart_Click(object sender, System.EventArgs e)
		{
			chartMain.DisplayChartDlg(SelectedFolders, systemConfig);
		}

		protected override void menuItemIntradayPortfolioViewChart_Click(object sender, System.EventArgs e)
		{
			chartMain.DisplayChartDlg(SelectedFolders, systemConfig);
		}
		#endregion

		#region Delegates
		/// <summary>
		/// The tree passes navigationEntry true only from AfterSelect, and keepTopItem true only
		/// after adding a portfolio or symbol.
		/// </summary>
		public delegate void PopulateListViewHandler(Folder folder, bool keepTopItem, bool forceNewHeader, bool navigationEntry);
		[Category("Action")]
		public event PopulateListViewHandler PopulateListView;

		public delegate void MainFormOptionsHandler(Folder folder);
		public event MainFormOptionsHandler MainFormOptions;

		public delegate void PopulateTreeListHandler(Folder folder, bool navigationEntry);
		public event PopulateTreeListHandler PopulateTreeListExternal;

		public delegate void ExpandTreeListHandler(Folder folder);
		public event ExpandTreeListHandler ExpandTreeListExternal;

		public delegate void CutIconHandler(ArrayList SelectedFolders);
		public event CutIconHandler CutIcon;
		#endregion
	}
}

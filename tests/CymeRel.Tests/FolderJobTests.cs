/*
 * Drives the folder jobs on the default tree: new portfolios and symbols; copy, cut and paste;
 * delete to the Recycle Bin and restore or erase from it; renames in the list and the tree; and
 * the properties dialog. The tests share static state: the lookup behind Folder.GetHash,
 * Folder.folderEdit with its copy or cut source, and Folder.navigate with its history. A tree must
 * therefore be built, and a source set, before a paste. WriteSymbolFiles gives a symbol a two-day
 * archive and the data file formatted from it, so each move can be checked on disk.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using StockData;
using VirtualFileSystem;
using Xunit;

namespace CymeRel.Tests
{
	public class FolderJobTests
	{
		/// <summary>
		/// Saves the archive first; Format then writes the data file from it, using the parent
		/// portfolio's format and the symbol's name.
		/// </summary>
		internal static void WriteSymbolFiles(Folder symbol)
		{
			DailyData days = new DailyData(2);
			days.date.data[0] = 20240102; days.date.data[1] = 20240103;
			days.close.data[0] = 10; days.close.data[1] = 11;
			days.SaveArchive(symbol.FullPhysicalFolderName, symbol.VirtualFolderName);
			new DailyData().Format(symbol.FullPhysicalFolderName, symbol.folderParent.FolderFormat, symbol.VirtualFolderName);
		}

		/// <summary>
		/// The default tree with a navigator, and Daily Data\indices\^DJI with its files.
		/// </summary>
		private static Folder DefaultTreeWithDjiFiles(out string baseDir)
		{
			TestEnv.DefaultTree(out baseDir);
			// Folder.navigate is static; a new one gives this test an empty history, which the
			// history assertion later relies on.
			Folder.navigate = new Navigate();
			Folder symbol = Folder.GetHash("CymeRel\\Daily Data\\indices\\^DJI");
			WriteSymbolFiles(symbol);
			return symbol;
		}

		[Fact]
		public void NewPortfolioRefusesBadNamesAndMakesItsDirectory()
		{
			string baseDir;
			Folder root = TestEnv.DefaultTree(out baseDir);
			Folder holder = Folder.GetHash("CymeRel\\Daily Data");
			NewPortfolio dialog = new NewPortfolio(ref holder);
			// CheckName returns an empty string for an accepted name and a message otherwise. It
			// refuses an empty name, a name with ':', and INDICES, which matches the existing
			// indices portfolio apart from case.
			Assert.NotEqual("", dialog.CheckName(""));
			Assert.NotEqual("", dialog.CheckName("a:b"));
			Assert.NotEqual("", dialog.CheckName("INDICES"));
			Assert.Equal("", dialog.CheckName("Tech"));

			// A random suffix gives a name not yet taken, so AddPortfolio can succeed.
			string name = "Tech" + Guid.NewGuid().ToString("N").Substring(0, 6);
			Assert.True(dialog.AddPortfolio(name));
			Folder portfolio = dialog.NewPortfolioFolder;
			Assert.Equal("CymeRel\\Daily Data\\" + name, portfolio.FullVirtualFolderName);
			Assert.Equal(Folder.TYPE_PORTFOLIO, portfolio.FolderType);
			// The portfolio gets its own directory on disk and a non-empty format, which later
			// formats its symbols' data files.
			Assert.True(Directory.Exists(portfolio.PhysicalFolderPath));
			Assert.NotEqual("", portfolio.FolderFormat);
		}

		[Fact]
		public void CopyPasteDeleteRestoreAndEraseMoveTheFiles()
		{
			string baseDir;
			Folder symbol = DefaultTreeWithDjiFiles(out baseDir);
			Folder holder = Folder.GetHash("CymeRel\\Daily Data");
			// A second portfolio under Daily Data, the target of the pastes below.
			Folder other = new BasicStocks(baseDir, holder).AddPortfolio(holder, "other");
			// A data file named .csv by its format keeps its archive under .txt.
			symbol.PhysicalFolderName = "^DJI.csv";
			WriteSymbolFiles(symbol);

			// The same selection list serves as the copy and the cut source throughout; later its
			// element is swapped rather than the list rebuilt.
			ArrayList selection = new ArrayList();
			selection.Add(symbol);
			Folder.folderEdit.SourceInCopyMode(selection);
			// Pasting into other creates other\^DJI and copies both the data file and its archive.
			Assert.NotEqual(FolderEdit.COPY_ERROR, FolderEdit.Paste(other));
			Folder copy = Folder.GetHash("CymeRel\\Daily Data\\other\\^DJI");
			Assert.NotNull(copy);
			Assert.True(File.Exists(copy.FullPhysicalFolderName));
			Assert.True(File.Exists(CymeRelFolder.GetArchiveFilename(copy.FullPhysicalFolderName)));

			// Delete sends the symbol to the Recycle Bin; Restore puts it back in its portfolio.
			ArrayList deleted = new ArrayList();
			deleted.Add(copy);
			// Delete moves the item into the Recycle Bin folder. The lookup no longer finds it at
			// its old path, and the bin holds one entry.
			FolderEdit.Delete(deleted, false, true);
			Assert.Null(Folder.GetHash("CymeRel\\Daily Data\\other\\^DJI"));
			Folder recycleBin = Folder.GetHash("CymeRel\\Recycle Bin");
			Assert.Single(recycleBin.subFolders);
			// Restore takes the bin entry, not the original folder, and returns the folder back in
			// its portfolio, where the lookup finds it again.
			Folder restored = RecycleBin.Restore((Folder)recycleBin.subFolders[0]);
			Assert.NotNull(restored);
			Assert.Empty(recycleBin.subFolders);
			copy = Folder.GetHash("CymeRel\\Daily Data\\other\\^DJI");
			Assert.NotNull(copy);
			Assert.True(File.Exists(copy.FullPhysicalFolderName));

			// Erase removes it from the bin for good.
			deleted.Clear();
			deleted.Add(copy);
			FolderEdit.Delete(deleted, false, true);
			// Erase also takes the bin's entry; afterwards neither the bin nor other holds
			// anything.
			RecycleBin.Erase((Folder)recycleBin.subFolders[0]);
			Assert.Empty(recycleBin.subFolders);
			Assert.Empty(other.subFolders);

			// A cut pasted where the symbol already is, answered No, leaves the source in place.
			Folder.folderEdit.SourceInCopyMode(selection);
			// A first copy-paste puts ^DJI back in other, so the cut below meets a name already
			// there.
			FolderEdit.Paste(other);
			// Paste waits on the DuplicateFolderNames dialog. This timer ticks while it waits and
			// sets No on any such form that is open.
			Timer answer = new Timer();
			answer.Interval = 100;
			answer.Tick += delegate { foreach (Form f in new ArrayList(Application.OpenForms)) if (f is DuplicateFolderNames) f.DialogResult = DialogResult.No; };
			answer.Start();
			Folder.folderEdit.SourceInCutMode(selection);
			FolderEdit.Paste(other);
			// The same ^DJI object is still in indices with its file, so the refused cut moved
			// nothing.
			answer.Stop();
			Assert.Same(symbol, Folder.GetHash("CymeRel\\Daily Data\\indices\\^DJI"));
			Assert.True(File.Exists(symbol.FullPhysicalFolderName));

			// Deleting the portfolio takes its symbol's key and its history entries along; erasing
			// one of its symbols from the bin leaves the other's files.
			Folder gspc = Folder.GetHash("CymeRel\\Daily Data\\indices\\^GSPC");
			// ^GSPC also gets files and is copied into other, so other holds two symbols when it
			// is deleted.
			WriteSymbolFiles(gspc);
			selection[0] = gspc;
			Folder.folderEdit.SourceInCopyMode(selection);
			FolderEdit.Paste(other);
			// Five history entries: indices, other, Daily Data, other, root. Both entries for
			// other have to go when it is deleted.
			Folder.navigate.Entry = symbol.folderParent;
			Folder.navigate.Entry = other;
			Folder.navigate.Entry = holder;
			Folder.navigate.Entry = other;
			Folder.navigate.Entry = holder.folderParent;
			deleted[0] = other;
			FolderEdit.Delete(deleted, false, true);
			Assert.Null(Folder.GetHash("CymeRel\\Daily Data\\other\\^DJI"));
			// The three remaining entries keep their order after other is deleted.
			Assert.Equal(new string[] { "CymeRel\\Daily Data\\indices", "CymeRel\\Daily Data", "CymeRel" }, Folder.navigate.TextHistory);
			// The bin's only entry is the whole portfolio, with its symbols as subfolders. Erasing
			// the first of them and restoring the rest brings back other\^GSPC with its file.
			Folder binned = (Folder)recycleBin.subFolders[0];
			RecycleBin.Erase((Folder)binned.subFolders[0]);
			RecycleBin.Restore(binned);
			Assert.True(File.Exists(Folder.GetHash("CymeRel\\Daily Data\\other\\^GSPC").FullPhysicalFolderName));
		}

		[Fact]
		public void RenamedSymbolKeepsItsExtensionAndEachDeletedItemHasItsOwnBin()
		{
			string baseDir;
			Folder symbol = DefaultTreeWithDjiFiles(out baseDir);
			Folder portfolio = symbol.folderParent;

			// ^DJI becomes t, then t becomes x: only the name before the extension changes.
			ViewFolder viewFolder = new ViewFolder(new SystemConfig(), new ArrayList(), new Charting.ChartMain());
			Form form = new Form();
			form.Controls.Add(viewFolder);
			form.Show();
			viewFolder.PopulateListView(portfolio, false, true);
			ListView listView = TestEnv.Field<ListView>(viewFolder, "listView");

			// A right-click beside a row's name: a selected row keeps the selection, another row
			// becomes the one its menu acts on.
			ViewTree tree = new ViewTree(portfolio.folderParent.folderParent, new SystemConfig(), new ArrayList(), new Charting.ChartMain());
			// The handler that asks for the tree's selected item gets the portfolio's node from a
			// separate ViewTree.
			viewFolder.SelectedTreeListItem += delegate { return tree.GetHash(portfolio.FullVirtualFolderName); };
			MethodInfo mouseDown = typeof(ViewFolder).GetMethod("listView_MouseDown", BindingFlags.Instance | BindingFlags.NonPublic);
			listView.Items[0].Selected = true;
			listView.Items[1].Selected = true;
			// An x just past the first column's width lands on a row, but beside its name.
			int besideName = listView.Columns[0].Width + 5;
			// Right-clicking row 1, already selected along with row 0, keeps both selected.
			mouseDown.Invoke(viewFolder, new object[] { listView, new MouseEventArgs(MouseButtons.Right, 1, besideName, listView.Items[1].Bounds.Top + 2, 0) });
			Assert.Equal(2, viewFolder.SelectedFolders.Count);
			// Right-clicking the unselected row 2 replaces the selection with ^DJI alone.
			mouseDown.Invoke(viewFolder, new object[] { listView, new MouseEventArgs(MouseButtons.Right, 1, besideName, listView.Items[2].Bounds.Top + 2, 0) });
			Assert.Equal(new object[] { symbol }, viewFolder.SelectedFolders.ToArray());
			MethodInfo afterLabelEdit = typeof(ViewFolder).GetMethod("listView_AfterLabelEdit", BindingFlags.Instance | BindingFlags.NonPublic);
			// Each edit goes through the private AfterLabelEdit handler by reflection. Two renames
			// in a row check that the second one starts from the already renamed file.
			afterLabelEdit.Invoke(viewFolder, new object[] { listView, new LabelEditEventArgs(2, "t") });
			afterLabelEdit.Invoke(viewFolder, new object[] { listView, new LabelEditEventArgs(2, "x") });
			Assert.Equal("x.txt", symbol.PhysicalFolderName);
			Assert.True(File.Exists(symbol.FullPhysicalFolderName));

			// ^GSPC has no file; erasing it from the bin leaves x's files to restore.
			ArrayList deleted = new ArrayList();
			deleted.Add(Folder.GetHash("CymeRel\\Daily Data\\indices\\^GSPC"));
			// ^GSPC is deleted first, so it is the bin's entry 0. Once it is erased, x's entry
			// moves to index 0 for the restore.
			FolderEdit.Delete(deleted, false, true);
			deleted[0] = symbol;
			FolderEdit.Delete(deleted, false, true);
			Folder recycleBin = Folder.GetHash("CymeRel\\Recycle Bin");
			RecycleBin.Erase((Folder)recycleBin.subFolders[0]);
			RecycleBin.Restore((Folder)recycleBin.subFolders[0]);
			// The restored symbol is found under its new name, with both its data file and its
			// archive.
			Folder restored = Folder.GetHash("CymeRel\\Daily Data\\indices\\x");
			Assert.True(File.Exists(restored.FullPhysicalFolderName));
			Assert.True(File.Exists(CymeRelFolder.GetArchiveFilename(restored.FullPhysicalFolderName)));
			form.Dispose();
		}

		[Fact]
		public void TreeRenameAndPropertiesFollowTheFolder()
		{
			string baseDir;
			Folder root = TestEnv.DefaultTree(out baseDir);
			// ViewTree builds nodes for the folders under root and keeps its own lookup, reached
			// through GetHash.
			ViewTree tree = new ViewTree(root, new SystemConfig(), new ArrayList(), new Charting.ChartMain());
			Folder portfolio = Folder.GetHash("CymeRel\\Intraday Data\\indices");
			TreeNode node = tree.GetHash(portfolio.FullVirtualFolderName);
			// AfterLabelEdit renames the folder and its node. The node's lookup key, its FullPath
			// and the children's full names all follow the new name.
			tree.AfterLabelEdit(portfolio, node, "majors");
			Assert.Equal("CymeRel\\Intraday Data\\majors", portfolio.FullVirtualFolderName);
			Assert.Same(node, tree.GetHash("CymeRel\\Intraday Data\\majors"));
			Assert.Equal("CymeRel\\Intraday Data\\majors", node.FullPath);
			Assert.Same(portfolio, Folder.GetHash("CymeRel\\Intraday Data\\majors\\^DJI").folderParent);

			Folder symbol = Folder.GetHash("CymeRel\\Daily Data\\indices\\^IXIC");
			WriteSymbolFiles(symbol);
			// Properties lists the folder's details; row 4 shows the physical file path and row 5
			// its size in bytes.
			Properties properties = new Properties(ref symbol);
			ListView list = TestEnv.Field<ListView>(properties, "listView");
			Assert.Equal(symbol.FullPhysicalFolderName, list.Items[4].SubItems[1].Text);
			Assert.Equal(new FileInfo(symbol.FullPhysicalFolderName).Length + " bytes", list.Items[5].SubItems[1].Text);
		}

		[Fact]
		public void NewSymbolsAreAddedToThePortfolio()
		{
			string baseDir;
			Folder root = TestEnv.DefaultTree(out baseDir);
			Folder portfolio = Folder.GetHash("CymeRel\\Intraday Data\\indices");
			NewSymbol dialog = new NewSymbol(ref portfolio);
			// ExtractSymbols drops the empty piece before the first comma, trims the spaces and
			// upper-cases the rest.
			TestEnv.Field<TextBox>(dialog, "textBoxSymbol").Text = ",ibm, msft";
			Assert.Equal(new string[] { "IBM", "MSFT" }, typeof(NewSymbol).GetMethod("ExtractSymbols", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, null));
			dialog.DialogResult = DialogResult.OK;
			// Closing with OK adds one symbol folder per extracted name to the portfolio and
			// records their full virtual names.
			typeof(NewSymbol).GetMethod("NewSymbol_Closing", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { dialog, new System.ComponentModel.CancelEventArgs() });

			Assert.Equal(new string[] { "CymeRel\\Intraday Data\\indices\\IBM", "CymeRel\\Intraday Data\\indices\\MSFT" }, dialog.FullVirtualFolderNames);
			Folder symbol = Folder.GetHash("CymeRel\\Intraday Data\\indices\\IBM");
			Assert.Equal(Folder.TYPE_SYMBOL, symbol.FolderType);
			// In this intraday portfolio the file name is the symbol, '_5' and .txt, and
			// FolderInfo holds the same 5.
			Assert.Equal("IBM_5.txt", symbol.PhysicalFolderName);
			Assert.Equal("5", symbol.FolderInfo);
		}
	}
}

/*
 * Runs the main window, CymeRelForm, end to end: starting on the default tree, navigation, live
 * downloads, the Edit menu commands, the schedule timer and the chart tabs. Config files beside
 * the executable are deleted first so the window starts from the default tree, and
 * TestEnv.ClearFolders empties the static folder lookup before a new window fills it.
 * Application.DoEvents lets queued window messages run after a step, and private handlers are
 * called by reflection. On Dispose the window writes system.cfg and config.cfg, which the first
 * test loads back.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Charting;
using StockData;
using VirtualFileSystem;
using Xunit;

namespace CymeRel.Tests
{
	public class ProgramTests
	{
		[Fact]
		public void StartShowsTheDefaultTreeAndSavesItOnClose()
		{
			// Downloads are routed to the local quote server.
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + TestEnv.QuoteServerPort);
			string dir = Path.GetDirectoryName(Application.ExecutablePath);
			File.Delete(Path.Combine(dir, "config.cfg"));
			File.Delete(Path.Combine(dir, "system.cfg"));

			TestEnv.ClearFolders();
			CymeRelForm form = new CymeRelForm();
			form.Show();
			Application.DoEvents();
			ViewTree viewTree = TestEnv.Field<ViewTree>(form, "viewTree");
			ListView listView = TestEnv.Field<ListView>(TestEnv.Field<ViewFolder>(form, "viewFolder"), "listView");
			// The four root folders have tree nodes and fill the list, since the window starts on
			// the root.
			foreach (string name in new string[] { "Daily Data", "Intraday Data", "Live Data", "Recycle Bin" })
				Assert.NotNull(viewTree.GetHash("CymeRel\\" + name));
			Assert.Equal(4, listView.Items.Count);

			// With the selection cleared, ExpandTreeNode selects the expanded folder in the tree,
			// and the list shows its children.
			form.SelectedFolders.Clear();
			viewTree.ExpandTreeNode(Folder.GetHash("CymeRel\\Daily Data"));
			Application.DoEvents();
			viewTree.ExpandTreeNode(Folder.GetHash("CymeRel\\Daily Data\\indices"));
			Application.DoEvents();
			Assert.Equal("CymeRel\\Daily Data\\indices", viewTree.SelectedTreeNode.FullPath);
			Assert.Equal(new string[] { "^IXIC", "^GSPC", "^DJI", "^SOXX" },
				new string[] { listView.Items[0].Text, listView.Items[1].Text, listView.Items[2].Text, listView.Items[3].Text });

			// Back returns to the holder, Forward to the portfolio again.
			MethodInfo navigationClick = typeof(CymeRelForm).GetMethod("NavigationClick", BindingFlags.Instance | BindingFlags.NonPublic);
			// NavigationClick takes the current folder and a direction; Back shows Daily Data,
			// whose list starts with indices.
			navigationClick.Invoke(form, new object[] { Folder.GetHash("CymeRel\\Daily Data\\indices"), "Back" });
			Application.DoEvents();
			Assert.Equal("CymeRel\\Daily Data", viewTree.SelectedTreeNode.FullPath);
			Assert.Equal("indices", listView.Items[0].Text);
			navigationClick.Invoke(form, new object[] { Folder.GetHash("CymeRel\\Daily Data"), "Forward" });
			Application.DoEvents();
			Assert.Equal("CymeRel\\Daily Data\\indices", viewTree.SelectedTreeNode.FullPath);

			// Live: Play on a portfolio plays its symbols, and the live timer downloads them.
			Folder live = Folder.GetHash("CymeRel\\Live Data\\indices");
			form.SelectedFolders.Clear();
			form.SelectedFolders.Add(live);
			// ACTION_TRUE starts every live symbol of the selected portfolio.
			viewTree.LiveStartStop(ViewCommonElements.ACTION_TRUE);
			Assert.True(ViewCommonElements.AllLiveSubFoldersSameState(live, true));
			SystemConfig systemConfig = TestEnv.Field<SystemConfig>(form, "systemConfig");
			// The proxy settings are copied from ProxiedConfig, so the live downloads reach the
			// local server.
			SystemConfig proxied = TestEnv.ProxiedConfig();
			systemConfig.UseProxy = proxied.UseProxy;
			systemConfig.ProxyAddress = proxied.ProxyAddress;
			systemConfig.ProxyPort = proxied.ProxyPort;
			// LiveUpdateTimer returns the Update it started. Its Done flag is polled through
			// TestEnv.WaitFor; then all four symbols must be updated and the first one's live
			// archive must be loadable.
			Update update = (Update)typeof(CymeRelForm).GetMethod("LiveUpdateTimer", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null);
			TestEnv.WaitFor(delegate { return update.Done; }, 120);
			Assert.Equal(4, update.NumUpdated);
			LiveData quote = new LiveData();
			Assert.True(quote.LoadArchive(((Folder)live.subFolders[0]).FullPhysicalFolderName));

			// Disposing the window saves the tree and the settings. After the lookup is cleared,
			// the tree loads into a fresh root with four subfolders, and ^DJI is still set to
			// play.
			form.Dispose();
			TestEnv.ClearFolders();
			Folder saved = new Folder(new FolderEdit(), "CymeRel", "", "CymeRel", "ROOT", "");
			Assert.True(saved.Load(Path.Combine(dir, "system.cfg")));
			Assert.Equal(4, saved.subFolders.Count);
			Assert.True(new LiveSettings(Folder.GetHash("CymeRel\\Live Data\\indices\\^DJI")).Play);
			Assert.True(File.Exists(Path.Combine(dir, "config.cfg")));
		}

		/// <summary>
		/// The main window as the program starts it when no system.cfg is there.
		/// </summary>
		private static CymeRelForm FormOnTheDefaultTree()
		{
			// With system.cfg gone and the lookup cleared, the new window builds the default tree.
			File.Delete(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "system.cfg"));
			TestEnv.ClearFolders();
			return new CymeRelForm();
		}

		private static void MainMenu(CymeRelForm form, string handler)
		{
			// Calls a private menu handler with a null sender and null arguments.
			typeof(CymeRelForm).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, null });
		}

		[Fact]
		public void MainMenuEditCommandsActOnWhatIsSelected()
		{
			CymeRelForm form = FormOnTheDefaultTree();
			form.Show();
			Application.DoEvents();
			ViewTree viewTree = TestEnv.Field<ViewTree>(form, "viewTree");
			ViewFolder viewFolder = TestEnv.Field<ViewFolder>(form, "viewFolder");
			ListView listView = TestEnv.Field<ListView>(viewFolder, "listView");
			Folder holder = Folder.GetHash("CymeRel\\Daily Data");
			NewPortfolio dialog = new NewPortfolio(ref holder);
			// A second portfolio is made under Daily Data, and the tree is filled again from
			// holder so that the portfolio has a node.
			Assert.True(dialog.AddPortfolio("p" + Guid.NewGuid().ToString("N").Substring(0, 6)));
			Folder other = dialog.NewPortfolioFolder;
			viewTree.PopulateTreeList(holder);
			Folder portfolio = Folder.GetHash("CymeRel\\Daily Data\\indices");
			Folder symbol = Folder.GetHash("CymeRel\\Daily Data\\indices\\^DJI");
			FolderJobTests.WriteSymbolFiles(symbol);
			string file = symbol.FullPhysicalFolderName;
			viewTree.ExpandTreeNode(portfolio);
			Application.DoEvents();

			// Nothing is selected in the list: asking it leaves the tree's folder selected.
			Assert.Null(viewFolder.SelectedFolders);
			MainMenu(form, "mainMenuItemCopy_Click");
			Assert.Same(portfolio, Folder.folderEdit.SourceFolders[0]);

			// Edit>Cut takes the list's symbol, and Edit>Paste moves it into the tree's portfolio.
			listView.Items[2].Selected = true;
			MainMenu(form, "mainMenuItemCut_Click");
			Assert.Same(symbol, Folder.folderEdit.SourceFolders[0]);
			// Expanding other selects it in the tree, so Paste moves ^DJI there: the new file
			// exists and the old one is gone.
			viewTree.ExpandTreeNode(other);
			Application.DoEvents();
			MainMenu(form, "mainMenuItemPaste_Click");
			Assert.True(File.Exists(Folder.GetHash(other.FullVirtualFolderName + "\\^DJI").FullPhysicalFolderName));
			Assert.False(File.Exists(file));
			form.Dispose();
		}

		[Fact]
		public void ScheduleTimerTicksWhileTheLiveTimerRuns()
		{
			CymeRelForm form = FormOnTheDefaultTree();
			// Markets count as open at any hour, so the live timer looks for live symbols on every
			// tick.
			TestEnv.Field<SystemConfig>(form, "systemConfig").LiveTradingHoursUpdate = "false";
			// -1 marks that no schedule tick has run yet. Five seconds of message pumping against
			// a two-second interval leaves room for the timer to tick and record a value.
			FieldInfo lastScheduleEvent = typeof(CymeRelForm).GetField("lastScheduleEvent", BindingFlags.Instance | BindingFlags.NonPublic);
			lastScheduleEvent.SetValue(form, -1);
			TestEnv.Field<Timer>(form, "timerSchedule").Interval = 2000;
			DateTime end = DateTime.Now.AddSeconds(5);
			while (DateTime.Now < end)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(50);
			}
			Assert.NotEqual(-1, (int)lastScheduleEvent.GetValue(form));
			form.Dispose();
		}

		[Fact]
		public void ChartOpensATabWithTheArchive()
		{
			string baseDir;
			Folder root = TestEnv.DefaultTree(out baseDir);
			Folder symbol = Folder.GetHash("CymeRel\\Daily Data\\indices\\^DJI");
			// Thirty days ending yesterday, with closes 100 to 129, saved as ^DJI's archive.
			DailyData days = new DailyData(30);
			for (int i = 0; i < 30; i++)
			{
				days.date.data[i] = Convert.ToInt32(DateTime.Today.AddDays(i - 30).ToString("yyyyMMdd"));
				days.open.data[i] = days.high.data[i] = days.low.data[i] = days.close.data[i] = 100 + i;
				days.volume.data[i] = 1000;
			}
			days.SaveArchive(symbol.FullPhysicalFolderName, "^DJI");

			ChartMain chartMain = new ChartMain();
			ArrayList folders = new ArrayList();
			folders.Add(symbol);
			// DisplayChartDlg opens one tab whose chart has two graphs, the first covering all 30
			// rows.
			chartMain.DisplayChartDlg(folders, new SystemConfig());
			Application.DoEvents();
			Charts charts = TestEnv.Field<Charts>(chartMain, "charts");
			TabControl tabs = TestEnv.Field<TabControl>(charts, "tabControl");
			Assert.Equal(1, tabs.TabCount);
			Chart chart = (Chart)tabs.TabPages[0].Tag;
			Assert.Equal(2, chart.NumGraphsInChart);
			Assert.Equal(30, ((Graph)chart.graphs[0]).numEntries);

			// A live chart's volume pane shows the volume of each quote, from the second on.
			Folder live = Folder.GetHash("CymeRel\\Live Data\\indices\\^DJI");
			// Three quotes on the last daily date with volumes 500, 800 and 1000. The volume pane
			// shows 500 first, then 800-500=300 and 1000-800=200.
			LiveData quotes = new LiveData(3);
			for (int i = 0; i < 3; i++)
			{
				quotes.date.data[i] = days.date.data[29];
				quotes.time.data[i] = 1000 + i;
				quotes.open.data[i] = quotes.high.data[i] = quotes.low.data[i] = quotes.close.data[i] = 100 + i;
			}
			quotes.volume.data[0] = 500; quotes.volume.data[1] = 800; quotes.volume.data[2] = 1000;
			quotes.SaveArchive(live.FullPhysicalFolderName, "^DJI", false);
			charts.AddChartToNewTab(live);
			Graph volume = (Graph)((Chart)tabs.TabPages[1].Tag).graphs[1];
			Assert.Equal(new float[] { 500, 300, 200 }, ((Matrix.MatrixFloat)volume.yData[0]).data);

			// Removing the selected live tab leaves the daily tab's bar and candle buttons on.
			ToolBar toolBar = TestEnv.Field<ToolBar>(charts, "toolBar");
			Assert.False(toolBar.Buttons[2].Enabled);
			typeof(Charts).GetMethod("graph_RemoveTabPage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(charts, new object[] { tabs.TabPages[1] });
			Assert.True(toolBar.Buttons[2].Enabled);
			charts.Close();
		}
	}
}

/*
 * Covers the settings dialog and its config file, the status check, the portfolio import dialog,
 * two schedule helpers, and rewriting a folder's files in a new format. Private handlers and
 * fields of the dialogs are reached by reflection through TestEnv.Field and GetMethod, so each
 * step runs without user input. Web requests go through WebRequest.DefaultWebProxy, pointed at the
 * local server on TestEnv.QuoteServerPort.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using StockData;
using Tools;
using VirtualFileSystem;
using Xunit;

namespace CymeRel.Tests
{
	public class JobTests
	{
		[Fact]
		public void ConfigAppliesOnOkOnly()
		{
			SystemConfig systemConfig = new SystemConfig();
			// The ref constructor shares systemConfig. Setting a value in the dialog and then
			// disposing it without OK leaves the height at its default.
			Config cancelled = new Config(ref systemConfig);
			TestEnv.Field<NumericUpDown>(cancelled, "numericPrimaryGraphHeight").Value = 300;
			cancelled.Dispose();
			Assert.Equal(SystemConfig.DEFAULT_PRIMARY_GRAPH_HEIGHT, systemConfig.PrimaryGraphHeight);

			// The OK handler of the second dialog writes the edited values back into systemConfig
			// as strings, with 'true' for the proxy box.
			Config dialog = new Config(systemConfig);
			TestEnv.Field<NumericUpDown>(dialog, "numericPrimaryGraphHeight").Value = 300;
			TestEnv.Field<CheckBox>(dialog, "checkBoxUseProxy").Checked = true;
			TestEnv.Field<TextBox>(dialog, "textBoxProxyPort").Text = "8642";
			// Changing a chart startup box sets UpdateChartsNow, and ShowOpen, ShowClose and
			// ShowHigh read the startup choices back from systemConfig.
			TestEnv.Field<CheckBox[]>(dialog, "checkBoxChartStartup")[3].Checked = true;
			typeof(Config).GetMethod("buttonOK_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { null, EventArgs.Empty });
			Assert.True(dialog.UpdateChartsNow);
			Assert.Equal("300", systemConfig.PrimaryGraphHeight);
			Assert.Equal("true", systemConfig.UseProxy);
			Assert.Equal("8642", systemConfig.ProxyPort);
			Assert.True(Config.ShowOpen(systemConfig));
			Assert.True(Config.ShowClose(systemConfig));
			Assert.False(Config.ShowHigh(systemConfig));

			// A config file cut off before its settings line leaves the defaults.
			string cut = Path.Combine(TestEnv.NewTempDir(), "config.cfg");
			// A file holding only '0' makes Load return false and leaves the defaults in place.
			File.WriteAllText(cut, "0");
			SystemConfig loaded = new SystemConfig();
			Assert.False(loaded.Load(cut));
			Assert.Equal(SystemConfig.DEFAULT_PRIMARY_GRAPH_HEIGHT, loaded.PrimaryGraphHeight);
		}

		[Fact]
		public void WaitingStatusMessageIsAnnouncedOnce()
		{
			string baseDir;
			TestEnv.DefaultTree(out baseDir);
			// The local server answers the status command with a waiting message.
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + TestEnv.QuoteServerPort);
			Messaging messaging = new Messaging();
			int announced = 0;
			messaging.MessageAvailable += delegate { announced++; };
			// The status checker gets the messaging object whose MessageAvailable event counts the
			// announcements.
			SystemStatus status = new SystemStatus(new SystemConfig(), messaging, 0);

			Assert.StartsWith("TEXT_MESSAGE_WAITING:", status.CheckSystemStatus(SystemStatus.COMMAND_GET_STATUS));
			Assert.True(status.NewMessage);
			Assert.Equal(1, announced);
			// The same reply again is no new message.
			status.CheckSystemStatus(SystemStatus.COMMAND_GET_STATUS);
			Assert.False(status.NewMessage);
			Assert.Equal(1, announced);
			// The ping through the same proxy must not report 'failed'.
			Assert.NotEqual("failed", status.PingHomepage(false));
		}

		[Fact]
		public void ImportAddsASymbolPerFileAndSkipsBadFiles()
		{
			string baseDir;
			Folder root = TestEnv.DefaultTree(out baseDir);
			Folder portfolio = Folder.GetHash("CymeRel\\Daily Data\\indices");
			string dir = TestEnv.NewTempDir();
			// acme has an extra Adj Close column and two good rows; the rows in bad hold values
			// that are not numbers.
			File.WriteAllText(Path.Combine(dir, "acme.txt"), "Date,Open,High,Low,Close,Volume,Adj Close\n2024-01-02,10,12,9,11,100,10.5\n2024-01-03,11,13,10,12,200,11.5\n");
			File.WriteAllText(Path.Combine(dir, "bad.txt"), "Date,Open,High,Low,Close,Volume\n2024-01-02,x,y,z,w,v\n2024-01-03,a,b,c,d,e\n");
			// A last row cut off after High, and a file with no data rows.
			File.WriteAllText(Path.Combine(dir, "ragged.txt"), "Date,Open,High,Low,Close,Volume\n2024-01-02,10,12,9,11,100\n2024-01-03,11,13\n");
			File.WriteAllText(Path.Combine(dir, "headonly.txt"), "Date,Open,High,Low,Close,Volume\n");

			// The separator is chosen (and no longer highlighted) before the folder; the unknown
			// Adj Close column is left out.
			ImportPortfolioDlg dialog = new ImportPortfolioDlg(portfolio);
			ComboBox separator = TestEnv.Field<ComboBox>(dialog, "comboBoxSeperator");
			separator.SelectedIndex = 1;
			separator.SelectionLength = 0;
			// The private path field is set directly. PopulateListViewFiles then lists the four
			// files and parses them into importFile.
			typeof(ImportPortfolioDlg).GetField("path", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dialog, dir);
			typeof(ImportPortfolioDlg).GetMethod("PopulateListViewFiles", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, null);
			ImportFile[] files = TestEnv.Field<ImportFile[]>(dialog, "importFile");
			ListView list = TestEnv.Field<ListView>(dialog, "listViewFiles");
			Assert.Equal(4, list.Items.Count);
			dialog.Show();
			for (int i = 0; i < files.Length; i++)
			{
				string name = Path.GetFileNameWithoutExtension(list.Items[i].Text).ToUpper();
				// ImportSymbol succeeds only for acme; bad, ragged and headonly return false. Only
				// acme's row is left selected for the preview.
				Assert.Equal(name == "ACME", dialog.ImportSymbol(files[i], name));
				list.Items[i].Selected = name == "ACME";
			}
			// The preview shows acme's own headers after a narrower file was parsed.
			new ImportFile(Path.Combine(dir, "headonly.txt"), ",");
			// The preview is called twice: first to check the header choice, then to check that it
			// replaces its controls rather than adding more.
			MethodInfo preview = typeof(ImportPortfolioDlg).GetMethod("PopulateListViewImport", BindingFlags.Instance | BindingFlags.NonPublic);
			preview.Invoke(dialog, null);
			Assert.Equal(7, TestEnv.Field<ComboBox[]>(dialog, "comboBox")[4].SelectedIndex);
			// Showing the preview again replaces its header boxes.
			int controls = dialog.Controls.Count;
			preview.Invoke(dialog, null);
			Assert.Equal(controls, dialog.Controls.Count);
			dialog.Close();
			// A file without a header row keeps its first row.
			File.WriteAllText(Path.Combine(dir, "plain.txt"), "2024-01-04,12,14,11,13,300\n2024-01-05,13,15,12,14,400\n");
			Assert.Equal(2, new ImportFile(Path.Combine(dir, "plain.txt"), ",").NumEntries);
			// The symbol is named from the upper-cased file name; its archive holds acme's two
			// dates, with a close of 12 on 2024-01-03.
			Folder symbol = Folder.GetHash("CymeRel\\Daily Data\\indices\\ACME");
			Assert.NotNull(symbol);
			DailyData archive = new DailyData();
			Assert.True(archive.LoadArchive(CymeRelFolder.GetArchiveFilename(symbol.FullPhysicalFolderName)));
			Assert.Equal(new int[] { 20240102, 20240103 }, archive.date.data);
			Assert.Equal(12f, archive.close.data[1]);
			Assert.True(File.Exists(symbol.FullPhysicalFolderName));
			// No symbol is added for bad.txt.
			Assert.Null(Folder.GetHash("CymeRel\\Daily Data\\indices\\BAD"));
		}

		[Fact]
		public void ScheduleTimeIsShownOnTheTrackBar()
		{
			Form form = new Form();
			TrackBar trackBar = new TrackBar();
			trackBar.Name = "trackBarTime";
			trackBar.Maximum = 1439;
			// The track bar alone in its box is found.
			Panel box = new Panel();
			box.Controls.Add(trackBar);
			form.Controls.Add(box);
			form.Controls.Add(new Label());
			// SetControl finds the track bar by name inside the Panel and sets its Value from the
			// string.
			FormSettings.SetControl(form.Controls, "trackBarTime", "TrackBar", "570");
			Assert.Equal(570, trackBar.Value);

			// A calendar schedule for tomorrow at midnight has not expired.
			Assert.False(Scheduler.ScheduleHasExpired("0¬True¬False¬True¬False¬False¬False¬False¬False¬False¬False¬" + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd") + "¬0"));
		}

		[Fact]
		public void FormatRewritesEveryFileOfTheFolder()
		{
			string baseDir;
			Folder root = TestEnv.DefaultTree(out baseDir);
			Folder portfolio = Folder.GetHash("CymeRel\\Daily Data\\indices");
			Folder symbol = Folder.GetHash("CymeRel\\Daily Data\\indices\\^SOXX");
			DailyData days = new DailyData(1);
			days.date.data[0] = 20240102;
			days.close.data[0] = 5;
			days.SaveArchive(symbol.FullPhysicalFolderName, "^SOXX");

			portfolio.FolderFormat = "0¬MMDDYYYY¬/¬HHMM¬.prn¬;¬False¬close~date¬¬True¬1825";
			ArrayList folders = new ArrayList();
			folders.Add(symbol);
			Update.Format(folders, false);
			Assert.EndsWith("^SOXX.prn", symbol.PhysicalFolderName);
			Assert.Equal(new string[] { "5;01/02/2024" }, File.ReadAllLines(symbol.FullPhysicalFolderName));
		}
	}
}

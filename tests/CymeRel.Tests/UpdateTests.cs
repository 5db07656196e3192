using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Net;
using StockData;
using VirtualFileSystem;
using Xunit;

namespace CymeRel.Tests
{
	public class UpdateTests
	{
		/// <summary>
		/// Runs on a thread whose culture writes decimals with a comma, as on a German machine.
		/// </summary>
		private static Update RunUpdate(SystemConfig systemConfig, Folder folder)
		{
			// UpdateActive takes a list of folders, so a one-element list updates only this
			// symbol.
			ArrayList folders = new ArrayList();
			folders.Add(folder);
			Update update = new Update(systemConfig);
			// DefaultThreadCurrentCulture applies to threads created afterwards that set no
			// culture of their own, so it must be set before UpdateActive runs for de-DE number
			// formatting to reach that work.
			CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
			try
			{
				update.UpdateActive(folders, false, false);
				TestEnv.WaitFor(delegate { return update.Done; }, 120);
			}
			finally
			{
				// Reset in finally so that later tests do not inherit the German culture, even
				// when the update throws.
				CultureInfo.DefaultThreadCurrentCulture = null;
			}
			// WaitFor polls every 100 ms and returns quietly after 120 seconds, so this assert is
			// what turns a timeout into a test failure.
			Assert.True(update.Done);
			return update;
		}

		[Fact]
		public void DailyUpdateFillsArchiveAndFormattedFile()
		{
			string baseDir;
			Folder root = TestEnv.DefaultTree(out baseDir);
			Folder symbol = Folder.GetHash("CymeRel\\Daily Data\\indices\\^GSPC");
			SystemConfig systemConfig = TestEnv.ProxiedConfig();
			Update update = RunUpdate(systemConfig, symbol);

			Assert.Equal(1, update.NumUpdated);
			Assert.Equal(UpdateInfo.STATUS_UPDATED, update.updateStats.UpdateInfos[0].status);
			DailyData archive = new DailyData();
			Assert.True(archive.LoadArchive(CymeRelFolder.GetArchiveFilename(symbol.FullPhysicalFolderName)));
			Assert.True(archive.NumEntries > 200);
			Assert.InRange(archive.close.data[archive.NumEntries - 1], 1100f, 1400f);
			for (int i = 1; i < archive.NumEntries; i++) Assert.True(archive.date.data[i] > archive.date.data[i - 1]);
			Assert.True(File.Exists(symbol.FullPhysicalFolderName));
			Assert.Contains("^GSPC: Updated", File.ReadAllText(systemConfig.DownloadLogFilename));
			// The newest volume is stored as the stand-in served it, above 2^24 too.
			WebClient web = new WebClient();
			web.Proxy = new WebProxy("http://127.0.0.1:" + TestEnv.QuoteServerPort);
			string[] newest = web.DownloadString("http://ichart.finance.yahoo.com/table.csv?s=^GSPC&a=0&b=1&c=2024&d=11&e=31&f=2099&g=d").Split('\n')[1].Split(',');
			// 1 << 24 is 16,777,216, above which a single-precision float no longer holds every
			// integer, so the equality below checks that the volume kept its exact value.
			Assert.True(Convert.ToInt64(newest[5]) > 1 << 24);
			Assert.Equal(Convert.ToInt64(newest[5]), archive.volume.data[archive.NumEntries - 1]);

			// A second update adds no row that is already there.
			int entries = archive.NumEntries;
			RunUpdate(systemConfig, symbol);
			archive.LoadArchive(CymeRelFolder.GetArchiveFilename(symbol.FullPhysicalFolderName));
			Assert.Equal(entries, archive.NumEntries);
		}

		[Fact]
		public void IntradayAndLiveUpdatesStoreTheLatestSession()
		{
			string baseDir;
			Folder root = TestEnv.DefaultTree(out baseDir);
			SystemConfig systemConfig = TestEnv.ProxiedConfig();

			Folder intraday = Folder.GetHash("CymeRel\\Intraday Data\\indices\\^DJI");
			Assert.Equal(1, RunUpdate(systemConfig, intraday).NumUpdated);
			IntradayData bars = new IntradayData();
			Assert.True(bars.LoadArchive(CymeRelFolder.GetArchiveFilename(intraday.FullPhysicalFolderName)));
			Assert.True(bars.NumEntries > 0);
			// Strictly rising times mean that no bar is duplicated or out of order in the saved
			// session.
			for (int i = 1; i < bars.NumEntries; i++) Assert.True(bars.time.data[i] > bars.time.data[i - 1]);
			Assert.InRange(bars.close.data[bars.NumEntries - 1], 9500f, 11900f);

			Folder live = Folder.GetHash("CymeRel\\Live Data\\indices\\^IXIC");
			Update update = RunUpdate(systemConfig, live);
			Assert.Equal(1, update.NumUpdated);
			Assert.Equal(UpdateInfo.STATUS_UPDATED, update.updateStats.UpdateInfos[0].liveStatus);
			LiveData quote = new LiveData();
			Assert.True(quote.LoadArchive(live.FullPhysicalFolderName));
			Assert.True(quote.date.data[0] > 20000000);
			Assert.InRange(quote.close.data[0], 1850f, 2350f);
			// Saving a series without rows keeps the quotes already in the file.
			new LiveData().SaveArchive(live.FullPhysicalFolderName, "^IXIC", true);
			Assert.True(quote.LoadArchive(live.FullPhysicalFolderName));
			Assert.InRange(quote.close.data[0], 1850f, 2350f);

			// The Update Manager shows a row for each symbol, the same name in two holders too.
			ArrayList both = new ArrayList();
			// Both folders are named ^DJI, one under Daily Data and one under Intraday Data.
			both.Add(Folder.GetHash("CymeRel\\Daily Data\\indices\\^DJI"));
			both.Add(intraday);
			Update managed = new Update(systemConfig);
			managed.UpdateActive(both, true, true);
			// Join returns false after 30 seconds, which fails the test if the display thread
			// never ends, and the list view is counted only after that thread has finished.
			Assert.True(TestEnv.Field<System.Threading.Thread>(managed, "displayThread").Join(30000));
			Assert.Equal(2, TestEnv.Field<System.Windows.Forms.ListView>(TestEnv.Field<UpdateManager>(managed, "updateManager"), "listView").Items.Count);
		}

		[Fact]
		public void UnknownSymbolFailsAndLeavesNoFile()
		{
			string baseDir;
			Folder root = TestEnv.DefaultTree(out baseDir);
			Folder portfolio = Folder.GetHash("CymeRel\\Daily Data\\indices");
			Folder unknown = portfolio.AddSubFolder("NOSUCH", "NOSUCH.txt", portfolio.PhysicalFolderPath, "NOSUCH", "SYMBOL", "", "", "", "", "", "", "", "");
			SystemConfig systemConfig = TestEnv.ProxiedConfig();
			Update update = RunUpdate(systemConfig, unknown);

			Assert.Equal(0, update.NumUpdated);
			Assert.Equal(UpdateInfo.STATUS_FAILED, update.updateStats.UpdateInfos[0].status);
			// Two attempts match the MaximumRetries value of "2" that ProxiedConfig sets.
			Assert.Equal(2, update.updateStats.UpdateInfos[0].attempts);
			Assert.False(File.Exists(unknown.FullPhysicalFolderName));
			Assert.Contains("NOSUCH: Failed", File.ReadAllText(systemConfig.DownloadLogFilename));
		}
	}
}

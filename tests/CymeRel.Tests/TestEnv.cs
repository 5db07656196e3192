using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using VirtualFileSystem;

namespace CymeRel.Tests
{
	/// <summary>
	/// Test helpers: the quote-server stand-in on a free port, temporary folders and a default
	/// folder tree built the way the program builds it.
	/// </summary>
	public static class TestEnv
	{
		private static Process quoteServer;
		private static int port;

		public static string RepoDir
		{
			get
			{
				string dir = AppDomain.CurrentDomain.BaseDirectory;
				while (!File.Exists(Path.Combine(dir, "CymeRel.csproj"))) dir = Path.GetDirectoryName(dir);
				return dir;
			}
		}

		/// <summary>
		/// The port of the running stand-in, started once for all tests.
		/// </summary>
		public static int QuoteServerPort
		{
			get
			{
				lock (typeof(TestEnv))
				{
					if (quoteServer != null) return port;
					TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
					listener.Start();
					port = ((IPEndPoint)listener.LocalEndpoint).Port;
					listener.Stop();
					ProcessStartInfo info = new ProcessStartInfo("python3", "\"" + Path.Combine(RepoDir, "stubs/quoteserver.py") + "\" " + port);
					info.UseShellExecute = false;
					info.RedirectStandardOutput = true;
					info.RedirectStandardError = true;
					quoteServer = Process.Start(info);
					quoteServer.StandardOutput.ReadLine();
					quoteServer.ErrorDataReceived += delegate { };
					quoteServer.BeginErrorReadLine();
					AppDomain.CurrentDomain.DomainUnload += delegate { try { quoteServer.Kill(); } catch { } };
					return port;
				}
			}
		}

		/// <summary>
		/// Settings that send the quote sources through the stand-in.
		/// </summary>
		public static SystemConfig ProxiedConfig()
		{
			SystemConfig systemConfig = new SystemConfig();
			systemConfig.UseProxy = "true";
			systemConfig.ProxyAddress = "http://127.0.0.1";
			systemConfig.ProxyPort = QuoteServerPort.ToString();
			systemConfig.TimeOutSeconds = "20";
			systemConfig.MaximumRetries = "2";
			systemConfig.DownloadLogFilename = Path.Combine(NewTempDir(), "DownloadLog.txt");
			return systemConfig;
		}

		public static string NewTempDir()
		{
			string dir = Path.Combine(Path.GetTempPath(), "cymerel-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>
		/// The default tree (Daily, Intraday, Live Data with "indices", and the Recycle Bin)
		/// under a new temporary folder.
		/// </summary>
		public static Folder DefaultTree(out string baseDir)
		{
			baseDir = NewTempDir();
			ClearFolders();
			Folder root = new Folder(new FolderEdit(), "CymeRel", "", "CymeRel", "ROOT", "");
			new BasicStocks(baseDir, root).Create();
			return root;
		}

		/// <summary>
		/// Folders are looked up by name in one table for all trees; each test starts anew.
		/// </summary>
		public static void ClearFolders()
		{
			((System.Collections.Hashtable)typeof(Folder).GetField("foldersHashTable", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null)).Clear();
		}

		/// <summary>
		/// A field of the program's own that tests read, public or not.
		/// </summary>
		public static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(owner);
		}

		public static void WaitFor(Func<bool> condition, int seconds)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!condition() && DateTime.Now < end) Thread.Sleep(100);
		}
	}
}

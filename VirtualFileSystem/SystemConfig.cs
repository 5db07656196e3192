/*
 * Holds the application's settings as strings, each starting at a default, and reads or writes
 * them as a two-line text file through FileTextIO. Save writes version "0" on the first line and
 * every setting on the second line as a key followed by its value and a terminator. Load reads
 * that layout back and sets only the fields whose value it finds non-empty. The data array is
 * shared by both directions: Load fills it before GetConfigProperty searches its second line, and
 * Save rebuilds it before handing it to FileTextIO.
 */
using System;
using System.Windows.Forms;
using DataIO;

namespace VirtualFileSystem
{
	public class SystemConfig
    {
		/// <summary>
		/// Three characters are used so that a value may itself contain single colons, as the chart
		/// startup default does. A value that contains this sequence would be cut short when it is
		/// loaded.
		/// </summary>
		private static string VALUE_TERMINATOR = ":.:";

		public static readonly string DEFAULT_CHART_STARTUP = "true:false:false:false"; // comes up for the first time
		public static readonly string DEFAULT_PRIMARY_GRAPH_HEIGHT = "170";
		public static readonly string DEFAULT_SECONDARY_GRAPH_HEIGHT = "50";

		public static readonly string DEFAULT_USE_PROXY = "false"; // comes up for the first time
		public static readonly string DEFAULT_PROXY_ADDRESS = ""; // comes up for the first time
		public static readonly string DEFAULT_PROXY_PORT = ""; // comes up for the first time

		public const bool RUN_STARTUP_THREAD = true;
		public const bool RUN_SHUTDOWN_THREAD = true;

		public const string SEPERATOR = ":";

		public const string DEFAULT_SYSTEM_FILE = "system.cfg";
		public const string DEFAULT_INSTALL_ID = "default";
		public const string DEFAULT_MAXIMUM_RE_TRIES = "5";
		public const string DEFAULT_DOWNLOAD_LOG_FILENAME = "DownloadLog.txt";
		public const string DEFAULT_TIME_OUT = "10";
		public const string DEFAULT_LIVE_REFRESH_RATE = "2";
		public const string DEFAULT_DAILY_FILL = "true";
		public const string DEFAULT_LIVE_TRADING_HOURS_UPDATE = "true";
		public const string DEFAULT_CLOSE_MANAGER_AFTER_DOWNLOAD = "true";

		public const string CONTACT_US_URL = "http://www.vendor.example/index.php?contactus.php";
		public const string REQUEST_INFO_URL = "http://www.vendor.example/requestinfo.php";

		/// <summary>
		/// Lines of the settings file: index 0 is the format version and index 1 holds every key
		/// and value. Load replaces it with what FileTextIO returns and Save with a freshly built
		/// pair, so it reflects only whichever of the two ran last.
		/// </summary>
		private string[] data;

		/// <summary>
		/// Every key ends with ":". The value follows directly after it and runs up to the next
		/// VALUE_TERMINATOR.
		/// </summary>
		private string SYSTEM_FILE_IDENTIFIER = "SYSTEM_FILE:";
		private string INSTALL_ID_IDENTIFIER = "INSTALL_ID:";
		private string MAXIMUM_RE_TRIES_IDENTIFIER = "MAXIMUM_RE_TRIES:";
		private string DOWNLOAD_LOG_FILENAME_IDENTIFIER = "DOWNLOAD_LOG_FILENAME:";
		private string TIME_OUT_IDENTIFIER = "TIME_OUT:";
		private string LIVE_REFRESH_RATE_IDENTIFIER = "LIVE_REFRESH_RATE:";
		private string DAILY_FILL_IDENTIFIER = "DAILY_FILL:";
		private string LIVE_TRADING_HOURS_UPDATE_IDENTIFIER = "LIVE_TRADING_HOURS_UPDATE:";
		private string CLOSE_MANAGER_AFTER_DOWNLOAD_IDENTIFIER = "CLOSE_MANAGER_AFTER_DOWNLOAD:";
		private string CHART_STARTUP_IDENTIFIER = "CHART_STARTUP:";
		private string PRIMARY_GRAPH_HEIGHT_IDENTIFIER = "PRIMARY_GRAPH_HEIGHT:";
		private string SECONDARY_GRAPH_HEIGHT_IDENTIFIER = "SECONDARY_GRAPH_HEIGHT:";
		private string USE_PROXY_IDENTIFIER = "USE_PROXY:";
		private string PROXY_ADDRESS_IDENTIFIER = "PROXY_ADDRESS:";
		private string PROXY_PORT_IDENTIFIER = "PROXY_PORT:";


		/// <summary>
		/// Each field starts at its default, so a setting that Load does not find keeps that value.
		/// </summary>
		private string systemFile = DEFAULT_SYSTEM_FILE;
		private string maximumRetries = DEFAULT_MAXIMUM_RE_TRIES;
		private string installID = DEFAULT_INSTALL_ID;
		private string downloadLogFilename = DEFAULT_DOWNLOAD_LOG_FILENAME;
		private string timeOutSeconds = DEFAULT_TIME_OUT;
		private string liveRefreshRate = DEFAULT_LIVE_REFRESH_RATE;
		private string dailyFill = DEFAULT_DAILY_FILL;
		private string liveTradingHoursUpdate = DEFAULT_LIVE_TRADING_HOURS_UPDATE;
		private string closeManagerAfterDownload = DEFAULT_CLOSE_MANAGER_AFTER_DOWNLOAD;

		private string chartStartup = DEFAULT_CHART_STARTUP;
		private string primaryGraphHeight = DEFAULT_PRIMARY_GRAPH_HEIGHT;
		private string secondaryGraphHeight = DEFAULT_SECONDARY_GRAPH_HEIGHT;

		private string useProxy = DEFAULT_USE_PROXY;
		private string proxyAddress = DEFAULT_PROXY_ADDRESS;
		private string proxyPort = DEFAULT_PROXY_PORT;

		public SystemConfig()
		{
		}

		public SystemConfig ShallowCopy()
		{
			// MemberwiseClone copies each field. Strings cannot change in place, so the copy's
			// settings are independent, but the data array is the same object until either
			// instance runs Load or Save.
			return (SystemConfig)MemberwiseClone();
		}

		/// <summary>
		/// Read-only, and LoadVersion0 does not read it from the file, so it always holds its
		/// default; Save still writes it.
		/// </summary>
		public string SystemFile { get { return systemFile; } }
		public string InstallID 
		{ 
			get { return installID; }
			set { installID = value; }
		}
		/// <summary>
		/// Settings are kept as text, for example "5" retries or "10" seconds, and are not checked
		/// or converted here.
		/// </summary>
		public string MaximumRetries
		{
			get { return maximumRetries; }
			set { maximumRetries = value; }
		}
		public string DownloadLogFilename
		{
			get { return downloadLogFilename; }
			set { downloadLogFilename = value; }
		}
		public string TimeOutSeconds
		{
			get { return timeOutSeconds; }
			set { timeOutSeconds = value; }
		}
		public string LiveRefreshRate
		{
			get { return liveRefreshRate; }
			set { liveRefreshRate = value; }
		}
		public string DailyFill
		{
			get { return dailyFill; }
			set { dailyFill = value; }
		}
		public string LiveTradingHoursUpdate
		{
			get { return liveTradingHoursUpdate; }
			set { liveTradingHoursUpdate = value; }
		}
		public string CloseManagerAfterDownload
		{
			get { return closeManagerAfterDownload; }
			set { closeManagerAfterDownload = value; }
		}
		public string ChartStartup
		{
			get { return chartStartup; }
			set { chartStartup = value; }
		}
		public string PrimaryGraphHeight
		{
			get { return primaryGraphHeight; }
			set { primaryGraphHeight = value; }
		}
		public string SecondaryGraphHeight
		{
			get { return secondaryGraphHeight; }
			set { secondaryGraphHeight = value; }
		}
		public string UseProxy
		{
			get { return useProxy; }
			set { useProxy = value; }
		}
		public string ProxyAddress
		{
			get { return proxyAddress; }
			set { proxyAddress = value; }
		}
		public string ProxyPort
		{
			get { return proxyPort; }
			set { proxyPort = value; }
		}
		

		/// <summary>
		/// this should always be the first thing that is called after
		/// calling the constructor - otherwise data will not be loaded
		/// correctly
		/// </summary>		
		public bool Load(string filename)
		{
			// Line 0 holds the format version and line 1 holds all the settings on a single line.
			// A missing file, or one without the settings line, leaves the defaults.
			data = FileTextIO.Load(filename);
			if (data == null || data.Length < 2) return false;
		
			// Every version currently loads with the version-0 reader.
			switch (data[0].Trim())
			{
				case "0":
					LoadVersion0();
					break;
				default:
					LoadVersion0();
					break;
			}

			return true;
		}

		private void LoadVersion0()
		{
			// data will not be null here
			// if there is no data, it will use the defaults...
			
			string value;
			// An empty result means the key or its terminator was missing, or the stored value was
			// empty. In each case the current value stays, so a setting saved as empty reloads as
			// its default.
			value = GetConfigProperty(INSTALL_ID_IDENTIFIER, VALUE_TERMINATOR);
			if (value != "") installID = value;

			value = GetConfigProperty(MAXIMUM_RE_TRIES_IDENTIFIER, VALUE_TERMINATOR);
			if (value != "") maximumRetries = value;

			value = GetConfigProperty(DOWNLOAD_LOG_FILENAME_IDENTIFIER, VALUE_TERMINATOR);
			if (value != "") downloadLogFilename = value;

			value = GetConfigProperty(TIME_OUT_IDENTIFIER, VALUE_TERMINATOR);
			if (value != "") timeOutSeconds = value;

			value = GetConfigProperty(LIVE_REFRESH_RATE_IDENTIFIER, VALUE_TERMINATOR);
			if (value != "") liveRefreshRate = value;

			value = GetConfigProperty(DAILY_FILL_IDENTIFIER, VALUE_TERMINATOR);
			if (value != "") dailyFill = value;

			value = GetConfigProperty(LIVE_TRADING_HOURS_UPDATE_IDENTIFIER, VALUE_TERMINATOR);
			if (value != "") liveTradingHoursUpdate = value;

			value = GetConfigProperty(CLOSE_MANAGER_AFTER_DOWNLOAD_IDENTIFIER, VALUE_TERMINATOR);
			if (value != "") closeManagerAfterDownload = value;

			value = GetConfigProperty(CHART_STARTUP_IDENTIFIER, VALUE_TERMINATOR);
			if (value != "") chartStartup = value;

			value = GetConfigProperty(PRIMARY_GRAPH_HEIGHT_IDENTIFIER, VALUE_TERMINATOR);
			if (value != "") primaryGraphHeight = value;

			value = GetConfigProperty(SECONDARY_GRAPH_HEIGHT_IDENTIFIER, VALUE_TERMINATOR);
			if (value != "") secondaryGraphHeight = value;

			value = GetConfigProperty(USE_PROXY_IDENTIFIER, VALUE_TERMINATOR);
			if (value != "") useProxy = value;

			value = GetConfigProperty(PROXY_ADDRESS_IDENTIFIER, VALUE_TERMINATOR);
			if (value != "") proxyAddress = value;

			value = GetConfigProperty(PROXY_PORT_IDENTIFIER, VALUE_TERMINATOR);
			if (value != "") proxyPort = value;

		}

		/// <summary>
		/// Finds the first occurrence of the key anywhere in the settings line and returns the text
		/// between the key's end and the next terminator. Example: with
		/// "INSTALL_ID:abc:.:TIME_OUT:10:.:" and key "TIME_OUT:", startInd is 17 and endInd is 28.
		/// The substring starts at 26 with length 28-17-9=2, giving "10".
		/// </summary>
		private string GetConfigProperty(string preStr, string postStr)
		{
			int startInd = data[1].IndexOf(preStr);
			if (startInd == -1) return "";

			// The terminator search starts at the key, so a terminator that belongs to an earlier
			// setting is not taken.
			int endInd = data[1].IndexOf(postStr, startInd);
			if (endInd == -1) return "";
						
			return data[1].Substring(startInd + preStr.Length, endInd - startInd - preStr.Length);
		}

		public bool Save(string filename)
		{
			// SaveVersion0 must run first because it builds the data array that is written; the
			// method returns true whatever the write does.
			SaveVersion0();
			FileTextIO.Save(filename, ref data);

			return true;
		}

		private bool SaveVersion0()
		{
			// Always writes the version-0 layout that Load reads through LoadVersion0. The order
			// of keys does not matter to the reader, since each key is searched for by name.
			data = new string[2]; // 2 elements
			data[0] = "0"; // version
			
			data[1] = SYSTEM_FILE_IDENTIFIER + systemFile + VALUE_TERMINATOR;
			data[1] += INSTALL_ID_IDENTIFIER + installID + VALUE_TERMINATOR;
			data[1] += MAXIMUM_RE_TRIES_IDENTIFIER + maximumRetries + VALUE_TERMINATOR;
			data[1] += DOWNLOAD_LOG_FILENAME_IDENTIFIER + downloadLogFilename + VALUE_TERMINATOR;
			data[1] += TIME_OUT_IDENTIFIER + timeOutSeconds + VALUE_TERMINATOR;
			data[1] += LIVE_REFRESH_RATE_IDENTIFIER + liveRefreshRate + VALUE_TERMINATOR;
			data[1] += DAILY_FILL_IDENTIFIER + dailyFill + VALUE_TERMINATOR;
			data[1] += LIVE_TRADING_HOURS_UPDATE_IDENTIFIER + liveTradingHoursUpdate + VALUE_TERMINATOR;
			data[1] += CLOSE_MANAGER_AFTER_DOWNLOAD_IDENTIFIER + closeManagerAfterDownload + VALUE_TERMINATOR;
			data[1] += CHART_STARTUP_IDENTIFIER + chartStartup + VALUE_TERMINATOR;
			data[1] += PRIMARY_GRAPH_HEIGHT_IDENTIFIER + primaryGraphHeight + VALUE_TERMINATOR;
			data[1] += SECONDARY_GRAPH_HEIGHT_IDENTIFIER + secondaryGraphHeight + VALUE_TERMINATOR;
			data[1] += USE_PROXY_IDENTIFIER + useProxy + VALUE_TERMINATOR;
			data[1] += PROXY_ADDRESS_IDENTIFIER + proxyAddress + VALUE_TERMINATOR;
			data[1] += PROXY_PORT_IDENTIFIER + proxyPort + VALUE_TERMINATOR;

			return true;
		}
	}
}

using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Cryptography;
using AxSHDocVw;
using System.Net;
using System.IO;

namespace DataIO
{
	public class Cryption
	{
		public const int ENC_LABEL_LEN = 4;
		public const string ENC1 = "ENC1";
		public const string ENC2 = "ENC2";

		[DllImport("kernel32.dll")]
		private static extern long GetVolumeInformation(
			string PathName, 
			StringBuilder VolumeNameBuffer, 
			uint VolumeNameSize,
			ref uint VolumeSerialNumber, 
			ref uint MaximumComponentLength,
			ref uint FileSystemFlags, 
			StringBuilder FileSystemNameBuffer,
			uint FileSystemNameSize); 

		public Cryption()
		{
		}
		public static byte Checksum(string data)
		{
			byte result = (byte)0;
			if(data == null)
				return 0;
			for(int cnt = 0; cnt < data.Length; cnt++)
				result ^= (byte)data[cnt];
			return result;
		}
		public static string GetVolumeSerial(string strDriveLetter) 
		{
			uint serNum = 0; 
			uint maxCompLen = 0; 
			StringBuilder VolLabel = new StringBuilder(256); // Label
			uint VolFlags = 0; 
			StringBuilder FSName = new StringBuilder(256); // File System Name
			strDriveLetter += ":\\";
			long Ret = GetVolumeInformation(
				strDriveLetter,
				VolLabel, (uint)VolLabel.Capacity,
				ref serNum,
				ref maxCompLen, 
				ref VolFlags,
				FSName,
				(uint)FSName.Capacity);
			return Convert.ToString(serNum);
		}
		public static string CryptA(string data)
		{
			string result = "";
			char x = Convert.ToChar(data.Length*7);
			for(int cnt = 0; cnt < data.Length; cnt++)
			{
				// A character that the key would turn into a line break stays as it is, so a saved
				// line stays one line; the same rule reads it back.
				char c = Convert.ToChar(data[cnt] ^ x);
				result += (c == '\n' || c == '\r') ? data[cnt] : c;
			}
			return result;
		}
		public static string MD5(string uncryptedData)
		{
			// Convert the input string to a byte array and compute the hash.
			Encoder encoder = System.Text.Encoding.ASCII.GetEncoder();
			byte[] data = new byte[uncryptedData.Length];
			encoder.GetBytes(uncryptedData.ToCharArray(), 0, uncryptedData.Length, data, 0, true);
			MD5 md5 = new MD5CryptoServiceProvider();
			byte[] encryptedData = md5.ComputeHash(data);
			return BitConverter.ToString(encryptedData).Replace("-","").ToLower();
		}
	}

	/// <summary>
	/// Static class for handling file IO
	/// </summary>
	public class FileTextIO
	{
		public const bool DEBUG = false;
		public FileTextIO()
		{
		}
		public static string GetPath(string fullFilename)
		{
			if(fullFilename == "")
				return "";
			if(CheckEndSeperator(fullFilename))
				return fullFilename;
			fullFilename = fullFilename.Replace("\\","/");
			int posOfLastSep = fullFilename.LastIndexOf("/");
			if(posOfLastSep < 0)
				return "";
			return fullFilename.Substring(0, posOfLastSep+1);

		}
		public static string ChangeFileExtension(string filename, string oldExtension, string newExtension)
		{
			int filenameLen = filename.Length;
			int oldLen = oldExtension.Length;
			if(newExtension == "")	// new extensions always at least one character
				return filename;
			if(filenameLen-oldLen < 0)
				return filename;	// no change - too short
			string last = filename.Substring(filenameLen-oldLen, oldLen);
			if(filename.Substring(filenameLen-oldLen, oldLen) != oldExtension)
				return filename;	// no extension of this type
			filename = filename.Substring(0, filenameLen-oldLen);
			if(newExtension[0] != '.')
				filename = filename + "." + newExtension;
			else
				filename += newExtension;
			return filename;
		}

		public static string GetExtension(string filename)
		{
			string ext = "";
			filename = GetFilename(filename);
			if(filename == "")
				return "";
			int dotPos = filename.LastIndexOf(".");
			int len = filename.Length;
			if(dotPos < 0)
				return ""; 
			ext = filename.Substring(dotPos, len-dotPos);
			return ext;
		}


		public static string GetFilename(string fullFilename)
		{
			if(CheckEndSeperator(fullFilename))
				return "";
			fullFilename = fullFilename.Replace("\\","/");
			int posOfLastSep = fullFilename.LastIndexOf("/");
			if(posOfLastSep < 0)
				return fullFilename;
			return fullFilename.Substring(posOfLastSep+1);
		}
		public static string ComposeSubDir(string path, string subPath)	// no creation
		{
			if(!CheckEndSeperator(path))
				path += "/";
			if(!CheckEndSeperator(subPath))
				subPath += "/";
			return (path + subPath);
		}
		public static bool CreateSubDir(string path, string subPath)
		{
			DirectoryInfo dirInfo = new DirectoryInfo(path);
			try
			{
				dirInfo.CreateSubdirectory(subPath);
			}
			catch
			{
				return false;
			}
			return true;
		}
		public static bool SubDirExist(string path)
		{
			DirectoryInfo dirInfo = new DirectoryInfo(path);
			try
			{
				return dirInfo.Exists;
			}
			catch
			{
				return false;
			}
		}

		public static void DeleteWithWildCard(string path, string filePattern)
		{
			try
			{
				DirectoryInfo dir = new DirectoryInfo(path);
				FileInfo[] files = dir.GetFiles(filePattern);
				foreach(FileInfo file in files)
					file.Delete();
			}
			catch
			{}	// no problem
		}
		public static bool FileExist(string filename)
		{
			FileInfo fileInfo = new FileInfo(filename);
			try
			{
				return fileInfo.Exists;
			}
			catch
			{
				return false;
			}
		}

		public static bool HideDir(string path, bool hide)
		{
			return true;
		}

		// PRIVATE 
		private static bool CheckEndSeperator(string str)
		{
			if(str == "")
				return true;
			if(str.Substring(str.Length-1, 1) == @"\" || str.Substring(str.Length-1, 1) == "/")
				return true;
			return false;
		}
		public static string LoadAsString(string filename)
		{
			string str = "";
			try
			{

				FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read);

				StreamReader reader = new StreamReader(fileStream);
				str = reader.ReadToEnd();
				reader.Close();
				fileStream.Close();

			}
			catch
			{}
			return str;

		}
		public static string[] Load(string filename)
		{
			string[] arr = null;
			try
			{

				FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read);

				StreamReader reader = new StreamReader(fileStream);
				string str = reader.ReadToEnd();
				reader.Close();
				fileStream.Close();
				str = str.Replace("\r\n", "\n");
				arr = str.Split('\n');
			}
			catch
			{}
			return arr;
		}
		public static string[] LoadEncrypt(string filename)
		{
			string[] arr = null;
			bool status = false;
			arr = Load(filename);
			if(arr == null || arr[0] == "")
				return null;
			do
			{
				status = Decrypt(ref arr);
			}
			while(!status);
			return arr;
		}
		private static bool Decrypt(ref string[] buffer)
		{
			string label;
			bool forceLoop = true;
			if(buffer[0].Length < Cryption.ENC_LABEL_LEN)
				return true;
			label = Cryption.CryptA(buffer[0].Substring(0, Cryption.ENC_LABEL_LEN));
			switch(label)
			{
				case Cryption.ENC2:
					buffer[0] = buffer[0].Remove(0, Cryption.ENC_LABEL_LEN);
					for(int i = 0; i < buffer.Length; i++)
						buffer[i] = Cryption.CryptA(buffer[i]);
					forceLoop = false;
					break;
				default:
					forceLoop = true;
					break;
			}
			return forceLoop;
		}
		public static void SaveEncrypt(string filename, ref string[] data)
		{
			for(int i = 0; i < data.Length; i++)
				data[i] = Cryption.CryptA(data[i]);
			data[0] = Cryption.CryptA(Cryption.ENC2)+data[0];
			Save(filename, ref data);
		}
		public static string[][] LoadMatrix(string filename, char columnSeperator)
		{
			string []buffer = Load(filename);
			if(buffer == null || buffer.Length == 0)
				return null;
			string [][]result = new string[buffer.Length][];
			int cnt = 0;
			for(int i = 0; i < buffer.Length; i++)
				result[cnt++] = buffer[i].Trim().Split(columnSeperator);
			return result;
		}
		public static string[][] ToMatrix(string[] data, char columnSeperator)
		{
			if(data == null || data.Length == 0)
				return null;
			string [][]result = new string[data.Length][];
			int cnt = 0;
			for(int i = 0; i < data.Length; i++)
				result[cnt++] = data[i].Trim().Split(columnSeperator);
			return result;
		}
		public static void Save(string filename, ref string data, FileMode fileMode)
		{
			string []strArr = null;
			strArr = data.Split('\n');

			try
			{
				FileStream file = new FileStream(filename, fileMode, FileAccess.Write);
				StreamWriter reader = new StreamWriter(file);
				for(int i = 0; i < strArr.Length; i++)
					reader.WriteLine(strArr[i]);
				reader.Close();
				file.Close();
			}
			catch
			{}
		}
		public static void Save(string filename, ref string[] data)
		{
			try
			{
				FileStream file = new FileStream(filename, FileMode.Create, FileAccess.Write);
				StreamWriter reader = new StreamWriter(file);
				for(int i = 0; i < data.Length; i++)
					reader.WriteLine(data[i]);
				reader.Close();
				file.Close();
			}
			catch
			{}
		}
	}

	public class GlobalTime
	{
		public GlobalTime()
		{
		}
		public static DateTime LocalUCTTime()
		{
			DateTime laLocalTimeNow = DateTime.Now;
			DateTime laUCTServerTime = TimeZone.CurrentTimeZone.ToUniversalTime( laLocalTimeNow );
			return laUCTServerTime;
		}
		public static string LocalUCTTimeFormatted()
		{
			return LocalUCTTime().ToString("dd/MM/yyyy HH:mm:ss");
		}
		public static DateTime NewYorkTime()
		{
			TimeZone localZone = TimeZone.CurrentTimeZone;
			DateTime laLocalTimeNow = DateTime.Now;
			DateTime laUCTServerTime = localZone.ToUniversalTime( laLocalTimeNow );
			TimeSpan currDifference = localZone.GetUtcOffset(laLocalTimeNow);
			TimeSpan differenceFromNEWYork = new TimeSpan(-5, 0, 0);
			DateTime laNewYorkTime = laUCTServerTime.Add(differenceFromNEWYork);
			// New York keeps daylight saving time, one hour later, from 2 a.m. on the second Sunday
			// of March to 2 a.m. on the first Sunday of November.
			DateTime dstStart = new DateTime(laNewYorkTime.Year, 3, 8, 2, 0, 0);
			DateTime dstEnd = new DateTime(laNewYorkTime.Year, 11, 1, 1, 0, 0);
			dstStart = dstStart.AddDays((7 - (int)dstStart.DayOfWeek) % 7);
			dstEnd = dstEnd.AddDays((7 - (int)dstEnd.DayOfWeek) % 7);
			if(laNewYorkTime >= dstStart && laNewYorkTime < dstEnd)
				laNewYorkTime = laNewYorkTime.AddHours(1);
			return laNewYorkTime;
		}
		// plusMinusHours indicates how much earlier or later the app wants to start/stop 
		// pulling from the market
		public static bool MarketsOpen(int plusMinusHours)
		{
			TimeSpan stopTime = new TimeSpan(16+plusMinusHours, 00, 00);
			TimeSpan startTime = new TimeSpan(9-plusMinusHours, 30, 00);
			DateTime newYorkTime = NewYorkTime();
			if(newYorkTime.DayOfWeek == DayOfWeek.Saturday || newYorkTime.DayOfWeek == DayOfWeek.Sunday)
				return false;
			if(newYorkTime.TimeOfDay <= stopTime && newYorkTime.TimeOfDay >= startTime)
				return true;
			return false;
		}

	}

	public class WebBrowser : System.Windows.Forms.UserControl
	{
		private AxSHDocVw.AxWebBrowser axWebBrowser;
		private System.Windows.Forms.Timer timer;
		private System.ComponentModel.IContainer components;

		private string url = "www.adserver.example/ad.html";
		public WebBrowser(int refreshRateSec):base()
		{
			InitializeComponent();
			if(refreshRateSec > 0)
			{
				DisplayPage(url);
				timer.Interval = refreshRateSec*1000;
				timer.Start();
			}
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WebBrowser));
			this.axWebBrowser = new AxSHDocVw.AxWebBrowser();
			this.timer = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.axWebBrowser)).BeginInit();
			this.SuspendLayout();
			// 
			// axWebBrowser
			// 
			this.axWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.axWebBrowser.Enabled = true;
			this.axWebBrowser.Location = new System.Drawing.Point(0, 0);
			this.axWebBrowser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWebBrowser.OcxState")));
			this.axWebBrowser.Size = new System.Drawing.Size(384, 240);
			this.axWebBrowser.TabIndex = 0;
			// 
			// timer
			// 
			this.timer.Interval = 30000;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// WebBrowser
			// 
			this.Controls.Add(this.axWebBrowser);
			this.Name = "WebBrowser";
			this.Size = new System.Drawing.Size(384, 240);
			((System.ComponentModel.ISupportInitialize)(this.axWebBrowser)).EndInit();
			this.ResumeLayout(false);
		}
		public enum ieScrollBars {
			None = 0,
			Always = 1,
			Auto = 2
		}
		public void DisplayPage()
		{
			DisplayPage(url);
		}
		public void DisplayPage(string url)
		{
			if(url == "")
				return;
			if(!WebIO.IsConnectedToInternet())
				return;
			try 
			{
				//Activate wait cursor
				Cursor.Current = Cursors.WaitCursor;
				object noVal=null;    //used for optional parameters
				axWebBrowser.Navigate(url,ref noVal,ref noVal,ref noVal,ref noVal);
			}
			finally 
			{
				//set to default cursor
				Cursor.Current = Cursors.Default;
			}
		}

		private void timer_Tick(object sender, System.EventArgs e)
		{
			DisplayPage(url);
		}

	}

	public class WebIO : FileTextIO
	{
		[DllImport("wininet.dll")] 
		private extern static bool InternetGetConnectedState(out int Description,int ReservedValue); 
		public WebIO()
		{
		}
		public static bool IsConnectedToInternet() 
		{ 
			int Desc; 
			return InternetGetConnectedState(out Desc,0); 
		} 
		public static string RetrieveWebPage(string url, int timeOut)
		{
			string htmlText = "";
			if(url == "")
				return "";
			try
			{
				WebRequest wr = WebRequest.Create(url);
				WebResponse ws = null;
				wr.Timeout = timeOut;
				ws = wr.GetResponse();
				Stream data = ws.GetResponseStream();
				StreamReader reader = new StreamReader(data, System.Text.Encoding.Default);
				htmlText = reader.ReadToEnd();  
				ws.Close();
			}
			catch
			{
				return "";
			}
			return htmlText;
		}
		public static string RetrieveWebPageViaProxy(string url, string proxyURL, string proxyPort, int timeOut)
		{
			string proxupString;
			if(proxyURL[proxyURL.Length-1]=='/')
				proxupString = proxyURL.Insert(proxyURL.Length-1, ":"+proxyPort);
			else
				proxupString = proxyURL+":"+proxyPort+"/";
			WebProxy proxyServer = new WebProxy(proxupString, true);
			WebRequest wr = WebRequest.Create(url);
			wr.Proxy = proxyServer;
			wr.Timeout = timeOut;
			try
			{
				WebResponse ws = wr.GetResponse();
				Stream data = ws.GetResponseStream();
				StreamReader reader = new StreamReader(data, System.Text.Encoding.Default);
				string htmlText =  reader.ReadToEnd();
				ws.Close();
				return htmlText;
			}
			catch
			{
				return "";
			}
		}

	}
}

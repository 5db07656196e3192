/*
 * Internet helpers: a connection check through wininet, and page downloads, direct or through a
 * proxy, that return the page text as one string or "" on failure. The class inherits FileTextIO,
 * so its static file helpers are reachable through it too.
 */
using System;
using System.Runtime.InteropServices;
using System.Net;
using System.IO;

namespace DataIO
{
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
		/// <summary>
		/// timeOut is in milliseconds, as WebRequest.Timeout expects. An empty URL returns ""
		/// without sending a request.
		/// </summary>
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
				// Decodes with the system's default code page, whatever the response declares.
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
			string proxyString;
			if(proxyURL[proxyURL.Length-1]=='/')
				proxyString = proxyURL.Insert(proxyURL.Length-1, ":"+proxyPort);
			else
				proxyString = proxyURL+":"+proxyPort+"/";
			// true sends requests to local addresses without the proxy.
			WebProxy proxyServer = new WebProxy(proxyString, true);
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

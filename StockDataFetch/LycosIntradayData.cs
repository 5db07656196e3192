/*
 * Fetches intraday bars for one symbol as comma-separated text and parses them into IntradayData.
 * The ticker is first translated by the shared symbol translator, then put with the interval into
 * a URL template. The page is fetched either directly or through the configured proxy and then
 * split into rows. The date-range overload returns null, so only the interval download produces
 * data.
 */
using System;
using System.Globalization;














using StockData;
using DataIO;
using VirtualFileSystem;





namespace StockDataFetch
{
	/// <summary>
	/// Summary description for LycosIntradayData.
	/// </summary>
	public class LycosIntradayData : IntradayDataSource
	{
		private const string TICKER_SYMBOL_PLACE_HOLDER = "TICKER_SYMBOL";
		private const string INTERVAL_PLACE_HOLDER = "INTERVAL";

		private const string URL_TEMPLATE = "http://sc.sc8.finance.lycos.com:443/?User=demo&Pswd=demo&DataType=DATA&Symbol=TICKER_SYMBOL&Interval=INTERVAL";

		public LycosIntradayData(DataSourceConfig dataSourceConfig, SystemConfig systemConfig) : base(dataSourceConfig, systemConfig)
		{
			this.dataSourceConfig = dataSourceConfig;
		}	

		public override StockDataBase Download(string ticker, DateTime startDate, DateTime stopDate)
		{
			return null;
		}

		public override StockDataBase Download(string ticker)
		{
			// Bars are always requested at a fixed interval of 15.
			int interval = 15;
			return Download(ticker, interval);
		}

		public StockDataBase Download(string ticker, int interval)
		{
			IntradayData intradayData = null;
			string url;
			string response;
			string[] lines;
			string[] entries;
			int numRows, line;
			char[] lineSeparator = {'\n'};
			char[] fieldSeparator = {','};
			if(DataSourceConfig.symbolTranslator != null)
				ticker = DataSourceConfig.symbolTranslator.Translate(ticker, dataSourceConfig.SourceID);

			url = ConstructURL(ticker, interval);

			if(systemConfig.UseProxy.ToLower() == "true")
				response = WebIO.RetrieveWebPageViaProxy(url, systemConfig.ProxyAddress, systemConfig.ProxyPort, dataSourceConfig.WebRequestTimeOut);
			else response = WebIO.RetrieveWebPage(url, dataSourceConfig.WebRequestTimeOut);

			// An empty response yields null, which the manager counts as a failed attempt.
			if(response == "") return intradayData;

			lines = response.Split(lineSeparator);
			numRows = lines.Length - 1;
			line = 1;
			if(lines[lines.Length - 1] == "") numRows --;
			intradayData = new IntradayData(numRows);

			for(int i=0;i<intradayData.NumEntries;i++)
			{
				entries = lines[line].Split(fieldSeparator);

				// Each field is parsed on its own, so a field that is missing or fails to parse
				// keeps its initial value. Adding 20000000 turns a six-digit value such as 051231
				// (parsed as 51231) into 20051231.
				try{intradayData.date.data[i] = Convert.ToInt32(entries[0]) + 20000000;	}catch{}
				try{intradayData.time.data[i] = Convert.ToInt32(entries[1]);	}catch{}
				// Prices are parsed with the invariant culture, so a dot is read as the decimal
				// separator whatever the machine locale.
				try{intradayData.open.data[i] = (float)Convert.ToDouble(entries[2], CultureInfo.InvariantCulture);	}catch{}
				try{intradayData.high.data[i] = (float)Convert.ToDouble(entries[3], CultureInfo.InvariantCulture);	}catch{}
				try{intradayData.low.data[i] = (float)Convert.ToDouble(entries[4], CultureInfo.InvariantCulture);	}catch{}
				try{intradayData.close.data[i] = (float)Convert.ToDouble(entries[5], CultureInfo.InvariantCulture);	}catch{}
				try{intradayData.volume.data[i] = Convert.ToInt64(entries[6]);	}catch{}

				
				line++;
			}
			return intradayData;
		}

		private string ConstructURL(string ticker, int interval)
		{
			string url = URL_TEMPLATE;
			// The interval is substituted before the ticker, so a ticker that contains the text
			// INTERVAL is not rewritten.
			url = url.Replace(INTERVAL_PLACE_HOLDER, Convert.ToString(interval));
			url = url.Replace(TICKER_SYMBOL_PLACE_HOLDER, ticker);
			return url;
		}
	}
}

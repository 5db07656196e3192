/*
 * Fetches a daily price history from 1 January 1990 to today as comma-separated text and parses it
 * into DailyData. The translated ticker and the start and end month and year fill a URL template.
 * The page is fetched either directly or through the configured proxy. The date-range overload
 * returns null, so only the full-history download produces data.
 */
using System;
using System.Globalization;
using StockData;
using DataIO;
using VirtualFileSystem;

namespace StockDataFetch
{
	/// <summary>
	/// Summary description for MSNDailyData.
	/// </summary>
	public class MSNDailyData : DailyDataSource
	{
		private const string TICKER_SYMBOL_PLACE_HOLDER = "TICKER_SYMBOL";
		private const string END_YEAR_PLACE_HOLDER = "END_YEAR";
		private const string END_MONTH_PLACE_HOLDER = "END_MONTH";
		private const string START_YEAR_PLACE_HOLDER = "START_YEAR";
		private const string START_MONTH_PLACE_HOLDER = "START_MONTH";
		
		private const string URL_TEMPLATE = "http://data.moneycentral.msn.com/scripts/chrtsrv.dll?Symbol=TICKER_SYMBOL&FileDownload=&C1=2&C2=&C5=START_MONTH&C6=START_YEAR&C7=END_MONTH&C8=END_YEAR&C9=0";

		public MSNDailyData(DataSourceConfig dataSourceConfig, SystemConfig systemConfig) : base(dataSourceConfig, systemConfig)
		{
			this.dataSourceConfig = dataSourceConfig;
		}	
		public override StockDataBase Download(string ticker, DateTime startDate, DateTime stopDate)
		{
			DailyData stockData = null;
			
			return stockData;
		}
		public override StockDataBase Download(string ticker)
		{
			DailyData stockData = null;
			string url;
			string response;
			string[] lines;
			string[] entry;
			int numRows, line;
			char[] lineSeparator = {'\n'};
			char[] fieldSeparator = {','};
			// The request carries only month and year, so the range is asked for at month
			// resolution.
			DateTime startDate = new DateTime(1990, 1, 1);
			DateTime stopDate = DateTime.Now;
			if(DataSourceConfig.symbolTranslator != null)
				ticker = DataSourceConfig.symbolTranslator.Translate(ticker, dataSourceConfig.SourceID);

			url = ConstructURL(ticker, startDate, stopDate);
			
			if(systemConfig.UseProxy.ToLower() == "true")
				response = WebIO.RetrieveWebPageViaProxy(url, systemConfig.ProxyAddress, systemConfig.ProxyPort, dataSourceConfig.WebRequestTimeOut);
			else response = WebIO.RetrieveWebPage(url, dataSourceConfig.WebRequestTimeOut);
			
			// An empty response returns null rather than an empty DailyData.
			if(response == "") return stockData;

			lines = response.Split(lineSeparator);
			// The first six lines are skipped as heading text, and a trailing empty part is
			// dropped. For example, 6 heading lines, 250 rows and a final newline split into 257
			// parts, which gives 257 - 6 - 1 = 250 entries.
			numRows = lines.Length - 6;
			line = 6;
			if(lines[lines.Length - 1] == "") numRows --;
			stockData = new DailyData(numRows);

			for(int i=0;i<stockData.NumEntries;i++)
			{
				// Trimming each row also strips a carriage return that the newline-only split
				// leaves behind.
				entry = lines[line].Trim().Split(fieldSeparator);
				
				// Dates are parsed in US format and stored as yyyyMMdd integers, so 3/14/2005
				// becomes 20050314. A date that fails to parse leaves that entry unchanged.
				try{System.IFormatProvider format = new System.Globalization.CultureInfo("en-US", true);
					stockData.date.data[i] = Convert.ToInt32((System.DateTime.Parse(entry[0],format)).ToString("yyyyMMdd"));	} catch{}
				try{stockData.open.data[i] = (float)Convert.ToDouble(entry[1], CultureInfo.InvariantCulture);	}catch{}
				try{stockData.high.data[i] = (float)Convert.ToDouble(entry[2], CultureInfo.InvariantCulture);	}catch{}
				try{stockData.low.data[i] = (float)Convert.ToDouble(entry[3], CultureInfo.InvariantCulture);	}catch{}
				try{stockData.close.data[i] = (float)Convert.ToDouble(entry[4], CultureInfo.InvariantCulture);	}catch{}
				// Volume is parsed as a 32-bit integer; a value that overflows or fails to parse
				// leaves the entry unchanged.
				try{stockData.volume.data[i] = Convert.ToInt32(entry[5]);	}catch{}
				
				line++;
			}
			
			return stockData;
		}


		private string ConstructURL(string ticker, DateTime startDate, DateTime endDate)
		{
			string url = URL_TEMPLATE;
			url = url.Replace(TICKER_SYMBOL_PLACE_HOLDER, ticker);
			// Months and years are inserted without padding, so March 2005 gives 3 and 2005.
			url = url.Replace(START_MONTH_PLACE_HOLDER, startDate.Month.ToString());
			url = url.Replace(START_YEAR_PLACE_HOLDER, startDate.Year.ToString());
			url = url.Replace(END_MONTH_PLACE_HOLDER, endDate.Month.ToString());
			url = url.Replace(END_YEAR_PLACE_HOLDER, endDate.Year.ToString());
			return url;
		}
	}
}

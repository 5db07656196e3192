using System;
using StockData;
using VirtualFileSystem;

namespace StockDataFetch
{
	/// <summary>
	/// Summary description for LiveDownloadManager.
	/// </summary>
	public class LiveDownloadManager : DownloadManager
	{
		/// <summary>
		/// Keeps the most recent result so LastDownloadSucceeded can inspect it.
		/// </summary>
		private StockDataBase stockData = null;

		public LiveDownloadManager(ref DownloadManagerConfig downloadManagerConfig, SystemConfig systemConfig) : base(ref downloadManagerConfig, systemConfig)
		{
			DataSourceConfig dataSourceConfig;
			dataSourceConfig = new DataSourceConfig(DataSourceConfig.LIVE, DataSourceConfig.MAX_TICKS_NOT_DEFINED, DataSourceConfig.SOURCE_ID_LIVE_YAHOO, downloadManagerConfig.TranslatorFilename);
			dataSourceConfig.WebRequestTimeOut = downloadManagerConfig.WebRequestTimeOut;
			AddSource(new YahooLiveData(dataSourceConfig, systemConfig));
			downloadManagerConfig.SourceType = DataSourceConfig.LIVE;
		}

		public bool LastDownloadSucceeded
		{
			get
			{
				if (stockData != null && ((LiveData)stockData).date != null) // Empty data streams return a date of 1900-01-01
					if (((LiveData)stockData).date.data[0] > 19000000)
						return true;

				return false;
			}
		}

		public override StockDataBase SmartDownload(string symbol, string fullArchiveFilename)
		{
			// Live quotes always come from the primary source, with no random selection or split
			// check.
			stockData = DownloadFromPrimary(symbol);
			return stockData;
		}
		
		/// Downloads stock data from a specific source without error checking.
		public override StockDataBase Download(string symbol, int sourceIndex)
		{
			// The field is reset first, so a rejected index leaves LastDownloadSucceeded false.
			stockData = null;
			if(sourceIndex < 0  || sourceIndex >= NumSources) return stockData;
			
			if(sources[sourceIndex] != null)
				stockData = ((LiveDataSource)sources[sourceIndex]).Download(symbol);
			return stockData;
		}
		
		/// Downloads stock data from a specific source with error checking (verifies that the download was 
		/// actually succesful)
		public override StockDataBase Download(string symbol, DateTime startDate, DateTime stopDate, int sourceIndex)
		{
			StockDataBase stockData = null;
			if(sourceIndex < 0  || sourceIndex >= NumSources) return stockData;
			
			return stockData;
		}
		
		public override int LastStockDateEntry(StockDataBase stockData)
		{
			if(stockData == null || stockData.NumEntries <= 0) return NO_STOCK_DATA_AVAILABLE;
			return NO_STOCK_DATA_AVAILABLE;
		}

		/// Returns the last date entry in the specified file.
		public override int LastStockDateEntry(string filename)
		{
			return NO_STOCK_DATA_AVAILABLE;
		}
		/// Detect if there is a stock split by comparing overlapping stock data entries.
		public override int DetectStockSplit(StockDataBase diskData, ref StockDataBase downloadedData)
		{
			return NO_STOCK_DATA_AVAILABLE;
		}

	}
}

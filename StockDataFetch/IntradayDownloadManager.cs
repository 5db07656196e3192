using System;
using DataIO;

namespace StockDataFetch
{
	using VirtualFileSystem;
	using StockData;




	/// <summary>
	/// Summary description for IntradayDownloadManager.
	/// </summary>
	public class IntradayDownloadManager : DownloadManager
	{
		public IntradayDownloadManager(ref DownloadManagerConfig downloadManagerConfig, SystemConfig systemConfig) : base(ref downloadManagerConfig, systemConfig)
		{
			DataSourceConfig dataSourceConfig;
			dataSourceConfig = new DataSourceConfig(DataSourceConfig.INTRADAY, DataSourceConfig.MAX_TICKS_NOT_DEFINED, DataSourceConfig.SOURCE_ID_INTRADAY_LYCOS, downloadManagerConfig.TranslatorFilename);
			dataSourceConfig.WebRequestTimeOut = downloadManagerConfig.WebRequestTimeOut;
			AddSource(new LycosIntradayData(dataSourceConfig, systemConfig));

			this.downloadManagerConfig = downloadManagerConfig;
			downloadManagerConfig.SourceType = DataSourceConfig.INTRADAY;
		}

		public override StockDataBase SmartDownload(string symbol, string fullArchiveFilename)
		{
			// The source answers with its latest session only, so no date range is asked for.
			return DownloadFromPrimary(symbol);
		}

		/// Downloads stock data from a specific source without error checking.
		public override StockDataBase Download(string symbol, int sourceIndex)
		{
			StockDataBase stockData = null;
			if(sourceIndex < 0  || sourceIndex >= NumSources) return stockData;
			
			if(sources[sourceIndex] != null)
				stockData = ((IntradayDataSource)sources[sourceIndex]).Download(symbol);
			
			// Any non-null result counts as a success.
			bool success = stockData != null;
			CountAttempt(success, sourceIndex);
			return stockData;
		}
		
		/// Downloads stock data from a specific source with error checking (verifies that the download was 
		/// actually succesful)
		public override StockDataBase Download(string symbol, DateTime startDate, DateTime stopDate, int sourceIndex)
		{
			StockDataBase stockData = null;
			// A null result counts as a failed attempt.
			bool success = true;
			if(sourceIndex < 0 || sourceIndex >= NumSources) return stockData;
			
			if(sources[sourceIndex] != null)
				stockData = ((IntradayDataSource)sources[sourceIndex]).Download(symbol, startDate, stopDate);
			
			if (stockData == null) success = false;
			CountAttempt(success, sourceIndex);
			return stockData;
		}

		/// <summary>
		/// Intraday archives have no tracked last date, so this always reports no data.
		/// </summary>
		public override int LastStockDateEntry(StockDataBase stockData)
		{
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
			// Returns -1, which the daily path treats as "not comparable".
			return NO_STOCK_DATA_AVAILABLE;
		}
		
	}
}

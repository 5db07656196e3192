using System;

using DataIO;
using VirtualFileSystem;

using StockData;

namespace StockDataFetch
{
	/// <summary>
	/// Summary description for DailyDownloadManager.
	/// </summary>
	public class DailyDownloadManager : DownloadManager
	{
		// How many days to overlap when downloading the daily data.
		private const int OVERLAP = 7;

		/// <summary>
		/// Only one source is registered, so SelectSource always returns index 0.
		/// </summary>
		public DailyDownloadManager(ref DownloadManagerConfig downloadManagerConfig, SystemConfig systemConfig) : base(ref downloadManagerConfig, systemConfig)
		{
			DataSourceConfig dataSourceConfig;
			
			/// Create a yahoo daily source for the manager.
			dataSourceConfig = new DataSourceConfig(DataSourceConfig.DAILY, DataSourceConfig.MAX_TICKS_NOT_DEFINED, DataSourceConfig.SOURCE_ID_DAILY_YAHOO, downloadManagerConfig.TranslatorFilename);
			dataSourceConfig.WebRequestTimeOut = downloadManagerConfig.WebRequestTimeOut;
			AddSource(new YahooDailyData(dataSourceConfig, systemConfig));

			this.downloadManagerConfig = downloadManagerConfig;
			// Writes the source type back into the caller's config object.
			downloadManagerConfig.SourceType = DataSourceConfig.DAILY;
		}
		
		/// Smartly downloads stock data from a random source and detects when there is a stock split, in which
		/// case it downloads stock data from the primary source and returns that instead.
		public override StockDataBase SmartDownload(string symbol, string fullArchiveFilename)
		{
			StockDataBase internetStockData = null;
			StockDataBase diskStockData = null;
			if(NewSymbol(fullArchiveFilename))
				internetStockData = DownloadFromPrimary(symbol);
			else
			{
				int lastDate = LastStockDateEntry(fullArchiveFilename);
				// The archive's last date is stored as a yyyyMMdd integer and parsed back into a
				// DateTime.
				DateTime startDate = (FormatData.FormatDate((lastDate.ToString()),"YYYYMMDD"));
				// Steps back OVERLAP days so the new download shares entries with the archive that
				// DetectStockSplit can compare.
				startDate = startDate.AddDays(-OVERLAP);
				DateTime stopDate = DateTime.Now;
				internetStockData = DownloadRandom(symbol, startDate, stopDate);
				diskStockData = new DailyData();
				((DailyData)diskStockData).LoadArchive(fullArchiveFilename);

				// A detected split means the archived prices no longer match, so the full history
				// is fetched again from the primary source. With 0 or -1 the incremental download
				// is kept.
				switch(DetectStockSplit((DailyData)diskStockData, ref internetStockData))
				{
					case 1:			internetStockData = DownloadFromPrimary(symbol);		break;
					case 0:			break;
					case -1:		break;
					default:		break;
				}
			}
			return internetStockData;
		}

		/// Downloads stock data from a specific source without error checking.
		public override StockDataBase Download(string symbol, int sourceIndex)
		{
			StockDataBase stockData = null;
			if(sourceIndex < 0 || sourceIndex >= NumSources) return stockData;
			
			if(sources[sourceIndex] != null)
				stockData = ((DailyDataSource)sources[sourceIndex]).Download(symbol);
			
			// Here any non-null result counts as a success, with no date check.
			bool success = stockData != null;
			CountAttempt(success, sourceIndex);
			return stockData;
		}
		
		/// Downloads stock data from a specific source with error checking (verifies that the download was 
		/// actually succesful)
		public override StockDataBase Download(string symbol, DateTime startDate, DateTime stopDate, int sourceIndex)
		{
			StockDataBase stockData = null;
				if(sourceIndex < 0  || sourceIndex >= NumSources) return stockData;
				
				if(sources[sourceIndex] != null)
					stockData = ((DailyDataSource)sources[sourceIndex]).Download(symbol, startDate, stopDate);

				// A null result counts as a failed attempt.
				bool success = VerifyDownload(ref stockData, startDate, stopDate);
			
				CountAttempt(success, sourceIndex);
				return stockData;
		}
		
		/// Verify that a download occured correctly: the data must not be empty and must reach back
		/// to the requested start date.
		private bool VerifyDownload(ref StockDataBase stockData, DateTime startDate, DateTime stopDate)
		{
			if(stockData==null || ((DailyData)stockData).NumEntries == 0) return false;
			int sDate = System.Convert.ToInt32(startDate.ToString("yyyyMMdd"));
		
			// Dates are yyyyMMdd integers, so comparing them numerically follows calendar order.
			// The first entry must lie on or before the requested start.
			if(((DailyData)stockData).date.data[0] <= sDate)
				return true;
			return false;
		}
		
		/// Returns the last date entry in the stock data
		public override int LastStockDateEntry(StockDataBase stockData)
		{
			if(stockData == null || stockData.NumEntries <= 0) return NO_STOCK_DATA_AVAILABLE;
			int N = stockData.NumEntries;
			// Assumes entries are in ascending date order, so the final entry is the latest.
			return ((DailyData)stockData).date.data[N-1];
		}

		/// Returns the last date entry in the specified file.
		public override int LastStockDateEntry(string filename)
		{
			DailyData sData = new DailyData();
			sData.LoadArchive(filename);
			return LastStockDateEntry(sData);
		
		}
		
		/// Detect if there is a stock split by comparing overlapping stock data entries.
		/// Returns 1 when a split is detected, 0 when none is detected and -1 when the data sets are not comparable.
		public override int DetectStockSplit(StockDataBase diskData, ref StockDataBase downloadedData)
		{
			// -1 means the two data sets cannot be compared, and SmartDownload then keeps the
			// downloaded data.
			if(downloadedData == null || diskData == null) return -1;
			double totalSD = 0.0;
			double ratio;
			int diskDataIndex;
			int numComparisons = 0;
			for(int i=0;i<((DailyData)downloadedData).date.data.Length-1;i++)
			{
				diskDataIndex = Date2Index(((DailyData)downloadedData).date.data[i],diskData);
				if(diskDataIndex != -1)
				{
					// This is the relative change between the new close and the archived close. A
					// 2-for-1 split that turns 100 into 50 gives 0.5.
					ratio = (1.0-(((DailyData)downloadedData).close.data[i]/((DailyData)diskData).close.data[diskDataIndex]));
					totalSD += (ratio*ratio);
					numComparisons++;
				}
			}
			if(numComparisons == 0) return -1;
			// This is the square root of the summed squares divided by the count. For example, 5
			// matches each at 0.5 give sqrt(1.25) / 5 ≈ 0.224, above the 0.05 threshold.
			totalSD = Math.Sqrt(totalSD)/numComparisons;

			if(totalSD > 0.05) return 1;

			return 0;
		}
		
		/// convert a date int a stock data index.
		private int Date2Index(int date, StockDataBase stockData)
		{
			// Searches from the end, since the overlapping dates sit at the tail of the archive.
			for(int i=stockData.NumEntries-1;i>=0;i--)
				if(date == ((DailyData)stockData).date.data[i])
					return i;

			return NO_STOCK_DATA_AVAILABLE;
		}

		
	}
}

using System;
using System.Collections;

using DataIO;

using VirtualFileSystem;

using StockData;

namespace StockDataFetch
{
	/// <summary>
	/// Holds a list of sources plus failure and success counters per source, and picks among them
	/// for each download.
	/// </summary>
	public abstract class DownloadManager
	{	
		public const int	NO_STOCK_DATA_AVAILABLE		= -1;
		
		protected DownloadManagerConfig downloadManagerConfig;
		protected SystemConfig systemConfig;

		protected ArrayList sources = new ArrayList();
		private int numSources = 0;
		protected bool[] ignoreThisSource = null;
		protected int[] failedAttempts = null;
		protected int[] successfulAttempts = null;
		protected bool upToDate = false;

		/// <summary>
		/// The config is stored by reference, so derived constructors write SourceType back into
		/// the caller's object.
		/// </summary>
		protected DownloadManager(ref DownloadManagerConfig downloadManagerConfig, SystemConfig systemConfig)
		{
			this.downloadManagerConfig = downloadManagerConfig;
			this.systemConfig = systemConfig;
		}
		
		/// Returns the number of data sources associated with this download manager.
		protected int NumSources
		{
			get
			{
				return numSources;
			}
		}

		/// Adds a specific data source to this download manager.
		protected void AddSource(object source)
		{
			// Adding a source reallocates every per-source array, so all recorded failure and
			// success counts are reset to zero.
			sources.Add(source);
			
			numSources = sources.Count;
			
			ignoreThisSource = new bool[numSources];
			failedAttempts = new int[numSources];
			successfulAttempts = new int[numSources];

			int i;
			for(i=0;i<sources.Count;i++)
			{
				ignoreThisSource[i] = false;
				failedAttempts[i] = 0;
				successfulAttempts[i] = 0;
			}

		}
		
		///  Save the download manager to the specified archive file.
		public void Save(string filename)
		{
		}

		/// Load the download manager from the specified archive file.
		public void Load(string filename)
		{
		}
		
		/// Returns true if the specified symbol is a new symbol.  Simply checks for 
		/// the existance of the stock archive file.
		public bool NewSymbol(string filename)
		{
			return !(FileTextIO.FileExist(filename));
		}
		
		/// Download a stock data file from the primary source.
		public StockDataBase DownloadFromPrimary(string symbol)
		{
			// Index 0 is treated as the primary source, the first one added.
			return Download(symbol, 0);
		}
		
		/// Randomly selects a source from the available pool and download.
		public StockDataBase DownloadRandom(string symbol, DateTime startDate, DateTime stopDate)
		{
			// May return NO_STOCK_DATA_AVAILABLE; Download rejects that index and returns null.
			int index = SelectSource(symbol, startDate, stopDate);

			return Download(symbol, startDate, stopDate, index); 
		}
		
		/// Selects a data source
		protected int SelectSource(string symbol, DateTime startDate, DateTime stopDate)
		{
			int attempts=0;
			TimeSpan totalDownload = stopDate.Subtract(startDate);
			totalDownload = totalDownload.Add(stopDate.Subtract(DateTime.Now));
			// Converts calendar days to trading days, e.g. 14 days gives ceil(5 * 14 / 7) = 10.
			int downloadDays = (int)Math.Ceiling(5.0f*totalDownload.Days/7.0f);

			// With a single source there is no choice, so failure statistics are not consulted.
			if(NumSources == 0) return NO_STOCK_DATA_AVAILABLE;
			if(NumSources == 1)	return 0;
		
			int k;
			// The ignore flags are rebuilt on every call, so a source can come back once its
			// failure rate drops.
			for(k=0;k<NumSources;k++) ignoreThisSource[k] = false;
			for(k=0;k<NumSources;k++)
			{
				attempts = failedAttempts[k] + successfulAttempts[k];
				// The 0.001 avoids a division by zero for unused sources. For example, 4 failures
				// in 12 attempts is a rate of 0.333, above the default 0.3 with 12 > 10 attempts,
				// so that source is ignored.
				if((failedAttempts[k]/(attempts+0.001f))>downloadManagerConfig.MaxFailureRate && attempts > downloadManagerConfig.MinDownloadsBeforeCanIgnore)
					ignoreThisSource[k]=true;
				if(downloadDays > ((DataSource)sources[k]).dataSourceConfig.MaxDownloadableTicks
					&& ((DataSource)sources[k]).dataSourceConfig.MaxDownloadableTicks != DataSourceConfig.TICKS_AVAILABLE_FROM_INCEPTION)
					ignoreThisSource[k] = true;
			}
			
			// Random picks are capped at 1000 tries, so if every source is ignored the call ends
			// with NO_STOCK_DATA_AVAILABLE.
			int tries = 0;
			int index;
			// A new Random is seeded from the clock on each call.
			Random random = new Random();
			do
			{
				index = random.Next(NumSources);
				if(ignoreThisSource[index]==false) return index;
				tries++;
			}
			while(tries < 1000);
			return NO_STOCK_DATA_AVAILABLE;
		}
		
		/// Counts a successful or failed attempt of a source, which SelectSource weighs.
		protected void CountAttempt(bool success, int sourceIndex)
		{
			if(success)
				successfulAttempts[sourceIndex]++;
			else
				failedAttempts[sourceIndex]++;
		}

		/// Intelligent and saftey minded downlaod of data.
		public abstract StockDataBase Download(string symbol, int sourceIndex);
		
		/// Intelligent and saftey minded downlaod of data.
		public abstract StockDataBase Download(string symbol, DateTime startDate, DateTime stopDate, int sourceIndex);
		
		/// Intelligent and saftey minded downlaod of data.
		public abstract StockDataBase SmartDownload(string symbol, string fullFilename);
		
		/// Given stock data find the last entry
		public abstract int LastStockDateEntry(StockDataBase stockData);
		/// Given file find the last entry.
		public abstract int LastStockDateEntry(string filename);
		public abstract int DetectStockSplit(StockDataBase diskData, ref StockDataBase downloadedData);
	}
}

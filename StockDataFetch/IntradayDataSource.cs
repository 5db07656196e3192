/*
 * Abstract base for intraday sources, with the same two download signatures as the daily base;
 * IntradayDownloadManager casts its sources to this type to call them.
 */
using System;

using StockData;
using VirtualFileSystem;

namespace StockDataFetch
{
	/// <summary>
	/// Summary description for IntradayDataSource.
	/// </summary>
	public abstract class IntradayDataSource:DataSource
	{
			public abstract StockDataBase Download(string symbol);
			public abstract StockDataBase Download(string symbol, System.DateTime startDate, System.DateTime stopDate);

			public IntradayDataSource(DataSourceConfig dataSourceConfig, SystemConfig systemConfig):base(dataSourceConfig, systemConfig)
			{}
			protected IntradayDataSource():base() {    }
			
	}
}

/*
 * Declares the abstract base for daily data sources: a subclass supplies a whole-history download
 * and a date-range download, and the constructors pass configuration to DataSource.
 */
using System;

using StockData;
using VirtualFileSystem;

namespace StockDataFetch
{
	/// <summary>
	/// Summary description for DailyDataSource.
	/// </summary>
	public abstract class DailyDataSource : DataSource
	{
		public abstract StockDataBase Download(string symbol);
		public abstract StockDataBase Download(string symbol, System.DateTime startDate, System.DateTime stopDate);

		public DailyDataSource(DataSourceConfig dataSourceConfig, SystemConfig systemConfig):base(dataSourceConfig, systemConfig)
		{}

		protected DailyDataSource():base() {    }

	}
}

/*
 * Abstract base for live quote sources, adding a batch download that takes several symbols and
 * returns an untyped list of results.
 */
using System.Collections;

using StockData;
using VirtualFileSystem;

namespace StockDataFetch
{
	/// <summary>
	/// Summary description for LiveDataSource.
	/// </summary>
	public abstract class LiveDataSource : DataSource
	{
		public abstract StockDataBase Download(string symbol);
		public abstract ArrayList Download(string[] symbol);
		
		public LiveDataSource(DataSourceConfig dataSourceConfig, SystemConfig systemConfig):base(dataSourceConfig, systemConfig)
		{}
		
		public LiveDataSource():base() {    }

	}
}

/*
 * Holds the source and system configuration that each data source carries; the fields are public,
 * and download managers read a source's tick limit through them.
 */
using StockData;
using VirtualFileSystem;

namespace StockDataFetch
{
	/// <summary>
	/// Summary description for DataSource.
	/// </summary>
	public class DataSource
	{
		public DataSourceConfig dataSourceConfig = null;
		public SystemConfig systemConfig = null;

		public DataSource(DataSourceConfig dataSourceConfig, SystemConfig systemConfig)
		{
			this.dataSourceConfig = dataSourceConfig;
			this.systemConfig = systemConfig;
		}

		protected DataSource() {
			dataSourceConfig = null;
		}

	}
}

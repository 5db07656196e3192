/*
 * Describes one data source: its type, how many ticks it can serve, its id for symbol translation
 * and its web timeout. The first instance constructed loads a symbol translator that all instances
 * share. The setters replace out-of-range type and timeout values with defaults.
 */
using DataIO;

namespace StockDataFetch
{
	/// <summary>
	/// Summary description for DataSourceConfig.
	/// </summary>
	public class DataSourceConfig
	{
		/// Enums to describe SourceTypes
		public const int SOURCE_NOT_DEFINED	= 0;
		public const int DAILY = 1;
		public const int INTRADAY = 2;
		public const int LIVE = 3;

		/// Stock data source ids
		public const string SOURCE_ID_DAILY_MSN				= "DAILY_MSN";
		public const string SOURCE_ID_DAILY_YAHOO			= "DAILY_YAHOO";
		public const string SOURCE_ID_INTRADAY_LYCOS		= "INTRADAY_LYCOS";
		public const string SOURCE_ID_LIVE_YAHOO			= "LIVE_YAHOO";
	
		/// <summary>
		/// SelectSource ignores a source whose limit is below the requested day count, unless the
		/// limit equals TICKS_AVAILABLE_FROM_INCEPTION.
		/// </summary>
		public const int MAX_TICKS_NOT_DEFINED		= -1;
		public const int TICKS_AVAILABLE_FROM_INCEPTION = -2;

		public const int DEFAULT_TIME_OUT = 10000;
		
		private int maxDownloadableTicks = MAX_TICKS_NOT_DEFINED;
		public int MaxDownloadableTicks
		{
			get
			{
				return maxDownloadableTicks;
			}
			set
			{
				maxDownloadableTicks = value;
			}
		}
		
		private int sourceType = SOURCE_NOT_DEFINED;
		public int SourceType
		{
			get
			{
				return sourceType;
			}
			set
			{
				// Values outside 0..3 fall back to SOURCE_NOT_DEFINED; the constructor writes the
				// field directly and skips this check.
				if( value <0 || value >3)
					sourceType = SOURCE_NOT_DEFINED;
				else sourceType = value;
			}
		}

		private int webRequestTimeOut = DEFAULT_TIME_OUT;
		private string sourceID = "";

		static public SymbolTranslator  symbolTranslator = null;

		public DataSourceConfig(int sourceType, int maxDownloadableTicks, string sourceID, string translatorFilename)
		{
			this.sourceType = sourceType;
			this.maxDownloadableTicks = maxDownloadableTicks;
			this.sourceID = sourceID;
			// Only the first construction loads the table, because the translator is static;
			// translatorFilename arguments given to later constructions are not used.
			if(symbolTranslator == null) symbolTranslator = new SymbolTranslator(translatorFilename);
		}

		/// Id for the data source.
		public string SourceID
		{
			get	{		return sourceID;		}
		}

	
		public int WebRequestTimeOut
		{
			get
			{
				return webRequestTimeOut;
			}
			set
			{
				// A negative timeout resets to DEFAULT_TIME_OUT, while zero is kept as given.
				if(value < 0) webRequestTimeOut = DEFAULT_TIME_OUT;
				else webRequestTimeOut = value;
			}
		}
		
	}
}

/*
 * Holds the settings for a download manager: its source type, the symbol translation file, the web
 * timeout, a fill flag, and the failure thresholds that SelectSource uses to ignore a source. The
 * two thresholds have no setters, so they stay at their defaults.
 */
namespace StockDataFetch
{
	/// <summary>
	/// Summary description for DownloadManagerConfig.
	/// </summary>
	public class DownloadManagerConfig
	{
		public const int NOT_DEFINED	= 0;
		public const int DAILY			= 1;
		public const int INTRADAY		= 2;
		public const int LIVE			= 3;
		
		/// <summary>
		/// With these defaults, a source is ignored once it has more than 10 attempts and has
		/// failed in over 30% of them. For example, 4 failures out of 11 gives 0.36 and is ignored,
		/// while 3 out of 11 gives 0.27 and is not.
		/// </summary>
		private const int DEFAULT_MIN_DOWNLOADS_BEFORE_CAN_IGNORE = 10;
		private const float DEFAULT_MAX_FAILURE_RATE = 0.3f;
		
		private int sourceType = NOT_DEFINED;
		public int SourceType
		{
			get
			{
				return sourceType;
			}
			set
			{
				// Values outside 0..3 become NOT_DEFINED; the managers assign DataSourceConfig
				// constants here, which use the same numbers.
				if( value <0 || value >3)
					sourceType = NOT_DEFINED;
				else sourceType = value;
			}
		}
		
		private int minDownloadsBeforeCanIgnore = DEFAULT_MIN_DOWNLOADS_BEFORE_CAN_IGNORE;
		private float maxFailureRate = DEFAULT_MAX_FAILURE_RATE;

		private bool dailyFill = true;
		private int webRequestTimeOut = DataSourceConfig.DEFAULT_TIME_OUT;
		private string translatorFilename = "";

		/// Name of the file that has symbol translations between this app and the
		/// web.
		public string TranslatorFilename
		{
			get
			{
				return translatorFilename;
			}
			set
			{
				translatorFilename = value;
			}
		}


		public float MaxFailureRate
		{
			get	{		return maxFailureRate;			}
		}

		public int MinDownloadsBeforeCanIgnore
		{
			get{		return minDownloadsBeforeCanIgnore;		}
		}

		public bool DailyFill
		{
			get
			{
				return dailyFill;
			}
			set
			{
				dailyFill = value;
			}
		}
		
		public int WebRequestTimeOut
		{
			get
			{
				return webRequestTimeOut;
			}
			set
			{
				if(value < 0 ) webRequestTimeOut = DataSourceConfig.DEFAULT_TIME_OUT;
				else webRequestTimeOut = value;
			}
		}

		public DownloadManagerConfig()
		{
			
		}
	}
}

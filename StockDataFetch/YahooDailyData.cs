using System;
using System.Globalization;
using DataIO;
using VirtualFileSystem;
using StockData;

namespace StockDataFetch
{
	/// <summary>
	/// Downloads daily history and dividends, derives split ratios from the gap between close and
	/// adjusted close, then removes the split adjustment from prices and volumes.
	/// </summary>
	public class YahooDailyData : DailyDataSource 
	{
		// temp variables to construct url
		const string TICKER_SYMBOL_PLACE_HOLDER			= "TICKER_SYMBOL";
		const string END_YEAR_PLACE_HOLDER	    		= "END_YEAR";
		const string END_MONTH_PLACE_HOLDER				= "END_MONTH";
		const string END_DAY_PLACE_HOLDER				= "END_DAY";
		const string START_YEAR_PLACE_HOLDER			= "START_YEAR";
		const string START_MONTH_PLACE_HOLDER		    = "START_MONTH";
		const string START_DAY_PLACE_HOLDER				= "START_DAY";
		
		// URL for yahoo to retrieve stock data
		const string STOCKDATA_URL_TEMPLATE = "http://ichart.finance.yahoo.com/table.csv?s=TICKER_SYMBOL&d=END_MONTH&e=END_DAY&f=END_YEAR&g=d&a=START_MONTH&b=START_DAY&c=START_YEAR&ignore=.csv";
		
		// URL for yahoo to retrieve dividend data
		const string DIVIDEND_URL_TEMPLATE  = "http://ichart.finance.yahoo.com/table.csv?s=TICKER_SYMBOL&a=START_MONTH&b=START_DAY&c=START_YEAR&d=END_MONTH&e=END_DAY&f=END_YEAR&g=v&ignore=.csv";

		// seperate character for data seperation
		char DIVIDEND_DATA_SEPERATOR = ',';
		char STOCKDATA_DATA_SEPERATOR = ',';
		
		/*
		 *	CONSTRUCTOR
		 */
		public YahooDailyData( DataSourceConfig dataSourceConfig, SystemConfig systemConfig ) : base( dataSourceConfig, systemConfig ) { 
			this.dataSourceConfig = dataSourceConfig;
		}
		

		#region PUBLIC VIRTUAL METHODS

		/*
		 *  METHOD: Download
		 *  DESC	: Abstraction for downloading all data
		 *  ARGS	: ticker - ticker string to retrieve data for
		 *			  startDate - starting date
		 *			  stopDate - ending date
		 *  RTRN    : StockDataBase - returns retrieved data inside the data container
		 */
		public override StockDataBase Download( string ticker) 
		{
			// Early fixed start date so the service returns the whole history it has for the
			// symbol.
			DateTime startDate = new DateTime(1923, 1, 1);
			DateTime endDate = DateTime.Now;

			return Download( ticker, startDate, endDate);
		}

		public override StockDataBase Download(string ticker, DateTime startDate, DateTime stopDate)
		{
			// temporary stock data
			DailyData dailyData = null;
	 
			// temporary dividend data
			string[]  dividendData	= null;

			// symbol conversion, for the prices and the dividends alike
			if (DataSourceConfig.symbolTranslator != null)
				ticker = DataSourceConfig.symbolTranslator.Translate( ticker, dataSourceConfig.SourceID );

			// DOWNLOAD raw stock data data
			dailyData = (DailyData) DownloadStockData( ticker, startDate, stopDate );
			
			// check if we've successfully downloaded stock data,
			// if successful, continue, if fail, quit.
			if( dailyData == null ) {
				return null;
			} 

			// DOWNLOAD raw dividend data
			dividendData = DownloadDividendData( ticker, startDate, stopDate );

			// MERGE stock data and dividend data
			Merge( ref dailyData, ref dividendData );

			// CAL SPLITS
			GetSplits( ref dailyData );

			// ADJUST STOCK DATA using split ratios
			dailyData.adjusted.Fill(1);
			// Adjustment reads the split ratios set by GetSplits, so this call must stay after
			// GetSplits and after the Fill above.
			AdjustStockData( ref dailyData);

			// CONVERT from old to DataSeries
			dailyData.Mirror();

			return dailyData;
		}
		#endregion PUBLIC VIRTUAL METHODS

		#region PRIVATE METHODS
		/*
		 *  METHOD: DownloadStockData
		 *  DESC	: Download raw stock data from yahoo
		 *  ARGS	: See FUNCTION: Download()
		 *  RTRN    : See FUNCTION: Download()
		 */
		private StockDataBase DownloadStockData( string ticker, DateTime startDate, DateTime stopDate )
		{
			// temp var
			DailyData dailyData = null;
			
			// prepare url
			string stockDataURL	= ConstructURL( STOCKDATA_URL_TEMPLATE, ticker, startDate, stopDate );
			
			// download raw data
			string rawStockData;
			if( systemConfig.UseProxy.ToLower() == "true" )
				rawStockData		= WebIO.RetrieveWebPageViaProxy( stockDataURL, systemConfig.ProxyAddress, systemConfig.ProxyPort, dataSourceConfig.WebRequestTimeOut );
			else
				rawStockData		= WebIO.RetrieveWebPage( stockDataURL, dataSourceConfig.WebRequestTimeOut );
			
			// check if downloading successful
			if( rawStockData == "" ) {
				return dailyData;
			}
			
			// convert stock data types to floats, date to ints
			string[] lines		= rawStockData.Split( '\n' );
			// The first line is the column header, so the row count is the line count minus one,
			// and one less again when the text ends in a newline.
			int numIndex	  = lines.Length - 1;
			
			int startIndex	  = 1;
			if (lines[lines.Length-1] == "")
				numIndex--;
			dailyData		  = new DailyData( numIndex );
			
			// Rows are stored in the order the service sends them; GetSplits and AdjustStockData
			// rely on that order.
			for( int i = 0; i < dailyData.NumEntries; i++ ) {
				
				// trim the data
				string trimmedData	  = lines[ startIndex ].Trim();
				
				// seperate the character
				string[] parsedData	  = trimmedData.Split( STOCKDATA_DATA_SEPERATOR );

				// parse individual data value
				// date
				try {
					// Dates are parsed with the en-US culture so the result does not depend on the
					// machine's regional settings.
					System.IFormatProvider culture = new System.Globalization.CultureInfo("en-US", true);
					dailyData.date.data[i] = Convert.ToInt32(DateTime.Parse(parsedData[0], culture).ToString("yyyyMMdd"));
				}
				catch {}
				
				// open
				try {
					// Each field is parsed on its own, so a bad value leaves only that entry at
					// its default and the row is still kept.
					dailyData.open.data[i] = (float) Convert.ToDouble(parsedData[1], CultureInfo.InvariantCulture);
				}
				catch {}
				
				// high
				try {
					dailyData.high.data[i] = (float) Convert.ToDouble(parsedData[2], CultureInfo.InvariantCulture);
				}
				catch {}
				
				// low
				try {
					dailyData.low.data[i] = (float) Convert.ToDouble(parsedData[3], CultureInfo.InvariantCulture);
				}
				catch {}
				
				// close
				try {
					dailyData.close.data[i] = (float) Convert.ToDouble(parsedData[4], CultureInfo.InvariantCulture);
				}
				catch {}
				
				// volume
				try {
					dailyData.volume.data[i] = Convert.ToInt64( parsedData[5] );
				}
				catch {}
				
				// adjusted close
				try {
					dailyData.adjustedClose.data[i] = (float) Convert.ToDouble(parsedData[6], CultureInfo.InvariantCulture);
				}
				catch {}
				
				startIndex++;
			}

			return dailyData;
		}
		
		/*
		 *  METHOD: DownloadDividendData
		 *  DESC	: Download raw dividend data from yahoo
		 *  ARGS	: See FUNCTION: Download()
		 *  RTRN    : string[] - dividend entries as date and dividend
		 */
		private string[] DownloadDividendData( string ticker, DateTime startDate, DateTime endDate )
		{
			// construct url
			string dividendDataURL = ConstructURL( DIVIDEND_URL_TEMPLATE, ticker, startDate, endDate );
			
			// download raw data
			string rawDividendData;
			if( systemConfig.UseProxy.ToLower() == "true" )
				rawDividendData		= WebIO.RetrieveWebPageViaProxy( dividendDataURL, systemConfig.ProxyAddress, systemConfig.ProxyPort, dataSourceConfig.WebRequestTimeOut );
			else
				rawDividendData 	= WebIO.RetrieveWebPage( dividendDataURL, dataSourceConfig.WebRequestTimeOut );

			// check if downloading successful
			if( rawDividendData == "" ) {
				return null;
			}
			
			// seperate the raw data into date and dividend
			string[] lines			= rawDividendData.Split( '\n' );
			int	  numIndex	= lines.Length - 1;
			int	  startIndex   = 1;
			if (lines[lines.Length-1] == "")
				numIndex--;
			if (numIndex <= 0)
				return null;
			string[] dividendData	= new string[ numIndex ];
			for( int i = 0; i < numIndex; i++ ) {
				dividendData[i]		= lines[ startIndex ];
				startIndex++;
			}
			
			// fix the date format
			for( int i = 0; i < numIndex; i++ ) {
				
				// trim data
				string trimmedData	= dividendData[i].Trim();
				
				// seperate dividend data
				string[] parsedData	= trimmedData.Split( DIVIDEND_DATA_SEPERATOR );
				
				// A row whose date cannot be parsed is left as downloaded, and Merge then throws
				// when it converts that date.
				try {
					// fix date
					System.IFormatProvider culture = new System.Globalization.CultureInfo("en-US", true);
					// Rewritten as yyyyMMdd so Merge can compare it with the integer dates of the
					// stock rows.
					string outputDate = DateTime.Parse(parsedData[0], culture).ToString("yyyyMMdd");
					
					// reconstruct dividend data
					dividendData[i]	   = String.Format( "{0}{1}{2}", outputDate, 
						DIVIDEND_DATA_SEPERATOR, parsedData[1] );
				}	
				catch{}
			}
			return dividendData;
		}
		#endregion PRIVATE METHODS
		
		#region HELPER METHODS
		/*
		 *  METHOD: Merge
		 *  DESC	: Merge dividend data into raw stock data
		 *  ARGS	: dailyData, dividendData
		 *  RTRN    : bool - TRUE if success, FALSE if fail
		 */
		private bool Merge( ref DailyData dailyData, ref string[] dividendData )
		{
			// check sizes
			if( dailyData == null || dailyData.NumEntries == 0 ) {
				return false;
			} else if ( dividendData == null || dividendData.Length == 0 ) {
				return false;
			}
			
			// avoid going through dailyData too much
			int index = 0;
			
			// The search for each dividend starts at the row where the previous one matched, so
			// dividends must come in the same date order as the stock rows; one out of order is
			// silently skipped.
			for( int i = 0; i < dividendData.Length; i++) {
				
				// get date and dividend
				string     data	   = dividendData[i];
				string[] parsedData   = data.Split( DIVIDEND_DATA_SEPERATOR );
				int	     extractDate  = Convert.ToInt32( parsedData[0] );
				
				// search daily data for dates
				for( int j = index; j < dailyData.NumEntries; j++ ) {
					if( dailyData.date.data[j] == extractDate ) {
						dailyData.dividend.data[j] = Convert.ToSingle(parsedData[1], CultureInfo.InvariantCulture);
						index	 = j;
						break;
					}
				}
			}
			return true;
		}

		/*
		 *  METHOD: GetSplits
		 *  DESC	: Calculate split ratios of stock data
		 *  ARGS	: dailyData - stock data container
		 *  RTRN    : none
		 */
		private void GetSplits( ref DailyData dailyData ) {

			if (dailyData == null || dailyData.NumEntries == 0)
				return;
			
			// find split ratio by using date adj close price
			double[] approxRatio     = new double[dailyData.NumEntries];
			float[]  splitRatio 	 = new float[dailyData.NumEntries];
	
			// get approx ratio
			double runningMultiple = 1;
			for( int i = 0; i < dailyData.NumEntries - 1; i++ ) {
				// Close divided by adjusted close, after taking out the dividend factor built up
				// so far, leaves the split factor in force on that row; it has no value on the
				// last row.
				approxRatio[i] = dailyData.close.data[i] / ( dailyData.adjustedClose.data[i] / runningMultiple );
				// Each dividend makes the adjusted close fall by dividend/close on that row, so
				// the product is carried forward to take it out of later rows.
				runningMultiple = runningMultiple * ( 1 - ( dailyData.dividend.data[i] ) / dailyData.close.data[i] );
			}
			
			
			// try to obtain real retio
			RoundSplitRatio( ref splitRatio, ref approxRatio );

			// update split ratio into stock data container
			for( int i = 0; i < approxRatio.Length; i ++) 
				dailyData.split.data[i] = splitRatio[i];
		}
		
		/// <summary>
		/// Marks a split where the approximate ratio jumps by more than 20% from one row to the
		/// next and holds for the following rows; other rows get 1.
		/// </summary>
		private void RoundSplitRatio( ref float[] splitRatio, ref double[] approxRatio )
		{
			// pre-split ratio
			float[] preSplitRatio  = new float[approxRatio.Length];
			float[] postSplitRatio = new float[approxRatio.Length];

			// skip the last 2 beacuse there's no basis to decide (or the only one)
			for( int i = Math.Max( 0, approxRatio.Length-2 ); i < approxRatio.Length; i++ )
				splitRatio[i] = 1;
			
			// roundup
			for( int i = 0; i < approxRatio.Length - 5; i++) {
				splitRatio[i]		= 1;
				// For example, ratios of 2 then 1 give a pre-split value of 1, so the step is 2
				// and the split is 1/2.
				preSplitRatio[i]    = (float)(approxRatio[i] / approxRatio[i+1] - 1);
				postSplitRatio[i]   = (float)(approxRatio[i+1] / approxRatio[i] - 1);
				
				if( preSplitRatio[i] > 0.2 ) {
					// Called with 5 samples, the check reads up to i+5, which is why the loop
					// stops 5 rows short of the end.
					if( ConfirmR1( i, ref approxRatio, 5, 0.2f ) ) {
						float ratio = preSplitRatio[i] + 1;
						float rounded = (float) Math.Round( ratio ) ;
						float remain = GetFraction( ratio, rounded );
						splitRatio[i] = 1 / ( rounded + remain );
					}

				} else if( postSplitRatio[i] > 0.2 ) {
					if( ConfirmR2( i, ref approxRatio, 5, 0.2f ) ) {
						float ratio = postSplitRatio[i] + 1;
						float rounded = (float) Math.Round( ratio );
						float remain = GetFraction( ratio, rounded );
						splitRatio[i] = rounded + remain;
					}
				}
			}
		}
		
		/// <summary>
		/// Matches the leftover part of a ratio to the nearest of 1/4, 1/3, 1/2 or 2/3, so a ratio
		/// of 1.5 becomes 1 plus 1/2; if none is nearer than the leftover itself, the result is 0.
		/// </summary>
		private float GetFraction(float ratio, float integer)
		{
                        float[] possibleFractionD = {4,3,2,1.5f};
                        float error;
          
                       float fractionD = (float) Math.Round( ratio - integer, 3) ;
      
     		      error = Math.Abs(fractionD);
				  int idx = -1;
     		      for (int i=0;i<possibleFractionD.Length; i++)		
						  if (Math.Abs(fractionD-1/possibleFractionD[i])<error)
						  {
							  error = Math.Abs(fractionD-1/possibleFractionD[i]);
							  idx = i;
						  }
						if (idx == -1)
						   return 0;
						else
							return 1/possibleFractionD[idx];
						  
		}
		/// <summary>
		/// True only if the ratio at i stays at least 'error' above every one of the next
		/// numSamples ratios.
		/// </summary>
		private bool ConfirmR1( int i, ref double[] approxRatio, int numSamples, float error )
		{
			int len = approxRatio.Length;
			bool result = true;
			for( int j = i; j < i + numSamples; j++ ) {
				if (j<len && approxRatio[i] / approxRatio[j+1] - 1 < error)
					return false;
			}
			return result;
		}

		/// <summary>
		/// The same check as ConfirmR1 in the other direction: every one of the next numSamples
		/// ratios must stay at least 'error' above the ratio at i.
		/// </summary>
		private bool ConfirmR2( int i, ref double[] approxRatio, int numSamples, float error )
		{
			int len = approxRatio.Length;
			bool result = true;
			for( int j = i; j < i + numSamples; j++ ) {
				if (j<len && approxRatio[j+1] / approxRatio[i] - 1 < error)
					return false;
			}
			return result;
		}
		
		/*
		 *  METHOD: AdjustStockData
		 *  DESC	: AJUST stock data
		 *  ARGS	: dailyData - stock data container
		 *  RTRN    : none
		 */
		private void AdjustStockData( ref DailyData dailyData ) {
			if( dailyData == null )
				return;
			// Rows are handled in order, and each split ratio applies to every row after it; for a
			// ratio of 1/2, a later close of 50 becomes 100 and a volume of 1000 becomes 500. The
			// ratio is a double, so volumes above 2^24 keep all their digits.
			double adjRatio = 1;
			for( int i = 0; i < dailyData.NumEntries; i++ ) {

				// unadjust stock data
				dailyData.open.data[i]   = (float)Math.Round( dailyData.open.data[i] / adjRatio , 2 );
				dailyData.high.data[i]   = (float)Math.Round( dailyData.high.data[i] / adjRatio , 2 );
				dailyData.low.data[i]    = (float)Math.Round( dailyData.low.data[i] / adjRatio , 2 );
				dailyData.close.data[i]  = (float)Math.Round( dailyData.close.data[i] / adjRatio , 2 );
				dailyData.volume.data[i] = (long)Math.Round( dailyData.volume.data[i] * adjRatio , 2 );

				if( dailyData.split.data[i] != 0 )
					adjRatio *= dailyData.split.data[i];
			}
		}
		
		/*
		 *  METHOD: ConstructURL
		 *  DESC	: Construct url based url template
		 *  ARGS	: url - url template
		 *			  ticker - ticker string to retrieve data
		 *			  startDate - starting date
		 *			  endDate - stoping date
		 *  RTRN    : string - constructed url
		*/
		private string ConstructURL( string url, string ticker, DateTime startDate, DateTime endDate ) {
			
			url = url.Replace( TICKER_SYMBOL_PLACE_HOLDER, ticker );
			url = url.Replace( START_DAY_PLACE_HOLDER, startDate.Day.ToString() );
			// The service counts months from zero, so January is sent as 0.
			url = url.Replace( START_MONTH_PLACE_HOLDER, (startDate.Month-1).ToString() );
			url = url.Replace( START_YEAR_PLACE_HOLDER, startDate.Year.ToString() );
			url = url.Replace( END_DAY_PLACE_HOLDER, endDate.Day.ToString() );
			url = url.Replace( END_MONTH_PLACE_HOLDER, (endDate.Month - 1).ToString() );
			url = url.Replace( END_YEAR_PLACE_HOLDER, endDate.Year.ToString() );

			return url;
		}
		#endregion HELPER METHODS

	}
}

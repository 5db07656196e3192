using System;
using System.Globalization;
using System.Collections;

using DataIO;

using StockData;

using VirtualFileSystem;

namespace StockDataFetch
{
	
	/// <summary>
	/// Fetches the current quote for a single symbol; the multi-symbol overload returns null.
	/// </summary>
	public class YahooLiveData : LiveDataSource {
		// symbol to be replace to find specific data
		const string TICKER_SYMBOLS_PLACE_HOLDER = "TICKER_SYMBOLS";
		
		// URL for yahoo to retrieve stock data
		const string SINGLE_STOCKDATA_URL_TEMPLATE = "http://finance.yahoo.com/d/quotes.csv?s=TICKER_SYMBOLS&f=sl1d1t1c1ohgv&e=.csv";
		const string MULTIPLE_STOCKDATA_URL_TEMPLATE = "http://finance.yahoo.com/d/quotes.csv?s=TICKER_SYMBOLS+&f=sd1t1ohgl1vn&e=.csv";

		// break charater for data enumeration
		const string STOCKDATA_DATA_SEPERATOR = ",";

		/*
		 *	CONSTRUCTOR
		 */
		public YahooLiveData( DataSourceConfig dataSourceConfig, SystemConfig systemConfig ) : base( dataSourceConfig, systemConfig ) { 
			this.dataSourceConfig = dataSourceConfig;
		}
		
		#region PUBLIC VIRTUAL METHODS
		public override StockDataBase Download( string ticker )
		{
			return DownloadStockData( ticker );
		}

		public override ArrayList Download( string[] ticker)
		{
			return null;
		}
		#endregion PUBLIC VIRTUAL METHODS

		#region PRIVATE METHODS
		
		/*
		 *  METHOD: DownloadStockData
		 *  DESC	: Download raw stock data from yahoo
		 *  ARGS	: See FUNCTION: Download()
		 *  RTRN    : See FUNCTION: Download()
		 */
		private StockDataBase DownloadStockData( string ticker )
		{
			// temp var
			LiveData liveData = null;
			
			// symbol conversion
			if (DataSourceConfig.symbolTranslator != null)
				ticker = DataSourceConfig.symbolTranslator.Translate( ticker, dataSourceConfig.SourceID );
						
			// prepare url
			string stockDataURL	= ConstructURL( ticker );
			
			// download raw data
			string rawStockData;	
			if( systemConfig.UseProxy.ToLower() == "true" )
				rawStockData		= WebIO.RetrieveWebPageViaProxy( stockDataURL, systemConfig.ProxyAddress, systemConfig.ProxyPort, dataSourceConfig.WebRequestTimeOut );
			else
				rawStockData		= WebIO.RetrieveWebPage( stockDataURL, dataSourceConfig.WebRequestTimeOut );
			
			// check if downloading successful
			if( rawStockData == "" ) {
				return liveData;
			}
			
			// convert stock data types to floats, date to ints
			string trimmedData = rawStockData.Trim();
			// The text is trimmed first so a trailing newline does not make an empty last row.
			string[] lines		= trimmedData.Split( '\n' );
			int   startIndex	  = 0;
			
			// One entry for each line returned; startIndex is 0, so it adds nothing to the count.
			liveData		  = new LiveData( lines.Length + startIndex);
			
			for( int i = 0; i < liveData.NumEntries; i++ ) {
				
				// trim the data
				string data = lines[ startIndex ].Trim();
				
				// seperate the character
				string[] parsedData	  = data.Split( ',' );

				// parse individual data value
				// date
				try {
					System.IFormatProvider culture = new System.Globalization.CultureInfo("en-US", true);
					// The fields follow the single-symbol template: symbol, last, date, time,
					// change, open, high, low, volume.
					int outputDateInt = Convert.ToInt32(DateTime.Parse(parsedData[2], culture).ToString("yyyyMMdd"));
					liveData.date.data[i] = outputDateInt;
					// If a row's date or time is missing or cannot be parsed, the whole result is
					// null, not a partial quote.
					if( outputDateInt == 0 ) {
						return null;
					}
				} catch {
					return null;
				}
				
				// time
				try {
					// Parsed with en-US rules, like the date above.
					int outputTime = Convert.ToInt32(DateTime.Parse(parsedData[3], new CultureInfo("en-US", true)).ToString("HHmm"));					
					liveData.time.data[i] = outputTime;
					if( outputTime == 0 ) {
						return null;
					}
				} catch {
					
					return null;
				}

				// upDown
				try {
					// A price or volume field that cannot be parsed is stored as 0 and the row is
					// still kept.
					liveData.upDown.data[i] = (float) Convert.ToDouble(parsedData[4], CultureInfo.InvariantCulture);
				} catch {
					liveData.upDown.data[i] = 0f;
				}
				
				// open
				try {
					liveData.open.data[i] = (float) Convert.ToDouble(parsedData[5], CultureInfo.InvariantCulture);
				} catch {
					liveData.open.data[i] = 0f;
				}
				
				// high
				try {
					liveData.high.data[i] = (float) Convert.ToDouble(parsedData[6], CultureInfo.InvariantCulture);
				} catch {
					liveData.high.data[i] = 0f;
				}
				
				// low
				try {
					liveData.low.data[i] = (float) Convert.ToDouble(parsedData[7], CultureInfo.InvariantCulture);
				} catch {
					liveData.low.data[i] = 0f;
				}
				
				// last
				try {
					liveData.close.data[i] = (float) Convert.ToDouble(parsedData[1], CultureInfo.InvariantCulture);
				} catch {
					liveData.close.data[i] = 0f;
				}
				
				// volume
				try {
					liveData.volume.data[i] = Convert.ToInt64( parsedData[8] );
				} catch {
					liveData.volume.data[i] = 0;
				}

				startIndex++;
			}
	
			return liveData;
		}

		/*
		 *  METHOD: ConstructURL
		 *  DESC	: Construct url based url template
		 *  ARGS	: ticker - tickers to retrieve data
		 *  RTRN    : string - constructed url
		 */
		private string ConstructURL( string[] tickers ) 
		{
			string symbols				= "";
			string url					= MULTIPLE_STOCKDATA_URL_TEMPLATE;
			
			// replace tickers
			for( int i = 0; i < tickers.Length; i++) {
				// Each symbol is followed by '+', and the template adds one more after the list.
				symbols				   += tickers[i] + "+";
			}
			url						= url.Replace( TICKER_SYMBOLS_PLACE_HOLDER, symbols );
			
			return url;
		}

		private string ConstructURL( string ticker )
		{
			string url					= SINGLE_STOCKDATA_URL_TEMPLATE;
				
			url						= url.Replace( TICKER_SYMBOLS_PLACE_HOLDER, ticker );
		
			return url;
		}
		#endregion PRIVATE METHODS
	}
}

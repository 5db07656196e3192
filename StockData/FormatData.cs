/*
 * Reads a compressed format string that describes an export layout, and uses it to turn date, time
 * and price columns into text rows. The string is split on FORMAT_SEPERATOR. Field 0 is a version
 * tag; only "0" is understood, so every getter returns its default for any other tag. The known
 * fields are: 1 date format, 2 date separator, 3 time format, 4 file extension, 5 column
 * separator, 6 include-header flag, 7 column names joined by FORMAT_HEADER_SEPERATOR, 9 all-data
 * flag and 10 day span. FormatRows combines the getters with FormatDate and FormatTime to build
 * output lines. The other FormatDate overloads split date strings apart and reassemble them by
 * their letter patterns.
 */
using System;
using Matrix;
using DataIO;
using VirtualFileSystem;

namespace StockData
{
	/// <summary>
	/// Combo class to work on stock data output format used in CymeRel
	/// </summary>
	public class FormatData
	{
		public static readonly string[] DEFAULT_INTRADAY_USED_HEADER = {
																  "date",
																 "time",
																 "open",
																 "high",
																  "low",
															    "close",
															   "volume",
																  };

		public static readonly string[] DEFAULT_INTRADAY_UNUSED_HEADER = { //unused
																	  "symbol",
																	  };

		/// <summary>
		/// DailyData treats a first line containing any of these names as a header; matching is by
		/// substring, in lower case.
		/// </summary>
		public static readonly string[] DEFAULT_DAILY_USED_HEADER = {
																   "date",
																   "open",
																   "high",
																  "low",
															    "close",
															   "volume",};

		public static readonly string[] DEFAULT_DAILY_UNUSED_HEADER = {//unused
																	  "symbol",};

		/// <summary>
		/// Seperator for single format
		/// </summary>
		public const string FORMAT_SEPERATOR = "¬"; 

		/// <summary>
		/// Seperator for header format
		/// </summary>
		public const string FORMAT_HEADER_SEPERATOR = "~";

		public const string DEFAULT_DATE_FORMAT = "YYYYMMDD";

		public FormatData(){
		}

		public static string GetHeader(string compressedFormat){
			string result = "";
			string [] fields = compressedFormat.Split(FORMAT_SEPERATOR.ToCharArray());
			string format = fields[0];
			switch(format)
			{
				case "0":
					// Each column name is written with its first letter upper case and the rest
					// lower case, joined by the column separator. Example: "date~OPEN" with
					// separator "," gives "Date,Open".
					string [] headers = fields[7].Split(FORMAT_HEADER_SEPERATOR.ToCharArray());
					string seperator = fields[5];
					for(int i=0;i<headers.Length;i++)
						result += Char.ToUpper(headers[i][0]) + 
							headers[i].Substring(1).ToLower()+
							((i<(headers.Length-1))?seperator:"");
					break;
			}
			return result;
		}

		public static string GetDateFormat(string compressedFormat){
			string result = "";
			string [] fields = compressedFormat.Split(FORMAT_SEPERATOR.ToCharArray());
			string format = fields[0];
			switch(format)
			{
				case "0":
					result = fields[1];
					break;
			}
			return result;
		}

		public static string GetDateSeperator(string compressedFormat){
			string result = "";
			string [] fields = compressedFormat.Split(FORMAT_SEPERATOR.ToCharArray());
			string format = fields[0];
			switch(format)
			{
				case "0":
					result = fields[2];
					break;
			}
			return result;
		}

		public static string GetTimeFormat(string compressedFormat){
			string result = "";
			string [] fields = compressedFormat.Split(FORMAT_SEPERATOR.ToCharArray());
			string format = fields[0];
			switch(format)
			{
				case "0":
					result = fields[3];
					break;
			}
			return result;
		}

		public static string GetFileExtension(string compressedFormat){
			string result = "";
			string [] fields = compressedFormat.Split(FORMAT_SEPERATOR.ToCharArray());
			string format = fields[0];
			switch(format)
			{
				case "0":
					result = fields[4];
					break;
			}
			return result;
		}

		public static string GetColumnSeperator(string compressedFormat){
			string result = "";
			string [] fields = compressedFormat.Split(FORMAT_SEPERATOR.ToCharArray());
			string format = fields[0];
			switch(format)
			{
				case "0":
					result = fields[5];
					// An empty column separator falls back to a semicolon.
					if(result=="")
						result = ";";	
					break;
			}
			return result;
		}

		public static bool GetAllDataChecked(string compressedFormat){
			string [] fields = compressedFormat.Split(FORMAT_SEPERATOR.ToCharArray());
			string format = fields[0];
			bool result = true;
			switch(format)
			{
				case "0":
					// Strings with fewer than ten fields, or a tenth field that is not a boolean,
					// give true.
					if(fields.Length>=10)
					try{
						result = System.Convert.ToBoolean(fields[9]);
					}catch{
						return true;
					}
					break;
			}
			return result;
	}

		public static int GetDaySpan(string compressedFormat){
			string [] fields = compressedFormat.Split(FORMAT_SEPERATOR.ToCharArray());
			string format = fields[0];
			// Default span of 1825 days, used when the field is absent or not an integer.
			int result = 365*5; //5 years
			switch(format)
			{
				case "0":
					if(fields.Length>=11)
						try{
							result = System.Convert.ToInt32(fields[10]);
						}catch{
							return result;
						}
					break;
			}
			return result;
		}

		public static bool IncludeHeader(string compressedFormat){
			string format = "";
			string [] fields = compressedFormat.Split(FORMAT_SEPERATOR.ToCharArray());
			format = fields[0];
			bool result = true;
			switch(format)
			{
				case "0":
					// For version 0, only the text "true" in any case turns headers on; an unknown
					// version gives true.
					result = fields[6].ToLower()=="true";
					break;
			}
			return result;
		}

		public static string FormatDate(string date,string currentFormat,string newFormat){
			string year,month,day;
			FormatDate(out year,out month,out day,date,currentFormat);
			return FormatDate(ref year,ref month,ref day,newFormat);
		}

		public static string FormatDate(string date,string outSeperator,
			string currentFormat,string newFormat){
			string outDate = FormatDate(date,currentFormat,newFormat);
			//deal with seperator output
			if(outSeperator!="" && outSeperator.ToLower()!="none"){
				// Inserts outSeperator wherever the letter in newFormat changes; j tracks the
				// position in the growing string and steps one extra after each insert. Example:
				// an eight-character date under "DDMMYYYY" with "/" gains separators before
				// positions 2 and 5, giving the dd/mm/yyyy shape. An empty separator or "none"
				// leaves the date unseparated.
				for(int i=1,j=1;i<newFormat.Length;i++){
					if(newFormat[i]!=newFormat[i-1])
						outDate = outDate.Insert(j++,outSeperator);
					j++;
				}
			}
			return outDate;
		}

		public static System.DateTime FormatDate(string date,string currentFormat){
			string year,month,day;
			FormatDate(out year,out month,out day,date,currentFormat);
			// Convert.ToInt32 throws if a part is empty or not a number, as happens after a length
			// mismatch.
			return new System.DateTime(
				System.Convert.ToInt32(year),
				System.Convert.ToInt32(month),
				System.Convert.ToInt32(day));
		}


		public static void FormatDate(out string year,out string month,out string day,
			string date,string format){
			year=month=day="";
			// Each character is routed by the letter at the same position in format, so date and
			// format must have equal length; otherwise all three parts come back empty. Characters
			// under other letters are dropped.
			if(date.Length != format.Length)
				return;
			for(int i=0;i<date.Length;i++){
				switch(format[i])
				{
					case 'y':
					case 'Y':
						year += date[i];
						break;
					case 'm':
					case 'M':
						month += date[i];
						break;
					case 'd':
					case 'D':
						day += date[i];
						break;
				}
			}
		}

		/// <summary>
		/// Format date according to DD,MM and YY,YYYY and add any seperator needed
		/// </summary>
		/// <param name="year">in (1 or 2 or 4 digit yyyy)</param>
		/// <param name="month">in (2 digit mm)</param>
		/// <param name="day">in (2 digit dd)</param>
		/// <param name="format">new output format</param>
		/// <returns>formatted string </returns>
		public static string FormatDate(ref string year,ref string month,ref string day,
			string format){
			int numY = 0;

			for(int i=0;i<format.Length;i++)
				if(format[i]=='Y' || format[i]=='y')
					numY++;

			// Fits the year to the number of Y letters in format. A two-digit year below 20 gets
			// the "20" prefix, while 20 or above stays two digits. Any other length keeps the two
			// characters after the first two, so a four-digit year shrinks to its last two.
			if(year.Length != numY){
				if(year.Length == 2){//add century
					if(System.Convert.ToInt32(year)<20)
						year = "20"+year;
				}
				else
					year = year.Substring(2,2); //remove century
			}				

			string newFormat = "";
			string result = "";
			
			// Runs of the same letter collapse to one, so "YYYYMMDD" becomes "YMD" and each part
			// is appended once, in that order, without separators.
			newFormat += format[0];
			for(int i=1;i<format.Length;i++)
				if(format[i]!=format[i-1])
					newFormat += format[i];

			for(int i=0;i<newFormat.Length;i++){
				switch(newFormat[i])
				{
					case 'y':
					case 'Y':
						result += year;
						break;
					case 'm':
					case 'M':
						result += month;
						break;
					case 'd':
					case 'D':
						result += day;
						break;
				}
			}
			return result;
		}

		/// <summary>
		/// Convert 917 to 09:17 
		/// </summary>
		/// <param name="time"></param>
		/// <returns>time</returns>
		public static string FormatTime(string time,string newFormat){
			int numTime = time.Length;
			int numNewFormat = newFormat.Length;

			// Only a five-character target adds a separator, taken from its third character: "917"
			// with "hh:mm" gives "9:17" and "1117" gives "11:17". Every other combination returns
			// the input unchanged.
			if(numTime==3 && numNewFormat==4)//917 hhmm
				return time;
			else if(numTime==4 && numNewFormat==4)//1117 hhmm
				return time;
			else if(numTime==3 && numNewFormat==5)//917 hh:mm
				return time.Insert(1,newFormat[2].ToString());
			else if(numTime==4 && numNewFormat==5)//1117 hh:mm
				return time.Insert(2,newFormat[2].ToString());
			else
				return time;
		}
	 
		/// <summary>
		/// The rows from first on in the folder's format: the header line when asked, the used
		/// columns in their order, the date and time forms and the column separator. time is
		/// null for daily data.
		/// </summary>
		public static string[] FormatRows(string compressedSettings, string symbol, string period,
			int first, MatrixInt date, MatrixInt time, MatrixFloat open, MatrixFloat high,
			MatrixFloat low, MatrixFloat close, MatrixLongInt volume){
			// Columns come straight from field 7, so the string must have at least eight fields.
			string[] fields = compressedSettings.Split(FORMAT_SEPERATOR.ToCharArray());
			string[] columns = fields[7].Split(FORMAT_HEADER_SEPERATOR.ToCharArray());
			string seperator = GetColumnSeperator(compressedSettings);
			string dateFormat = GetDateFormat(compressedSettings);
			string dateSeperator = GetDateSeperator(compressedSettings);
			string timeFormat = GetTimeFormat(compressedSettings);
			int offset = IncludeHeader(compressedSettings) ? 1 : 0;
			// Rows start at index first; a first beyond the data gives no rows, leaving only the
			// header line if one is requested.
			int numRows = Math.Max(0, date.DimX - first);
			string[] output = new string[numRows + offset];

			if(offset == 1)
				output[0] = GetHeader(compressedSettings);
			for(int i = first, k = offset; i < date.DimX; i++, k++){
				string line = "";
				for(int j = 0; j < columns.Length; j++){
					string value = "";
					// Column names are matched in lower case. Unknown names yield an empty value
					// but still get a separator, and "oint" is always written as zero. Prices and
					// volume use the current culture's number format.
					switch(columns[j].ToLower()){
						case "date":   value = FormatDate(date.data[i].ToString(), dateSeperator, DEFAULT_DATE_FORMAT, dateFormat); break;
						// Daily callers pass null for time, which makes any time column empty.
						case "time":   value = (time == null) ? "" : FormatTime(time.data[i].ToString(), timeFormat); break;
						case "symbol": value = symbol; break;
						case "period": value = period; break;
						case "open":   value = open.data[i].ToString(); break;
						case "high":   value = high.data[i].ToString(); break;
						case "low":    value = low.data[i].ToString(); break;
						case "close":  value = close.data[i].ToString(); break;
						case "volume": value = volume.data[i].ToString(); break;
						case "oint":   value = "0"; break;
					}
					line += value + ((j < columns.Length - 1) ? seperator : "");
				}
				output[k] = line;
			}
			return output;
		}

		public static bool IsNumeric(object expression)
		{                
			double retNum;
			// Tries to parse the value's text with any number style and invariant formatting; a
			// null object converts to an empty string and so returns false.
			return Double.TryParse(Convert.ToString(expression), System.Globalization.NumberStyles.Any, System.Globalization.NumberFormatInfo.InvariantInfo, out retNum);
		} 

	}
}

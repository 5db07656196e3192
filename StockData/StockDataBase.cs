using System;

namespace StockData
{
	/// <summary>
	/// Base class of any type of stock data. Provide basic header support
	/// and load, save function handling
	/// </summary>
	public class StockDataBase{

		protected const char DEFAULT_SEPERATOR = ',';

		/// <summary>
		/// Add new data to old file, this is for adding new record
		/// </summary>
		public const int FILE_APPEND = 0;

		/// <summary>
		/// Overwrite old file, this is for updating data
		/// </summary>
		public const int FILE_OVERWRITE = 1;

		/// <summary>
		/// Standard loader format saved as symbol.arc 
		/// </summary>
		public const int STANDARD_FORMAT = 0;
		public const int NON_STANDARD_FORMAT = 1;

		protected int fileAccess = FILE_APPEND;
		protected string header = "";
		protected int numEntries = 0;


		public StockDataBase()
		{
		}

		/// <summary>
		/// Type of file access (FILE_APPEND,FILE_OVERWRITE) default is FILE_APPEND  
		/// </summary>
		public int FileAccess{
			set{ this.fileAccess = value;}
			get{ return this.fileAccess;}
		}

		public int NumEntries{
			get{ return this.numEntries; }
		}


		/// <summary>
		/// Function for string header data checking
		/// </summary>
		/// <param name="data">string data line</param>
		/// <param name="possibleHeader">possible keywords to be treated as data header</param>
		/// <returns>true if a keyword is detected in data string </returns>
		protected bool HeaderDetected(string data, string[] possibleHeader){
			// The match is a case-insensitive substring search, so any line that contains a
			// keyword such as "date" anywhere is treated as a header.
			data = data.ToLower();
			for(int i=0;i<possibleHeader.Length;i++)
				if(data.IndexOf(possibleHeader[i].ToLower())>=0)
					return true;
			return false;
		}
	}
}

/*
 * Holds the update screen's up-to-date flag and its daily start and stop dates. It packs them into
 * one string of fields joined by SEPERATOR, led by the version tag "0". GetUpdateOptionsSettings
 * writes that string and SetUpdateOptionsSettings reads it back into the instance. The static
 * getters and setters read or rewrite a single field of such a string without needing an instance.
 * Fields run version, flag, stop date, start date, so every reader and writer must agree on
 * indexes 1 to 3.
 */
using System;

namespace StockData
{
	/// <summary>
	/// Control field for Active Data Update Screen
	/// </summary>
	public class ActiveDataUpdateOptions{

		public const string SEPERATOR = "¬"; 

		private bool allDataUpToDate = true;
		/// <summary>
		/// Both defaults are taken from the clock when the object is built, giving a one-year
		/// window that ends now.
		/// </summary>
		private System.DateTime startDateDaily = System.DateTime.Now.AddYears(-1);
		private System.DateTime stopDateDaily = System.DateTime.Now;

		public ActiveDataUpdateOptions(){}

		/// <summary>
		/// This value is true is all the data file is up to date with the last trading date.
		/// This control will save file updated time when true.
		/// </summary>
		public bool AllDataUpToDate{
			set{ this.allDataUpToDate = value ;}
			get{ return allDataUpToDate ;}
		}
        
		/// <summary>
		/// Start date daily setting used when update the data.
		/// </summary>
		public System.DateTime StartDateDaily{
			set{ this.startDateDaily = value ;}
			get{ return this.startDateDaily ; }
		}

		/// <summary>
		/// Stop date daily setting used when update the data.
		/// </summary>
		public System.DateTime StopDateDaily{
			set{ this.stopDateDaily = value ;}
			get{ return this.stopDateDaily ; }
		}

		public string GetUpdateOptionsSettings()
		{
			// Example: a true flag gives "0¬True¬", then the stop date, a separator and the start
			// date, each as eight digits. bool.ToString writes "True", which the readers compare
			// after lowering its case.
			string result = "0"+SEPERATOR;
				result += allDataUpToDate+SEPERATOR;
				result += stopDateDaily.ToString("yyyyMMdd") + SEPERATOR;
				result += startDateDaily.ToString("yyyyMMdd");
			return result;
		}

		public void SetUpdateOptionsSettings(string compressedUpdateOptions)
		{
			// Only version "0" is decoded; any other tag leaves all three values as they were.
			string [] fields = compressedUpdateOptions.Split(SEPERATOR.ToCharArray());
			switch(fields[0]){
				case "0":
					SetUpdateOptionsSettings0(fields);
					break;
			}
		}

		private void SetUpdateOptionsSettings0(string [] fields)
		{
			// Any failure, such as too few fields or a date that will not parse, is swallowed.
			// Values assigned before the failing step stay changed, so the flag can update while a
			// date does not.
			try{
				allDataUpToDate = fields[1].ToLower() =="true";
				stopDateDaily   = StockData.FormatData.FormatDate(fields[2],"YYYYMMDD");
				startDateDaily  = StockData.FormatData.FormatDate(fields[3],"YYYYMMDD");
			}catch{}
		}

		/// <summary>
		/// Joins fields with SEPERATOR and leaves no trailing separator; the array needs at least
		/// one element because the last one is read outside the loop.
		/// </summary>
		public static string CompressUpdateOptions(string [] fields)
		{
			string result = "";
			for(int i=0;i<fields.Length-1;i++)
				result += fields[i]+SEPERATOR;

			result += fields[fields.Length-1];

			return result;
		}

		/// <summary>
		/// Returns false both for a stored false and for a string whose version tag is not "0".
		/// </summary>
		public static bool GetAllDataUpToDate(string compressedUpdateOptions){
			string [] fields = compressedUpdateOptions.Split(SEPERATOR.ToCharArray());
			switch(fields[0]){
				case "0":
					return fields[1].ToLower() == "true";
			}
			return false;
		}

		/// <summary>
		/// The string passed by ref is rebuilt only for version "0"; otherwise it is left
		/// untouched.
		/// </summary>
		public static void SetAllDataUpToDate(bool val,ref string compressedUpdateOptions){
			string [] fields = compressedUpdateOptions.Split(SEPERATOR.ToCharArray());
			switch(fields[0]){
				case "0":
					fields[1] = val.ToString();
					compressedUpdateOptions = CompressUpdateOptions(fields);
					break;
			}
		}

		public static string GetStopDateDaily(string compressedUpdateOptions){
			string [] fields = compressedUpdateOptions.Split(SEPERATOR.ToCharArray());
			switch(fields[0]){
				case "0":
					return fields[2];
			}
			// -1 marks an unknown version, not a date.
			return "-1";
		}

		public static void SetStopDateDaily(string stopDateDaily,ref string compressedUpdateOptions){
			string [] fields = compressedUpdateOptions.Split(SEPERATOR.ToCharArray());
			switch(fields[0]){
				case "0":
					fields[2] = stopDateDaily;
					compressedUpdateOptions = CompressUpdateOptions(fields);
					break;
			}
		}

		public static string GetStartDateDaily(string compressedUpdateOptions){
			string [] fields = compressedUpdateOptions.Split(SEPERATOR.ToCharArray());
			switch(fields[0]){
				case "0":
					return fields[3];
			}
			return "-1";
		}

		public static void SetStartDateDaily(string startDateDaily,ref string compressedUpdateOptions){
			string [] fields = compressedUpdateOptions.Split(SEPERATOR.ToCharArray());
			switch(fields[0]){
				case "0":
					fields[3] = startDateDaily;
					compressedUpdateOptions = CompressUpdateOptions(fields);
					break;
			}
		}
	}
}

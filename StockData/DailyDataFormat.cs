using System;

namespace StockData
{
	public partial class DailyData
	{
		/// <summary>
		/// The last entry's index and date; index -1 and DateTime.MinValue when there is none.
		/// </summary>
		public void LastEntry(out int index, out DateTime lastDate)
		{
			index = NumEntries - 1;
			lastDate = DateTime.MinValue;
			if(index < 0)
				return;
			int lastDateInt;
			LastEntry(out index, out lastDateInt);
			lastDate = FormatData.FormatDate(lastDateInt.ToString(), FormatData.DEFAULT_DATE_FORMAT);
		}

		/// <summary>
		/// The rows in the folder's format. Unless all data is asked for, only the rows of the
		/// last day span are written.
		/// </summary>
		private string[] NonStandardFormat(string compressedSettings, string symbol)
		{
			int first = 0;
			if(!FormatData.GetAllDataChecked(compressedSettings)){
				int oldest = Convert.ToInt32(DateTime.Today.AddDays(-FormatData.GetDaySpan(compressedSettings)).ToString("yyyyMMdd"));
				while(first < numEntries && date.data[first] < oldest)
					first++;
			}
			return FormatData.FormatRows(compressedSettings, symbol, "D", first, date, null,
				open, high, low, close, volume);
		}
	}
}

/*
 * Detects whether an array of date strings follows one recognizable layout and converts each
 * string to a YYYYMMDD integer. KnownDateFormat tries all-numeric layouts first, through
 * KnownNumeric and ParseNumeric, then falls back to culture-aware parsing. On that fallback path,
 * the culture is chosen from the first string alone and then applied to every string. Either path
 * accepts a result only if the converted values never decrease, as checked by DateConditions.
 */
using System;
using System.Globalization;

namespace Tools
{
	public class DateFormat
	{

		public DateFormat()
		{
		}

		public static int[] KnownDateFormat(string[] date)
		{
			// With fewer than two strings there is no ordering to test, so no format is reported.
			if (date.Length < 2)
				return null;

			IFormatProvider cultureInfo;

			int[] known = KnownNumeric(date);
			if (known != null)
				return known;

			known = KnownCulture(out cultureInfo, date);

			if (known != null)
				return known;

			return null;
		}

		private static int[] KnownNumeric(string[] date)
		{
			int[] dateFormat;
			for (int d = 0; d < date.Length; d++)
				if (!StockData.FormatData.IsNumeric(date[d]))
					return null;

			// Formats are tried in array order and the first one that passes wins. A column where
			// every day is 12 or less therefore resolves to the earlier-listed layout.
			for (int i = 0; i < popularNumeric.Length; i++)
			{
				dateFormat = ParseNumeric(date, popularNumeric[i]);
				if (dateFormat != null)
					return dateFormat;
			}

			return null;
		}

		private static int[] ParseNumeric(string[] date, string format)
		{
			string day;
			string month;
			string year;

			int[] dateFormat = new int[date.Length];
			int temp;

			// only converting YYMMDD format
			bool smallFormat = format.Length == 6;

			for (int i = 0; i < date.Length; i++)
			{
				// One string of the wrong length rejects this format for the whole column. For
				// example, "20240105" can only fit the eight-character formats.
				if (date[i].Length != format.Length)
					return null;

				StockData.FormatData.FormatDate(out day, out month, out year, date[i], format);

				// if format is small we need to convert to complete
				if (smallFormat)
				{
					temp = System.Convert.ToInt32(day);
					// A two-digit value above 20 becomes 19xx and any other becomes 20xx: 98 gives
					// 1998, and 15 gives 2015.
					temp += (temp > 20) ? 1900 : 2000;
					day = temp.ToString();
				}

				try
				{
					dateFormat[i] = System.Convert.ToInt32(
						StockData.FormatData.FormatDate(ref day, ref month, ref year, FORMAT));
				}
				catch
				{
					// A failed integer conversion rejects this format instead of throwing.
					return null;
				}
			}

			if (DateConditions(dateFormat))
				return dateFormat;

			return null;
		}

		#region numeric format date

		private const string FORMAT = "YYYYMMDD";

		private static string[] popularInfoCultures = new string[]
			{"en-US", "en-GB", "fr-FR", "de-DE"};

		private static string[] popularNumeric = new string[]
			{"YYYYMMDD", "YYYYDDMM", "DDMMYYYY", "MMDDYYYY", "YYMMDD", "YYDDMM", "DDMMYY", "MMDDYY"};

		#endregion numeric format date

		#region known culture date

		private static int[] KnownCulture(out IFormatProvider cultureInfo, string[] date)
		{
			int index = 0;
			cultureInfo = null;

			// Only the first string picks the culture, and the search starts at en-US because
			// index is 0.
			cultureInfo = PossibleCulture(date[0], ref index);

			return ValidDates(date, cultureInfo);
		}

		private static IFormatProvider PossibleCulture(string date, ref int index)
		{
			IFormatProvider cultureInfo = null;
			DateTime newDate;

			bool found = false;

			for (int i = index; i < popularInfoCultures.Length; i++)
			{
				try
				{
					// DateTime.Parse throws on text it cannot read, so the catch moves on to the
					// next culture.
					cultureInfo = new CultureInfo(popularInfoCultures[i]);
					// try parsing with given culture
					newDate = DateTime.Parse(date, cultureInfo);
				}
				catch
				{
					continue;
				}

				found = true;

				// we can continue matching with the culture info
				index = i;
				break;
			}

			if (found)
				return cultureInfo;

			return null;
		}

		private static int[] ValidDates(string[] date, IFormatProvider cultureInfo)
		{
			DateTime newDate;
			int[] dateFormat = new int[date.Length];

			string day;
			string month;
			string year;

			for (int i = 0; i < date.Length; i++)
			{
				try
				{
					newDate = DateTime.Parse(date[i], cultureInfo);

					// Padding to two digits keeps the result eight digits long, so 5 January
					// yields 20240105.
					day = newDate.Day.ToString("00");
					month = newDate.Month.ToString("00");
					year = newDate.Year.ToString();

					dateFormat[i] = System.Convert.ToInt32(
						StockData.FormatData.FormatDate(ref year, ref month, ref day, FORMAT));
				}
				catch
				{
					return null;
				}
			}

			if (DateConditions(dateFormat))
				return dateFormat;

			return null;
		}

		#endregion known culture date

		private static bool DateConditions(int[] date)
		{
			// Equal neighbours are allowed. A sequence such as 20240105 followed by 20240104
			// fails.
			for (int i = 1; i < date.Length; i++)
				if (date[i] < date[i - 1])
					return false;

			return true;
		}
	}
}

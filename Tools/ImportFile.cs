using System;
using System.Windows.Forms;

namespace Tools
{
	/// <summary>
	/// Reads a delimited text file into rows and columns and detects its column headers.
	/// </summary>
	public class ImportFile
	{
		private string[] possibleHeaders = new string[]
			{"date", "time", "sym", "open", "high", "low", "close", "vol"};

		public static string[] comboBoxItems = new string[]
			{"--Exclude--", "Date", "Time", "Symbol", "Open", "High", "Low", "Close", "Volume"};

		private string filename = "";
		private int numCols = 0;
		private int numRows = 0;
		private int headerRow = -1;

		private string[][] column = null;
		private string[][] row = null;
		private string[] originalData = null;

		// if !autoDetectColumnHeaders then we use stored values. (from user-defined)
		private static bool autoDetectColumnHeaders = true;
		/// <summary>
		/// These settings are static and shared by every instance, so a parse in one import changes
		/// the detected headers seen by all others.
		/// </summary>
		private static int[] columnHeaders = null;

		private static bool dailyNotIntraday = true;

		private static string columnSeperator = "";


		/// <summary>
		/// The static ColumnSeperator is set before Load and Parse because ParseRows reads it.
		/// </summary>
		public ImportFile(string filename, string columnSeperator)
		{
			this.filename = filename;
			ColumnSeperator = columnSeperator;

			// A file that cannot be read is not parsed, so it has no columns and is refused.
			if (Load())
				Parse();
		}

		#region get/set/properties

		public string[][] Column { get{ return column; } }

		public string[] OriginalData { get { return originalData; } }

		public int NumEntries { get { return column[0].Length; } }

		public int NumColumns { get { return column.Length; } }

		public static bool DailyNotIntraday
		{
			get{ return dailyNotIntraday; }
			set{ dailyNotIntraday = value; }
		}

		public static bool AutoDetectColumnHeaders
		{
			get{ return autoDetectColumnHeaders; }
			set{ autoDetectColumnHeaders = value; }
		}

		public int[] ColumnHeaders
		{
			get { return columnHeaders; }
			set { columnHeaders = value; }
		}

		public static string ColumnSeperator
		{
			get {return columnSeperator; }
			set {columnSeperator = value; }
		}

		#endregion get/set/properties

		#region parse data

		public void Parse()
		{
			ParseRows();

			// When auto-detection is off, the stored columnHeaders are kept along with the
			// headerRow last detected; -1 means the file has no header row.
			if (AutoDetectColumnHeaders)
				columnHeaders = DetectColumnHeaders(row);

			ParseColumns(headerRow);
		}

		private void ParseColumns(int headerRow)
		{
			int index = 0;

			if (row == null || !IsRectangular(row))
				return;

			// With headerRow -1 (no header row) the data starts at row 0.
			numRows = 0;

			// numCols is taken from the last non-empty data row and numRows counts, anew on each
			// parse, the non-empty
			// rows below the header.
			for (int i = headerRow + 1; i < row.Length; i++)
				if (!EmptyLine(row[i]))
				{
					numCols = row[i].Length;
					numRows++;
				}

			column = new string[numCols][];

			// The rows are rectangular here, so every column spans numCols; no data rows, no columns.
			for (int j = 0; j < numCols; j++)
			{
				column[j] = new string[numRows];

				for (int i = headerRow + 1; i < row.Length; i++)
					if (!EmptyLine(row[i]))
						column[j][index++] = row[i][j];

				index = 0;
			}
		}

		private void ParseRows()
		{

			// Only the first character of the separator is used; without one, rows are split on
			// the fallback characters instead.
			if (columnSeperator != "")
				row = DataIO.FileTextIO.ToMatrix(originalData, columnSeperator[0]);
			else
			{
				char[] delimiters = new char[] {'¬', '|', '^'};

				row = new string[originalData.Length][];
				for (int i = 0; i < originalData.Length; i++)
					row[i] = originalData[i].Trim().Split(delimiters);
			}
		}

#endregion parse data

		/// <returns>Returns false if datafeed is not found</returns>
		private bool Load()
		{
			originalData = DataIO.FileTextIO.Load(filename);

			if (originalData == null)
				return false;

			return true;
		}

		private bool EmptyLine(string[] line)
		{
			return line.Length == 1 && line[0] == "";
		}

		private int[] DetectColumnHeaders(string[][] data)
		{
			headerRow = -1;

			if (filename == "" || data == null)
				return null;

			int[] possibleIndexes = new int[possibleHeaders.Length];
			int[] headerIndexes;

			string[] text = new string[possibleHeaders.Length];

			int i = 0;
			int k;
			int position;

			bool found = false;

			// Skips leading rows that split into nothing and takes the first remaining row as the
			// candidate header.
			while (data[i].Length == 0)
				i++;

			headerRow = i;
			// One entry per column of the header row; a column no header matches stays -1.
			headerIndexes = new int[data[headerRow].Length];
			for (i = 0; i < headerIndexes.Length; i++)
				headerIndexes[i] = -1;
			i = 0;

			for (; i < possibleHeaders.Length; i++)
			{
				possibleIndexes[i] = -1;

				for (int j = 0; j < data[headerRow].Length; j++)
				{
					// Matching is by substring of the lower-cased cell, so "Symbol" matches "sym"
					// and "Volume" matches "vol"; only the first matching cell counts.
					position = data[headerRow][j].Trim().ToLower().IndexOf(possibleHeaders[i]);

					// found
					if (position >= 0)
					{
						possibleIndexes[i] = j;
						text[i] = possibleHeaders[i];
						found = true;
						break;
					}
				}
			}

			// this signifies no header row
			if (!found)
				headerRow = -1;

			// Sorting by column position puts the unmatched -1 entries first and keeps each header
			// name paired with its column.
			Array.Sort(possibleIndexes, text);

			i = 0;
			for (; i < possibleHeaders.Length; i++)
			{
				//PROVIDE INDEXES - BY COLUMN, -1 FOR COLUMNS NO HEADER MATCHES
				k = -1;

				if (possibleIndexes[i] >= 0)
				{
					// Maps each matched header to its comboBoxItems index; the last item
					// containing the text wins.
					for (int j=0; j < comboBoxItems.Length; j++)
						if (comboBoxItems[j].ToLower().IndexOf(text[i]) != -1)
							k = j;

					headerIndexes[possibleIndexes[i]] = k;
				}
			}

			return headerIndexes;
		}

		private int DetectDateFormat()
		{
			// if parsable we can detect
			bool found = false;

			int index = -1;
			int startDateCol = -1;

			// Detection only runs when an explicit separator was given.
			if (columnSeperator == "")
				return -1;

			// startDateCol - col with numeric start
			for (int i = 0; i < column.Length; i++)
			{
				for (int j = 0; j < column[i].Length; j++)
					if (StockData.FormatData.IsNumeric(column[i][j].Trim()))
					{
						found = true;
						startDateCol = i;
						break;
					}
				if (found)
				{
					break;
				}
			}

			if (startDateCol == -1)
				return -1;

			// if startDateCol is at the end then no point checking
			if (startDateCol == (column.Length - 1))
				return -1;

			// Every column is tested, not just the one from startDateCol; that column only gates
			// whether the test runs.
			for (int i = 0; i < column.Length; i++)
				if(DateFormat.KnownDateFormat(column[i]) != null)
				{
					index = i;
					break;
				}

			return index;
		}
		private bool IsRectangular(string[][] data)
		{
			int len = data[0].Length;

			// look for faulty lines
			for (int i = 1; i < data.Length; i++)
				if(	(data[i].Length <= 0 ||
					len <= 0 ||
					len != data[i].Length) &&
					(data[i].Length != 1 || data[i][0] != ""))
				{
					// wrong formatting
					column = null;
					row = null;
					return false;
				}

			return true;
		}
	}
}

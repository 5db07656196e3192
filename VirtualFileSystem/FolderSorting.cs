using System;
using System.Windows.Forms;
using System.Collections;

namespace VirtualFileSystem
{
	/// <summary>
	/// The sort state for each folder is a string with one character per list column, followed by a
	/// validity flag. For example, "2000" plus "0" means column 0 is sorted ascending across four
	/// columns and the state is valid.
	/// </summary>
	public class FolderSorting
	{
		//codes for each coln with two bit record (i.e. 2 2 0 0 0 0 sorted columns 0 and 1, (base 0))
		const char ASCENDING = '2';			//sorted in ascending order
		const char DESCENDING = '1';		//sorted in descending order
		const char EMPTY = '0';					//not sorted
		/// <summary>
		/// DESCENDING and INVALIDATE share '1', and EMPTY and VALIDATE share '0'; the meaning
		/// depends only on position, with the last character being the flag.
		/// </summary>
		const char INVALIDATE = '1';		//needs to be re-sorted
		const char VALIDATE = '0';			//already sorted/nothing to do

		//display characters for the sorting direction
		public const char DESCENDING_CHAR = '▼';
		public const char ASCENDING_CHAR = '▲';
		public const char EMPTY_CHAR = '\x00';		//no sorting direction for this column

		/// <summary>
		/// sort decendingly of ascendingly
		/// </summary>
		public class FolderCompare : IComparer 
		{
			private bool sortDescending;
			public FolderCompare(bool sortDescending) { this.sortDescending = sortDescending; }
	
			int IComparer.Compare( Object x, Object y ) 
			{
				if (sortDescending)
					return (new CaseInsensitiveComparer()).Compare(((Folder)y).folderSortTemp, ((Folder)x).folderSortTemp);		//y<->x translates to descendent
				else 
					return( (new CaseInsensitiveComparer()).Compare(((Folder)x).folderSortTemp, ((Folder)y).folderSortTemp));
			}

		}

		public FolderSorting()
		{
		}

		/// <summary>
		/// Method to visually resort a listview.
		/// </summary>
		/// <param name="listView"></param>
		/// <param name="column"></param>
		/// <param name="sortDescending"></param>
		public static void Sort(Folder folder, ListView listView, int column, bool sortDescending)
		{
			/*
			 *  Saving of folder's sorting information
			 *  = is done directly from menu selection
			 *  = is checked for each time a directory is clicked
			 *  = is checked for as certain operations, such as delete and insert where it is invalidated
			 ***/															
		
			FolderCompare comparer = new FolderCompare(sortDescending);

			//make sure all elements are the same
			if (folder.subFolders == null || listView.Items == null) return;
			// Items and subfolders are paired by index, so sorting only happens when the counts
			// match.
			if (folder.subFolders.Count != listView.Items.Count) return;

			if (column == 0)			//sort name column (reference current datq)
				for (int i=0; i<listView.Items.Count; i++) 
					((Folder)folder.subFolders[i]).folderSortTemp = listView.Items[i].Text;
			else if (listView.Columns[column].Text.ToLower().IndexOf("size") >= 0)
			{
				//sort size column (unreference current data)
				try
				{
					for (int i=0; i<listView.Items.Count; i++)
					{
						string sizeText = listView.Items[i].SubItems[column].Text.ToLower();
						// Size text such as "1,234 KB" loses its last two characters and its
						// thousands separator before parsing. "Unavailable" counts as 0. A parse
						// failure leaves the remaining entries with older sort values.
						if (sizeText.IndexOf("unava") >= 0)		//Catch "<unavail"
							sizeText = "0  ";
						((Folder)folder.subFolders[i]).folderSortTemp = Convert.ToInt32(sizeText.Substring(0, sizeText.Length-2).Replace(",", ""));		//remove " K" from numeric data
					}
				} catch {}
			}
			else									//sort listview subitem column
				for (int i=0; i<listView.Items.Count; i++)
					((Folder)folder.subFolders[i]).folderSortTemp = (listView.Items[i].SubItems[column].Text);

			//actual sorting
			folder.subFolders.Sort(comparer);			//sort the corresponding folder// current state regardless of status

			if (sortDescending)		SetSortingDirection(folder, DESCENDING, column, listView.Columns.Count);
			else				SetSortingDirection(folder, ASCENDING, column, listView.Columns.Count);

		}

		/// <summary>
		/// Method to get the display character for the sorting direction of a column.
		/// </summary>
		/// <param name="folder"></param>
		/// <param name="column"></param>
		/// <returns></returns>
		public static char GetSortingDirection(Folder folder, int column)
		{
			if (folder == null)						return EMPTY_CHAR;
			if (column > folder.FolderSort.Length-1)return EMPTY_CHAR;

			try
			{
				if (folder.FolderSort[column] == ASCENDING)		return ASCENDING_CHAR;
				if (folder.FolderSort[column] == DESCENDING)	return DESCENDING_CHAR;
				if (folder.FolderSort[column] == EMPTY)			return EMPTY_CHAR;
			}
			catch {}

			return EMPTY_CHAR;
		}

		/// <summary>
		/// Method to save folder sorting state for any turn of events.
		/// </summary>
		/// <param name="folder"></param>
		/// <param name="sortingDirection"></param>
		/// <param name="column"></param>
		/// <param name="numColumns"></param>
		public static void SetSortingDirection(Folder folder, char sortingDirection, int column, int numColumns)
		{
			// The array has one extra slot, but only the column characters are written into it.
			// The flag is added to the string separately.
			char[] bits = new char[numColumns+1];
			string result = "";

			if (folder == null)					return;
			if (column >= numColumns)			return;

			// Setting a column clears all the others, so at most one column has a direction.
			for (int i=0; i<numColumns; ) bits[i++] = EMPTY;

			try
			{
				bits[column] = sortingDirection;
			}
			catch 
			{
				return;
			};
			
			for (int i=0; i<numColumns; ) result = result + bits[i++];
			result = result + VALIDATE;

			folder.FolderSort = result;
		}

		/// <summary>
		/// Method to determinate if a folder is in invalidated state, thus needing resorting sometime in the near future.
		/// </summary>
		/// <param name="folder"></param>
		/// <returns></returns>
		public static bool Invalidated(Folder folder)
		{
			string state;

			if (folder == null)			return false;
			state = folder.FolderSort;

			try 
			{
				if (state == "") return false;
				if (state[state.Length-1] == INVALIDATE) return true;
				return false;
			}
			catch {}

			return false;	
		}

		/// <summary>
		/// Method to determine which column is sorted with (what currently baised sorting order).
		/// </summary>
		/// <param name="folder"></param>
		/// <returns></returns>
		public static int SortedColumn(Folder folder)
		{
			string state = folder.FolderSort;
			int column = 0;

			if (state == "") return 0;

			try 
			{
				//Should have a valid sorted colunm as basis
				for (int i=0; i<state.Length-1; i++)		//Don't include invalidator/validater code (-1)
					if (state[i] != EMPTY) return i;								
			}
			catch {}

			return column;
		}

		/// <summary>
		/// Method to invalidate a folders sorting state. (I.e., set it up for eventual visual resorting).
		/// </summary>
		/// <param name="folder"></param>
		/// <param name="invalidate"></param>
		public static void Invalidate(Folder folder, bool invalidate)
		{
			string state = folder.FolderSort;
			try 
			{
				if (state == "")						return;
				// Only the last (flag) character is replaced; the column directions are kept.
				folder.FolderSort = state.Substring(0, state.Length-1) + (invalidate ? INVALIDATE : VALIDATE);
			}
			catch {}
		}
		
	}
}

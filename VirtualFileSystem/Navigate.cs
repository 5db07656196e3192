using System;
using System.Collections;

namespace VirtualFileSystem
{
	/// <summary>
	/// Class to navigate through virtual folders.
	/// </summary>
	public class Navigate
	{
		#region Delegates
		/// <summary>
		/// Delegate
		/// </summary>
		public delegate void DisplayNewAddressHandler(Folder folder);
		/// <summary>
		/// Delegate
		/// </summary>
		public delegate void PopulateTreeListHandler(Folder folder);
		#endregion

		#region Constants
		/// <summary>
		/// Constant
		/// </summary>
		const int HISTORY_BUFFER_SIZE = 200;
		/// <summary>
		/// shortened integer buffer
		/// </summary>
		public const int SHORT_HISTORY_BUFFER_SIZE = 10;
		#endregion

		#region Declarations
		string[] temp;
		public string debugInfo = "";
		/// <summary>
		/// Arraylist containing a history of folders.
		/// </summary>
		ArrayList history = null;
		/// <summary>
		/// Index to the current folder.
		/// </summary>
		int index;
		/// <summary>
		/// Record of index to the highest historical value.
		/// </summary>
		int upper = 0;
		/// <summary>
		/// Property to lock navigation history while moving forward and back.
		/// </summary>
		bool lockEntries = false;
		#endregion
		
		#region Public Methods
		/// <summary>
		/// Class constructor.
		/// </summary>
		public Navigate()
		{
			// The list is filled up front with 200 null slots, so entries can be set by index.
			history = new ArrayList(new Object[HISTORY_BUFFER_SIZE]);
			Index = 0;
		}
		#endregion

		#region Private Methods
		#endregion

		#region Properties
		public string[] TextHistory 
		{
			get 
			{
				// Returns up to 10 of the most recent entries before the current index, oldest
				// first.
				int size = SHORT_HISTORY_BUFFER_SIZE < Index ? SHORT_HISTORY_BUFFER_SIZE : Index;
				int first = Index - size;
				int index = 0;

				this.temp = new string[size];
				for (int i = first; i < Index; )
				{
					temp[index++] = ((Folder)history[i++]).FullVirtualFolderName;
				}
				return (this.temp);
			}
		}

		public bool LockEntries
		{
			get {return lockEntries;}
			set {lockEntries = value;}
		}

		/// <summary>
		/// Property indicating that the current folder is the last entry.
		/// </summary>
		public bool IsLastEntry
		{
			get
			{
				// upper is one past the highest index ever written, so Forward is possible only
				// while Index + 1 < upper.
				if ((Index + 1) >= upper) return true;
				else return false;
			}
		}

		/// <summary>
		/// Property indicating that the current folder is the first folder.
		/// </summary>
		public bool IsFirstEntry
		{
			get
			{
				if (Index == 0) return true;
				else return false;
			}
		}

		/// <summary>
		/// Property to get or set the current history index.
		/// </summary>
		public int Index 
		{
			get 
			{
				// Reading Index also raises upper. Once index reaches 199, the history wraps to
				// index 1 and upper 1, and later entries overwrite the old slots.
				if (index > upper) upper = index;
				if (index >= Navigate.HISTORY_BUFFER_SIZE-1) 
				{
                    index = upper = 1;
				}
				return index;
			}
			set 
			{
				if (index > upper) upper = index;
				index = value;
			}
		}

		/// <summary>
		/// Property to get the folder entry at index.
		/// </summary>
		public Folder Entry 
		{
			get 
			{
				return ((Folder)history[Index]);
			}
			set 
			{
				if ((!LockEntries) && (Index >= 0) && (value != null)) 
				{
					// A folder is recorded only when it differs by virtual name from the entry
					// just before it, so visiting the same folder twice in a row is not stored
					// twice. Writing also moves the index forward, which drops any forward history
					// past it from use.
					if ((Index == 0) || (((Folder)history[Index-1] != null) && (((Folder)history[Index-1]).FullVirtualFolderName != value.FullVirtualFolderName)))
					{
						history[Index++] = value.ShallowCopy();

						// append data for report
						debugInfo = debugInfo + (Index-1).ToString()+" "+value.FullVirtualFolderName+"   ";
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Method to remove a folder entry from the folder navigation history list when it has been deleted.
		/// </summary>
		/// <param name="folder"></param>
		public void Remove(Folder folder)
		{
			int count = 0;

			// handle null out in case folder recursively appears from each other
			for (int i = 0; i < upper; i++)
			{
				if (folder.FullVirtualFolderName == ((Folder)history[i]).FullVirtualFolderName)
				{
					history[i] = null;
					count++;
				}
			}
			if (count > 0)
			{
				// The remaining entries close up in order, so none is repeated or dropped.
				int kept = 0;
				for (int i = 0; i < upper; i++)
					if (history[i] != null) history[kept++] = history[i];
				for (int i = kept; i < upper; i++)
					history[i] = null;
			}

			// move marker to new position
			Index = Index - count;
			upper = upper - count;
		}

		/// <summary>
		/// Method to replace a folder entry in the folder navigation history list.
		/// </summary>
		/// <param name="oldFolder"></param>
		/// <param name="newFolder"></param>
		public void Replace(Folder oldFolder, Folder newFolder)
		{
			for (int i = 0; i < upper; i++)
				if (((Folder)history[i]).FullVirtualFolderName == oldFolder.FullVirtualFolderName)
					history[i] = newFolder.ShallowCopy();
		}

		/// <summary>
		/// Method to display folders moving forward in a list from index.
		/// </summary>
		/// <returns></returns>
		public Folder Forward()
		{
			if ((Index + 1) >= HISTORY_BUFFER_SIZE) return null;
			if ((Index + 1) >= upper) return null;
			return ((Folder)history[++Index]);
		}

		/// <summary>
		/// Method to display folders moving back in a list from index.
		/// </summary>
		/// <returns></returns>
		public Folder Back()
		{
			if ((Index - 1) < 0) return null;
			return ((Folder)history[--Index]);
		}

		/// <summary>
		/// Method to display folders moving to a higher folder level in a list from index.
		/// </summary>
		/// <param name="folder"></param>
		/// <returns></returns>
		public Folder Up(Folder folder)
		{
			Entry = folder.folderParent;
			// Entry moves the index one step past the parent, so stepping back once returns the
			// parent's entry. If the parent matches the previous entry, nothing is recorded and
			// the step goes back to an older entry instead.
			return ((Folder)history[--Index]);
		}

	}
}

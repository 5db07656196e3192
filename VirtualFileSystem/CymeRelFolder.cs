/*
 * Static helpers for the virtual folder tree. GetArchiveFilename maps a data file to a .txt file
 * in an archive subdirectory next to it. DataType climbs parent links to the nearest portfolio
 * holder to find which data category a folder sits under. GetFolderSymbols walks the given folders
 * depth-first and collects the full virtual names of symbol folders in the static symbols string,
 * which it resets at the start of each call.
 */
using System;
using System.Collections;
using DataIO;

namespace VirtualFileSystem
{
	/// <summary>
	/// Summary description for CymeRelFolder.
	/// </summary>
	public class CymeRelFolder : Folder
	{
		#region Constants
		public const string ROOT_VIRTUAL_FOLDER_NAME = "CymeRel";
		public const string DAILY_VIRTUAL_FOLDER_NAME = "Daily Data";
		public const string INTRADAY_VIRTUAL_FOLDER_NAME = "Intraday Data";
		public const string LIVE_VIRTUAL_FOLDER_NAME = "Live Data";
		public const string RECYCLE_VIRTUAL_FOLDER_NAME = "Recycle Bin";

		public const string ROOT_FULL_VIRTUAL_FOLDER_NAME = "CymeRel";
		public const string DAILY_FULL_VIRTUAL_FOLDER_NAME = "CymeRel\\Daily Data";
		public const string INTRADAY_FULL_VIRTUAL_FOLDER_NAME = "CymeRel\\Intraday Data";
		public const string LIVE_FULL_VIRTUAL_FOLDER_NAME = "CymeRel\\Live Data";
		public const string RECYCLE_FULL_VIRTUAL_FOLDER_NAME = "CymeRel\\Recycle Bin";

		public const string INTRADAY_DATA = "Intraday Data";
		public const string DAILY_DATA = "Daily Data";
		public const string LIVE_DATA = "Live Data";
		public const string RECYCLE_DATA = "Recycle Bin";
		public const string UNKNOWN_DATA = "uknown";

		public const string ARCHIVE_SUB_DIR = "archive\\";
		public const string RECYCLE_BIN_DIR = "Recycle Bin\\";
		public const string RECYCLE_SUB_BIN_DIR = "Bin";

		/// <summary>
		/// Joins collected symbol names before they are split apart again, so a virtual name
		/// containing this character would come back as several entries.
		/// </summary>
		const string SEPERATOR = "¬";
		#endregion

		/// <summary>
		/// Method to get the file archive for a given portfolio.
		/// </summary>
		/// <param name="fullFilename"></param>
		/// <returns></returns>
		public static string GetArchiveFilename(string fullFilename)
		{
			string dir = FileTextIO.GetPath(fullFilename);
			dir = FileTextIO.ComposeSubDir(dir, CymeRelFolder.ARCHIVE_SUB_DIR);
			
			// log files are archived under .txt extension regardless of orginal
			string archiveFilename = dir + FileTextIO.GetFilename(fullFilename);
			string extension = FileTextIO.GetExtension(archiveFilename);
			// Only a non-.txt extension is replaced, so a file already ending in .txt keeps its
			// name.
			if (extension != ".txt")
				archiveFilename = FileTextIO.ChangeFileExtension(archiveFilename, extension, ".txt");

			return(archiveFilename);
		}

		public static string DataType(Folder folder)
		{
			string dataType = "";

			if (folder == null) return "";

			// The loop stops at the folder with no parent, so the root is never tested. With no
			// portfolio-holder ancestor the result is "", and a holder whose name is not one of
			// the four categories gives UNKNOWN_DATA.
			for (;folder.folderParent != null; folder = folder.folderParent)
				if (folder.FolderType == TYPE_PORTFOLIO_HOLDER)
				{
					if (folder.VirtualFolderName == INTRADAY_DATA) return (INTRADAY_DATA);						//Intraday Data
					if (folder.VirtualFolderName == DAILY_DATA) return (DAILY_DATA);									//Daily Data
					if (folder.VirtualFolderName == LIVE_DATA) return (LIVE_DATA);										// Live Data
					if (folder.VirtualFolderName == RECYCLE_DATA) return (RECYCLE_DATA);												//Recycle Bin
					return(UNKNOWN_DATA);
				}

			return(dataType);
		}

		public static bool IsRoot(Folder folder)
		{
			if (folder.FolderType == TYPE_ROOT) return true;

			return false;
		}

		/// <summary>
		/// Shared accumulator filled by GetFolderSymbolsIterative; the recursive calls append to it
		/// rather than to their return values.
		/// </summary>
		static string symbols = "";

		/// <summary>
		/// Method to copy symbols to a list
		/// </summary>
		public static string[]GetFolderSymbols(ArrayList folders)
		{
			symbols = "";
			string[] symbolList;

			for (int i = 0; i < folders.Count; i++) 
				GetFolderSymbolsIterative((Folder)folders[i]);

			// Each name is appended after a separator. For symbols "A" and "B" the string "¬A¬B"
			// becomes "A¬B", which splits to ["A","B"]. With no symbols, Split of "" gives a
			// one-element array holding "".
			if (symbols.Length > 0)
				symbols = symbols.Remove(0,1);
			symbolList = symbols.Split(SEPERATOR.ToCharArray());
			
			return symbolList;
		}

		private static string GetFolderSymbolsIterative(Folder folder)
		{
			if (folder == null) return null;

			// A symbol folder is collected and its own subfolders are not visited.
			if (folder.FolderType != TYPE_SYMBOL)
			{
				for (int i = 0; i < folder.subFolders.Count; i++)
					GetFolderSymbolsIterative((Folder)folder.subFolders[i]);				
			}
			else symbols = symbols + SEPERATOR + folder.FullVirtualFolderName;

			return symbols;
		}

		/// <summary>
		/// Method to copy symbol paths to a list
		/// </summary>
		public static string[] GetSourceFullVirtualFolderNames(ArrayList folders)
		{
			// One entry per listed folder, in the same order, with no recursion into subfolders.
			string[] folderList = new string[folders.Count] ;

			for (int i = 0; i < folders.Count; i++) 
				folderList[i] = ((Folder)folders[i]).FullVirtualFolderName;
	
			return folderList;
		}
	}
}

using System;
using System.IO;
using System.Windows.Forms;

namespace VirtualFileSystem
{
	/// <summary>
	/// Summary description for RecycleBin.
	/// </summary>
	public class RecycleBin
	{
		private const string RECYCLE_SEPERATOR = "¬";
		private const string NAME_DATE_SEPERATOR = "  -  ";

		public RecycleBin()
		{
		}

		/// <summary>
		/// this will move the physical folder to the bin, keeping track of it's new 
		/// physical location and saving some other relevant properties into the VirtualFolder property
		/// </summary>
		public static Folder PlaceInBin(Folder folder)
		{
			// Moving a folder to the bin happens in a fixed order: first record the recycle
			// settings and rename the whole subtree, then copy the branch under the bin, then move
			// the files, and only after that detach the original. The settings have to be written
			// first because MoveFilesToBin reads the bin path back out of FolderRecycle.
			Folder binFolder = Folder.GetHash(CymeRelFolder.RECYCLE_FULL_VIRTUAL_FOLDER_NAME);
			Folder branchFolder;

			Folder originalParent = folder.folderParent;

			// One bin directory is chosen for the whole deletion, so every subfolder in the
			// branch records the same base path; it is made at once, so the next deletion, even
			// of a folder without files, gets a directory of its own.
			string recycleBinPath = RecycleBinPath();
			CreateRecycleBinDir(recycleBinPath);

			AddRecycleInformation(folder, recycleBinPath);
			branchFolder = binFolder.AddBranch(folder);
			MoveFilesToBin(branchFolder);	// this also erases the origional

			originalParent.RemoveSubFolder(folder); // then update the origional with this branch physiclaly removed
			FolderEdit.Delete(folder, false, false);

			return originalParent;
		}

		private static void AddRecycleInformation(Folder folder, string recycleBinPath)
		{
			// Children get their settings before the parent is renamed. GetCompressedSettings
			// stores the parent's FullVirtualFolderName, so each child records its parent's name
			// as it was before the date suffix was added.
			for (int ctr = 0; ctr < folder.subFolders.Count; ctr++)
				AddRecycleInformation((Folder)folder.subFolders[ctr], recycleBinPath);

			folder.FolderRecycle = GetCompressedSettings(folder, recycleBinPath);

			// The rename has to come after FolderRecycle is set, because the suffix is the date
			// stored in those settings.
			AddUniqueID(folder);
		}

		private static void MoveFilesToBin(Folder folder)
		{
			// Both target paths come from the FolderRecycle field, not from the folder's current
			// location.
			string basePath = RecycledPhysicalFolderPath(folder);
			string fileName = RecycledFullPhysicalFolderName(folder);

			FileInfo fileHandler = new FileInfo(folder.FullPhysicalFolderName);
			if (fileHandler.Exists)
			{
				CreateRecycleBinDir(basePath);
				fileHandler.MoveTo(fileName);
			}

			// A folder's archive file is moved separately, into an "archive" subdirectory beside
			// it in the bin. Either file can be missing independently.
			fileHandler = new FileInfo(CymeRelFolder.GetArchiveFilename(folder.FullPhysicalFolderName));
			if (fileHandler.Exists)
			{
				CreateRecycleBinDir(basePath + "\\archive\\");
				fileHandler.MoveTo(CymeRelFolder.GetArchiveFilename(fileName));
			}

			// Recursion follows the branch that was copied into the bin, so the bin copies need
			// the same FolderRecycle values as the originals.
			for (int ctr = 0; ctr < folder.subFolders.Count; ctr++)
				MoveFilesToBin((Folder)folder.subFolders[ctr]);
		}

		/// <summary>
		/// Returns everything before the first separator, for example "C:" from "C:\\data\\x". It
		/// returns "" when the separator does not occur.
		/// </summary>
		private static string Drive(string filename, string seperator)
		{
			int seperatorIndex = filename.IndexOf(seperator);
			if (seperatorIndex < 0) return "";

			return filename.Substring(0, seperatorIndex);
		}

		/// <summary>
		/// With drive "C:", "C:\\data\\x" gives "\\data\\x". When there is no separator the drive
		/// is "" and the whole name comes back unchanged.
		/// </summary>
		private static string RemoveDriveFromFilename(string fullPhysicalFolderName, string seperator)
		{
			string drive = Drive(fullPhysicalFolderName, seperator);
			int startIndex = fullPhysicalFolderName.IndexOf(drive);
			startIndex += (drive.Length);

			if (startIndex < 0) return "";

			return fullPhysicalFolderName.Substring(startIndex, fullPhysicalFolderName.Length - startIndex);
		}

		private static string RecycleBinSubPath(string physicalFolderPath)
		{
			return RemoveDriveFromFilename(physicalFolderPath, "\\"); 
		}

		/// <summary>
		/// This function only restores the folder if there is not already a folder with the
		/// same MetaSymbol in PhysicalFolderName from the same location
		/// </summary>
		public static Folder Restore(Folder folder)
		{
			// The dialog result is threaded through the whole recursive restore, so a single user
			// answer can apply to every folder below.
			Folder restoredParent; // the folders origional parent
			DialogResult dialogResult = DialogResult.None;

			restoredParent = Restore(folder, ref dialogResult);

			if (restoredParent == null) return null;

			// The bin copy is erased only when the user did not cancel. Folders skipped with "No"
			// are still erased.
			if (dialogResult != DialogResult.Cancel) // still OK
				Erase(folder);

			return restoredParent;
		}

		/// <summary>
		/// this will move the physical folder out of the bin
		/// according to information saved in the folder.folderRecycle
		/// </summary>
		private static Folder Restore(Folder folder, ref DialogResult dialogResult)
		{
			string originalParentPath = GetOriginalParentVirtualFolderName(folder.FolderRecycle);
			Folder parent = Folder.GetHash(originalParentPath);
			Folder restoredFolder;

			FileInfo existingFile = new FileInfo(folder.FullPhysicalFolderName);
			FileInfo newFile = new FileInfo(RecycledFullPhysicalFolderName(folder));
			DirectoryInfo dir = new DirectoryInfo(folder.PhysicalFolderPath);

			// If the original parent no longer exists under its recorded virtual name, nothing is
			// restored and the caller gets null.
			if (parent == null) return null;

			// The user is only asked when a file already sits at the original location. Once the
			// answer is OK, the remaining clashes are overwritten without asking again.
			if (existingFile.Exists && dialogResult != DialogResult.OK)
			{
				switch (dialogResult)
				{
					case DialogResult.None:  // this is the default value for dialogResult
					case DialogResult.Yes:
					case DialogResult.No:
						// on these dialogResult's then we need to check what to do with this new file
						FolderEdit fldEdit = new FolderEdit();
						dialogResult = fldEdit.HandleDuplicatePhysicalFolderName(folder.PhysicalFolderName, 
							RecycledFullPhysicalFolderName(folder), folder.FullPhysicalFolderName);
						break;
					default:
						break;
				}
			}

			// "No" skips this clashing folder and its subfolders; later folders are restored or
			// asked about anew. Cancel also stops the restore, and it keeps the bin copy as well.
			if ((dialogResult == DialogResult.No && existingFile.Exists) || dialogResult == DialogResult.Cancel) return parent;

			// at this point, we shouldnt have a problem overwriting existing here
			try // dont want to hangup here
			{
				if (!dir.Exists) dir.Create();
				if (existingFile.Exists) existingFile.Delete();
				if (newFile.Exists) newFile.MoveTo(folder.FullPhysicalFolderName);

				dir = new DirectoryInfo(folder.PhysicalFolderPath + "\\archive\\");
				if (!dir.Exists) dir.Create();

				existingFile = new FileInfo(CymeRelFolder.GetArchiveFilename(folder.FullPhysicalFolderName));
				if (existingFile.Exists) existingFile.Delete();
				newFile = new FileInfo(CymeRelFolder.GetArchiveFilename(RecycledFullPhysicalFolderName(folder)));
				if (newFile.Exists) newFile.MoveTo(CymeRelFolder.GetArchiveFilename(folder.FullPhysicalFolderName));
			}
			catch
			{
				// A file that cannot be moved back stops the restore like Cancel, so the bin
				// copy is kept.
				dialogResult = DialogResult.Cancel;
				return parent;
			}

			// The folder is added back only if nothing now holds its original full virtual name.
			// This avoids duplicate entries when the physical file was just overwritten.
			if (Folder.GetHash(GetOriginalFullVirtualFolderName(folder.FolderRecycle)) == null)
			{
				restoredFolder = folder.ShallowCopy();

				// The copy loses the date suffix that AddUniqueID appended, so it gets its
				// original virtual name back.
				RemoveUniqueID(restoredFolder);

				parent.AddSubFolder(restoredFolder);
			}

			for (int ctr = 0; ctr < folder.subFolders.Count; ctr++)
				Restore((Folder)folder.subFolders[ctr], ref dialogResult);
			
			return parent;
		}

		/// <summary>
		/// This will delete off this folder and all beneath it, removing it from the virtual file system
		/// and removing it from disk phyiscally
		/// </summary>
		public static bool Erase(Folder folder)
		{
			// Only folders inside the recycle bin can be erased. Calls on any other folder are
			// refused and return false.
			if (CymeRelFolder.DataType(folder) != CymeRelFolder.RECYCLE_DATA) return false;

			string basePath = RecycledPhysicalFolderBasePath(folder);

			// erase the Virtual file system
			if (folder.FolderType == Folder.TYPE_PORTFOLIO || folder.FolderType == Folder.TYPE_SYMBOL)
			{
				try // if path is valid
				{
					folder.folderParent.RemoveSubFolder(folder);
					// A folder deleted on its own takes the whole bin directory recorded for the
					// deletion; a subfolder of a recycled branch takes only its own files.
					if (folder.folderParent.FullVirtualFolderName == CymeRelFolder.RECYCLE_FULL_VIRTUAL_FOLDER_NAME)
						Directory.Delete(basePath, true);
					else
					{
						string recycledFile = RecycledFullPhysicalFolderName(folder);
						File.Delete(recycledFile);
						File.Delete(CymeRelFolder.GetArchiveFilename(recycledFile));
					}
				}
				catch
				{
				}
			}
			return true;
		}

		private static void RemoveUniqueID(Folder folder)
		{
			// The last occurrence of the separator is used, so a name that already contains "  -
			// " keeps everything before the final suffix.
			int typeBegin = folder.VirtualFolderName.LastIndexOf(NAME_DATE_SEPERATOR);
			if (typeBegin >= 0)
				folder.RenameVirtualFolderName(folder.VirtualFolderName.Substring(0, typeBegin));
		}

		private static void AddUniqueID(Folder folder)
		{
			folder.RenameVirtualFolderName(folder.VirtualFolderName + NAME_DATE_SEPERATOR + 
				GetDateDeleted(folder.FolderRecycle));
		}

		private static string RecycledFullPhysicalFolderName(Folder folder)
		{
			string path = RecycledPhysicalFolderPath(folder);

			if (folder.PhysicalFolderName == "") return path;

			return path + "\\" + folder.PhysicalFolderName;
		}

		/// <summary>
		/// only returns the path - not the folder
		/// </summary>
		private static string RecycledPhysicalFolderPath(Folder folder)
		{
			return GetRecycleBinFullPath(folder.FolderRecycle);
		}

		/// <summary>
		/// this is where the folder is originally placed before its sub folders
		/// are placed inside
		/// </summary>
		private static string RecycledPhysicalFolderBasePath(Folder folder)
		{
			return GetRecycleBasePath(folder.FolderRecycle);
		}

		/// <summary>
		/// return true if it is created, false if now is not created
		/// </summary>
		private static bool CreateRecycleBinDir(string path)
		{
			DirectoryInfo dir = new DirectoryInfo(path);
			
			if (dir.Exists) return false;

			dir.Create();
			return true;
		}

		/// <summary>
		/// this computes a relative path (from the recycle bin path CONSTANT that
		/// will be unique) to the recycle bin
		/// </summary>
		private static string RecycleBinPath()
		{
			// This probes "Recycle Bin\\Bin0", "Bin1", and so on, in the current directory, and
			// returns the first name that does not exist, as a full path, whose backslashes Mono
			// maps to directories.
			string retStr = "";
			int ctr;
			DirectoryInfo dirInfo;
			bool found;
            
			// If all 1000 names exist, the loop ends with "Bin999\\", which is already in use.
			for (ctr = 0; ctr < 1000; ctr++)
			{
				found = false;
				retStr = Path.Combine(Directory.GetCurrentDirectory(), "Recycle Bin\\Bin" + ctr.ToString() + "\\");

				dirInfo = new DirectoryInfo(retStr);
				if (dirInfo.Exists) found = true;

				if (!found)
				{
					break;
				}
			}

			return retStr;
		}

		/// <summary>
		/// The layout is type, base path, full bin path, parent virtual name, full virtual name,
		/// data type, date deleted and subfolder count, joined with "¬". The Get and Set accessors
		/// below index into this same order.
		/// </summary>
		private static string GetCompressedSettings(Folder originalFolder, string recycleBinBasePath)
		{
			string retStr = "";

			string type = "0";
			// The date uses the current culture's format and is stored as display text. It must
			// not contain "¬", or the field split breaks.
			string dateDeleted = DateTime.Now.ToString();
			string numSubFolders = originalFolder.subFolders.Count.ToString();

			retStr = type + RECYCLE_SEPERATOR;
			retStr += recycleBinBasePath + RECYCLE_SEPERATOR;
			// For example, a base of "Recycle Bin\\Bin0\\" with a physical path "C:\\q\\a" gives
			// "Recycle Bin\\Bin0\\\\q\\a".
			retStr += recycleBinBasePath + RecycleBinSubPath(originalFolder.PhysicalFolderPath) + RECYCLE_SEPERATOR;
			retStr += originalFolder.folderParent.FullVirtualFolderName + RECYCLE_SEPERATOR;
			retStr += originalFolder.FullVirtualFolderName + RECYCLE_SEPERATOR;
			retStr += CymeRelFolder.DataType(originalFolder) + RECYCLE_SEPERATOR;
			retStr += dateDeleted + RECYCLE_SEPERATOR;
			retStr += numSubFolders;

			return retStr;
		}

		/// <summary>
		/// Rejoins split fields with the separator between them. The array must have at least one
		/// element.
		/// </summary>
		private static string CompressSettings(string[] fields)
		{
			string retStr = "";

			// so we dont do a separator after last element
			for (int ctr = 0; ctr < fields.Length - 1; ctr++)
				retStr += fields[ctr] + RECYCLE_SEPERATOR;

			retStr += fields[fields.Length - 1];
			return retStr;
		}

		/// <summary>
		/// basePath is an assoaiated path to the recylce bin
		/// </summary>
		public static string GetRecycleBasePath(string compressedSettings)
		{
			// Only layout type "0" is understood. Any other type returns "", and the setters leave
			// the string unchanged.
			string[] fields = compressedSettings.Split(RECYCLE_SEPERATOR[0]);

			switch (fields[0])
			{
				case "0":
					return fields[1];
				default:
					break;
			}

			return "";
		}

		/// <summary>
		/// basePath is an assoaiated path to the recylce bin
		/// </summary>
		public static void SetRecycleBasePath(string val, ref string compressedSettings)
		{
			string[] fields = compressedSettings.Split(RECYCLE_SEPERATOR[0]);

			switch (fields[0])
			{
				case "0":
					fields[1] = val;
					break;
				default:
					return;
			}

			compressedSettings = CompressSettings(fields);
		}

		/// <summary>
		/// this is the full path that the folder will be (or already is in) located at 
		/// for instance, C:/ program files/ CymeRel/ Recycle Bin/ Bin0
		/// UNLIKE RecycleBasePath, which is location in which the origional folder will be placed
		/// into just prior to placing in its subfolders
		/// </summary>
		public static string GetRecycleBinFullPath(string compressedSettings)
		{
			string[] fields = compressedSettings.Split(RECYCLE_SEPERATOR[0]);

			switch (fields[0])
			{
				case "0":
					return fields[2];
				default:
					break;
			}

			return "";
		}

		/// <summary>
		/// basePath is an assoaiated path to the recylce bin
		/// UNLIKE RecycleBasePath, which is a full path to the recycle bin,
		/// this is a physical path RELATIVE to the recycle bin - for instance
		/// desktop/Profile/Public/Real data, the origional full physical path PUTS is in
		/// </summary>
		public static void SetRecycleBinFullPath(string val, ref string compressedSettings)
		{
			string[] fields = compressedSettings.Split(RECYCLE_SEPERATOR[0]);

			switch (fields[0])
			{
				case "0":
					fields[2] = val;
					break;
				default:
					return;
			}

			compressedSettings = CompressSettings(fields);
		}

		/// <summary>
		/// this is the full virtual file system name of the parent that can be assumed be matched in
		/// The recovery phase.  Note that the restored folder will phyaically actually overwrite the
		/// folder at the parent - this will provide an "OK" check dialog type to check
		/// to make sure the user is sure of this.  We restore this version of the book,
		/// symbol, group or timeframe instead of the existing one.
		/// but the user can also cancel - so it has to be checked.
		/// </summary>
		public static string GetOriginalParentVirtualFolderName(string compressedSettings)
		{
			string[] fields = compressedSettings.Split(RECYCLE_SEPERATOR[0]);

			switch (fields[0])
			{
				case "0":
					return fields[3];
				default:
					break;
			}

			return "";
		}

		/// <summary>
		/// this is the full virtual file system name of the parent that can be assumed be matched in
		/// The recovery phase.  Note that the restored folder will phyaically actually overwrite the
		/// folder at the parent - this will provide an "OK" check dialog type to check
		/// to make sure the user is sure of this.  We restore this version of the book,
		/// symbol, group or timeframe instead of the existing one.
		/// but the user can also cancel - so it has to be checked.
		/// </summary>
		public static void SetOriginalParentVirtualFolderName(string val, ref string compressedSettings)
		{
			string[] fields = compressedSettings.Split(RECYCLE_SEPERATOR[0]);

			switch (fields[0])
			{
				case "0":
					fields[3] = val;
					break;
				default:
					return;
			}

			compressedSettings = CompressSettings(fields);
		}

		/// <summary>
		/// Physically, the new folder where we should pu it back into must match exactly
		/// what was the old full virtual name for it when it was deleted.  
		/// So if we trying to restore C++ under PHP, but the user has since lost PHP, we can not 
		/// put the folder back, because OriginalFullVirtualFolderName does not match
		/// AND the OriginalParentVirtualFolderName both exactly and in the physical platform
		/// </summary>
		public static string GetOriginalFullVirtualFolderName(string compressedSettings)
		{
			string[] fields = compressedSettings.Split(RECYCLE_SEPERATOR[0]);

			switch (fields[0])
			{
				case "0":
					return fields[4];
				default:
					break;
			}

			return "";
		}

		/// <summary>
		/// Physically, the new folder where we should pu it back into must match exactly
		/// what was the old full virtual name for it when it was deleted.  
		/// So if we trying to restore C++ under PHP, but the user has since lost PHP, we can not 
		/// put the folder back, because OriginalFullVirtualFolderName does not match
		/// AND the OriginalParentVirtualFolderName both exactly and in the physical platform
		/// </summary>
		public static void SetOriginalFullVirtualFolderName(string val, ref string compressedSettings)
		{
			string[] fields = compressedSettings.Split(RECYCLE_SEPERATOR[0]);

			switch (fields[0])
			{
				case "0":
					fields[4] = val;
					break;
				default:
					return;
			}

			compressedSettings = CompressSettings(fields);
		}

		public static string GetDataType(string compressedSettings)
		{
			string[] fields = compressedSettings.Split(RECYCLE_SEPERATOR[0]);

			switch (fields[0])
			{
				case "0":
					return fields[5];
				default:
					break;
			}

			return "";
		}

		public static void SetDataType(string val, ref string compressedSettings)
		{
			string[] fields = compressedSettings.Split(RECYCLE_SEPERATOR[0]);

			switch (fields[0])
			{
				case "0":
					fields[5] = val;
					break;
				default:
					return;
			}

			compressedSettings = CompressSettings(fields);
		}

		public static string GetDateDeleted(string compressedSettings)
		{
			string[] fields = compressedSettings.Split(RECYCLE_SEPERATOR[0]);

			switch (fields[0])
			{
				case "0":
					return fields[6];
				default:
					break;
			}

			return "";
		}

		public static void SetDateDeleted(string val, ref string compressedSettings)
		{
			string[] fields = compressedSettings.Split(RECYCLE_SEPERATOR[0]);

			switch (fields[0])
			{
				case "0":
					fields[6] = val;
					break;
				default:
					return;
			}

			compressedSettings = CompressSettings(fields);
		}

		/// <summary>
		/// Returns -1 for an unknown layout type or a count that cannot be parsed, so callers must
		/// allow for -1.
		/// </summary>
		public static int GetNumSubFolders(string compressedSettings)
		{
			string[] fields = compressedSettings.Split(RECYCLE_SEPERATOR[0]);

			switch (fields[0])
			{
				case "0":
					try
					{
						return Convert.ToInt32(fields[7]);
					}
					catch
					{
						return -1;
					}
				default:
					break;
			}

			return -1;
		}

		public static void SetNumSubFolders(int val, ref string compressedSettings)
		{
			string[] fields = compressedSettings.Split(RECYCLE_SEPERATOR[0]);

			switch (fields[0])
			{
				case "0":
					fields[7] = val.ToString();
					break;
				default:
					return;
			}

			compressedSettings = CompressSettings(fields);
		}
	}
}

using System;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using DataIO;

namespace VirtualFileSystem
{
	/// <summary>
	/// Holds the clipboard state for cut, copy and paste of virtual folders. Only the first source
	/// folder is checked against the destination, so all selected folders are expected to share its
	/// parent type and data category.
	/// </summary>
	public class FolderEdit
	{
		/// <summary>
		/// Integer constant indicating none of the data was replaced while copying data.
		/// </summary>
		public const int NONE_REPLACED_DURING_COPY = 0;
		/// <summary>
		/// Integer constant indicating some of the data was replaced while copying data.
		/// </summary>
		public const int REPLACED_DURING_COPY = 1;
		/// <summary>
		/// Integer constant indicating there was a copy error.
		/// </summary>
		public const int COPY_ERROR = -1;

		/// <summary>
		/// Integer constant indicating the folder and associated subfolder editing mode as as clear.
		/// </summary>
		public const int CLEAR_MODE = 0;
		/// <summary>
		/// Integer constant indicating the folder and associated subfolder editing mode as cut.
		/// </summary>
		public const int CUT_MODE = 1;
		/// <summary>
		/// Integer constant indicating the folder and associated subfolder editing mode as copied.
		/// </summary>
		public const int COPY_MODE = 2;

		/// <summary>
		/// String indicating a "copy of" operation occurred.
		/// </summary>
		const string COPY_ = "Copy (";
		/// <summary>
		/// String indicating a "copy of" operation occurred.
		/// </summary>
		const string OF_ = ") of ";

		/// <summary>
		/// Array list comprising the source folders.
		/// </summary>
		ArrayList sourceFolders = null;
		/// <summary>
		/// Integer indicating the folder and associated sub-folders editing mode.
		/// </summary>
		int editMode = CLEAR_MODE;
		/// <summary>
		/// Dialog result identifying the result of a folder copy operation.
		/// </summary>
		DialogResult dialogResult = DialogResult.None;
		/// <summary>
		/// Arraylist containing the actual copied folders.
		/// </summary>
		ArrayList copiedFolders = new ArrayList();
		/// <summary>
		/// Number of folders a paste skipped or could not copy, and the source folders it copied
		/// whole, which alone a cut removes.
		/// </summary>
		int skippedFolders = 0;
		ArrayList movedFolders = new ArrayList();

		/// <summary>
		/// FolderEdit constructor.
		/// </summary>
		public FolderEdit()
		{
		}

		/// <summary>
		/// Property identifying a collection of soure folders in copy or cut mode.
		/// </summary>
		public ArrayList SourceFolders
		{
			get
			{
				return sourceFolders;
			}
		}
		/// <summary>
		/// Property containing the actual copied folders.
		/// </summary>
		public ArrayList CopiedFolders
		{
			get
			{
				return copiedFolders;
			}
		}

		/// <summary>
		/// Property identifying the editing mode.
		/// </summary>
		public int Mode
		{
			get
			{
				return editMode;
			}
		}

		/// <summary>
		/// Method to set virtual folders to copy mode.
		/// </summary>
		/// <param name="sourceFolders"></param>
		public void SourceInCopyMode(ArrayList sourceFolders)
		{
			this.sourceFolders = sourceFolders;
			editMode = COPY_MODE;
		}

		/// <summary>
		/// Method to set virtual folders to cut mode.
		/// </summary>
		/// <param name="sourceFolders"></param>
		public void SourceInCutMode(ArrayList sourceFolders)
		{
			this.sourceFolders = sourceFolders;
			editMode = CUT_MODE;
		}

		/// <summary>
		/// Method to clear the folders from cut or copy mode.
		/// </summary>
		public void SourceInClearMode()
		{
			sourceFolders = null;
			editMode = CLEAR_MODE;
		}

		/// <summary>
		/// Method to rename a file.
		/// </summary>
		/// <param name="fullOldFilename"> old filename.</param>
		/// <param name="fullNewFilename"> new filename.</param>
		/// <returns></returns>
		public static bool RenameFile(string fullOldFilename, string fullNewFilename)
		{
			FileInfo fi = new FileInfo(fullOldFilename);
			if (!fi.Exists) return false;
			fi.MoveTo(fullNewFilename);
			return true;
		}
		

		/// <summary>
		/// Static method to paste virtual folders to a new location.
		/// </summary>
		/// <param name="destinationFolder">Destination location of the source folders.</param>
		/// <returns></returns>
		public static int Paste(Folder destinationFolder)
		{
			int dialogResult = COPY_ERROR;

			// A cut that is pasted back into the parent it came from only clears the clipboard
			// state; copying it onto its own parent would then delete the copy together with the
			// source.
			if (Folder.folderEdit.ValidDestination(destinationFolder))
			{
				//dropping a cut folder on itself
				if ((destinationFolder.FullVirtualFolderName == ((Folder)Folder.folderEdit.SourceFolders[0]).folderParent.FullVirtualFolderName) && (Folder.folderEdit.Mode == FolderEdit.CUT_MODE))
				{
					Folder.folderEdit.SourceInClearMode();
					return COPY_ERROR;
				}

				// Every source folder is copied before anything is deleted, so a failed copy in
				// cut mode leaves the source intact.
				dialogResult = Folder.folderEdit.Copy(destinationFolder);
				if (dialogResult == FolderEdit.COPY_ERROR)
				{
					MessageBox.Show("Unable to do virtual copy.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return COPY_ERROR;
				}

				//the folder and all references must be updated
				if (Folder.folderEdit.Mode == FolderEdit.CUT_MODE)
					FolderEdit.Delete(Folder.folderEdit.movedFolders, false, false);

				Folder.folderEdit.SourceInClearMode();
			}
			else
			{
				MessageBox.Show("You cannot paste the selected items here.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return COPY_ERROR;
			}

			return dialogResult;
		}

		/// <summary>
		/// Method to determine if a source folder can be pasted in the destination folder or cannot.
		/// </summary>
		/// <param name="destFolder"></param>
		/// <returns></returns>
		public bool ValidDestination(Folder destFolder)		
		{
			if (editMode == CLEAR_MODE) return false;
			if ((sourceFolders == null) || (destFolder == null)) return false;
			
			//data categories may not be mixed
			if (((Folder)sourceFolders[0]).folderParent.FolderType != destFolder.FolderType) return false;
			if (CymeRelFolder.DataType((Folder)sourceFolders[0]) != CymeRelFolder.DataType(destFolder)) return false;

			//cannot paste on “self”
			if (((Folder)sourceFolders[0]).folderParent.FolderType == destFolder.FolderType)
				if (((Folder)sourceFolders[0]).FolderType == Folder.TYPE_SYMBOL)
					if (((Folder)sourceFolders[0]).VirtualFolderPath == destFolder.FullVirtualFolderName) return false;

			return true;
		}

		/// <summary>
		/// Method to determine if source folder name already exist.
		/// </summary>
		/// <param name="physicalFolderName"></param>
		/// <param name="folder"></param>
		/// <returns></returns>
		public Folder PhysicalFolderNameAlreadyExist(string physicalFolderName, Folder folder)
		{
			// Names are compared without regard to case, because the physical names map to Windows
			// file names.
			physicalFolderName = physicalFolderName.ToUpper();
			for(int i = 0; i < folder.subFolders.Count; i++)
				if (((Folder)folder.subFolders[i]).PhysicalFolderName.ToUpper() == physicalFolderName) return (Folder)folder.subFolders[i];


			return null;
		}

		/// <summary>
		/// Method to determine if source folder name already exist.
		/// </summary>
		/// <param name="virtualFolderName"></param>
		/// <param name="folder"></param>
		/// <returns></returns>
		public Folder VirtualFolderNameAlreadyExist(string virtualFolderName, Folder folder)
		{
			virtualFolderName = virtualFolderName.ToUpper();
			for(int i = 0; i < folder.subFolders.Count; i++)
				if (((Folder)folder.subFolders[i]).VirtualFolderName.ToUpper() == virtualFolderName) return (Folder)folder.subFolders[i];


			return null;
		}

		/// <summary>
		/// Method to copy virtual folders to a new location.
		/// </summary>
		/// <param name="destFolder">Destination location of the source folders.</param>
		/// <returns></returns>
		public int Copy(Folder destFolder)
		{
			// The results of the separate folder copies are combined with a bitwise OR, so
			// REPLACED_DURING_COPY (1) wins over NONE_REPLACED_DURING_COPY (0). COPY_ERROR is only
			// returned before any copy starts.
			int retVal = 0;

			if ((sourceFolders == null) || (destFolder == null)) return COPY_ERROR;

			//see if folder copy is valid
			if (!ValidDestination(destFolder)) return COPY_ERROR;


			// Both fields are reset for each paste, so the user's choice from the duplicate dialog
			// carries across the source folders of a single paste but not across pastes.
			copiedFolders = new ArrayList();
			movedFolders = new ArrayList();
			dialogResult = DialogResult.None;
			for (int i = 0; i < sourceFolders.Count; i++)
			{
				int skipped = skippedFolders;
				retVal = retVal | CopyIterative((Folder)sourceFolders[i], destFolder);
				if (skippedFolders == skipped) movedFolders.Add(sourceFolders[i]);
			}

			return retVal;
		}

		/// <summary>
		/// Method to copy virtual folders to a new location.
		/// </summary>
		/// <param name="sourceFolder">Source folder.</param>
		/// <param name="destFolder">Destination location of the source folders.</param>
		/// <returns></returns>
		public static int Copy(Folder sourceFolder, Folder destFolder)
		{
			if ((sourceFolder == null) || (destFolder == null)) return COPY_ERROR;

			// A new instance is used so this helper does not touch the shared clipboard state or
			// its dialog choice.
			return new FolderEdit().CopyIterative(sourceFolder, destFolder);
		}

		/// <summary>
		/// Method to recursively copy virtual folders.
		/// </summary>
		/// <param name="sourceFolder">Source folder.</param>
		/// <param name="destFolder">Destination location of the source folders.</param>
		/// <returns></returns>
		private int CopyIterative(Folder sourceFolder, Folder destFolder)
		{
			// Walks the source tree in depth-first order, adding each folder to the destination
			// and copying the data and archive files of symbol folders. Subfolders return nothing
			// to the caller, so only the top folder's result is reported.
			Folder existingDestFolder = null;

			int retVal = 0;

			int destIndex;
			string parentFolderPath = "";
			string physicalFolderName = "";
			string lookupFolderName = sourceFolder.VirtualFolderName;
			string virtualFolderName = sourceFolder.VirtualFolderName;

			//handle duplicate model folder name
			switch (destFolder.FolderType)
			{
				// For a portfolio destination, the physical path is the destination's full
				// physical name with its last character (a trailing backslash) removed.
				case Folder.TYPE_PORTFOLIO:
					// remove trailing back slash
					parentFolderPath = destFolder.FullPhysicalFolderName.Remove(destFolder.FullPhysicalFolderName.Length-1,1);
					// physical folder gets a change
					physicalFolderName = sourceFolder.PhysicalFolderName;
					break;

				// Under a portfolio holder, the copy gets a free "Copy (n) of" name, both physical
				// and virtual, so it never clashes with its source.
				case Folder.TYPE_PORTFOLIO_HOLDER:
					parentFolderPath = NameForCopiedFolder(sourceFolder, false);
					virtualFolderName = NameForCopiedFolder(sourceFolder, true);
					break;

				default:
					break;
			}

			//apply dialog results throughout recursion until user chooses different button
			if ((dialogResult == DialogResult.None) || (dialogResult == DialogResult.OK))
				if (sourceFolder.FolderType == Folder.TYPE_SYMBOL)
				{
					// Symbol folders are matched by physical name because two symbol folders with
					// the same physical name share the same data file.
					lookupFolderName = sourceFolder.PhysicalFolderName;
					existingDestFolder = PhysicalFolderNameAlreadyExist(lookupFolderName, destFolder);
				}
				else
				{
					lookupFolderName = virtualFolderName;
					existingDestFolder = VirtualFolderNameAlreadyExist(lookupFolderName, destFolder);
				}

			// The dialog only appears when nothing has been decided yet; an earlier OK replaces
			// every later duplicate without asking.
			if ((dialogResult == DialogResult.None) && (existingDestFolder != null))
				dialogResult = HandleDuplicatePhysicalFolderName(sourceFolder.PhysicalFolderName, sourceFolder.FullPhysicalFolderName, destFolder.FullPhysicalFolderName);

			switch (dialogResult)
			{
				case DialogResult.No:
					dialogResult = DialogResult.None;  // reset dialog result to default
					skippedFolders++;
					return FolderEdit.NONE_REPLACED_DURING_COPY; // not the end of the world, just skip over
						
				case DialogResult.Yes:
					dialogResult = DialogResult.None;  // reset dialog result to default
					destFolder.RemoveSubFolder(existingDestFolder); 
					retVal = FolderEdit.REPLACED_DURING_COPY; // not the end of the world, just replace and continue
					break;
						
				case DialogResult.OK:
					if (existingDestFolder != null)
						destFolder.RemoveSubFolder(existingDestFolder); 
					retVal = FolderEdit.REPLACED_DURING_COPY; // not the end of the world, just replace and continue
					break;
						
				// Cancel is not reset, so every remaining folder in this paste is skipped as well.
				case DialogResult.Cancel:
					skippedFolders++;
					return FolderEdit.NONE_REPLACED_DURING_COPY; // just go home
			}
			
			// we don't want to copy the folder name (virtual name as well) if on its self
			if (sourceFolder.FullVirtualFolderName != destFolder.FullVirtualFolderName)
				destFolder.AddSubFolder(virtualFolderName, physicalFolderName, parentFolderPath,  sourceFolder.FolderLabel, sourceFolder.FolderType, sourceFolder.FolderFormat, 
					sourceFolder.FolderSchedule, sourceFolder.FolderUpdateOptions, sourceFolder.FolderAlert, 
					sourceFolder.FolderRecycle, sourceFolder.FolderSynchronize, sourceFolder.FolderInfo, sourceFolder.FolderSort);

			// record where in subfolder we are while in recursion (i.e., index of 2nd subfolder should be zero)
			destIndex = destFolder.subFolders.Count - 1;

			if (sourceFolder.FolderType == Folder.TYPE_SYMBOL)
			{
				// ensure the destination directory exist
				DirectoryInfo fsdest = new DirectoryInfo(destFolder.PhysicalFolderPath);
				if (!fsdest.Exists) fsdest.Create();

				// ensure the destination\archive directory exist
				string archiveDestPath = destFolder.PhysicalFolderPath + "\\archive\\";
				fsdest = new DirectoryInfo(archiveDestPath);
				if (!fsdest.Exists) fsdest.Create();

				try
				{
                    // The data file keeps its file name and goes to the destination. The archive
                    // copy is taken from the "archive" subdirectory beside the source file, under
                    // the .txt name that every archive keeps. Existing files are overwritten.
                    string[] sourcePath = sourceFolder.FullPhysicalFolderName.Split(@"\"[0]);
                    File.Copy(sourceFolder.FullPhysicalFolderName, destFolder.FullPhysicalFolderName + "\\" + sourcePath[sourcePath.Length-1], true);

					string sourceArchive = CymeRelFolder.GetArchiveFilename(sourceFolder.FullPhysicalFolderName);
					string destArchive = archiveDestPath + FileTextIO.GetFilename(sourceArchive);
					File.Copy(sourceArchive, destArchive, true);
					// The folder is recorded as copied only when both file copies succeed. A
					// missing source file has nothing to copy; any other failure leaves the
					// source in place after a cut.
					copiedFolders.Add((Folder)destFolder.subFolders[destIndex]);
				}
				catch (FileNotFoundException)
				{}
				catch (DirectoryNotFoundException)
				{}
				catch
				{
					skippedFolders++;
				}
			}           

			// copy all subfolders
			for (int i = 0; i < sourceFolder.subFolders.Count; i++)
				CopyIterative((Folder)sourceFolder.subFolders[i], (Folder)destFolder.subFolders[destIndex]);

			return retVal;
		}

		/// <summary>
		/// Method to handle a duplicate physical folder name.
		/// </summary>
		/// <param name="physicalFolderName"></param>
		/// <param name="sourceFullPhysicalFolderName"></param>
		/// <param name="destFullPhysicalFolderName"></param>
		/// <returns></returns>
		public DialogResult HandleDuplicatePhysicalFolderName(string physicalFolderName, string sourceFullPhysicalFolderName, string destFullPhysicalFolderName)
		{
			DuplicateFolderNames dialog = new DuplicateFolderNames(physicalFolderName, sourceFullPhysicalFolderName, destFullPhysicalFolderName);
			DialogResult result = dialog.ShowDialog();
			dialog.Dispose();
			return result;
		}

		/// <summary>
		/// Method to set default import name for model being copied.
		/// Format is - "Copy (n) of 'foldername'".
		/// </summary>
		/// <param name="sourceFolder"></param>
		/// <param name="virtualNotPhysical"></param>
		/// <returns></returns>
		private string NameForCopiedFolder(Folder sourceFolder, bool virtualNotPhysical)
		{
			// Tries "Copy (1) of", then "Copy (2) of", and so on up to 999, and takes the first
			// name that is not in use. If every one is taken, the name with 999 is returned
			// anyway.
			string name = "";

			for (int counter = 1; counter < 1000; counter++)
			{
				bool found = false;
				if (virtualNotPhysical)
					name = NameForCopiedFolderHelper(sourceFolder.VirtualFolderName, counter);
				else
					name = NameForCopiedFolderHelper(sourceFolder.PhysicalFolderPath, counter);

				if (!virtualNotPhysical)
				{
					// Physical names are checked against directories on disk; virtual names are
					// checked against the source's sibling folders, compared with case.
					DirectoryInfo fs = new DirectoryInfo(name);
					if (fs.Exists) found = true;
				}
				else
				{
					for (int i = 0; i < sourceFolder.folderParent.subFolders.Count; i++)
						if (name == ((Folder)sourceFolder.folderParent.subFolders[i]).VirtualFolderName) 
						{
							found = true;
							break;
						}
				}

				if (!found)
				{
					break;
				}
			}

			return(name);
		}

		/// <summary>
		/// Method to create default name for virtual model being copied. 
		/// </summary>
		/// <param name="path"></param>
		/// <param name="num"></param>
		/// <returns></returns>
		private string NameForCopiedFolderHelper(string path, int num)
		{
			string name = "";

			// Inserts the prefix after the last backslash or slash, whichever comes later. For
			// example, "C:\data\IBM" with 2 gives "C:\data\Copy (2) of IBM". With no separator,
			// both index values are 0 and the prefix goes at the front.
			int sep1 = path.LastIndexOf(@"\") + 1;
			int sep2 = path.LastIndexOf("/") + 1;
			if (sep2 > sep1) sep1 = sep2;
			name = COPY_ +  num.ToString() + OF_;
			if (sep1 >= 0)
				name = path.Insert(sep1, name);
			return(name);
		}

		/// <summary>
		/// Static method to do a virtual delete on all selected folders.
		/// </summary>
		/// <returns></returns>
		public static Folder Delete(Folder folder, bool showWarning, bool sendToRecycleBin)
		{
			Folder folderAtSamePosition = null;
			// The shallow copy is taken before the folder is moved to the bin, so the navigation
			// history can still be matched by the folder's old virtual name.
			Folder copy = folder.ShallowCopy();

			if (sendToRecycleBin)
			{
				Folder.navigate.Remove(copy);
				folderAtSamePosition = RecycleBin.PlaceInBin(folder);
			}
			else
			{
				// A permanent delete returns the parent folder, which becomes the new active
				// folder. It returns null if the user declines the warning.
				folderAtSamePosition = DeleteHelper(folder, ref showWarning);
			}
			return folderAtSamePosition;
		}

		/// <summary>
		/// Static method to do a virtual delete on all selected folders.
		/// </summary>
		/// <returns></returns>
		public static Folder Delete(ArrayList folders, bool showWarning, bool sendToRecycleBin)
		{
			Folder folderAtSamePosition = null;

			if (folders != null)
			{
				for (int i = 0; i < folders.Count; i++)
				{
					// Only the result of the last folder is returned.
					folderAtSamePosition = FolderEdit.Delete((Folder)folders[i], showWarning, sendToRecycleBin);		
				}
			}
			return folderAtSamePosition;		
		}

		/// <summary>
		/// Utility method for deleting a collection of folders.
		/// </summary>
		/// <param name="folder"></param>
		private static Folder DeleteHelper(Folder folder, ref bool showWarning)
		{
			DialogResult dr;
			Folder ret = null;

			if (folder != null)
			{
				// if folder is not a leaf; is a portfolio, etc warn user
				if (folder.subFolders.Count > 0)
				{
					if (showWarning)
					{
						// Only the first non-empty folder asks for confirmation. The flag is
						// passed by reference, so one Yes covers the whole subtree. A No stops
						// only the current branch.
						dr = MessageBox.Show("Are you sure you want to delete the portfolio and its contents?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
						if (dr == DialogResult.No) return ret;
						showWarning = false;
					}
				}

				// make sure everything under here is deleted
				while (folder.subFolders.Count > 0)
					DeleteHelper((Folder)folder.subFolders[0], ref showWarning);

				//remember folder above. This will be the new active folder
				ret = folder.folderParent;

				// delete files
				DeleteDiskFiles(folder.FullPhysicalFolderName);
				
				//remove folder in cache
				ret.RemoveSubFolder(folder);
			}
			return ret;
		}

		/// <summary>
		/// Static method to delete disk data files
		/// </summary>
		/// <param name="activeFilename"></param>
		private static void DeleteDiskFiles(string activeFilename)
		{
			// Deletes the data file, then its archive file, then tries both paths as directories.
			// DirectoryInfo.Delete without recursion only removes empty directories. Every error
			// is ignored.
			try
			{
				FileInfo fi = new FileInfo(activeFilename);
				if (fi.Exists) fi.Delete();

				// remove archive sibling
				fi = new FileInfo(CymeRelFolder.GetArchiveFilename(activeFilename));
				if (fi.Exists) fi.Delete();

				// remove archive folder
				DirectoryInfo di = new DirectoryInfo(CymeRelFolder.GetArchiveFilename(activeFilename));	
				if (di.Exists) di.Delete();			

				// remove other archive folder
				di = new DirectoryInfo(activeFilename);
				if (di.Exists) di.Delete();			
			}
			catch
			{}
		}

		/// <summary>
		/// Method to do a real delete on disk based data model files.
		/// </summary>
		public static void DeleteDiskFiles(Folder folder, bool sharedSymbols)
		{
			bool dontDelete = false;
			Folder hashFolder = null;
			int count = 0;

			switch (CymeRelFolder.DataType(folder))
			{
				case CymeRelFolder.DAILY_DATA:
					hashFolder = Folder.GetHash(CymeRelFolder.DAILY_FULL_VIRTUAL_FOLDER_NAME);
					break;

				case CymeRelFolder.INTRADAY_DATA:
					hashFolder = Folder.GetHash(CymeRelFolder.INTRADAY_FULL_VIRTUAL_FOLDER_NAME);
					break;

				default:
					break;
			}

			if (hashFolder != null && folder.FullPhysicalFolderName != "")
			{
				if (sharedSymbols)
				{
					// When symbols are shared, the files are kept if another folder in the same
					// data category points to the same physical file.
					count = Folder.DuplicateFullPhysicalFolderName(hashFolder, folder);
					if (count>0) dontDelete = true;									//folder, is sharing files with another folder
				}

				if (!dontDelete)
				{
					
					for (int i = 0; i < folder.subFolders.Count; i++)
						DeleteDiskFiles(((Folder)folder.subFolders[i]).FullPhysicalFolderName);

					DeleteDiskFiles(folder.FullPhysicalFolderName);
				}
			}
		}
	}
}

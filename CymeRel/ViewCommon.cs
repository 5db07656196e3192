using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using Tools;
using VirtualFileSystem;
using StockData;
using System.Collections;

namespace CymeRel
{
	/// <summary>
	/// Class contains methods initiated by the different CymeRel views (main panels).
	/// </summary>
	public class ViewCommon
	{
		// Delegate
		public delegate void SaveConfigHandler();
		// Events
		[Category("Action")]
		public static event SaveConfigHandler SaveConfig;

        // System configuration
        private SystemConfig systemConfig;

		private ArrayList folders;
        private bool useUpdateManager;

		/// <summary>
		/// ViewCommon constructor
		/// </summary>
		public ViewCommon()
		{}

		/// <summary>
		/// View Edit format dialogs and save selected format to disk.
		/// </summary>
		/// <param name="folder">
		/// The folder we want to edit format settings for.
		/// </param>
		/// <returns>
		/// Dialog result.
		/// </returns>
		public static DialogResult EditFormatDlg(Folder folder)
		{
			EditFormat editFormat = null;

			// An empty FolderFormat means the folder has no saved settings, so the dialog opens
			// with defaults for the folder. Otherwise it opens with the stored format and the
			// folder's data type.
			if (folder.FolderFormat == "")       			// No valid settings for this folder
				editFormat = new EditFormat(folder);
			else                                       // Valid settings, initial EditFormat with these settings
				editFormat = new EditFormat(folder.FolderFormat, CymeRelFolder.DataType(folder));

			DialogResult result = editFormat.ShowDialog();

			if (result == DialogResult.OK)
			{
				folder.FolderFormat = editFormat.FormatSettings;  // Copy new format settings to folder format property

				// The new format is pushed to every subfolder, so one edit here changes the whole
				// subtree.
				Update.Format(folder.subFolders, true);           // Update this format to all subfolders
			}

			editFormat.Dispose();
			return result;
		}

		/// <summary>
		/// View edit scheduler dialog
		/// </summary>
		public static void EditSchedulerDlg(Folder folder)
		{
			Scheduler schedule = new Scheduler(folder);

			// The && short-circuits, so ApplyNewScheduleSettings runs only after OK. When applying
			// fails, the error box is shown and the else branch is skipped, so the dialog is not
			// disposed on that path.
			if ( schedule.ShowDialog() == DialogResult.OK && !schedule.ApplyNewScheduleSettings() )
				MessageBox.Show("Unable to apply schedule settings", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			else schedule.Dispose();
		}

        /// <summary>
        /// Start an update of selected folders
        /// </summary>
        /// <param name="systemConfig">
        /// The system configuration used for this update.
        /// </param>
        /// <param name="folders">
        /// The folders we want to update.
        /// </param>
        /// <param name="useUpdateManager">
        /// True to run the update on a separate thread.
        /// </param>
        public Update UpdateNow(SystemConfig systemConfig, ArrayList folders, bool useUpdateManager)
        {
            // An empty or null folder list starts no update and returns null.
            if (folders == null || folders.Count == 0) return null;
            
            Update update = null;

            // These fields record the latest call; the worker thread does not read them, as it is
            // handed its own arguments below.
            this.systemConfig = systemConfig;
            this.folders = folders;
            this.useUpdateManager = useUpdateManager;

            // The threaded path returns null, so a null result means either that no folders were
            // given or that the update is running in the background. Callers cannot tell these two
            // cases apart from the return value.
            if (useUpdateManager)
            {
                // The thread is handed this call's own settings and folders.
                Thread thread = new Thread(() => UpdateNow(systemConfig, folders));
                thread.Priority = ThreadPriority.Normal;
                thread.Start();
                return null;
            }
            else
            {
                update = new Update(systemConfig);
                update.UpdateActive(folders, useUpdateManager, false);
                return update;
            }
        }

        /// <summary>
        /// Runs on the worker thread started by UpdateNow(systemConfig, folders, true), with that
        /// call's settings and folders, so a second threaded call cannot change them.
        /// </summary>
        private void UpdateNow(SystemConfig systemConfig, ArrayList folders)
        {
            Update update = new Update(systemConfig);
            update.UpdateActive(folders, true, false);
        }

		/// <summary>
		/// View New stock dialog. Check availability of symbol and add it.
		/// </summary>
		/// <param name="folder">
		/// The quote folder to add new symbol to.
		/// </param>
		/// <returns>
		/// Full virtual folder name of added symbols.
		/// </returns>
        public static string[] NewSymbolDlg(Folder folder)
		{
			// All three data types open the same dialog. Any other data type, including the root
			// and the Recycle Bin, shows nothing and returns null.
			switch (CymeRelFolder.DataType(folder))
			{
				case CymeRelFolder.DAILY_DATA:

					NewSymbol newStock = new NewSymbol(ref folder);				// This is a daily history quote folder
					if (DialogResult.OK == newStock.ShowDialog())
					{
						// Sorting is refreshed and the configuration saved only after OK, so that
						// a cancel leaves both untouched. On the OK path the dialog is returned
						// from without being disposed.
						FolderSorting.Invalidate(folder, true);									// Tell FolderSorting to refresh
						if (SaveConfig != null) SaveConfig();							// Tell main form to save config. to disk
						return newStock.FullVirtualFolderNames;
					}
					newStock.Dispose();

					break;

				case CymeRelFolder.INTRADAY_DATA:

					NewSymbol newIntraday = new NewSymbol(ref folder);			// This is a intraday history quote folder
					if (DialogResult.OK == newIntraday.ShowDialog())
					{
						FolderSorting.Invalidate(folder, true);
						if (SaveConfig != null) SaveConfig();
						return newIntraday.FullVirtualFolderNames;
					}
					newIntraday.Dispose();

					break;

				case CymeRelFolder.LIVE_DATA:

					NewSymbol newLive = new NewSymbol(ref folder);				// This is a live data folder
					if (DialogResult.OK == newLive.ShowDialog())
					{
						FolderSorting.Invalidate(folder, true);
						if (SaveConfig != null) SaveConfig();
						return newLive.FullVirtualFolderNames;
					}
					newLive.Dispose();

					break;
			}
			return null;
		}

		/// <summary>
		/// View New portfolio dialog and create new portfolio.
		/// </summary>
		/// <param name="folder">
		/// Create portfolio in this virtual folder folder.
		/// </param>
		/// <returns>
		/// The new portfolio folder, or null if the dialog was cancelled.
		/// </returns>
		public static Folder NewPortfolioDlg(Folder folder)
		{
			NewPortfolio newPortfolio = new NewPortfolio(ref folder);

			if ( DialogResult.OK == newPortfolio.ShowDialog() )
			{
				return newPortfolio.NewPortfolioFolder;
			}
			else return null;
		} 

        /// <summary>
        /// Check this quote virtual folder is a permanent virtual folder, 
        /// e.g. "CymeRel", "CymeRel\Live Data", "CymeRel\Daily Data", "CymeRel\Intraday Data" or "CymeRel\Recycle Bin".
        /// </summary>
        /// <param name="folder">
        /// The Folder object to test
        /// </param>
        /// <returns>
        /// True, if this is a permanent quote folder.
        /// False, if this folder is not a permanent quote folder.
        /// </returns>
		public static bool PermanentFolder(Folder folder)
		{
            // The match is an exact, case-sensitive comparison of the full virtual name, so a
            // subfolder of a permanent folder is not itself permanent. MayDeleteFolder checks the
            // same five names and must be kept in step with this list.
            if (folder.FullVirtualFolderName == CymeRelFolder.ROOT_FULL_VIRTUAL_FOLDER_NAME ||
                folder.FullVirtualFolderName == CymeRelFolder.DAILY_FULL_VIRTUAL_FOLDER_NAME ||
                folder.FullVirtualFolderName == CymeRelFolder.INTRADAY_FULL_VIRTUAL_FOLDER_NAME ||
                folder.FullVirtualFolderName == CymeRelFolder.LIVE_FULL_VIRTUAL_FOLDER_NAME ||
                folder.FullVirtualFolderName == CymeRelFolder.RECYCLE_FULL_VIRTUAL_FOLDER_NAME) return true;

			else return false;
		}

        /// <summary>
        /// Check if this quote virtual folder may be deleted, i.e. not a permanent virtual folder 
        /// e.g. "CymeRel", "CymeRel\Live Data", "CymeRel\Daily Data", "CymeRel\Intraday Data" or "CymeRel\Recycle Bin".
        /// </summary>
        /// <param name="folder">
        /// The Folder object to test
        /// </param>
        /// <returns>
        /// True, if this folder may be deleted.
        /// False, if this folder may not be deleted.
        /// </returns>
		public static bool MayDeleteFolder(Folder folder)
		{
            // This is the inverse of PermanentFolder. Any name added there has to be added here
            // too.
            if (folder.FullVirtualFolderName == CymeRelFolder.ROOT_FULL_VIRTUAL_FOLDER_NAME ||
                folder.FullVirtualFolderName == CymeRelFolder.DAILY_FULL_VIRTUAL_FOLDER_NAME ||
                folder.FullVirtualFolderName == CymeRelFolder.INTRADAY_FULL_VIRTUAL_FOLDER_NAME ||
                folder.FullVirtualFolderName == CymeRelFolder.LIVE_FULL_VIRTUAL_FOLDER_NAME ||
                folder.FullVirtualFolderName == CymeRelFolder.RECYCLE_FULL_VIRTUAL_FOLDER_NAME) return false;
            else return true;
		}

		/// <summary>
		/// Checks if we have exceeded the maximum number of symbols we are allowed to add
		/// </summary>
		/// <returns>
		/// True if we are not allowed to add another symbol.
		/// </returns>
		public static bool ExceedMaxSymbols(ArrayList selectedFolders)
		{
			// Only the first selected folder is used, and only through its parent. An empty list
			// throws here, before the null-parent check runs.
			Folder folder = ((Folder)selectedFolders[0]).folderParent;					// Parent folder for dataType
			ArrayList folders = new ArrayList();
			ArrayList liveDataFolders = new ArrayList();
			ArrayList intradayDailyFolders = new ArrayList();

			// A folder without a parent is the root virtual folder, and it is never limited.
			if (folder == null)								// No parent folder, root virtual folder
				return false;

			if (Versioning.FullVersion)						// No limits for the full version.
				return false;

			Update.GetFolders(folder, ref folders, ref intradayDailyFolders, ref liveDataFolders);

			// The test is strictly greater-than, so a count that equals the limit is still
			// allowed. The counts come from NewSymbol, not from the lists that GetFolders fills
			// just above.
			if (NewSymbol.NumIntradayFolders() > 50)		// Maximum of 50 intraday stocks allowed.
				return true;

			if (NewSymbol.NumDailyFolders() > 100)		// Maximum of 100 daily history stocks allowed.
				return true;

			if (NewSymbol.NumLiveFolders() > 25)			// Maximum of 25 live stocks allowed.
				return true;

			return false;
		}
	}
}

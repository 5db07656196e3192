/*
 * Opens a chart window for a set of folders. DisplayChartDlg decides which folders to chart: if
 * the first folder is a portfolio, its subfolders are used instead; otherwise the list is used as
 * given. DisplayChart then reuses the open Charts window or creates a new one, adds one tab per
 * folder, and shows and focuses the window.
 */
using System.Collections;
using System.Windows.Forms;
using VirtualFileSystem;
using Indicators;
using DataIO;

namespace  Charting
{
	//=======================================================================
	// Chart class used to store data for charting.
	//=======================================================================
	public class ChartMain
		{
		public SystemConfig systemConfig;

		private Charts charts = null;

		public ArrayList chartFolders = null;

        public bool newFolders = false;

		//---------------------------------------------
		public ChartMain()
			{
			}

		//---------------------------------------------
		public void DisplayChartDlg(ArrayList folders, SystemConfig systemConfig)
			{
			this.systemConfig = systemConfig;

			// Only the first folder is checked, so when it is a portfolio, any later folders in
			// the list are not charted; an empty list throws here.
			if (((Folder) folders[0]).FolderType == Folder.TYPE_PORTFOLIO)
				{
				chartFolders = new ArrayList();

				for (int i = 0; i < ((Folder) folders[0]).subFolders.Count; ++i)
					{
					chartFolders.Add(((Folder) folders[0]).subFolders[i]);
					}
				}
			else
				chartFolders = folders;

			DisplayChart();
			}

		//---------------------------------------------
		private void AddNewFolders()
			{
			for (int i = 0; i < chartFolders.Count; ++i)
				{
				charts.AddChartToNewTab((Folder) chartFolders[i]);
				}

			// Focus is given here only if the window is already visible; DisplayChart shows and
			// focuses it afterwards in any case.
			if (charts.Visible)
				charts.Focus();
			}

		//---------------------------------------------
		private void DisplayChart()
			{
			// A new window is built when none exists or the previous one is no longer active.
			if (charts == null || !charts.active)
				{
				charts = new Charts(this);
				}

			AddNewFolders();

			charts.Show();
			charts.Focus();
			}
		}
	}

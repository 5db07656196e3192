/*
 * Replays a source archive as a growing live feed. On each timer tick it writes one more leading
 * line of the source file to the target file, then wraps back to an empty file. The constructor
 * sets the tick interval from period in seconds and takes the entry count from a LiveData load of
 * the source. Start and Stop only toggle the timer.
 */
using System;

namespace Tools {
	public class SimulateLiveData {
		private VirtualFileSystem.Folder sourceFolder;
		private VirtualFileSystem.Folder targetFolder;
		private int period;
		private int line = 0;
		private int maxEntries = 0;
		private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer ();

		public SimulateLiveData (VirtualFileSystem.Folder sourceFolder, VirtualFileSystem.Folder targetFolder, int period) {
			this.timer.Tick += new EventHandler (this.timer_Tick);
			// Timer intervals are in milliseconds, so a period of 5 gives 5000.
			this.timer.Interval = period * 1000;
			this.sourceFolder = sourceFolder;
			this.targetFolder = targetFolder;
			this.period = period;

			StockData.LiveData source = new StockData.LiveData ();
			source.LoadArchive (sourceFolder.FullPhysicalFolderName);
			this.maxEntries = source.NumEntries;
		}

		public void Start () => timer.Start ();

		public void Stop () => timer.Stop ();

		private void timer_Tick (object sender, EventArgs e) {
			// Stopping here and restarting after the save makes the next tick come a full period
			// after the write finishes.
			timer.Stop ();
			line++;
			// Wraps to 0 after all the entries were written, so the next save writes an empty file
			// and the feed starts over.
			line %= maxEntries + 1;
			string[] allData = DataIO.FileTextIO.Load (sourceFolder.FullPhysicalFolderName);
			// With maxEntries 3, line runs 1, 2, 3, 0, so the file grows one line per tick. If
			// Load returns null, the array stays filled with nulls.
			string[] linesToWrite = new string[line];
			if (allData != null) {
				for (int i = 0; i < line; i++)
					linesToWrite [i] = allData [i];
			}

			DataIO.FileTextIO.Save (targetFolder.FullPhysicalFolderName, ref linesToWrite);

			timer.Start ();
		}
	}
}

/*
 * Checks three things: the matrix window copy and mirror, how daily archives merge and export in a
 * folder format, and how the virtual folder tree saves and reloads. The tests share the static
 * folder lookup behind Folder.GetHash, so a tree from TestEnv.DefaultTree must exist before a
 * lookup, and a later Load or Create changes what the lookup returns. Archives are written with
 * SaveArchive on a data file name and read back through CymeRelFolder.GetArchiveFilename of that
 * same name.
 */
using System;
using System.IO;
using DataIO;
using Matrix;
using StockData;
using VirtualFileSystem;
using Xunit;

namespace CymeRel.Tests
{
	public class DataTests
	{
		[Fact]
		public void MatrixWindowCopyAndMirror()
		{
			// Four columns by two rows, filled row by row with 1 to 8, so the rows are 1 2 3 4 and
			// 5 6 7 8.
			MatrixInt source = new MatrixInt(4, 2);
			for (int i = 0; i < 8; i++) source.data[i] = i + 1;
			MatrixInt target = new MatrixInt(3, 2);
			// Read from the result, the source window covers columns 2 and 3 and the target window
			// covers columns 1 and 2. So 3 4 and 7 8 land in the target's columns 1 and 2, and
			// column 0 keeps its zero.
			source.SetROI(2, 2);
			target.SetROI(1, 2);
			target.Copy(ref source);
			Assert.Equal(new int[] { 0, 3, 4, 0, 7, 8 }, target.data);
			// With the window cleared, MirrorY reverses each row over the full width, and the
			// window's dx reads back as all 4 columns.
			source.ClearROI();
			source.MirrorY();
			Assert.Equal(new int[] { 4, 3, 2, 1, 8, 7, 6, 5 }, source.data);
			Assert.Equal(4, source.GetROI().dx);
		}

		/// <summary>
		/// Builds one row per date, with open, high, low and close all set to firstClose plus the
		/// row index and volume set to 1000 plus the index, so every value shows which call and
		/// which row it came from.
		/// </summary>
		private static DailyData Days(int[] dates, float firstClose)
		{
			DailyData data = new DailyData(dates.Length);
			for (int i = 0; i < dates.Length; i++)
			{
				data.date.data[i] = dates[i];
				data.open.data[i] = data.high.data[i] = data.low.data[i] = data.close.data[i] = firstClose + i;
				data.volume.data[i] = 1000 + i;
			}
			return data;
		}

		[Fact]
		public void ArchiveMergesInDateOrderAndFormatsInTheFolderFormat()
		{
			string dir = TestEnv.NewTempDir();
			string file = Path.Combine(dir, "IBM.csv");
			// The first download holds the 2nd and 4th with closes 10 and 11. The second holds the
			// 3rd, 4th and 5th with closes 20, 21 and 22, merged into the same archive.
			Days(new int[] { 20240102, 20240104 }, 10).SaveArchive(file, "IBM");
			Days(new int[] { 20240103, 20240104, 20240105 }, 20).SaveArchive(file, "IBM");

			DailyData merged = new DailyData();
			// LoadArchive takes the archive name derived from the data file, not the data file
			// itself.
			Assert.True(merged.LoadArchive(CymeRelFolder.GetArchiveFilename(file)));
			Assert.Equal(new int[] { 20240102, 20240103, 20240104, 20240105 }, merged.date.data);
			// On a date both hold, the newer download wins.
			Assert.Equal(21f, merged.close.data[2]);

			// Traced through the asserts below: a header row comes first, fields are comma
			// separated, and dates are ddmmyyyy joined by '-'. The columns are date, symbol, close
			// and volume, so the fifth line holds 2024-01-05 with close 22 and volume 1002.
			string format = "0¬ddmmyyyy¬-¬HHMM¬.csv¬,¬True¬date~symbol~close~volume¬open~high~low¬True¬1825";
			Assert.True(new DailyData().Format(file, format, "IBM"));
			string[] lines = File.ReadAllLines(file);
			Assert.Equal("Date,Symbol,Close,Volume", lines[0]);
			Assert.Equal("02-01-2024,IBM,10,1000", lines[1]);
			Assert.Equal("05-01-2024,IBM,22,1002", lines[4]);

			// Without "all data", only the rows of the day span are written.
			string recent = "0¬YYYYMMDD¬None¬HHMM¬.csv¬;¬False¬date~close¬¬False¬30";
			// Today's date as the yyyyMMdd integer the archive stores, so the written file can be
			// compared with one known row.
			int today = Convert.ToInt32(DateTime.Today.ToString("yyyyMMdd"));
			Days(new int[] { today }, 50).SaveArchive(file, "IBM");
			new DailyData().Format(file, recent, "IBM");
			// Here no header row is written, ';' separates the fields, and only date and close
			// appear.
			Assert.Equal(new string[] { today + ";50" }, File.ReadAllLines(file));
		}

		[Fact]
		public void SavedTreeLoadsBackTheSame()
		{
			string baseDir;
			// DefaultTree returns the root and sets baseDir, the directory the tree file is saved
			// under here.
			Folder root = TestEnv.DefaultTree(out baseDir);
			Folder symbol = Folder.GetHash("CymeRel\\Live Data\\indices\\^DJI");
			symbol.FolderUpdateOptions = "0¬True";
			string file = Path.Combine(baseDir, "system.cfg");
			// Saves the whole tree, including the update options just set on ^DJI, into one file
			// that FileTextIO.LoadEncrypt reads back line by line.
			root.Save(file);

			// A character that the line's key turns into a line break is saved as it is.
			string line = Array.Find(FileTextIO.LoadEncrypt(file), l => l.Contains("^DJI") && l.Contains("0¬True"));
			// '0¬Tru' plus one character has the same length as '0¬True', so the saved line keeps
			// the length the character is computed from.
			symbol.FolderUpdateOptions = "0¬Tru" + (char)('\n' ^ (line.Length * 7));
			root.Save(file);

			// A fresh root with the same names as the saved one; Load fills its subfolders from
			// the file.
			Folder loaded = new Folder(new FolderEdit(), "CymeRel", "", "CymeRel", "ROOT", "");
			Assert.True(loaded.Load(file));
			AssertSame(root, loaded);

			// Loading the tree again makes the lookups find the folders just loaded.
			Assert.True(root.Load(file));
			// VirtualFolderNameAlreadyExist returns the child of walked that has the given name.
			// Three steps therefore reach ^DJI through the reloaded tree, and the lookup must
			// return that same object.
			Folder walked = root;
			foreach (string name in new string[] { "Live Data", "indices", "^DJI" })
				walked = Folder.folderEdit.VirtualFolderNameAlreadyExist(name, walked);
			Assert.Same(walked, Folder.GetHash("CymeRel\\Live Data\\indices\\^DJI"));

			// A file cut off after a few lines fails to load, and the default tree replaces it.
			string[] lines = File.ReadAllLines(file);
			// Keeping only the first three lines leaves a file too short for Load to rebuild the
			// tree.
			File.WriteAllLines(file, new string[] { lines[0], lines[1], lines[2] });
			Assert.False(root.Load(file));
			// Create builds the default tree under root again and registers its folders, so the
			// lookup for Daily Data finds root's first subfolder.
			new BasicStocks(baseDir, root).Create();
			Assert.Same(root.subFolders[0], Folder.GetHash("CymeRel\\Daily Data"));
		}

		/// <summary>
		/// Compares two trees field by field and recurses into subfolders by position, so the
		/// children must match in order as well as in count.
		/// </summary>
		private static void AssertSame(Folder expected, Folder actual)
		{
			Assert.Equal(expected.FullVirtualFolderName, actual.FullVirtualFolderName);
			Assert.Equal(expected.FolderType, actual.FolderType);
			Assert.Equal(expected.FolderFormat, actual.FolderFormat);
			Assert.Equal(expected.FullPhysicalFolderName, actual.FullPhysicalFolderName);
			Assert.Equal(expected.FolderUpdateOptions, actual.FolderUpdateOptions);
			Assert.Equal(expected.FolderInfo, actual.FolderInfo);
			Assert.Equal(expected.subFolders.Count, actual.subFolders.Count);
			for (int i = 0; i < expected.subFolders.Count; i++)
				AssertSame((Folder)expected.subFolders[i], (Folder)actual.subFolders[i]);
		}
	}
}

/*
 * Static helpers for path text, file and directory checks, and files handled as arrays of lines,
 * including an encrypted form. Path helpers turn backslashes into forward slashes and treat an
 * empty string or a trailing separator as naming a directory. Load and Save move lines between a
 * file and a string array. SaveEncrypt encrypts each line with Cryption.CryptA and puts the
 * encrypted ENC2 label in front of the first line; LoadEncrypt strips that label and decrypts.
 * Reads and writes catch every exception and signal failure only by a null or empty result, or not
 * at all.
 */
using System;
using System.IO;

namespace DataIO
{
	/// <summary>
	/// Static class for handling file IO
	/// </summary>
	public class FileTextIO
	{
		public const bool DEBUG = false;
		public FileTextIO()
		{
		}
		/// <summary>
		/// Returns the directory part with forward slashes and its trailing slash, e.g.
		/// "C:\data\a.txt" gives "C:/data/". A name with no separator gives "". One that already
		/// ends in a separator comes back unchanged, backslashes included.
		/// </summary>
		public static string GetPath(string fullFilename)
		{
			if(fullFilename == "")
				return "";
			if(CheckEndSeperator(fullFilename))
				return fullFilename;
			fullFilename = fullFilename.Replace("\\","/");
			int posOfLastSep = fullFilename.LastIndexOf("/");
			if(posOfLastSep < 0)
				return "";
			return fullFilename.Substring(0, posOfLastSep+1);

		}
		/// <summary>
		/// Replaces only a case-sensitive match at the very end, e.g. ("quote.txt", ".txt", "csv")
		/// gives "quote.csv". The dot is added when newExtension lacks one, and an empty
		/// oldExtension appends the new extension.
		/// </summary>
		public static string ChangeFileExtension(string filename, string oldExtension, string newExtension)
		{
			int filenameLen = filename.Length;
			int oldLen = oldExtension.Length;
			if(newExtension == "")	// new extensions always at least one character
				return filename;
			if(filenameLen-oldLen < 0)
				return filename;	// no change - too short
			if(filename.Substring(filenameLen-oldLen, oldLen) != oldExtension)
				return filename;	// no extension of this type
			filename = filename.Substring(0, filenameLen-oldLen);
			if(newExtension[0] != '.')
				filename = filename + "." + newExtension;
			else
				filename += newExtension;
			return filename;
		}

		/// <summary>
		/// Includes the dot: "a/b.c/d.tar.gz" gives ".gz". Dots in directory names are ignored
		/// because only the name after the last separator is searched.
		/// </summary>
		public static string GetExtension(string filename)
		{
			string ext = "";
			filename = GetFilename(filename);
			if(filename == "")
				return "";
			int dotPos = filename.LastIndexOf(".");
			int len = filename.Length;
			if(dotPos < 0)
				return ""; 
			ext = filename.Substring(dotPos, len-dotPos);
			return ext;
		}


		/// <summary>
		/// Text after the last separator, or the whole string if there is none; "" when the string
		/// is empty or ends in a separator.
		/// </summary>
		public static string GetFilename(string fullFilename)
		{
			if(CheckEndSeperator(fullFilename))
				return "";
			fullFilename = fullFilename.Replace("\\","/");
			int posOfLastSep = fullFilename.LastIndexOf("/");
			if(posOfLastSep < 0)
				return fullFilename;
			return fullFilename.Substring(posOfLastSep+1);
		}
		/// <summary>
		/// Joins with one slash between the parts and one at the end, e.g. ("C:/data", "new") gives
		/// "C:/data/new/"; an empty path gets no slash.
		/// </summary>
		public static string ComposeSubDir(string path, string subPath)	// no creation
		{
			if(!CheckEndSeperator(path))
				path += "/";
			if(!CheckEndSeperator(subPath))
				subPath += "/";
			return (path + subPath);
		}
		public static bool CreateSubDir(string path, string subPath)
		{
			DirectoryInfo dirInfo = new DirectoryInfo(path);
			try
			{
				dirInfo.CreateSubdirectory(subPath);
			}
			catch
			{
				return false;
			}
			return true;
		}
		public static bool SubDirExist(string path)
		{
			DirectoryInfo dirInfo = new DirectoryInfo(path);
			try
			{
				return dirInfo.Exists;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// An error ends the loop silently, so files after the one that failed remain.
		/// </summary>
		public static void DeleteWithWildCard(string path, string filePattern)
		{
			try
			{
				DirectoryInfo dir = new DirectoryInfo(path);
				FileInfo[] files = dir.GetFiles(filePattern);
				foreach(FileInfo file in files)
					file.Delete();
			}
			catch
			{}	// no problem
		}
		public static bool FileExist(string filename)
		{
			FileInfo fileInfo = new FileInfo(filename);
			try
			{
				return fileInfo.Exists;
			}
			catch
			{
				return false;
			}
		}

		public static bool HideDir(string path, bool hide)
		{
			return true;
		}

		// PRIVATE 
		private static bool CheckEndSeperator(string str)
		{
			// An empty string counts as ending in a separator, which makes GetPath and GetFilename
			// return "" for it and ComposeSubDir add no slash.
			if(str == "")
				return true;
			if(str.Substring(str.Length-1, 1) == @"\" || str.Substring(str.Length-1, 1) == "/")
				return true;
			return false;
		}
		public static string LoadAsString(string filename)
		{
			string str = "";
			try
			{

				FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read);

				StreamReader reader = new StreamReader(fileStream);
				str = reader.ReadToEnd();
				reader.Close();
				fileStream.Close();

			}
			catch
			{}
			return str;

		}
		/// <summary>
		/// Both "\r\n" and "\n" split lines. A file ending in a line break, as Save writes it,
		/// yields a last empty element. Returns null on any failure.
		/// </summary>
		public static string[] Load(string filename)
		{
			string[] arr = null;
			try
			{

				FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read);

				StreamReader reader = new StreamReader(fileStream);
				string str = reader.ReadToEnd();
				reader.Close();
				fileStream.Close();
				str = str.Replace("\r\n", "\n");
				arr = str.Split('\n');
			}
			catch
			{}
			return arr;
		}
		/// <summary>
		/// A file without the label passes through unchanged, because Decrypt then stops at once. A
		/// missing file or an empty first line gives null.
		/// </summary>
		public static string[] LoadEncrypt(string filename)
		{
			string[] arr = null;
			bool done = false;
			arr = Load(filename);
			if(arr == null || arr[0] == "")
				return null;
			// Each pass removes one label, so decryption repeats until the first line no longer
			// starts with it.
			do
			{
				done = Decrypt(ref arr);
			}
			while(!done);
			return arr;
		}
		private static bool Decrypt(ref string[] buffer)
		{
			string label;
			bool done = true;
			if(buffer[0].Length < Cryption.ENC_LABEL_LEN)
				return true;
			// The label is four characters long, so CryptA uses the same length-based key as when
			// the label was encrypted alone, and it decodes back to ENC2.
			label = Cryption.CryptA(buffer[0].Substring(0, Cryption.ENC_LABEL_LEN));
			switch(label)
			{
				case Cryption.ENC2:
					buffer[0] = buffer[0].Remove(0, Cryption.ENC_LABEL_LEN);
					for(int i = 0; i < buffer.Length; i++)
						buffer[i] = Cryption.CryptA(buffer[i]);
					done = false;
					break;
				default:
					done = true;
					break;
			}
			return done;
		}
		/// <summary>
		/// Encrypts the caller's array in place, so afterwards it holds the saved text. data needs
		/// at least one line to carry the label.
		/// </summary>
		public static void SaveEncrypt(string filename, ref string[] data)
		{
			for(int i = 0; i < data.Length; i++)
				data[i] = Cryption.CryptA(data[i]);
			data[0] = Cryption.CryptA(Cryption.ENC2)+data[0];
			Save(filename, ref data);
		}
		/// <summary>
		/// Each trimmed line becomes one row, and an empty line gives a row holding one empty
		/// string. Returns null if the file can't be read or is empty.
		/// </summary>
		public static string[][] LoadMatrix(string filename, char columnSeperator)
		{
			string []buffer = Load(filename);
			if(buffer == null || buffer.Length == 0)
				return null;
			string [][]result = new string[buffer.Length][];
			for(int i = 0; i < buffer.Length; i++)
				result[i] = buffer[i].Trim().Split(columnSeperator);
			return result;
		}
		public static string[][] ToMatrix(string[] data, char columnSeperator)
		{
			if(data == null || data.Length == 0)
				return null;
			string [][]result = new string[data.Length][];
			for(int i = 0; i < data.Length; i++)
				result[i] = data[i].Trim().Split(columnSeperator);
			return result;
		}
		/// <summary>
		/// Writes each "\n"-separated part as a line, so fileMode decides whether the file is
		/// replaced, appended to or must be new.
		/// </summary>
		public static void Save(string filename, ref string data, FileMode fileMode)
		{
			string []strArr = null;
			strArr = data.Split('\n');

			try
			{
				FileStream file = new FileStream(filename, fileMode, FileAccess.Write);
				StreamWriter writer = new StreamWriter(file);
				for(int i = 0; i < strArr.Length; i++)
					writer.WriteLine(strArr[i]);
				writer.Close();
				file.Close();
			}
			catch
			{}
		}
		/// <summary>
		/// FileMode.Create replaces any existing file.
		/// </summary>
		public static void Save(string filename, ref string[] data)
		{
			try
			{
				FileStream file = new FileStream(filename, FileMode.Create, FileAccess.Write);
				StreamWriter writer = new StreamWriter(file);
				for(int i = 0; i < data.Length; i++)
					writer.WriteLine(data[i]);
				writer.Close();
				file.Close();
			}
			catch
			{}
		}
	}
}

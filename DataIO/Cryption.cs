using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Security.Cryptography;

namespace DataIO
{
	public class Cryption
	{
		public const int ENC_LABEL_LEN = 4;
		public const string ENC1 = "ENC1";
		public const string ENC2 = "ENC2";

		[DllImport("kernel32.dll")]
		private static extern long GetVolumeInformation(
			string PathName, 
			StringBuilder VolumeNameBuffer, 
			uint VolumeNameSize,
			ref uint VolumeSerialNumber, 
			ref uint MaximumComponentLength,
			ref uint FileSystemFlags, 
			StringBuilder FileSystemNameBuffer,
			uint FileSystemNameSize); 

		public Cryption()
		{
		}
		public static byte Checksum(string data)
		{
			byte result = (byte)0;
			if(data == null)
				return 0;
			for(int cnt = 0; cnt < data.Length; cnt++)
				result ^= (byte)data[cnt];
			return result;
		}
		public static string GetVolumeSerial(string strDriveLetter) 
		{
			uint serNum = 0; 
			uint maxCompLen = 0; 
			StringBuilder VolLabel = new StringBuilder(256); // Label
			uint VolFlags = 0; 
			StringBuilder FSName = new StringBuilder(256); // File System Name
			strDriveLetter += ":\\";
			long Ret = GetVolumeInformation(
				strDriveLetter,
				VolLabel, (uint)VolLabel.Capacity,
				ref serNum,
				ref maxCompLen, 
				ref VolFlags,
				FSName,
				(uint)FSName.Capacity);
			return Convert.ToString(serNum);
		}
		public static string CryptA(string data)
		{
			string result = "";
			char x = Convert.ToChar(data.Length*7);
			for(int cnt = 0; cnt < data.Length; cnt++)
			{
				// A character that the key would turn into a line break stays as it is, so a saved
				// line stays one line; the same rule reads it back.
				char c = Convert.ToChar(data[cnt] ^ x);
				result += (c == '\n' || c == '\r') ? data[cnt] : c;
			}
			return result;
		}
		public static string MD5(string uncryptedData)
		{
			// Convert the input string to a byte array and compute the hash.
			Encoder encoder = System.Text.Encoding.ASCII.GetEncoder();
			byte[] data = new byte[uncryptedData.Length];
			encoder.GetBytes(uncryptedData.ToCharArray(), 0, uncryptedData.Length, data, 0, true);
			MD5 md5 = new MD5CryptoServiceProvider();
			byte[] encryptedData = md5.ComputeHash(data);
			return BitConverter.ToString(encryptedData).Replace("-","").ToLower();
		}
	}
}

/*
 * Keeps a single play flag for a folder, stored in the folder's FolderUpdateOptions as a
 * version-tagged string. The constructor parses it, and SaveLiveSettings writes it back.
 */
using System;
using System.Windows.Forms;

using VirtualFileSystem;
using DataIO;
using StockData;

namespace CymeRel
{
	public class LiveSettings
	{
		public const string LIVE_SEPERATOR = "¬";

		private string compressedSettings = "";
		private Folder folder = null;
		private bool play = false;
		
		public LiveSettings(Folder folder)
		{
			this.folder = folder;

			compressedSettings = folder.FolderUpdateOptions;

			SetLiveSettings();
		}

		public bool Play {
			get { return play; }
			set { play = value; }
		}

		public void SaveLiveSettings()
		{
			string version = "0";
			string playText = this.play.ToString();

			// For example, play set to true is stored as "0¬True".
			compressedSettings = version + LIVE_SEPERATOR;
			compressedSettings += playText;

			folder.FolderUpdateOptions = compressedSettings;
		}

		private void SetLiveSettings()
		{
			// An empty string leaves play false.
			if (compressedSettings == "")
				return;

			string[] fields = compressedSettings.Split(LIVE_SEPERATOR.ToCharArray());
			// Any version other than "0" is ignored, so play stays false.
			switch (fields[0])
			{
				case "0":
					SetLiveSettingsVersion0(fields);
					break;
			}
		}

		private void SetLiveSettingsVersion0(string[] fields)
		{
			// Text other than true or false, in any case, throws. A missing second field also
			// throws.
			play = Convert.ToBoolean(fields[1]);
		}
	}
}

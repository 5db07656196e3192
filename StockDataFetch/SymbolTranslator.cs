using System;
using DataIO;

namespace StockDataFetch
{
	/// <summary>
	/// Symbol Translator allows the manager to translate symbols between the file system and the data
	/// source.  Typically the filesystem cannot handle certian symbols because they have restricted
	/// character sets (e.g. "/").  This class translates the symbol to something the filesystem can
	/// handle.
	/// </summary>
	public class SymbolTranslator
	{
		/// <summary>
		/// Each table entry uses this character between SYMBOL, SOURCE_ID and the replacement.
		/// </summary>
		private const char SEPERATOR = ':';

		private string				translatorFilename = "";
		private string []			translationTable = null;

		public SymbolTranslator(string translatorFilename)
		{
			this.translatorFilename = translatorFilename;
			Load();
		}

		private void Load()
		{
			// One string per table entry; a null table makes Translate return symbols unchanged.
			translationTable = FileTextIO.LoadEncrypt(translatorFilename);
		}
		
		/// Translate symbol to a source or file Id.
		/// Entries look like:{SYMBOL:SOURCE_ID:SymbolToReplaceWith}
		public string Translate(string symbol, string sourceID)
		{
			string translatedSymbol = symbol;
			if(translationTable == null) return symbol;

			for(int i=0;i<translationTable.Length;i++)
			{
				// Wrapping the symbol in separators prevents partial matches, e.g. ":BRK:" does
				// not match inside ":BRK.A:".
				int index 
					= translationTable[i].IndexOf(SEPERATOR + symbol + SEPERATOR);
				if(index >= 0)
				{
					int startIndex
						= translationTable[i].IndexOf(SEPERATOR + sourceID + SEPERATOR);
					if(startIndex >= 0)
					{
						// The replacement is the field that follows the source id.
						int startOfNewSymbol = translationTable[i].IndexOf(SEPERATOR, startIndex+1);
						int endOfNewSymbol
							= translationTable[i].IndexOf(SEPERATOR, startOfNewSymbol+1);
						translatedSymbol = translationTable[i].Substring(startOfNewSymbol+1, endOfNewSymbol - startOfNewSymbol - 1);
						// A blank replacement falls back to the original symbol.
						if(translatedSymbol.Trim() == "") return symbol;
						return translatedSymbol;
					}
				}

			}

			// With no matching entry the symbol is returned unchanged.
			return translatedSymbol;
		}

	}
}

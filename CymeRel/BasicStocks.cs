/*
 * Builds a default folder tree under the given root: three holder folders, each with one portfolio
 * of four index symbols, plus a recycle bin holder. Create drives the work. AddPortfolio makes the
 * portfolio's directory on disk under baseDir and registers it. AddSymbols then hangs symbol
 * entries under that portfolio, all pointing into its directory.
 */
using System;
using System.Windows.Forms;
using VirtualFileSystem;
using System.IO;
using StockData;

namespace CymeRel
{
    //==================================================================
    // Created individual stocks. Indices or what ever.
    //==================================================================
    public class BasicStocks
    {
        private const string BASIC_STOCKS_DIR = "data";                 // default subdir for stock data
        private const string PORTFOLIO_NAME = "indices";

        private string baseDir;
        private Folder root;
        /// <summary>
        /// Array order sets the order in which symbol entries are added to every portfolio.
        /// </summary>
        private string[] STOCKS = { "^IXIC", "^GSPC", "^DJI", "^SOXX" }; // indices

        public BasicStocks(string baseDir, Folder root)
        {
            this.baseDir = baseDir;
            this.root = root;
        }

        public void Create()
        {
            // Wipes any existing tree first, its lookup entries with it, so calling Create again
            // rebuilds the defaults instead of duplicating them.
            foreach (Folder folder in new System.Collections.ArrayList(root.subFolders)) root.RemoveSubFolder(folder);
            root.subFolders.Clear();

            Folder dailyData = root.AddSubFolder("Daily Data", "", "", "Daily Data", Folder.TYPE_PORTFOLIO_HOLDER, "", "", "", "", "", "", "", "");

            // Reassigned to the returned portfolio so the symbols land under the portfolio, not
            // directly under the holder.
            dailyData = AddPortfolio(dailyData, PORTFOLIO_NAME);
            AddSymbols(dailyData);

            Folder intraDayData = root.AddSubFolder("Intraday Data", "", "", "Intraday Data", Folder.TYPE_PORTFOLIO_HOLDER, "", "", "", "", "", "", "", "");

            intraDayData = AddPortfolio(intraDayData, PORTFOLIO_NAME);
            AddSymbols(intraDayData);

            Folder liveData = root.AddSubFolder("Live Data", "", "", "Live Data", Folder.TYPE_PORTFOLIO_HOLDER, "", "", "", "", "", "", "", "");

            liveData = AddPortfolio(liveData, PORTFOLIO_NAME);
            AddSymbols(liveData);

            Folder recycleBin = root.AddSubFolder("Recycle Bin", "", "", "Live Data", Folder.TYPE_PORTFOLIO_HOLDER, "", "", "", "", "", "", "", "");
        }

        public Folder AddPortfolio(Folder folder, string portfolioName)
        {
            // The data type comes from the holder folder, so each holder gets its own directory;
            // with baseDir "C:/app" and type T this is "C:/app/data/T/indices".
            string location = this.Location(CymeRelFolder.DataType(folder), portfolioName);

            string settings = "";

            DirectoryInfo di = new DirectoryInfo( location );
 
             // Format settings are read from the holder and stored on the new portfolio entry.
             EditFormat editFormat = new EditFormat(folder);
             settings = editFormat.FormatSettings;
 
             // Create dir if it doesn't exist
             if (!di.Exists)
                 di.Create();

            return folder.AddSubFolder(portfolioName, "", location, portfolioName, Folder.TYPE_PORTFOLIO, settings, "", "", "", "", "", "", "");
        }

        private void AddSymbols(Folder folder)
        {
            for (int i = 0; i < STOCKS.Length; i++)
            {
                // Only intraday symbols get an interval of "5"; the others get an empty string.
                // The same value feeds both the physical name and the folder entry.
                String interval = (CymeRelFolder.DataType(folder) == CymeRelFolder.INTRADAY_DATA) ? "5" : "";
                String physFolderName = NewSymbol.ComposePhysicalFolderName(CymeRelFolder.DataType(folder), STOCKS[i], FormatData.GetFileExtension(folder.FolderFormat), interval, "_");
                String displayName = STOCKS[i];

                // Every symbol shares the portfolio's physical path and is told apart only by its
                // composed physical folder name.
                folder.AddSubFolder(displayName, physFolderName, folder.PhysicalFolderPath, displayName, Folder.TYPE_SYMBOL, "", "", "", "", "", "", interval, "");
            }
        }

        private string Location(string portfolioType, string portfolioName)
        {
            return baseDir + "/data/" + portfolioType + "/" + portfolioName;
        }
    }
}

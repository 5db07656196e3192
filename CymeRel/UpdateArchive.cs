/*
 * Downloads market data for a list of symbol folders and stores it, as part of the partial Update
 * class. UpdateArchive takes the data type from the first folder and builds a matching download
 * manager. It then walks the folders until stop is set, recording each outcome in the UpdateInfos
 * slot picked by the shared index and in the log. ArchiveFilename picks the file a download merges
 * with, and SaveArchive writes through the type-specific data class.
 */
using System;
using System.Collections;
using System.IO;
using DataIO;
using StockData;
using StockDataFetch;
using VirtualFileSystem;

namespace CymeRel{
public partial class Update{

   /// <summary>
   /// Downloads each symbol of the list, all of one data type, with up to MaximumRetries
   /// attempts, and merges what arrives into its archive. Each symbol's progress goes into its
   /// own UpdateInfos slot, and the run is appended to the download log.
   /// </summary>
   private void UpdateArchive(ref ArrayList folders, ref int index){
      if (folders==null || folders.Count==0) return;
      // Every folder in the list is treated as having the first folder's data type.
      string dataType = VirtualFileSystem.CymeRelFolder.DataType((Folder)folders[0]);
      DownloadManager downloadManager = CreateDownloadManager(dataType);
      int maximumRetries;
      // A configured retry count below 1 becomes 1; an unreadable value falls back to the default.
      try { maximumRetries = Math.Max(1, Convert.ToInt32(systemConfig.MaximumRetries)); }
      catch { maximumRetries = Convert.ToInt32(SystemConfig.DEFAULT_MAXIMUM_RE_TRIES); }

      log = DateTime.Now.ToString() + " " + dataType + " update of " + folders.Count + " symbol(s)\n";
      // index is passed by reference and advances with i, so the caller's counter ends one past
      // the last slot used; a stop request ends the loop early.
      for (int i=0; i<folders.Count && !stop; i++, index++){
         Folder folder = (Folder)folders[i];
         string symbol = folder.VirtualFolderName;
         UpdateInfo updateInfo = updateStats.UpdateInfos[index];
         updateInfo.symbolName = symbol;
         updateInfo.portfolio = folder.folderParent.VirtualFolderName;
         updateInfo.status = UpdateInfo.STATUS_UPDATING;
         updateStats.Index = index;
         readyForManager = true;

         StockDataBase stockData = null;
         // The attempt count lives in the slot, and the loop stops once it reaches maximumRetries;
         // with a limit of 3, at most three downloads are tried.
         while (!stop && updateInfo.attempts < maximumRetries){
            updateInfo.attempts++;
            stockData = downloadManager.SmartDownload(symbol, ArchiveFilename(folder, dataType));
            // A download counts only when it returned entries, and for live data only when the
            // live manager also reports success. Otherwise the result is dropped and the slot is
            // marked for retry.
            if (stockData!=null && stockData.NumEntries>0 &&
                (dataType!=CymeRelFolder.LIVE_DATA || ((LiveDownloadManager)downloadManager).LastDownloadSucceeded)) break;
            stockData = null;
            updateInfo.status = UpdateInfo.STATUS_RETRY;
         }

         // A symbol is Updated only if both download and save succeed; SaveArchive turns a save
         // exception into false.
         if (stockData!=null && SaveArchive(stockData, folder, dataType)){
            updateInfo.status = UpdateInfo.STATUS_UPDATED;
            numUpdated++;
            if (dataType==CymeRelFolder.LIVE_DATA && refreshLiveItem && RefreshLiveItem!=null) RefreshLiveItem(folder);
         } else {
            updateInfo.status = UpdateInfo.STATUS_FAILED;
         }
         if (dataType==CymeRelFolder.LIVE_DATA) updateInfo.liveStatus = updateInfo.status;
         log += "  " + updateInfo.portfolio + "\\" + symbol + ": " + updateInfo.status +
                " (" + updateInfo.attempts + " attempt" + (updateInfo.attempts==1 ? "" : "s") + ")\n";
      }
      readyForManager = true;
      // The log text built during the loop is appended to the download log file once per call.
      SaveLog(systemConfig.DownloadLogFilename, FileMode.Append);
   }//UpdateArchive


   private DownloadManager CreateDownloadManager(string dataType){
      DownloadManagerConfig downloadManagerConfig = new DownloadManagerConfig();
      downloadManagerConfig.WebRequestTimeOut = webRequestTimeOut;
      downloadManagerConfig.DailyFill = systemConfig.DailyFill.ToLower()=="true";
      switch (dataType){
         case CymeRelFolder.INTRADAY_DATA:
            return new IntradayDownloadManager(ref downloadManagerConfig, systemConfig);
         case CymeRelFolder.LIVE_DATA:
            return new LiveDownloadManager(ref downloadManagerConfig, systemConfig);
         default:
            return new DailyDownloadManager(ref downloadManagerConfig, systemConfig);
      }
   }//CreateDownloadManager


   /// <summary>
   /// Live quotes are kept in the symbol's own file, the others in its archive.
   /// </summary>
   private static string ArchiveFilename(Folder folder, string dataType){
      if (dataType==CymeRelFolder.LIVE_DATA) return folder.FullPhysicalFolderName;
      return VirtualFileSystem.CymeRelFolder.GetArchiveFilename(folder.FullPhysicalFolderName);
   }//ArchiveFilename


   private static bool SaveArchive(StockDataBase stockData, Folder folder, string dataType){
      try {
         switch (dataType){
            case CymeRelFolder.INTRADAY_DATA:
               return ((IntradayData)stockData).SaveArchive(folder.FullPhysicalFolderName, folder.VirtualFolderName);
            case CymeRelFolder.LIVE_DATA:
               return ((LiveData)stockData).SaveArchive(folder.FullPhysicalFolderName, folder.VirtualFolderName, true);
            default:
               return ((DailyData)stockData).SaveArchive(folder.FullPhysicalFolderName, folder.VirtualFolderName);
         }
      }
      catch { return false; }
   }//SaveArchive
}//Update
}//CymeRel

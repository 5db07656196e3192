/*
 * Collects the symbol folders below a set of folders and groups them as daily, intraday or live by
 * the folder two levels up. It then updates the groups in that order. UpdateActive either shows an
 * UpdateManager from a background thread while the update runs on the caller's thread, or runs the
 * whole update on a background thread of its own. updateStats gets one slot per collected folder,
 * and done and the static updateCompleted become true once all three groups have been processed.
 * The static Format reformats symbol folders' data files separately, driving its loop through a
 * Work object.
 */
using System;
using System.Collections;
using System.Threading;
using System.ComponentModel;
using System.IO;
using DataIO;
using StockData;
using StockDataFetch;
using VirtualFileSystem;

namespace CymeRel{
public partial class Update{
   private const int DAILY_PRIMARY_SOURCE = 0;
   private SystemConfig   systemConfig;
   private UpdateManager updateManager;
   private ArrayList intraday;
   private ArrayList daily;
   private ArrayList live;
   /// <summary>
   /// Sum of the three group sizes, used to size updateStats.
   /// </summary>
   private int totalCount = 0;
   private string log = "";
   private bool stop = false;
   private bool readyForManager = false;
   public UpdateStats updateStats;
   Thread displayThread;
   Thread localUpdateThread;
   private int numUpdated = 0;
   private bool done = false;
   /// <summary>
   /// True only when the update runs on the local thread, false when the UpdateManager is used.
   /// </summary>
   private bool refreshLiveItem = false;
   private bool forceUpdateManagerClose = false;
   /// <summary>
   /// Milliseconds; replaced in the constructor from the configured seconds.
   /// </summary>
   private int webRequestTimeOut = 10*1000; //10 seconds

   public delegate void RefreshLiveItemHandler(Folder folder);
   [Category("Action")]
   public static event RefreshLiveItemHandler RefreshLiveItem;

   public delegate void PopulateListViewHandler(Folder folder, bool keepTopItem, bool forceNewHeader, bool navigationEntry);
   public static event PopulateListViewHandler PopulateListViewExternal;
   
   /// <summary>
   /// Static, so it reflects any instance; the shown code only ever sets it to true.
   /// </summary>
   private static bool updateCompleted = false;
   
   public Update(SystemConfig systemConfig){
      this.systemConfig = systemConfig;
      this.log = "";
      try{
        // Converts configured seconds to milliseconds, e.g. 30 gives 30,000; if the conversion
        // throws, the default setting is used instead.
        this.webRequestTimeOut = Convert.ToInt32(systemConfig.TimeOutSeconds)*1000;
      }
      catch{
        this.webRequestTimeOut = Convert.ToInt32(SystemConfig.DEFAULT_TIME_OUT)*1000;
      }
   }//Update
   
   
   public static bool UpdateCompleted{
      get {return updateCompleted;}
   }//UpdateCompleted
   
   public bool ReadyForManager{
     get {return readyForManager;}
   }//ReadyForManager
   
   public int NumLiveStocks{
     get {return live.Count;}
   }//NumLiveStocks
   
   public int NumStocks{
      get { return daily.Count+intraday.Count+live.Count;}
   }//NumStock
   
   public bool Stop{
     get {return stop;}
     set {stop = value;}
   }//Stop
   
   public bool Done{
     get{return done;}
   }//Done
   
   public int NumUpdated{
     get {return numUpdated;}
   }
   
   public void UpdateActive(ArrayList folders, bool useUpdateManager,bool forceUpdateManagerClose){
     //get a list of all folder with type of SYMBOL
     if (folders==null || folders.Count==0) return;
     this.intraday = new ArrayList();
     this.daily = new ArrayList();
     this.live = new ArrayList();
     // Each top-level folder is walked recursively, so symbol folders nested at any depth are
     // collected.
     for (int j=0; j<folders.Count; j++) GetFolders((Folder)folders[j], ref intraday, ref daily, ref live);
     totalCount = daily.Count + intraday.Count + live.Count;
     updateStats = new UpdateStats(totalCount);
     updateStats.Index = 0;
     if (useUpdateManager){
        this.refreshLiveItem = false;
        this.forceUpdateManagerClose = forceUpdateManagerClose;
        this.StartUpdateManager();
        // In this mode the update runs on the calling thread while displayThread shows the
        // manager.
        this.UpdateActive();
     } else {
        this.refreshLiveItem = true;
        this.StartLocalUpdate();
     }
   }//UpdateActive
   
   
   /// <summary>
   /// Runs the groups in a fixed order, daily, intraday, then live, passing one index by reference
   /// so positions continue across groups; live folders go only through UpdateArchive, without the
   /// formatting pass.
   /// </summary>
   private void UpdateActive(){
     int index = 0;
     done = false;
     //daily data first
     if (daily.Count>0) UpdateActive(ref daily, ref index);
     //intraday data second
     if (intraday.Count>0) UpdateActive(ref intraday, ref index);
     //then update live
     if (live.Count>0) UpdateArchive(ref live,ref index);      
     done = true;
     updateCompleted = true;
   }//UpdateActive
   
   public void UpdateActive(Folder folder, bool useUpdateManager, bool forceUpdateManagerClose){
      this.UpdateActive(folder.subFolders, useUpdateManager,forceUpdateManagerClose);
   }//Update
   
   
   /// <summary>
   /// Passes the whole group to UpdateArchive first, then reformats each folder with its parent's
   /// format; folders whose data type is neither daily nor intraday are left alone.
   /// </summary>
   private void UpdateActive(ref ArrayList folders, ref int threadIndex){
      string format;
      string type;
      if (folders==null || folders.Count==0) return;
      DailyData   dailyData = new DailyData();
      IntradayData intradayData = new IntradayData();
      this.UpdateArchive(ref folders, ref threadIndex);

      for (int i=0; i<folders.Count; i++){
         Folder folderParent = ((Folder)folders[i]).folderParent;
         format = FileFormat(ref folderParent);
         type = VirtualFileSystem.CymeRelFolder.DataType((Folder)folders[i]);
         switch (type){
            case CymeRelFolder.DAILY_DATA:
               dailyData.Format(((Folder)folders[i]).FullPhysicalFolderName,  format, ((Folder)folders[i]).VirtualFolderName);
            break;
         
            case CymeRelFolder.INTRADAY_DATA:
               intradayData.Format(((Folder)folders[i]).FullPhysicalFolderName,  format, ((Folder)folders[i]).VirtualFolderName);
            break;
         }
      }      
   }//UpdateActive

   
   /// <summary>
   /// A symbol folder is placed by the full virtual name of its grandparent, so it needs two parent
   /// levels; one matching none of the three names is not added. Recursion continues into every
   /// subfolder, symbol or not.
   /// </summary>
   public static void GetFolders(Folder folder, ref ArrayList intraday, ref ArrayList daily, ref ArrayList live){
       if (folder.FolderType==Folder.TYPE_SYMBOL) {
       if (folder.folderParent.folderParent.FullVirtualFolderName==CymeRelFolder.INTRADAY_FULL_VIRTUAL_FOLDER_NAME) intraday.Add(folder);
       if (folder.folderParent.folderParent.FullVirtualFolderName==CymeRelFolder.DAILY_FULL_VIRTUAL_FOLDER_NAME) daily.Add(folder);
       if (folder.folderParent.folderParent.FullVirtualFolderName==CymeRelFolder.LIVE_FULL_VIRTUAL_FOLDER_NAME) live.Add(folder);
     }
     for (int i=0; i<folder.subFolders.Count; i++) GetFolders((Folder)folder.subFolders[i], ref intraday, ref daily, ref live);
   }//GetFolders
   
   
   /// <summary>
   /// An empty FolderFormat falls back to the FormatSettings of an EditFormat built for the folder,
   /// which is disposed right after.
   /// </summary>
   private string FileFormat(ref Folder folder){
      string format = folder.FolderFormat;
      if (format=="") {
      EditFormat editFormat = new EditFormat(folder);
      format = editFormat.FormatSettings;
      editFormat.Dispose();
      }
      return format;
   }//FileFormat

   
   private void SaveLog(string filename, FileMode fileMode){
       // An empty file name skips saving; otherwise the accumulated log is written with the given
       // mode.
       if (filename=="") return;
       FileTextIO.Save(filename, ref log, fileMode);
   }//SaveLog
   
   
   private void StartUpdateManager(){
      this.updateManager = new UpdateManager(this, systemConfig, forceUpdateManagerClose);
      ThreadStart startUpdateManager = new ThreadStart(DisplayUpdateNow);
      this.displayThread = new Thread(startUpdateManager);
      this.displayThread.Priority = ThreadPriority.BelowNormal;
      this.displayThread.Start();
   }//StartUpdateManager
   
   
   private void StartLocalUpdate(){
      ThreadStart currentUpdate = new ThreadStart(UpdateActive);
      this.localUpdateThread = new Thread(currentUpdate);
      this.localUpdateThread.Priority = ThreadPriority.BelowNormal;
      localUpdateThread.Start();
   }//StartLocalUpdate   
   
   private void DisplayUpdateNow(){
       // Spins until readyForManager becomes true; ShowDialog then returns only when the manager
       // closes.
       do {} while (!readyForManager);
       this.updateManager.ShowDialog();
       Thread.Sleep(200);
       // After a 200 ms pause, subscribers are asked to repopulate with a null folder.
       if (PopulateListViewExternal!=null) PopulateListViewExternal(null,false,false,false);
   }//DisplayUpdate

   public static void Format(ArrayList folders, bool runThread){
     //Format the data files in each folder
     Folder folder;
     Work work = new Work("Formating...", folders==null ? 0 : folders.Count, 500);
     IntradayData intradayData = new IntradayData();
     DailyData dailyData = new DailyData();
     string dataType;
     string format;
     int i = 0;
     // The Work object is built before this check, with a count of 0 for a null list.
     if (folders==null || folders.Count==0) return;
     if (runThread) work.StartThread();
     work.Ready = true;
     work.ProgressValue = 0;
     // Work.ProgressValue doubles as the loop index, so each pass handles the folder at the
     // current progress and then advances it by one.
     while (work.ProgressValue<folders.Count){
        i = work.ProgressValue;
        folder = (Folder) folders[i];
        dataType = VirtualFileSystem.CymeRelFolder.DataType(folder);  
        // Non-symbol folders are skipped but still counted in progress.
        if (folder.FolderType!=Folder.TYPE_SYMBOL){
        } else {
           format = folder.folderParent.FolderFormat;
           string nativeExtension = FileTextIO.GetExtension(folder.PhysicalFolderName);
           string formatExtension = FormatData.GetFileExtension(format);
           // If the physical name's extension differs from the one the parent's format uses, the
           // name is switched to the format's extension before formatting.
           if (nativeExtension!=formatExtension) folder.PhysicalFolderName = FileTextIO.ChangeFileExtension(folder.PhysicalFolderName, nativeExtension, formatExtension);
           switch(dataType){
              case CymeRelFolder.DAILY_DATA:
                dailyData.Format(folder.FullPhysicalFolderName, format, folder.VirtualFolderName);
              break;
           
              case CymeRelFolder.INTRADAY_DATA:
                intradayData.Format(folder.FullPhysicalFolderName, format, folder.VirtualFolderName);
              break;
           }
        }
       work.ProgressValue+=1;
     }       
   }//Format
}//Update
}//CymeRel

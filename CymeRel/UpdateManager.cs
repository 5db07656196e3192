/*
 * Shows the progress of a running Update as a list of symbols with a progress bar. On load it
 * builds the column headers and starts a background thread that, every 100 ms, has the form's
 * thread run UpdateListViewItem. That method adds rows for new entries, rewrites rows whose status
 * changed and moves the bar to NumUpdated. Once the update is done it either closes the dialog or
 * reports the symbols that failed. Both buttons set update.Stop; closing the form aborts the
 * polling thread, and the "Close when done" choice is saved in the system configuration.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics.SymbolStore;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Microsoft.Win32; 



using Indicators;
using VirtualFileSystem;
using StockData;
using StockDataFetch;
using Charting;
using DataIO;
using Tools;

namespace CymeRel
{
  public class UpdateManager : System.Windows.Forms.Form
  {
    private System.Windows.Forms.Button buttonStartStop;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.ListView listView;
    /// <summary>
    /// Column captions, matched by position with width below; CreateHeader reads width[i] for each
    /// header entry, so width needs at least as many entries as header.
    /// </summary>
    private string[] header = {"Symbol", "Portfolio", "Download", "Live Download", "Attempts"};
    private int[] width = {100, 150, 130, 130, 70};
    private ThreadStart updateListView;
    private Thread listViewThread;
    private Update update = null;
    /// <summary>
    /// Keeps the failure message to a single showing, since UpdateListViewItem keeps running after
    /// the update is done.
    /// </summary>
    private bool errorMessageShown = false;
    private VirtualFileSystem.SystemConfig systemConfig;
    private System.Windows.Forms.ProgressBar progressBar;
    private System.Windows.Forms.CheckBox checkBoxClose;
    /// <summary>
    /// When true, the dialog closes as soon as the bar is full even if the box is unchecked, and no
    /// failure message is shown.
    /// </summary>
    private bool forceUpdateManagerClose;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Only stores its arguments; the list, the polling thread and the progress bar are set up in
    /// UpdateManager_Load.
    /// </summary>
    public UpdateManager(Update update, VirtualFileSystem.SystemConfig systemConfig, bool forceUpdateManagerClose)
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      this.update = update;
      this.systemConfig = systemConfig;
      this.forceUpdateManagerClose = forceUpdateManagerClose;
    } 

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(UpdateManager));
      this.buttonStartStop = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.listView = new System.Windows.Forms.ListView();
      this.progressBar = new System.Windows.Forms.ProgressBar();
      this.checkBoxClose = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // 
      // buttonStartStop
      // 
      this.buttonStartStop.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.buttonStartStop.Location = new System.Drawing.Point(552, 304);
      this.buttonStartStop.Name = "buttonStartStop";
      this.buttonStartStop.TabIndex = 0;
      this.buttonStartStop.Text = "OK";
      this.buttonStartStop.Click += new System.EventHandler(this.buttonStartStop_Click);
      // 
      // buttonCancel
      // 
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.buttonCancel.Location = new System.Drawing.Point(16, 304);
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.TabIndex = 1;
      this.buttonCancel.Text = "Cancel";
      this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
      // 
      // listView
      // 
      this.listView.Location = new System.Drawing.Point(16, 16);
      this.listView.Name = "listView";
      this.listView.Size = new System.Drawing.Size(608, 232);
      this.listView.TabIndex = 2;
      this.listView.View = System.Windows.Forms.View.Details;
      // 
      // progressBar
      // 
      this.progressBar.Location = new System.Drawing.Point(16, 264);
      this.progressBar.Name = "progressBar";
      this.progressBar.Size = new System.Drawing.Size(608, 8);
      this.progressBar.TabIndex = 3;
      // 
      // checkBoxClose
      // 
      this.checkBoxClose.Location = new System.Drawing.Point(16, 272);
      this.checkBoxClose.Name = "checkBoxClose";
      this.checkBoxClose.Size = new System.Drawing.Size(112, 24);
      this.checkBoxClose.TabIndex = 5;
      this.checkBoxClose.Text = "Close when done";
      this.checkBoxClose.CheckedChanged += new System.EventHandler(this.checkBoxClose_CheckedChanged);
      // 
      // UpdateManager
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.buttonCancel;
      this.ClientSize = new System.Drawing.Size(642, 344);
      this.Controls.Add(this.checkBoxClose);
      this.Controls.Add(this.progressBar);
      this.Controls.Add(this.listView);
      this.Controls.Add(this.buttonCancel);
      this.Controls.Add(this.buttonStartStop);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "UpdateManager";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Update Manager";
      this.Closing += new System.ComponentModel.CancelEventHandler(this.UpdateManager_Closing);
      this.Load += new System.EventHandler(this.UpdateManager_Load);
      this.ResumeLayout(false);

    }
    #endregion

    private void UpdateManager_Load(object sender, System.EventArgs e)
    {
      // Columns must exist before the thread starts, because UpdateListViewItem reads sub-items 1
      // to 4 of each row.
      InitPopulateListView(update.updateStats);
      updateListView = new ThreadStart(UpdateListView);
      listViewThread = new Thread(updateListView);
      listViewThread.Priority = ThreadPriority.Normal;
      // The thread's Invoke calls run on this form's thread, so none of them can interleave with
      // the rest of this handler.
      listViewThread.Start();
      progressBar.Step = 1;
      progressBar.Maximum = update.updateStats.NumItems;
      progressBar.Value = 0;

      // Retrieve UI values from the system configuration
      try
      {
        // The setting is a string. A null value gives false, and text other than "True" or "False"
        // throws, which is swallowed and leaves the box unchecked.
        checkBoxClose.Checked = Convert.ToBoolean(systemConfig.CloseManagerAfterDownload);
      }
      catch{}
    }

    private void buttonStartStop_Click(object sender, System.EventArgs e)
    {
      update.Stop = true;

      // The stop request is sent either way; the form closes only while the caption reads "OK".
      if(buttonStartStop.Text == "OK")
        this.Close();
    }
    private void buttonCancel_Click(object sender, System.EventArgs e)
    {
      update.Stop = true;
    }
    private void UpdateManager_Closing(object sender, CancelEventArgs e)
    {
      // Ends the polling loop so it does not keep calling Invoke on a form that is closing.
      listViewThread.Abort();
    }
    private void InitPopulateListView(UpdateStats updateStats)
    {
      // Clear removes both rows and columns, so the columns are rebuilt here. Rows are added later
      // by AddItem as the update advances.
      listView.Clear();
      listView.BeginUpdate();
      CreateHeader(header);
      listView.EndUpdate();
    }
    private void AddItem(int index)
    {
      bool itemExists = false;
      // Rescans every entry up to index rather than only the newest. Entries with an empty symbol
      // are never added, and an entry already listed is not added twice; each row's Tag holds
      // the index of the entry it shows.
      for(int k=0; k<=index; k++)
      {
        if(update.updateStats.UpdateInfos[k].symbolName == "")
          continue;
        itemExists = false;
        for(int i=0; i<listView.Items.Count; i++)
        {
          if((int)listView.Items[i].Tag == k)
            itemExists = true;
        }
        if(itemExists)
        {
          continue;
        }
        System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem();
        listView.BeginUpdate();
        item.Text = update.updateStats.UpdateInfos[k].symbolName;
        item.Tag = k;
        item.SubItems.Add(update.updateStats.UpdateInfos[k].portfolio);
        item.SubItems.Add(update.updateStats.UpdateInfos[k].status);
        item.SubItems.Add(update.updateStats.UpdateInfos[k].liveStatus);
        item.SubItems.Add(update.updateStats.UpdateInfos[k].attempts.ToString());
        listView.Items.Add(item);
        listView.EndUpdate();
      }
    }
    /// <summary>
    /// Replaces any existing columns with one column per caption, each sized from the width at the
    /// same position.
    /// </summary>
    private void CreateHeader(string[] header)
    {
      listView.BeginUpdate();
      listView.Columns.Clear();
      for(int i=0; i<header.Length; i++)
      {
        System.Windows.Forms.ColumnHeader item = new System.Windows.Forms.ColumnHeader();
        item.Text = header[i];
        item.Width = width[i];
        listView.Columns.Add(item);
      }
      listView.EndUpdate();
    }
    private void UpdateListView()
    {
      // Polls every tenth of a second on the dialog's own thread, which alone may touch its
      // controls. The thread ends once the update is no longer ready for the manager or is done.
      while(update.ReadyForManager && !update.Done)
      {
        Invoke(new MethodInvoker(UpdateListViewItem));
        Thread.Sleep(100);
      }
      // One more pass shows the finished state.
      Invoke(new MethodInvoker(UpdateListViewItem));
    }
    private void Chart_Idle(object o, System.EventArgs e)
    {
    }

    private void UpdateListViewItem()
    {
      try
      {
        // Index is the position the update has reached among the UpdateInfos entries. When it is
        // at or past NumItems, this pass returns before the progress and close checks.
        int index = update.updateStats.Index;
        if(index >= update.updateStats.NumItems)
          return;
        // Entries with an empty symbol never get a row, so the row count can stay below index. In
        // that case AddItem runs on each pass and rescans from 0. Example: index 3 with 2 rows
        // adds any unlisted non-empty entries among 0 to 3.
        if(index >= listView.Items.Count) // Add new item to ListView
        {
          AddItem(index);
        }
        bool needUpdate = false;
        // Each row is compared with the entry its Tag names. This pass only detects a change; rows
        // whose symbol is empty never count.
        for(int i=0; i<listView.Items.Count; i++) // Check if ListView update is necessary
        {
          UpdateInfo info = update.updateStats.UpdateInfos[(int)listView.Items[i].Tag];
          // Only status, live status and attempts are compared. Symbol and portfolio are rewritten
          // only when one of these three differs.
          if(listView.Items[i].SubItems[2].Text != info.status ||
             listView.Items[i].SubItems[3].Text != info.liveStatus.ToString() ||
             listView.Items[i].SubItems[4].Text != info.attempts.ToString())
               if(info.symbolName != "")
                  needUpdate = true;
        }
        if(needUpdate)
        {
          for(int i=0; i<listView.Items.Count; i++)
          {
            UpdateInfo info = update.updateStats.UpdateInfos[(int)listView.Items[i].Tag];
            if(listView.Items[i].SubItems[2].Text != info.status ||
               listView.Items[i].SubItems[3].Text != info.liveStatus.ToString() ||
               listView.Items[i].SubItems[4].Text != info.attempts.ToString())
                 if(info.symbolName != "")
                 {
                    listView.Items[i].Text = info.symbolName;
                    listView.Items[i].SubItems[1].Text = info.portfolio;
                    listView.Items[i].SubItems[2].Text = info.status;
                    listView.Items[i].SubItems[3].Text = info.liveStatus;
                    listView.Items[i].SubItems[4].Text = info.attempts.ToString();
                    listView.Items[i].EnsureVisible();
                 }
          }
          listView.EndUpdate();
        }
        // ProgressBar throws if the value is above Maximum. That exception lands in the catch
        // below and closes the dialog.
        progressBar.Value = update.NumUpdated;
        listView.EnsureVisible(listView.Items.Count - 1);
        // A full bar closes the dialog only if the box is checked or closing is forced; otherwise
        // the Done handling below still runs.
        if(progressBar.Value == progressBar.Maximum)
          if(checkBoxClose.Checked || forceUpdateManagerClose)
            {
              this.Close();
              return;
            }
      
        // Example: with NumStocks 10 and NumUpdated 8, the message starts "2 symbols were not
        // successfully updated". With exactly one failure it reads "1 symbol was".
        if(update.Done)
        {
          progressBar.Value = progressBar.Maximum;
          if(!forceUpdateManagerClose)
          {
            if(update.NumUpdated != update.NumStocks && !errorMessageShown)
            {
              int numStocksNotDownloaded = update.NumStocks - update.NumUpdated;
              string problem1 = "Cause: The data for the particular symbol(s) are temporary unvailable.\n";
              string problem2 = "Solution: Please retry again later.\n\n";
              string problem3 = "Cause: You are using an incorrect symbol.\n";
              string problem4 = "Solution: Goto \"Tools->Symbol Search\" and search for the correct symbol for the equity.\n\n";
              string problem5 = "Cause: It still does not update.\n";
              string problem6 = "Solution: Read the \"Find the Symbol (ticker) for an Equity/Stock\" in the \"How Do I?\" section.";


              MessageBox.Show(
                numStocksNotDownloaded + " symbol" + (numStocksNotDownloaded > 1 ? "s were" : " was") + 
                " not successfully updated. This may be because of one of the following reasons:\n\n" +
                problem1 +
                problem2 +
                problem3 +
                problem4 +
                problem5 +
                problem6, "Update Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
              errorMessageShown = true;
            }
          }
          else
            if(checkBoxClose.Checked)
              this.Close();
        }
      }
      catch 
      {
        // Any error while reading the stats or updating the controls ends the dialog instead of
        // leaving it half-updated.
        this.Close();
        return;
      }
    }

    private void checkBoxClose_CheckedChanged(object sender, System.EventArgs e)
    {
      // Stored as "True" or "False", the form Convert.ToBoolean reads back in UpdateManager_Load.
      systemConfig.CloseManagerAfterDownload = checkBoxClose.Checked.ToString();
    }
  }
}

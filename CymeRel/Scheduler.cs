/*
 * Shows a dialog that gives each portfolio folder under the root of a folder tree a schedule. Each
 * schedule is a version-tagged string of 13 fields joined by SCHEDULE_SEPERATOR: version, enabled
 * flag, week-day option, calendar-day option, the Monday to Sunday flags, a date text and a time
 * in minutes. The constructor collects shallow copies of the portfolios and lists them with their
 * next and previous update. Each settings handler then edits only the string of the row that is
 * both checked and selected, and redraws that row's next-update text. The public static Get/Set
 * helpers split and rejoin that string, so other code can read or rewrite one field, or test
 * expiry, without the form. Edits stay on the copies until ApplyNewScheduleSettings copies each
 * string back, by index, onto its source folder, while a two-second timer keeps a current-time
 * marker moving along the minute track bar.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VirtualFileSystem;
using Tools;

namespace CymeRel {
    public class Scheduler : Form {
        /// <summary>
        /// Single character that separates schedule fields. The static helpers split on its first
        /// character only, so it must stay one character long, and a date text containing it would
        /// shift every later field.
        /// </summary>
        public const string SCHEDULE_SEPERATOR = "¬";
        /// <summary>
        /// NOT_SCHEDULED fills the next-update column of unchecked rows. DATE_TIME_SPACER is the
        /// three-space gap placed between date, weekday and time in the list columns.
        /// </summary>
        const string NOT_SCHEDULED = "Not Scheduled", TIME_SEPERATOR = ":", DATE_TIME_SPACER = "   ";
        Button buttonOK;
        Button buttonCancel;

        readonly string[] DAYS_OF_THE_WEEK = new string[7] { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" };
        /// <summary>
        /// Parallel lists filled together by GetPortfolios. portfolios holds the shallow copies the
        /// dialog edits, and each copy is also the Tag of its list row. originalPortfolios holds
        /// the source folder at the same index, which ApplyNewScheduleSettings depends on.
        /// </summary>
        ArrayList portfolios, originalPortfolios;
        ColumnHeader columnHeaderPortfolio;
        ColumnHeader columnHeaderNextSchedule;
        ListView listViewPortfolioItems;
        /// <summary>
        /// Shallow copy of the folder given to the constructor. The portfolio search walks up from
        /// it to the root.
        /// </summary>
        Folder entryFolder;
        Button buttonUnscheduleAll;
        GroupBox groupBoxSchedule;
        DateTimePicker dateTimePicker;
        CheckBox checkBoxSunday;
        CheckBox checkBoxMonday;
        CheckBox checkBoxTuesday;
        CheckBox checkBoxWednesday;
        CheckBox checkBoxThursday;
        CheckBox checkBoxFriday;
        CheckBox checkBoxSaturday;
        RadioButton radioButtonCalendarDay;
        RadioButton radioButtonWeekDay;
        RadioButton radioButton1;
        Label labelScheduleTime;
        Label labelScheduleTimeLabel;
        TrackBar trackBarTime;
        Label labelMarker;
        Label labelCurrentTime;
        Button buttonScheduleAll;
        /// <summary>
        /// Created enabled with a 2000 ms interval in InitializeComponent, so it is running from
        /// construction on, for either constructor.
        /// </summary>
        Timer timer;
        bool currentEnabledState = true;
        ColumnHeader columnHeaderPreviousUpdate;
        Label labelCurrentTimeLabel;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The order is needed: PopulateListView must create the rows and fill every schedule
        /// string before InitNextScheduleUpdateColumn reads them. PlaceMarker also writes the
        /// current-time label that timer_Tick later compares against.
        /// </summary>
        public Scheduler(Folder entryFolder) {
            InitializeComponent();
            this.entryFolder = entryFolder.ShallowCopy();
            PopulateListView( this.entryFolder );
            PlaceMarker();
            InitNextScheduleUpdateColumn( -1 );
        } //Scheduler


        /// <summary>
        /// Builds only the controls, so the list stays empty and portfolios and originalPortfolios
        /// stay null.
        /// </summary>
        Scheduler() {
            InitializeComponent();
        } //explicit default constructor


        /// <summary>
        /// The designer container owns the timer, so disposing it here stops the ticks before the
        /// base form cleans up.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }


        /// <summary>
        /// Designer layout, with a few points that matter to the logic. trackBarTime runs from 0 to
        /// 1440 with a tick every 60, so its value is minutes since midnight. The week-day radio
        /// starts checked, the date picker starts disabled, and the track bar starts at 0;
        /// GetScheduleSettings captures that state for portfolios without a schedule. Both radios
        /// share one CheckedChanged handler, all seven day boxes share
        /// ScheduleSettingsCheckedChanged, and the list's MouseUp drives switching between rows.
        /// </summary>
        void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Scheduler));
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.listViewPortfolioItems = new System.Windows.Forms.ListView();
            this.columnHeaderPortfolio = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderNextSchedule = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderPreviousUpdate = new System.Windows.Forms.ColumnHeader();
            this.buttonScheduleAll = new System.Windows.Forms.Button();
            this.buttonUnscheduleAll = new System.Windows.Forms.Button();
            this.groupBoxSchedule = new System.Windows.Forms.GroupBox();
            this.labelCurrentTime = new System.Windows.Forms.Label();
            this.labelMarker = new System.Windows.Forms.Label();
            this.trackBarTime = new System.Windows.Forms.TrackBar();
            this.labelScheduleTime = new System.Windows.Forms.Label();
            this.checkBoxSaturday = new System.Windows.Forms.CheckBox();
            this.checkBoxFriday = new System.Windows.Forms.CheckBox();
            this.checkBoxThursday = new System.Windows.Forms.CheckBox();
            this.checkBoxWednesday = new System.Windows.Forms.CheckBox();
            this.checkBoxTuesday = new System.Windows.Forms.CheckBox();
            this.checkBoxMonday = new System.Windows.Forms.CheckBox();
            this.checkBoxSunday = new System.Windows.Forms.CheckBox();
            this.dateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.radioButtonWeekDay = new System.Windows.Forms.RadioButton();
            this.radioButtonCalendarDay = new System.Windows.Forms.RadioButton();
            this.labelScheduleTimeLabel = new System.Windows.Forms.Label();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.labelCurrentTimeLabel = new System.Windows.Forms.Label();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.groupBoxSchedule.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarTime)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonOK.Location = new System.Drawing.Point(579, 319);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonCancel.Location = new System.Drawing.Point(21, 319);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            // 
            // listViewPortfolioItems
            // 
            this.listViewPortfolioItems.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.listViewPortfolioItems.CheckBoxes = true;
            this.listViewPortfolioItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderPortfolio,
            this.columnHeaderNextSchedule,
            this.columnHeaderPreviousUpdate});
            this.listViewPortfolioItems.FullRowSelect = true;
            this.listViewPortfolioItems.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewPortfolioItems.HideSelection = false;
            this.listViewPortfolioItems.Location = new System.Drawing.Point(20, 16);
            this.listViewPortfolioItems.Name = "listViewPortfolioItems";
            this.listViewPortfolioItems.Size = new System.Drawing.Size(549, 160);
            this.listViewPortfolioItems.TabIndex = 5;
            this.listViewPortfolioItems.View = System.Windows.Forms.View.Details;
            this.listViewPortfolioItems.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listViewPortfolioItems_MouseUp);
            // 
            // columnHeaderPortfolio
            // 
            this.columnHeaderPortfolio.Text = "Portfolio";
            this.columnHeaderPortfolio.Width = 120;
            // 
            // columnHeaderNextSchedule
            // 
            this.columnHeaderNextSchedule.Text = "Next Scheduled Update";
            this.columnHeaderNextSchedule.Width = 270;
            // 
            // columnHeaderPreviousUpdate
            // 
            this.columnHeaderPreviousUpdate.Text = "Previous Update";
            this.columnHeaderPreviousUpdate.Width = 155;
            // 
            // buttonScheduleAll
            // 
            this.buttonScheduleAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonScheduleAll.Location = new System.Drawing.Point(579, 16);
            this.buttonScheduleAll.Name = "buttonScheduleAll";
            this.buttonScheduleAll.Size = new System.Drawing.Size(75, 62);
            this.buttonScheduleAll.TabIndex = 6;
            this.buttonScheduleAll.Text = "Schedule   All   Portfolios";
            this.buttonScheduleAll.Click += new System.EventHandler(this.buttonScheduleAll_Click);
            // 
            // buttonUnscheduleAll
            // 
            this.buttonUnscheduleAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonUnscheduleAll.Location = new System.Drawing.Point(579, 115);
            this.buttonUnscheduleAll.Name = "buttonUnscheduleAll";
            this.buttonUnscheduleAll.Size = new System.Drawing.Size(75, 62);
            this.buttonUnscheduleAll.TabIndex = 7;
            this.buttonUnscheduleAll.Text = "Unschedule   All    Portfolios";
            this.buttonUnscheduleAll.Click += new System.EventHandler(this.buttonUnscheduleAll_Click);
            // 
            // groupBoxSchedule
            // 
            this.groupBoxSchedule.Controls.Add(this.labelCurrentTime);
            this.groupBoxSchedule.Controls.Add(this.labelMarker);
            this.groupBoxSchedule.Controls.Add(this.trackBarTime);
            this.groupBoxSchedule.Controls.Add(this.labelScheduleTime);
            this.groupBoxSchedule.Controls.Add(this.checkBoxSaturday);
            this.groupBoxSchedule.Controls.Add(this.checkBoxFriday);
            this.groupBoxSchedule.Controls.Add(this.checkBoxThursday);
            this.groupBoxSchedule.Controls.Add(this.checkBoxWednesday);
            this.groupBoxSchedule.Controls.Add(this.checkBoxTuesday);
            this.groupBoxSchedule.Controls.Add(this.checkBoxMonday);
            this.groupBoxSchedule.Controls.Add(this.checkBoxSunday);
            this.groupBoxSchedule.Controls.Add(this.dateTimePicker);
            this.groupBoxSchedule.Controls.Add(this.radioButtonWeekDay);
            this.groupBoxSchedule.Controls.Add(this.radioButtonCalendarDay);
            this.groupBoxSchedule.Controls.Add(this.labelScheduleTimeLabel);
            this.groupBoxSchedule.Controls.Add(this.radioButton1);
            this.groupBoxSchedule.Controls.Add(this.labelCurrentTimeLabel);
            this.groupBoxSchedule.Location = new System.Drawing.Point(20, 185);
            this.groupBoxSchedule.Name = "groupBoxSchedule";
            this.groupBoxSchedule.Size = new System.Drawing.Size(634, 125);
            this.groupBoxSchedule.TabIndex = 8;
            this.groupBoxSchedule.TabStop = false;
            this.groupBoxSchedule.Text = "Schedule for ";
            // 
            // labelCurrentTime
            // 
            this.labelCurrentTime.ForeColor = System.Drawing.Color.Red;
            this.labelCurrentTime.Location = new System.Drawing.Point(112, 100);
            this.labelCurrentTime.Name = "labelCurrentTime";
            this.labelCurrentTime.Size = new System.Drawing.Size(36, 15);
            this.labelCurrentTime.TabIndex = 19;
            this.labelCurrentTime.Text = "00:00";
            // 
            // labelMarker
            // 
            this.labelMarker.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelMarker.ForeColor = System.Drawing.Color.Red;
            this.labelMarker.Location = new System.Drawing.Point(274, 100);
            this.labelMarker.Name = "labelMarker";
            this.labelMarker.Size = new System.Drawing.Size(8, 7);
            this.labelMarker.TabIndex = 18;
            this.labelMarker.Text = "^";
            this.labelMarker.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // trackBarTime
            // 
            this.trackBarTime.LargeChange = 1;
            this.trackBarTime.Location = new System.Drawing.Point(152, 69);
            this.trackBarTime.Maximum = 1440;
            this.trackBarTime.Name = "trackBarTime";
            this.trackBarTime.Size = new System.Drawing.Size(473, 45);
            this.trackBarTime.TabIndex = 17;
            this.trackBarTime.TickFrequency = 60;
            this.trackBarTime.ValueChanged += new System.EventHandler(this.trackBarTime_ValueChanged);
            // 
            // labelScheduleTime
            // 
            this.labelScheduleTime.Location = new System.Drawing.Point(112, 74);
            this.labelScheduleTime.Name = "labelScheduleTime";
            this.labelScheduleTime.Size = new System.Drawing.Size(38, 13);
            this.labelScheduleTime.TabIndex = 16;
            this.labelScheduleTime.Text = "00:00";
            // 
            // checkBoxSaturday
            // 
            this.checkBoxSaturday.Location = new System.Drawing.Point(563, 21);
            this.checkBoxSaturday.Name = "checkBoxSaturday";
            this.checkBoxSaturday.Size = new System.Drawing.Size(69, 17);
            this.checkBoxSaturday.TabIndex = 14;
            this.checkBoxSaturday.Text = "Saturday";
            this.checkBoxSaturday.CheckedChanged += new System.EventHandler(this.ScheduleSettingsCheckedChanged);
            // 
            // checkBoxFriday
            // 
            this.checkBoxFriday.Location = new System.Drawing.Point(501, 21);
            this.checkBoxFriday.Name = "checkBoxFriday";
            this.checkBoxFriday.Size = new System.Drawing.Size(55, 17);
            this.checkBoxFriday.TabIndex = 13;
            this.checkBoxFriday.Text = "Friday";
            this.checkBoxFriday.CheckedChanged += new System.EventHandler(this.ScheduleSettingsCheckedChanged);
            // 
            // checkBoxThursday
            // 
            this.checkBoxThursday.Location = new System.Drawing.Point(421, 21);
            this.checkBoxThursday.Name = "checkBoxThursday";
            this.checkBoxThursday.Size = new System.Drawing.Size(70, 17);
            this.checkBoxThursday.TabIndex = 12;
            this.checkBoxThursday.Text = "Thursday";
            this.checkBoxThursday.CheckedChanged += new System.EventHandler(this.ScheduleSettingsCheckedChanged);
            // 
            // checkBoxWednesday
            // 
            this.checkBoxWednesday.Location = new System.Drawing.Point(328, 20);
            this.checkBoxWednesday.Name = "checkBoxWednesday";
            this.checkBoxWednesday.Size = new System.Drawing.Size(84, 17);
            this.checkBoxWednesday.TabIndex = 11;
            this.checkBoxWednesday.Text = "Wednesday";
            this.checkBoxWednesday.CheckedChanged += new System.EventHandler(this.ScheduleSettingsCheckedChanged);
            // 
            // checkBoxTuesday
            // 
            this.checkBoxTuesday.Location = new System.Drawing.Point(250, 20);
            this.checkBoxTuesday.Name = "checkBoxTuesday";
            this.checkBoxTuesday.Size = new System.Drawing.Size(67, 17);
            this.checkBoxTuesday.TabIndex = 10;
            this.checkBoxTuesday.Text = "Tuesday";
            this.checkBoxTuesday.CheckedChanged += new System.EventHandler(this.ScheduleSettingsCheckedChanged);
            // 
            // checkBoxMonday
            // 
            this.checkBoxMonday.Location = new System.Drawing.Point(179, 20);
            this.checkBoxMonday.Name = "checkBoxMonday";
            this.checkBoxMonday.Size = new System.Drawing.Size(63, 17);
            this.checkBoxMonday.TabIndex = 9;
            this.checkBoxMonday.Text = "Monday";
            this.checkBoxMonday.CheckedChanged += new System.EventHandler(this.ScheduleSettingsCheckedChanged);
            // 
            // checkBoxSunday
            // 
            this.checkBoxSunday.Location = new System.Drawing.Point(114, 20);
            this.checkBoxSunday.Name = "checkBoxSunday";
            this.checkBoxSunday.Size = new System.Drawing.Size(63, 17);
            this.checkBoxSunday.TabIndex = 8;
            this.checkBoxSunday.Text = "Sunday";
            this.checkBoxSunday.CheckedChanged += new System.EventHandler(this.ScheduleSettingsCheckedChanged);
            // 
            // dateTimePicker
            // 
            this.dateTimePicker.Enabled = false;
            this.dateTimePicker.Location = new System.Drawing.Point(115, 44);
            this.dateTimePicker.Name = "dateTimePicker";
            this.dateTimePicker.Size = new System.Drawing.Size(120, 20);
            this.dateTimePicker.TabIndex = 7;
            this.dateTimePicker.TextChanged += new System.EventHandler(this.dateTimePicker_TextChanged);
            // 
            // radioButtonWeekDay
            // 
            this.radioButtonWeekDay.Checked = true;
            this.radioButtonWeekDay.Location = new System.Drawing.Point(17, 17);
            this.radioButtonWeekDay.Name = "radioButtonWeekDay";
            this.radioButtonWeekDay.Size = new System.Drawing.Size(104, 21);
            this.radioButtonWeekDay.TabIndex = 6;
            this.radioButtonWeekDay.TabStop = true;
            this.radioButtonWeekDay.Text = "Day of week";
            this.radioButtonWeekDay.CheckedChanged += new System.EventHandler(this.radioButtonWeekDay_CheckedChanged);
            // 
            // radioButtonCalendarDay
            // 
            this.radioButtonCalendarDay.Location = new System.Drawing.Point(18, 40);
            this.radioButtonCalendarDay.Name = "radioButtonCalendarDay";
            this.radioButtonCalendarDay.Size = new System.Drawing.Size(91, 24);
            this.radioButtonCalendarDay.TabIndex = 5;
            this.radioButtonCalendarDay.Text = "Calendar day";
            this.radioButtonCalendarDay.CheckedChanged += new System.EventHandler(this.radioButtonWeekDay_CheckedChanged);
            // 
            // labelScheduleTimeLabel
            // 
            this.labelScheduleTimeLabel.Location = new System.Drawing.Point(17, 73);
            this.labelScheduleTimeLabel.Name = "labelScheduleTimeLabel";
            this.labelScheduleTimeLabel.Size = new System.Drawing.Size(81, 16);
            this.labelScheduleTimeLabel.TabIndex = 4;
            this.labelScheduleTimeLabel.Text = "Schedule Time";
            // 
            // radioButton1
            // 
            this.radioButton1.Location = new System.Drawing.Point(22, 17);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(104, 21);
            this.radioButton1.TabIndex = 6;
            this.radioButton1.Text = "Day of week";
            // 
            // labelCurrentTimeLabel
            // 
            this.labelCurrentTimeLabel.Location = new System.Drawing.Point(17, 99);
            this.labelCurrentTimeLabel.Name = "labelCurrentTimeLabel";
            this.labelCurrentTimeLabel.Size = new System.Drawing.Size(70, 14);
            this.labelCurrentTimeLabel.TabIndex = 9;
            this.labelCurrentTimeLabel.Text = "Current Time";
            // 
            // timer
            // 
            this.timer.Enabled = true;
            this.timer.Interval = 2000;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // Scheduler
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(668, 352);
            this.Controls.Add(this.groupBoxSchedule);
            this.Controls.Add(this.buttonUnscheduleAll);
            this.Controls.Add(this.buttonScheduleAll);
            this.Controls.Add(this.listViewPortfolioItems);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Scheduler";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Scheduler";
            this.groupBoxSchedule.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trackBarTime)).EndInit();
            this.ResumeLayout(false);

        }


        //************ public access ************


        //if return false, schedule settings not applied
        public bool ApplyNewScheduleSettings() {
            //should have same number of folders in each collection
            if(originalPortfolios.Count != portfolios.Count)
                return false;

            // Index i pairs each edited copy with the folder it was copied from, because
            // GetPortfolios appended both lists in the same step. Only the schedule string is
            // carried back. When the counts differ, the method returns false before any original
            // is touched.
            for(int i=0; i < originalPortfolios.Count; i++)
                ((Folder)originalPortfolios[i]).FolderSchedule = ((Folder)portfolios[i]).FolderSchedule;
            return true;
        } //ApplyNewScheduleSettings


        /// <summary>
        /// Follows folderParent up to the root, then returns shallow copies of every portfolio
        /// below it, with the source folders handed back through originalPortfolios in the same
        /// order. On a null folder, originalPortfolios is still replaced by an empty list, and null
        /// is returned.
        /// </summary>
        public static ArrayList GetPortfolios(Folder anyFolder, ref ArrayList originalPortfolios) {
            ArrayList portfolios = new ArrayList();
            originalPortfolios = new ArrayList();
            if(anyFolder == null)
                return null;

            //find top of "visible" tree
            for(;anyFolder.folderParent != null; anyFolder = anyFolder.folderParent)
                ;

            GetPortfolios(anyFolder, ref portfolios, ref originalPortfolios);
            return portfolios;
        } //GetPortfolios


        /// <summary>
        /// Depth-first walk. A portfolio is collected and its subfolders are not searched; any
        /// other folder is searched through subFolders in order. For example, a root with children
        /// A (a portfolio) and B (a folder holding portfolio C) yields [A, C] in both lists.
        /// </summary>
        static void GetPortfolios(Folder folder, ref ArrayList portfolios, ref ArrayList originalPortfolios) {
            //we found a portfolio
            if(folder.FolderType == Folder.TYPE_PORTFOLIO) {
                Folder portfolio = folder.ShallowCopy();
                portfolios.Add(portfolio);
                originalPortfolios.Add(folder);
            }//found portfolio
            else {
                for(int i=0; i<folder.subFolders.Count; i++)
                    GetPortfolios((Folder)folder.subFolders[i], ref portfolios, ref originalPortfolios);
            }//recurse subFolders
        } //GetPortfolios


        /// <summary>
        /// Rebuilds both portfolio lists and appends one row per portfolio. Each row holds the
        /// name, an empty next-update cell for InitNextScheduleUpdateColumn to fill, and
        /// PreviousUpdate's text. Rows are added, not cleared, so calling this twice would list
        /// every portfolio twice.
        /// </summary>
        void PopulateListView(Folder entryFolder) {
            int selectedPortfolio = -1;
            ListViewItem row;
            ListViewItem.ListViewSubItem col;

            portfolios = GetPortfolios(entryFolder, ref originalPortfolios);
            listViewPortfolioItems.BeginUpdate();
            // The row's Tag is the copy itself, which is how every handler reaches the schedule
            // string it edits.
            for(int i=0; i<portfolios.Count; i++) {
                row = new ListViewItem();
                row.Text = ((Folder)portfolios[i]).VirtualFolderName;
                row.Tag = portfolios[i];
                if(entryFolder.FullVirtualFolderName == ((Folder)portfolios[i]).FullVirtualFolderName)
                    selectedPortfolio = i;

                //next schedule update columns
                col = new ListViewItem.ListViewSubItem();
                col.Text = "";
                row.SubItems.Add(col);

                // Previous-update text comes from file times on disk, read once here; the timer
                // never refreshes it.
                string lastUpdateOn = PreviousUpdate((Folder)portfolios[i]);
                col = new ListViewItem.ListViewSubItem();
                col.Text = lastUpdateOn;
                row.SubItems.Add(col);
                // The row is added before the empty-schedule check below, because
                // GetScheduleSettings reads Items[i].Checked. A portfolio without a schedule gets
                // one built from the current controls. On a fresh form that is: unchecked,
                // week-day option, no day ticked, the picker's date and time 0.
                listViewPortfolioItems.Items.Add(row);

                //ensure portfolio has a schedule
                if(((Folder)portfolios[i]).FolderSchedule == "")
                    ((Folder)portfolios[i]).FolderSchedule = GetScheduleSettings(i);
            }//for
            listViewPortfolioItems.EndUpdate();

            // Second pass: each schedule whose enabled flag is true is pushed into the shared
            // controls and ticks its row. The controls are shared, so with several enabled
            // portfolios the last one's days, date and time stay on show. No row is selected yet,
            // so the handlers fired by those control changes alter no schedule string.
            for(int i=0; i<portfolios.Count; i++) {
                string schedule = ((Folder)portfolios[i]).FolderSchedule;
                if(GetScheduleChecked(schedule))
                    SetScheduleSettings(((Folder)portfolios[i]).FolderSchedule, i);
            }//for

        } //PopulateListView


        /// <summary>
        /// Ticks every row and sets each enabled field to True, leaving days, date and time alone,
        /// then recomputes the whole next-update column. Setting Checked in code does not raise
        /// MouseUp, so the enabled field has to be written here.
        /// </summary>
        void buttonScheduleAll_Click(object sender, EventArgs e) {
            for(int i=0; i<listViewPortfolioItems.Items.Count; i++) {
                listViewPortfolioItems.Items[i].Checked = true;
                string schedule = ((Folder)listViewPortfolioItems.Items[i].Tag).FolderSchedule;
                SetScheduleChecked(true, ref schedule);
                ((Folder)listViewPortfolioItems.Items[i].Tag).FolderSchedule = schedule;
            }//for
            InitNextScheduleUpdateColumn(-1);
        }//buttonScheduleAll_Click


        /// <summary>
        /// Mirror of buttonScheduleAll_Click: each row's enabled field becomes False and its column
        /// shows NOT_SCHEDULED. The rest of each schedule is kept, so ticking the row again
        /// restores it.
        /// </summary>
        void buttonUnscheduleAll_Click(object sender, EventArgs e) {
            for(int i=0; i<listViewPortfolioItems.Items.Count; i++) {
                listViewPortfolioItems.Items[i].Checked = false;
                string schedule = ((Folder)listViewPortfolioItems.Items[i].Tag).FolderSchedule;
                SetScheduleChecked(false, ref schedule);
                ((Folder)listViewPortfolioItems.Items[i].Tag).FolderSchedule = schedule;
            }//for
            InitNextScheduleUpdateColumn(-1);
        }//buttonUnscheduleAll_Click


        /// <summary>
        /// Serialises the current controls plus the row's check state as a version-0 string. The
        /// field order here must match the indexes 1 to 12 the getters read. bool.ToString writes
        /// "True"/"False", which the getters accept because they compare in lower case. A fresh
        /// form gives "0¬False¬True¬False¬False¬False¬False¬False¬False¬False¬False¬" followed by
        /// the picker text, the separator and "0".
        /// </summary>
        string GetScheduleSettings(int listViewRow) {
            string dataFeed = "";
            string version = "0";
            string check = listViewPortfolioItems.Items[listViewRow].Checked.ToString();
            string weekDay = radioButtonWeekDay.Checked.ToString();
            string calendarDay = radioButtonCalendarDay.Checked.ToString();
            string monday = checkBoxMonday.Checked.ToString();
            string tuesday = checkBoxTuesday.Checked.ToString();
            string wednesday = checkBoxWednesday.Checked.ToString();
            string thursday = checkBoxThursday.Checked.ToString();
            string friday = checkBoxFriday.Checked.ToString();
            string saturday = checkBoxSaturday.Checked.ToString();
            string sunday = checkBoxSunday.Checked.ToString();
            string date = dateTimePicker.Text;
            string scheduleTime = trackBarTime.Value.ToString();

            dataFeed = version + SCHEDULE_SEPERATOR;
            dataFeed += check + SCHEDULE_SEPERATOR;
            dataFeed += weekDay + SCHEDULE_SEPERATOR;
            dataFeed += calendarDay + SCHEDULE_SEPERATOR;
            dataFeed += monday + SCHEDULE_SEPERATOR;
            dataFeed += tuesday + SCHEDULE_SEPERATOR;
            dataFeed += wednesday + SCHEDULE_SEPERATOR;
            dataFeed += thursday + SCHEDULE_SEPERATOR;
            dataFeed += friday + SCHEDULE_SEPERATOR;
            dataFeed += saturday + SCHEDULE_SEPERATOR;
            dataFeed += sunday + SCHEDULE_SEPERATOR;
            dataFeed += date + SCHEDULE_SEPERATOR;
            dataFeed += scheduleTime;

            return dataFeed;
        } //GetScheduleSettings


        /// <summary>
        /// Joins the fields with the separator, the inverse of Split, so a setter's round trip
        /// keeps every field it did not change. An empty array would fail at index -1, but Split
        /// always returns at least one element.
        /// </summary>
        static string CompressScheduleSettings(string[] fields) {
            string result = "";
            for(int i=0; i<fields.Length-1; i++)
                result += fields[i] + SCHEDULE_SEPERATOR;
            result += fields[fields.Length-1];
            return result;
        }//CompressScheduleSettings


        //row is where to look for a schedule
        void SetScheduleSettings(string compressedSchedule, int row) {
            // An empty string means no schedule, so the controls are left as they are. A version
            // other than "0" falls through the switch and is ignored.
            if(compressedSchedule == "")
                return;

            string[] fields = compressedSchedule.Split(SCHEDULE_SEPERATOR.ToCharArray());
            switch(fields[0]) {
                case "0":
                    //implies all rows are already present
                    SetScheduleSettingsVersion0(fields, row);
                    break;
            }//switch
        }//SetScheduleSettings


        /// <summary>
        /// Needs a version-0 array with at least 13 entries; a shorter one throws
        /// IndexOutOfRangeException. Each field is handed to FormSettings together with the name
        /// and kind of the control to set. The row index selects whose check box receives the
        /// enabled flag.
        /// </summary>
        void SetScheduleSettingsVersion0(string[] fields, int row) {
            string check = fields[1];
            string weekDay = fields[2];
            string calendarDay = fields[3];
            string monday = fields[4];
            string tuesday = fields[5];
            string wednesday = fields[6];
            string thursday = fields[7];
            string friday = fields[8];
            string saturday = fields[9];
            string sunday = fields[10];
            string date = fields[11];
            string scheduleTime = fields[12];

            FormSettings.SetControlListViewCheck(Controls, "listViewPortfolioItems", row, check);
            FormSettings.SetControl(Controls, "radioButtonWeekDay", "RadioButton", weekDay);
            FormSettings.SetControl(Controls, "radioButtonCalendarDay", "RadioButton", calendarDay);
            FormSettings.SetControl(Controls, "checkBoxMonday", "CheckBox", monday);
            FormSettings.SetControl(Controls, "checkBoxTuesday", "CheckBox", tuesday);
            FormSettings.SetControl(Controls, "checkBoxWednesday", "CheckBox", wednesday);
            FormSettings.SetControl(Controls, "checkBoxThursday", "CheckBox", thursday);
            FormSettings.SetControl(Controls, "checkBoxFriday", "CheckBox", friday);
            FormSettings.SetControl(Controls, "checkBoxSaturday", "CheckBox", saturday);
            FormSettings.SetControl(Controls, "checkBoxSunday", "CheckBox", sunday);
            FormSettings.SetControl(Controls, "dateTimePicker", "DateTimePicker", date);
            FormSettings.SetControl(Controls, "trackBarTime", "TrackBar", scheduleTime);
            this.Refresh();
        } //SetScheduleSettingsVersion0


        void buttonOK_Click(object sender, EventArgs e) {

        } //buttonOK_Click



        //if row == -1 update all
        void InitNextScheduleUpdateColumn(int row) {
            // A negative row means every row (startRow 0, stopRow Count); otherwise only that row
            // is processed, so row 2 loops over i = 2 alone. Column 1 of each processed row is
            // replaced by removing the old subitem and inserting a new one.
            int startRow = row;
            int stopRow = row + 1;
            bool initialized = false;

            listViewPortfolioItems.BeginUpdate();

            if(row < 0) {
                startRow = 0;
                stopRow = listViewPortfolioItems.Items.Count;
            }//startRow and stopRow need adjusting

            for(int i = startRow; i < stopRow; i++) {
                ListViewItem.ListViewSubItem col = new ListViewItem.ListViewSubItem();
                bool isChecked = listViewPortfolioItems.Items[i].Checked;
                bool isSelected = listViewPortfolioItems.Items[i].Selected;

                // Unchecked rows show NOT_SCHEDULED. Once a checked, selected row has enabled the
                // panel, the later disable calls are skipped. So the panel ends enabled exactly
                // when some checked row in range is selected. For rows [unchecked,
                // checked+selected, unchecked], the calls go disable, enable, then leave it
                // enabled. An empty range changes nothing.
                if(!isChecked) {
                    col.Text = NOT_SCHEDULED;
                    listViewPortfolioItems.Items[i].SubItems.RemoveAt(1);
                    listViewPortfolioItems.Items[i].SubItems.Insert(1, col);
                    if(!initialized)
                        EnableScheduleSettings(false, false);
                }//handle not checked

                else if(isChecked && !isSelected) {
                    // A checked row that is not selected shows its computed next update, but never
                    // enables the panel.
                    col.Text = GetTimeDate(((Folder)listViewPortfolioItems.Items[i].Tag).FolderSchedule);
                    listViewPortfolioItems.Items[i].SubItems.RemoveAt(1);
                    listViewPortfolioItems.Items[i].SubItems.Insert(1, col);
                    if(!initialized)
                        EnableScheduleSettings(false, false);
                }//handle not selected

                else if(isChecked) {
                    // The selected, checked row also decides, from its week-day field, whether the
                    // day boxes or the date picker is usable.
                    if(isSelected) {
                        bool weekDayOption = GetWeekDayOption(((Folder)listViewPortfolioItems.Items[i].Tag).FolderSchedule);
                        col.Text = GetTimeDate(((Folder)listViewPortfolioItems.Items[i].Tag).FolderSchedule);
                        listViewPortfolioItems.Items[i].SubItems.RemoveAt(1);
                        listViewPortfolioItems.Items[i].SubItems.Insert(1, col);
                        EnableScheduleSettings(true, weekDayOption);
                        initialized = true;
                    }//initialize schedule section
                }//isChecked
            }//for

            listViewPortfolioItems.EndUpdate();
        } //InitNextScheduleUpdateColumn


        /// <summary>
        /// Uses the same row-range rule as InitNextScheduleUpdateColumn. Rows neither checked nor
        /// selected show NOT_SCHEDULED whatever updateSchedule is. Rows that are exactly one of
        /// checked or selected get the computed text only when updateSchedule is true. Each caller
        /// in this file passes a row that is both checked and selected, so in practice that row's
        /// text is recomputed and the panel is enabled for its option.
        /// </summary>
        void RefreshNextScheduleUpdateColumn(int row, bool updateSchedule) {
            int startRow = row;
            int stopRow = row + 1;
            bool initialized = false;

            listViewPortfolioItems.BeginUpdate();

            if(row < 0) {
                startRow = 0;
                stopRow = listViewPortfolioItems.Items.Count;
            }//startRow and stopRow need adjusting

            for(int i = startRow; i < stopRow; i++) {
                ListViewItem.ListViewSubItem col = new ListViewItem.ListViewSubItem();
                bool isChecked = listViewPortfolioItems.Items[i].Checked;
                bool isSelected = listViewPortfolioItems.Items[i].Selected;

                if( !isChecked && !isSelected ) {
                    col.Text = NOT_SCHEDULED;
                    listViewPortfolioItems.Items[i].SubItems.RemoveAt(1);
                    listViewPortfolioItems.Items[i].SubItems.Insert(1, col);
                    if(!initialized)
                        EnableScheduleSettings(false, false);
                }//nothing to update

                //check and selected are not cumulative
                if(isChecked ^ isSelected) {
                    // With updateSchedule false, the column text is left as it was and only the
                    // panel state is adjusted.
                    if(updateSchedule) {
                        col.Text = GetTimeDate(((Folder)listViewPortfolioItems.Items[i].Tag).FolderSchedule);
                        listViewPortfolioItems.Items[i].SubItems.RemoveAt(1);
                        listViewPortfolioItems.Items[i].SubItems.Insert(1, col);
                    }//updateSchedule
                    if(!initialized)
                        EnableScheduleSettings(false, false);
                } //handle not selected

                if(isChecked) {
                    if(isSelected) {
                        if(updateSchedule) {
                            col.Text = GetTimeDate(((Folder)listViewPortfolioItems.Items[i].Tag).FolderSchedule);
                            listViewPortfolioItems.Items[i].SubItems.RemoveAt(1);
                            listViewPortfolioItems.Items[i].SubItems.Insert(1, col);
                        }//updateSchedule
                        bool weekDayOption = GetWeekDayOption(((Folder)listViewPortfolioItems.Items[i].Tag).FolderSchedule);
                        EnableScheduleSettings(true, weekDayOption);
                        initialized = true;
                    }//initialize schedule section
                }
            }//startRow to stopRow

            listViewPortfolioItems.EndUpdate();
        } //RefreshNextScheduleUpdateColumn


        /// <summary>
        /// Field 2 picks the format. Week-day schedules show the next ticked weekday; calendar
        /// schedules show the stored date or an expiry message.
        /// </summary>
        string GetTimeDate(string compressedSchedule) {
            if(GetWeekDayOption(compressedSchedule))
                return WeekDate(compressedSchedule);
            else
                return CalendarDate(compressedSchedule);
        } //GetTimeDate


        /// <summary>
        /// For an empty string, shows today's long date with MinutesToTime(1440), which is "24:00".
        /// </summary>
        string WeekDate(string compressedSchedule) {
            string date = "";

            if( compressedSchedule != "" )
                date = NextScheduleWeek( compressedSchedule );
            else {
                string day = DateTime.Today.Date.ToLongDateString();
                date = day + DATE_TIME_SPACER + MinutesToTime( trackBarTime.Maximum );
            }
            return date;
        } //WeekDate


        /// <summary>
        /// Finds the next ticked weekday at which the schedule time is still ahead, counting from
        /// now, and formats it with its date.
        /// </summary>
        string NextScheduleWeek(string compressedSchedule) {
            string date = NOT_SCHEDULED;
            string dayOfWeek, scheduleTime, previousWeek = "";
            int day;
            int minutesNow, scheduleMinutes, today = 0;    //0=sunday, 6=saturday
            int daysAhead = -1, numberOfDaysInWeek = 7, i;
            bool[] schedule = new bool[7] {false, false, false, false, false, false, false};

            // DayOfWeek's names map to 0 for Sunday through 6 for Saturday, matching the schedule
            // array's indexes.
            dayOfWeek = DateTime.Today.DayOfWeek.ToString().ToLower();
            minutesNow = (int)DateTime.Now.TimeOfDay.TotalMinutes;
            // Field 12 must hold an integer. Convert.ToInt32 throws FormatException on an empty or
            // non-numeric string.
            scheduleMinutes = Convert.ToInt32( GetScheduleTime(compressedSchedule) );
            scheduleTime = MinutesToTime( scheduleMinutes );

            switch(dayOfWeek) {
                case "sunday":
                    today = 0;
                    break;
                case "monday":
                    today = 1;
                    break;
                case "tuesday":
                    today = 2;
                    break;
                case "wednesday":
                    today = 3;
                    break;
                case "thursday":
                    today = 4;
                    break;
                case "friday":
                    today = 5;
                    break;
                case "saturday":
                    today = 6;
                    break;
            }//switch

            // The array is indexed Sunday first to line up with today. The string instead stores
            // Monday in field 4 and Sunday in field 10.
            if(GetSundayChecked(compressedSchedule))
                schedule[0] = true;
            if(GetMondayChecked(compressedSchedule))
                schedule[1] = true;
            if(GetTuesdayChecked(compressedSchedule))
                schedule[2] = true;
            if(GetWednesdayChecked(compressedSchedule))
                schedule[3] = true;
            if(GetThursdayChecked(compressedSchedule))
                schedule[4] = true;
            if(GetFridayChecked(compressedSchedule))
                schedule[5] = true;
            if(GetSaturdayChecked(compressedSchedule))
                schedule[6] = true;

            //upcoming week ?
            if( minutesNow < scheduleMinutes && schedule[today] )
                daysAhead = 0;
            else {
                // Reaching this loop with today ticked means its time has passed, so today (i = 0)
                // is skipped; the third test is never true, since the day is ticked. The walk
                // wraps modulo 7. Example: Wednesday (3) at minute 840, a 600 schedule, Monday and
                // Wednesday ticked. Days 4, 5, 6 and 0 are skipped, and Monday is found at i = 5.
                // Its index 1 is below 3, so " (Next Week)" is added.
                for(i=0, day = today; i<numberOfDaysInWeek; i++, day = (++day) % 7 )
                    if( schedule[day] ) {
                        if( (day!=today) || (minutesNow < scheduleMinutes) || (schedule[day]==false) ) {
                            if(day < today)
                                previousWeek = " (Next Week)";
                            daysAhead = i;
                            break;
                        }
                    }//found scheduled date
                // Only today is ticked and its time has passed, so the next run is the same
                // weekday seven days on. Example: Wednesday only, schedule 600, now 840: the loop
                // finds nothing and daysAhead becomes 7.
                if( minutesNow >= scheduleMinutes && schedule[today] && daysAhead < 0 ) {
                    daysAhead = numberOfDaysInWeek;
                    previousWeek = " (Next Week)";
                }
            }//this week

            // With no weekday ticked, daysAhead stays -1.
            if(daysAhead < 0)
                return "Not Scheduled - weekday not selected";
            else {
                // Output is the long date, the weekday name, the optional " (Next Week)" and the
                // HH:MM time, with the date and the weekday-plus-note part each followed by
                // DATE_TIME_SPACER.
                date = DateTime.Today.AddDays( daysAhead ).ToLongDateString() + DATE_TIME_SPACER +
                    DateTime.Today.AddDays( daysAhead ).DayOfWeek + previousWeek + DATE_TIME_SPACER +
                    scheduleTime;
                return date;
            }
        } //NextScheduleWeek

        
        /// <summary>
        /// For a calendar schedule, shows the stored date, weekday and time while that moment is
        /// ahead; otherwise shows an expiry message. An empty string shows today with "24:00".
        /// </summary>
        string CalendarDate(string compressedSchedule) {
            string date = "";

            if( compressedSchedule != "" ) {
                string days, scheduleTime;
                int todaysDate, scheduleDate, schedulePoint;

                scheduleTime = MinutesToTime( Convert.ToInt32( GetScheduleTime(compressedSchedule) ) );
                if(scheduleTime == "")
                    scheduleTime = "23h59";

                // An empty date text falls back to today's long date for display only. DateToInt
                // still returns -1 for it, so the result becomes the expired message naming today.
                days = GetScheduleDate(compressedSchedule);
                if(days == "")
                    days = DateTime.Today.Date.ToLongDateString();

                // Dates are compared as yyyyMMdd integers, which sort in date order, so a later
                // day always compares greater.
                todaysDate = Convert.ToInt32( DateTime.Now.Date.ToString("yyyyMMdd") );
                scheduleDate = DateToInt( compressedSchedule );
                if(scheduleDate < 0)
                    scheduleDate = -1;
                // schedulePoint 1 means the date is today and its minute has been reached; an
                // equal minute counts as passed. A schedule for today at 600 read at minute 599
                // stays open, and at minute 600 it has passed.
                if(Convert.ToInt32( GetScheduleTime(compressedSchedule) ) <= (int)DateTime.Now.TimeOfDay.TotalMinutes && todaysDate == scheduleDate)
                    schedulePoint = 1;
                else
                    schedulePoint = 0;

                // An open schedule shows "date, weekday, HH:MM" joined by DATE_TIME_SPACER. An
                // earlier date or a passed time shows "Session expired on ... at ...".
                // DateTime.Parse uses the current culture, so the stored text must parse back in
                // it.
                if( schedulePoint == 0 && todaysDate <= DateToInt(compressedSchedule) )
                    date = days + DATE_TIME_SPACER + DateTime.Parse(days).DayOfWeek.ToString() + DATE_TIME_SPACER + scheduleTime;
                else
                    date = "Session expired on " + days + " at " + scheduleTime;
            }//compressedSchedule for selected portfolio not empty
            else {
                string today = DateTime.Today.Date.ToLongDateString();
                date = today + DATE_TIME_SPACER + MinutesToTime( trackBarTime.Maximum );
            }

            return date;
        } //CalendarDate


        /// <summary>
        /// Both radio buttons route here. It reads only radioButtonWeekDay.Checked, and
        /// SetWeekDayOption writes fields 2 and 3 as opposites, so either event leaves a consistent
        /// pair. Only the row that is both checked and selected is edited.
        /// </summary>
        void radioButtonWeekDay_CheckedChanged(object sender, EventArgs e) {
            for(int i=0; i<listViewPortfolioItems.Items.Count; i++) {
                bool isChecked = listViewPortfolioItems.Items[i].Checked;
                bool isSelected = listViewPortfolioItems.Items[i].Selected;

                if(isChecked) {
                    if(isSelected) {
                        string schedule = ((Folder)listViewPortfolioItems.Items[i].Tag).FolderSchedule;
                        SetWeekDayOption(radioButtonWeekDay.Checked, ref schedule);
                        ((Folder)listViewPortfolioItems.Items[i].Tag).FolderSchedule = schedule;
                        RefreshNextScheduleUpdateColumn(i, true);
                    }//isSelected
                }//isChecked
            }//for
        } //radioButtonWeekDay_CheckedChanged


        /// <summary>
        /// First every panel control is set to enable. When enabling, the day boxes then follow the
        /// week-day option and the date picker takes the reverse. Example: enable true with
        /// weekDayOption false leaves the day boxes grey, and the picker, radios and track bar
        /// usable. Disabling greys everything, the time labels and marker included.
        /// </summary>
        void EnableScheduleSettings(bool enable, bool weekDayOption) {
            currentEnabledState = enable;
            checkBoxMonday.Enabled = checkBoxTuesday.Enabled = checkBoxWednesday.Enabled
                = checkBoxThursday.Enabled = checkBoxFriday.Enabled = checkBoxSaturday.Enabled
                = checkBoxSunday.Enabled = radioButtonCalendarDay.Enabled
                = radioButtonWeekDay.Enabled = trackBarTime.Enabled = labelScheduleTimeLabel.Enabled 
                = labelScheduleTime.Enabled = labelCurrentTimeLabel.Enabled 
                = labelCurrentTime.Enabled = labelMarker.Enabled = dateTimePicker.Enabled = enable;
            if(enable) {
                checkBoxMonday.Enabled = checkBoxTuesday.Enabled = checkBoxWednesday.Enabled
                    = checkBoxThursday.Enabled = checkBoxFriday.Enabled = checkBoxSaturday.Enabled
                    = checkBoxSunday.Enabled = weekDayOption;
                dateTimePicker.Enabled = !weekDayOption;
            }//stay grayed out
        } //EnableScheduleSettings


        /// <summary>
        /// Copies the picker text into field 11 of the checked, selected row and redraws its
        /// next-update text. Rows that are not both checked and selected keep their date.
        /// </summary>
        void dateTimePicker_TextChanged(object sender, EventArgs e) {
            for(int i=0; i<listViewPortfolioItems.Items.Count; i++) {
                bool isChecked = listViewPortfolioItems.Items[i].Checked;
                bool isSelected = listViewPortfolioItems.Items[i].Selected;

                if(isChecked) {
                    if(isSelected) {
                        string schedule = ((Folder)listViewPortfolioItems.Items[i].Tag).FolderSchedule;
                        SetDate(dateTimePicker.Text, ref schedule);
                        ((Folder)listViewPortfolioItems.Items[i].Tag).FolderSchedule = schedule;
                        RefreshNextScheduleUpdateColumn(i, true);
                    }//isSelected
                }//isChecked
            }//for
        } //dateTimePicker_TextChanged


        /// <summary>
        /// Writes all seven day fields from the boxes, not just the one that changed. So after any
        /// box change, the row's day fields match the panel.
        /// </summary>
        void ScheduleSettingsCheckedChanged(object sender, EventArgs e) {
            for(int i=0; i<listViewPortfolioItems.Items.Count; i++) {
                bool isChecked = listViewPortfolioItems.Items[i].Checked;
                bool isSelected = listViewPortfolioItems.Items[i].Selected;

                if(isChecked) {
                    if(isSelected) {
                        string schedule = ((Folder)listViewPortfolioItems.Items[i].Tag).FolderSchedule;
                        SetMondayChecked(checkBoxMonday.Checked, ref schedule);
                        SetTuesdayChecked(checkBoxTuesday.Checked, ref schedule);
                        SetWednesdayChecked(checkBoxWednesday.Checked, ref schedule);
                        SetThursdayChecked(checkBoxThursday.Checked, ref schedule);
                        SetFridayChecked(checkBoxFriday.Checked, ref schedule);
                        SetSaturdayChecked(checkBoxSaturday.Checked, ref schedule);
                        SetSundayChecked(checkBoxSunday.Checked, ref schedule);
                        ((Folder)listViewPortfolioItems.Items[i].Tag).FolderSchedule = schedule;
                        RefreshNextScheduleUpdateColumn(i, true);
                    }//isSelected
                }//isChecked
            }//for
        } //ScheduleSettingsCheckedChanged


        /// <summary>
        /// Runs after a click that may tick a row or change the selection. The column and panel
        /// state are recomputed first from the list's own Checked and Selected flags. Then each
        /// row's enabled field is copied from its check box.
        /// </summary>
        void listViewPortfolioItems_MouseUp(object sender, MouseEventArgs e) {
            InitNextScheduleUpdateColumn(-1);

            for(int i=0; i<listViewPortfolioItems.Items.Count; i++) {
                bool isChecked = listViewPortfolioItems.Items[i].Checked;
                bool isSelected = listViewPortfolioItems.Items[i].Selected;
                string schedule = ((Folder)listViewPortfolioItems.Items[i].Tag).FolderSchedule;
                SetScheduleChecked(isChecked, ref schedule);
                ((Folder)listViewPortfolioItems.Items[i].Tag).FolderSchedule = schedule;

                // The selected, checked row's fields are loaded into the panel. Setting a control
                // raises its handler, which writes back into this same row. The local copy was
                // read first and the controls are set in order, so the last write carries the
                // row's own values.
                if(isChecked) {
                    if(isSelected) {
                        checkBoxMonday.Checked = GetMondayChecked(schedule);
                        checkBoxTuesday.Checked = GetTuesdayChecked(schedule);
                        checkBoxWednesday.Checked = GetWednesdayChecked(schedule);
                        checkBoxThursday.Checked = GetThursdayChecked(schedule);
                        checkBoxFriday.Checked = GetFridayChecked(schedule);
                        checkBoxSaturday.Checked = GetSaturdayChecked(schedule);
                        checkBoxSunday.Checked = GetSundayChecked(schedule);

                        // TrackBar.Value throws ArgumentOutOfRangeException outside 0 to 1440. Its
                        // handler also copies the picker's old text into the date field. Loading
                        // the picker last lets its TextChanged write the row's own date back
                        // whenever the text differs.
                        trackBarTime.Value = Convert.ToInt32( GetScheduleTime( schedule ) );
                        if(GetWeekDayOption(schedule))
                            radioButtonWeekDay.Checked = true;
                        else
                            radioButtonCalendarDay.Checked = true;
                        dateTimePicker.Text = GetScheduleDate(schedule);
                    }//selected
                }//isChecked
            }//for
        }//listViewPortfolioItems_MouseUp


        /// <summary>
        /// Updates the HH:MM label, then stores both the new minute value and the picker's current
        /// text in the checked, selected row.
        /// </summary>
        void trackBarTime_ValueChanged(object sender, EventArgs e) {
            labelScheduleTime.Text = MinutesToTime(trackBarTime.Value);

            for(int i=0; i<listViewPortfolioItems.Items.Count; i++) {
                bool isChecked = listViewPortfolioItems.Items[i].Checked;
                bool isSelected = listViewPortfolioItems.Items[i].Selected;

                if(isChecked) {
                    if(isSelected) {
                        string schedule = ((Folder)listViewPortfolioItems.Items[i].Tag).FolderSchedule;
                        SetScheduleTime(trackBarTime.Value, ref schedule);
                        SetScheduleDate(dateTimePicker.Text, ref schedule);
                        ((Folder)listViewPortfolioItems.Items[i].Tag).FolderSchedule = schedule;
                        RefreshNextScheduleUpdateColumn(i, true);
                    }//isSelected
                }//isChecked
            }//for
        } // trackBarTime_ValueChanged


        /// <summary>
        /// Places the marker under the track bar at the current minute. Example with the designer
        /// sizes: inner width 473 - 28 = 445; at minute 720, x = 152 + (445 × 720/1440 - 8/2 + 13)
        /// = 152 + 231 = 383, and y = 69 + 45 = 114.
        /// </summary>
        void PlaceMarker() {
            int currentMinutes = (int)DateTime.Now.TimeOfDay.TotalMinutes;
            int trackBarMaximum = trackBarTime.Maximum;
            Point labelLocation = trackBarTime.Location;
            int trackBarWidth = trackBarTime.Width - 26 - 2;
            int trackBarHeight = trackBarTime.Height;
            int labelMarkerWidth = labelMarker.Width;
            int labelWidth = labelCurrentTime.Width;

            // Moves only when the minute differs from the label. At minute 0 the initial "00:00"
            // label already matches, so the marker keeps its designer position until the next
            // minute.
            if( currentMinutes != TimeToMinutes(labelCurrentTime.Text) ) {
                labelLocation.X += (int)( (float)trackBarWidth * (float)currentMinutes / (float)trackBarMaximum - (float)labelMarkerWidth / 2 + 13);
                labelLocation.Y += trackBarHeight;
                labelMarker.Location = labelLocation;
                labelCurrentTime.Text = MinutesToTime( currentMinutes );
            }
        } //PlaceMarker


        /// <summary>
        /// Hours are not wrapped at 24: 605 gives "10:05" and 1440 gives "24:00".
        /// </summary>
        string MinutesToTime(int allMinutes) {
            int minutes = allMinutes % 60;
            int hours = (allMinutes - minutes) / 60;
            return (hours < 10 ? "0"+hours.ToString() : hours.ToString()) + ":" +
                (minutes < 10 ? "0"+minutes.ToString() : minutes.ToString());
        }//MinutesToTime


        /// <summary>
        /// Expects two-digit hours, one separator character, then the minutes: "10:05" gives 605.
        /// It is only given labelCurrentTime's text, which MinutesToTime writes.
        /// </summary>
        int TimeToMinutes(string time) {
            return Convert.ToInt32( time.Substring(0, 2) )*60 + Convert.ToInt32( time.Substring(3) );
        }//TimeToMinutes


        /// <summary>
        /// Parses field 11 with DateTime.Parse and returns it as yyyyMMdd. An empty date gives -1,
        /// and a non-empty text that does not parse throws FormatException.
        /// </summary>
        public static int DateToInt(string compressedSchedule) {
            string scheduleDate = GetScheduleDate( compressedSchedule );
            if(scheduleDate != "")
                return Convert.ToInt32( DateTime.Parse( scheduleDate ).ToString("yyyyMMdd") );
            else
                return -1;
        }//DateToInt


        /// <summary>
        /// Ticks every two seconds but acts only when the minute changes. The comparison uses the
        /// label before PlaceMarker rewrites it, so the rows refresh first and the marker moves
        /// after.
        /// </summary>
        void timer_Tick(object sender, EventArgs e) {
            int currentMinutes = (int)DateTime.Now.TimeOfDay.TotalMinutes;

            if( currentMinutes != TimeToMinutes(labelCurrentTime.Text) ) {
                InitNextScheduleUpdateColumn(-1);
                PlaceMarker();
            }
        } //timer_Tick


        /// <summary>
        /// A week-day schedule stays live while at least one weekday is checked. A calendar
        /// schedule stays live while its date is later than today, or is today and its time of day
        /// is later than now.
        /// </summary>
        public static bool ScheduleHasExpired(string compressedSchedule) {
            // The week-day branch ignores date and time: it reports expired only when no weekday
            // is ticked. A string with an unknown version reads as a calendar schedule, and its
            // empty time and date throw FormatException in Convert.ToInt32 and DateTime.Parse.
            if( GetWeekDayOption(compressedSchedule) ) {
                if( GetMondayChecked(compressedSchedule) || GetTuesdayChecked(compressedSchedule) || GetWednesdayChecked(compressedSchedule) ||
                    GetThursdayChecked(compressedSchedule) || GetFridayChecked(compressedSchedule) || GetSaturdayChecked(compressedSchedule) ||
                    GetSundayChecked(compressedSchedule) )
                    return false;
            }//weekDayOption
            else {
                // Example: a schedule for today at 600 is still live at minute 599 and expired at
                // minute 600. Any later date is live at any time.
                int currentMinutes = (int)DateTime.Now.TimeOfDay.TotalMinutes;
                int currentYYYYMMDD = Convert.ToInt32( DateTime.Now.Date.ToString("yyyyMMdd") );
                int scheduleMinutes = Convert.ToInt32( GetScheduleTime(compressedSchedule) );
                int scheduleYYYYMMDD = Convert.ToInt32( DateTime.Parse(GetScheduleDate(compressedSchedule)).ToString("yyyyMMdd") );

                if( scheduleYYYYMMDD > currentYYYYMMDD || (scheduleYYYYMMDD == currentYYYYMMDD && scheduleMinutes > currentMinutes) )
                    return false;
            }//calenderDayOption

            return true;
        } //ScheduleHasExpired


        /// <summary>
        /// Week-day schedules count as today when today's flag is ticked, whatever the time.
        /// Calendar schedules count when their date equals today, even after the time has passed,
        /// unlike ScheduleHasExpired.
        /// </summary>
        public static bool ScheduledForToday(string compressedSchedule) {
            if( GetWeekDayOption( compressedSchedule ) ) {
                string todayWeekDay = DateTime.Now.Date.DayOfWeek.ToString().ToLower();
                if(GetMondayChecked(compressedSchedule) && todayWeekDay == "monday" || GetTuesdayChecked(compressedSchedule) && todayWeekDay == "tuesday" 
                    || GetWednesdayChecked(compressedSchedule) && todayWeekDay == "wednesday" || GetThursdayChecked(compressedSchedule) && todayWeekDay == "thursday"
                    || GetFridayChecked(compressedSchedule) && todayWeekDay == "friday" || GetSaturdayChecked(compressedSchedule) && todayWeekDay == "saturday"
                    || GetSundayChecked(compressedSchedule) && todayWeekDay == "sunday" )
                    return true;
            }//weekDay
            else {
                int todaysDate = Convert.ToInt32( DateTime.Now.Date.ToString("yyyyMMdd") );
                int soonestScheduledDate = Convert.ToInt32( DateTime.Parse( GetScheduleDate(compressedSchedule) ).ToString("yyyyMMdd") );
                if( soonestScheduledDate == todaysDate )
                    return true;
            }
            return false;
        } //ScheduledForToday


        //uses date and time of the least recently updated quote
        string PreviousUpdate(Folder portfolioFolder) {
            // Picks the earliest last-write time among the subfolders whose physical path exists
            // as a file; FileInfo.Exists is false for directories. Returns "Empty portfolio" when
            // none qualifies, and an empty string for a folder that is not a portfolio.
            string dateTime = "Empty portfolio";
            string date, time;
            // The starting date is above the yyyyMMdd of any year before 3000, so the first
            // existing file always wins the date test.
            int recentDate = 30000000;
            int recentMinutes = 0;

            if(portfolioFolder.FolderType != Folder.TYPE_PORTFOLIO)
                return "";

            for(int i=0; i<portfolioFolder.subFolders.Count; i++) {
                System.IO.FileInfo fileInfo = new System.IO.FileInfo( ((Folder)portfolioFolder.subFolders[i]).FullPhysicalFolderName );
                if(fileInfo.Exists) {
                    // Convert.ToInt32 rounds the fractional minutes to the nearest whole minute.
                    int minutes = Convert.ToInt32( fileInfo.LastWriteTime.TimeOfDay.TotalMinutes );
                    int yyyyMMdd = Convert.ToInt32( fileInfo.LastWriteTime.ToString("yyyyMMdd") );
                    // An earlier day always wins, and the same day wins only with an equal or
                    // earlier minute. Files on one day at 570 and then 480 end at 480, and a later
                    // day never replaces the result.
                    if((yyyyMMdd <= recentDate && minutes <= recentMinutes) || yyyyMMdd < recentDate) {
                        recentDate = yyyyMMdd;
                        recentMinutes = minutes;
                        date = fileInfo.LastWriteTime.ToLongDateString().ToString();
                        time = fileInfo.LastWriteTime.ToShortTimeString().ToString();
                        dateTime = date + DATE_TIME_SPACER + time;
                    }
                }//folder has a date modified
            }//for

            return dateTime;
        } //PreviousUpdate


        //gets ---------------------------------------------------------------------------------
        public static bool GetScheduleChecked(string compressedSchedule) {
            // Each getter splits on the separator's first character and reads one field only for
            // version "0"; any other version gives false or an empty string. A version-0 string
            // with fewer fields than the index throws IndexOutOfRangeException.
            string[] fields = compressedSchedule.Split(SCHEDULE_SEPERATOR[0]);
            switch(fields[0]) {
                case "0":
                    return fields[1].ToLower() == "true";
            } //switch
            return false;
        } //GetScheduleChecked


        //sets ---------------------------------------------------------------------------------
        public static void SetScheduleChecked(bool val, ref string compressedSchedule) {
            // Each setter rewrites one field and rejoins the string. Other versions, including an
            // empty string that splits to [""], are returned unchanged.
            string[] fields = compressedSchedule.Split(SCHEDULE_SEPERATOR[0]);
            switch(fields[0]) {
                case "0":
                    fields[1] = val.ToString();
                    compressedSchedule = CompressScheduleSettings(fields);
                    break;
            } //switch
        } //SetScheduleChecked


        //gets ---------------------------------------------------------------------------------
        public static string GetScheduleTime(string compressedSchedule) {
            // Returns field 12 as text. Callers pass it to Convert.ToInt32, which throws
            // FormatException on the empty string returned for other versions.
            string[] fields = compressedSchedule.Split(SCHEDULE_SEPERATOR[0]);
            switch(fields[0]) {
                case "0":
                    return fields[12];
            } //switch
            return "";
        } //GetScheduleTime


        //sets ---------------------------------------------------------------------------------
        public static void SetScheduleTime(int minutes, ref string compressedSchedule) {
            // Stores the minutes as decimal text, the form GetScheduleTime callers convert back.
            string[] fields = compressedSchedule.Split(SCHEDULE_SEPERATOR[0]);
            switch(fields[0]) {
                case "0":
                    fields[12] = minutes.ToString();
                    compressedSchedule = CompressScheduleSettings(fields);
                    break;
            } //switch
        } //SetScheduleTime


        //gets ---------------------------------------------------------------------------------
        public static string GetScheduleDate(string compressedSchedule) {
            // Returns field 11 as the raw picker text. DateToInt and CalendarDate treat an empty
            // result as no date.
            string[] fields = compressedSchedule.Split(SCHEDULE_SEPERATOR[0]);
            switch(fields[0]) {
                case "0":
                    return fields[11];
            } //switch
            return "";
        } //GetScheduleDate


        //sets ---------------------------------------------------------------------------------
        public static void SetScheduleDate(string date, ref string compressedSchedule) {
            // Writes the same field as SetDate; trackBarTime_ValueChanged uses it to store the
            // picker text alongside the time.
            string[] fields = compressedSchedule.Split(SCHEDULE_SEPERATOR[0]);
            switch(fields[0]) {
                case "0":
                    fields[11] = date;
                    compressedSchedule = CompressScheduleSettings(fields);
                    break;
            } //switch
        } //SetScheduleDate


        //gets ---------------------------------------------------------------------------------
        public static bool GetWeekDayOption(string compressedSchedule) {
            // Reads field 2. Unknown versions give false, so callers treat such strings as
            // calendar schedules.
            string[] fields = compressedSchedule.Split(SCHEDULE_SEPERATOR[0]);
            switch(fields[0]) {
                case "0":
                    return fields[2].ToLower() == "true";
            } //switch
            return false;
        } //GetWeekDayOption



        //sets ---------------------------------------------------------------------------------
        public static void SetWeekDayOption(bool val, ref string compressedSchedule) {
            // Writes both radio fields, so exactly one is true: val false stores "False" in field
            // 2 and "True" in field 3.
            string[] fields = compressedSchedule.Split(SCHEDULE_SEPERATOR[0]);
            switch(fields[0]) {
                case "0":
                    fields[2] = val.ToString();
                    fields[3] = (!val).ToString();
                    compressedSchedule = CompressScheduleSettings(fields);
                    break;
            } //switch
        } //SetWeekDayOption


        //gets ---------------------------------------------------------------------------------
        public static bool GetMondayChecked(string compressedSchedule) {
            // Monday is field 4. The day getters run through field 10 for Sunday, in the same
            // order GetScheduleSettings writes them.
            string[] fields = compressedSchedule.Split(SCHEDULE_SEPERATOR[0]);
            switch(fields[0]) {
                case "0":
                    return fields[4].ToLower() == "true";
            } //switch
            return false;
        } //GetMondayChecked


        //sets ---------------------------------------------------------------------------------
        public static void SetMondayChecked(bool val, ref string compressedSchedule) {
            // Sets the Monday flag, field 4, as "True" or "False".
            string[] fields = compressedSchedule.Split(SCHEDULE_SEPERATOR[0]);
            switch(fields[0]) {
                case "0":
                    fields[4] = val.ToString();
                    compressedSchedule = CompressScheduleSettings(fields);
                    break;
            } //switch
        } //SetMondayChecked


        //gets ---------------------------------------------------------------------------------
        public static bool GetTuesdayChecked(string compressedSchedule) {
            // Tuesday is field 5.
            string[] fields = compressedSchedule.Split(SCHEDULE_SEPERATOR[0]);
            switch(fields[0]) {
                case "0":
                    return fields[5].ToLower() == "true";
            } //switch
            return false;
        } //GetTuesdayChecked



        //sets ---------------------------------------------------------------------------------
        public static void SetTuesdayChecked(bool val, ref string compressedSchedule) {
            // Sets the Tuesday flag, field 5.
            string[] fields = compressedSchedule.Split(SCHEDULE_SEPERATOR[0]);
            switch(fields[0]) {
                case "0":
                    fields[5] = val.ToString();
                    compressedSchedule = CompressScheduleSettings(fields);
                    break;
            } //switch
        } //SetTuesdayChecked


        //gets ---------------------------------------------------------------------------------
        public static bool GetWednesdayChecked(string compressedSchedule) {
            // Wednesday is field 6.
            string[] fields = compressedSchedule.Split(SCHEDULE_SEPERATOR[0]);
            switch(fields[0]) {
                case "0":
                    return fields[6].ToLower() == "true";
            } //switch
            return false;
        } //GetWednesdayChecked


        //sets ---------------------------------------------------------------------------------
        public static void SetWednesdayChecked(bool val, ref string compressedSchedule) {
            // Sets the Wednesday flag, field 6.
            string[] fields = compressedSchedule.Split(SCHEDULE_SEPERATOR[0]);
            switch(fields[0]) {
                case "0":
                    fields[6] = val.ToString();
                    compressedSchedule = CompressScheduleSettings(fields);
                    break;
            } //switch
        } //SetWednesdayChecked


        //gets ---------------------------------------------------------------------------------
        public static bool GetThursdayChecked(string compressedSchedule) {
            // Thursday is field 7.
            string[] fields = compressedSchedule.Split(SCHEDULE_SEPERATOR[0]);
            switch(fields[0]) {
                case "0":
                    return fields[7].ToLower() == "true";
            } //switch
            return false;
        } //GetThursdayChecked


        //sets ---------------------------------------------------------------------------------
        public static void SetThursdayChecked(bool val, ref string compressedSchedule) {
            // Sets the Thursday flag, field 7.
            string[] fields = compressedSchedule.Split(SCHEDULE_SEPERATOR[0]);
            switch(fields[0]) {
                case "0":
                    fields[7] = val.ToString();
                    compressedSchedule = CompressScheduleSettings(fields);
                    break;
            } //switch
        } //SetThursdayChecked


        //gets ---------------------------------------------------------------------------------
        public static bool GetFridayChecked(string compressedSchedule) {
            // Friday is field 8.
            string[] fields = compressedSchedule.Split(SCHEDULE_SEPERATOR[0]);
            switch(fields[0]) {
                case "0":
                    return fields[8].ToLower() == "true";
            } //switch
            return false;
        } //GetFridayChecked


        //sets ---------------------------------------------------------------------------------
        public static void SetFridayChecked(bool val, ref string compressedSchedule) {
            // Sets the Friday flag, field 8.
            string[] fields = compressedSchedule.Split(SCHEDULE_SEPERATOR[0]);
            switch(fields[0]) {
                case "0":
                    fields[8] = val.ToString();
                    compressedSchedule = CompressScheduleSettings(fields);
                    break;
            } //switch
        } //SetFridayChecked


        //gets ---------------------------------------------------------------------------------
        public static bool GetSaturdayChecked(string compressedSchedule) {
            // Saturday is field 9.
            string[] fields = compressedSchedule.Split(SCHEDULE_SEPERATOR[0]);
            switch(fields[0]) {
                case "0":
                    return fields[9].ToLower() == "true";
            } //switch
            return false;
        } //GetSaturdayChecked


        //sets ---------------------------------------------------------------------------------
        public static void SetSaturdayChecked(bool val, ref string compressedSchedule) {
            // Sets the Saturday flag, field 9.
            string[] fields = compressedSchedule.Split(SCHEDULE_SEPERATOR[0]);
            switch(fields[0]) {
                case "0":
                    fields[9] = val.ToString();
                    compressedSchedule = CompressScheduleSettings(fields);
                    break;
            } //switch
        } //SetSaturdayChecked


        //gets ---------------------------------------------------------------------------------
        public static bool GetSundayChecked(string compressedSchedule) {
            // Sunday is field 10, the last day field, just before the date.
            string[] fields = compressedSchedule.Split(SCHEDULE_SEPERATOR[0]);
            switch(fields[0]) {
                case "0":
                    return fields[10].ToLower() == "true";
            } //switch
            return false;
        } //GetSundayChecked


        //sets ---------------------------------------------------------------------------------
        public static void SetSundayChecked(bool val, ref string compressedSchedule) {
            // Sets the Sunday flag, field 10.
            string[] fields = compressedSchedule.Split(SCHEDULE_SEPERATOR[0]);
            switch(fields[0]) {
                case "0":
                    fields[10] = val.ToString();
                    compressedSchedule = CompressScheduleSettings(fields);
                    break;
            } //switch
        } //SetSundayChecked


        //gets ---------------------------------------------------------------------------------
        public static string GetDate(string compressedSchedule) {
            // Reads the same field 11 as GetScheduleDate and returns the same result.
            string[] fields = compressedSchedule.Split(SCHEDULE_SEPERATOR[0]);
            switch(fields[0]) {
                case "0":
                    return fields[11];
            } //switch
            return "";
        } //GetDate



        //sets ---------------------------------------------------------------------------------
        public static void SetDate(string val, ref string compressedSchedule) {
            // Writes field 11 exactly as SetScheduleDate does; dateTimePicker_TextChanged uses it
            // to store the picker text.
            string[] fields = compressedSchedule.Split(SCHEDULE_SEPERATOR[0]);
            switch(fields[0]) {
                case "0":
                    fields[11] = val;
                    compressedSchedule = CompressScheduleSettings(fields);
                    break;
            } //switch
        } //SetDate
    } //Scheduler

} //namespace CymeRel

using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace CymeRel
{
	/// <summary>
	/// Progress window. StartThread shows it on a thread of its own, so that the caller goes on
	/// working and sets ProgressValue; once Ready, it closes itself when the value reaches the
	/// maximum. Its thread does not keep the process alive.
	/// </summary>
	public class Work : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelCaption;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Timer timer;
		private int maximum;
		private volatile int progressValue = 0;
		private volatile bool ready = false;

		public Work(string caption, int maximum, int width)
		{
			this.maximum = maximum;
			InitializeComponent(caption, width);
		}

		public bool Ready
		{
			get { return ready; }
			set { ready = value; }
		}

		/// <summary>
		/// The last value set.
		/// </summary>
		public int ProgressValue
		{
			get { return progressValue; }
			set { progressValue = value; }
		}

		public void StartThread()
		{
			Thread thread = new Thread(new ThreadStart(Run));
			thread.IsBackground = true;
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
		}

		private void Run()
		{
			Application.Run(this);
		}

		private void timer_Tick(object sender, System.EventArgs e)
		{
			progressBar.Value = Math.Max(0, Math.Min(maximum, progressValue));
			if (ready && progressValue >= maximum)
				Close();
		}

		private void InitializeComponent(string caption, int width)
		{
			this.labelCaption = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.timer = new System.Windows.Forms.Timer();
			this.SuspendLayout();
			this.labelCaption.Location = new System.Drawing.Point(12, 12);
			this.labelCaption.Size = new System.Drawing.Size(width - 24, 18);
			this.labelCaption.Text = caption;
			this.progressBar.Location = new System.Drawing.Point(12, 36);
			this.progressBar.Size = new System.Drawing.Size(width - 24, 18);
			this.progressBar.Maximum = Math.Max(1, maximum);
			this.timer.Interval = 100;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			this.timer.Start();
			this.ClientSize = new System.Drawing.Size(width, 66);
			this.Controls.Add(this.labelCaption);
			this.Controls.Add(this.progressBar);
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "Work";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = caption;
			this.TopMost = true;
			this.ResumeLayout(false);
		}
	}
}

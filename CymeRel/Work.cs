using System;
using System.Drawing;
using System.Windows.Forms;

namespace CymeRel
{
	/// <summary>
	/// Progress window. StartThread shows it on the caller's thread, which goes on working and
	/// sets ProgressValue; each value repaints the bar, and once Ready the window closes itself
	/// when the value reaches the maximum. Only one thread runs a message loop under Mono.
	/// </summary>
	public class Work : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelCaption;
		private System.Windows.Forms.ProgressBar progressBar;
		private int maximum;
		private int progressValue = 0;
		private bool ready = false;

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
			set
			{
				progressValue = value;
				progressBar.Value = Math.Max(0, Math.Min(progressBar.Maximum, value));
				if (ready && value >= maximum)
					Close();
				else if (Visible)
					Refresh();
			}
		}

		public void StartThread()
		{
			Show();
			Application.DoEvents();
		}

		private void InitializeComponent(string caption, int width)
		{
			this.labelCaption = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			this.labelCaption.Location = new System.Drawing.Point(12, 12);
			this.labelCaption.Size = new System.Drawing.Size(width - 24, 18);
			this.labelCaption.Text = caption;
			this.progressBar.Location = new System.Drawing.Point(12, 36);
			this.progressBar.Size = new System.Drawing.Size(width - 24, 18);
			this.progressBar.Maximum = Math.Max(1, maximum);
			this.Controls.Add(this.labelCaption);
			this.Controls.Add(this.progressBar);
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "Work";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = caption;
			this.ClientSize = new System.Drawing.Size(width, 66);
			this.TopMost = true;
			this.ResumeLayout(false);
		}
	}
}

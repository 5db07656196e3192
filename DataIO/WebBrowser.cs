/*
 * User control that shows a page in the ActiveX web browser and reloads it on a timer. With a
 * positive refreshRateSec the constructor loads the page and starts the timer; otherwise the
 * control stays blank and the timer stays stopped. DisplayPage does nothing for an empty URL or
 * when WebIO reports no connection.
 */
using System;
using System.Windows.Forms;
using AxSHDocVw;

namespace DataIO
{
	public class WebBrowser : System.Windows.Forms.UserControl
	{
		private AxSHDocVw.AxWebBrowser axWebBrowser;
		private System.Windows.Forms.Timer timer;
		private System.ComponentModel.IContainer components;

		private string url = "www.adserver.example/ad.html";
		public WebBrowser(int refreshRateSec):base()
		{
			InitializeComponent();
			if(refreshRateSec > 0)
			{
				DisplayPage(url);
				// Converts seconds to milliseconds, e.g. 60 gives 60000, replacing the 30000 set
				// in InitializeComponent.
				timer.Interval = refreshRateSec*1000;
				timer.Start();
			}
		}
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
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WebBrowser));
			this.axWebBrowser = new AxSHDocVw.AxWebBrowser();
			this.timer = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.axWebBrowser)).BeginInit();
			this.SuspendLayout();
			// 
			// axWebBrowser
			// 
			this.axWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.axWebBrowser.Enabled = true;
			this.axWebBrowser.Location = new System.Drawing.Point(0, 0);
			this.axWebBrowser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWebBrowser.OcxState")));
			this.axWebBrowser.Size = new System.Drawing.Size(384, 240);
			this.axWebBrowser.TabIndex = 0;
			// 
			// timer
			// 
			this.timer.Interval = 30000;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// WebBrowser
			// 
			this.Controls.Add(this.axWebBrowser);
			this.Name = "WebBrowser";
			this.Size = new System.Drawing.Size(384, 240);
			((System.ComponentModel.ISupportInitialize)(this.axWebBrowser)).EndInit();
			this.ResumeLayout(false);
		}
		public enum ieScrollBars {
			None = 0,
			Always = 1,
			Auto = 2
		}
		public void DisplayPage()
		{
			DisplayPage(url);
		}
		public void DisplayPage(string url)
		{
			if(url == "")
				return;
			if(!WebIO.IsConnectedToInternet())
				return;
			try 
			{
				//Activate wait cursor
				Cursor.Current = Cursors.WaitCursor;
				// One null is passed by reference for each optional Navigate argument.
				object noVal=null;    //used for optional parameters
				axWebBrowser.Navigate(url,ref noVal,ref noVal,ref noVal,ref noVal);
			}
			finally 
			{
				//set to default cursor
				Cursor.Current = Cursors.Default;
			}
		}

		private void timer_Tick(object sender, System.EventArgs e)
		{
			DisplayPage(url);
		}

	}
}

// Stand-in for AxSHDocVw.AxWebBrowser, Internet Explorer's ActiveX control, which does not exist
// under Mono. It keeps the page it was sent to and shows its address; it renders no HTML.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AxSHDocVw
{
	public class AxWebBrowser : Control, ISupportInitialize
	{
		private AxHost.State ocxState;
		private string locationURL = "";

		public AxHost.State OcxState
		{
			get { return ocxState; }
			set { ocxState = value; }
		}

		public string LocationURL
		{
			get { return locationURL; }
		}

		public void Navigate(string url, ref object flags, ref object targetFrameName, ref object postData, ref object headers)
		{
			locationURL = url;
			Invalidate();
		}

		public void BeginInit() {}

		public void EndInit() {}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			e.Graphics.DrawString(locationURL, Font, SystemBrushes.ControlText, 2, 2);
		}
	}
}

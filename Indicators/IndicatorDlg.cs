using System;
using System.Windows.Forms;

namespace Indicators
{
	/// <summary>
	/// Base dialog of the indicators. UniqueName tells one indicator of a chart from another and
	/// GraphViewMethod says where it is drawn: "VIEW_ON_STOCK_GRAPH" or "VIEW_ON_NEW_GRAPH".
	/// </summary>
	public class IndicatorDlg : System.Windows.Forms.Form
	{
		private string uniqueName = "";
		private string graphViewMethod = "";

		public IndicatorDlg()
		{
		}

		public string UniqueName
		{
			get { return uniqueName; }
			set { uniqueName = value; }
		}

		public string GraphViewMethod
		{
			get { return graphViewMethod; }
			set { graphViewMethod = value; }
		}

		/// <summary>
		/// Keeps the settings shown when the dialog opens, so that Cancel can go back to them.
		/// </summary>
		public virtual void StoreInitialSetup()
		{
		}

		public virtual void RestoreInitialSetup()
		{
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}
	}
}

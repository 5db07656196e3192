/*
 * Dialog that shows the settings held in a SystemConfig and, when OK is pressed, writes them back
 * into it as strings. ShowSettings fills the controls once at construction. Numeric texts are
 * clamped into each control's range, and unreadable ones are replaced by the defaults. A boolean
 * counts as true only for "true" in any case. buttonOK_Click decides whether a graph height
 * changed before it stores the new values, and Cancel writes nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VirtualFileSystem
{
	/// <summary>
	/// Edits the settings of the shared SystemConfig. Nothing changes until OK. UpdateChartsNow
	/// tells whether the graph heights changed, so open charts are laid out again.
	/// </summary>
	public class Config : System.Windows.Forms.Form
	{
		private SystemConfig systemConfig;
		private bool updateChartsNow = false;

		private System.Windows.Forms.Label labelLiveRefreshRate;
		private System.Windows.Forms.NumericUpDown numericLiveRefreshRate;
		private System.Windows.Forms.CheckBox checkBoxLiveTradingHoursUpdate;
		private System.Windows.Forms.Label labelTimeOut;
		private System.Windows.Forms.NumericUpDown numericTimeOut;
		private System.Windows.Forms.CheckBox checkBoxCloseManagerAfterDownload;
		private System.Windows.Forms.CheckBox checkBoxUseProxy;
		private System.Windows.Forms.Label labelProxyAddress;
		private System.Windows.Forms.TextBox textBoxProxyAddress;
		private System.Windows.Forms.Label labelProxyPort;
		private System.Windows.Forms.TextBox textBoxProxyPort;
		private System.Windows.Forms.Label labelPrimaryGraphHeight;
		private System.Windows.Forms.NumericUpDown numericPrimaryGraphHeight;
		private System.Windows.Forms.Label labelSecondaryGraphHeight;
		private System.Windows.Forms.NumericUpDown numericSecondaryGraphHeight;
		private System.Windows.Forms.GroupBox groupBoxChartStartup;
		private System.Windows.Forms.CheckBox[] checkBoxChartStartup;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		public Config(SystemConfig systemConfig)
		{
			this.systemConfig = systemConfig;
			InitializeComponent();
			ShowSettings();
		}

		public Config(ref SystemConfig systemConfig) : this(systemConfig)
		{
		}

		public bool UpdateChartsNow
		{
			get { return updateChartsNow; }
		}

		/// <summary>
		/// The chart start-up flags are "open:high:low:close", each "true" or "false".
		/// </summary>
		private static bool ChartStartupFlag(SystemConfig systemConfig, int index)
		{
			// Flags are split at the first character of SEPERATOR, trimmed and compared without
			// regard to case. A missing flag counts as false, e.g. "true" alone gives false for
			// index 1.
			string[] flags = systemConfig.ChartStartup.Split(SystemConfig.SEPERATOR[0]);
			return index < flags.Length && flags[index].Trim().ToLower() == "true";
		}

		public static bool ShowOpen(SystemConfig systemConfig)  { return ChartStartupFlag(systemConfig, 0); }
		public static bool ShowHigh(SystemConfig systemConfig)  { return ChartStartupFlag(systemConfig, 1); }
		public static bool ShowLow(SystemConfig systemConfig)   { return ChartStartupFlag(systemConfig, 2); }
		public static bool ShowClose(SystemConfig systemConfig) { return ChartStartupFlag(systemConfig, 3); }

		private static decimal ToDecimal(string value, decimal defaultValue, NumericUpDown range)
		{
			// Clamps because setting Value outside the control's range throws. With range 1 to
			// 600, "900" gives 600 and "0" gives 1, a null text converts to 0 and gives 1, and
			// "abc" fails and gives defaultValue.
			try { return Math.Min(range.Maximum, Math.Max(range.Minimum, Convert.ToDecimal(value))); }
			catch { return defaultValue; }
		}

		private void ShowSettings()
		{
			numericLiveRefreshRate.Value = ToDecimal(systemConfig.LiveRefreshRate, Convert.ToDecimal(SystemConfig.DEFAULT_LIVE_REFRESH_RATE), numericLiveRefreshRate);
			// These settings must not be null, since ToLower is called on them.
			checkBoxLiveTradingHoursUpdate.Checked = systemConfig.LiveTradingHoursUpdate.ToLower() == "true";
			numericTimeOut.Value = ToDecimal(systemConfig.TimeOutSeconds, Convert.ToDecimal(SystemConfig.DEFAULT_TIME_OUT), numericTimeOut);
			checkBoxCloseManagerAfterDownload.Checked = systemConfig.CloseManagerAfterDownload.ToLower() == "true";
			checkBoxUseProxy.Checked = systemConfig.UseProxy.ToLower() == "true";
			textBoxProxyAddress.Text = systemConfig.ProxyAddress;
			textBoxProxyPort.Text = systemConfig.ProxyPort;
			numericPrimaryGraphHeight.Value = ToDecimal(systemConfig.PrimaryGraphHeight, Convert.ToDecimal(SystemConfig.DEFAULT_PRIMARY_GRAPH_HEIGHT), numericPrimaryGraphHeight);
			numericSecondaryGraphHeight.Value = ToDecimal(systemConfig.SecondaryGraphHeight, Convert.ToDecimal(SystemConfig.DEFAULT_SECONDARY_GRAPH_HEIGHT), numericSecondaryGraphHeight);
			// Box i shows flag i, so the box order must match the flag order.
			for (int i = 0; i < checkBoxChartStartup.Length; i++)
				checkBoxChartStartup[i].Checked = ChartStartupFlag(systemConfig, i);
		}

		/// <summary>
		/// Stores every control's value into systemConfig; the OK button's DialogResult closes the
		/// dialog.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// The heights are read and compared before the settings are overwritten. The
			// comparison is of text, so a stored "0300" against a new "300" counts as a change.
			string primaryGraphHeight = numericPrimaryGraphHeight.Value.ToString();
			string secondaryGraphHeight = numericSecondaryGraphHeight.Value.ToString();
			updateChartsNow = primaryGraphHeight != systemConfig.PrimaryGraphHeight ||
				secondaryGraphHeight != systemConfig.SecondaryGraphHeight;

			systemConfig.LiveRefreshRate = numericLiveRefreshRate.Value.ToString();
			// Writes lowercase "true" or "false", the form that ShowSettings and ChartStartupFlag
			// read back.
			systemConfig.LiveTradingHoursUpdate = checkBoxLiveTradingHoursUpdate.Checked.ToString().ToLower();
			systemConfig.TimeOutSeconds = numericTimeOut.Value.ToString();
			systemConfig.CloseManagerAfterDownload = checkBoxCloseManagerAfterDownload.Checked.ToString().ToLower();
			systemConfig.UseProxy = checkBoxUseProxy.Checked.ToString().ToLower();
			// The proxy texts are trimmed and saved even while the proxy box is unchecked.
			systemConfig.ProxyAddress = textBoxProxyAddress.Text.Trim();
			systemConfig.ProxyPort = textBoxProxyPort.Text.Trim();
			systemConfig.PrimaryGraphHeight = primaryGraphHeight;
			systemConfig.SecondaryGraphHeight = secondaryGraphHeight;
			// With only Close checked, the result is false, false, false, true joined by
			// SEPERATOR.
			string chartStartup = "";
			for (int i = 0; i < checkBoxChartStartup.Length; i++)
				chartStartup += (i > 0 ? SystemConfig.SEPERATOR : "") + checkBoxChartStartup[i].Checked.ToString().ToLower();
			systemConfig.ChartStartup = chartStartup;
		}

		private void checkBoxUseProxy_CheckedChanged(object sender, System.EventArgs e)
		{
			// The address and port boxes can be edited only while the proxy box is checked.
			textBoxProxyAddress.Enabled = textBoxProxyPort.Enabled = checkBoxUseProxy.Checked;
		}

		/// <summary>
		/// The Minimum and Maximum set here are the range ToDecimal clamps stored values into.
		/// </summary>
		private static NumericUpDown NewNumeric(int minimum, int maximum, int x, int y)
		{
			NumericUpDown numeric = new NumericUpDown();
			numeric.Minimum = minimum;
			numeric.Maximum = maximum;
			numeric.Location = new Point(x, y);
			numeric.Size = new Size(70, 20);
			return numeric;
		}

		/// <summary>
		/// Labels start 3 pixels lower than the control on the same row, so their text lines up
		/// with it.
		/// </summary>
		private static Label NewLabel(string text, int x, int y)
		{
			Label label = new Label();
			label.Text = text;
			label.Location = new Point(x, y + 3);
			label.Size = new Size(190, 17);
			return label;
		}

		private static CheckBox NewCheckBox(string text, int x, int y)
		{
			CheckBox checkBox = new CheckBox();
			checkBox.Text = text;
			checkBox.Location = new Point(x, y);
			checkBox.Size = new Size(270, 20);
			return checkBox;
		}

		/// <summary>
		/// Rows are 26 pixels apart. The start-up boxes are created in the order Open, High, Low,
		/// Close, which is the flag order that ChartStartupFlag and buttonOK_Click use.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelLiveRefreshRate = NewLabel("Live refresh rate (minutes):", 12, 12);
			this.numericLiveRefreshRate = NewNumeric(1, 60, 210, 12);
			this.checkBoxLiveTradingHoursUpdate = NewCheckBox("Update live data in trading hours only", 12, 38);
			this.labelTimeOut = NewLabel("Download time-out (seconds):", 12, 64);
			this.numericTimeOut = NewNumeric(1, 600, 210, 64);
			this.checkBoxCloseManagerAfterDownload = NewCheckBox("Close the update manager after download", 12, 90);
			this.checkBoxUseProxy = NewCheckBox("Use a proxy server", 12, 116);
			this.checkBoxUseProxy.CheckedChanged += new System.EventHandler(this.checkBoxUseProxy_CheckedChanged);
			this.labelProxyAddress = NewLabel("Proxy address:", 30, 142);
			this.labelProxyAddress.Width = 95;
			this.textBoxProxyAddress = new TextBox();
			this.textBoxProxyAddress.Location = new Point(130, 142);
			this.textBoxProxyAddress.Size = new Size(150, 20);
			this.labelProxyPort = NewLabel("Port:", 30, 168);
			this.labelProxyPort.Width = 95;
			this.textBoxProxyPort = new TextBox();
			this.textBoxProxyPort.Location = new Point(130, 168);
			this.textBoxProxyPort.Size = new Size(60, 20);
			this.labelPrimaryGraphHeight = NewLabel("Price graph height (pixels):", 12, 194);
			this.numericPrimaryGraphHeight = NewNumeric(50, 1000, 210, 194);
			this.labelSecondaryGraphHeight = NewLabel("Indicator graph height (pixels):", 12, 220);
			this.numericSecondaryGraphHeight = NewNumeric(20, 1000, 210, 220);
			this.groupBoxChartStartup = new GroupBox();
			this.groupBoxChartStartup.Text = "Chart shows at start-up";
			this.groupBoxChartStartup.Location = new Point(12, 248);
			this.groupBoxChartStartup.Size = new Size(270, 46);
			string[] names = { "Open", "High", "Low", "Close" };
			this.checkBoxChartStartup = new CheckBox[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				this.checkBoxChartStartup[i] = NewCheckBox(names[i], 8 + 64 * i, 18);
				this.checkBoxChartStartup[i].Size = new Size(60, 20);
				this.groupBoxChartStartup.Controls.Add(this.checkBoxChartStartup[i]);
			}
			this.buttonOK = new Button();
			this.buttonOK.Text = "OK";
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Location = new Point(126, 306);
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			this.buttonCancel = new Button();
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new Point(207, 306);
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new Size(294, 340);
			this.Controls.AddRange(new Control[] {
				this.labelLiveRefreshRate, this.numericLiveRefreshRate, this.checkBoxLiveTradingHoursUpdate,
				this.labelTimeOut, this.numericTimeOut, this.checkBoxCloseManagerAfterDownload,
				this.checkBoxUseProxy, this.labelProxyAddress, this.textBoxProxyAddress,
				this.labelProxyPort, this.textBoxProxyPort, this.labelPrimaryGraphHeight,
				this.numericPrimaryGraphHeight, this.labelSecondaryGraphHeight,
				this.numericSecondaryGraphHeight, this.groupBoxChartStartup,
				this.buttonOK, this.buttonCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Config";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Config";
		}
	}
}

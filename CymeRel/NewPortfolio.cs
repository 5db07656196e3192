/*
 * Collects a portfolio name in a modal dialog, checks it and creates the portfolio under the
 * holder given to the constructor. OK passes the trimmed text to AddPortfolio. AddPortfolio runs
 * CheckName and either shows the refusal or hands the name to BasicStocks. Only success sets
 * DialogResult, so the dialog stays open after a refused name. Callers read NewPortfolioFolder
 * afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using VirtualFileSystem;

namespace CymeRel
{
	/// <summary>
	/// Asks for the name of a new portfolio and adds it, with its directory, to the portfolio
	/// holder. An empty, illegal or existing name is refused.
	/// </summary>
	public class NewPortfolio : System.Windows.Forms.Form
	{
		private Folder holder;
		private Folder newPortfolioFolder = null;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		public NewPortfolio(ref Folder holder)
		{
			this.holder = holder;
			InitializeComponent();
		}

		/// <summary>
		/// The portfolio added on OK, or null.
		/// </summary>
		public Folder NewPortfolioFolder
		{
			get { return newPortfolioFolder; }
		}

		/// <summary>
		/// Why the name cannot be used, or "" when it can.
		/// </summary>
		public string CheckName(string name)
		{
			if (name == "")
				return "Enter a name for the portfolio.";
			string illegal = NewSymbol.ValidateFilename(name);
			if (illegal != "")
				return "The following character is illegal:\n" + illegal;
			// Duplicates are found case-insensitively: with 'Tech' existing, 'TECH' is refused.
			foreach (Folder folder in holder.subFolders)
				if (folder.VirtualFolderName.ToLower() == name.ToLower())
					return "A portfolio named '" + name + "' already exists.";
			return "";
		}

		/// <summary>
		/// Adds the portfolio, or says why it cannot; true when it was added.
		/// </summary>
		public bool AddPortfolio(string name)
		{
			string message = CheckName(name);
			if (message != "")
			{
				MessageBox.Show(message, "New Portfolio", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			// BasicStocks is built on the executable's directory, and the folder it returns is
			// kept for NewPortfolioFolder.
			BasicStocks stocks = new BasicStocks(Path.GetDirectoryName(Application.ExecutablePath), holder);
			newPortfolioFolder = stocks.AddPortfolio(holder, name);
			return true;
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// On failure DialogResult stays unset, which keeps the dialog open for another try.
			if (AddPortfolio(textBoxName.Text.Trim()))
				DialogResult = DialogResult.OK;
		}

		private void InitializeComponent()
		{
			this.labelName = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.labelName.Location = new System.Drawing.Point(12, 15);
			this.labelName.Size = new System.Drawing.Size(90, 16);
			this.labelName.Text = "Portfolio name:";
			this.textBoxName.Location = new System.Drawing.Point(105, 12);
			this.textBoxName.Size = new System.Drawing.Size(170, 20);
			this.textBoxName.Name = "textBoxName";
			this.buttonOK.Location = new System.Drawing.Point(119, 45);
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(200, 45);
			this.buttonCancel.Text = "Cancel";
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(287, 80);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewPortfolio";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "New Portfolio";
			this.ResumeLayout(false);
		}
	}
}

using System;
using System.Windows.Forms;

namespace CymeRel
{
	/// <summary>
	/// Shows the status server's messages: at once, or kept until the user asks for them.
	/// MessageAvailable is raised when a message starts to wait.
	/// </summary>
	public class Messaging
	{
		public delegate void MessageAvailableHandler();
		public event MessageAvailableHandler MessageAvailable;

		private string waitingMessage = "";

		public Messaging()
		{
		}

		public void DisplayMessageNow(string message)
		{
			MessageBox.Show(message, "CymeRel", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		public void WaitingMessage(string message)
		{
			waitingMessage = message;
			if (MessageAvailable != null)
				MessageAvailable();
		}

		/// <summary>
		/// Shows the waiting message once; nothing when none waits.
		/// </summary>
		public void DisplayWaitingMessage()
		{
			if (waitingMessage == "")
				return;
			string message = waitingMessage;
			waitingMessage = "";
			DisplayMessageNow(message);
		}
	}
}

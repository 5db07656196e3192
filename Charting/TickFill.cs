namespace Charting
{
	/// <summary>
	/// Summary description for TickFill.
	/// </summary>
	public class TickFill
	{
		/// <summary>
		/// Has no members; constructing it does nothing.
		/// </summary>
		public TickFill()
		{	}
	}
}

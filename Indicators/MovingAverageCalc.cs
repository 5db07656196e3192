using Matrix;

namespace Indicators
{
	public partial class MovingAverage
	{
		/// <summary>
		/// The average over the period that the dialog holds.
		/// </summary>
		private MatrixFloat CalcMovingAverage(MatrixFloat data)
		{
			return IndMath.MovingAverage(data, periodControl.Period);
		}
	}
}

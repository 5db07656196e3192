/*
 * Element-wise helpers over single-column MatrixFloat series. Each static method allocates a new
 * result with the input's row count and writes only into that result, reading the input without
 * changing it. Gain gives each row's ratio to the row before it. Add and Multiply shift or scale a
 * series by a constant or by a second series. MovingAverage keeps a running window sum.
 */
using Matrix;
namespace Indicators {
	public class IndMath{
		public IndMath(){}
		public static MatrixFloat Gain(MatrixFloat data){
		MatrixFloat result = new MatrixFloat (data.DimX, 1);
		int Nx = data.DimX;
		for (int dx = 1;dx<Nx;dx++){
			// A zero previous value gives a ratio of 1 rather than a division by zero; otherwise 2
			// followed by 3 gives 1.5.
			if (data.data[dx-1] == 0) result.data[dx] = 1;
			else result.data[dx] = data.data[dx] / data.data[dx-1];
		}
		return result;
		}

		public static MatrixFloat Add(MatrixFloat data, float val) {
		MatrixFloat result = new MatrixFloat (data.DimX, 1);
		int Nx = data.DimX;
		for (int dx = 1;dx<Nx;dx++){
			result.data[dx] = data.data[dx] + val;
		}
		return result;
		}
		public static MatrixFloat Add(MatrixFloat data1, MatrixFloat data2) {
		MatrixFloat result = new MatrixFloat (data1.DimX, 1);
		// The length comes from data1 alone, so data2 needs at least as many rows.
		int Nx = data1.DimX;
		for (int dx = 1;dx<Nx;dx++){
			result.data[dx] = data1.data[dx] + data2.data[dx];
		}
		return result;
		}
		public static MatrixFloat Multiply(MatrixFloat data, float val) {
		MatrixFloat result = new MatrixFloat (data.DimX, 1);
		int Nx = data.DimX;
		for (int dx = 1;dx<Nx;dx++){
			result.data[dx] = data.data[dx] * val;
		}
		return result;
		}

		/// <summary>
		/// Simple moving average over period rows, as long as its input. The first rows, with
		/// fewer than period values behind them, average the values there are.
		/// </summary>
		public static MatrixFloat MovingAverage(MatrixFloat data, int period) {
		MatrixFloat result = new MatrixFloat (data.DimX, 1);
		int Nx = data.DimX;
		float sum = 0;
		if (period < 1) period = 1;
		for (int dx = 0;dx<Nx;dx++){
			sum += data.data[dx];
			if (dx >= period) sum -= data.data[dx-period];
			// With period 3 and data 1, 2, 3, 4, the outputs are 1, 1.5, 2, then (10-1)/3 = 3.
			result.data[dx] = sum / System.Math.Min(dx+1, period);
		}
		return result;
		}
	}
}

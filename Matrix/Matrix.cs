using System;

namespace Matrix
{
	/// <summary>
	/// A window of rows: dx rows from row x.
	/// </summary>
	public struct ROI
	{
		public int x;
		public int dx;

		public ROI(int x, int dx)
		{
			this.x = x;
			this.dx = dx;
		}
	}

	/// <summary>
	/// A rows by columns matrix stored column after column in data, so cell (row, col) is
	/// data[row + col*DimX]. SetROI narrows the rows that Copy reads and writes.
	/// </summary>
	public class MatrixBase<T>
	{
		public T[] data = new T[0];
		protected int dimX = 0;
		protected int dimY = 0;
		protected ROI roi;

		public MatrixBase() {}

		public MatrixBase(int dimX, int dimY)
		{
			this.dimX = dimX;
			this.dimY = dimY;
			data = new T[dimX * dimY];
			ClearROI();
		}

		public int DimX
		{
			get { return dimX; }
		}

		public void SetROI(int startIndex, int blockSize)
		{
			roi = new ROI(startIndex, blockSize);
		}

		public void ClearROI()
		{
			roi = new ROI(0, dimX);
		}

		public ROI GetROI()
		{
			return roi;
		}

		/// <summary>
		/// Copies the rows in the window of src into this matrix, starting at the first row of
		/// this window.
		/// </summary>
		public void Copy<M>(ref M src) where M : MatrixBase<T>
		{
			for (int col = 0; col < dimY && col < src.dimY; col++)
				Array.Copy(src.data, src.roi.x + col * src.dimX, data, roi.x + col * dimX, src.roi.dx);
		}

		/// <summary>
		/// Reverses the order of the rows.
		/// </summary>
		public void MirrorY()
		{
			for (int col = 0; col < dimY; col++)
				Array.Reverse(data, col * dimX, dimX);
		}

		public void Fill(T value)
		{
			for (int i = 0; i < data.Length; i++)
				data[i] = value;
		}
	}

	public class MatrixInt : MatrixBase<int>
	{
		public MatrixInt(int dimX, int dimY) : base(dimX, dimY) {}
	}

	public class MatrixLongInt : MatrixBase<long>
	{
		public MatrixLongInt(int dimX, int dimY) : base(dimX, dimY) {}
	}

	public class MatrixFloat : MatrixBase<float>
	{
		public MatrixFloat() {}

		public MatrixFloat(int dimX, int dimY) : base(dimX, dimY) {}

		/// <summary>
		/// Takes the size and the values of source.
		/// </summary>
		public void ConvertToFloat(MatrixLongInt source)
		{
			dimX = source.DimX;
			dimY = source.data.Length / Math.Max(1, source.DimX);
			data = new float[source.data.Length];
			for (int i = 0; i < data.Length; i++)
				data[i] = source.data[i];
			ClearROI();
		}
	}
}

using System;
using System.IO;
using Matrix;
using StockData;
using VirtualFileSystem;
using Xunit;

namespace CymeRel.Tests
{
	public class DataTests
	{
		[Fact]
		public void MatrixWindowCopyAndMirror()
		{
			MatrixInt source = new MatrixInt(4, 2);
			for (int i = 0; i < 8; i++) source.data[i] = i + 1;
			MatrixInt target = new MatrixInt(3, 2);
			source.SetROI(2, 2);
			target.SetROI(1, 2);
			target.Copy(ref source);
			Assert.Equal(new int[] { 0, 3, 4, 0, 7, 8 }, target.data);
			source.ClearROI();
			source.MirrorY();
			Assert.Equal(new int[] { 4, 3, 2, 1, 8, 7, 6, 5 }, source.data);
			Assert.Equal(4, source.GetROI().dx);
		}
	}
}

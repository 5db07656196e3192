/*
 * Implements a strip of picture-box tiles that the user reorders by dragging header images between
 * them. All tiles share static state: the grid list, the drag source, the leave flag and a counter
 * that numbers tiles as they are built. Each tile's number must equal its index in the shared
 * list, so ClearStaticVars must run before a new strip is built. A drag runs in a fixed order:
 * mouse-down on a filled tile starts it, leaving a tile records it as the source, and entering the
 * next tile moves contents one step at a time. On drop, items are packed leftward within their
 * grid type, every tile's appearance is restored, and AfterHeaderChange fires.
 */
using System;
using System.Drawing;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace CymeRel
{
	public class HeaderFormat : PictureBox
	{
		public delegate void AfterHeaderChangeHandler();
		public event AfterHeaderChangeHandler AfterHeaderChange;

		public const int USED_GRID = 0;
		public const int UN_USED_GRID = 1;
		
		private static HeaderFormat fromGrid = null;
		private static HeaderFormat toGrid = null;
		private static bool hasLeft = false;
		private static ArrayList grid = null;
		private static int counter = 0;
		
		private Bitmap headerImage = null;
		
		protected bool hasItem = false;
		private string header = null;
		private string selectedHeader = null;

		private int gridType;
		private int gridNum;

		private Cursor openHandCursor = null;
		private Cursor closeHandCursor = null;		

		private System.Windows.Forms.ImageList imageListHands;
		private System.ComponentModel.IContainer	components;

		public HeaderFormat(Color backgroundColor, int width, int height, ArrayList grid_, int gridType)
		{
			InitializeComponent();

			this.BackColor = backgroundColor;
			this.gridType = gridType;
			header = header;
			grid = grid_;
			// Tiles must be created in the same order they are added to the shared list.
			gridNum = counter ++;
			hasItem = false;

			BorderStyle = BorderStyle.Fixed3D;
			Height = height;
			Width = width;

			MouseDown += new MouseEventHandler(OnMouseDown);
			DragEnter += new DragEventHandler(OnDragEnter);
			DragDrop += new DragEventHandler(OnDragDrop);
			DragLeave += new System.EventHandler(OnDragLeave);
			MouseLeave += new System.EventHandler(OnMouseLeave);
			MouseEnter += new System.EventHandler(OnMouseEnter);

			this.AllowDrop = true;

			try
			{
				// Image 0 is the closed hand and image 1 the open hand. If building either fails,
				// both stay null.
				closeHandCursor = HandCursor(0);
				openHandCursor = HandCursor(1);
			}
			catch
			{
				openHandCursor = closeHandCursor = null;
			}
		}

		/// <summary>
		/// Made through an icon stream: Mono takes the handle given to Cursor(IntPtr) for an X
		/// cursor, which the icon handle of GetHicon is not (X11 BadCursor).
		/// </summary>
		private Cursor HandCursor(int index)
		{
			MemoryStream stream = new MemoryStream();
			Icon.FromHandle(((Bitmap)imageListHands.Images[index]).GetHicon()).Save(stream);
			stream.Position = 0;
			return new Cursor(stream);
		}

		public static void ClearStaticVars()
		{
			fromGrid = null;
			toGrid = null;
			hasLeft = false;
			grid = null;
			counter = 0;
		}

		public void SetHeaderImage(Bitmap headerImage, string header)
		{
			this.header = header;
			this.headerImage = headerImage;
			this.headerImage = headerImage;
		}

		public bool HasItem {
			get { return hasItem; }
		}

		public string Header {
			get { return header; }
		}

		public void OnDragDrop(Object sender, DragEventArgs e)
		{
			Cursor = Cursors.Default;
			hasLeft = false;

			// we have a winner
			Image = headerImage;

			RemoveBlanksToLeft();
			RestoreAppearance();

			if (AfterHeaderChange != null)
				AfterHeaderChange();
		}

		/// <summary>
		/// This only acts when another tile has just raised DragLeave. Entering a tile without
		/// leaving a source first does nothing.
		/// </summary>
		public void OnDragEnter(Object sender, DragEventArgs e)
		{
			if (hasLeft)
			{
				toGrid = this;

				MoveTile(fromGrid, toGrid);
				
				Refresh();

				if (e.Data.GetDataPresent(DataFormats.Bitmap))
				{
					Cursor = closeHandCursor;
					// Copy is allowed only when the dragged data holds a bitmap. OnMouseDown
					// supplies one.
					e.Effect = DragDropEffects.Copy;
				}
			}

			hasLeft = false;
		}

		public void OnDragLeave(Object sender, EventArgs e)
		{
			fromGrid = this;
			hasLeft = true;
		}

		protected override void OnGiveFeedback(GiveFeedbackEventArgs gfbEvent)
		{
			// Turning off the default drag cursors keeps the hand cursor set by OnMouseDown and
			// OnDragEnter on screen.
			gfbEvent.UseDefaultCursors = false;
		}

		public void OnMouseDown(Object sender, MouseEventArgs e)
		{
			if (hasItem)
			{
				Image = headerImage;
				Cursor = closeHandCursor;
				Refresh();
				DragDropEffects dde1 = DoDragDrop(Image, DragDropEffects.Copy);
			}
		}

		private void OnMouseLeave(Object sender, EventArgs e)
		{
			RemoveBlanksToLeft();
		}

		private void OnMouseEnter(Object sender, EventArgs e)
		{
			if (hasItem)
				Cursor = openHandCursor;
		}

		public void PutItem()
		{
			hasItem = true;
			Image = headerImage;
		}

		public static void RestoreAppearance()
		{
			for (int i = 0; i < grid.Count; i ++)
			{
				((HeaderFormat)grid[i]).Cursor = Cursors.Default;
				if (((HeaderFormat)grid[i]).HasItem)
					((HeaderFormat)grid[i]).Image = ((HeaderFormat)grid[i]).headerImage;
				else
					((HeaderFormat)grid[i]).Image = null;
			}
		}

		/// <summary>
		/// Repeats passes from right to left, swapping each filled tile with an empty left
		/// neighbour of the same grid type, until a pass makes no swap. For example, [empty, A,
		/// empty, B] becomes [A, empty, B, empty] after the first pass and [A, B, empty, empty]
		/// after the second.
		/// </summary>
		public static void RemoveBlanksToLeft()
		{
			bool stillMoving = true;
			while (stillMoving)
			{
				stillMoving = false;
				for (int i = grid.Count - 1; i > 0; i --)
					if (((HeaderFormat)grid[i]).HasItem && 
						!((HeaderFormat)grid[i - 1]).HasItem &&
						((HeaderFormat)grid[i]).gridType == ((HeaderFormat)grid[i - 1]).gridType)
						{
							SwapTiles(((HeaderFormat)grid[i]), ((HeaderFormat)grid[i - 1]));
							stillMoving = true;
						}
			}
		}

		/// <summary>
		/// The item travels through each tile in between, one step at a time. For example, source 2
		/// and destination 5 run SingleMoveTile on (2,3), (3,4) and (4,5). Source 5 and destination
		/// 2 run it on (5,4), (4,3) and (3,2). When the source equals the destination, neither loop
		/// runs.
		/// </summary>
		private static void MoveTile(HeaderFormat sourceTile, HeaderFormat destTile)
		{
			if (sourceTile.gridNum < destTile.gridNum - 1)
			{
				for (int i = sourceTile.gridNum; i < destTile.gridNum; i ++)
					SingleMoveTile(((HeaderFormat)grid[i]), ((HeaderFormat)grid[i + 1]));
			}
			else if (sourceTile.gridNum > destTile.gridNum - 1)
			{
				for (int i = sourceTile.gridNum; i > destTile.gridNum; i --)
					SingleMoveTile(((HeaderFormat)grid[i]), ((HeaderFormat)grid[i - 1]));
			}
			else if ((Math.Abs(sourceTile.gridNum - destTile.gridNum) == 1))
				SingleMoveTile(sourceTile, destTile);
		}

		private static void SingleMoveTile(HeaderFormat sourceTile, HeaderFormat destTile)
		{
			// Within one grid type, the item trades places with a filled neighbour or moves into
			// an empty one.
			if (sourceTile.gridType == destTile.gridType)
				if (destTile.hasItem)
					SwapTiles(destTile, sourceTile);
				else
					ShiftTile(sourceTile, destTile);
			else
				if (sourceTile.gridNum < destTile.gridNum)
				{
					// When the move crosses into another grid type, every tile from the source to
					// the end is shifted one place right, working from the end backwards.
					for (int i = grid.Count - 2; i >= sourceTile.gridNum; i --)
						ShiftTile(((HeaderFormat)grid[i]), ((HeaderFormat)grid[i + 1]));
				}
				else
				{
					for (int i = sourceTile.gridNum; i < grid.Count; i ++)
						ShiftTile(((HeaderFormat)grid[i]), ((HeaderFormat)grid[i - 1]));
				}
		}

		/// <summary>
		/// All five per-tile content fields are exchanged. Position fields (gridNum, gridType) stay
		/// with the tile.
		/// </summary>
		private static void SwapTiles(HeaderFormat tile1, HeaderFormat tile2)
		{
			Bitmap tmpImage = (Bitmap)tile1.Image;
			Bitmap tmpHeaderImage = tile1.headerImage;
			string tmpHeader = tile1.header;
			string tmpSelectedHeader = tile1.selectedHeader;
			bool tmpHasItem = tile1.HasItem;

			tile1.Image			= tile2.Image;
			tile1.headerImage	= tile2.headerImage;
			tile1.header		= tile2.header;
			tile1.selectedHeader = tile2.selectedHeader;
			tile1.hasItem		= tile2.HasItem;

			tile2.Image			= tmpImage;
			tile2.headerImage	= tmpHeaderImage;
			tile2.header		= tmpHeader;
			tile2.selectedHeader = tmpSelectedHeader;
			tile2.hasItem		= tmpHasItem;
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(HeaderFormat));
			this.imageListHands = new ImageList(this.components);
			// 
			// imageListHands
			// 
			this.imageListHands.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListHands.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListHands.ImageStream")));
			this.imageListHands.TransparentColor = System.Drawing.Color.Transparent;
		}

		/// <summary>
		/// Copies content to the destination and then empties the source's image and item flag. The
		/// source's header fields are left as they were.
		/// </summary>
		private static void ShiftTile(HeaderFormat sourceTile, HeaderFormat destTile)
		{
			destTile.Image			= sourceTile.Image;
			destTile.headerImage	= sourceTile.headerImage;
			destTile.header			= sourceTile.header;
			destTile.selectedHeader	= sourceTile.selectedHeader;
			destTile.hasItem		= sourceTile.HasItem;

			sourceTile.Image = null;
			sourceTile.hasItem = false;
		}
	}
}

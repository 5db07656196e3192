/*
 * Wraps a flat ToolBar holding a single button and turns that button into a drop-down trigger: a
 * mouse press inside the button shows the assigned context menu just under it. The properties pass
 * the image list, image index and tooltip through to the inner toolbar and button so the designer
 * can set them. The button's Pushed flag is the only state the two handlers share. MouseDown sets
 * it and invalidates the control, and the next Paint clears it, so the button looks pressed only
 * until the following repaint.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Charting
{
	/// <summary>
	/// Summary description for ToolbarDropDownButton.
	/// </summary>
	public class ToolbarDropDownButton : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ToolBar w_toolBar;
		private System.Windows.Forms.ToolBarButton w_toolBarButton;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Menu shown by the MouseDown handler; it stays null until ToolBarContextMenu is set.
		/// </summary>
		ContextMenu m_contextMenu   = null;

		/////////////////////////////

		public ToolbarDropDownButton()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.w_toolBar = new System.Windows.Forms.ToolBar();
			this.w_toolBarButton = new System.Windows.Forms.ToolBarButton();
			this.SuspendLayout();
			// 
			// w_toolBar
			// 
			this.w_toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.w_toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						 this.w_toolBarButton});
			this.w_toolBar.ButtonSize = new System.Drawing.Size(24, 20);
			this.w_toolBar.DropDownArrows = true;
			this.w_toolBar.Location = new System.Drawing.Point(0, 0);
			this.w_toolBar.Name = "w_toolBar";
			this.w_toolBar.ShowToolTips = true;
			this.w_toolBar.Size = new System.Drawing.Size(240, 28);
			this.w_toolBar.TabIndex = 12;
			this.w_toolBar.Wrappable = false;
			this.w_toolBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.On_toolBar_MouseDown);
			// 
			// w_toolBarButton
			// 
			this.w_toolBarButton.ImageIndex = 0;
			this.w_toolBarButton.ToolTipText = "Test ing";
			// 
			// ToolbarDropDownButton
			// 
			this.Controls.Add(this.w_toolBar);
			this.Name = "ToolbarDropDownButton";
			this.Size = new System.Drawing.Size(240, 40);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.On_ToolbarDropDownButton_Paint);
			this.ResumeLayout(false);

		}
		#endregion
		


        /// <summary>
        /// Visible to designer serialization so the menu can be assigned at design time; leaving it
        /// null turns the drop-down off.
        /// </summary>
        [ DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public ContextMenu ToolBarContextMenu
        {
            get { return m_contextMenu; }
            
			set { m_contextMenu = value; }
        }
        

		[ DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public ImageList ToolBarImageList
		{
			get { return w_toolBar.ImageList; }

			set { w_toolBar.ImageList = value; }
		}
        
        
		[ DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public int ToolBarImageIndex
		{
			get { return w_toolBarButton.ImageIndex; }

			set { w_toolBarButton.ImageIndex = value; }
		}
        
        
		[ DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string ToolBarToolTipText
		{
			get { return w_toolBarButton.ToolTipText; }

			set { w_toolBarButton.ToolTipText = value; }
		}

        public ToolBarButton ToolBarButton
        {
			get { return w_toolBarButton;}
		}

		private void On_toolBar_MouseDown(object sender, MouseEventArgs e)
		{
			// With no menu assigned, a press does nothing.
			if (m_contextMenu == null)
				return;
			
			// The event coordinates are relative to the toolbar, the same space as the button's
			// Rectangle, so presses on the empty part of the toolbar are ignored.
			if (w_toolBarButton.Rectangle.Contains(new Point(e.X, e.Y)) == false)
				return;			

			// While the button is still marked pressed, another press does not open the menu
			// again.
			if (w_toolBarButton.Pushed == false)
			{
				w_toolBarButton.Pushed = true;
				// The point is in toolbar coordinates, so the menu opens at the left edge, just
				// below the 20-pixel button height set in InitializeComponent.
				ToolBarContextMenu.Show(w_toolBar, new Point(0, 22));
				this.Invalidate();
			}
		}

		private void On_ToolbarDropDownButton_Paint(object sender, PaintEventArgs e)
		{
			// Every repaint of the control resets the button, which ends the pressed look set by
			// the MouseDown handler.
			w_toolBarButton.Pushed = false;
		}
	}
}

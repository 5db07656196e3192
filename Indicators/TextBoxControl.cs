/*
 * A labeled number field: a label docked on the left and a text box docked on the right, whose
 * text is checked as a float or an int against configurable bounds. The validation handler parses
 * the text. On a parse failure or an out-of-range value it shows an error dialog naming the active
 * bounds, then puts back the text saved by StoreInitialSetup. Callers store the text before
 * editing and can revert it with RestoreInitialSetup, for example on cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Indicators
{
	public class TextBoxControl : UserControl
	{
		private Label label;
		private TextBox textBox;

		private String startUpValue;			// Initial text box value
		
		private Container components = null;
		/// <summary>
		/// Each bound defaults to its type's extreme. The handler compares against these defaults
		/// to decide which limits the error message mentions.
		/// </summary>
		private float minValueFloat = float.MinValue;
		private float maxValueFloat = float.MaxValue;
		private int minValueInt = int.MinValue;
		private int maxValueInt = int.MaxValue;

		/// <summary>
		/// Selects which parser and which pair of bounds the validation handler uses.
		/// </summary>
		private bool floatType = true;

		public TextBoxControl()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			label = new Label();
			textBox = new TextBox();
			SuspendLayout();
			// 
			// label
			// 
			label.Dock = DockStyle.Left;
			label.Location = new System.Drawing.Point(0, 0);
			label.Name = "label";
			label.Size = new System.Drawing.Size(209, 21);
			label.TabIndex = 0;
			label.Text = "text";
			label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBox
			// 
			textBox.Dock = DockStyle.Right;
			textBox.Location = new System.Drawing.Point(214, 0);
			textBox.Name = "textBox";
			textBox.Size = new System.Drawing.Size(56, 20);
			textBox.TabIndex = 1;
			textBox.Text = "0";
			textBox.Leave += new System.EventHandler(textBox_Leave);
			textBox.Enter += new System.EventHandler(textBox_Leave);
			// 
			// TextBoxControl
			// 
			Controls.Add(textBox);
			Controls.Add(label);
			Name = "TextBoxControl";
			Size = new System.Drawing.Size(270, 21);
			ResumeLayout(false);

		}

		// Store the original values to be restored later on cancel
		public void StoreInitialSetup()
		{
			startUpValue = textBox.Text;
		}

		public void RestoreInitialSetup()
		{
			// Puts back the text captured by the last StoreInitialSetup call.
			textBox.Text = startUpValue;
		}

		public float TextBoxValueFloat
		{
			get {
				return((float)Convert.ToDouble(textBox.Text));
			}
		}

		public int TextBoxValueInt
		{
			get {
				// Throws on text with a fractional part, such as "1.5", or on a number outside the
				// int range.
				return(Convert.ToInt32(textBox.Text));
			}
		}

		[
			Description("Determines the textbox type. True means the textbox accepts only float, false means it accepts only int"),
			Category("Behavior")
		]
		public bool FloatType
		{
			get {
				return(floatType);
			}
			set {
				floatType = value;
			}
		}

		[
			Category("Behavior"),
			Description("Minimum textbox value")
		]
		public float MinValueFloat
		{
			get
			{
				return(minValueFloat);
			}
			set
			{
				minValueFloat = value;
			}
		}

		[
			Category("Behavior"),
			Description("Minimum textbox value")
		]
		public int MinValueInt
		{
			get
			{
				return(minValueInt);
			}
			set
			{
				minValueInt = value;
			}
		}
		
		[
			Description("Maximum textbox value"),
			Category("Behavior")
		]
		public float MaxValueFloat
		{
			get
			{
				return(maxValueFloat);
			}
			set
			{
				maxValueFloat = value;
			}
		}

		[
			Description("Maximum textbox value"),
			Category("Behavior")
		]
		public int MaxValueInt
		{
			get
			{
				return(maxValueInt);
			}
			set
			{
				maxValueInt = value;
			}
		}

		[
			Description("Textbox value"),
			Category("Behavior")
		]
		public String TextBoxText
		{
			get
			{
				return(this.textBox.Text);
			}
			set
			{
				this.textBox.Text = value;
			}
		}

		/// <summary>
		/// Determines the label on the left side of the text box.
		/// </summary>
		[
			Description("Label text"),
			Category("Behavior")
		]
		public String LabelText
		{
			get
			{
				return(this.label.Text);
			}
			set
			{
				this.label.Text = value;
			}
		}
		
		/// <summary>
		/// Wired to both Enter and Leave in InitializeComponent. Format errors, overflow and bound
		/// violations all reach the same catch, so one block reports and reverts every kind of bad
		/// input.
		/// </summary>
		private void textBox_Leave(object sender, System.EventArgs e)
		{
			float float_value = 0;
			int int_value = 0;

			if( floatType )
			{	
				try
				{
					float_value = (float)Convert.ToDouble(textBox.Text);
					// Example: the text "1e39" parses as a double beyond float range. The cast
					// yields positive infinity, which is greater than float.MaxValue, so it is
					// rejected even with the default bounds.
					if( float_value < minValueFloat || float_value > maxValueFloat ) throw(new Exception());	// generic catch
				}
				catch
				{
					// Example: with MinValueFloat set to 0 and MaxValueFloat left at
					// float.MaxValue, only the third test holds, so the dialog asks for a value
					// larger or equal to 0.
					if( minValueFloat == float.MinValue && maxValueFloat == float.MaxValue ) 
						MessageBox.Show("Requires an float (decimal) value", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
					else if( minValueFloat == float.MinValue ) 
						MessageBox.Show("Requires a float (decimal) value less or equal to " +  maxValueFloat.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
					else if( maxValueFloat == float.MaxValue ) 
						MessageBox.Show("Requires a float (decimal) value larger or equal to " +  minValueFloat.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
					else 
						MessageBox.Show("Requires a float (decimal) value larger or equal to " +  minValueFloat.ToString() + " and less or equal to " + maxValueFloat.ToString(),
							"Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
					// Reverts to the value saved by StoreInitialSetup, so that method has to run
					// before any invalid input arrives.
					textBox.Text = startUpValue.ToString();
				}
			}
			else
			{	
				try
				{
					int_value = Convert.ToInt32(textBox.Text);
					// Format and overflow errors from Convert.ToInt32 reach the catch below along
					// with this bounds failure.
					if( int_value < minValueInt || int_value > maxValueInt ) throw(new Exception());	// generic catch
				}
				catch
				{
					if( minValueInt == int.MinValue && maxValueInt == int.MaxValue ) 
						MessageBox.Show("Requires an integer value", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
					else if( minValueInt == int.MinValue ) 
						MessageBox.Show("Requires an integer value less or equal to " +  maxValueInt.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
					else if( maxValueInt == int.MaxValue ) 
						MessageBox.Show("Requires an integer value larger or equal to " +  minValueInt.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
					else 
						MessageBox.Show("Requires an integer value larger or equal to " +  minValueInt.ToString() + " and less or equal to " + maxValueInt.ToString(),
							"Error", MessageBoxButtons.OK, MessageBoxIcon.Error );
					// Same revert as in the float branch. The restored text is not checked against
					// the int bounds again.
					textBox.Text = startUpValue.ToString();
				}
			}

		} // textBox_Leave

	} // TextBoxControl class
} // Indicators

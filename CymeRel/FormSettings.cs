/*
 * Writes stored string values into WinForms controls, finding each control by name anywhere in a
 * nested control tree. Each value is converted to whatever property that control type takes.
 */
using System;
using System.Windows.Forms;


namespace CymeRel
{
	public class FormSettings {
		
		public FormSettings() {
		}

		/// <summary>
		/// The row index is used as given, and there is no catch here, so a missing row or a null
		/// value throws to the caller. Any casing of "true" checks the item.
		/// </summary>
		public static void SetControlListViewCheck(System.Windows.Forms.Control.ControlCollection controls, string fieldName, int row, string val)
		{
			object control = ControlExist(controls, fieldName);
			if (control != null)
				((ListView)control).Items[row].Checked = (val.ToLower() == "true");
		}

		/// <summary>
		/// A value for a type name not listed below is ignored. Any exception from a bad cast,
		/// parse or out-of-range value is swallowed, so the control keeps its old state.
		/// </summary>
		public static void SetControl(System.Windows.Forms.Control.ControlCollection controls, string fieldName, string controlType, string val)
		{
			try
			{
				object control = ControlExist(controls, fieldName);
				if (control != null)
					switch (controlType.ToLower().Trim())
					{
						case "combobox":
							((ComboBox)control).SelectedItem = val;
							break;
						case "textbox":
							((TextBox)control).Text = val;
							break;
						case "checkbox":
							((CheckBox)control).Checked = (val.ToLower() == "true");
							break;
						case "radiobutton":
							((RadioButton)control).Checked = (val.ToLower() == "true");
							break;
						case "domainupdown":
							((DomainUpDown)control).Text = val;
							break;
						case "datetimepicker":
							((DateTimePicker)control).Value = DateTime.Parse(val);
							break;
						case "hscrollbar":
							((HScrollBar)control).Value = Convert.ToInt32(val);
							break;
						case "trackbar":
							((TrackBar)control).Value = Convert.ToInt32(val);
							break;
					}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Depth-first search in collection order, returning the first match. Children are searched
		/// before the parent's own name is tested.
		/// </summary>
		public static object ControlExist(System.Windows.Forms.Control.ControlCollection control, string fieldName)
		{
			object retControl = null;

			for (int i = 0; i < control.Count; i++)
			{
				if (control[i].Controls.Count > 0)
					retControl = ControlExist(control[i].Controls, fieldName);
				
				// If the parent also matches, it overrides a match found among its descendants.
				if (control[i].Name == fieldName)
					retControl = control[i];

				if (retControl != null) 
					return retControl;
			}
			return null;
		}
	}
}

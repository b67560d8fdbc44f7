/*
 * Translates a control descriptor string from the layout data into the designer control type used
 * by the layout editor.
 */
using System.Windows;
namespace cyroRel.Plugins.Classification.LayoutEditor.Baseclasses
{
	public class Controlmapper
	{
		public static DesignerControlType MapControl(string cyrorelControl)
		{
			// Matching is exact and case-sensitive, so "Tab" does not match "tab". Memo, Text,
			// Email, Currency and Number all share TextboxControl, and Grid and ImageBasedValue
			// both become GridControl.
			switch (cyrorelControl)
			{
				case "List_Combo":
					return DesignerControlType.ComboboxControl;
				case "Memo":
				case "Text":
				case "Email":
				case "Currency":
				case "Number":
					return DesignerControlType.TextboxControl;
				case "List_Radio_Horizontal":
					return DesignerControlType.List_Radio_Horizontal;
				case "Date":
					return DesignerControlType.DatePickerControl;
				case "NumberSlider":
					return DesignerControlType.SliderControl;
				case "Grid":
					return DesignerControlType.GridControl;
				case "ImageBasedValue":
					return DesignerControlType.GridControl;
				case "Boolean_Checkbox":
					return DesignerControlType.CheckboxControl;
				case "Link":
					return DesignerControlType.LinkControl;
				case "tab":
					return DesignerControlType.TabControl;
				// Unknown descriptors, and null, are logged as a warning and fall back to
				// TextboxControl, so the mapping never fails.
				default:
					ErrorLogger.Instance.AddIssue(string.Format("Control descriptor {0} not found, replacing with TextboxControl", cyrorelControl), "Warning");
					return DesignerControlType.TextboxControl;
			}
		}
	}
}

/*
 * Translates a cyroRel control descriptor string into the DesignerControlType the layout editor
 * designs with, logging a warning and falling back to a textbox for any descriptor it does not
 * know.
 */
namespace cyroRel.Plugins.Classification.LayoutEditor.Baseclasses
{
    public class Controlmapper
    {
        /// <summary>
        /// Matching is exact and case-sensitive, so "Tab" or "text" reach the default branch, and
        /// so does a null descriptor.
        /// </summary>
        public static DesignerControlType MapControl(string cyrorelControl)
        {
            switch (cyrorelControl)
            {
                case "List_Combo":
                    return DesignerControlType.ComboboxControl;
                // All five free-text and numeric descriptors share one textbox control.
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
                // ImageBasedValue is laid out with the same grid control as Grid.
                case "ImageBasedValue":
                    return DesignerControlType.GridControl;
                case "Boolean_Checkbox":
                    return DesignerControlType.CheckboxControl;
                case "Link":
                    return DesignerControlType.LinkControl;
                case "tab":
                    return DesignerControlType.TabControl;
                // Unknown input does not throw: it is recorded as a Warning issue and still yields
                // a usable TextboxControl.
                default:
                    ErrorLogger.Instance.AddIssue($"Control descriptor {cyrorelControl} not found, replacing with TextboxControl", "Warning");
                    return DesignerControlType.TextboxControl;
            }
        }
    }
}

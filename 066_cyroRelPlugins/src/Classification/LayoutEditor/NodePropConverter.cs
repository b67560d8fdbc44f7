/*
 * A WPF value converter that turns a node's guid string into display values for a group node,
 * choosing the value by the converter parameter: Title, BorderThickness, BoxVisibility or
 * SeparateDiagVisibility. It reads the static NodeMan, which DesignerController sets while loading
 * a layout, so all bindings share whichever node manager was loaded last. A null or empty value, a
 * missing NodeMan, a non-group node, an unknown parameter or an unlisted group type all produce an
 * empty string.
 */
using cyroRel.Plugins.Classification.LayoutEditor.NodeProperties;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
namespace cyroRel.Plugins.Classification.LayoutEditor
{
    public class NodePropConverter : IValueConverter
    {

        /// <summary>
        /// Shared by every converter instance. Until it is set, every conversion returns an empty
        /// string.
        /// </summary>
        public static NodeManager NodeMan
        {
            get;
            set;
        }


        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && !String.IsNullOrEmpty(value.ToString()))
            {
                if (NodeMan != null)
                {
                    string sGuid = value.ToString();

                    // The type pattern rejects null and non-group properties, sending them to the
                    // empty-string result.
                    if (NodeMan.GetProperties(sGuid) is GroupProperties grprops1)
                    {
                        GroupProperties grprops = grprops1;
                        if (grprops != null)
                        {
                            if (parameter != null && parameter.ToString() == "Title")
                            {
                                // Clear groups never show a title, even when one is set.
                                if (grprops.Type != GroupTypes.clear)
                                {
                                    return grprops.Title;
                                }
                                else
                                    return string.Empty;
                            }
                            else if (parameter != null && parameter.ToString() == "BorderThickness")
                            {
                                return grprops.BorderThickness;
                            }
                            else if (parameter != null && parameter.ToString() == "BoxVisibility")
                            {
                                // BoxVisibility and SeparateDiagVisibility are exact opposites.
                                // Groupbox, expander, Tab and TabItem show the box frame, while
                                // clear shows the separate diagram instead.
                                switch (grprops.Type)
                                {
                                    case (GroupTypes.groupbox): case (GroupTypes.expander):
                                    case (GroupTypes.Tab): case (GroupTypes.TabItem):
                                        {
                                            return "Visible";
                                        }
                                    case (GroupTypes.clear):
                                        {
                                            return "Hidden";
                                        }
                                }
                            }

                            else if (parameter != null && parameter.ToString() == "SeparateDiagVisibility")
                            {
                                switch (grprops.Type)
                                {
                                    case (GroupTypes.groupbox): case (GroupTypes.expander):
                                    case (GroupTypes.Tab): case (GroupTypes.TabItem):
                                        {
                                            return "Hidden";
                                        }
                                    case (GroupTypes.clear):
                                        {
                                            return "Visible";
                                        }
                                }
                            }

                        }
                    }
                }
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns the same constant whatever it is given, so the conversion works in one
            // direction only.
            return "no";
        }

        #endregion
    }
}

/*
 * WPF converter that turns a comma-separated list of property names into localized names, one per
 * line, each after a tab and the separator word. A null value gives an empty string, and
 * ConvertBack returns its input unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using cyroRel.API.Plugins;
using cyroRel.Resources;

namespace cyroRel.Forms.Controls.Archive
{
    public class ArchiveSuggestionMatchPropertiesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return String.Empty;
            }

            // For "Subject,From" the output is the localized Subject, then newline, tab, separator
            // and space, then the localized From. Pieces are not trimmed before lookup.
            string[] propertStrings = value.ToString().Split(',');
            List<string> propertyValues = new List<string>(propertStrings.Length);
            foreach (string pStr in propertStrings)
            {
                propertyValues.Add(VisualArchiveSuggestionPatternDefinition.GetLocalizedSourceProperty(pStr));
            }
            return String.Join("\n\t" + Localization.ArchiveRule_MatchProperty_Separator + " ", propertyValues);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value;
    }
}

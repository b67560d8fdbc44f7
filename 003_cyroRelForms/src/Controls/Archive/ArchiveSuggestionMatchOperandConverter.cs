/*
 * WPF converter that shows the localized AND label only for the AND operand and the OR label for
 * any other value; ConvertBack returns its input unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using cyroRel.API.Plugins;
using cyroRel.Resources;

namespace cyroRel.Forms.Controls.Archive
{
    public class ArchiveSuggestionMatchOperandConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws when value is null or is not a boxed operand.
            return ((ArchiveSuggestionMatchOperand)value != ArchiveSuggestionMatchOperand.AND)
                ? Localization.ArchiveRule_MatchOperand_OR
                : Localization.ArchiveRule_MatchOperand_AND;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value;
    }
}

// The converter FTDocList's custom-format cells bind their value through (ConverterParameter = the column's
// CustomFormats): the value as the format shows it in the UI (048 CustomFormats.FormattedValue, UI mask, the
// binding's culture); without a format the value's text. One way only.
using System;
using System.Globalization;
using System.Windows.Data;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Converters;

public class CustomFormatsConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        parameter is CustomFormats format
            ? format.FormattedValue(value, true, culture)
            : value == null || value == DBNull.Value ? string.Empty : System.Convert.ToString(value, culture);

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
}

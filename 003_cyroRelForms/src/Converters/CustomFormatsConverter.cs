using System;
using System.Globalization;
using System.Windows.Data;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Converters;

/// <summary>
/// A value as its custom format shows it in the UI (CustomFormats.FormattedValue with the UI mask and the binding's
/// culture; the format is the ConverterParameter, as in FTDocList's custom-format cells); without a format the value's
/// text. One way only.
/// </summary>
public class CustomFormatsConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        parameter is CustomFormats format
            ? format.FormattedValue(value, true, culture)
            : value == null || value == DBNull.Value ? string.Empty : System.Convert.ToString(value, culture);

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
}

/*
 * Binds to true when a value is null or renders as an empty string, so null gives true and 0 gives
 * false through "0"; converting back leaves the source unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace cyroRel.Utils.WPF.Converters
{
    [ValueConversion(typeof(string), typeof(bool))]
    public class StringEmptyToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is string a ? string.IsNullOrEmpty(a) : string.IsNullOrEmpty($"{value}");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}

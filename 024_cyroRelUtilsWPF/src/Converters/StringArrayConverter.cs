/*
 * Converts between a string array and one comma-separated string for WPF bindings. The static
 * methods do the work, while the IValueConverter methods unwrap the boxed values, return null for
 * null and pass any other type to ConverterHelper.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using JetBrains.Annotations;

namespace cyroRel.Utils.WPF.Converters
{
    [ValueConversion(typeof(string[]), typeof(string))]
    public class StringArrayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            if (value is string[] a)
            {
                return Convert(a);
            }

            return ConverterHelper.ConvertFailed(this, value, targetType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            if (value is string a)
            {
                // Splitting happens only when the converter parameter is the string "split",
                // compared without regard to case.
                return ConvertBack(a, "split".Equals(parameter as string, StringComparison.OrdinalIgnoreCase));
            }

            return ConverterHelper.ConvertBackFailed(this, value, targetType);
        }

        [Pure]
        public static string Convert([CanBeNull] string[] value)
        {
            if (value == null)
            {
                return null;
            }

            return value.JoinNotNull(", ");
        }

        [Pure]
        public static string[] ConvertBack([CanBeNull] string value, bool split)
        {
            if (value == null)
            {
                return null;
            }

            // Example: "a, b ,c" gives {"a","b","c"} when split and {"a, b ,c"} otherwise; empty
            // pieces stay, so "a,,b" gives an empty middle entry.
            return !split ? new[] {value} : value.Split(',').Select(a => a.Trim()).ToArray();
        }
    }
}

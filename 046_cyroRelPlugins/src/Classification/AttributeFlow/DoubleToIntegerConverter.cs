/*
 * Turns a bound double into an int by truncating toward zero for one-way display, so 3.9 becomes 3
 * and -2.7 becomes -2. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace cyroRel.Plugins.Classification.AttributeFlow
{
    public class DoubleToIntegerConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (int)(double)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Cannot convert back");
        }
    }
}

/*
 * Converts a boxed double to an int for one-way WPF bindings by casting, which truncates toward
 * zero (2.9 gives 2, -2.9 gives -2); ConvertBack always throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;
using cyroRel.Plugins.Classification.AttributeFlow;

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

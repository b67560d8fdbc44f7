/*
 * Converts a count to Visibility: Visible when the int is zero or negative, and Collapsed when it
 * is positive. The value must be a boxed int, or the cast throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace cyroRel.Plugins.Helpers
{
    public class ZeroToVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((int)value > 0)
            {
                return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back is not supported, so this converter suits one-way bindings only.
            throw new NotImplementedException();
        }
    }
}

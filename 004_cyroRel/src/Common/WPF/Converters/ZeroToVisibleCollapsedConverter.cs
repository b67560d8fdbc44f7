/*
 * Shows an element only when a bound count is not positive. Null, zero or a negative int gives
 * Visible; a positive int gives Collapsed, which frees its layout space.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace cyroRel.Common.WPF.Converters
{
    public class ZeroToVisibleCollapsedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast needs a boxed int; any other boxed type, such as long, throws here.
            if (value != null && (int) value > 0)
            {
                return Visibility.Collapsed;
            }
            
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

/*
 * Binding converter that hides an element for integer values of zero or below and shows it
 * otherwise; converting back is unsupported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace cyroRel.Sync;

public class ZeroToHiddenConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The unboxing cast needs a boxed int, so null or any other numeric type throws.
        int value2 = (int)value;

        // Hidden still reserves layout space, unlike Collapsed; 0 or -3 give Hidden, and 1 gives
        // Visible.
        return value2 <= 0 ? Visibility.Hidden : Visibility.Visible;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
}

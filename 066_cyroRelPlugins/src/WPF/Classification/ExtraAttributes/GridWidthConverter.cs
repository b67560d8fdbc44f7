/*
 * Converts a double width into one two units smaller, never below zero: 10 becomes 8, and 1.5
 * becomes 0. It converts one way only, so ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes;

public class GridWidthConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var width = (double)value;
        if (width > 2)
        {
            return width - 2;
        }
        else
        {
            return (double)0;
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}

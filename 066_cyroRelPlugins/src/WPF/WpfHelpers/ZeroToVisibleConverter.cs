/*
 * Maps an integer count to visibility, showing the element only when the count is zero. The
 * Obsolete attribute's error flag makes any use of the class a compile error.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace cyroRel.Plugins.WPF.WpfHelpers;

[Obsolete("Replaced by cyroRel.Common.WPF.Converters.ZeroToVisibleCollapsedConverter, Will be removed 2024!", true)]
public class ZeroToVisibleConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Unboxes directly, so a non-int value throws. For example, 3 gives Collapsed, while 0 or
        // -1 gives Visible.
        return (int)value > 0 ? Visibility.Collapsed : Visibility.Visible;
    }

    /// <summary>
    /// One-way only.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}

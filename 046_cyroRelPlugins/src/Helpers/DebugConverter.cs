/*
 * A WPF value converter that breaks into the debugger on every conversion in either direction and
 * passes the value through unchanged, so a binding can be inspected.
 */
using System;
using System.Globalization;
using System.Diagnostics;
using System.Windows.Data;

namespace cyroRel.Plugins.Helpers
{
    public class DebugConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Debugger.Break();
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Debugger.Break();
            return value;
        }
    }
}

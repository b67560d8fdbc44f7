/*
 * One-way WPF converter that turns a boxed double into an Int32; ConvertBack always throws.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace cyroRel.Plugins.Classification.AttributeFlow
{
    public class DoubleToIntegerConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // The value is unboxed as exactly Double, so null or any other boxed type throws. The
            // cast truncates toward zero: 2.9 gives 2, and -2.9 gives -2.
            return (Int32)(Double)value;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("Cannot convert back");
        }
    }
}

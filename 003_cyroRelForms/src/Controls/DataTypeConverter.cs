/*
 * Converts a bound value to its runtime Type, or to typeof(object) when the value is null;
 * converting back throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace cyroRel.Forms.Controls
{
  public class DataTypeConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value == null)
        return typeof(Object);
      return value.GetType();
    }
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}

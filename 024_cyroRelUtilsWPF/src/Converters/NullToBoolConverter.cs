using System;
using System.Globalization;
using System.Windows.Data;

namespace cyroRel.Utils.WPF.Converters {

  /// <summary>
  /// Converts a value into the bool where the value is True if the target value is null.
  /// </summary>
  [ValueConversion(typeof(object), typeof(bool))]
  public class NullToBoolConverter : IValueConverter {
    /// <summary>
    /// Any non-null value, including false or an empty string, gives false.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
      return value == null;
    }

    /// <summary>
    /// One-way only: values written back from the target are ignored.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
      return Binding.DoNothing;
    }
  }
}

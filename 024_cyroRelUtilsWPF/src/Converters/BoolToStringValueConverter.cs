using System;
using System.Globalization;
using System.Windows.Data;

namespace cyroRel.Utils.WPF.Converters {
  /// <summary>
  /// A value converter that return the parameter if its corresponding boolean value is true.
  /// </summary>
  [ValueConversion(typeof(bool), typeof(object))]
  public class BoolToStringValueConverter : IValueConverter {
    #region IValueConverter Members

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {

      if (value == null) {
        return null;
      }

      // Returns a boxed bool, not the parameter. For example, value "A" with parameter "A" gives
      // true, and value true with parameter "A" gives false.
      return object.Equals(value, parameter);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {

      if (value == null) {
        return null;
      }

      // A value that is not a bool counts as false, so null is returned.
      var b = value as bool? ?? false;
      return b ? parameter : null;
    }

    #endregion
  }
}

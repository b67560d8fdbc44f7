/*
 * Negates a bool in both directions through one shared helper. Null stays null, and any other type
 * is logged as a failed forward or back conversion through the delegate that each direction passes
 * in.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace cyroRel.Utils.WPF.Converters {
  [ValueConversion(typeof(bool), typeof(bool))]
  public class InverseConverter : IValueConverter {

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
      return invert(value, targetType, () => this.ConvertFailed(value, targetType));
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
      return invert(value, targetType, () => this.ConvertBackFailed(value, targetType));
    }

    /// <summary>
    /// The failed delegate runs only on non-null, non-bool input, so the log names the right
    /// direction.
    /// </summary>
    private object invert(object value, Type targetType, Func<object> failed) {
      if (value == null) {
        return null;
      }

      if (value is bool) {
        return !((bool)value);
      }

      return failed();
    }
  }
}

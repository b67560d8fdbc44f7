/*
 * Uses the same mapping as the collapsed variant, except that false becomes Hidden, so the element
 * keeps its layout space. There is no design-mode branch: a non-bool value, or a non-Visibility
 * value on the way back, is logged through ConverterHelper and gives
 * DependencyProperty.UnsetValue. Null passes through unchanged.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace cyroRel.Utils.WPF.Converters {
  [ValueConversion(typeof(bool), typeof(Visibility))]
  public class BoolToVisibleHiddenConverter : IValueConverter {

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {

      if (value == null) {
        return null;
      }

      if (value is bool) {
        return (bool)value ? Visibility.Visible : Visibility.Hidden;
      }

      return this.ConvertFailed(value, targetType, "This converter can handle only values of type boolean.");

    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {

      if (value == null) {
        return null;
      }

      // Hidden and Collapsed both convert back to false.
      if (value is Visibility?) {
        return (((Visibility?)value) == Visibility.Visible);
      }

      return this.ConvertBackFailed(value, targetType, "This converter can handle only values of type System.Windows.Visiblity.");
    }
  }
}

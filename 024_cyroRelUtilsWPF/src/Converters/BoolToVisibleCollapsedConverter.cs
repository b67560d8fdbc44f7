/*
 * Maps a bool binding source to Visibility, with true giving Visible and false giving Collapsed,
 * and maps back so that only Visible gives true. Null passes through as null in both directions.
 * Any other type yields a designer marker string in design mode; otherwise ConverterHelper logs a
 * warning and DependencyProperty.UnsetValue is returned.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace cyroRel.Utils.WPF.Converters {
  [ValueConversion(typeof(bool), typeof(Visibility))]
  public class BoolToVisibleCollapsedConverter : IValueConverter {

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {

      if (value == null) {
        return null;
      }

      if (value is bool) {
        return (bool)value ? Visibility.Visible : Visibility.Collapsed;
      }

      if (ConverterHelper.IsInDesignMode()) {
        return $"{value}[design!]";
      }

      return this.ConvertFailed(value, targetType, "This converter can handle only values of type boolean.");

    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {

      if (value == null) {
        return null;
      }

      // Every Visibility other than Visible, Hidden included, converts back to false.
      if (value is Visibility?) {
        return ((value as Visibility?) == Visibility.Visible);
      }

      if (ConverterHelper.IsInDesignMode()) {
        return $"{value}[design!]";
      }

      return this.ConvertBackFailed(value, targetType, "This converter can handle only values of type System.Windows.Visiblity.");
    }
  }
}

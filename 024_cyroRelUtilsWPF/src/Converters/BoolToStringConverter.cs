using cyroRel.Utils.WPF.Messages;
using System;
using System.Globalization;
using System.Windows.Data;

namespace cyroRel.Utils.WPF.Converters {
  /// <summary>
  /// Converts a boolean value into a string value.
  /// </summary>
  /// <remarks>
  /// If the parameter value 'YesNo' is given, this converter expects a bool value and converts it into either 'Yes' or 'No'.
  /// If the parameter value 'TrueFalse' or no parameter is given, this converter expects a bool value and converts it into either 'True' or 'False'.
  /// Otherwise the conversion fails and a warning is logged.
  /// </remarks>
  [ValueConversion(typeof(bool), typeof(string))]
  public class BoolToStringConverter : IValueConverter {

    /// <summary>
    /// Callable from code as well. The IValueConverter overload below forwards here and drops
    /// targetType.
    /// </summary>
    public object Convert(object value, object parameter = null, CultureInfo culture = null) {

      // Checked before the null test, so the designer shows the bound value, or "(null)", with a
      // marker.
      if (ConverterHelper.IsInDesignMode()) {
        return $"{(value ?? "(null)")}[design!]";
      }

      // Null passes through as null, so the target shows nothing instead of logging an error.
      if (value == null) {
        return null;
      }

      // Only boxed bools get past this test. Any other type is logged and yields UnsetValue.
      if ((value as bool?).HasValue) {

        // Parameter matching ignores case, so "yesno" selects Yes/No as well.
        if ("YesNo".Equals(parameter as string, StringComparison.OrdinalIgnoreCase)) {
          return !((bool)value) ? GetString("BooleanNo", culture) : GetString("BooleanYes", culture);
        }

        if ("TrueFalse".Equals(parameter as string, StringComparison.OrdinalIgnoreCase)) {
          return !((bool)value) ? GetString("BooleanFalse", culture) : GetString("BooleanTrue", culture);
        }

        // A parameter that is not a string counts as null here, so it gets True/False instead of
        // failing.
        if (string.IsNullOrEmpty(parameter as string)) {
          return !((bool)value) ? GetString("BooleanFalse", culture) : GetString("BooleanTrue", culture);
        }
        
        else {
          return this.ConvertFailed(value, typeof(string), $"The given parameter {parameter.FormatValue()} is unknown.");
        }
      }
      else {
        return this.ConvertFailed(value, typeof(string), "This converter can handle only values of type boolean.");
      }
    }
    /// <summary>
    /// The texts come from the localized resources. A null culture makes the resource manager use
    /// the current UI culture.
    /// </summary>
    private static string GetString(string name, CultureInfo culture) {
      return WPFLocalizations.ResourceManager.GetString(name, culture);
    }
    #region IValueConverter Members

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
      return Convert(value, parameter, culture);
    }

    /// <summary>
    /// One-way only: values written back from the target are ignored.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {

      return Binding.DoNothing;
    }

    #endregion
  }
}

using System;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace cyroRel.Utils.WPF.Converters {
  using System.Windows.Data;
  using static System.Threading.Thread;

  /// <summary>
  /// Converts an enum value into a boolean value.
  /// </summary>
  /// <remarks>
  /// The given enum value will be compared to 'parameter' which must represent a string of comma separated enum values.
  /// The result of the comparison determines the result of the conversion, which will be expressed as boolean value.
  /// If 'value' does equal the given enum value, the conversion result will be true, otherwise false.
  /// </remarks>
  [ValueConversion(typeof(Enum), typeof(bool))]
  public class EnumToBoolConverter : IValueConverter {
    #region ... [IValueConverter Members]

    /// <summary>
    /// Null gives false, not null, so the target always receives a bool for an unset value.
    /// </summary>
    public object Convert(object value, object parameter) {
      if (value == null) {
        return false;
      }

      // Values that are not enums fail. In the designer they are shown as text instead.
      var valueEnum = value as Enum;
      if (valueEnum == null) {
        if (ConverterHelper.IsInDesignMode()) {
          return $"{value}[design!]"; // in design mode we want to see the binding
        }

        return this.ConvertFailed(value, typeof(bool));
      }

      // Note: CurrentThread is okay, because this class should only be used from a UI thread
      var valueEnumStr = string.Format(CurrentThread.CurrentCulture, "{0}", valueEnum);

      // The parameter must be a string. Anything else is logged and yields UnsetValue.
      var parameterString = parameter as string;
      if (parameterString == null) {
        return this.ConvertFailed(value, typeof(bool), $"This converter expects a list of Enum values as parameter but got parameter {parameter.FormatValue()} of type {(parameter?.GetType()).FormatValue()}.");
      }

      // The parameter is split on comma, space, semicolon or colon, so "Red, Blue" gives Red, an
      // empty token and Blue. Matching ignores case. A flags combination formats as "A, B" and so
      // never matches a single token.
      return (from param in parameterString.Split(',', ' ', ';', ':')
              select (param ?? "").Trim()
              into trimParam
              where trimParam != null
              select trimParam
              ).Any(candidate => candidate.Equals(valueEnumStr, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Returns the first parsed enum value for true and null for false. The enum type comes from
    /// the binding's targetType.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter) {
      // Only a boxed bool is accepted. Null or any other type is logged and yields UnsetValue.
      var targetBool = value as bool?;
      if (!targetBool.HasValue) {
        return this.ConvertBackFailed(value, typeof(bool), $"This converter expects a bool value to convert back but got value {value.FormatValue()} of type {(value?.GetType()).FormatValue()}.");
      }

      var parameterString = parameter as string;
      if (parameterString == null) {
        return this.ConvertBackFailed(value, typeof(bool), $"This converter expects a list of Enum values as parameter but got parameter {parameter.FormatValue()} of type {(parameter?.GetType()).FormatValue()}.");
      }

      // Tokens that fail to parse are logged and dropped. The empty token left by "Red, Blue" also
      // fails Enum.Parse and is logged.
      var values = (from param in parameterString.Split(',', ' ', ';', ':')
                    select (param ?? "").Trim()
                    into trimParam
                    where trimParam != null
                    select ParseEnum(trimParam, targetType, value)
                    into enumValue
                    where enumValue != null
                    select enumValue).ToArray();
      // With several valid values only the first is written back. The rest are logged but not
      // returned.
      if (values.Length > 1) {
        this.ConvertBackFailed(value, targetType, $"Ignoring additional values: {values.Skip(1).Select(a => a.FormatValue()).JoinNotNull(", ")}");
      }
      if (values.Length > 0) {
        // false writes null back, not some other enum value.
        return targetBool.Value ? values[0] : null;
      }

      // Reached when no token parsed. The failure is logged and null is returned.
      this.ConvertBackFailed(value, targetType, "No parameter values specified!");
      return null;
    }

    private object ParseEnum(string text, Type targetType, object value) {
      try {
        // Parsing ignores case and also accepts numeric text such as "1". A null target type gives
        // null without logging.
        return targetType != null ? Enum.Parse(targetType, text, true) : null;
      }
      catch (Exception ex) {
        this.ConvertBackFailed(value, targetType, $"The parameter value '{text}' cannot be parsed as enum: {ex.Message}");
        return null;
      }
    }

    #endregion

    #region ... [IValueConverter Members]

    /// <summary>
    /// The culture argument is ignored. Formatting uses the current thread's culture.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
      return Convert(value, parameter);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
      return ConvertBack(value, targetType, parameter);
    }

    #endregion
  }
}

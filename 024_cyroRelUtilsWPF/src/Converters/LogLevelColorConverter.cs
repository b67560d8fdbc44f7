/*
 * Turns a LogLevel into the brush pair that its ToBrush extension produces, and the parameter
 * chooses which part to return. Binding back does nothing.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Globalization;
using System.Windows.Data;

namespace cyroRel.Utils.WPF.Converters {
  [ValueConversion(typeof(LogLevel), typeof(System.Windows.Media.Brush))]
  public class LogLevelColorConverter : IValueConverter {
    /// <summary>
    /// Lies outside the defined LogLevel values and is used when the bound value is not a LogLevel,
    /// so ToBrush still receives a value.
    /// </summary>
    private const LogLevel UnknownLogLevel = (LogLevel)(-1);

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
      var r = (value as LogLevel? ?? UnknownLogLevel).ToBrush();
      // The parameter must equal the string "Foreground" or "Background" exactly; any other
      // parameter returns the whole pair.
      if (object.Equals(parameter, "Foreground")) return r.Foreground;
      if (object.Equals(parameter, "Background")) return r.Background;
      return r;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
      return System.Windows.Data.Binding.DoNothing;
    }
  }
}

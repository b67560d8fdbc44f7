using cyroRel.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;

namespace cyroRel.Utils.WPF.Converters {

  /// <summary>
  /// Provides static helpers for converter classes.
  /// </summary>
  /// <remarks>
  /// Because binding errors are hard to trace, this helper class provides error message logging facilities for value converter implementations.
  /// </remarks>
  public static class ConverterHelper {

    /// <summary>
    /// Logs a failed conversion as warning and returns DependencyProperty.UnsetValue.
    /// </summary>
    /// <param name="self">(IValueConverter)this pointer that calls on the generic error handling service method</param>
    /// <param name="value">type instance reference to value that's going to be evaluated</param>
    /// <param name="targetType">.NET type of the resulting cast</param>
    /// <param name="details">Optional details appended to the message.</param>
    /// <returns>DependencyProperty.UnsetValue</returns>
    public static object ConvertFailed(this object self, object value, Type targetType, string details = null) {
      // This is an extension on object, so any converter can call this.ConvertFailed. The logger
      // is named after the converter's type, for example "BoolToStringConverter".
      var loggername = self?.GetType()?.Name ?? "<unknown IValueConverter>";
      // The null-conditional calls keep a null value or a null target type from throwing while the
      // message is built.
      var message = $"Error converting {value.FormatValue()} of type {(value?.GetType().Name).FormatValue()} into {(targetType?.Name).FormatValue()}.";
      if (!string.IsNullOrEmpty(details)) {
        // Details are joined after a single space, for example "...into String. The given
        // parameter ... is unknown."
        message = string.Join(" ", message, details);
      }
      LogWarning(loggername, message);
      // UnsetValue makes WPF use the binding's FallbackValue, or the property's default if there
      // is none.
      return DependencyProperty.UnsetValue;
    }

    /// <summary>
    /// Logs a failed back conversion as warning and returns DependencyProperty.UnsetValue.
    /// </summary>
    /// <param name="self">(IValueConverter)this pointer that calls on the generic error handling service method</param>
    /// <param name="value">type instance reference to value that's going to be evaluated</param>
    /// <param name="targetType">.NET type of the resulting cast</param>
    /// <param name="details">Optional details appended to the message.</param>
    /// <returns>DependencyProperty.UnsetValue</returns>
    public static object ConvertBackFailed(this object self, object value, Type targetType, string details = null) {
      var loggername = self?.GetType()?.Name ?? "<unknown IValueConverter>";
      string message = $"Error converting back {value.FormatValue()} of type {(value?.GetType().Name).FormatValue()} into {(targetType?.Name).FormatValue()}.";
      if (!string.IsNullOrEmpty(details)) {
        message = string.Join(" ", message, details);
      }
      LogWarning(loggername, message);
      return DependencyProperty.UnsetValue;
    }

    /// <summary>
    /// Writes the warning to the trace in design mode, otherwise to the logger of the given name.
    /// </summary>
    private static void LogWarning(string loggername, string message) {

      // In design mode the warning goes only to Trace, and the service locator is never touched.
      if (IsInDesignMode()) {
        Trace.TraceWarning($"{loggername} {message}");
      }
      else {

        // The factory is looked up on every warning. If none is registered, this yields null.
        var loggerFactory = ServiceLocator.Provider.GetService(typeof(ILoggerFactory)) as ILoggerFactory;
        var logger = loggerFactory?.CreateLogger(loggername);

        logger.WithWarning(message).Log();


      }


    }


    /// <summary>
    /// Checks if the element is currently in the Visual Studio IDE and is being designed. Use this to exclude the codebehind calls from executing when in design mode.
    /// </summary>
    /// <returns><c>True</c> if the given element is in design mode, and <c>false</c> if not.</returns>
    public static bool IsInDesignMode() {
      // A fresh parentless object inherits nothing, so this reads the property's default, which
      // reflects whether the designer is running.
      return DesignerProperties.GetIsInDesignMode(new DependencyObject());
    }
  }


}

/*
 * Gives the converters one way to fail. ConvertFailed and ConvertBackFailed build a warning that
 * names the value, its type and the target type, log it under the converter's class name, and
 * return DependencyProperty.UnsetValue, so the binding falls back instead of taking a bad value.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using cyroRel.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.WPF.Converters
{
	public static class ConverterHelper
	{
		public static object ConvertFailed(this object self, object value, System.Type targetType, string details = null)
		{
			// A null self still gets a fallback logger name.
			var loggerName = self?.GetType()?.Name ?? "<unknown IValueConverter>";
			var message = $"Error converting {value.FormatValue()} of type {(value?.GetType().Name).FormatValue()} into {(targetType?.Name).FormatValue()}.";
			// The details follow the standard sentence after a single space.
			if (!string.IsNullOrEmpty(details))
				message = string.Join(" ", message, details);
			logWarning(loggerName, message);
			return DependencyProperty.UnsetValue;
		}

		public static object ConvertBackFailed(this object self, object value, System.Type targetType,
			string details = null)
		{
			var loggerName = self?.GetType()?.Name ?? "<unknown IValueConverter>";
			var message = $"Error converting back {value.FormatValue()} of type {(value?.GetType().Name).FormatValue()} into {(targetType?.Name).FormatValue()}.";
			if (!string.IsNullOrEmpty(details))
				message = string.Join(" ", message, details);
			logWarning(loggerName, message);
			return DependencyProperty.UnsetValue;
		}

		private static void logWarning(string loggerName, string message)
		{
			// In the designer the warning goes to Trace, so the ServiceLocator and ILoggerFactory
			// are not consulted there.
			if (IsInDesignMode())
				Trace.TraceWarning($"{loggerName} {message}");
			else
				((ServiceLocator.Provider.GetService(typeof(ILoggerFactory)) as ILoggerFactory)
					?.CreateLogger(loggerName))
					.WithWarning(message)
					.Log();
		}

		/// <summary>
		/// This check is queried on every call. It is used here and by converters to return
		/// placeholder text at design time.
		/// </summary>
		public static bool IsInDesignMode() => DesignerProperties.GetIsInDesignMode(new DependencyObject());
	}
}

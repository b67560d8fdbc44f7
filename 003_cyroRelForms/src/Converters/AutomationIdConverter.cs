/*
 * Turns a bound enum value or string into an identifier string, optionally suffixed with the
 * converter parameter, for use as an automation id. Conversion only goes one way, and ConvertBack
 * leaves the source untouched.
 */
using Nornenia.Unify.Common;
using Serilog;
using System.Windows;
using System.Windows.Data;
namespace cyroRel.Forms.Converters;

/// <summary>
/// Converter to AutomationIds from enum type
/// </summary>
public class AutomationIdConverter : IValueConverter
{
	private static readonly ILogger _log = Log.ForContext<AutomationIdConverter>();

	#region Methods
	public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
	{
		string valueString = string.Empty;

		if (value is Enum)
		{
			try
			{
				valueString = Enum.GetName(value.GetType(), value);
			}
			catch (Exception ex)
			{
				_log.Error(ex, "Error in Convert({Value})", value);
			}
		}
		else
		{
			valueString = value as string;
		}

		string param = parameter as string;
		// Values that are neither enum nor string end up empty here, and so do enum values with no
		// defined name (such as unnamed flag combinations). Either way the binding is skipped and
		// the target keeps its current value.
		if (string.IsNullOrEmpty(valueString))
		{
			return Binding.DoNothing;
		}

		if (string.IsNullOrEmpty(param))
		{
			return valueString;
		}

		// Example: enum value Save with parameter Button gives SaveButton.
		return valueString + param;
	}

	public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
	{
		return Binding.DoNothing;
	}
	#endregion
}

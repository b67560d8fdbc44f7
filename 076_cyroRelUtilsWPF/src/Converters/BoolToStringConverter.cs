/*
 * Turns a bool into localized text from WPFLocalizations, and the binding parameter picks either
 * the Yes/No pair or the True/False pair. The four-argument IValueConverter method forwards to an
 * overload whose parameter and culture are optional. Converting back is skipped.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using cyroRel.Utils.WPF.Messages;

namespace cyroRel.Utils.WPF.Converters
{
	[ValueConversion(typeof(bool), typeof(string))]
	public class BoolToStringConverter : IValueConverter
	{
		public object Convert(object value, object parameter = null, CultureInfo culture = null)
		{
			// In the designer the raw value is echoed with a marker, so no resource lookup is
			// needed there.
			if (ConverterHelper.IsInDesignMode())
				return $"{value ?? "(null)"}[design!]";
			if (value == null)
				return null;
			if (!(value is bool))
				return this.ConvertFailed(value, typeof(string), "This converter can handle only values of type boolean.");
			// The match is case-insensitive, so "yesno" also selects the Yes/No pair.
			if (parameter is string && ((string) parameter).Equals("YesNo", StringComparison.OrdinalIgnoreCase))
				return (bool) value ? getString("BooleanYes", culture) : getString("BooleanNo", culture);
			if (parameter is string && ((string) parameter).Equals("TrueFalse", StringComparison.OrdinalIgnoreCase))
				return (bool) value ? getString("BooleanTrue", culture) : getString("BooleanFalse", culture);
			// An unknown non-empty string fails. A null, empty or non-string parameter falls
			// through to the True/False pair.
			if (parameter is string && !string.IsNullOrEmpty((string) parameter))
				return this.ConvertFailed(value, typeof(string),
					$"The given parameter {parameter.FormatValue()} is unknown.");
			return (bool) value ? getString("BooleanTrue", culture) : getString("BooleanFalse", culture);
		}

		private static string getString(string name, CultureInfo culture)
		{
			// A null culture makes ResourceManager use the current UI culture.
			return WPFLocalizations.ResourceManager.GetString(name, culture);
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Convert(value, parameter, culture);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Binding.DoNothing leaves the source value untouched.
			return Binding.DoNothing;
		}
	}
}

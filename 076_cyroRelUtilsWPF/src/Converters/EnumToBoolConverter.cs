/*
 * Checks whether an enum value's name appears in a list given as the binding parameter. Convert
 * yields true when the name is in the list. ConvertBack turns true into the first listed name,
 * parsed as the target enum type, and turns false into null. Bad values or parameters are logged
 * through ConverterHelper.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace cyroRel.Utils.WPF.Converters
{
	[ValueConversion(typeof(Enum), typeof(bool))]
	public class EnumToBoolConverter : IValueConverter
	{
		public object Convert(object value, object parameter)
		{
			// A null value counts as no match rather than as a failure.
			if (value == null)
				return false;

			if (!(value is Enum))
				if (ConverterHelper.IsInDesignMode()) return $"{value}[design!]";
				else return this.ConvertFailed(value, typeof(bool));
			// The ToString name is compared, so a combined flags value such as "A, B" is one
			// string and matches no single entry.
			var enumValueString = $"{value}";

			if (!(parameter is string))
				return this.ConvertFailed(value, typeof(bool),
					$"This converter expects a list of Enum values as parameter but got parameter {parameter.FormatValue()} of type {(parameter?.GetType()).FormatValue()}.");
			// Entries may be separated by commas, spaces, semicolons or colons. For example, "Red,
			// Blue" yields Red, an empty entry and Blue, so value Blue returns true and the empty
			// entry matches nothing.
			var enums = ((string) parameter).
				Split(',', ' ', ';', ':').
				Select(a => (a ?? "").Trim()).
				Where(a => a != null);
			return enums.Any(a => a.Equals(enumValueString, StringComparison.OrdinalIgnoreCase));
		}

		public object ConvertBack(object value, Type targetType, object parameter)
		{
			// Only a bool can be converted back.
			if (!(value is bool boolValue))
				return this.ConvertBackFailed(value, typeof(bool), $"This converter expects a bool value to convert back but got value {value.FormatValue()} of type {(value?.GetType()).FormatValue()}.");

			if (!(parameter is string))
				return this.ConvertBackFailed(value, typeof(bool),
					$"This converter expects a list of Enum values as parameter but got parameter {parameter.FormatValue()} of type {(parameter?.GetType()).FormatValue()}.");
			var enums = ((string) parameter).
				Split(',', ' ', ';', ':').
				Select(a => (a ?? "").Trim()).
				Where(a => a != null).
				Select(a =>
				{
					try
					{
						// Parsing is case-insensitive against targetType, the type the binding
						// source expects.
						return Enum.Parse(targetType, a, true);
					}
					catch (Exception x)
					{
						// An entry that fails to parse, including an empty entry left by adjacent
						// separators, is logged and dropped without stopping the rest.
						this.ConvertBackFailed(value, targetType,
							$"The parameter value '{a}' cannot be parsed as enum: {x.Message}");
						return null;
					}
				}).
				Where(a => a != null).
				ToArray();
			// Only the first parsed entry is ever returned. Any extra entries are reported and
			// ignored.
			if (enums.Length > 1)
				this.ConvertBackFailed(value, targetType,
					$"Ignoring additional values: {enums.Skip(1).Select(a => a.FormatValue()).JoinNotNull(", ")}");
			if (enums.Length > 0)
				return boolValue ? enums[0] : null;
			this.ConvertBackFailed(value, targetType, "No parameter values specified!");
			return null;
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Convert(value, parameter);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return ConvertBack(value, targetType, parameter);
		}
	}
}

/*
 * Shows a string array as one comma-separated string and, going back, turns the text into an
 * array. The static Convert and ConvertBack do the work and can also be called directly.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace cyroRel.Utils.WPF.Converters
{
	[ValueConversion(typeof(string[]), typeof(string))]
	public class StringArrayConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
				return null;
			if (value is string[])
				return Convert((string[]) value);
			return this.ConvertFailed(value, targetType);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
				return null;
			if (value is string)
				return ConvertBack((string) value, "split".Equals(parameter as string, StringComparison.OrdinalIgnoreCase));
			return this.ConvertBackFailed(value, targetType);
		}

		public static string Convert(string[] value)
		{
			if (value == null)
				return null;
			return value.JoinNotNull(", ");
		}

		public static string[] ConvertBack(string value, bool split)
		{
			if (value == null)
				return null;
			if (!split)
				return new[] {value};
			// Splits on commas only and trims each part. For example, "a, b ,c" gives a, b and c,
			// and an empty string gives one empty entry.
			return value.
				Split(',').
				Select(a => a.Trim()).
				ToArray();
		}
	}
}

/*
 * Turns a LogLevel into a foreground and background brush pair through ToBrush. It returns one
 * brush or the whole pair depending on the parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.WPF.Converters
{
	[ValueConversion(typeof(LogLevel), typeof(System.Windows.Media.Brush))]
	public class LogLevelColorConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A value that is not a LogLevel is cast from -1, so ToBrush gets a level outside the
			// named values instead of the converter failing.
			var colors = (value is LogLevel logLevel ? logLevel : (LogLevel) (-1)).ToBrush();
			// object.Equals compares case-sensitively, and any other parameter returns the pair
			// itself.
			if (Equals(parameter, "Foreground"))
				return colors.Foreground;
			if (Equals(parameter, "Background"))
				return colors.Background;
			return colors;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return Binding.DoNothing;
		}
	}
}

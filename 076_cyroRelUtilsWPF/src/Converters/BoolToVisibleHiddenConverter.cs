/*
 * Maps a bool to Visible or Hidden and maps back again. False gives Hidden, so the element keeps
 * its layout space.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace cyroRel.Utils.WPF.Converters
{
	[ValueConversion(typeof(bool), typeof(Visibility))]
	public class BoolToVisibleHiddenConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
				return null;
			if (value is bool)
				return (bool) value ? Visibility.Visible : Visibility.Hidden;
			return this.ConvertFailed(value, targetType, "This converter can handle only values of type boolean.");
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
				return null;
			// Only Visible converts back to true, so both Hidden and Collapsed give false.
			if (value is Visibility)
				return (Visibility) value == Visibility.Visible;
			// Non-Visibility input is logged, and the binding receives UnsetValue.
			return this.ConvertBackFailed(value, targetType, "This converter can handle only values of type System.Windows.Visiblity.");
		}
	}
}

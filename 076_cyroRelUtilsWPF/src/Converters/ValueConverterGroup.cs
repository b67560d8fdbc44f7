/*
 * Chains the converters held in the list. Convert feeds each result into the next converter in
 * list order, and ConvertBack runs them in reverse so the chain unwinds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace cyroRel.Utils.WPF.Converters
{
	public class ValueConverterGroup : List<IValueConverter>, IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Every step gets the same targetType, parameter and culture. An empty group returns
			// the value unchanged.
			return this.Aggregate(value, (current, converter) => converter.Convert(current, targetType, parameter, culture));
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return this.AsEnumerable().Reverse().Aggregate(value, (current, converter) => converter.ConvertBack(current, targetType, parameter, culture));
		}
	}
}

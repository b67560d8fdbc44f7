using Nornenia.Unify.Common;
using Serilog;
using System.Windows;
using System.Windows.Data;

namespace cyroRel.Forms.Converters;

/// <summary>
/// Converter for setting visibility of interface elements(buttons, etc.) depending on information about current unit that is transferred to the presenter.
/// </summary>
internal class ItemStatusesToVisibilityConverter : IValueConverter
{
	private static readonly ILogger _log = Log.ForContext<ItemStatusesToVisibilityConverter>();
	/// <summary>
	/// Sum of all positive enum values; for single-bit flags this equals every flag combined. For
	/// example, flags 1, 2 and 4 sum to 7.
	/// </summary>
	private static readonly int _maxIntValueOfItemStatuses = Enum.GetValues(typeof(ItemStatuses)).Cast<int>().Where(i => i > 0).Sum();

	#region Methods
	/// <summary>
	/// Convert value to visibility flag
	/// </summary>
	/// <param name="value"><paramref name="value"/> is item status value</param>
	/// <param name="targetType"></param>
	/// <param name="parameter"><paramref name="parameter"/> is item status enum for compare bit flags </param>
	/// <param name="culture"></param>
	/// <returns>Visible if true, else Collapsed</returns>
	public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
	{
		if (value != null && value != DBNull.Value && parameter != null)
		{
			try
			{
				int setAllIntValue = System.Convert.ToInt32(value);
				// Values at or above the sum are treated as not matching and give Collapsed, so a
				// value with every flag set (equal to the sum) also collapses.
				if (setAllIntValue < _maxIntValueOfItemStatuses)
				{
					ItemStatuses currentStatus = (ItemStatuses)setAllIntValue;
					// The parameter must be an ItemStatuses value or a boxed int; other types
					// throw here and are logged.
					ItemStatuses specStatus = (ItemStatuses)parameter;
					// HasFlag is true when every bit of the parameter is set, so a parameter of 0
					// always shows the element.
					if (currentStatus.HasFlag(specStatus))
					{
						return Visibility.Visible;
					}
				}
			}
			catch (Exception ex)
			{
				_log.Error(ex, "Error in Convert({Value})", value);
			}
		}
		// Null, DBNull, a missing parameter, conversion errors and non-matching flags all give
		// Collapsed.
		return Visibility.Collapsed;
	}

	public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
	{
		throw new NotImplementedException();
	}
	#endregion
}

/*
 * Turns a bound value into a number, adds the converter parameter and, going back, subtracts it,
 * so a two-way binding round-trips: value 10 with parameter 5 shows 15, and 15 converts back to
 * 10.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Serilog;

namespace cyroRel.Forms.Controls.Tree
{
    /// <summary>
    /// Adds the converter parameter to a number; converting back subtracts it.
    /// </summary>
    [ValueConversion(typeof(double), typeof(double))]
    public class AddConverter : IValueConverter
    {
        static readonly ILogger _log = Serilog.Log.ForContext<AddConverter>();

        public object Convert(object value, Type targetType, object parameter
            , CultureInfo culture)
        {
            try
            {
                // Concatenating with an empty string turns a null value into an empty string.
                // Parsing uses the thread's current culture, not the culture argument, and any
                // parse failure goes to the catch.
                var val = double.Parse(value + "");
                var par = double.Parse(parameter + "");

                return val + par;
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Error calculating {Value} + {Parameter}", value, parameter);
                // Binding.DoNothing leaves the target as it is instead of pushing a bad value.
                return Binding.DoNothing;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter
            , CultureInfo culture)
        {
            try
            {
                var val = double.Parse(value + "");
                var par = double.Parse(parameter + "");

                return val - par;
            }
            catch (Exception ex)
            {
                _log.Error(ex,("Error calculating {Value} - {Parameter}"), value, parameter);
                return Binding.DoNothing;
            }
        }
    }
}

/*
 * One-way WPF converter that renders a TimeSpan as localized text listing its non-zero days,
 * hours, minutes and seconds; any other value becomes null.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace cyroRel.Plugins.Classification.AttributeFlow
{
    public class TimeSpanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            TimeSpan? ts = value as TimeSpan?;
            if (ts.HasValue)
            {
                TimeSpan timeSpan = ts.Value;

                // A part appears only when its absolute value is above zero, and it uses the
                // singular word when it equals 1. Example: 1 day, 2 hours, 0 minutes and 5 seconds
                // gives "1 Day, 2 Hours, 5 Seconds" in the localized words, with the minutes part
                // left empty. For a negative span the test uses Duration(), but the printed number
                // keeps its sign.
                string output = string.Format("{0}{1}{2}{3}",
                    timeSpan.Duration().Days > 0 ? string.Format("{0:0} {1}, ", timeSpan.Days, ts.Value.Days == 1 ? Localization.TimeSpan_Day : Localization.TimeSpan_Days) : string.Empty,
                    timeSpan.Duration().Hours > 0 ? string.Format("{0:0} {1}, ", timeSpan.Hours, ts.Value.Hours == 1 ? Localization.TimeSpan_Hour : Localization.TimeSpan_Hours) : string.Empty,
                    timeSpan.Duration().Minutes > 0 ? string.Format("{0:0} {1}, ", timeSpan.Minutes, ts.Value.Minutes == 1 ? Localization.TimeSpan_Minute : Localization.TimeSpan_Minutes) : string.Empty,
                    timeSpan.Duration().Seconds > 0 ? string.Format("{0:0} {1}", timeSpan.Seconds, ts.Value.Seconds == 1 ? Localization.TimeSpan_Second : Localization.TimeSpan_Seconds) : string.Empty);

                // With 3 hours and 0 seconds the text ends in "3 Hours, ", so the trailing
                // separator is cut off.
                if (output.EndsWith(", "))
                    output = output.Substring(0, output.Length - 2);

                // A zero span, or one shorter than a second, produces no parts and is shown as 0
                // followed by the plural seconds word.
                if (string.IsNullOrEmpty(output))
                    output = string.Format("0 {0}", Localization.TimeSpan_Seconds);

                return output;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

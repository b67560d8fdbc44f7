/*
 * Formats a TimeSpan for display as localized day, hour, minute and second parts, leaving out zero
 * parts; a value that is not a TimeSpan yields null, and ConvertBack throws.
 */
using System;
using System.Windows.Data;

namespace cyroRel.Plugins.Classification.AttributeFlow
{
    public class TimeSpanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            TimeSpan? timeSpan;
            if ((timeSpan = value as TimeSpan?) != null)
            {
                // A part is included when its absolute value is above zero, with the singular
                // label only for exactly 1. Example: 1 day, 2 hours, 0 minutes and 5 seconds gives
                // "1 ", the day label, ", 2 ", the hours label, ", 5 " and the seconds label.
                var formattedTimeSpan = string.Format("{0}{1}{2}{3}",
                    timeSpan.Value.Duration().Days > 0 ? string.Format("{0:0} {1}, ", timeSpan.Value.Days, timeSpan.Value.Days == 1 ? WPF.Localization.TimeSpan_Day : WPF.Localization.TimeSpan_Days) : string.Empty,
                    timeSpan.Value.Duration().Hours > 0 ? string.Format("{0:0} {1}, ", timeSpan.Value.Hours, timeSpan.Value.Hours == 1 ? WPF.Localization.TimeSpan_Hour : WPF.Localization.TimeSpan_Hours) : string.Empty,
                    timeSpan.Value.Duration().Minutes > 0 ? string.Format("{0:0} {1}, ", timeSpan.Value.Minutes, timeSpan.Value.Minutes == 1 ? WPF.Localization.TimeSpan_Minute : WPF.Localization.TimeSpan_Minutes) : string.Empty,
                    timeSpan.Value.Duration().Seconds > 0 ? string.Format("{0:0} {1}", timeSpan.Value.Seconds, timeSpan.Value.Seconds == 1 ? WPF.Localization.TimeSpan_Second : WPF.Localization.TimeSpan_Seconds) : string.Empty);

                // When seconds are zero the last included part leaves a trailing ", ", which is
                // cut; 90 minutes thus ends right after the minutes label.
                if (formattedTimeSpan.EndsWith(", ")) formattedTimeSpan = formattedTimeSpan.Substring(0, formattedTimeSpan.Length - 2);

                // A zero or sub-second span produces no parts and is shown as zero seconds.
                if (string.IsNullOrEmpty(formattedTimeSpan)) formattedTimeSpan = string.Format("0 {0}", WPF.Localization.TimeSpan_Seconds);

                return formattedTimeSpan;
            }
            else
                return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

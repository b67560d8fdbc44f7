/*
 * Formats a TimeSpan as readable text listing its nonzero days, hours, minutes and seconds,
 * separated by ", ". A count of exactly 1 gets the singular localized label. Any value that is not
 * a TimeSpan yields null, and ConvertBack throws.
 */
using System;
using System.Windows.Data;
using cyroRel.Plugins.WPF;

namespace cyroRel.Plugins.Classification.AttributeFlow
{
    public class TimeSpanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var val = value as TimeSpan?;
            if (val.HasValue && val.HasValue)
            {
                var ts = val.Value;
                // Each part is tested on the absolute span but printed from the signed one, and
                // milliseconds are ignored. Example: 1 day, 0 hours, 5 minutes, 0 seconds gives "1
                // Day, 5 Minutes, " before trimming.
                String ret = String.Format("{0}{1}{2}{3}",
                            ts.Duration().Days > 0 ? String.Format("{0:0} {1}, ", ts.Days, val.Value.Days == 1 ? Localization.TimeSpan_Day : Localization.TimeSpan_Days) : String.Empty,
                            ts.Duration().Hours > 0 ? String.Format("{0:0} {1}, ", ts.Hours, val.Value.Hours == 1 ? Localization.TimeSpan_Hour : Localization.TimeSpan_Hours) : String.Empty,
                            ts.Duration().Minutes > 0 ? String.Format("{0:0} {1}, ", ts.Minutes, val.Value.Minutes == 1 ? Localization.TimeSpan_Minute : Localization.TimeSpan_Minutes) : String.Empty,
                            ts.Duration().Seconds > 0 ? String.Format("{0:0} {1}", ts.Seconds, val.Value.Seconds == 1 ? Localization.TimeSpan_Second : Localization.TimeSpan_Seconds) : String.Empty);

                // Only the seconds part lacks a trailing separator, so this trims only when
                // seconds are zero.
                if (ret.EndsWith(", ")) ret = ret.Substring(0, ret.Length - 2);

                // A zero or sub-second span gives "0" with the plural seconds label.
                if (String.IsNullOrEmpty(ret))
                    ret = String.Format("0 {0}", Localization.TimeSpan_Seconds);

                return ret;
            }
            else return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("Cannot convert back");
        }
    }
}

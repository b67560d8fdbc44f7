using System;
using System.Globalization;

namespace cyroRel.Forms
{
    public static class NumberExtensions
    {
        /// <summary>
        /// A number attribute (an element's value, an edited decimal?) as a nullable decimal, so an empty value is not
        /// forced to a number: null, DBNull and blank text give null; numbers are converted; text is read in the
        /// invariant culture, then in the current one, and gives null when it is no number.
        /// </summary>
        public static decimal? NumberToNullableDecimal(this object value)
        {
            switch (value)
            {
                case null:
                case DBNull:
                    return null;
                case decimal d:
                    return d;
                case string s:
                    if (string.IsNullOrWhiteSpace(s))
                    {
                        return null;
                    }

                    if (decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out var invariant))
                    {
                        return invariant;
                    }

                    return decimal.TryParse(s, NumberStyles.Number, CultureInfo.CurrentCulture, out var current) ? current : null;
                case IConvertible convertible:
                    try
                    {
                        return convertible.ToDecimal(CultureInfo.InvariantCulture);
                    }
                    catch (Exception ex) when (ex is InvalidCastException || ex is OverflowException || ex is FormatException)
                    {
                        return null;
                    }
                default:
                    return null;
            }
        }
    }
}

/*
 * Converts raw field values into strings, dates, ints, longs and enums. Null and DBNull give null
 * or the type's default, and most failures become a FormatException that names the field.
 */
using System;
using System.Globalization;

namespace Nornenia.Unify.Common
{
    /// <summary>The IParseUtil that HierarchyItem creates. Errors name the field that failed.</summary>
    public class ParseUtil : IParseUtil
    {
        public string CastAsString(string v, object value)
        {
            // Strings pass through unchanged; other values use invariant formatting, so 1.5
            // becomes "1.5" whatever the thread culture.
            if (value == null || value is DBNull) return null;
            return value as string ?? Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public DateTime ParseAsDateTime(string field, object value)
        {
            // Throws in the cases where the nullable form gives null: null, DBNull or a blank
            // string.
            return ParseAsNullableDateTime(field, value) ?? throw new FormatException($"Field '{field}': no date/time value");
        }

        public DateTime? ParseAsNullableDateTime(string field, object value)
        {
            switch (value)
            {
                case null: case DBNull _: return null;
                case DateTime dt: return dt;
                // Keeps the clock time and drops the offset.
                case DateTimeOffset dto: return dto.DateTime;
                case string s when string.IsNullOrWhiteSpace(s): return null;
                case string s:
                    // RoundtripKind keeps a trailing Z as Utc kind instead of discarding it.
                    if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var parsed)) return parsed;
                    throw new FormatException($"Field '{field}': '{s}' is not a date/time");
                default:
                    // Other types go to Convert.ToDateTime, whose exceptions are not wrapped with
                    // the field name.
                    return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
            }
        }

        public int ParseAsInt(string field, object value)
        {
            // Null gives 0. Doubles round to even, so 2.5 gives 2 and 3.7 gives 4; values out of
            // range end as a FormatException.
            try { return value == null || value is DBNull ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture); }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            { throw new FormatException($"Field '{field}': '{value}' is not an int", ex); }
        }

        public long ParseAsLong(string field, object value)
        {
            try { return value == null || value is DBNull ? 0L : Convert.ToInt64(value, CultureInfo.InvariantCulture); }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            { throw new FormatException($"Field '{field}': '{value}' is not a long", ex); }
        }

        public TEnum ParseAsEnum<TEnum>(string field, object value) where TEnum : struct
        {
            switch (value)
            {
                case null: case DBNull _: return default;
                case TEnum e: return e;
                // Names match case-insensitively; a numeric string such as "3" also parses,
                // whether or not a member has that value.
                case string s when Enum.TryParse<TEnum>(s, true, out var parsed): return parsed;
                case string s: throw new FormatException($"Field '{field}': '{s}' is not a {typeof(TEnum).Name}");
                // Numbers convert with no check that the value is a defined member.
                default: return (TEnum)Enum.ToObject(typeof(TEnum), value);
            }
        }
    }
}

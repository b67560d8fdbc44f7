using System.Collections;
using System.Globalization;
using System.Text;

namespace Nornenia.Unify.Common
{
    public static class Extensions
    {
        /// <summary>Logs the exception with its message at error level (046/060 call it on log4net loggers).</summary>
        public static void Exception(this log4net.ILog log, Exception exception, string message)
        {
            log?.Error(message, exception);
        }

        /// <summary>
        /// Null-safe ToString for logging: null gives "<null>", a string is returned as is, a dictionary
        /// gives "{key=value, ...}", any other sequence gives "[a, b, ...]" (elements formatted the same
        /// way), everything else its ToString().
        /// </summary>
        public static string ToStringEx(this object value)
        {
            switch (value)
            {
                case null:
                    return "<null>";
                case string s:
                    return s;
                case IDictionary dictionary:
                {
                    var sb = new StringBuilder("{");
                    bool first = true;
                    foreach (DictionaryEntry entry in dictionary)
                    {
                        if (!first) sb.Append(", ");
                        first = false;
                        sb.Append(entry.Key.ToStringEx()).Append('=').Append(entry.Value.ToStringEx());
                    }
                    return sb.Append('}').ToString();
                }
                case IEnumerable sequence:
                    return "[" + string.Join(", ", sequence.Cast<object>().Select(ToStringEx)) + "]";
                case IFormattable formattable:
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return value.ToString();
            }
        }

        /// <summary>ToString that gives "" for null.</summary>
        public static string NullToString(this object value)
        {
            return value?.ToString() ?? string.Empty;
        }

        /// <summary>A new list with every entry passed through clone; null gives null.</summary>
        public static List<T> CloneList<T>(this IEnumerable<T> source, Func<T, T> clone)
        {
            return source?.Select(clone).ToList();
        }

        /// <summary>
        /// Item URIs are equal when their texts match, or when both parse to the same ItemURI (the
        /// parsed form is normalised: short/long form, paging ignored). Two nulls are equal, null and
        /// a value are not; text that does not parse only equals itself.
        /// </summary>
        public static bool ItemURIEquals(this string itemUri, string other)
        {
            if (itemUri == null || other == null)
                return itemUri == null && other == null;
            if (string.Equals(itemUri, other, StringComparison.Ordinal))
                return true;
            try
            {
                return new Nornenia.Unify.CommonItemURI.ItemURI(itemUri).Equals(new Nornenia.Unify.CommonItemURI.ItemURI(other));
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool EqualsItemUri(this string itemUri, string other) => itemUri.ItemURIEquals(other);

        /// <summary>WebDAV names are file-system names: compared ordinal, ignoring case (035 SiteItem.ByWebDavName).</summary>
        public static bool EqualsWebDavName(this string webDavName, string other)
            => string.Equals(webDavName, other, StringComparison.OrdinalIgnoreCase);

        public static bool StartsWithItemUri(this string itemUri, string prefix)
        {
            if (itemUri == null || prefix == null)
                return false;
            return itemUri.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Parses a value (enum name or number, any case) into TEnum; null, empty or unknown text gives
        /// defaultValue.
        /// </summary>
        public static TEnum TryParseObjectAsEnumOrDefault<TEnum>(this object value, TEnum defaultValue) where TEnum : struct, Enum
        {
            if (value is TEnum typed)
                return typed;
            var text = value?.ToString();
            if (string.IsNullOrWhiteSpace(text))
                return defaultValue;
            return Enum.TryParse<TEnum>(text.Trim(), true, out var result) ? result : defaultValue;
        }
        /// <summary>The value as an int (an int as is, else its text parsed invariantly); defaultValue when it is not one (SearchURI's hidden FormID).</summary>
        public static int TryParseObjectAsIntOrDefault(this object value, int defaultValue)
        {
            if (value is int typed)
                return typed;
            return int.TryParse(value?.ToString()?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var result) ? result : defaultValue;
        }
        /// <summary>The first moment of the day (00:00:00.0000000).</summary>
        public static DateTime AbsoluteStart(this DateTime value) => value.Date;

        /// <summary>The last moment of the day (23:59:59.9999999).</summary>
        public static DateTime AbsoluteEnd(this DateTime value) => value.Date.AddDays(1).AddTicks(-1);

        /// <summary>
        /// The span [from, to] (whole days, local time) a relative date stands for, counted from today;
        /// weeks start on Monday. NotSet gives [MinValue, MaxValue].
        /// </summary>
        public static void ResolveRelativeDate(this RelativeDate relativeDate, out DateTime from, out DateTime to)
        {
            var today = DateTime.Today;
            int sinceMonday = ((int)today.DayOfWeek + 6) % 7;
            var weekStart = today.AddDays(-sinceMonday);
            var monthStart = new DateTime(today.Year, today.Month, 1);
            var yearStart = new DateTime(today.Year, 1, 1);
            switch (relativeDate)
            {
                case RelativeDate.Today: from = today; to = today.AbsoluteEnd(); break;
                case RelativeDate.Yesterday: from = today.AddDays(-1); to = today.AddDays(-1).AbsoluteEnd(); break;
                case RelativeDate.ThisWeek: from = weekStart; to = weekStart.AddDays(6).AbsoluteEnd(); break;
                case RelativeDate.LastWeek: from = weekStart.AddDays(-7); to = weekStart.AddDays(-1).AbsoluteEnd(); break;
                case RelativeDate.ThisMonth: from = monthStart; to = monthStart.AddMonths(1).AddTicks(-1); break;
                case RelativeDate.LastMonth: from = monthStart.AddMonths(-1); to = monthStart.AddTicks(-1); break;
                case RelativeDate.ThisYear: from = yearStart; to = yearStart.AddYears(1).AddTicks(-1); break;
                case RelativeDate.LastYear: from = yearStart.AddYears(-1); to = yearStart.AddTicks(-1); break;
                default: from = DateTime.MinValue; to = DateTime.MaxValue; break;
            }
        }

        /// <summary>Joins the items' ToStringEx with the separator; a null sequence gives null.</summary>
        public static string ToStringJoin(this IEnumerable values, string separator = ", ")
        {
            if (values == null)
                return null;
            return string.Join(separator, values.Cast<object>().Select(ToStringEx));
        }

        /// <summary>Splits "a;b;;c" into the non-empty, trimmed parts (a, b, c); null gives none.</summary>
        public static IEnumerable<string> ExtractFromSemicolonSeperated(this string values)
        {
            if (string.IsNullOrEmpty(values))
                return Enumerable.Empty<string>();
            return values.Split(';').Select(v => v.Trim()).Where(v => v.Length > 0).ToList();
        }

        /// <summary>UTF-8 bytes of the text; null gives null.</summary>
        public static byte[] GetBytes(this string value) => value == null ? null : Encoding.UTF8.GetBytes(value);

        /// <summary>Text of UTF-8 bytes; null gives null.</summary>
        public static string GetString(this byte[] value) => value == null ? null : Encoding.UTF8.GetString(value);

        /// <summary>(003 SharedCommonHelper, SearchQueryFormatter) Every occurrence of oldValue replaced by newValue (null gives ""); a null source
        /// gives null, an empty oldValue leaves the source as it is.</summary>
        public static string ReplaceAll(this string source, string oldValue, string newValue)
            => source == null || string.IsNullOrEmpty(oldValue) ? source : source.Replace(oldValue, newValue ?? string.Empty);
    }
}

// Added for the build: the Nornenia.Unify.Common extension helpers (ToStringEx, NullToString, CloneList,
// ItemURIEquals, EqualsItemUri, StartsWithItemUri, TryParseObjectAsEnumOrDefault) that the callers use
// and no part declares. SearchURI calls them as Extensions.ToStringEx(...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Nornenia.Unify.Common
{
    public static class Extensions
    {
        /// <summary>
        /// Null-safe ToString for logging: null gives "null", a string is returned as is, a dictionary
        /// gives "{key=value, ...}", any other sequence gives "[a, b, ...]" (elements formatted the same
        /// way), everything else its ToString().
        /// </summary>
        public static string ToStringEx(this object value)
        {
            switch (value)
            {
                case null:
                    return "null";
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
        /// Item URIs are compared case-insensitively (the scheme and keys may be written in any case);
        /// two nulls are equal, null and a value are not.
        /// </summary>
        public static bool ItemURIEquals(this string itemUri, string other)
        {
            if (itemUri == null || other == null)
                return itemUri == null && other == null;
            return string.Equals(itemUri, other, StringComparison.OrdinalIgnoreCase);
        }

        public static bool EqualsItemUri(this string itemUri, string other) => itemUri.ItemURIEquals(other);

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
    }
}

/*
 * Converts strings to numbers, booleans and enums without throwing. Each method returns the
 * caller's empty value for a null or empty string, the parsed value on success, and the caller's
 * error value when parsing fails. For the nullable variants, empty and error both default to null.
 */
using System;

namespace cyroRel.Utils
{
    public static class ParseExtensions
    {
        /// <summary>
        /// Out-of-range text such as "70000" fails short.TryParse, so error is returned rather than
        /// an overflow exception.
        /// </summary>
        public static short? TryParseShort(this string value, short? empty = default, short? error = default)
            => string.IsNullOrEmpty(value)
                ? empty
                : short.TryParse(value, out var result)
                    ? result
                    : error;

        public static int? TryParseInt(this string value, int? empty = default, int? error = default)
            => string.IsNullOrEmpty(value)
                ? empty
                : int.TryParse(value, out var result)
                    ? result
                    : error;

        public static long? TryParseLong(this string value, long? empty = default, long? error = default)
            => string.IsNullOrEmpty(value)
                ? empty
                : long.TryParse(value, out var result)
                    ? result
                    : error;

        /// <summary>
        /// Parsing uses the current culture, so text such as "1,5" may succeed or fail depending on
        /// the thread's culture.
        /// </summary>
        public static float? TryParseSingle(this string value, float? empty = default, float? error = default)
            => string.IsNullOrEmpty(value)
                ? empty
                : float.TryParse(value, out var result)
                    ? result
                    : error;

        public static double? TryParseDouble(this string value, double? empty = default, double? error = default)
            => string.IsNullOrEmpty(value)
                ? empty
                : double.TryParse(value, out var result)
                    ? result
                    : error;

        public static decimal? TryParseDecimal(this string value, decimal? empty = default, decimal? error = default)
            => string.IsNullOrEmpty(value)
                ? empty
                : decimal.TryParse(value, out var result)
                    ? result
                    : error;

        /// <summary>
        /// A whitespace-only string is not treated as empty; bool.TryParse trims it, fails, and
        /// error is returned.
        /// </summary>
        public static bool? TryParseBool(this string value, bool? empty = default, bool? error = default)
            => string.IsNullOrEmpty(value)
                ? empty
                : bool.TryParse(value, out var result)
                    ? result
                    : error;

        /// <summary>
        /// Left unset, empty and error are default(T), the enum's zero value, so a failed parse
        /// returns the same result as text naming a zero-valued member.
        /// </summary>
        public static T TryParseEnumNotNull<T>(this string value, bool ignoreCase = false, T empty = default, T error = default) where T : struct
            => string.IsNullOrEmpty(value)
                ? empty
                : Enum.TryParse(value, ignoreCase, out T result)
                    ? result
                    : error;

        /// <summary>
        /// Enum.TryParse also accepts numeric text, so "42" yields (T)42 even when no member has
        /// that value.
        /// </summary>
        public static T? TryParseEnum<T>(this string value, bool ignoreCase = false, T? empty = default, T? error = default) where T : struct
            => string.IsNullOrEmpty(value)
                ? empty
                : Enum.TryParse(value, ignoreCase, out T result)
                    ? result
                    : error;
    }
}

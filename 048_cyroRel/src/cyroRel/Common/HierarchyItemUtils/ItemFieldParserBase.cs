/*
 * Turns loosely typed field values (null, strings, boxed numbers, collections) into typed values
 * for item fields. GetParser picks a parser from a target type, and the As* helpers wrap the same
 * ParseAs* methods in a FieldResult tagged with that type. In both cases nothing is converted
 * until the returned delegate runs. Each ParseAs* method first accepts an exact type match, then
 * tries a string parse or a Convert call. Failures surface as InvalidCastException naming the
 * field and showing the value via FormatValue.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.Linq;
using Nornenia.Unify.CommonItemURI;
using cyroRel.Utils;
using Nornenia.Unify;

namespace cyroRel.Common.HierarchyItemUtils
{
    public abstract class ItemFieldParserBase
    {
        /// <summary>
        /// Only these seven exact types are matched; note it is decimal? rather than decimal, so
        /// typeof(decimal), int?, enums or other lists reach the throw below.
        /// </summary>
        protected Func<object> GetParser(Type type, string name, object value)
        {
            if (type == typeof(string))
                return () => ParseAsString(name, value);
            if (type == typeof(List<string>))
                return () => ParseAsStringList(name, value);
            if (type == typeof(int))
                return () => ParseAsInt(name, value);
            if (type == typeof(long))
                return () => ParseAsLong(name, value);
            if (type == typeof(decimal?))
                return () => ParseAsDecimal(name, value);
            if (type == typeof(bool))
                return () => ParseAsBool(name, value);
            if (type == typeof(DateTime))
                return () => ParseAsDate(name, value);

            // This throws when GetParser is called, whereas conversion errors only appear when the
            // returned delegate is invoked.
            throw new NotImplementedException($"Cannot parse value '{value}' for {name}");

        }

        protected FieldResult AsInt(string field, object value)
        {
            return new FieldResult(() => ParseAsInt(field, value) ,typeof(int), true);
        }
        protected int ParseAsInt(string field, object value)
        {
            // A null value maps to 0, so a missing value and an explicit zero give the same
            // result; ParseAsLong behaves the same way.
            if (value == null) return 0;
            if (value is int val1) return val1;
            // NumberStyles.Any with the invariant culture accepts thousands separators and
            // surrounding whitespace, e.g. " 1,234 " gives 1234; a string that fails here still
            // falls through to Convert below.
            if (value is string val2 && int.TryParse(val2, NumberStyles.Any, CultureInfo.InvariantCulture, out int val3))
                return val3;
            try
            {
                // Convert.ToInt32 rounds doubles to the nearest even value (2.5 gives 2) and
                // throws on values outside the int range; the catch wraps either failure with the
                // field name.
                return Convert.ToInt32(value);
            }
            catch (Exception e)
            {
                throw new InvalidCastException($"Error setting field {field}: The value {FormatValue(value)} could not be parsed as {typeof(int)}.", e);
            }
        }

        protected FieldResult AsLong(string field, object value)
        {
            return new FieldResult(() => ParseAsLong(field, value) ,typeof(long), true);
        }
        protected long ParseAsLong(string field, object value)
        {
            if (value == null) return 0;
            if (value is long val1) return val1;
            if (value is string val2 && long.TryParse(val2, NumberStyles.Any, CultureInfo.InvariantCulture, out long val3))
                return val3;
            try
            {
                return Convert.ToInt64(value);
            }
            catch (Exception e)
            {
                throw new InvalidCastException($"Error setting field {field}: The value {FormatValue(value)} could not be parsed as {typeof(long)}.", e);
            }
        }

        protected FieldResult AsDecimal(string field, object value)
        {
            return new FieldResult(() => ParseAsDecimal(field, value) ,typeof(decimal?), true);
        }
        protected decimal? ParseAsDecimal(string field, object value)
        {
            // Unlike the int and long parsers, null stays null here instead of becoming 0.
            if (value == null) return default;
            if (value is decimal val1) return val1;
            try
            {
                // There is no separate string branch; Convert with the invariant culture reads
                // "1.5" as 1.5 whatever the machine culture is.
                return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                throw new InvalidCastException($"Error setting field {field}: The value {FormatValue(value)} could not be parsed as {typeof(decimal)}.", e);
            }
        }

        protected FieldResult AsString(string field, object value)
        {
            return new FieldResult(() => ParseAsString(field, value) ,typeof(string), true);
        }
        protected FieldResult AsStringTrimmed(string field, object value)
        {
            return new FieldResult(() => ParseAsString(field, value)?.Trim(), typeof(string), true);
        }
        protected string ParseAsString(string field, object value)
        {
            if (value == null) return null;
            // Only strings pass; a number such as 5 is rejected rather than formatted as text.
            if (value is string val1) return val1;
            throw new InvalidCastException($"Error setting field {field}: The value {FormatValue(value)} could not be parsed as {typeof(string)}.");
        }

        protected FieldResult AsStringList(string field, object value)
        {
            return new FieldResult(() => ParseAsStringList(field, value), typeof(List<string>), true);
        }
        protected List<string> ParseAsStringList(string field, object value)
        {
            // Null yields a new empty list rather than null.
            if (value == null) return new List<string>();
            // The caller's list instance is returned as is, not copied.
            if (value is List<string> val1) return val1;
            if (value is IEnumerable<string> val2) return val2.ToList();
            // Each element is checked with an indexed name such as "Tags[2]" so the error points
            // at the failing position; null elements stay null.
            if (value is IEnumerable val3) return val3.Cast<object>().Select((v, i) => ParseAsString($"{field}[{i}]", v)).ToList();
            throw new InvalidCastException($"Error setting field {field}: The value {FormatValue(value)} could not be parsed as {typeof(string)}.");
        }

        protected FieldResult AsBool(string field, object value)
        {
            return new FieldResult(() => ParseAsBool(field, value) ,typeof(bool), true);
        }
        protected bool ParseAsBool(string field, object value)
        {
            // Null is not accepted and falls to the final throw; bool.Parse takes "true"/"False"
            // in any case but rejects "1" or "yes".
            if (value is bool val1) return val1;
            if (value is string val2)
            {
                try { return bool.Parse(val2); }
                catch (Exception e)
                {
                    throw new InvalidCastException($"Error setting field {field}: The value {FormatValue(value)} could not be parsed as {typeof(bool)}.", e);
                }
            }
            throw new InvalidCastException($"Error setting field {field}: The value {FormatValue(value)} could not be parsed as {typeof(bool)}.");
        }

        protected FieldResult AsEnum<TEnum>(string field, object value)
            where TEnum : struct
        {
            return new FieldResult(() => ParseAsEnum<TEnum>(field, value) ,typeof(TEnum), true);
        }
        protected TEnum ParseAsEnum<TEnum>(string field, object value)
            where TEnum : struct
        {
            if (value is TEnum typedValue) return typedValue;
            // Matching is case-insensitive, and Enum.TryParse also accepts numeric strings such as
            // "3"; a boxed int is rejected unless TEnum matches it exactly.
            if (value is string && Enum.TryParse(value.ToString(), true, out TEnum result))
                return result;

            throw new InvalidCastException($"Error setting field {field}: The value {FormatValue(value)} could not be parsed as {typeof(TEnum)}.");
        }

        protected FieldResult AsDate(string field, object value)
        {
            return new FieldResult(() => ParseAsDate(field, value) ,typeof(DateTime), true);
        }
        protected DateTime ParseAsDate(string field, object value)
        {
            if (value is DateTime val1) return val1;
            // Only the round-trip "o" format is accepted; RoundtripKind makes a trailing Z produce
            // a Utc Kind.
            if (value is string val2 && DateTime.TryParseExact(val2, "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime val3))
                return val3;
            throw new InvalidCastException($"Error setting field {field}: The value {FormatValue(value)} could not be parsed as {typeof(DateTime)}.");
        }

        protected string FormatValue(object value)
        {
            // For null, the type suffix is skipped because GetType would throw on a null
            // reference.
            if (value is null) return value.FormatValue();
            return $"'{value.FormatValue()}' of type {value.GetType()}";
        }
    }
}

/*
 * Turns arbitrary objects into readable strings. FormatValueInternal picks a case by runtime type.
 * Every collection-like or anonymous value goes through GetParameters, which returns key/value
 * pairs. FormatKeyValuePairs joins those pairs and calls FormatValueInternal again for each key
 * and value, so nested data is rendered recursively. Separate helpers render durations and byte
 * counts. The ExpandoObject helpers (ToDynamic, create, merge, add) copy properties into a dynamic
 * dictionary, and merge renames colliding keys. The only shared state is the lazily built
 * identifier regex.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace copiedFromUtils.cyroRel.Utils;

// ReSharper disable once InconsistentNaming
internal static class FormatExtensions
{
    /// <summary>
    /// Matches a letter or underscore followed by letters, digits, underscores, dots, brackets or
    /// parentheses. For example, a.b[0] matches, while 1a, "a b" and the empty string do not.
    /// </summary>
    private static readonly Lazy<Regex> _identifier = new(() => new Regex(@"^[a-zA-Z_]+[a-zA-Z0-9_\.\[\]\(\)]*$"));

    /// <summary>
    /// Formats any object as a string.
    /// </summary>
    /// <param name="value"></param>
    /// <remarks>
    /// To format an array or dictionary pass parameter as <see cref="Array"/> or <see cref="IDictionary"/> or
    /// without preceding set: <c>new PropertySet { { "", array } }</c>.
    /// </remarks>
    public static string FormatValue(this object value)
    {
        // Uses no culture, leaves identifier-like strings unquoted and wraps collections in
        // braces.
        return FormatValue(value, null, false, true);
    }

    /// <summary>
    /// Formats any object as a string.
    /// </summary>
    /// <param name="value"></param>
    /// <param name="cultureInfo"></param>
    /// <param name="quoteIdentitfier"></param>
    /// <param name="bracketOnTop"></param>
    /// <remarks>
    /// To format an array or dictionary pass parameter as <see cref="Array"/> or <see cref="IDictionary"/> or
    /// without preceding set: <c>new PropertySet { { "", array } }</c>.
    /// </remarks>
    public static string FormatValue(
        this object value,
        CultureInfo cultureInfo = default,
        bool quoteIdentitfier = default,
        bool bracketOnTop = true)
    {
        // Only this top level uses the given separators. FormatKeyValuePairs recurses with the
        // defaults ":" and ", ", and always with braces.
        return FormatValueInternal(value, cultureInfo, quoteIdentitfier, bracketOnTop, ":");
    }

    /// <summary>
    /// The order of the checks matters. String is tested before IEnumerable, otherwise it would be
    /// listed char by char. JSON tokens are tested before collections, and dictionaries before
    /// plain enumerables.
    /// </summary>
    internal static string FormatValueInternal(
        this object value,
        CultureInfo cultureInfo,
        bool quoteIdentitfier,
        bool bracketOnTop,
         string keyValueSeparatorOnTop = ":", string separator = ", ")
    {
        if (value == null)
        {
            // Nested null keys are skipped by FormatKeyValuePairs, but nested null values also
            // come out as "(null)".
            return "(null)";
        }

        Type type = value.GetType();

        // Newtonsoft types are recognised by assembly name for any version, so no compile-time
        // type check is needed here. Without this branch, JObject and JArray would fall into the
        // IEnumerable case.
        if (type
            .Assembly.FullName.StartsWith("Newtonsoft.Json, Version=", StringComparison.Ordinal))
        {
            if (type.FullName == "Newtonsoft.Json.Linq.JObject")
            {
                // The token's own ToString text is prefixed with its type name. JValue is
                // additionally wrapped in parentheses.
                return $"JObject{value}";
            }
            if (type.FullName == "Newtonsoft.Json.Linq.JArray")
            {
                return $"JArray{value}";
            }
            if (type.FullName == "Newtonsoft.Json.Linq.JValue")
            {
                return $"JValue({value})";
            }
        }

        // For example, 'x'.
        if (value is char c)
        {
            return c.FormatCharValue(cultureInfo);
        }

        if (value is string stringValue)
        {
            return stringValue.FormatStringValue(cultureInfo, quoteIdentitfier);
        }

        // ToUniversalTime treats a DateTime of Unspecified kind as local time before converting
        // it.
        if (value is DateTime dateValue)
        {
            return dateValue.FormatDateValue(cultureInfo);
        }

        if (value is TimeSpan timeValue)
        {
            return timeValue.FormatTimeValue(cultureInfo);
        }

        // Numbers are formatted with the given culture, or the current culture when it is null.
        if (type.IsPrimitive)
        {
            return string.Format(cultureInfo, "{0}", value);
        }

        // Other structs such as decimal, Guid or enums use their ToString.
        if (type.IsValueType)
        {
            return string.Format(cultureInfo, "{0}", value);
        }

        // Arrays implement IList, so GetParameters lists their elements in order.
        if (type.IsArray)
        {
            return ((IEnumerable)value).FormatListValue(cultureInfo, quoteIdentitfier, bracketOnTop, keyValueSeparatorOnTop, separator);
        }

        if (value is IDictionary dictionary)
        {
            return dictionary.FormatMapValue(cultureInfo, quoteIdentitfier, bracketOnTop, keyValueSeparatorOnTop, separator);
        }

        // ExpandoObject does not implement the non-generic IDictionary, so it lands here. Its
        // entries keep insertion order and are not sorted.
        if (value is IEnumerable<KeyValuePair<string, object>> keyValuePairs)
        {
            return keyValuePairs.FormatKeyValuePairs(cultureInfo, quoteIdentitfier, bracketOnTop, keyValueSeparatorOnTop, separator);
        }

        // Lists and other enumerables. In GetParameters, any public properties of non-IList types
        // that are not stripped are appended after the elements.
        if (value is IEnumerable enumerable)
        {
            return FormatListValue(enumerable, cultureInfo, quoteIdentitfier, bracketOnTop, keyValueSeparatorOnTop, separator);
        }

        // Anonymous objects are turned into an ExpandoObject first, so their properties appear as
        // Name:value pairs.
        if (IsAnonymousType(value?.GetType()))
        {
            return GetParameters(value.ToDynamic()).FormatKeyValuePairs(cultureInfo, quoteIdentitfier, bracketOnTop, keyValueSeparatorOnTop, separator);
        }

        // Any other class falls back to its own ToString.
        return string.Format(cultureInfo, "{0}", value);
    }

    private static string FormatCharValue(
        this char value,
        CultureInfo cultureInfo)
    {
        return string.Format(cultureInfo, "'{0}'", value);
    }

    private static string FormatStringValue(
        this string value,
        CultureInfo cultureInfo,
        bool quoteIdentitfier)
    {
        // Identifier-like strings stay bare unless quoting is requested. For example, Name stays
        // Name, but "hello world" gets quotes.
        if (!quoteIdentitfier && isIdentifier(value))
        {
            return value;
        }

        // Each double quote becomes a backslash-quote before the value is wrapped in quotes. For
        // example, say "a" becomes "say \"a\"".
        string escaped = value.Replace("\"", @"\""", StringComparison.OrdinalIgnoreCase);

        return string.Format(cultureInfo, "\"{0}\"", escaped);
    }

    private static bool isIdentifier(string stringValue)
    {
        // A null string is matched as empty, so it never counts as an identifier.
        return _identifier.Value.IsMatch(stringValue ?? "");
    }

    private static string FormatDateValue(
        this DateTime value,
        CultureInfo cultureInfo)
    {
        // The "O" round-trip pattern is applied to the UTC value, so the output carries a trailing
        // Z.
        return value.ToUniversalTime().ToString("O", cultureInfo);
    }

    private static string FormatTimeValue(
        this TimeSpan value,
        CultureInfo cultureInfo)
    {
        // Gives the standard TimeSpan text. For example, 90 minutes gives 01:30:00.
        return string.Format(cultureInfo, "{0}", value);
    }

    private static string FormatListValue(
        this IEnumerable value,
        CultureInfo cultureInfo,
        bool quoteIdentitfier,
        bool bracketOnTop,
        string keyValueSeparator, string separator)
    {
        // Lists and maps share one path: flatten to pairs, then join.
        return value.GetParameters().FormatKeyValuePairs(cultureInfo, quoteIdentitfier, bracketOnTop, keyValueSeparator, separator);
    }

    private static string FormatMapValue(
        this IDictionary map,
        CultureInfo cultureInfo,
        bool quoteIdentitfier,
        bool bracketOnTop,
        string keyValueSeparator, string separator)
    {
        return map.GetParameters().FormatKeyValuePairs(cultureInfo, quoteIdentitfier, bracketOnTop, keyValueSeparator, separator);
    }

    /// <summary>
    /// Pairs with a null key print only the value. Other pairs print key, separator, value. For
    /// example, a Dictionary with b=2 and a=1 gives "{ a:1, b:2 }", and an empty collection gives
    /// "{  }" with two spaces.
    /// </summary>
    private static string FormatKeyValuePairs<T>(
        this IEnumerable<KeyValuePair<T, object>> values,
        CultureInfo cultureInfo,
        bool quoteIdentitfier,
        bool bracketOnTop,
        string keyValueSeparator, string separator)
    {
        string[] pairs = values
            .Select(a =>
            {
                // Keys are formatted recursively as well, so a string key that looks like an
                // identifier stays unquoted.
                string key = a.Key != null ? FormatValueInternal(a.Key, cultureInfo, quoteIdentitfier, true) : null;
                string value = FormatValueInternal(a.Value, cultureInfo, quoteIdentitfier, true);
                return key != null ? key + keyValueSeparator + value : value;
            })
            .ToArray();

        string text = string.Join(separator, pairs);
        // Nested calls always pass true, so only the outermost level can omit the braces.
        return !bracketOnTop ? text : "{ " + text + " }";
    }

    /// <summary>
    /// A null type is never anonymous.
    /// </summary>
    internal static bool IsAnonymousType(Type type)
    {
        if (type == null)
        {
            return false;
        }

        // The attribute must sit on the type itself; inherited attributes are ignored.
        bool hasCompilerGeneratedAttribute = Attribute
            .IsDefined(type, typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false);

        if (!hasCompilerGeneratedAttribute)
        {
            return false;
        }

        // The type must also be generic.
        bool isGenerated = type.IsGenericType
            && (type.Attributes & TypeAttributes.AnsiClass) == 0;

        return isGenerated;
    }

    /// <summary>
    /// Formats the passed anonymous object (<paramref name="parameter"/>) so that the result looks
    /// similar to a parameter set list of a SQL query.
    /// </summary>
    /// <param name="parameter">The anonymous parameter object.</param>
    /// <param name="separator"></param>
    public static string FormatParameters(
        this object parameter,
        string separator = ", ")
    {
        // Null yields an empty string, not "(null)".
        if (parameter == null)
        {
            return string.Empty;
        }

        // Renders without braces. For example, new { Id = 5, Name = "x" } gives Id:5 and Name:x
        // joined by the separator.
        return parameter.FormatValueInternal(null, false, false, ":", separator);
    }

    /// <summary>
    /// Returns properties and values as list if key-value-pairs.
    /// </summary>
    /// <param name="parameter"></param>
    /// <remarks>
    /// According to https://msdn.microsoft.com/en-us/library/system.idictionary.isfixedsize%28v=vs.110%29.aspx
    /// IsFixedSize means that "no entries can be added or removed from the IDictionary object".
    /// This is the base for adding the IDictionary properties <c>IsFixedSize</c> to the exluded property list .
    /// </remarks>
    public static IEnumerable<KeyValuePair<object, object>> GetParameters(this object parameter)
    {
        // Null yields an empty sequence.
        if (parameter == null)
        {
            return Array.Empty<KeyValuePair<object, object>>();
        }
        // Entries are projected lazily in the object's own order. No reflection is done here.
        if (parameter is ExpandoObject dict)
        {
            return dict
                .Select(a => new KeyValuePair<object, object>(a.Key, a.Value));
        }

        List<KeyValuePair<object, object>> properties = new();

        // These are returned as one keyless value, so their own properties (Length, Ticks and so
        // on) are not listed.
        if (parameter is string or DateTime or TimeSpan)
        {
            properties.Add(
                new KeyValuePair<object, object>(null, parameter));

            return properties;
        }

        // Get "propertise" ...

        List<PropertyInfo> propertyInfos = parameter.GetType().GetProperties()
            .Where(a => a.CanRead && !a.GetIndexParameters().Any())
            .ToList();

        // ... use for dictionaries ...

        if (parameter is IDictionary dictionary)
        {
            // Removes dictionary bookkeeping properties, so only the entries and any other public
            // non-indexed properties remain.
            propertyInfos.RemoveAll(
                a => new[]
                    {
                        "Comparer", "Count", "Keys", "Values", "SyncRoot", "IsReadOnly", "IsFixedSize",
                        "IsSynchronized",
                    }
                    .Contains(a.Name));

            // ... get all keys ...

            List<object> dictionaryKeys;

            // Keys are sorted by their string form. If building or comparing those strings throws,
            // the plain enumeration order is used instead.
            try
            {
                dictionaryKeys = dictionary.Keys
                    .OfType<object>()
                    .OrderBy(a => $"{a}")
                    .ToList();
            }
            catch
            {
                dictionaryKeys = dictionary.Keys.OfType<object>().ToList();
            }

            // ... add key-value-pairs ...

            foreach (object key in dictionaryKeys)
            {
                // Each value is fetched by key through the indexer.
                properties.Add(
                    new KeyValuePair<object, object>(key, dictionary[key]));
            }

            // ... reorder (if possible) ...

            properties = properties
                .OrderBy(a => $"{a.Key}")
                .ToList();
        }
        else
        {
            // ... in case of lists ...

            if (parameter is IList list)
            {
                // Removes List bookkeeping properties. The next call removes Array ones, since
                // arrays also reach this branch.
                propertyInfos.RemoveAll(
                    a => new[]
                        {
                            "Capacity", "Count",
                        }
                        .Contains(a.Name));

                propertyInfos.RemoveAll(
                    a => new[]
                        {
                            "Length", "LongLength", "Rank", "SyncRoot", "IsReadOnly", "IsFixedSize",
                            "IsSynchronized",
                        }
                        .Contains(a.Name));

                // Elements are added keyless, in list order.
                foreach (var value in list)
                {
                    properties.Add(
                        new KeyValuePair<object, object>(null, value));
                }
            }
            else
            {
                // ... in case of array ...

                if (parameter is IEnumerable enumerable)
                {
                    // Only array-style names are removed here. For example, a HashSet still shows
                    // Count and Comparer as Name:value after its elements.
                    propertyInfos.RemoveAll(
                        a => new[] { "Length", "LongLength", "Rank", "SyncRoot", "IsReadOnly", "IsFixedSize", "IsSynchronized" }
                            .Contains(a.Name));

                    // The sequence is enumerated once.
                    foreach (var value in enumerable)
                    {
                        properties.Add(
                            new KeyValuePair<object, object>(null, value));
                    }
                }
                else
                {
                    // ... anonymous object ...

                    if (!IsAnonymousType(parameter.GetType()))
                    {
                        // A plain object is listed first as itself, with no key, and then its
                        // readable properties follow. Anonymous objects contribute only their
                        // properties.
                        properties.Add(
                            new KeyValuePair<object, object>(null, parameter));
                    }
                }
            }
        }

        // Reflected properties are appended last, after any sorting, so they keep reflection
        // order.
        properties.AddRange(
            propertyInfos.Select(
                a => new KeyValuePair<object, object>(a.Name, GetValue(parameter, a))));

        return properties;
    }

    private static object GetValue(
        object parameter,
        PropertyInfo propertyInfo)
    {
        try
        {
            // PropertyInfo.GetValue wraps exceptions thrown by a getter in
            // TargetInvocationException.
            return propertyInfo.GetValue(parameter);
        }
        catch (TargetInvocationException tie)
        {
            // The rethrow names the property, instance and type, and keeps the original as the
            // inner exception. Other exception types pass through unchanged.
            throw new TargetInvocationException($"Cannot read property {propertyInfo} on instance {parameter} of type {parameter?.GetType()}", tie);
        }
    }

    public static string FormatToString(
        this object self,
        object toStringValues = default)
    {
        // For example, a Foo with new { A = 1 } gives Foo(A:1). A null toStringValues gives Foo()
        // because FormatParameters returns an empty string.
        return self == null
            ? null
            : self.GetType().Name + "(" + toStringValues
                .FormatParameters()
                + ")";
    }

    public static string FormatDuration(this TimeSpan? duration, bool includeMilliseconds = false)
    {
        if (!duration.HasValue)
        {
            // A missing value is reported as text, not as "0s".
            return "not set";
        }
        return FormatDuration(duration.Value, includeMilliseconds);
    }
    public static string FormatDuration(this TimeSpan duration, bool includeMilliseconds = false)
    {
        var totalSeconds = duration.TotalSeconds;
        string signString = "";
        // A negative value is made positive and the sign is repeated on every part. For example,
        // -90 seconds gives "-1m -30s".
        if (totalSeconds < 0)
        {
            duration = -TimeSpan.FromSeconds(totalSeconds);
            signString = "-";
            totalSeconds = -totalSeconds;
        }
        List<string> parts = new();
        if (totalSeconds >= 3600)
        {
            // Hours are truncated total hours, so days fold in. For example, 26 hours gives "26h",
            // and 3725 seconds gives "1h 2m 5s".
            parts.Add($"{signString}{(int)duration.TotalHours}h");
        }
        // A zero minute part is dropped. For example, 3605 seconds gives "1h 5s".
        if (totalSeconds >= 60 && duration.Minutes != 0)
        {
            parts.Add($"{signString}{duration.Minutes}m");
        }
        if (duration.Seconds != 0)
        {
            parts.Add($"{signString}{duration.Seconds}s");
        }
        // Milliseconds appear only when requested and non-zero.
        if (includeMilliseconds && duration.Milliseconds != 0)
        {
            parts.Add($"{signString}{duration.Milliseconds}ms");
        }

        string result = string.Join(" ", parts);
        // Zero, or a value under a second without milliseconds (such as 500 ms), gives "0s".
        return string.IsNullOrEmpty(result)
            ? "0s"
            : result;
    }

    public static string FormatBytes(this int bytes)
    {
        // Widens to long and uses the signed path.
        return FormatBytes((long)bytes);
    }

    public static string FormatBytes(this long bytes)
    {
        if (bytes >= 0)
        {
            return FormatBytes((ulong)bytes);
        }
        // Formats the magnitude and prefixes a minus sign.
        return "-" + FormatBytes((ulong)-bytes);
    }

    public static string FormatBytes(this ulong bytes)
    {
        // Only exactly 1, 1024, 1024² and 1024³ use a singular unit.
        if(bytes == 1)
        {
            return "1 Byte";
        }
        if(bytes < 1024)
        {
            // This also covers 0, which gives "0 Bytes".
            return $"{bytes} Bytes";
        }
        if(bytes == 1024)
        {
            return $"{1.0:N1} kByte";
        }
        const double kByte = 1024;
        if(bytes < 1024 * 1024)
        {
            // Values are truncated, not rounded, to one decimal. For example, 1536 gives 1.5
            // kBytes, and 1100 (1.074) gives 1.0 kBytes. N1 uses the current culture's separators.
            return $"{Math.Truncate(bytes / kByte * 10) / 10:N1} kBytes";
        }
        const double mByte = kByte * kByte;
        if(bytes == 1024 * 1024)
        {
            return $"{1.0:N1} MByte";
        }
        if(bytes < 1024 * 1024 * 1024)
        {
            // For example, 1572864 bytes is exactly 1.5, which gives 1.5 MBytes.
            return $"{Math.Truncate(bytes / mByte * 10) / 10:N1} MBytes";
        }
        const double gByte = kByte * kByte * kByte;
        if(bytes == 1024 * 1024 * 1024)
        {
            return $"{1.0:N1} GByte";
        }
        // There is no larger unit. For example, 2^41 bytes gives 2048.0 GBytes, with culture group
        // separators.
        return $"{Math.Truncate(bytes / gByte * 10) / 10:N1} GBytes";
    }

    /// <summary>
    /// Converts any object into an <see cref="ExpandoObject"/> holding its properties.
    /// </summary>
    /// <param name="value"></param>
    /// <returns>The passed instance if it already is an <see cref="ExpandoObject"/>, otherwise a new one.</returns>
    public static ExpandoObject ToDynamic(this object value)
    {
        // An existing ExpandoObject is returned as is, so later add calls change the caller's
        // instance.
        if (value is ExpandoObject expandoObject)
        {
            return expandoObject;
        }

        if (value == null)
        {
            // The null check follows the ExpandoObject test; a null value never matches that test.
            throw new ArgumentNullException(nameof(value));
        }

        expandoObject = new ExpandoObject();

        var valueType = value.GetType();

        // TypeDescriptor properties are used, so for a Dictionary the result holds properties such
        // as Count and Keys, not its entries.
        foreach (PropertyDescriptor propertyDescriptor in TypeDescriptor.GetProperties(valueType))
        {
            object? val = propertyDescriptor.GetValue(value);
            ((IDictionary<string, object>)expandoObject).Add(propertyDescriptor.Name, val);
        }

        return expandoObject;
    }

    /// <summary>
    /// Create an <see cref="ExpandoObject"/> using this key as string.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public static ExpandoObject create(this string key, object value)
    {
        // Returns a new dynamic object with this single entry.
        var expandoObject = new ExpandoObject();
        ((IDictionary<string, object?>)expandoObject).Add(key, value);
        return expandoObject;
    }

    /// <summary>
    /// Merge two <see cref="IDictionary{TKey,TValue}"/> types
    /// and returns a new <see cref="ExpandoObject"/>.
    /// </summary>
    /// <param name="baseObject"></param>
    /// <param name="additionalObjects"></param>
    /// <remarks>
    /// Use also with <see cref="PropertySet"/> instances where <see cref="Dictionary{TKey, TValue}"/> instances
    /// do not work.
    /// </remarks>
    public static ExpandoObject merge(
        this object baseObject,
        params object[] additionalObjects)
    {

        // The result is always a new object. The base properties are added first, then each
        // additional object in order.
        ExpandoObject resultObject = new();
        // The same instance is viewed as a dictionary to add entries by name.
        IDictionary<string, object> merged = resultObject;

        if (baseObject != null)
        {
            // Each source goes through ToDynamic. ExpandoObject sources are read directly.
            foreach (var property in baseObject.ToDynamic())
            {
                safeAdd(merged, property.Key, property.Value);
            }
        }

        if (additionalObjects != null)
        {
            // Null additional objects are skipped.
            foreach (var dictionary in additionalObjects.Where(a => a != null))
            {
                foreach (var property in dictionary.ToDynamic())
                {
                    safeAdd(merged, property.Key, property.Value);
                }
            }
        }

        return resultObject;
    }

    private static void safeAdd(IDictionary<string, object> merged, string key, object value)
    {
        // A free key is found by numbering. If Id is taken, Id(2) is tried, then Id(3), and so on;
        // the first duplicate becomes Id(2), never Id(1).
        int i = 0;
        string tmpKey;
        do
        {
            i++;
            tmpKey = i > 1
                ? $"{key}({i})"
                : key;
        } while (merged.ContainsKey(tmpKey));
        merged.Add(tmpKey, value);
    }

    /// <summary>
    /// Add key-value pair into an <see cref="ExpandoObject"/>
    /// and convert to <see cref="ExpandoObject"/> in case of all other objects.
    /// </summary>
    /// <param name="baseObject"></param>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public static ExpandoObject add(
        this object baseObject,
        string key,
        object value)
    {
        // ToDynamic returns an ExpandoObject, so this calls the ExpandoObject overload rather than
        // recursing. The dictionary Add throws on an existing key; unlike merge, keys are not
        // renamed.
        return baseObject.ToDynamic().add(key, value);
    }

    /// <summary>
    /// Add key-value pair into an <see cref="ExpandoObject"/>.
    /// </summary>
    /// <param name="expandoObject"></param>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public static ExpandoObject add(
        this ExpandoObject expandoObject,
        string key,
        object value)
    {
        if (expandoObject == null)
        {
            // A null instance is rejected with ArgumentNullException.
            throw new ArgumentNullException(nameof(expandoObject));
        }

        ((IDictionary<string, object?>)expandoObject).Add(key, value);
        // Returns the same instance so calls can be chained.
        return expandoObject;
    }
}

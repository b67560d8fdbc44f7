/*
 * Turns arbitrary objects into short readable text for logs and ToString overrides, and builds
 * ExpandoObject instances from other objects. FormatValueInternal picks a formatter by runtime
 * type. Collections, dictionaries, key/value sequences and anonymous objects are flattened by
 * GetParameters into key/value pairs. FormatKeyValuePairs joins those pairs and formats each key
 * and value by calling FormatValueInternal again. ToDynamic copies an object's properties into an
 * ExpandoObject, and merge, add and the anonymous-type path build on it. FormatDuration and
 * FormatBytes render time spans and byte counts with units and do not depend on the rest; the only
 * shared state is the lazily built identifier regex.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace cyroRel.Utils {
    public static class FormatExtensions {

        /// <summary>
        /// Shortcut with all defaults: current culture (a null provider makes string.Format use
        /// it), identifier-like strings left unquoted, and the outer braces kept.
        /// </summary>
        public static string FormatValue(this object value) => FormatValue (value: value, cultureInfo: null, quoteIdentitfier: false, bracketOnTop: true);

        /// <summary>
        /// Matches strings that start with a letter or underscore followed by letters, digits,
        /// underscores, dots, square brackets or parentheses; such strings print without quotes.
        /// Lazy, so the Regex is only built on first use.
        /// </summary>
        private static readonly Lazy <Regex> _identifier = new Lazy <Regex> (() => new Regex ("^[a-zA-Z_]+[a-zA-Z0-9_\\.\\[\\]\\(\\)]*$"));

        public static string FormatValue (
            this object value,
            CultureInfo cultureInfo = null,
            bool quoteIdentitfier = false,
            bool bracketOnTop = true
        ) {
            return FormatValueInternal ( value: value, cultureInfo: cultureInfo, quoteIdentitfier: quoteIdentitfier, bracketOnTop: bracketOnTop );
        }

        /// <summary>
        /// Checks run in a fixed order and the first match wins, so the specific types must stay
        /// ahead of the broad IsPrimitive, IsValueType and IEnumerable tests.
        /// keyValueSeparatorOnTop and separator only affect this level; nested values are always
        /// formatted with ':' and ', '.
        /// </summary>
        internal static string FormatValueInternal (
            this object value,
            CultureInfo cultureInfo,
            bool quoteIdentitfier,
            bool bracketOnTop,
            string keyValueSeparatorOnTop = ":",
            string separator = ", "
        ) {
            if (value == null) {
                // Null prints as (null) at any depth, so a list holding 1 and null shows { 1,
                // (null) }.
                return "(null)";
            }

            var type = value.GetType ();

            // Special cases for Newtonsoft.Json, because I need it ...
            if (type.Assembly.FullName?.StartsWith ("Newtonsoft.Json, Version=", StringComparison.Ordinal) ?? false) {
                // Matched by assembly and full type name, so this file needs no compile-time
                // reference to Newtonsoft.Json; the value's own ToString supplies the JSON text
                // after the prefix.
                if (type.FullName == "Newtonsoft.Json.Linq.JObject") {
                    return $"JObject{value}";
                } else if (type.FullName == "Newtonsoft.Json.Linq.JArray") {
                    return $"JArray{value}";
                } else if (type.FullName == "Newtonsoft.Json.Linq.JValue") {
                    return $"JValue({value})";
                }
            }

            // char is primitive, string is IEnumerable, and DateTime and TimeSpan are value types,
            // so these four must be tested before the general branches below or they would lose
            // their quoting and formats.
            if (value is char charVal) {
                return FormatCharValue (value: charVal, cultureInfo: cultureInfo);
            } else if (value is string stringValue) {
                return FormatStringValue ( value: stringValue, cultureInfo: cultureInfo, quoteIdentitfier: quoteIdentitfier );
            } else if (value is DateTime dtValue) {
                return FormatDateValue ( value: dtValue, cultureInfo: cultureInfo );
            } else if (value is TimeSpan tsValue) {
                return FormatTimeValue ( value: tsValue, cultureInfo: cultureInfo );
            } else if (type.IsPrimitive) {
                return string.Format ( cultureInfo, "{0}", value );
            } else if (type.IsValueType) {
                return string.Format ( cultureInfo, "{0}", value );
            } else if (type.IsArray) {
                return FormatListValue ( value: ( IEnumerable ) value, cultureInfo: cultureInfo, quoteIdentitfier: quoteIdentitfier, bracketOnTop: bracketOnTop, keyValueSeparator: keyValueSeparatorOnTop, separator: separator );
            } else if (value is IDictionary map) {
                return FormatMapValue ( map: map, cultureInfo: cultureInfo, quoteIdentitfier: quoteIdentitfier, bracketOnTop: bracketOnTop, keyValueSeparator: keyValueSeparatorOnTop, separator: separator );
            } else if (value is IEnumerable < KeyValuePair < string, object > > kvPairs) {
                return FormatKeyValuePairs ( values: kvPairs, cultureInfo: cultureInfo, quoteIdentitfier: quoteIdentitfier, bracketOnTop: bracketOnTop, keyValueSeparator: keyValueSeparatorOnTop, separator: separator );
            } else if (value is IEnumerable items) {
                return FormatListValue ( value: items, cultureInfo: cultureInfo, quoteIdentitfier: quoteIdentitfier, bracketOnTop: bracketOnTop, keyValueSeparator: keyValueSeparatorOnTop, separator: separator );
            } else if (IsAnonymousType (value.GetType ())) {
                return FormatKeyValuePairs ( values: ToDynamic (value).GetParameters (), cultureInfo: cultureInfo, quoteIdentitfier: quoteIdentitfier, bracketOnTop: bracketOnTop, keyValueSeparator: keyValueSeparatorOnTop, separator: separator );
            } else {
                return string.Format ( cultureInfo, "{0}", value );
            }
        }

        private static string FormatCharValue (
            this char value,
            CultureInfo cultureInfo
        ) {
            return string.Format ( cultureInfo, "'{0}'", value );
        }

        private static string FormatStringValue (
            this string value,
            CultureInfo cultureInfo,
            bool quoteIdentitfier
        ) {
            // Identifier-like strings print bare unless quoteIdentitfier is set; an empty string
            // never matches the pattern, so it prints as two quote marks.
            if (!quoteIdentitfier && isIdentifier ( stringValue: value )) {
                return value;
            }

            // Embedded double quotes get a backslash so the wrapped text stays readable: a"b
            // becomes "a\"b".
            var escaped = value.Replace ( "\"", "\\\"" );
            return
                string.Format ( cultureInfo, "\"{0}\"", escaped );
        }

        private static string FormatDateValue (
            this DateTime value,
            CultureInfo cultureInfo
        ) {
            // Converted to UTC first, so the round-trip "O" pattern prints the instant with a Z
            // suffix whatever the machine's time zone.
            return value.ToUniversalTime ().ToString ( "O", cultureInfo );
        }

        private static string FormatTimeValue (
            this TimeSpan value,
            CultureInfo cultureInfo
        ) {
            return string.Format ( cultureInfo, "{0}", value );
        }

        /// <summary>
        /// Lists and maps share one path: GetParameters produces the pairs and FormatKeyValuePairs
        /// renders them.
        /// </summary>
        private static string FormatListValue (
            this IEnumerable value,
            CultureInfo cultureInfo,
            bool quoteIdentitfier,
            bool bracketOnTop,
            string keyValueSeparator,
            string separator
        ) {
            return FormatKeyValuePairs ( value.GetParameters (), cultureInfo, quoteIdentitfier, bracketOnTop, keyValueSeparator, separator );
        }

        private static string FormatMapValue (
            this IDictionary map,
            CultureInfo cultureInfo,
            bool quoteIdentitfier,
            bool bracketOnTop,
            string keyValueSeparator,
            string separator
        ) {
            return FormatKeyValuePairs ( map.GetParameters (), cultureInfo, quoteIdentitfier, bracketOnTop, keyValueSeparator, separator );
        }

        /// <summary>
        /// Renders each pair as key + keyValueSeparator + value, or just the value when the key is
        /// null, joins them with separator, and wraps the result in "{ " and " }" when bracketOnTop
        /// is set. Example: pairs (a,1) and (null,2) with ':' and ', ' give { a:1, 2 }. A null
        /// sequence counts as empty and gives "{  }", or an empty string without brackets.
        /// </summary>
        private static string FormatKeyValuePairs < T > (
            this IEnumerable < KeyValuePair < T, object > > values,
            CultureInfo cultureInfo,
            bool quoteIdentitfier,
            bool bracketOnTop,
            string keyValueSeparator,
            string separator
        ) {
            var kvps = values ?? Array.Empty < KeyValuePair < T, object > > ();
            var valueStrings = kvps
                .Select (
                    a => {
                        // Keys and values recurse with bracketOnTop forced on and the default
                        // separators, so nested collections keep their braces even when the top
                        // level drops them.
                        var key = a.Key != null ? FormatValueInternal ( value: a.Key, cultureInfo: cultureInfo, quoteIdentitfier: quoteIdentitfier, bracketOnTop: true, keyValueSeparatorOnTop: ":", separator: ", " ) : null;
                        var value = FormatValueInternal ( value: a.Value, cultureInfo: cultureInfo, quoteIdentitfier: quoteIdentitfier, bracketOnTop: true, keyValueSeparatorOnTop: ":", separator: ", " );
                        if (key != null) {
                            return key + keyValueSeparator + value;
                        }

                        return value;
                    }
                )
                .ToArray ();
            var str = string.Join ( separator, valueStrings );
            return bracketOnTop ? "{ " + str + " }" : str;
        }

        private static bool isIdentifier (
            string stringValue
        ) {
            // Null is tested as an empty string, which fails the pattern.
            return _identifier.Value.IsMatch ( stringValue ?? "" );
        }

        /// <summary>
        /// Recognizes the compiler-generated generic types built for anonymous objects by checking
        /// the attribute on the type itself (inherit false) and IsGenericType; a null type is not
        /// anonymous.
        /// </summary>
        internal static bool IsAnonymousType (
            Type type
        ) {
            // HACK: The only way to detect anonymous types right now
            if (type == null) {
                return false;
            }

            return Attribute.IsDefined ( type, typeof ( CompilerGeneratedAttribute ), false ) && type.IsGenericType && (type.Attributes & TypeAttributes.NotPublic) == 0;
        }

        /// <summary>
        /// A useful helper method for adding ToString to easily display properties as a string.
        /// e.g. override string ToString() { return this.FormatToString(new { this.propa, this.propb }); }
        /// </summary>
        /// <param name="self"></param>
        /// <param name="toStringValues"></param>
        /// <returns></returns>
        public static string FormatToString (
            this object self,
            object toStringValues = null
        ) {
            // Example: inside a class Foo, this.FormatToString(new { a = 1 }) yields Foo(a:1), and
            // a null toStringValues yields Foo().
            return self.GetType ().Name + "(" + toStringValues.FormatParameters () + ")";
        }

        public static string FormatParameters (
            this object parameter,
            string separator = ", "
        ) {
            // ReSharper disable once ComplexConditionExpression
            if (parameter == null) {
                // Null yields an empty string rather than (null), which is what makes
                // FormatToString print empty parentheses.
                return string.Empty;
            }

            // Top-level braces are dropped and the caller's separator joins the pairs, while
            // nested collections stay braced: new { ids = new[] { 1, 2 } } gives ids:{ 1, 2 }.
            return FormatValueInternal ( value: parameter, cultureInfo: null, quoteIdentitfier: false, bracketOnTop: false, keyValueSeparatorOnTop: ":", separator: separator );
        }

        /// <summary>
        /// Flattens an object into key/value pairs. Items of lists and other enumerables get a null
        /// key and print bare, and dictionary entries keep their keys. Readable, non-indexer public
        /// properties that survive the filtering are appended under their names. Null gives an
        /// empty sequence.
        /// </summary>
        public static IEnumerable < KeyValuePair < object, object > > GetParameters (
            this object parameter
        ) {
            if (parameter == null) {
                return Array.Empty < KeyValuePair < object, object > > ();
            }

            // Expando members already are the wanted pairs, so no reflection is done and the
            // projection is returned lazily.
            if (parameter is ExpandoObject expando) {
                return expando.Select (
                    a => new KeyValuePair < object, object > ( a.Key, a.Value )
                );
            }

            var parameterProperties = new List < KeyValuePair < object, object > > ();

            // Kept whole as one unnamed value; otherwise they would expose properties such as
            // Length or Ticks, and a string would be split into its chars.
            if (parameter is string || parameter is DateTime || parameter is TimeSpan) {
                parameterProperties.Add (
                    new KeyValuePair < object, object > ( null, parameter )
                );
                return parameterProperties;
            }

            // Indexers are excluded because GetValue without index arguments cannot read them.
            var properties = parameter.GetType ()
                .GetProperties ()
                .Where ( a => a.CanRead && !a.GetIndexParameters ().Any () )
                .ToList ();

            if (parameter is IDictionary dictionary) {
                // Strips the dictionary's own bookkeeping properties, so only the entries remain,
                // plus any extra properties a derived type adds.
                properties.RemoveAll (
                    a => new[]
                        {
                            // Dictionary<TKey, TValue>
                            "Comparer",

                            // ICollection
                            nameof ( ICollection.Count ),

                            // IDictionary
                            nameof ( IDictionary.Keys ),

                            // IDictionary
                            nameof ( IDictionary.Values ),

                            // ICollection
                            nameof ( ICollection.SyncRoot ),

                            // ICollection
                            nameof ( ICollection.IsSynchronized ),


                            // IDictionary
                            nameof ( IDictionary.IsReadOnly ),

                            // IDictionary
                            nameof ( IDictionary.IsFixedSize ),
                        }.Contains ( a.Name )
                );

                List < object > orderedKeys;
                // Keys are sorted by their text so the output does not depend on the dictionary's
                // internal order; if building the key list this way throws, the original key order
                // is used.
                try {
                    // try to order the keys
                    orderedKeys = dictionary.Keys.OfType < object > ()
                        .OrderBy ( a => $"{a}" )
                        .ToList ();
                } catch {
                    // can't order the keys
                    orderedKeys = dictionary.Keys.OfType < object > ().ToList ();
                }

                foreach (var key in orderedKeys) {
                    parameterProperties.Add (
                        new KeyValuePair < object, object > ( key, dictionary[key] )
                    );
                }

                // The pairs are sorted again by key text. Because the comparison is textual, keys
                // 9 and 10 come out as 10, 9.
                parameterProperties = parameterProperties
                    .OrderBy ( a => $"{a.Key}" )
                    .ToList ();
            } else if (parameter is IList list) {
                // Removes the Count and Capacity of lists; arrays also reach this IList branch, so
                // the second pass removes the array-specific names.
                properties.RemoveAll (
                    a => new[]
                        {
                            // ICollection<T>
                            nameof ( ICollection <bool>.Count ),

                            // ArrayList, Stack
                            "Capacity"
                        }
                        .Contains ( a.Name )
                );
                properties.RemoveAll (
                    a => new[]
                        {
                            // array
                            nameof ( Array.Length ),

                            // array
                            nameof ( Array.LongLength ),

                            // array
                            nameof ( Array.Rank ),

                            // array
                            nameof ( Array.SyncRoot ),

                            // array
                            nameof ( Array.IsFixedSize ),

                            // array
                            nameof ( Array.IsReadOnly ),

                            // array
                            nameof ( Array.IsSynchronized )
                        }
                        .Contains ( a.Name )
                );

                // Each item becomes an unnamed pair, so a list prints as { 1, 2 } rather than with
                // index keys.
                foreach (var item in list) {
                    parameterProperties.Add (
                        new KeyValuePair < object, object > ( null, item )
                    );
                }
            } else if (parameter is IEnumerable enumerable) {
                // Only the array-style names are removed here; other properties of the sequence
                // type stay and are printed after the items.
                properties.RemoveAll (
                    a => new[]
                        {
                            // array
                            nameof ( Array.Length ),

                            // array
                            nameof ( Array.LongLength ),

                            // array
                            nameof ( Array.Rank ),

                            // array
                            nameof ( Array.SyncRoot ),

                            // array
                            nameof ( Array.IsFixedSize ),

                            // array
                            nameof ( Array.IsReadOnly ),

                            // array
                            nameof ( Array.IsSynchronized )
                        }
                        .Contains ( a.Name )
                );

                foreach (var item in enumerable) {
                    parameterProperties.Add (
                        new KeyValuePair < object, object > ( null, item )
                    );
                }
            } else if (!IsAnonymousType ( parameter.GetType () )) {
                parameterProperties.Add (
                    new KeyValuePair < object, object > ( null, parameter )
                );
            }

            // Appended last, so named properties always follow the items or entries.
            parameterProperties.AddRange (
                from property in properties
                select new KeyValuePair < object, object > ( property.Name, GetValue ( parameter, property ) )
            );

            return parameterProperties;
        }

        private static object GetValue (
            object parameter,
            PropertyInfo propertyInfo
        ) {
            // Only a TargetInvocationException from the getter is rewrapped, adding the property,
            // instance and type to the message and keeping the cause as the inner exception; other
            // exceptions pass through unchanged.
            try {
                return propertyInfo.GetValue ( parameter );
            } catch (TargetInvocationException ex) {
                throw new TargetInvocationException ( $"Cannot read property {propertyInfo} on instance {parameter} of type {parameter?.GetType ()}", ex );
            }
        }

        /// <summary>
        /// Gibt die Dauer als besser lesbare Zeichenfolge zurück
        /// </summary>
        public static string FormatDuration (
            this TimeSpan? duration,
            bool includeMilliseconds = false,
            bool includeDays = false,
            bool localize = false
        ) {
            // No value prints as <not set>, or as the localized text in angle brackets; otherwise
            // the value goes to the non-nullable overload with the same flags.
            if (!duration.HasValue) {
                return "<" + (localize ? Properties.Resources.FormatDuration_NotSet : "not set") + ">";
            }

            return duration.Value.FormatDuration ( includeMilliseconds: includeMilliseconds, includeDays: includeDays, localize: localize );
        }

        /// <summary>
        /// Builds space-separated parts from the largest unit to the smallest. Hours appear once
        /// the span reaches one hour, even when the hour count is zero, while minutes, seconds and
        /// milliseconds appear only when nonzero. Without includeDays, hours are not capped at 24.
        /// Example: 3725 seconds gives 1h 2m 5s; 90000 seconds gives 25h, or 1d 1h with
        /// includeDays.
        /// </summary>
        public static string FormatDuration (
            this TimeSpan duration,
            bool includeMilliseconds = false,
            bool includeDays = false,
            bool localize = false
        ) {
            var totalSeconds = duration.TotalSeconds;
            var sign = "";

            // Negative spans are formatted by their magnitude, and f puts the sign in front of
            // every part, so -90 seconds gives -1m -30s.
            if (totalSeconds < 0) {
                duration = - TimeSpan.FromSeconds ( totalSeconds );
                sign = "-";
                totalSeconds = -totalSeconds;
            }

            var ps = new List < string > ();
            int remainingTotalHours;
            // TicksPerDay divided by TicksPerSecond is 86400, the seconds in a day; the hour and
            // minute thresholds below are built the same way and come to 3600 and 60.
            if (includeDays && (totalSeconds >= (TimeSpan.TicksPerDay / (double) TimeSpan.TicksPerSecond))) {
                ps.Add (
                    f (
                        v: ( int ) duration.TotalDays,
                        def: "d",
                        locSingular: () => Properties.Resources.FormatDuration_Day,
                        locPlural: () => Properties.Resources.FormatDuration_Days
                    )
                );
                // With days shown, only the hours left within the day (0 to 23) go into the hours
                // part.
                remainingTotalHours = duration.Hours;
            } else {
                remainingTotalHours = ( int ) duration.TotalHours;
            }

            if (totalSeconds >= (TimeSpan.TicksPerHour / (double) TimeSpan.TicksPerSecond)) {
                ps.Add (
                    f (
                        v: remainingTotalHours,
                        def: "h",
                        locSingular: () => Properties.Resources.FormatDuration_Hour,
                        locPlural: () => Properties.Resources.FormatDuration_Hours
                    )
                );
            }

            if ((totalSeconds >= (TimeSpan.TicksPerMinute / ( double ) TimeSpan.TicksPerSecond)) && (duration.Minutes != 0)) {
                ps.Add (
                    f (
                        v: duration.Minutes,
                        def: "m",
                        locSingular: () => Properties.Resources.FormatDuration_Minute,
                        locPlural: () => Properties.Resources.FormatDuration_Minutes
                    )
                );
            }

            if (duration.Seconds != 0) {
                ps.Add (
                    f (
                        v: duration.Seconds,
                        def: "s",
                        locSingular: () => Properties.Resources.FormatDuration_Second,
                        locPlural: () => Properties.Resources.FormatDuration_Seconds
                    )
                );
            }

            // Milliseconds are left out unless requested, so by default 1.5 seconds shows as 1s.
            if (includeMilliseconds && (duration.Milliseconds != 0)) {
                ps.Add (
                    f (
                        v: duration.Milliseconds,
                        def: "ms",
                        locSingular: () => Properties.Resources.FormatDuration_Millisecond,
                        locPlural: () => Properties.Resources.FormatDuration_Milliseconds
                    )
                );
            }

            var s = string.Join ( " ", ps );
            if (!string.IsNullOrEmpty ( s )) {
                return s;
            }

            // Reached when no part was added, for zero or for less than a second without
            // milliseconds; the result is 0s, keeping the minus if the span was negative.
            return
                f (
                    0,
                    "s",
                    () => Properties.Resources.FormatDuration_Second,
                    () => Properties.Resources.FormatDuration_Seconds
                );

            string f (
                int v,
                string def,
                Func < string > locSingular,
                Func < string > locPlural
            ) {
                // Default units follow the number with no space (5s); localized units get a space
                // and use the singular form only for exactly 1.
                var unit = localize ? " " + (v == 1 ? locSingular () : locPlural ()) : def;
                return $"{sign}{v}{unit}";
            }
        }

        public static string FormatBytes (
            this int bytes
        ) {
            return FormatBytes ( ( long ) bytes );
        }

        public static string FormatBytes (
            this long bytes
        ) {
            // Negative counts are formatted by magnitude with a leading minus, so -2048 gives -2.0
            // kBytes (decimal mark per the current culture).
            if (bytes >= 0) {
                return FormatBytes ( ( ulong ) bytes );
            }

            return "-" + FormatBytes ( ( ulong ) -bytes );
        }

        /// <summary>
        /// Gibt die Größe (Anzahl Bytes) als besser lesbare Zeichenfolge (mit Einheiten) zurück
        /// </summary>
        /// <param name="bytes">Die Anzahl Bytes.</param>
        public static string FormatBytes (
            this ulong bytes
        ) {
            // http://physics.nist.gov/cuu/Units/binary.html

            if (bytes == 1) {
                return "1 Byte";
            }

            // Below 1024 the exact count is shown, so 0 gives 0 Bytes; only a count of 1 uses the
            // singular.
            if (bytes < 1024ul) {
                return $"{bytes} Bytes";
            }

            // Exactly one unit uses the singular name; each band runs from that power of 1024 up
            // to just below the next.
            if (bytes == 1024ul) {
                return $"{1:N1} kByte";
            }

            if (bytes < 1048576ul) {
                // Values are truncated to one decimal, never rounded up, so a count just below the
                // next unit cannot show the next unit's number: 1535 / 1024 = 1.499 gives 1.4
                // kBytes.
                return $"{Math.Truncate ( (bytes / 1024.0) * 10 ) / 10:N1} kBytes";
            }

            if (bytes == 1048576ul) {
                return $"{1:N1} MByte";
            }

            if (bytes < 1073741824ul) {
                return $"{Math.Truncate ( (bytes / (1024.0 * 1024) * 10) ) / 10:N1} MBytes";
            }

            if (bytes == 1073741824ul) {
                return $"{1:N1} GByte";
            }

            // Everything above 1 GiB stays in GBytes; there is no larger unit.
            return $"{Math.Truncate ( (bytes / (1024.0 * 1024 * 1024) * 10) ) / 10:N1} GBytes";
        }

        /// <summary>
        /// Konvertiert ein statisches Objekt zu einem dynamischen Objekt
        /// <br/>
        /// e.g.
        /// <br/>
        /// <code>
        ///     var baseObject = new {
        ///        hello = "world"
        ///     };
        ///
        ///     // Type of `baseObject` is `<>f__AnonymousType0<string>`
        ///
        ///     var eo = baseObject.ToDynamic();
        ///
        ///     // Type of `eo` is `System.Dynamic.ExpandoObject`
        /// </code>
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">value</exception>
        public static ExpandoObject ToDynamic (
            this object value
        ) {
            // An ExpandoObject comes back as the same instance, so later add calls on the result
            // change the caller's object. This check can come before the null test because null
            // never matches the type pattern.
            if (value is ExpandoObject result) {
                return result;
            }

            if (value == null) {
                throw new ArgumentNullException ( nameof ( value ) );
            }

            result = new ExpandoObject ();

            // Copies every property that TypeDescriptor reports for the runtime type, reading each
            // value once; later reassignments on the source are not reflected.
            foreach (var propertyDescriptor in TypeDescriptor.GetProperties ( value.GetType () ).Cast < PropertyDescriptor > ()) {
                ( ( IDictionary < string, object > ) result ).Add ( propertyDescriptor.Name, propertyDescriptor.GetValue ( value ) );
            }

            return result;
        }

        /// <summary>
        /// Creates a new `ExpandoObject` with a single property.
        /// <br/>
        /// e.g.
        /// <br/>
        /// <code>
        ///     var eo = `potato`.create(123);
        ///
        ///     // `eo`: { `potato`: 123 }
        /// </code>
        /// </summary>
        /// <returns></returns>
        public static ExpandoObject create (
            this string key,
            object value
        ) {
            // The key is used as given, with none of the renaming that merge applies.
            var eo = new ExpandoObject ();
            ( ( IDictionary < string, object > ) eo ).Add ( key, value );
            return eo;
        }

        /// <summary>
        /// Combine two or more objects into a single `ExpandoObject` instance
        /// <br/>
        /// e.g.
        /// <br/>
        /// <code>
        ///     var obj1 = new {
        ///         hello = "world"
        ///     };
        ///     var obj2 = new {
        ///         foo = "bar"
        ///     };
        ///     var obj3 = new {
        ///         foo = "baz"
        ///     };
        ///
        ///     var eo = obj1.merge(obj2, obj3);
        ///     // `eo`: { hello: "world", foo: "bar", `foo(2)`: "baz" }
        /// </code>
        /// </summary>
        /// <param name="baseObject">The base object.</param>
        /// <param name="additionalObjects">An optional list of objects.</param>
        /// <returns></returns>
        public static ExpandoObject merge (
            this object baseObject,
            params object[] additionalObjects
        ) {
            // Starts from a new ExpandoObject, so no input is changed even when it is already an
            // ExpandoObject; sources are copied in argument order and null sources are skipped.
            var result = new ExpandoObject ();
            var eo = ( IDictionary < string, object > ) result;

            if (baseObject != null) {
                foreach (var kvp in baseObject.ToDynamic ()) {
                    safeAdd ( eo: eo, key: kvp.Key, value: kvp.Value );
                }
            }

            if (additionalObjects != null) {
                foreach (var additionalObject in additionalObjects.Where ( a => a != null )) {
                    foreach (var kvp in additionalObject.ToDynamic ()) {
                        safeAdd ( eo: eo, key: kvp.Key, value: kvp.Value );
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Adds under key, or under key(2), key(3) and so on if the name is taken. j is 1 on the
        /// first pass, which gives the bare key, and it grows until a free name is found. With foo
        /// and foo(2) already present, a third foo lands as foo(3).
        /// </summary>
        private static void safeAdd (
            // ReSharper disable once SuggestBaseTypeForParameter
            IDictionary < string, object > eo,
            string key,
            object value
        ) {
            var propName = key;
            var j = 0;
            do {
                ++j;
                propName = j > 1 ? $"{key}({j})" : key;
            } while (eo.ContainsKey ( propName ));

            eo.Add ( propName, value );
        }

        /// <summary>
        /// Adds the specified key value pair.
        /// <br/>
        /// </summary>
        /// <param name="baseObject">The base object.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static ExpandoObject add (
            this object baseObject,
            string key,
            object value
        ) {
            // Converts first, so an ExpandoObject passed through an object-typed variable is
            // changed in place, while any other object is copied into a new ExpandoObject.
            return baseObject.ToDynamic ().add ( key, value );
        }

        /// <summary>
        /// Adds the specified key and value to the expandoObject object
        /// <br/>
        /// e.g.
        /// <br/>
        /// <code>
        ///     var eo = new ExpandoObject();
        ///     eo.add("foo", "bar");
        /// </code>
        /// </summary>
        /// <param name="expandoObject">this object</param>
        /// <param name="key">The key</param>
        /// <param name="value">The value</param>
        /// <returns>this expandoObject object</returns>
        public static ExpandoObject add (
            this ExpandoObject expandoObject,
            string key,
            object value
        ) {
            // Changes and returns the same instance so calls can be chained; unlike merge, a
            // duplicate key is not renamed.
            if (expandoObject == null) {
                throw new ArgumentNullException ( nameof ( expandoObject ) );
            }

            ( ( IDictionary < string, object > ) expandoObject ).Add ( key, value );
            return expandoObject;
        }

    }

}

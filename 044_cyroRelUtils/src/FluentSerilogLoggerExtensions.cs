/*
 * Builds Serilog log calls fluently: a With… method creates a Context, chained calls set template,
 * arguments, exception and event id, and Log writes the event and returns a Result. Template and
 * arguments are held as delegates inside caching Lazy values, so they run at most once, and only
 * if the level is enabled or the Result's values are read. FormattedLogValues renders a template
 * by substituting values in order and exposes each placeholder name with its value.
 * SplitForLogging turns a dictionary, key-value sequence or anonymous object into a template
 * string plus a matching argument array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using Serilog;
using Serilog.Events;
using EventId = cyroRel.Utils.EventId;

namespace cyroRel.Utils
{
    public static class FluentSerilogLoggerExtensions
    {
        /// <summary>
        /// Mutable state for one fluent chain; each setter extension overwrites one property and
        /// returns the same instance, so when a property is set twice the last call wins.
        /// </summary>
        public class Context
        {
            public ILogger Logger { get; internal set; }
            public EventId? EventId { get; internal set; }
            public LogEventLevel Level { get; internal set; }
            /// <summary>
            /// Delegates rather than values, so building an expensive message or argument list
            /// costs nothing when the level is disabled.
            /// </summary>
            public Func<string> MessageFunc { get; internal set; }
            public Func<object[]> ParametersListFunc { get; internal set; }
            public Exception Exception { get; internal set; }
        }

        public class Result
        {
            /// <summary>
            /// Created on first read of Values or Message from the same Lazy template and arguments
            /// that Log used, so the caller's delegates do not run a second time.
            /// </summary>
            private readonly Lazy<FormattedLogValues> _values;

            public FormattedLogValues Values => _values.Value;

            public string Message => Values.ToString();

            public Exception Exception { get; private set; }

            public Result(Func<FormattedLogValues> values, Exception exception)
            {
                _values = new Lazy<FormattedLogValues>(values ?? throw new ArgumentNullException(nameof(values)));
                Exception = exception;
            }
        }

        /// <summary>
        /// Entry 0 always holds the raw template under "{OriginalFormat}"; each value consumed by a
        /// placeholder adds one more entry, in order.
        /// </summary>
        public class FormattedLogValues : IReadOnlyList<KeyValuePair<string, object>>
        {
            private readonly List<KeyValuePair<string, object>> _items = new List<KeyValuePair<string, object>>();
            private readonly string _result;

            /// <summary>
            /// Example: "User {Name} has {Count}" with ("bob", 3) gives the text "User bob has 3"
            /// and entries {OriginalFormat}, Name=bob, Count=3.
            /// </summary>
            public FormattedLogValues(string format, params object[] values)
            {
                _items.Add(new KeyValuePair<string, object>("{OriginalFormat}", format));
                if (values != null && values.Length != 0)
                {
                    var str = new StringBuilder();
                    int startIndex = 0;

                    // Values bind to placeholders by position, not by name, so a repeated
                    // placeholder name gets a separate entry per value.
                    foreach (object value in values)
                    {
                        int openBraceIndex = format.IndexOf('{', startIndex);
                        if (openBraceIndex == -1)
                        {
                            // More values than placeholders: the loop stops, the surplus values
                            // appear neither in the text nor in the entries, and the tail after
                            // the last placeholder is still appended below.
                            TraceError(format, values, "Too many values specified!");
                            break;
                        }

                        int closeBraceIndex = format.IndexOf('}', startIndex + 1);
                        if (closeBraceIndex == -1)
                        {
                            TraceError(format, values, $"Missing }} after position {startIndex + 1}");
                            break;
                        }

                        string key = format.Substring(openBraceIndex + 1, closeBraceIndex - openBraceIndex - 1);
                        _items.Add(new KeyValuePair<string, object>(key, value));
                        str.Append(format.Substring(startIndex, openBraceIndex - startIndex));
                        str.Append(value);
                        // Continue after this placeholder; with fewer values than placeholders the
                        // unused placeholders stay as literal text through the final Substring.
                        startIndex = closeBraceIndex + 1;
                    }

                    str.Append(format.Substring(startIndex));
                    _result = str.ToString();
                }
                else
                {
                    // With no values the template is returned unchanged, braces included, and only
                    // the {OriginalFormat} entry exists.
                    _result = format;
                }
            }

            /// <summary>
            /// A mismatch is only reported through Trace; the constructor does not throw for it.
            /// </summary>
            private static void TraceError(string format, object[] values, string reason)
            {
                Trace.TraceWarning("Error formatting " + format.FormatValue() + " with values " +
                    values.Select(a => a.FormatValue()).JoinNotNull(", ") + ": " + reason);
            }

            public KeyValuePair<string, object> this[int index] => _items[index];

            public int Count => _items.Count;

            public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _items.GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();

            public override string ToString() => _result;
        }

        /// <summary>
        /// A null template becomes "" and null arguments an empty array before reaching the
        /// constructor.
        /// </summary>
        private static Func<FormattedLogValues> LogValuesCreator(Lazy<string> format, Lazy<object[]> parametersList)
        {
            return () => new FormattedLogValues(format.Value ?? "", parametersList.Value ?? Array.Empty<object>());
        }

        #region Context

        /// <summary>
        /// Nothing is written until Log is called on the returned Context; formatFunc may be null
        /// and is treated as an empty template.
        /// </summary>
        public static Context With(
            this ILogger logger,
            LogEventLevel level,
            Func<string> formatFunc = null)
            => new Context {Logger = logger, Level = level, MessageFunc = formatFunc};

        [Obsolete("Use WithVerbose instead: Serilog has no level Trace but a level Verbose")]
        public static Context WithTrace(this ILogger logger, string format = null)
            => WithVerbose(logger, format);

        /// <summary>
        /// The format string is captured in a closure, so it is fixed when the Context is made.
        /// </summary>
        public static Context WithVerbose(this ILogger logger, string format = null)
            => logger.With(LogEventLevel.Verbose, () => format);

        public static Context WithDebug(this ILogger logger, string format = null)
            => logger.With(LogEventLevel.Debug, () => format);

        public static Context WithInformation(this ILogger logger, string format = null)
            => logger.With(LogEventLevel.Information, () => format);

        public static Context WithWarning(this ILogger logger, string format = null)
            => logger.With(LogEventLevel.Warning, () => format);

        public static Context WithError(this ILogger logger, string format = null)
            => logger.With(LogEventLevel.Error, () => format);

        [Obsolete("Use WithFatal instead: Serilog has no level ritical but a level Fatal")]
        public static Context WithCritical(this ILogger logger, string format = null)
            => WithFatal(logger, format);

        public static Context WithFatal(this ILogger logger, string format = null)
            => logger.With(LogEventLevel.Fatal, () => format);

        public static Context Message(this Context ctx, string format)
        {
            ctx.MessageFunc = () => format;

            return ctx;
        }

        public static Context Message(this Context ctx, Func<string> formatFunc)
        {
            ctx.MessageFunc = formatFunc;

            return ctx;
        }

        /// <summary>
        /// The closure keeps the array reference passed in, so changes to that array before Log is
        /// called show up in the output.
        /// </summary>
        public static Context Args(this Context ctx, params object[] parametersList)
        {
            ctx.ParametersListFunc = () => parametersList;

            return ctx;
        }

        public static Context Args(this Context ctx, Func<object[]> parametersListFunc)
        {
            ctx.ParametersListFunc = parametersListFunc;

            return ctx;
        }

        public static Context Exception(this Context ctx, Exception exception)
        {
            ctx.Exception = exception;

            return ctx;
        }

        /// <summary>
        /// Converted into this library's EventId type so both overloads store the same kind of
        /// value.
        /// </summary>
        public static Context EventId(this Context ctx, Microsoft.Extensions.Logging.EventId eventId)
        {
            ctx.EventId = eventId.ToUtilsEventId();

            return ctx;
        }

        public static Context EventId(this Context ctx, cyroRel.Utils.EventId eventId)
        {
            ctx.EventId = eventId;

            return ctx;
        }

        public static Result Log(this Context ctx)
        {
            // A missing delegate is replaced by one returning null so SaveLazy always has
            // something to call.
            var valueFunc = ctx.MessageFunc ?? (() => null);

            // A throwing message delegate is traced and replaced by a marker text instead of
            // propagating to the caller.
            var format = SaveLazy(valueFunc, "MessageFunc", () => "<<< EVAL OF MessageFunc FAILED. DETAILS SEE TRACE >>>");

            var listFunc = ctx.ParametersListFunc ?? (() => null);
            var parametersList =
                SaveLazy(listFunc, "ParametersListFunc",
                    () => new object[]
                        {"<<< EVAL OF ParametersListFunc FAILED. DETAILS SEE TRACE >>>"});

            // Writes only when a logger is set and enabled for the level; otherwise the delegates
            // are not evaluated here at all.
            if (ctx.Logger?.IsEnabled(ctx?.Level ?? LogEventLevel.Verbose) == true && ctx != null)
            {
                var f = format.Value ?? string.Empty;
                var ps = parametersList.Value;

                var logger = ctx.Logger;

                if (ctx.EventId.HasValue)
                {
                    // ForContext returns a new enriched logger, leaving ctx.Logger as it was;
                    // passing true destructures the EventId into its properties instead of storing
                    // its ToString.
                    logger = logger.ForContext("EventId", ctx.EventId.Value, true);
                }

                if (ctx.Exception != null)
                {
                    try
                    {
                        // If Serilog throws, the failure is traced and a second event at the same
                        // level records the template, arguments and original exception, with the
                        // caught exception attached; that second write has no try of its own.
                        logger.Write(ctx.Level, ctx.Exception, f, ps);
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceWarning("Calling of logger.Write(logLevel, exception, message, args) failed with: {0}", ex);
                        logger.Write(
                            ctx.Level,
                            ex,
                            "<<< LOGGING FAILED format={Format}, args={Args} exception={Exception}. DETAILS SEE TRACE >>>",
                            f,
                            ps,
                            ctx.Exception);
                    }
                }
                else
                {
                    try
                    {
                        // Same fallback as above, without the original exception.
                        logger.Write(ctx.Level, f, ps);
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceWarning("Calling of logger.Write(logger, logLevel, message, args) failed with: {0}", ex);
                        logger.Write(
                            ctx.Level,
                            ex,
                            "<<< LOGGING FAILED format={Format}, args={Args}. DETAILS SEE TRACE >>>",
                            f,
                            ps);
                    }
                }
            }

            // A Result is returned even when nothing was written; reading its values then
            // evaluates the delegates on demand.
            return new Result(LogValuesCreator(format, parametersList), ctx?.Exception);
        }

        /// <summary>
        /// Lazy uses its default thread-safe mode, so the value is computed once; because
        /// exceptions are caught inside, the fallback value is what gets cached.
        /// </summary>
        private static Lazy<T> SaveLazy<T>(Func<T> action, string traceCategory, Func<T> @default)
        {
            return new Lazy<T>(
                () =>
                {
                    try
                    {
                        return action();
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceWarning("{0}: Evaluation of {1} failed with: {2}", $"FluentLoggerExtensions.Context.{traceCategory}", traceCategory, ex);

                        return @default();
                    }
                });
        }

        #endregion

        #region static Extensions

        /// <summary>
        /// Type checks run in order: null, IDictionary, string-keyed pairs, anonymous type, then a
        /// fixed fallback template.
        /// </summary>
        public static (string, object[]) SplitForLogging(
            this object arguments,
            bool withVariableNames = false,
            CultureInfo cultureInfo = null,
            bool quoteIdentitfier = false,
            string keyValueSeparatorOnTop = ":",
            string separator = ", ",
            bool tryPascalCasing = false)
        {
            if (arguments == null)
            {
                return (null, Array.Empty<object>());
            }

            // A Dictionary<string, object> implements both interfaces and takes this branch before
            // the key-value one.
            if (arguments is IDictionary map)
            {
                return map.FormatMapValue(
                    cultureInfo,
                    quoteIdentitfier,
                    keyValueSeparatorOnTop,
                    separator,
                    withVariableNames,
                    tryPascalCasing);
            }

            if (arguments is IEnumerable<KeyValuePair<string, object>> keyValuePairs)
            {
                return keyValuePairs.FormatKeyValuePairs(
                    cultureInfo,
                    quoteIdentitfier,
                    keyValueSeparatorOnTop,
                    separator,
                    withVariableNames,
                    tryPascalCasing);
            }

            if (FormatExtensions.IsAnonymousType(arguments.GetType()))
            {
                var values = arguments.ToDynamic().GetParameters();

                return values.FormatKeyValuePairs(
                    cultureInfo,
                    quoteIdentitfier,
                    keyValueSeparatorOnTop,
                    separator,
                    withVariableNames,
                    tryPascalCasing);
            }

            // Any other object is logged whole, with its runtime type as the second argument.
            return ("{unknownArgument} of type {unknownArgumentType}", new[] { arguments, arguments.GetType() });
        }

        private static (string, object[]) FormatMapValue(
            this IDictionary map,
            CultureInfo cultureInfo,
            bool quoteIdentitfier,
            string keyValueSeparator,
            string separator,
            bool withVariableNames,
            bool tryPascalCasing)
        {
            var values = map.GetParameters();

            return values.FormatKeyValuePairs(cultureInfo, quoteIdentitfier, keyValueSeparator, separator, withVariableNames, tryPascalCasing);
        }

        /// <summary>
        /// Same path as dictionaries: GetParameters yields key-value pairs, which are formatted
        /// into template and arguments.
        /// </summary>
        private static (string, object[]) FormatListValue(
            this IEnumerable value,
            CultureInfo cultureInfo,
            bool quoteIdentitfier,
            string keyValueSeparator,
            string separator,
            bool withVariableNames,
            bool tryPascalCasing)
        {
            var values = value.GetParameters();

            return values.FormatKeyValuePairs(cultureInfo, quoteIdentitfier, keyValueSeparator, separator, withVariableNames, tryPascalCasing);
        }

        /// <summary>
        /// Example with keys a and b: withVariableNames false gives "{a}, {b}", true gives "a:{a},
        /// b:{b}"; arguments are the values in key order, matching Serilog's positional binding of
        /// placeholders.
        /// </summary>
        private static (string, object[]) FormatKeyValuePairs<T>(
            this IEnumerable<KeyValuePair<T, object>> values,
            CultureInfo cultureInfo,
            bool quoteIdentitfier,
            string keyValueSeparator,
            string separator,
            bool withVariableNames,
            bool tryPascalCasing)
        {
            // Keys pass through FormatValueInternal; a null key stays null and yields the
            // placeholder "{}".
            var valueStrings = values.Select(a => (Key: a.Key!=null ? FormatExtensions.FormatValueInternal(a.Key, cultureInfo, quoteIdentitfier, true, ":", ", ") : null, a.Value)).ToArray();

            string formatStr;

            if (withVariableNames)
            {
                if (tryPascalCasing)
                {
                    var pascalCasings = valueStrings.Select(a => ToPascalCasing(a.Key)).ToArray();

                    // Pascal casing is used only if every converted name stays distinct: "user_id"
                    // and "user-id" both become "UserId", so the raw keys are kept.
                    var isOk = pascalCasings.Length == pascalCasings.Distinct(StringComparer.Ordinal).Count();

                    formatStr = GetValues(withPascalCasing: isOk).JoinNotNull(separator);
                }
                else
                {
                    formatStr = GetValues(withPascalCasing: false).JoinNotNull(separator);
                }
            }
            else
            {
                formatStr = valueStrings.Select(a => $"{{{a.Key}}}").JoinNotNull(separator);
            }

            var arguments = valueStrings.Select(a => a.Value).ToArray();

            return (formatStr, arguments);

            IEnumerable<string> GetValues(bool withPascalCasing)
            {
                if (!withPascalCasing)
                {
                    return valueStrings.Select(a => $"{a.Key}{keyValueSeparator}{{{a.Key}}}");
                }

                // Only the placeholder name is converted; the label keeps the formatted key, as in
                // "user_id:{UserId}".
                return valueStrings.Select(a => $"{a.Key}{keyValueSeparator}{{{ToPascalCasing(a.Key)}}}");
            }
        }

        /// <summary>
        /// Drops '_', '-' and ' ' and uppercases the first character and each character after them;
        /// other characters keep their case, so "first name" becomes "FirstName" and "user_ID"
        /// becomes "UserID".
        /// </summary>
        private static string ToPascalCasing(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                // Null becomes "", and "" is returned as is.
                return key ?? String.Empty;
            }

            var sb = new StringBuilder(key.Length);

            bool nextUpperCase = true;

            for (int i = 0; i < key.Length; i++)
            {
                char c = key[i];

                if (c == '_' || c == '-' || c == ' ')
                {
                    nextUpperCase = true;

                    continue;
                }

                if (nextUpperCase)
                {
                    sb.Append(char.ToUpperInvariant(c));

                    nextUpperCase = false;

                    continue;
                }

                sb.Append(c);
            }

            // A key made only of separators, such as "__", leaves the builder empty, so the
            // original key is returned.
            return sb.Length > 0 ? sb.ToString() : key;
        }

        #endregion
    }
}

using Microsoft.Extensions.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace cyroRel.Utils
{
    /// <summary>
    /// A chainable logging builder. The message and arguments are evaluated lazily, and failures in
    /// evaluation or in the logger are traced instead of thrown to the caller.
    /// </summary>
    public static class FluentLoggerExtensions
    {
        /// <summary>
        /// Null format or arguments become empty, so FormattedLogValues never receives null.
        /// </summary>
        private static Func<FormattedLogValues> LogValuesCreator(Lazy<string> format, Lazy<object[]> parametersList) => () => new FormattedLogValues(format.Value ?? "", parametersList.Value ?? Array.Empty<object>());

        /// <summary>
        /// With logger.
        /// </summary>
        public static Context With(this ILogger logger, LogLevel level, Func<string> formatFunc = null)
        {
            return new Context()
            {
                Logger = logger,
                Level = level,
                MessageFunc = formatFunc
            };
        }

        /// <summary>
        /// With logger for LogLevel.Trace.
        /// </summary>
        public static Context WithTrace(this ILogger logger, string format = null)
        {
            // The format is wrapped in a closure, so a later Message call can replace it.
            return logger.With(LogLevel.Trace, () => format);
        }

        /// <summary>
        /// With logger for LogLevel.Debug.
        /// </summary>
        public static Context WithDebug(this ILogger logger, string format = null)
        {
            return logger.With(LogLevel.Debug, () => format);
        }

        /// <summary>
        /// With logger for LogLevel.Information.
        /// </summary>
        public static Context WithInformation(this ILogger logger, string format = null)
        {
            return logger.With(LogLevel.Information, () => format);
        }

        /// <summary>
        /// With logger for LogLevel.Warning.
        /// </summary>
        public static Context WithWarning(this ILogger logger, string format = null)
        {
            return logger.With(LogLevel.Warning, () => format);
        }

        /// <summary>
        /// With logger for LogLevel.Error.
        /// </summary>
        public static Context WithError(this ILogger logger, string format = null)
        {
            return logger.With(LogLevel.Error, () => format);
        }

        /// <summary>
        /// With logger for LogLevel.Critical.
        /// </summary>
        public static Context WithCritical(this ILogger logger, string format = null)
        {
            return logger.With(LogLevel.Critical, () => format);
        }

        /// <summary>
        /// Specify format of message to log.
        /// </summary>
        public static Context Message(this Context ctx, string format)
        {
            ctx.MessageFunc = () => format;

            return ctx;
        }

        /// <summary>
        /// Specify format of message to log (function is evaluating during log and can contain state of logger context).
        /// </summary>
        public static Context Message(this Context ctx, Func<string> formatFunc)
        {
            ctx.MessageFunc = formatFunc;

            return ctx;
        }

        /// <summary>
        /// Specify parameters list required for the message format passed by Meesage function.
        /// </summary>
        public static Context Args(this Context ctx, params object[] parametersList)
        {
            // The params array is captured by reference. Changing its elements before Log changes
            // what is logged.
            ctx.ParametersListFunc = () => parametersList;

            return ctx;
        }

        /// <summary>
        /// Specify parameters list required for the message format passed by Meesage function (function is evaluating during log and can contain state of logger context).
        /// </summary>
        public static Context Args(this Context ctx, Func<object[]> parametersListFunc)
        {
            ctx.ParametersListFunc = parametersListFunc;

            return ctx;
        }

        /// <summary>
        /// Specify exception which is connected with the log.
        /// </summary>
        public static Context Exception(this Context ctx, Exception exception)
        {
            ctx.Exception = exception;

            return ctx;
        }

        /// <summary>
        /// Specify event identifier.
        /// </summary>
        public static Context EventId(this Context ctx, Microsoft.Extensions.Logging.EventId eventId)
        {
            ctx.EventId = eventId;

            return ctx;
        }


        /// <summary>
        /// Specify event identifier.
        /// </summary>
        public static Context EventId(this Context ctx, cyroRel.Utils.EventId eventId)
        {
            ctx.EventId = eventId.ToMelEventId();

            return ctx;
        }

        /// <summary>
        /// Log the message.
        /// </summary>
        /// <param name="ctx">Logger context.</param>
        public static Result Log(this Context ctx)
        {
            // Missing functions yield null, and the null is replaced by an empty value when used.
            var messageFunc = ctx.MessageFunc ?? (() => null);
            // Lazy evaluation means that when the level is disabled, MessageFunc and
            // ParametersListFunc are never run unless Result.Values is read later.
            var format = SaveLazy
            (
                action: messageFunc,
                traceCategory: nameof(ctx.MessageFunc),
                @default: () => "<<< EVAL OF MessageFunc FAILED. DETAILS SEE TRACE >>>"
            );

            var argsFunc = ctx.ParametersListFunc ?? (() => null);
            var parametersList = SaveLazy
            (
                action: argsFunc,
                traceCategory: nameof(ctx.ParametersListFunc),
                @default: () => new object[] { "<<< EVAL OF ParametersListFunc FAILED. DETAILS SEE TRACE >>>" }
            );

            if (ctx.Logger != null)
            {
                // The ctx null checks come after ctx.Logger has already been read, so a null ctx
                // still throws.
                if (ctx.Logger.IsEnabled(ctx?.Level ?? LogLevel.Trace))
                {
                    if (ctx != null)
                    {
                        if (ctx.Exception != null)
                        {
                            try
                            {
                                if (ctx.EventId != null)
                                {
                                    ctx.Logger.Log(logLevel: ctx.Level, eventId: ctx.EventId.Value, exception: ctx.Exception, message: format.Value ?? "", args: parametersList.Value ?? Array.Empty<object>());
                                }
                                else
                                {
                                    ctx.Logger.Log(logLevel: ctx.Level, exception: ctx.Exception, message: format.Value ?? "", args: parametersList.Value ?? Array.Empty<object>());
                                }
                            }
                            catch (Exception ex)
                            {
                                Trace.TraceWarning($"Calling of {nameof(LoggerExtensions.Log)}(logger, logLevel, exception, message, args) failed with: {ex}", $"{nameof(LoggerExtensions)}.{nameof(LoggerExtensions.Log)}");
                                // This fallback writes the raw format and arguments as structured
                                // values, so the original data is still logged when formatting
                                // throws. The fallback itself is not guarded.
                                ctx.Logger.Log(ctx.Level, ctx.Exception, $"<<< LOGGING FAILED format={{format}}, args={{args}} exception={{exception}} eventId={{eventId}}. DETAILS SEE TRACE >>>", (format.Value ?? "").FormatValue(), parametersList.Value, ctx.Exception, ctx.EventId);
                            }
                        }
                        else
                        {
                            try
                            {
                                if (ctx.EventId != null)
                                {
                                    ctx.Logger.Log(logLevel: ctx.Level, eventId: ctx.EventId.Value, message: format.Value ?? "", args: parametersList.Value ?? Array.Empty<object>());
                                }
                                else
                                {
                                    ctx.Logger.Log(logLevel: ctx.Level, message: format.Value ?? "", args: parametersList.Value ?? Array.Empty<object>());
                                }
                            }
                            catch (Exception ex)
                            {
                                Trace.TraceWarning($"Calling of {nameof(LoggerExtensions.Log)}(logger, logLevel, message, args) failed with: {ex}", $"{nameof(LoggerExtensions)}.{nameof(LoggerExtensions.Log)}");
                                // This passes ctx.Exception, which is null in this branch. The
                                // event id is carried only as an argument here.
                                ctx.Logger.Log(ctx.Level, ctx.Exception, $"<<< LOGGING FAILED format={{format}}, args={{args}} eventId={{eventId}}. DETAILS SEE TRACE >>>", (format.Value ?? "").FormatValue(), parametersList.Value, ctx.EventId);
                            }
                        }
                    }
                }
            }

            // Result formatting evaluation
            return new Result(LogValuesCreator(format, parametersList), ctx?.Exception);
        }

        /// <summary>
        /// This wraps a function in a Lazy that traces any exception and substitutes a placeholder
        /// value, so evaluation never throws.
        /// </summary>
        private static Lazy<T> SaveLazy<T>(Func<T> action, string traceCategory, Func<T> @default)
        {
            return new Lazy<T>(() =>
            {
                try
                {
                    return action();
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceWarning("{0}: Evaluation of {1} failed with: {2}", $"{nameof(FluentLoggerExtensions)}.{nameof(Context)}.{traceCategory}", traceCategory, ex);
                    // A throwing @default would propagate. Lazy's default mode then caches that
                    // exception.
                    return @default();
                }
            });
        }


        /// <summary>
        /// Logger context.
        /// </summary>
        public class Context
        {
            /// <summary>
            /// Logger.
            /// </summary>
            public ILogger Logger { get; internal set; }

            /// <summary>
            /// Event identifier.
            /// </summary>
            public Microsoft.Extensions.Logging.EventId? EventId { get; internal set; }

            /// <summary>
            /// Gets the current log level of the logger.
            /// </summary>
            public LogLevel Level { get; internal set; }

            /// <summary>
            /// Log message generator function.<br/>
            /// ⚠️{PropertyName}⚠️ are optional placeholders, where {PropertyName} containt the name of property like ⚠️{action} or {result}⚠️<br/>
            /// Example: "Executing {action} with result {result}"<br/>
            /// </summary>
            public Func<string> MessageFunc { get; internal set; }

            /// <summary>
            /// Optional parameters which will be replaced into leaded log message format <see cref="MessageFunc"/>.
            /// </summary>
            public Func<object[]> ParametersListFunc { get; internal set; }

            /// <summary>
            /// Exception.
            /// </summary>
            public Exception Exception { get; internal set; }
        }


        /// <summary>
        /// Logger log results.
        /// </summary>
        public class Result
        {
            private readonly Lazy<FormattedLogValues> _values;

            /// <summary>
            /// Log values.
            /// </summary>
            public FormattedLogValues Values => _values.Value;

            /// <summary>
            /// Log message.
            /// </summary>
            public string Message => Values.ToString();

            /// <summary>
            /// Exception.
            /// </summary>
            public Exception Exception { get; private set; }

            /// <summary>
            /// Logger log results.
            /// </summary>
            /// <param name="values">Log values.</param>
            /// <param name="exception">Exception.</param>
            public Result(Func<FormattedLogValues> values, Exception exception)
            {
                // The format and values are wrapped lazily, so no string is built until Values or
                // Message is read.
                _values = new Lazy<FormattedLogValues>(values ?? throw new ArgumentNullException(nameof(values)));
                Exception = exception;
            }
        }


        /// <summary>
        /// Internal type used to pass an ordered list of named values representing the structured state to the logging system.
        /// The logging system gets the relative values by index and renders them as a message only on-demand (when the message is actually written).
        /// The operational contract is simple - the <see cref="FormattedLogValues"/> must behave as a normal immutable readonly list.
        /// This type provides ToString interface logic for formatting the message.
        /// </summary>
        public class FormattedLogValues : IReadOnlyList<KeyValuePair<string, object>>
        {
            private readonly List<KeyValuePair<string, object>> _items;
            private readonly string _result;

            /// <summary>
            /// Formatted log values.
            /// </summary>
            /// <param name="format">Format string.</param>
            /// <param name="values">Arguments.</param>
            public FormattedLogValues(string format, params object[] values)
            {
                // "{OriginalFormat}" first matches the key that Microsoft.Extensions.Logging uses
                // for the template.
                _items = new List<KeyValuePair<string, object>>(new[] { new KeyValuePair<string, object>("{OriginalFormat}", format) });
                if (values != null && values.Length > 0)
                {
                    var builder = new StringBuilder();
                    int valueIndex = 0;
                    foreach (var item in values)
                    {
                        // This substitutes placeholders by position, not by name. The nth value
                        // fills the nth {...}. Braces are not escaped, so "{{" is read as a
                        // placeholder start.
                        var startIndex = format.IndexOf('{', valueIndex);
                        if (startIndex == -1)
                        {
                            TraceError(format, values, $"Too many values specified!");
                            break;
                        }
                        // The search starts after the '{', so a '}' found before it is not
                        // taken as the end of the placeholder.
                        var endIndex = format.IndexOf('}', startIndex + 1);
                        if (endIndex == -1)
                        {
                            TraceError(format, values, $"Missing }} after position {valueIndex + 1}");
                            break;
                        }
                        var key = format.Substring(startIndex + 1, endIndex - startIndex - 1);
                        _items.Add(new KeyValuePair<string, object>(key, item));
                        builder.Append(format.Substring(valueIndex, startIndex - valueIndex));
                        // StringBuilder.Append(object) uses ToString, so a null value appends
                        // nothing.
                        builder.Append(item);
                        valueIndex = endIndex + 1;
                    }
                    // After an early break, the rest of the format from valueIndex is appended
                    // unformatted.
                    builder.Append(format.Substring(valueIndex));
                    this._result = builder.ToString();
                }
                else
                {
                    this._result = format;
                }
            }

            private static void TraceError(string format, object[] values, string reason)
            {
                Trace.TraceWarning("Error formatting " + format.FormatValue() + " with values " + values.Select(a => a.FormatValue()).JoinNotNull(", ") + ": " + reason);
            }

            /// <summary>
            /// Gets the value associated with <paramref name="index"/>.
            /// </summary>
            public KeyValuePair<string, object> this[int index] => _items[index];

            /// <summary>
            /// Gets the number of items.
            /// </summary>
            public int Count => _items.Count;

            /// <summary>
            /// Returns the <see cref="T:System.Collections.Generic.IEnumerator`1"/>.
            /// </summary>
            public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _items.GetEnumerator();

            /// <summary>
            /// Returns the <see cref="T:System.Collections.IEnumerator"/>.
            /// </summary>
            IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();

            /// <inheritdoc />
            public override string ToString()
            {
                return _result;
            }
        }


        private static (string Message, object[] Parameters) FormatMapValue(this IDictionary map, System.Globalization.CultureInfo cultureInfo, bool quoteIdentitfier, string keyValueSeparator, string separator, bool withVariableNames) => map.GetParameters().FormatKeyValuePairs(cultureInfo, quoteIdentitfier, keyValueSeparator, separator, withVariableNames);
        private static (string Message, object[] Parameters) FormatListValue(this IEnumerable value, System.Globalization.CultureInfo cultureInfo, bool quoteIdentitfier, string keyValueSeparator, string separator, bool withVariableNames) => value.GetParameters().FormatKeyValuePairs(cultureInfo, quoteIdentitfier, keyValueSeparator, separator, withVariableNames);
        private static (string Message, object[] Parameters) FormatKeyValuePairs<T>(this IEnumerable<KeyValuePair<T, object>> values, System.Globalization.CultureInfo cultureInfo, bool quoteIdentitfier, string keyValueSeparator, string separator, bool withVariableNames)
        {
            var formattedItems = values.Select(a => new { Key = a.Key?.FormatValueInternal(cultureInfo, quoteIdentitfier, true, ":", ", "), a.Value }).ToArray();
            // With variable names, each pair renders as "key" + keyValueSeparator + "{key}". For
            // example, ("id", 5) with "=" gives "id={id}", and 5 becomes a parameter.
            var message = (withVariableNames == false) ?
                          formattedItems.Select(a => "{" + a.Key + "}").JoinNotNull(separator) :
                          formattedItems.Select(a => a.Key + keyValueSeparator + "{" + a.Key + "}").JoinNotNull(separator);
            var parameters = formattedItems.Select(a => a.Value).ToArray();

            return (message, parameters);
        }

        /// <summary>
        /// To MEL EventId.
        /// </summary>
        public static Microsoft.Extensions.Logging.EventId ToMelEventId(this cyroRel.Utils.EventId eventId)
        {
            return new Microsoft.Extensions.Logging.EventId(id: eventId.Id, name: eventId.Name);
        }

        /// <summary>
        /// To Util EventId.
        /// </summary>
        public static cyroRel.Utils.EventId ToUtilsEventId(this Microsoft.Extensions.Logging.EventId eventId)
        {
            return new cyroRel.Utils.EventId(id: eventId.Id, name: eventId.Name);
        }
    }
}

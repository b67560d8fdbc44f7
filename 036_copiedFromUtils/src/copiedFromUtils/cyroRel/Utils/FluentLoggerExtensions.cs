#nullable enable
#pragma warning disable CS1591

namespace copiedFromUtils.cyroRel.Utils;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using Microsoft.Extensions.Logging;
using cyroRel.Utils;

/// <summary>
/// Fluent logger helper.
/// </summary>
static class FluentLoggerExtensions
{
    /// <summary>
    /// Builds the values only when first asked for, with an empty format and no arguments standing
    /// in for nulls.
    /// </summary>
    static Func<FormattedLogValues>? logValuesCreator(Lazy<string?> format, Lazy<object?[]?> parametersList)
    {
        return () => new FormattedLogValues(format.Value ?? "", parametersList.Value ?? Array.Empty<object?>());
    }

    /// <summary>
    /// begins a fluent logging call
    /// </summary>
    /// <param name="logger"></param>
    /// <param name="level">log-level</param>
    /// <param name="formatFunc">function, should return the logging-format. Use Log()-method of result.</param>
    /// <returns>context object</returns>
    public static Context With(this ILogger? logger, LogLevel level, Func<string?>? formatFunc = null)
    {
        // A null logger is allowed; Log then writes nothing but still returns a Result.
        return new Context()
        {
            Logger = logger,
            Level = level,
            MessageFunc = formatFunc
        };
    }

    /// <summary>
    /// begins a trace logging call
    /// </summary>
    /// <param name="logger"></param>
    /// <param name="format">format string. Use Log()-method of result.</param>
    /// <returns>context object</returns>
    public static Context WithTrace(this ILogger? logger, string? format = null)
    {
        // The format is captured in a closure and read only when Log runs.
        return logger.With(LogLevel.Trace, () => format);
    }

    /// <summary>
    /// begins a debug logging call
    /// </summary>
    /// <param name="logger"></param>
    /// <param name="format">format string. Use Log()-method of result.</param>
    /// <returns>context object</returns>
    public static Context WithDebug(this ILogger? logger, string? format = null)
    {
        return logger.With(LogLevel.Debug, () => format);
    }

    /// <summary>
    /// begins a info logging call
    /// </summary>
    /// <param name="logger"></param>
    /// <param name="format">format string. Use Log()-method of result.</param>
    /// <returns>context object</returns>
    public static Context WithInformation(this ILogger? logger, string? format = null)
    {
        return logger.With(LogLevel.Information, () => format);
    }

    /// <summary>
    /// begins a warning logging call
    /// </summary>
    /// <param name="logger"></param>
    /// <param name="format">format string. Use Log()-method of result.</param>
    /// <returns>context object</returns>
    public static Context WithWarning(this ILogger? logger, string? format = null)
    {
        return logger.With(LogLevel.Warning, () => format);
    }

    /// <summary>
    /// begins a error logging call
    /// </summary>
    /// <param name="logger"></param>
    /// <param name="format">format string. Use Log()-method of result.</param>
    /// <returns>context object</returns>
    public static Context WithError(this ILogger? logger, string? format = null)
    {
        return logger.With(LogLevel.Error, () => format);
    }

    /// <summary>
    /// begins a critical logging call
    /// </summary>
    /// <param name="logger"></param>
    /// <param name="format">format string. Use Log()-method of result.</param>
    /// <returns>context object</returns>
    public static Context WithCritical(this ILogger? logger, string? format = null)
    {
        return logger.With(LogLevel.Critical, () => format);
    }

    /// <summary>
    /// Sets parameters to be passed to the logging mechanism
    /// </summary>
    /// <param name="ctx">context from fluent call</param>
    /// <param name="parametersList">parameters</param>
    /// <returns>context object</returns>
    public static Context? Args(this Context? ctx, params object?[]? parametersList)
    {
        // A null context passes through, so the fluent chain never throws on a missing context.
        if (ctx != null)
        {
            ctx.ParametersListFunc = () => parametersList;
        }

        return ctx;
    }

    /// <summary>
    /// sets a exception to be thrown in logging to the logging mechanism
    /// </summary>
    /// <param name="ctx">context from fluent call</param>
    /// <param name="exception">exception to be logged</param>
    /// <returns>result object, call Log()</returns>
    public static Context? Exception(this Context? ctx, Exception? exception)
    {
        if (ctx != null)
        {
            ctx.Exception = exception;
        }

        return ctx;
    }

    /// <summary>
    /// sets a event id to be logged to the logging mechanism
    /// </summary>
    /// <param name="ctx">context from fluent call</param>
    /// <param name="eventId">event id to be logged</param>
    /// <returns>context object</returns>
    public static Context? EventId(this Context? ctx, EventId eventId)
    {
        if (ctx != null)
        {
            ctx.EventId = eventId;
        }

        return ctx;
    }

    /// <summary>
    /// writes the logs
    /// </summary>
    /// <param name="ctx">context from fluent call</param>
    /// <returns>the logged result</returns>
    public static Result Log(this Context? ctx)
    {
        // Message and arguments are evaluated at most once and only on demand; if a delegate
        // throws, a placeholder text is used and the failure goes to Trace.
        var messageAction = saveLazy(ctx?.MessageFunc ?? (() => null), nameof(ctx.MessageFunc), () => "<<< EVAL OF MessageFunc FAILED. DETAILS SEE TRACE >>>");
        var parametersAction = saveLazy(ctx?.ParametersListFunc ?? (() => null), nameof(ctx.ParametersListFunc), () => new object?[] { "<<< EVAL OF ParametersListFunc FAILED. DETAILS SEE TRACE >>>" });
        // Nothing is evaluated or written when the level is disabled, unless the Result is read
        // later.
        if (ctx?.Logger?.IsEnabled(ctx?.Level ?? LogLevel.Trace) == true)
        {
            if (ctx.Exception is null)
            {
                try
                {
                    if (ctx.EventId is null)
                    {
                        // The EventId overload is used only when an event id was set.
                        ctx.Logger.Log(ctx.Level, messageAction.Value ?? "", parametersAction.Value ?? Array.Empty<object?>());
                    }
                    else
                    {
                        ctx.Logger.Log(ctx.Level, ctx.EventId.Value, messageAction.Value ?? "", parametersAction.Value ?? Array.Empty<object?>());
                    }
                }
                catch (Exception ex)
                {
                    // A failure in the logger, for example a bad format string, is reported to
                    // Trace and followed by a second call with a fixed template, so the caller
                    // never sees the exception.
                    Trace.TraceWarning($"Calling of {nameof(Log)}(logger, logLevel, message, args) failed with: {ex}", $"LoggerExtensions.{nameof(Log)}");
                    ctx.Logger.Log(ctx.Level, ctx.Exception, "<<< LOGGING FAILED format={format}, args={args} eventId={eventId}. DETAILS SEE TRACE >>>", (messageAction.Value ?? "").FormatValue(), parametersAction.Value, ctx.EventId);
                }
            }
            else
            {
                try
                {
                    if (ctx.EventId is null)
                    {
                        ctx.Logger.Log(ctx.Level, ctx.Exception, messageAction.Value ?? "", parametersAction.Value ?? Array.Empty<object?>());
                    }
                    else
                    {
                        ctx.Logger.Log(ctx.Level, ctx.EventId.Value, ctx.Exception, messageAction.Value ?? "", parametersAction.Value ?? Array.Empty<object?>());
                    }
                }
                catch (Exception ex)
                {
                    Trace.TraceWarning($"Calling of {nameof(ctx.Logger.Log)}(logger, logLevel, exception, message, args) failed with: {ex}", $"LoggerExtensions.{nameof(Log)}");
                    ctx.Logger.Log(ctx.Level, ctx.Exception, "<<< LOGGING FAILED format={format}, args={args} exception={exception} eventId={eventId}. DETAILS SEE TRACE >>>", (messageAction.Value ?? "").FormatValue(), parametersAction.Value, ctx.Exception, ctx.EventId);
                }
            }
        }

        // The Result can rebuild the formatted message later even when nothing was logged.
        return new Result(logValuesCreator(messageAction, parametersAction), ctx?.Exception);
    }

    static Lazy<T> saveLazy<T>(Func<T> action, string traceCategory, Func<T> @default)
    {
        return new Lazy<T>(() =>
        {
            try
            {
                return action();
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("{0}: Evaluation of {1} failed with: {2}", $"{nameof(FluentLoggerExtensions)}.{nameof(Context)}.{traceCategory}", traceCategory, ex);
                return @default();
            }
        });
    }

    /// <summary>
    /// Turns an argument object into a message template and its values. Example: new { id = 5 }
    /// with withVariableNames gives "id:{id}" and [5].
    /// </summary>
    public static (string? format, object?[]? args) SplitForLogging(this object? arguments, bool withVariableNames = false, CultureInfo? cultureInfo = null, bool quoteIdentitfier = false, string keyValueSeparatorOnTop = ":", string separator = ", ")
    {
        if (arguments is null)
        {
            // Null yields no template and no arguments.
            return (null, Array.Empty<object>());
        }
        else
        {
            switch (arguments)
            {
                case IDictionary map:
                    return map.FormatMapValue(cultureInfo, quoteIdentitfier, keyValueSeparatorOnTop, separator, withVariableNames);

                case IEnumerable<KeyValuePair<string, object?>> values:
                    return values.FormatKeyValuePairs(cultureInfo, quoteIdentitfier, keyValueSeparatorOnTop, separator, withVariableNames);

                default:
                    // Dictionaries and key-value lists were handled above; only anonymous objects
                    // are split into named parts here, anything else is logged as a single value
                    // with its type.
                    if (FormatExtensions.IsAnonymousType(arguments?.GetType()))
                    {
                        return arguments.ToDynamic().GetParameters().FormatKeyValuePairs(cultureInfo, quoteIdentitfier, keyValueSeparatorOnTop, separator, withVariableNames);
                    }
                    else
                    {
                        return ("{unknownArgument} of type {unknownArgumentType}", new[] { arguments, arguments?.GetType() });
                    }
            }
        }
    }

    static (string? format, object?[]? args) FormatMapValue(this IDictionary map, CultureInfo? cultureInfo, bool quoteIdentitfier, string keyValueSeparator, string separator, bool withVariableNames)
    {
        return map.GetParameters().FormatKeyValuePairs(cultureInfo, quoteIdentitfier, keyValueSeparator, separator, withVariableNames);
    }

    static (string? format, object?[]? args) FormatKeyValuePairs<T>(this IEnumerable<KeyValuePair<T, object?>> values, CultureInfo? cultureInfo, bool quoteIdentitfier, string keyValueSeparator, string separator, bool withVariableNames)
    {
        // Keys are formatted once and reused for both the template placeholders and the names.
        var stringValues = values.Select(a => (key: a.Key?.FormatValueInternal(cultureInfo, quoteIdentitfier, true, ":", ", "), value: a.Value)).ToArray();
        // Without variable names the template holds only the placeholders, e.g. "{id}, {name}".
        return (withVariableNames
            ? stringValues.Select(a => $"{a.key}{keyValueSeparator}{{{a.key}}}").JoinNotNull(separator)
            : stringValues.Select(a => "{" + a.key + "}").JoinNotNull(separator), stringValues.Select(a => a.value).ToArray());
    }

    /// <summary>
    /// Data for fluent call
    /// </summary>
    /// <seealso cref="FluentLoggerExtensions.With"/>
    public class Context
    {
        /// <summary>
        /// Gets the logger.
        /// </summary>
        /// <value>
        /// The logger.
        /// </value>
        public ILogger? Logger { get; internal set; }

        /// <summary>
        /// Gets the event id.
        /// </summary>
        /// <value>
        /// The event id.
        /// </value>
        public EventId? EventId { get; internal set; }

        /// <summary>
        /// Gets the log level.
        /// </summary>
        /// <value>
        /// The log level.
        /// </value>
        public LogLevel Level { get; internal set; }

        /// <summary>
        /// Gets the message function.
        /// </summary>
        /// <value>
        /// The message function.
        /// </value>
        public Func<string?>? MessageFunc { get; internal set; }

        /// <summary>
        /// Gets the parameters list function.
        /// </summary>
        /// <value>
        /// The parameters list function.
        /// </value>
        public Func<object?[]?>? ParametersListFunc { get; internal set; }

        /// <summary>
        /// Gets the exception.
        /// </summary>
        /// <value>
        /// The exception.
        /// </value>
        public Exception? Exception { get; internal set; }
    }

    /// <summary>
    /// Result of a fluent logging call
    /// </summary>
    /// <seealso cref="FluentLoggerExtensions.Log"/>
    public class Result
    {
        private readonly Lazy<FormattedLogValues?> _values;

        public FormattedLogValues? Values => _values.Value;

        public string? Message => Values?.ToString();

        /// <summary>
        /// gets the exception to be logged
        /// </summary>
        /// <value>The exception.</value>
        /// <seealso cref="FluentLoggerExtensions.Exception"/>
        public Exception? Exception { get; private set; }

        public Result(Func<FormattedLogValues?>? values, Exception? exception)
        {
            // The delegate is required; the values are built on the first access to Values or
            // Message.
            _values = new Lazy<FormattedLogValues?>(values ?? throw new ArgumentNullException(nameof(values)));
            Exception = exception;
        }
    }

    /// <summary>
    /// Structured log state: the first entry is {OriginalFormat}, followed by one entry per
    /// placeholder in order.
    /// </summary>
    public class FormattedLogValues : IReadOnlyList<KeyValuePair<string, object?>>
    {
        private readonly List<KeyValuePair<string, object?>> _items;
        private readonly string? _result;

        public FormattedLogValues(string? format, params object?[]? values)
        {
            _items = new List<KeyValuePair<string, object?>>()
            {
                new("{OriginalFormat}", format)
            };

            // Without values the format is returned as it stands, braces included.
            if (values?.Any() == true)
            {
                StringBuilder sb = new StringBuilder();
                var startIndex = 0;
                foreach (var value in values)
                {
                    // Placeholders are matched to values by position only; a name used twice takes
                    // two values.
                    var startBracketIndex = format.IndexOf("{", startIndex, StringComparison.OrdinalIgnoreCase);
                    if (startBracketIndex == -1)
                    {
                        // More values than placeholders: the extra values are traced and left out
                        // of the text.
                        traceError(format, values, "Too many values specified!");
                        break;
                    }

                    // The search for the closing brace starts after the opening brace found above.
                    var endBracketIndex = format.IndexOf("}", startBracketIndex + 1, StringComparison.OrdinalIgnoreCase);
                    if (endBracketIndex == -1)
                    {
                        traceError(format, values, $"Missing }} after position {startIndex + 1}");
                        break;
                    }

                    var nameValue = format.Substring(startBracketIndex + 1, endBracketIndex - startBracketIndex - 1);
                    _items.Add(new KeyValuePair<string, object?>(nameValue, value));
                    sb.Append(format.Substring(startIndex, startBracketIndex - startIndex));
                    sb.Append(value);
                    startIndex = endBracketIndex + 1;
                }

                // Appends the text after the last matched placeholder; unfilled placeholders stay
                // as written.
                sb.Append(format.Substring(startIndex));
                _result = sb.ToString();
            }
            else
            {
                _result = format;
            }
        }

        static void traceError(string? format, object?[] values, string reason)
        {
            Trace.TraceWarning($"Error formatting {format.FormatValue()} with values {values.Select(a => a.FormatValue()).JoinNotNull(", ")}: {reason}");
        }

        public KeyValuePair<string, object?> this[int index] => _items[index];

        public int Count => _items.Count;

        public IEnumerator<KeyValuePair<string, object?>> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();

        public override string? ToString() => _result;
    }
}

#pragma warning restore CS1591
#nullable restore

using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

namespace copiedFromUtils.cyroRel.Utils;

/// <summary>
/// Use this to measure function runtime and resulting logging messages.
/// </summary>
[SuppressMessage("ReSharper", "UnusedMember.Global")]
[SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
public class Watch : IWatch, IDisposable
{
    /// <summary>
    /// All watch log entries share this event id, so they can be filtered together.
    /// </summary>
    public static EventId WatchEventId { get; set; } = new(8888, "PSW");
    public static string WatchPrefix { get; set; } = "PSW";

    /// <summary>
    /// The watched function or action name.
    /// </summary>
    public string MethodName { get; }

    /// <summary>
    /// The anonymous arguments object.
    /// </summary>
    public (string, object[]) LoggingParameters => _loggingParameters.Value;

    /// <summary>
    /// Passed messages.
    /// </summary>
    public string[] Messages { get; }

    /// <summary>
    /// The resulted message.
    /// </summary>
    [Obsolete("Use LazyResult")]
    public object Result
    {
        get => LazyResult?.Value;
        set => LazyResult = new Lazy<object>(() => value);
    }

    /// <summary>
    /// The resulted message.
    /// </summary>
    public Lazy<object> LazyResult { get; set; }

    /// <summary>
    /// Placeholder names for structured logging. The message, result and error are passed as
    /// arguments, never built into the format text, so braces inside them cannot break the
    /// template.
    /// </summary>
    public const string __WATCH_MESSAGE__ = "{__WATCH_MESSAGE__}";
    public const string __WATCH_LOG_MESSAGE__ = "{__WATCH_LOG_MESSAGE__}";
    public const string __WATCH_RESULT__ = "{__WATCH_RESULT__}";
    public const string __WATCH_ERROR__ = "{__WATCH_ERROR__}";

    /// <summary>
    /// The watch enter/exit logging level. Default is <see cref="LogLevel.Trace"/>.
    /// </summary>
    public LogLevel Level { get; set; }

    /// <summary>
    /// The watch enter/exit logging level if an error is reported. Default is <see cref="LogLevel.Error"/>.
    /// </summary>
    public LogLevel FailedLevel { get; set; }

    /// <summary>
    /// The Watch logger instance.
    /// </summary>
    public ILogger Log { get; }

    /// <summary>
    /// A reported exception.
    /// </summary>
    public Exception Failed { get; set; }

    /// <summary>
    /// The Watch start time.
    /// </summary>
    public DateTime Start { get; }

    /// <summary>
    /// The watch number based on the global <see cref="_nextWatchId"/>.
    /// </summary>
    private readonly int _watchId;

    internal static int _nextWatchId;
    private readonly Lazy<(string, object[])> _loggingParameters;
    private readonly ISystemClock _clock;
    private bool _disposed;


    /// <summary>
    /// Creates a new <see cref="Watch"/> instance and logs the enter state.
    /// </summary>
    /// <param name="log"></param>
    /// <param name="anonymousArgumentsObject">Any method parameter from the current scope.</param>
    /// <param name="message">An additional message string.</param>
    /// <param name="logLevel"></param>
    /// <param name="logLevelFailed"></param>
    /// <param name="clock"></param>
    internal Watch(
        ILogger log,
        object anonymousArgumentsObject = default,
        string message = default,
        LogLevel logLevel = LogLevel.Trace,
        LogLevel logLevelFailed = LogLevel.Error,
        ISystemClock clock = default,
        [CallerMemberName] string methodName = default)
    {
        MethodName = methodName;
        Log = log;
        Level = logLevel;
        FailedLevel = logLevelFailed;

        // Ids are unique across threads, so the entries of nested or parallel watches can be
        // paired by their id prefix.
        _watchId = Interlocked.Increment(ref _nextWatchId);
        _clock = clock ?? new SystemClock();

        Start = _clock.Now;

        if (anonymousArgumentsObject == null)
        {
            _loggingParameters = new Lazy<(string, object[])>(() => (null, Array.Empty<object>()));
            Messages = new[] { message };
        }
        else if (anonymousArgumentsObject is string anonymousArgumentsMessage)
        {
            _loggingParameters = new Lazy<(string, object[])>(() => (null, Array.Empty<object>()));
            Messages = new[] { anonymousArgumentsMessage, message };
        }
        else
        {
            // Splitting the arguments is deferred until a level is enabled, so a watch that is
            // switched off never reflects over them.
            _loggingParameters = new Lazy<(string, object[])>(() => anonymousArgumentsObject.SplitForLogging(true, null, false, ":", ", "));
            Messages = new[] { message };
        }

        LogEnter();
    }

    /// <summary>
    /// Logs the enter state.
    /// </summary>
    private void LogEnter()
    {
        if (Log?.IsEnabled(Level) == true)
        {
            (StringBuilder format, object[] args) = BuildSignature(
                "ENTER: ");

            Log
                .With(Level, () => format.ToString())
                .Args(args)
                .EventId(WatchEventId)
                .Log();
        }
    }

    public void LogMessageInternal(string message)
    {
        // Computed before the enabled check, though it is only used inside it.
        TimeSpan duration = _clock.Now - Start;

        if (Log?.IsEnabled(Level) == true)
        {
            (StringBuilder format, object[] args) = BuildSignature(
                "LOG  : ",
                duration,
                message);

            Log
                .With(Level, () => format.ToString())
                .Args(Concat(args, message))
                .EventId(WatchEventId)
                .Log();
        }
    }

    /// <summary>
    /// Logs the exit state.
    /// </summary>
    private void LogExit()
    {
        TimeSpan duration = _clock.Now - Start;
        // Setting Failed before disposal raises the exit entry to FailedLevel.
        var currentLevel = Failed == null
            ? Level
            : FailedLevel;

        if (Log?.IsEnabled(currentLevel) == true)
        {
            (StringBuilder format, object[] args) = BuildSignature(
                "EXIT : ",
                duration);

            Log
                .With(currentLevel, () => format.ToString())
                .Args(args)
                .EventId(WatchEventId)
                .Log();
        }
    }

    /// <summary>
    /// Returns a tuple with a <see cref="StringBuilder"/> containing the logger format string
    /// and an object array with the log arguments.
    /// </summary>
    /// <param name="prefix"></param>
    /// <param name="duration"></param>
    /// <param name="logMessage"></param>
    internal (StringBuilder, object[]) BuildSignature(string prefix, TimeSpan duration = default, string logMessage = default)
    {
        // For example, "12/PSW-ENTER: Load(...) {__WATCH_MESSAGE__}, after 1s 5ms".
        StringBuilder format = new($"{_watchId}/{WatchPrefix}-{prefix}{MethodName}");
        List<object> args = (LoggingParameters.Item2 ?? Array.Empty<string>()).ToList();

        if (!string.IsNullOrEmpty(LoggingParameters.Item1))
        {
            format.Append($"({LoggingParameters.Item1})");
        }
        else
        {
            format.Append("()");
        }

        List<string> strings = new();

        string message = Messages?.JoinNotNull(", ");
        if (!string.IsNullOrEmpty(message))
        {
            strings.Add(__WATCH_MESSAGE__);
            args.Add(message);
        }
        if (!string.IsNullOrEmpty(logMessage))
        {
            strings.Add(__WATCH_LOG_MESSAGE__);
            args.Add(logMessage);
        }
        // Reading Value runs the lazy result factory, and it may run again below. An exception
        // there escapes into the logging call.
        if (LazyResult?.Value != null)
        {
            strings.Add("resulted {__WATCH_RESULT__}");
            args.Add(LazyResult?.Value);
        }
        if (Failed != null)
        {
            strings.Add("failed {__WATCH_ERROR__}");
            args.Add(Failed);
        }

        // The entry record passes a zero duration, so it never shows an "after" part.
        if (duration > TimeSpan.Zero)
        {
            strings.Add($"after {duration.FormatDuration(true)}");
        }

        var concat = strings.JoinNotNull(", ");
        if (!string.IsNullOrEmpty(concat))
        {
            format.Append(' ').Append(concat);
        }

        return (format, args.ToArray());
    }


    [return: NotNullIfNotNull("args")]
    private static object[] Concat(ICollection<object> args, string additionalMessage)
    {
        if (string.IsNullOrEmpty(additionalMessage))
        {
            return args as object[] ?? args?.ToArray();
        }

        // The extra message goes last, so an argument list that is empty or null still gets it.
        return args?.Any() != true
            ? new[] { additionalMessage }
            : args.Concat(new[] { additionalMessage }).ToArray();
    }

    /// <summary>
    /// After watch has ended log exit.
    /// </summary>
    /// <param name="disposing"></param>
    protected virtual void Dispose(bool disposing)
    {
        // Runs on every call, so disposing twice logs the exit twice.
        LogExit();

        if (!_disposed)
            _disposed = true;
    }

    /// <summary>
    /// Used to log the watch exit state.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}

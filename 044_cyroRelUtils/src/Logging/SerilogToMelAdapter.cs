using System;
using Microsoft.Extensions.Logging;
using Serilog.Events;

namespace cyroRel.Utils.Logging
{
    /// <summary>
    /// Wraps an existing Serilog Logger to act as a Microsoft.Extensions.Logging.ILogger.
    /// Use it in non DI environments where your back-end is Serilog and you want to
    /// use services that require a MEL ILogger.
    /// </summary>
    public class SerilogToMelAdapter : ILogger
    {
        private readonly Serilog.ILogger _logger;

        /// <summary>
        /// Initializes a new instance of the SerilogToMelAdapter class.
        /// </summary>
        /// <param name="serilogLogger">
        /// The underlying Serilog logger instance to wrap.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Thrown if serilogLogger is null.
        /// </exception>
        public SerilogToMelAdapter(Serilog.ILogger serilogLogger)
        {
            _logger = serilogLogger ?? throw new ArgumentNullException(nameof(serilogLogger));
        }

        /// <summary>
        /// Scopes are not supported: the state is dropped and a shared no-op disposable returned,
        /// so scope values never reach Serilog events.
        /// </summary>
        IDisposable ILogger.BeginScope<TState>(TState state) => NullScope.Instance;

        /// <summary>
        /// Check if the given <paramref name="logLevel"/> is enabled.
        /// </summary>
        /// <param name="logLevel">The log level to check.</param>
        /// <returns><see langword="true"/> if the log level is enabled; otherwise, <see langword="false"/>.</returns>
        public bool IsEnabled(LogLevel logLevel)
        {
            return _logger.IsEnabled(ToSerilogLevel(logLevel));
        }

        /// <summary>
        /// Logs a message at the specified <paramref name="logLevel"/> with the given <paramref name="eventId"/> and <paramref name="state"/>.
        /// </summary>
        /// <typeparam name="TState">Type of <paramref name="state"/>.</typeparam>
        /// <param name="logLevel">The log level.</param>
        /// <param name="eventId">The event identifier.</param>
        /// <param name="state">The log entry state.</param>
        /// <param name="exception">The exception (if any) to log.</param>
        /// <param name="formatter">Function to create a <see cref="string"/> from a <paramref name="state"/> and <paramref name="exception"/>.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public void Log<TState>(LogLevel logLevel, Microsoft.Extensions.Logging.EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            if (formatter == null) throw new ArgumentNullException(nameof(formatter));

            var  serilogLevel = ToSerilogLevel(logLevel);
            // Checked before the formatter runs, so disabled levels cost no message formatting.
            if (!_logger.IsEnabled(serilogLevel))
                return;

            var message = formatter(state, exception);
            // An entry with neither text nor exception carries nothing and is skipped; an
            // exception with an empty message is still written.
            if (string.IsNullOrEmpty(message) && exception == null)
                return;

            // The text is already formatted, so it goes in as one property; ':l' renders it
            // without quotes. The eventId and structured state are not passed on.
            _logger.Write(serilogLevel, exception, "{Message:l}", message);
        }

        private static LogEventLevel ToSerilogLevel(LogLevel logLevel)
        {
            switch (logLevel)
            {
                case LogLevel.Trace:
                    return LogEventLevel.Verbose;
                case LogLevel.Debug:
                    return LogEventLevel.Debug;
                case LogLevel.Information:
                    return LogEventLevel.Information;
                case LogLevel.Warning:
                    return LogEventLevel.Warning;
                case LogLevel.Error:
                    return LogEventLevel.Error;
                case LogLevel.Critical:
                    // MEL Critical corresponds to Serilog Fatal.
                    return LogEventLevel.Fatal;
                // Any other value, LogLevel.None included, becomes Verbose.
                default:
                    return LogEventLevel.Verbose;
            }
        }

        /// <summary>
        /// Holds no state, so one shared instance serves every BeginScope call.
        /// </summary>
        private sealed class NullScope : IDisposable
        {
            public static readonly NullScope Instance = new NullScope();
            public void Dispose()
            {
            }
        }
    }
}

using Microsoft.Extensions.Logging;
using Serilog;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace cyroRel.Utils.Logging
{
    /// <summary>
    /// Creates MEL ILoggers that write into Serilog.
    /// Use in non DI contexts where you want a MEL logger but your back-end is Serilog.
    /// </summary>
    public static class MelLoggerToSerilogFactory
    {
        /// <summary>
        /// Gets a cached <see cref="ILoggerFactory"/> that writes into Serilog.
        /// </summary>
        /// <returns>An <see cref="ILoggerFactory"/> instance.</returns>
        public static ILoggerFactory GetLoggerFactory()
        {
            // Log.Logger is captured on the first call, so configure Serilog before then; false
            // leaves the Serilog logger undisposed when the factory is disposed.
            if (_loggerFactory == null)
            {
                // Create a new LoggerFactory that writes into Serilog
                _loggerFactory = new LoggerFactory().AddSerilog(Log.Logger, false);
            }
            return _loggerFactory;
        }

        /// <summary>
        /// Creates an <see cref="ILogger"/> with the specified <paramref name="categoryName"/>.
        /// </summary>
        /// <param name="categoryName">The category name for the logger.</param>
        /// <returns>An <see cref="ILogger"/> instance.</returns>
        public static ILogger CreateLogger(string categoryName)
        {
            return GetLoggerFactory().CreateLogger(categoryName);
        }

        /// <summary>
        /// Creates an <see cref="ILogger"/> using the full name of the given <see cref="System.Type"/> as a category.
        /// </summary>
        /// <param name="type">The type whose name should be used as the logger category.</param>
        /// <returns>An <see cref="ILogger"/> instance.</returns>
        public static ILogger CreateLogger(System.Type type)
        {
            return GetLoggerFactory().CreateLogger(type);
        }

        /// <summary>
        /// Creates an <see cref="ILogger{TCategoryName}"/> using the full name of type <typeparamref name="T"/> as the category.
        /// </summary>
        /// <typeparam name="T">The type whose name should be used as the logger category.</typeparam>
        /// <returns>An <see cref="ILogger{TCategoryName}"/> instance.</returns>
        public static Microsoft.Extensions.Logging.ILogger<T> CreateLogger<T>()
        {
            return GetLoggerFactory().CreateLogger<T>();
        }

        /// <summary>
        /// Shared by every CreateLogger overload and never reset, so all MEL loggers from this
        /// class use one factory.
        /// </summary>
        private static ILoggerFactory _loggerFactory;
    }
}

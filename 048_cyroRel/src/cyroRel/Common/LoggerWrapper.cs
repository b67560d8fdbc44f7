/*
 * Lets code written against log4net's ILog log through a Microsoft.Extensions.Logging ILogger.
 * Each level method calls one of two private helpers: LogM for message objects, with or without an
 * exception, and LogF for format strings. Both helpers check Logger.IsEnabled first, so no
 * ToString or string.Format work happens for a disabled level. The log4net levels Debug, Info,
 * Warn, Error and Fatal map to Debug, Information, Warning, Error and Critical. The wrapped logger
 * is the only state and is set once in the constructor.
 */
using log4net;
using log4net.Core;
using Microsoft.Extensions.Logging;
using System;

namespace cyroRel.Common {

    public class LoggerWrapper : ILog, ILoggerWrapper {

        public Microsoft.Extensions.Logging.ILogger Logger { get; }

        /// <summary>
        /// A null logger throws ArgumentNullException here, so the other members can use Logger
        /// without null checks.
        /// </summary>
        public LoggerWrapper(Microsoft.Extensions.Logging.ILogger logger) {
            Logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        #region ILogggerWrapper members

        /// <summary>
        /// This explicit ILoggerWrapper member returns null, so code that reaches the log4net
        /// logger through ILoggerWrapper gets no instance and must handle null.
        /// </summary>
        log4net.Core.ILogger ILoggerWrapper.Logger {
            get {
                // Return null because we don't have a suitable log4net logger here
                return null;
            }
        }

        #endregion ILogggerWrapper members


        /// <summary>
        /// These flags pass the check to the wrapped logger with the same level mapping as the log
        /// methods, so IsFatalEnabled asks about LogLevel.Critical.
        /// </summary>
        public bool IsDebugEnabled => Logger.IsEnabled(LogLevel.Debug);
        public bool IsInfoEnabled => Logger.IsEnabled(LogLevel.Information);
        public bool IsWarnEnabled => Logger.IsEnabled(LogLevel.Warning);
        public bool IsErrorEnabled => Logger.IsEnabled(LogLevel.Error);
        public bool IsFatalEnabled => Logger.IsEnabled(LogLevel.Critical);

        #region ILog Debug members

        public void Debug(object message) {
            LogM(LogLevel.Debug, message);
        }

        public void Debug(object message, Exception exception) {
            LogM(LogLevel.Debug, message, exception);
        }

        public void DebugFormat(string format, params object[] args) {
            LogF(LogLevel.Debug, format, args);
        }

        /// <summary>
        /// The single argument is wrapped in the params array LogF takes, so DebugFormat("id {0}",
        /// 5) logs "id 5" at Debug.
        /// </summary>
        public void DebugFormat(string format, object arg0) {
            LogF(LogLevel.Debug, format, arg0);
        }

        public void DebugFormat(string format, object arg0, object arg1) {
            LogF(LogLevel.Debug, format, arg0, arg1);
        }

        public void DebugFormat(string format, object arg0, object arg1, object arg2) {
            LogF(LogLevel.Debug, format, arg0, arg1, arg2);
        }

        /// <summary>
        /// The provider argument is not passed on; args are formatted the same way as in the
        /// overload without a provider.
        /// </summary>
        public void DebugFormat(IFormatProvider provider, string format, params object[] args) {
            LogF(LogLevel.Debug, format, args);
        }

        #endregion ILog Debug members

        #region ILog Info member

        public void Info(object message) {
            LogM(LogLevel.Information, message);
        }

        public void Info(object message, Exception exception) {
            LogM(LogLevel.Information, message, exception);
        }

        public void InfoFormat(string format, params object[] args) {
            LogF(LogLevel.Information, format, args);
        }

        public void InfoFormat(string format, object arg0) {
            LogF(LogLevel.Information, format, arg0);
        }

        public void InfoFormat(string format, object arg0, object arg1) {
            LogF(LogLevel.Information, format, arg0, arg1);
        }

        public void InfoFormat(string format, object arg0, object arg1, object arg2) {
            LogF(LogLevel.Information, format, arg0, arg1, arg2);
        }

        /// <summary>
        /// As with the Debug overload, the provider is not used and only format and args reach
        /// LogF.
        /// </summary>
        public void InfoFormat(IFormatProvider provider, string format, params object[] args) {
            LogF(LogLevel.Information, format, args);
        }

        #endregion ILog Info member

        #region ILog Warn member

        public void Warn(object message) {
            LogM(LogLevel.Warning, message);
        }

        public void Warn(object message, Exception exception) {
            LogM(LogLevel.Warning, message, exception);
        }

        public void WarnFormat(string format, params object[] args) {
            LogF(LogLevel.Warning, format, args);
        }

        public void WarnFormat(string format, object arg0) {
            LogF(LogLevel.Warning, format, arg0);
        }

        public void WarnFormat(string format, object arg0, object arg1) {
            LogF(LogLevel.Warning, format, arg0, arg1);
        }

        public void WarnFormat(string format, object arg0, object arg1, object arg2) {
            LogF(LogLevel.Warning, format, arg0, arg1, arg2);
        }

        public void WarnFormat(IFormatProvider provider, string format, params object[] args) {
            LogF(LogLevel.Warning, format, args);
        }

        #endregion ILog Warn member

        #region ILog Error member

        public void Error(object message) {
            LogM(LogLevel.Error, message);
        }

        public void Error(object message, Exception exception) {
            LogM(LogLevel.Error, message, exception);
        }

        public void ErrorFormat(string format, params object[] args) {
            LogF(LogLevel.Error, format, args);
        }

        public void ErrorFormat(string format, object arg0) {
            LogF(LogLevel.Error, format, arg0);
        }

        public void ErrorFormat(string format, object arg0, object arg1) {
            LogF(LogLevel.Error, format, arg0, arg1);
        }

        public void ErrorFormat(string format, object arg0, object arg1, object arg2) {
            LogF(LogLevel.Error, format, arg0, arg1, arg2);
        }

        public void ErrorFormat(IFormatProvider provider, string format, params object[] args) {
            LogF(LogLevel.Error, format, args);
        }

        #endregion ILog Error member

        #region ILog Fatal member

        public void Fatal(object message) {
            LogM(LogLevel.Critical, message);
        }

        /// <summary>
        /// Fatal maps to LogLevel.Critical, the highest level in Microsoft.Extensions.Logging.
        /// </summary>
        public void Fatal(object message, Exception exception) {
            LogM(LogLevel.Critical, message, exception);
        }

        public void FatalFormat(string format, params object[] args) {
            LogF(LogLevel.Critical, format, args);
        }

        public void FatalFormat(string format, object arg0) {
            LogF(LogLevel.Critical, format, arg0);
        }

        public void FatalFormat(string format, object arg0, object arg1) {
            LogF(LogLevel.Critical, format, arg0, arg1);
        }

        public void FatalFormat(string format, object arg0, object arg1, object arg2) {
            LogF(LogLevel.Critical, format, arg0, arg1, arg2);
        }

        public void FatalFormat(IFormatProvider provider, string format, params object[] args) {
            LogF(LogLevel.Critical, format, args);
        }

        #endregion ILog Fatal member

        /// <summary>
        /// Nothing is converted unless the level is enabled. With no exception the message is
        /// logged alone; otherwise the exception is passed to the Log overload that carries it, so
        /// the sink still gets its details.
        /// </summary>
        private void LogM(LogLevel logLevel, object message, Exception exception = null) {
            if (Logger.IsEnabled(logLevel)) {
                if (exception == null) {
                    Logger.Log(logLevel, Format(message));
                } else {
                    Logger.Log(logLevel, exception, Format(message));
                }
            }
        }

        /// <summary>
        /// The message is built here with string.Format, so a format string whose placeholders do
        /// not match args throws FormatException to the caller, but only when the level is enabled.
        /// For example ("{0} of {1}", 3, 7) becomes "3 of 7". None of the Format overloads take an
        /// exception.
        /// </summary>
        private void LogF(LogLevel logLevel, string format, params object[] args) {
            if (Logger.IsEnabled(logLevel)) {
                string message = string.Format(format, args);
                Logger.Log(logLevel, message);
            }
        }

        /// <summary>
        /// A string is returned as is; any other object goes through ToString, and a null message
        /// yields null.
        /// </summary>
        private string Format(object message) {
            if (message is string s)
                return s;

            return message?.ToString();
        }
    }
}

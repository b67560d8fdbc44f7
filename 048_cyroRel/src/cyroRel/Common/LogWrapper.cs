using log4net;
using Microsoft.Extensions.Logging;
using System;

namespace cyroRel.Common {

    /// <summary>
    /// Wraps around a log4net <see cref="ILog"/> instance so that it can be injected into a generic <see cref="ILogger"/>.
    /// </summary>
    public class LogWrapper : ILogger {

		/// <summary>
		/// Gets the log4net log instance.
		/// </summary>
		/// <value>The logger.</value>
		public ILog Log { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="LogWrapper" /> class.
		/// </summary>
		/// <param name="log">The log4net logging instance that should be wrapped around.</param>
		/// <exception cref="ArgumentNullException">log</exception>
		public LogWrapper(ILog log) {
			Log = log ?? throw new ArgumentNullException(nameof(log));
		}
		
		/// <summary>
		/// Any code that opens a scope, including framework code that does so on its own, throws
		/// through this wrapper.
		/// </summary>
		public IDisposable BeginScope<TState>(TState state) {
			throw new NotImplementedException("The LogWrapper currently does not support BeginScope");
		}

		/// <summary>
		/// Trace shares log4net's Debug switch, so enabling Debug also enables Trace. None and
		/// unknown levels report true, so callers gating on IsEnabled still reach Log, which then
		/// drops them.
		/// </summary>
		public bool IsEnabled(LogLevel logLevel) {
			switch (logLevel) {
				case LogLevel.Critical:
					return Log.IsFatalEnabled;
				case LogLevel.Error:
					return Log.IsErrorEnabled;
				case LogLevel.Warning:
					return Log.IsWarnEnabled;
				case LogLevel.Information:
					return Log.IsInfoEnabled;
				case LogLevel.Debug:
					return Log.IsDebugEnabled;
				case LogLevel.Trace:
					return Log.IsDebugEnabled; // for our purposes, trace is not supported
				case LogLevel.None:
					return true; // log4net does not support no logging
				default:
					return true;
			}
		}

		/// <summary>
		/// The level is not checked here. The log4net call does its own filtering. eventId is
		/// discarded.
		/// </summary>
		void ILogger.Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter) {
			// If there is no formatter, the state's ToString is used. If both are absent, the
			// message passed on is null.
			var message = formatter?.Invoke(state, exception) ?? state?.ToString();

			switch (logLevel) {
				case LogLevel.Critical:
					if (exception == null)
						Log.Fatal(message);
					else
						Log.Fatal(message, exception);
					break;

				case LogLevel.Error:
					if (exception == null)
						Log.Error(message);
					else
						Log.Error(message, exception);
					break;

				case LogLevel.Warning:
					if (exception == null)
						Log.Warn(message);
					else
						Log.Warn(message, exception);
					break;

				case LogLevel.Information:
					if (exception == null)
						Log.Info(message);
					else
						Log.Info(message, exception);
					break;

				case LogLevel.Debug:
					if (exception == null)
						Log.Debug(message);
					else
						Log.Debug(message, exception);
					break;

				// Trace is written at log4net Debug, so Trace and Debug entries cannot be told
				// apart in the output.
				case LogLevel.Trace:
					if (exception == null)
						Log.Debug(message);
					else
						Log.Debug(message, exception);
					// None and any level outside the listed cases fall through the switch and log
					// nothing.
					break;
			}
		}

	}

	/// <summary>
	/// Wraps around a log4net <see cref="ILog"/> instance so that it can be injected into a generic <see cref="ILogger{TCategoryName}"/>.
	/// </summary>
	/// <typeparam name="TCategoryName">The type whose name is used for the logger category name.</typeparam>
	public class LogWrapper<TCategoryName> : ILogger<TCategoryName> {

		/// <summary>
		/// Gets the log4net log instance.
		/// </summary>
		/// <value>The logger.</value>
		public ILog Log { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="LogWrapper{TCategoryName}" /> class.
		/// </summary>
		/// <param name="log">The log4net logging instance that should be wrapped around.</param>
		/// <exception cref="ArgumentNullException">log</exception>
		public LogWrapper(ILog log) {
			Log = log ?? throw new ArgumentNullException(nameof(log));
		}

		/// <summary>
		/// Throws exactly as the non-generic wrapper does.
		/// </summary>
		public IDisposable BeginScope<TState>(TState state) {
			throw new NotImplementedException("The LogWrapper currently does not support BeginScope");
		}

		/// <summary>
		/// Trace follows Debug. None and unknown levels report true.
		/// </summary>
		public bool IsEnabled(LogLevel logLevel) {
			switch (logLevel) {
				case LogLevel.Critical:
					return Log.IsFatalEnabled;
				case LogLevel.Error:
					return Log.IsErrorEnabled;
				case LogLevel.Warning:
					return Log.IsWarnEnabled;
				case LogLevel.Information:
					return Log.IsInfoEnabled;
				case LogLevel.Debug:
					return Log.IsDebugEnabled;
				case LogLevel.Trace:
					return Log.IsDebugEnabled; // for our purposes, trace is not supported
				case LogLevel.None:
					return true; // log4net does not support no logging
				default:
					return true;
			}
		}

		/// <summary>
		/// Same mapping as the non-generic wrapper. The level is not checked here, eventId is
		/// discarded, and None or unknown levels are dropped.
		/// </summary>
		void ILogger.Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter) {
			var message = formatter?.Invoke(state, exception) ?? state?.ToString();

			switch (logLevel) {
				case LogLevel.Critical:
					if (exception == null)
						Log.Fatal(message);
					else
						Log.Fatal(message, exception);
					break;

				case LogLevel.Error:
					if (exception == null)
						Log.Error(message);
					else
						Log.Error(message, exception);
					break;

				case LogLevel.Warning:
					if (exception == null)
						Log.Warn(message);
					else
						Log.Warn(message, exception);
					break;

				case LogLevel.Information:
					if (exception == null)
						Log.Info(message);
					else
						Log.Info(message, exception);
					break;

				case LogLevel.Debug:
					if (exception == null)
						Log.Debug(message);
					else
						Log.Debug(message, exception);
					break;

				case LogLevel.Trace:
					if (exception == null)
						Log.Debug(message);
					else
						Log.Debug(message, exception);
					break;
			}
		}

	}

}

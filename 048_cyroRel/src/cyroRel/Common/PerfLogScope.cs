/*
 * Writes Debug-level enter and exit events around a block used in a using statement, and the exit
 * event gives the elapsed time. The label joins the calling member name and an optional scope, and
 * Log adds intermediate messages under that label.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using Serilog;

// PerfLogScope is a convenience class when doing performance measurements
namespace cyroRel.Common
{
	public class PerfLogScope : IDisposable
	{
		private static readonly ILogger _slog = Serilog.Log.ForContext<PerfLogScope>();

		private readonly ILogger _log;

		private readonly string _methodName;

		private readonly string _scope;

		private readonly string _message;

		private readonly DateTime _enter;

		public PerfLogScope(ILogger log = null, string scope = null, [CallerMemberName] string methodName = "")
		{
			_log = log ?? _slog;
			_methodName = methodName;
			_scope = scope;
			// Blank parts are dropped after trimming, so method 'Load' with scope ' db ' gives
			// 'Load.db', and with no scope gives 'Load'.
			_message = string.Join(".", new[] { _methodName, _scope }
				.Select(a => a?.Trim())
				.Select(a => a switch { "" => null, _ => a })
				.Where(a => a != null));
			_enter = DateTime.UtcNow;
			if (_log.IsEnabled(Serilog.Events.LogEventLevel.Debug))
			{
				// The UTC time is rendered as local time in the log; Dispose writes the duration
				// as an XML duration such as PT1.5S.
				string pointInTime = XmlConvert.ToString(_enter, XmlDateTimeSerializationMode.Local);
				_log.Debug("{Message} PerfLogScopeENTER {Enter}", _message, pointInTime);
			}
		}

		public void Dispose()
		{
			if (_log.IsEnabled(Serilog.Events.LogEventLevel.Debug))
			{
				var t1 = DateTime.UtcNow;
				TimeSpan duration = t1 - _enter;
				string pointInTime = XmlConvert.ToString(t1, XmlDateTimeSerializationMode.Local);
				string durationString = XmlConvert.ToString(duration);
				_log.Debug("{Message} PerfLogScopeEXIT  {Exit} after {Duration}", _message, pointInTime, durationString);
			}
		}

		/// <summary>
		/// The message is passed as a delegate, so it is only built when Debug logging is enabled.
		/// </summary>
		public void Log(Func<string> message)
		{
			if (_log.IsEnabled(Serilog.Events.LogEventLevel.Debug))
			{
				_log.Debug("{_Message} PerfLogScopeLOG   {Message}", _message, message?.Invoke());
			}
		}
	}
}

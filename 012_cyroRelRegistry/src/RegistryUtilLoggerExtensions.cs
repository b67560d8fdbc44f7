using System;
using System.Threading.Tasks;
using Serilog.Events;
using MelILogger = Microsoft.Extensions.Logging.ILogger;
using MelLogLevel = Microsoft.Extensions.Logging.LogLevel;

namespace cyroRel.Registry
{
	/// <summary>
	/// Overloads for callers that log with Microsoft.Extensions.Logging: the registry utils log
	/// with Serilog, so the MEL logger is handed on wrapped as a Serilog logger (null stays null).
	/// </summary>
	public static class RegistryUtilLoggerExtensions
	{
		public static string GetStringValue(this IRegistryUtil util, MelILogger log, RegistryPath registryPath, string valueName, RegistryView registryView)
			=> util.GetStringValue(log.ToSerilog(), registryPath, valueName, registryView);

		public static Task<RegistryPath> GetOrCreateKeyAsync(this IRegistryUtilSetterAsync storage, MelILogger log, RegistryView registryView, RegistryPath registryPath, bool forWrite)
			=> storage.GetOrCreateKeyAsync(log.ToSerilog(), registryView, registryPath, forWrite);

		public static Task<object> SetValueAsync(this IRegistryUtilSetterAsync storage, MelILogger log, RegistryView registryView, RegistryPath registryPath, string valueName, RegistryValueKind valueKind, object value)
			=> storage.SetValueAsync(log.ToSerilog(), registryView, registryPath, valueName, valueKind, value);

		internal static Serilog.ILogger ToSerilog(this MelILogger log) => log == null ? null : new MelSerilogLogger(log);

		/// <summary>
		/// A Serilog logger that writes each event, rendered, into a MEL logger.
		/// </summary>
		private sealed class MelSerilogLogger : Serilog.ILogger
		{
			private readonly MelILogger _log;

			public MelSerilogLogger(MelILogger log) => _log = log;

			public bool IsEnabled(LogEventLevel level) => _log.IsEnabled(ToMel(level));

			public void Write(LogEvent logEvent)
			{
				if (logEvent == null || !IsEnabled(logEvent.Level))
					return;
				_log.Log(ToMel(logEvent.Level), default, logEvent, logEvent.Exception, (e, _) => e.RenderMessage());
			}

			private static MelLogLevel ToMel(LogEventLevel level) => level switch
			{
				LogEventLevel.Verbose => MelLogLevel.Trace,
				LogEventLevel.Debug => MelLogLevel.Debug,
				LogEventLevel.Information => MelLogLevel.Information,
				LogEventLevel.Warning => MelLogLevel.Warning,
				LogEventLevel.Error => MelLogLevel.Error,
				_ => MelLogLevel.Critical,
			};
		}
	}
}

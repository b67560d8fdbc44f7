using JSNLog;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Serilog.Events;

namespace cyroRel.Web.Server.Helpers
{
	/// <summary>
	/// Shape of the JSON sent by the browser logger; only Logger, URL and Message are read.
	/// </summary>
	internal sealed class ClientLogMessage
	{
		public string? Logger { get; set; }

		public string? URL { get; set; }

		public object? Message { get; set; }
	}

	[ExcludeFromCodeCoverage]
	public class CustomLoggingAdapter : ILoggingAdapter
	{
		#region Private Fields

		// logging levels do NOT match - client --> server
		//
		// JSNLOG client logging levels as defined at
		//    - https://github.com/mperdeck/jsnlog.js/blob/main/src/level.ts
		// are server logging levels defined at
		//    - https://github.com/mperdeck/jsnlog.js/blob/main/Examples/Nlog.config

		// Also for reference logging levels SERVER
		// are server logging levels defined at
		//    - https://github.com/Serilog/Serilog/wiki/Getting-Started#trace-level-and-feature-not-production-ready
		// are server logging levels defined at
		//    - http://nlog-project.org/wiki/Log_levels

		private readonly Dictionary<Level, LogEventLevel> logLevelMapping = new Dictionary<Level, LogEventLevel>
		{
			{ Level.TRACE, LogEventLevel.Verbose },	// 1000
			{ Level.DEBUG, LogEventLevel.Debug },	// 2000
			{ Level.INFO, LogEventLevel.Information },	// 3000
			{ Level.WARN, LogEventLevel.Warning },	// 4000
			{ Level.ERROR, LogEventLevel.Error },	// 5000
			{ Level.FATAL, LogEventLevel.Fatal }		// 6000
		};
		#endregion

		public void Log(FinalLogData finalLogData)
		{
			ArgumentNullException.ThrowIfNull(finalLogData);

			// Each browser log entry is written to Serilog under "JS.<logger>", along with its
			// page URL and correlation id.
			ClientLogMessage clientLogObj = LogMessageHelpers.DeserializeIfPossible<ClientLogMessage>(finalLogData.FinalMessage)
				?? new ClientLogMessage { Message = finalLogData.FinalMessage };

            string correlationId = finalLogData.LogRequest.Headers["x-correlation-id"];

            // define connector which with Serilog who writes logs
            var currentSerilogger = Serilog.Log
                .ForContext("SourceContext", "JS." + clientLogObj.Logger)
                .ForContext("JSUrl", clientLogObj.URL)
                .ForContext("CorrelationId", correlationId);

            if (clientLogObj.Message is JObject jobject)
			{
				// Structured messages are logged only when they carry a non-blank "msg"; anything
				// else is dropped without a trace.
				string msgText = jobject.ContainsKey("msg") ? jobject["msg"].ToString() : null;

				// normally contains src, msg, type, props where only MSG and URL is desired
				if (!string.IsNullOrWhiteSpace(msgText)) {
					try {
						// and finally log into server
						var serverProps = JsonConvert.DeserializeObject<IDictionary<string, object>>(
							clientLogObj.Message.ToString(),
							new MyConverter());

						serverProps.Add("JSUrl", clientLogObj.URL);

						currentSerilogger
							.ForContext("props", serverProps)
							.Write(logLevelMapping[finalLogData.FinalLevel], msgText);
					} catch {
						currentSerilogger
							.Write(logLevelMapping[finalLogData.FinalLevel], msgText);
					}
				}
			} else {
				// A plain, non-object message is logged as a destructured value.
				currentSerilogger
					.Write(logLevelMapping[finalLogData.FinalLevel], "{@JSLog}", clientLogObj.Message);
			}
		}
	}
}

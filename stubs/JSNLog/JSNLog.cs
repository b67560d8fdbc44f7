// Stand-in for JSNLog (not served by any registry): the server side that receives the log
// messages of the jsnlog.js browser logger (POST {r, lg:[{l, m, n, t}]} to /jsnlog.logger) and
// hands each one to a logging adapter.
using System.Globalization;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace JSNLog
{
    public enum Level
    {
        ALL = -2147483648,
        TRACE = 1000,
        DEBUG = 2000,
        INFO = 3000,
        WARN = 4000,
        ERROR = 5000,
        FATAL = 6000,
        OFF = 2147483647
    }

    /// <summary>
    /// Only these two settings exist here. The JSNLog configuration class has more, such as
    /// serverSideLevel, serverSideLogger and corsAllowedOriginsRegex, and this stub has no
    /// counterpart for them, so nothing in it filters messages by level or renames their logger.
    /// </summary>
    public class JsnlogConfiguration
    {
        /// <summary>
        /// Form of the message handed to the adapter; placeholders %message, %jsonmessage,
        /// %logger, %level, %url, %requestId, %userAgent, %userHostAddress, %utcDate, %newline.
        /// </summary>
        public string serverSideMessageFormat { get; set; }

        /// <summary>The path the browser logger posts to.</summary>
        public string defaultAjaxUrl { get; set; } = "/jsnlog.logger";
    }

    /// <summary>The request a batch of browser messages came with.</summary>
    public class LogRequest
    {
        public LogRequest(string message, string logger, string requestId, int level, DateTime utcDate, string url, string userAgent, string userHostAddress, Dictionary<string, string> headers)
        {
            Message = message;
            Logger = logger;
            RequestId = requestId;
            Level = level;
            UtcDate = utcDate;
            Url = url;
            UserAgent = userAgent;
            UserHostAddress = userHostAddress;
            Headers = headers;
        }

        public string Message { get; }
        public string Logger { get; }
        public string RequestId { get; }
        public int Level { get; }
        public DateTime UtcDate { get; }
        public string Url { get; }
        public string UserAgent { get; }
        public string UserHostAddress { get; }
        /// <summary>The request headers (names without regard to case).</summary>
        public Dictionary<string, string> Headers { get; }
    }

    public class FinalLogData
    {
        public LogRequest LogRequest { get; set; }
        public string FinalLogger { get; set; }
        public Level FinalLevel { get; set; }
        public string FinalMessage { get; set; }
    }

    public interface ILoggingAdapter
    {
        void Log(FinalLogData finalLogData);
    }

    public class LoggingEventArgs : EventArgs
    {
        public LoggingEventArgs(FinalLogData finalLogData)
        {
            FinalLogData = finalLogData;
        }

        public FinalLogData FinalLogData { get; }

        /// <summary>Set by a handler to drop the message.</summary>
        public bool Cancel { get; set; }
    }

    public delegate void LoggingHandler(LoggingEventArgs e);

    public static class JavascriptLogging
    {
        /// <summary>Raised for every message before it reaches the adapter.</summary>
        public static event LoggingHandler OnLogging;

        internal static bool RaiseOnLogging(FinalLogData data)
        {
            var handler = OnLogging;
            if (handler == null)
                return true;
            var args = new LoggingEventArgs(data);
            handler(args);
            return !args.Cancel;
        }
    }

    public static class ApplicationBuilderExtensions
    {
        public static IApplicationBuilder UseJSNLog(this IApplicationBuilder app, ILoggingAdapter loggingAdapter, JsnlogConfiguration jsnlogConfiguration = null)
        {
            ArgumentNullException.ThrowIfNull(app);
            ArgumentNullException.ThrowIfNull(loggingAdapter);
            var configuration = jsnlogConfiguration ?? new JsnlogConfiguration();
            var path = new PathString(string.IsNullOrEmpty(configuration.defaultAjaxUrl) ? "/jsnlog.logger" : configuration.defaultAjaxUrl);

            return app.Use(async (context, next) =>
            {
                if (!HttpMethods.IsPost(context.Request.Method) || !context.Request.Path.Equals(path, StringComparison.OrdinalIgnoreCase))
                {
                    await next(context);
                    return;
                }

                string body;
                using (var reader = new StreamReader(context.Request.Body))
                    body = await reader.ReadToEndAsync(context.RequestAborted);

                foreach (var data in LogMessageParser.Parse(body, context, configuration))
                {
                    if (JavascriptLogging.RaiseOnLogging(data))
                        loggingAdapter.Log(data);
                }
                context.Response.StatusCode = StatusCodes.Status200OK;
            });
        }
    }

    internal static class LogMessageParser
    {
        public static IEnumerable<FinalLogData> Parse(string body, HttpContext context, JsnlogConfiguration configuration)
        {
            var result = new List<FinalLogData>();
            JsonDocument document;
            try
            {
                document = JsonDocument.Parse(string.IsNullOrWhiteSpace(body) ? "{}" : body);
            }
            catch (JsonException)
            {
                return result;
            }

            using (document)
            {
                var root = document.RootElement;
                if (root.ValueKind != JsonValueKind.Object || !root.TryGetProperty("lg", out var entries) || entries.ValueKind != JsonValueKind.Array)
                    return result;
                var requestId = root.TryGetProperty("r", out var r) ? r.ToString() : null;
                var headers = context.Request.Headers.ToDictionary(h => h.Key, h => h.Value.ToString(), StringComparer.OrdinalIgnoreCase);
                var url = context.Request.Headers.Referer.ToString();
                var userAgent = context.Request.Headers.UserAgent.ToString();
                var userHostAddress = context.Connection.RemoteIpAddress?.ToString();

                foreach (var entry in entries.EnumerateArray())
                {
                    if (entry.ValueKind != JsonValueKind.Object)
                        continue;
                    var levelNumber = entry.TryGetProperty("l", out var l) && l.TryGetInt32(out var n) ? n : (int)Level.INFO;
                    var message = entry.TryGetProperty("m", out var m) ? (m.ValueKind == JsonValueKind.String ? m.GetString() : m.GetRawText()) : string.Empty;
                    var logger = entry.TryGetProperty("n", out var name) ? name.ToString() : string.Empty;
                    var utcDate = entry.TryGetProperty("t", out var t) && t.TryGetInt64(out var ms) ? DateTimeOffset.FromUnixTimeMilliseconds(ms).UtcDateTime : DateTime.UtcNow;

                    var request = new LogRequest(message, logger, requestId, levelNumber, utcDate, url, userAgent, userHostAddress, headers);
                    var level = ToLevel(levelNumber);
                    result.Add(new FinalLogData
                    {
                        LogRequest = request,
                        FinalLogger = logger,
                        FinalLevel = level,
                        FinalMessage = Format(configuration.serverSideMessageFormat, request, level)
                    });
                }
            }
            return result;
        }

        /// <summary>The named level at or below the number (TRACE for anything lower).</summary>
        private static Level ToLevel(int level)
        {
            if (level >= (int)Level.FATAL) return Level.FATAL;
            if (level >= (int)Level.ERROR) return Level.ERROR;
            if (level >= (int)Level.WARN) return Level.WARN;
            if (level >= (int)Level.INFO) return Level.INFO;
            if (level >= (int)Level.DEBUG) return Level.DEBUG;
            return Level.TRACE;
        }

        private static string Format(string format, LogRequest request, Level level)
        {
            if (string.IsNullOrEmpty(format))
                return request.Message;
            return format
                .Replace("%jsonmessage", JsonMessage(request.Message))
                .Replace("%message", request.Message)
                .Replace("%logger", request.Logger)
                .Replace("%level", level.ToString())
                .Replace("%url", request.Url)
                .Replace("%requestId", request.RequestId)
                .Replace("%userAgent", request.UserAgent)
                .Replace("%userHostAddress", request.UserHostAddress)
                .Replace("%utcDate", request.UtcDate.ToString("o", CultureInfo.InvariantCulture))
                .Replace("%newline", Environment.NewLine);
        }

        /// <summary>The message as JSON: unchanged when it is JSON already, else as a JSON string.</summary>
        private static string JsonMessage(string message)
        {
            if (!string.IsNullOrWhiteSpace(message))
            {
                try
                {
                    using var _ = JsonDocument.Parse(message);
                    return message;
                }
                catch (JsonException)
                {
                }
            }
            return JsonSerializer.Serialize(message ?? string.Empty);
        }
    }
}

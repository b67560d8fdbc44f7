/*
 * Extension methods that map short names onto Serilog ILogger calls, passing the optional
 * exception first. The Info and Debug variants check IsEnabled before logging, so no message text
 * is built when that level is off. The Warn and Error variants always call through.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using Serilog;
using Serilog.Events;

namespace Nornenia.Archive
{
    public static class SerilogExtensions
    {
        public static void Warn(this ILogger log, FormattableString formattableString, Exception ex = null)
        {
            // The interpolated string is formatted before it reaches Serilog, so its values are
            // not captured as structured properties.
            log.Warning(ex, formattableString.ToString());
        }

        public static void Warn(this ILogger log, string text, Exception ex = null)
        {
            log.Warning(ex, text);
        }

        public static void Error(this ILogger log, string text, Exception ex = null)
        {
            log.Error(ex, text);
        }

        public static void Info(this ILogger log, FormattableString formattableString, Exception ex = null)
        {
            if (log.IsEnabled(LogEventLevel.Information))
                log.Information(ex, formattableString.ToString());
                
        }

        public static void Info(this ILogger log, string text, Exception ex = null)
        {
            if (log.IsEnabled(LogEventLevel.Information))
                log.Information(ex, text);
        }







        // + some compatibility code

        public static void DebugFormat(this ILogger log, string format, params object[] args)
        {
            // string.Format runs only after the level check, so a disabled Debug level costs no
            // formatting; WarnFormat and ErrorFormat format every time.
            if (log.IsEnabled(LogEventLevel.Debug))
                log.Debug(string.Format(format, args));
        }
        public static void InfoFormat(this ILogger log, string format, params object[] args)
        {
            if (log.IsEnabled(LogEventLevel.Information))
                log.Information(string.Format(format, args));
        }
        public static void WarnFormat(this ILogger log, string format, params object[] args)
        {
            log.Warning(string.Format(format, args));
        }
        public static void ErrorFormat(this ILogger log, string format, params object[] args)
        {
            log.Error(string.Format(format, args));
        }

        /// <summary>
        /// Each returns whether the logger passes events at that level.
        /// </summary>
        public static bool IsInfoEnabled(this ILogger log)
        {
            return log.IsEnabled(LogEventLevel.Information);
        }
        public static bool IsDebugEnabled(this ILogger log)
        {
            return log.IsEnabled(LogEventLevel.Debug);
        }
    }
}

/*
 * Creates a Watch_MicrosoftLogging for the calling method, with the method name filled in by the
 * compiler through CallerMemberName. Both overloads return null when the logger is null or
 * logLevel is disabled, so no timing or argument splitting happens. The null-checking helpers and
 * using blocks accept that null, since C# skips Dispose on a null resource.
 */
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace cyroRel.Utils
{
    public static partial class WatchExtensions
    {
        public static IWatch Watch(
            this ILogger log,
            string message,
            object anonymousArgumentsObject = null,
            LogLevel logLevel = LogLevel.Trace,
            [CallerMemberName] string methodName = null
        )
        {
            if( log?.IsEnabled( logLevel ) != true ) return null;

            // Watches created here log failures at Error.
            return new Watch_MicrosoftLogging(
                log,
                anonymousArgumentsObject,
                message,
                logLevel,
                LogLevel.Error,
                methodName: methodName
            );
        }

        public static IWatch Watch(
            this ILogger log,
            object anonymousArgumentsObject = null,
            LogLevel logLevel = LogLevel.Trace,
            [CallerMemberName] string methodName = null
        )
        {
            if( log?.IsEnabled( logLevel ) != true ) return null;

            return new Watch_MicrosoftLogging(
                log,
                anonymousArgumentsObject,
                null,
                logLevel,
                LogLevel.Error,
                methodName: methodName
            );
        }
    }
}

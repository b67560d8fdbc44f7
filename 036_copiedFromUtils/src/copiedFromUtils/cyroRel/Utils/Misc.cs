/*
 * Extension methods record a method call through IWatch: Watch builds one only when the logger is
 * enabled at the given level, and each other extension accepts a null watch, so callers never need
 * null checks.
 */
using System;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;

namespace copiedFromUtils.cyroRel.Utils
{
    internal static class WatchExtensions
    {

        public static IWatch Watch(this ILogger log, object anonymousArgumentsObject = null, LogLevel logLevel = LogLevel.Trace,[CallerMemberName]  string methodName = null)
        {
            // A null logger or a disabled level gives null instead of throwing; for example, Trace
            // against a logger set to Information builds no watch.
            if (!(log?.IsEnabled(logLevel) ?? false))
                return null;

            return new Watch(log, anonymousArgumentsObject, null, logLevel: logLevel, Microsoft.Extensions.Logging.LogLevel.Error, null, methodName);
        }

        /// <summary>
        /// The value passes through unchanged, even for a null watch, so callers can write return
        /// watch.SetResult(x).
        /// </summary>
        public static T SetResult<T>(this IWatch watch, T result)
        {
            if (watch != null)
                watch.LazyResult = new Lazy<object>(() => result);
            return result;
        }

        public static void SetResultFunc<T>(this IWatch watch, Func<T> resultFunc)
        {
            // A null function becomes one returning default, so reading LazyResult.Value never
            // calls null; the function itself runs only when that value is first read.
            if (resultFunc == null)
                resultFunc = () => default;

            if (watch != null)
                watch.LazyResult = new Lazy<object>(() => resultFunc());

        }

        /// <summary>
        /// Returning the exception lets callers write throw watch.SetFailed(ex).
        /// </summary>
        public static T SetFailed<T>(this IWatch watch, T failed) where T : Exception
        {
            if (watch != null)
                watch.Failed = failed;
            return failed;
        }

        public static void LogMessage(this IWatch watch, string message)
        {
            if (watch != null)
                watch.LogMessageInternal(message);
        }



    }

    public interface ISystemClock
    {

        DateTime Now { get; }

        DateTime UtcNow { get; }
    }


    public interface IWatch : IDisposable
    {
        void LogMessageInternal(string message);

        [Obsolete("Use LazyResult")]
        object Result { get; set; }

        Lazy<object> LazyResult { get; set; }

        Exception Failed { get; set; }
    }

}

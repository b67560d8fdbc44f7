/*
 * Serilog entry points that create a Watch, plus helpers that record a result, record an exception
 * or write a LOG entry on any IWatch. Every helper checks for a null watch, because Watch returns
 * null when logging is off.
 */
using Microsoft.Extensions.Logging;
using Serilog;
using Serilog.Events;
using System;
using System.Runtime.CompilerServices;
using ILogger = Serilog.ILogger;

namespace cyroRel.Utils
{
    public static partial class WatchExtensions
    {
        public static IWatch Watch(
            this ILogger log,
            string message,
            object anonymousArgumentsObject = null,
            LogEventLevel logLevel = LogEventLevel.Verbose,
            [CallerMemberName] string methodName = null
        )
        {
            if( log?.IsEnabled( logLevel ) != true ) return null;

            return new Watch(
                log,
                anonymousArgumentsObject,
                message,
                logLevel,
                LogEventLevel.Error,
                methodName: methodName
            );
        }

        public static IWatch Watch(
            this ILogger log,
            object anonymousArgumentsObject = null,
            LogEventLevel logLevel = LogEventLevel.Verbose,
            [CallerMemberName] string methodName = null
        )
        {
            if( log?.IsEnabled( logLevel ) != true ) return null;

            return new Watch(
                log,
                anonymousArgumentsObject,
                null,
                logLevel,
                LogEventLevel.Error,
                methodName: methodName
            );
        }

        /// <summary>
        /// Returns result unchanged so it can wrap a return expression; the value is rendered at
        /// the next entry built.
        /// </summary>
        public static T SetResult<T>( this IWatch watch, T result )
        {
            if( watch != null ) {
                watch.LazyResult = new Lazy<object>( () => result );
            }

            return result;
        }

        public static void SetResultFunc<T>( this IWatch watch, Func<T> resultFunc )
        {
            // A null function becomes one that returns default(T): reference types then log no
            // result, and value types log their default, such as 0.
            if( resultFunc == null ) resultFunc = () => default( T );

            if( watch != null ) {
                watch.LazyResult = new Lazy<object>( () => resultFunc() );
            }
        }

        /// <summary>
        /// Returns the exception so it can be used inside a throw expression; T keeps its exact
        /// type.
        /// </summary>
        public static T SetFailed<T>( this IWatch watch, T failed ) where T : Exception
        {
            if( watch != null ) {
                watch.Failed = failed;
            }

            return failed;
        }

        public static void LogMessage( this IWatch watch, string message )
        {
            if( watch != null ) {
                watch.LogMessageInternal( message );
            }
        }
    }
}

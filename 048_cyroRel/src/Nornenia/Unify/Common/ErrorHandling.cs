/*
 * Static helpers that write errors through a Serilog logger whose source context is this class.
 */
using Serilog;
using System;
using Serilog.Core;

namespace Nornenia.Unify.Common
{
    public class ErrorHandling
    {
        private static readonly ILogger _log = Log.ForContext<ErrorHandling>();

        public static string LogError(string errorMessage)
        {
            if (_log.IsEnabled(Serilog.Events.LogEventLevel.Error))
            {
                _log.Error(errorMessage);
            }
            // The message is returned unchanged so a caller can log it and reuse it in one
            // expression.
            return errorMessage;
        }

        public static void LogExceptionMessage(Exception ex, bool throwException=false)
        {
            if(ex == null) { return; }
            if (_log.IsEnabled(Serilog.Events.LogEventLevel.Error))
            {
                // When there is an inner exception, only its message and stack trace are logged;
                // the outer exception's message is not.
                if (ex.InnerException != null)
                {
                    _log.Error("{Message}\n{StackTrace}", ex.InnerException.Message, ex.InnerException.StackTrace);
                }
                else
                {
                    _log.Error("{Message}\n{StackTrace}", ex.Message, ex.StackTrace);
                }
            }

            if(throwException)
            {
                throw ex;
            }
            
        }
    }
}

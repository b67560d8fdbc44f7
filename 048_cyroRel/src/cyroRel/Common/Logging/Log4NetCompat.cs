/*
 * Maps log4net-style logging calls onto a Serilog ILogger as extension methods, with one region
 * per level and no state of its own. Plain messages become text and are passed as the only
 * property of the fixed template {Message:l}, so braces in that text are never parsed as Serilog
 * placeholders, while the messageTemplate overloads hand their template straight to Serilog. The
 * Func, Cmn and My overloads check IsEnabled first, so callbacks and expression compilation run
 * only when the level would be written. The My overloads also prefix the calling member's name,
 * which the compiler supplies through CallerMemberName. Format strings go through SafeFormat, and
 * expression arrays go through FormatExpressions and ExpressionName.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text;
using Serilog;
using Serilog.Events;

namespace cyroRel.Common.Logging
{
    /// <summary>
    /// Extension methods that expose the slice of ILog's logging API that
    /// cyroRel.Common.Logging.MSQueueLogger consumed before the Common logging layer
    /// migrated to Serilog. Call sites inside that file continue working unchanged;
    /// every call is forwarded to an ILogger (Serilog) backing instance.
    /// </summary>
    public static class Log4NetCompat
    {
        /// <summary>
        /// The :l specifier makes Serilog render the string without quotes; because the text is a
        /// property value and not the template, input such as "{id}" appears verbatim.
        /// </summary>
        private const string MessageTemplate = "{Message:l}";

        /// <summary>
        /// Null becomes an empty string, not the text "null", so a null message still produces an
        /// event with an empty body.
        /// </summary>
        private static string AsString(object? message) => message?.ToString() ?? string.Empty;

        #region Info

        public static void Info(this ILogger logger, object message)
        {
            logger.Information(MessageTemplate, AsString(message));
        }

        public static void Info(this ILogger logger, object message, Exception exception)
        {
            logger.Information(exception, MessageTemplate, AsString(message));
        }

        /// <summary>
        /// Unlike the object overloads, messageTemplate is parsed by Serilog, so placeholders such
        /// as {Count} bind to propertyValues in order and become structured properties.
        /// </summary>
        public static void Info(this ILogger logger, string messageTemplate, params object?[] propertyValues)
        {
            logger.Information(messageTemplate, propertyValues);
        }

        public static void Info(this ILogger logger, Exception exception, string messageTemplate, params object?[] propertyValues)
        {
            logger.Information(exception, messageTemplate, propertyValues);
        }

        /// <summary>
        /// Builds composite-format text first, so InfoFormat("{0} of {1}", 3, 10) logs "3 of 10";
        /// there is no IsEnabled check, so this formatting runs even when Information is disabled.
        /// </summary>
        public static void InfoFormat(this ILogger logger, string format, params object?[] args)
        {
            logger.Information(MessageTemplate, SafeFormat(format, args));
        }

        /// <summary>
        /// The callback runs only when Information is enabled; a null callback or a null result
        /// logs an empty message instead of throwing.
        /// </summary>
        public static void InfoFunc(this ILogger logger, Func<string?> formattingCallback)
        {
            if (logger.IsEnabled(LogEventLevel.Information))
            {
                logger.Information(MessageTemplate, formattingCallback?.Invoke() ?? string.Empty);
            }
        }

        /// <summary>
        /// The compiler fills methodName with the calling member's name, so a call from Dequeue
        /// logs "Dequeue: text"; passing the argument explicitly overrides it.
        /// </summary>
        public static void MyInfo(this ILogger logger, string message, [CallerMemberName] string methodName = "")
        {
            if (logger.IsEnabled(LogEventLevel.Information))
            {
                logger.Information(MessageTemplate, methodName + ": " + message);
            }
        }

        public static void MyInfo(this ILogger logger, Func<string?> message, [CallerMemberName] string methodName = "")
        {
            if (logger.IsEnabled(LogEventLevel.Information))
            {
                logger.Information(MessageTemplate, methodName + ": " + (message?.Invoke() ?? string.Empty));
            }
        }

        /// <summary>
        /// Accepts any result type and logs its ToString; a null callback or null result leaves
        /// only the "Name: " prefix.
        /// </summary>
        public static void MyInfo<T>(this ILogger logger, Func<T?> messageFunc, [CallerMemberName] string methodName = "")
        {
            if (logger.IsEnabled(LogEventLevel.Information))
            {
                logger.Information(MessageTemplate, methodName + ": " + (messageFunc?.Invoke()?.ToString() ?? string.Empty));
            }
        }

        /// <summary>
        /// Joins with spaces, so prepend "count" and value 5 called from Load logs "Load: count 5",
        /// whereas the MyDebug and MyError prepend overloads concatenate without a separator and
        /// give "Load: count5".
        /// </summary>
        public static void MyInfo<T>(this ILogger logger, Func<T?> messageFunc, string prepend, [CallerMemberName] string methodName = "")
        {
            if (logger.IsEnabled(LogEventLevel.Information))
            {
                logger.Information(MessageTemplate, $"{methodName}: {prepend} {messageFunc?.Invoke()?.ToString() ?? string.Empty}");
            }
        }

        #endregion

        #region Debug

        /// <summary>
        /// A string argument binds to Serilog's own instance method Debug(string) instead, because
        /// instance methods take precedence over extensions; this overload receives non-string
        /// messages and logs their ToString.
        /// </summary>
        public static void Debug(this ILogger logger, object message)
        {
            logger.Debug(MessageTemplate, AsString(message));
        }

        public static void Debug(this ILogger logger, object message, Exception exception)
        {
            logger.Debug(exception, MessageTemplate, AsString(message));
        }

        /// <summary>
        /// SafeFormat returns text even for a malformed format, so a bad format string is logged
        /// raw and never throws out of the call.
        /// </summary>
        public static void DebugFormat(this ILogger logger, string format, params object?[] args)
        {
            logger.Debug(MessageTemplate, SafeFormat(format, args));
        }

        public static void DebugFunc(this ILogger logger, Func<string?> formattingCallback)
        {
            if (logger.IsEnabled(LogEventLevel.Debug))
            {
                logger.Debug(MessageTemplate, formattingCallback?.Invoke() ?? string.Empty);
            }
        }

        /// <summary>
        /// Same behaviour as DebugFunc: no caller name is prepended, unlike InfoCmn and ErrorCmn.
        /// </summary>
        public static void DebugCmn(this ILogger logger, Func<string?> formattingCallback)
        {
            if (logger.IsEnabled(LogEventLevel.Debug))
            {
                logger.Debug(MessageTemplate, formattingCallback?.Invoke() ?? string.Empty);
            }
        }

        /// <summary>
        /// Works like MyInfo(Func&lt;string?&gt;): it adds the caller-name prefix and invokes the
        /// callback only when Information is enabled.
        /// </summary>
        public static void InfoCmn(this ILogger logger, Func<string?> formattingCallback, [CallerMemberName] string methodName = "")
        {
            if (logger.IsEnabled(LogEventLevel.Information))
            {
                logger.Information(MessageTemplate, methodName + ": " + (formattingCallback?.Invoke() ?? string.Empty));
            }
        }

        public static void ErrorCmn(this ILogger logger, Func<string?> formattingCallback, [CallerMemberName] string methodName = "")
        {
            if (logger.IsEnabled(LogEventLevel.Error))
            {
                logger.Error(MessageTemplate, methodName + ": " + (formattingCallback?.Invoke() ?? string.Empty));
            }
        }

        /// <summary>
        /// Drop-in replacement for the legacy log4net "Logger.Wrapper" helper. Callers use the
        /// MyDebug/MyError overloads that handle the expressions internally; this method only
        /// passes the expressions through.
        /// </summary>
        public static Expression<Func<object?>>[] Wrapper(this ILogger logger, params Expression<Func<object?>>[] expressions) =>
            expressions ?? Array.Empty<Expression<Func<object?>>>();

        public static void MyDebug(this ILogger logger, string message, [CallerMemberName] string methodName = "")
        {
            if (logger.IsEnabled(LogEventLevel.Debug))
            {
                logger.Debug(MessageTemplate, methodName + ": " + message);
            }
        }

        public static void MyDebug(this ILogger logger, Func<string?> message, [CallerMemberName] string methodName = "")
        {
            if (logger.IsEnabled(LogEventLevel.Debug))
            {
                logger.Debug(MessageTemplate, methodName + ": " + (message?.Invoke() ?? string.Empty));
            }
        }

        public static void MyDebug<T>(this ILogger logger, Func<T?> messageFunc, [CallerMemberName] string methodName = "")
        {
            if (logger.IsEnabled(LogEventLevel.Debug))
            {
                logger.Debug(MessageTemplate, methodName + ": " + (messageFunc?.Invoke()?.ToString() ?? string.Empty));
            }
        }

        /// <summary>
        /// prepend is concatenated directly, so include any trailing space in it yourself.
        /// </summary>
        public static void MyDebug<T>(this ILogger logger, Func<T?> messageFunc, string prepend, [CallerMemberName] string methodName = "")
        {
            if (logger.IsEnabled(LogEventLevel.Debug))
            {
                logger.Debug(MessageTemplate, methodName + ": " + prepend + (messageFunc?.Invoke()?.ToString() ?? string.Empty));
            }
        }

        /// <summary>
        /// Expressions are compiled and invoked only inside the Debug check; from Flush with
        /// prepend "state " and () =&gt; count (3) and () =&gt; name (null), it logs "Flush: state
        /// count=3, name=null".
        /// </summary>
        public static void MyDebug(this ILogger logger, Expression<Func<object?>>[] expressions, string prepend = "", [CallerMemberName] string methodName = "")
        {
            if (logger.IsEnabled(LogEventLevel.Debug))
            {
                logger.Debug(MessageTemplate, methodName + ": " + prepend + FormatExpressions(expressions));
            }
        }

        #endregion

        #region Warn

        public static void Warn(this ILogger logger, object message)
        {
            logger.Warning(MessageTemplate, AsString(message));
        }

        public static void Warn(this ILogger logger, object message, Exception exception)
        {
            logger.Warning(exception, MessageTemplate, AsString(message));
        }

        /// <summary>
        /// The template is parsed by Serilog, as in the Info template overload.
        /// </summary>
        public static void Warn(this ILogger logger, string messageTemplate, params object?[] propertyValues)
        {
            logger.Warning(messageTemplate, propertyValues);
        }

        public static void Warn(this ILogger logger, Exception exception, string messageTemplate, params object?[] propertyValues)
        {
            logger.Warning(exception, messageTemplate, propertyValues);
        }

        public static void WarnFormat(this ILogger logger, string format, params object?[] args)
        {
            logger.Warning(MessageTemplate, SafeFormat(format, args));
        }

        /// <summary>
        /// The callback is skipped entirely when Warning is disabled.
        /// </summary>
        public static void WarnFunc(this ILogger logger, Func<string?> formattingCallback)
        {
            if (logger.IsEnabled(LogEventLevel.Warning))
            {
                logger.Warning(MessageTemplate, formattingCallback?.Invoke() ?? string.Empty);
            }
        }

        #endregion

        #region Error

        /// <summary>
        /// As with Debug(object), a plain string argument reaches Serilog's instance Error(string)
        /// and not this overload.
        /// </summary>
        public static void Error(this ILogger logger, object message)
        {
            logger.Error(MessageTemplate, AsString(message));
        }

        public static void Error(this ILogger logger, object message, Exception exception)
        {
            logger.Error(exception, MessageTemplate, AsString(message));
        }

        public static void ErrorFormat(this ILogger logger, string format, params object?[] args)
        {
            logger.Error(MessageTemplate, SafeFormat(format, args));
        }

        public static void ErrorFunc(this ILogger logger, Func<string?> formattingCallback)
        {
            if (logger.IsEnabled(LogEventLevel.Error))
            {
                logger.Error(MessageTemplate, formattingCallback?.Invoke() ?? string.Empty);
            }
        }

        /// <summary>
        /// The exception is attached to the event itself, so sinks render it separately from the
        /// callback text.
        /// </summary>
        public static void ErrorFunc(this ILogger logger, Func<string?> formattingCallback, Exception exception)
        {
            if (logger.IsEnabled(LogEventLevel.Error))
            {
                logger.Error(exception, MessageTemplate, formattingCallback?.Invoke() ?? string.Empty);
            }
        }

        public static void MyError(this ILogger logger, string message, [CallerMemberName] string methodName = "")
        {
            if (logger.IsEnabled(LogEventLevel.Error))
            {
                logger.Error(MessageTemplate, methodName + ": " + message);
            }
        }

        public static void MyError(this ILogger logger, string message, Exception exception, [CallerMemberName] string methodName = "")
        {
            if (logger.IsEnabled(LogEventLevel.Error))
            {
                logger.Error(exception, MessageTemplate, methodName + ": " + message);
            }
        }

        /// <summary>
        /// prepend defaults to empty, so MyError(() =&gt; id) called from Save with id 42 logs
        /// "Save: 42".
        /// </summary>
        public static void MyError<T>(this ILogger logger, Func<T?> messageFunc, string prepend = "", [CallerMemberName] string methodName = "")
        {
            if (logger.IsEnabled(LogEventLevel.Error))
            {
                logger.Error(MessageTemplate, methodName + ": " + prepend + (messageFunc?.Invoke()?.ToString() ?? string.Empty));
            }
        }

        public static void MyError<T>(this ILogger logger, Func<T?> messageFunc, string prepend, Exception exception, [CallerMemberName] string methodName = "")
        {
            if (logger.IsEnabled(LogEventLevel.Error))
            {
                logger.Error(exception, MessageTemplate, methodName + ": " + prepend + (messageFunc?.Invoke()?.ToString() ?? string.Empty));
            }
        }

        public static void MyError(this ILogger logger, Expression<Func<object?>>[] expressions, string prepend = "", [CallerMemberName] string methodName = "")
        {
            if (logger.IsEnabled(LogEventLevel.Error))
            {
                logger.Error(MessageTemplate, methodName + ": " + prepend + FormatExpressions(expressions));
            }
        }

        /// <summary>
        /// Expression values and the exception are combined in one Error event; an expression that
        /// throws shows as &lt;error&gt; instead of replacing the exception passed in.
        /// </summary>
        public static void MyError(this ILogger logger, Expression<Func<object?>>[] expressions, string prepend, Exception exception, [CallerMemberName] string methodName = "")
        {
            if (logger.IsEnabled(LogEventLevel.Error))
            {
                logger.Error(exception, MessageTemplate, methodName + ": " + prepend + FormatExpressions(expressions));
            }
        }

        #endregion

        #region Fatal / Exception

        /// <summary>
        /// As with Debug(object), a plain string argument reaches Serilog's instance Fatal(string)
        /// and not this overload.
        /// </summary>
        public static void Fatal(this ILogger logger, object message)
        {
            logger.Fatal(MessageTemplate, AsString(message));
        }

        public static void Fatal(this ILogger logger, object message, Exception exception)
        {
            logger.Fatal(exception, MessageTemplate, AsString(message));
        }

        public static void Fatal(this ILogger logger, string messageTemplate, params object?[] propertyValues)
        {
            logger.Fatal(messageTemplate, propertyValues);
        }

        public static void Fatal(this ILogger logger, Exception exception, string messageTemplate, params object?[] propertyValues)
        {
            logger.Fatal(exception, messageTemplate, propertyValues);
        }

        public static void FatalFormat(this ILogger logger, string format, params object?[] args)
        {
            logger.Fatal(MessageTemplate, SafeFormat(format, args));
        }

        public static void FatalFunc(this ILogger logger, Func<string?> formattingCallback)
        {
            if (logger.IsEnabled(LogEventLevel.Fatal))
            {
                logger.Fatal(MessageTemplate, formattingCallback?.Invoke() ?? string.Empty);
            }
        }

        /// <summary>
        /// Logs at Error level, not Fatal, with optionalMessage as the text; a null message becomes
        /// empty.
        /// </summary>
        public static void Exception(this ILogger logger, Exception exception, string optionalMessage = "")
        {
            if (logger.IsEnabled(LogEventLevel.Error))
            {
                logger.Error(exception, MessageTemplate, optionalMessage ?? string.Empty);
            }
        }

        #endregion

        #region Level enablement checks

        /// <summary>
        /// Each guard maps a log4net level name to a Serilog LogEventLevel (Info to Information,
        /// Warn to Warning), for callers that build costly messages themselves.
        /// </summary>
        public static bool IsDebugEnabled(this ILogger logger) => logger.IsEnabled(LogEventLevel.Debug);

        public static bool IsInfoEnabled(this ILogger logger) => logger.IsEnabled(LogEventLevel.Information);

        public static bool IsWarnEnabled(this ILogger logger) => logger.IsEnabled(LogEventLevel.Warning);

        public static bool IsErrorEnabled(this ILogger logger) => logger.IsEnabled(LogEventLevel.Error);

        public static bool IsFatalEnabled(this ILogger logger) => logger.IsEnabled(LogEventLevel.Fatal);

        #endregion

        #region Formatting helpers

        /// <summary>
        /// Never throws on a bad format. It returns empty for a null or empty format, and returns
        /// the format unchanged when there are no args, so "{0}" stays literal. If string.Format
        /// fails, it returns the unformatted text.
        /// </summary>
        private static string SafeFormat(string? format, params object?[] args)
        {
            if (string.IsNullOrEmpty(format))
            {
                return string.Empty;
            }

            if (args == null || args.Length == 0)
            {
                return format;
            }

            try
            {
                // For example, "{0} of {1}" with one arg throws FormatException for the missing
                // index 1, and the catch returns "{0} of {1}" as is.
                return string.Format(format, args);
            }
            catch
            {
                return format;
            }
        }

        /// <summary>
        /// Renders each expression as name=value joined by ", " and skips null entries; () =&gt;
        /// count (3) and () =&gt; GetName() returning null give "count=3, GetName=null".
        /// </summary>
        private static string FormatExpressions(Expression<Func<object?>>[]? expressions)
        {
            if (expressions == null || expressions.Length == 0)
            {
                return string.Empty;
            }

            var sb = new StringBuilder();

            foreach (var expression in expressions)
            {
                if (expression == null)
                {
                    continue;
                }

                var name = ExpressionName(expression.Body);

                object? value;

                try
                {
                    // Compile builds a new delegate on every call; any exception from compiling or
                    // evaluating is caught and shown as <error>, so the remaining expressions are
                    // still logged.
                    value = expression.Compile().Invoke();
                }
                catch
                {
                    value = "<error>";
                }

                // The separator goes only between rendered entries, so skipped nulls leave no
                // stray comma.
                if (sb.Length > 0)
                {
                    sb.Append(", ");
                }

                sb.Append(name).Append('=').Append(value?.ToString() ?? "null");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Captured locals become fields of a compiler-generated closure, so () =&gt; count is a
        /// MemberExpression and yields "count"; a method call yields the method name.
        /// </summary>
        private static string ExpressionName(Expression expr)
        {
            switch (expr)
            {
                case MemberExpression member:
                    return member.Member.Name;
                // Value types are boxed to object through a Convert node, so () => retries with an
                // int retries arrives as a UnaryExpression and its operand supplies "retries".
                case UnaryExpression unary:
                    return ExpressionName(unary.Operand);
                case MethodCallExpression call:
                    return call.Method.Name;
                default:
                    // Any other node falls back to its ToString, e.g. () => 5 unwraps the Convert
                    // to a constant and gives "5".
                    return expr?.ToString() ?? string.Empty;
            }
        }

        #endregion
    }
}

using System;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using log4net;

namespace cyroRel.API
{
    /// <summary>
    /// log4net (ILog) logging helpers for the loggers of cyroRel.API (_log.MyDebug(...), Extensions.Exception(_log,
    /// ex)...), the same helpers as Log4NetCompat has for Serilog: the message is built only when the level is enabled,
    /// and the calling member's name is put in front where Log4NetCompat does so.
    /// </summary>
    public static partial class Extensions
    {
        private static string Text<T>(Func<T> messageFunc) => messageFunc == null ? string.Empty : messageFunc()?.ToString() ?? string.Empty;

        private static string FormatExpressions(Expression<Func<object>>[] expressions)
        {
            if (expressions == null || expressions.Length == 0) return string.Empty;
            return string.Join(", ", expressions.Select(e =>
            {
                var body = e.Body is UnaryExpression u && u.NodeType == ExpressionType.Convert ? u.Operand : e.Body;
                var name = body is MemberExpression m ? m.Member.Name : body.ToString();
                object value;
                try { value = e.Compile()(); } catch (Exception ex) { value = "<" + ex.GetType().Name + ">"; }
                return name + "=" + (value?.ToString() ?? "null");
            }));
        }

        public static void MyDebug(this ILog log, string message, [CallerMemberName] string methodName = "")
        {
            if (log.IsDebugEnabled) log.Debug(methodName + ": " + message);
        }

        public static void MyDebug<T>(this ILog log, Func<T> messageFunc, string prefix = "", [CallerMemberName] string methodName = "")
        {
            if (log.IsDebugEnabled) log.Debug(methodName + ": " + prefix + Text(messageFunc));
        }

        public static void MyDebug(this ILog log, Expression<Func<object>>[] expressions, string prefix = "", [CallerMemberName] string methodName = "")
        {
            if (log.IsDebugEnabled) log.Debug(methodName + ": " + prefix + FormatExpressions(expressions));
        }

        public static void MyInfo(this ILog log, string message, [CallerMemberName] string methodName = "")
        {
            if (log.IsInfoEnabled) log.Info(methodName + ": " + message);
        }

        public static void MyInfo<T>(this ILog log, Func<T> messageFunc, string prefix = "", [CallerMemberName] string methodName = "")
        {
            if (log.IsInfoEnabled) log.Info(methodName + ": " + prefix + Text(messageFunc));
        }

        /// <summary>
        /// _log.MyInfo/MyDebug(() => value1, () => value2, "message") as cyroRel.Forms' ResultListSAYTViewModel calls them on its
        /// log4net logger: the calling member, the message and the two values, built only when the level is enabled.
        /// </summary>
        public static void MyInfo(this ILog log, Func<object> value1, Func<object> value2, string message, [CallerMemberName] string methodName = "")
        {
            if (log.IsInfoEnabled) log.Info(methodName + ": " + message + " (" + Text(value1) + ", " + Text(value2) + ")");
        }

        public static void MyDebug(this ILog log, Func<object> value1, Func<object> value2, string message, [CallerMemberName] string methodName = "")
        {
            if (log.IsDebugEnabled) log.Debug(methodName + ": " + message + " (" + Text(value1) + ", " + Text(value2) + ")");
        }

        public static void MyError(this ILog log, string message, Exception exception = null, [CallerMemberName] string methodName = "")
        {
            if (log.IsErrorEnabled) log.Error(methodName + ": " + message, exception);
        }

        public static void MyError<T>(this ILog log, Func<T> messageFunc, string prefix, Exception exception, [CallerMemberName] string methodName = "")
        {
            if (log.IsErrorEnabled) log.Error(methodName + ": " + prefix + " " + Text(messageFunc), exception);
        }

        public static void DebugFunc(this ILog log, Func<string> formattingCallback)
        {
            if (log.IsDebugEnabled) log.Debug(Text(formattingCallback));
        }

        /// <summary>Same as DebugFunc; no caller name is added.</summary>
        public static void DebugCmn(this ILog log, Func<string> formattingCallback)
        {
            if (log.IsDebugEnabled) log.Debug(Text(formattingCallback));
        }

        public static void InfoFunc(this ILog log, Func<string> formattingCallback)
        {
            if (log.IsInfoEnabled) log.Info(Text(formattingCallback));
        }

        public static void InfoCmn(this ILog log, Func<string> formattingCallback, [CallerMemberName] string methodName = "")
        {
            if (log.IsInfoEnabled) log.Info(methodName + ": " + Text(formattingCallback));
        }

        public static void WarnFunc(this ILog log, Func<string> formattingCallback)
        {
            if (log.IsWarnEnabled) log.Warn(Text(formattingCallback));
        }

        public static void ErrorFunc(this ILog log, Func<string> formattingCallback)
        {
            if (log.IsErrorEnabled) log.Error(Text(formattingCallback));
        }

        public static void ErrorFunc(this ILog log, Func<string> formattingCallback, Exception exception)
        {
            if (log.IsErrorEnabled) log.Error(Text(formattingCallback), exception);
        }

        /// <summary>Logs the exception at Error level with an empty message. The (log, exception, message) form is 048's
        /// Nornenia.Unify.Common.Extensions.Exception; a copy here would make those calls ambiguous.</summary>
        public static void Exception(this ILog log, Exception exception)
        {
            if (log.IsErrorEnabled) log.Error(string.Empty, exception);
        }

        /// <summary>Serilog-style argument order (exception first) for log4net: logs the message with the exception at Error level.</summary>
        public static void Error(this ILog log, Exception exception, string message)
        {
            if (log.IsErrorEnabled) log.Error(message, exception);
        }
    }
}

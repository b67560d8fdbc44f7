/*
 * Adds log4net ILog extension methods that take the message as a Func<string>, so the text is
 * built only when the matching level is enabled or the fallback needs it. Public wrappers pick a
 * level and decide whether to prefix the current thread's name, then call the private MyDebug,
 * MyError or MyFatal. These skip a null message unless thread mode is on. When the log is null,
 * output goes to Trace through MyConsoleLog instead of log4net.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace Nornenia.Audit
{
    public static class LogHelper
    {
        /// <summary>
        /// Marked Conditional on DEBUG, so calls to it are dropped from callers compiled without
        /// that symbol.
        /// </summary>
        [Conditional("DEBUG")]
        public static void MyDebugDebug(this log4net.ILog log, Func<string> message)
        {
            MyDebug(log, message, false);
        }

        public static void MyDebug(this log4net.ILog log, Func<string> message)
        {
            MyDebug(log, message, false);
        }

        public static void MyDebugThread(this log4net.ILog log, Func<string> message)
        {
            MyDebug(log, message, true);
        }
        public static void MyError(this log4net.ILog log, Func<string> message)
        {
            MyError(log, message, null, false);
        }
        public static void MyError(this log4net.ILog log, Func<string> message, Exception ex)
        {
            MyError(log, message, ex, false);
        }
        public static void MyErrorThread(this log4net.ILog log, Func<string> message, Exception ex)
        {
            MyError(log, message, ex, true);
        }
        public static void MyFatalThread(this log4net.ILog log, Func<string> message, Exception ex)
        {
            MyFatal(log, message, ex, true);
        }


        static void MyDebug(this log4net.ILog log, Func<string> message, bool thread)
        {
            if (message == null && thread == false)
                return;

            if (log == null)
                MyConsoleLog(message, thread);
            else if (log.IsDebugEnabled)
                log.Debug(GetInfoMessage(message, thread));
        }

        static void MyError(this log4net.ILog log, Func<string> message, Exception ex, bool thread)
        {
            if (message == null && thread == false)
                return;

            // With no logger, the level check is skipped and the message, then the exception text,
            // go out as two separate Trace lines.
            if (log == null)
            {
                MyConsoleLog(message, thread);
                if (ex != null)
                    MyConsoleLog(() => ex.ToString(), thread);
                return;
            }

            if (log.IsErrorEnabled)
            {
                if (ex != null)
                    log.Error(GetInfoMessage(message, thread), ex);
                else
                    log.Error(GetInfoMessage(message, thread));
            }
        }

        static void MyFatal(this log4net.ILog log, Func<string> message, Exception ex, bool thread)
        {
            if (message == null && thread == false)
                return;

            if (log == null)
            {
                MyConsoleLog(message, thread);
                if (ex != null)
                    MyConsoleLog(() => ex.ToString(), thread);
                return;
            }

            if (log.IsFatalEnabled)
            {
                if (ex != null)
                    log.Fatal(GetInfoMessage(message, thread), ex);
                else
                    log.Fatal(GetInfoMessage(message, thread));
            }
        }

        /// <summary>
        /// Adds the thread name only in thread mode and only when the thread is named. Example:
        /// thread "Worker1" with message "done" gives "[Thread Worker1] done"; an unnamed thread
        /// with a null message gives null.
        /// </summary>
        private static String GetInfoMessage(Func<String> message, Boolean thread)
        {
            var threadMessage = message?.Invoke();
            string threadMessage1 = null;
            if (thread)
            {
                threadMessage1 = string.IsNullOrEmpty(Thread.CurrentThread.Name) ?
                    null :
                    "[Thread " + Thread.CurrentThread.Name + "]";
            }

            if (threadMessage1 == null && threadMessage == null)
                return null;
            else if (threadMessage1 == null)
                return threadMessage;
            else if (threadMessage == null)
                return threadMessage1 ?? "";
            else
                return threadMessage1 + " " + threadMessage;
        }

        /// <summary>
        /// Unlike GetInfoMessage, this labels an unnamed thread too. When a thread label exists, it
        /// is passed to Trace.WriteLine as the category, with an empty message if the text is null.
        /// </summary>
        static void MyConsoleLog(Func<string> message, bool thread)
        {
            var threadMessage = message?.Invoke();

            string threadMessage1 = null;
            if (thread)
            {
                if (string.IsNullOrEmpty(Thread.CurrentThread.Name))
                    threadMessage1 = "[Thread no name]";
                else
                    threadMessage1 = "[Thread " + Thread.CurrentThread.Name;
            }


            if (threadMessage1 == null && threadMessage == null)
                return;
            else if (threadMessage1 == null)
                Trace.WriteLine(threadMessage);
            else if (threadMessage == null)
                Trace.WriteLine("", threadMessage1);
            else
                Trace.WriteLine(threadMessage, threadMessage1);
        }
    }
}

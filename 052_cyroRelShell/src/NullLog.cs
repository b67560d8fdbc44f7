/*
 * Records the most recent log4net message instead of writing it, so callers can read back what was
 * logged at or above a chosen level. The wrapper and its inner logger share that level and the
 * stored message.
 */
using log4net;
using log4net.Core;
using log4net.Repository;
using System;

namespace cyroRel.Shell
{
    internal class NullLog : LogImpl
    {
        internal class NullLogger : ILogger
        {
            public string Name => "NullLog";
            public ILoggerRepository Repository => LogManager.GetRepository();
            public string LastMessage = null;
            public Level LogLevel { get; internal set; }
            /// <summary>
            /// Levels compare by value, so a level of Warn enables Warn and Error but not Info.
            /// </summary>
            public bool IsEnabledFor(Level level) => level >= LogLevel;
            /// <summary>
            /// Each call overwrites the previous message, and a null message stores null.
            /// </summary>
            public void Log(Type callerStackBoundaryDeclaringType, Level level, object message, Exception exception) =>
                LastMessage = message?.ToString();
            public void Log(LoggingEvent logEvent) => LastMessage = logEvent.RenderedMessage;
        }

        private NullLogger testLogger;
        public string LastMessage => testLogger.LastMessage;
        
        public Level LogLevel { get => testLogger.LogLevel; set => testLogger.LogLevel = value; }

        /// <summary>
        /// Lets one instance be reused between checks without an earlier message leaking into the
        /// next one.
        /// </summary>
        public void ClearAndSet(Level level)
        {
            testLogger.LastMessage = null;
            testLogger.LogLevel = level;
        }

        public NullLog(Level level) : base(new NullLogger())
        {
            testLogger = Logger as NullLogger;
            testLogger.LogLevel = level;
        }
    }
}

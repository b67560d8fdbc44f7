using System;
using Serilog;
using Serilog.Events;

namespace NorneniaStopWatch
{
    /// <summary>The log a stop watch writes to ("PSW." + name), at Debug level.</summary>
    public class SwLog
    {
        public SwLog(string name)
        {
            Name = name;
        }

        public SwLog(Type type) : this(type.FullName)
        {
        }

        public string Name { get; }

        public ILogger Logger => Log.ForContext("SourceContext", "PSW." + Name);

        /// <summary>True when the log writes Debug events, so callers can skip costly arguments.</summary>
        public bool Enabled() => Logger.IsEnabled(LogEventLevel.Debug);
    }
}

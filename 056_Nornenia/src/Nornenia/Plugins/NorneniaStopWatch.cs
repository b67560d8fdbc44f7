// The log4net stop watch Plugin.cs uses as "using (new NorneniaStopWatch(log, info))"; the Nornenia
// assembly's NorneniaStopWatch.NorneniaStopWatch is the Serilog one with another API.
using System;
using System.Diagnostics;
using log4net;

namespace Nornenia.Plugins
{
    /// <summary>Logs the elapsed time of a block at Debug level when disposed.</summary>
    internal sealed class NorneniaStopWatch : IDisposable
    {
        private readonly ILog log;
        private readonly string info;
        private readonly Stopwatch watch = Stopwatch.StartNew();

        public NorneniaStopWatch(ILog log, string info)
        {
            this.log = log;
            this.info = info;
            if (log != null && log.IsDebugEnabled)
                log.Debug("start " + info);
        }

        public void Dispose()
        {
            watch.Stop();
            if (log != null && log.IsDebugEnabled)
                log.Debug(watch.ElapsedMilliseconds + " ms " + info);
        }
    }
}

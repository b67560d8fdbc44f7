using System;
using System.Diagnostics;
using log4net;

namespace Nornenia.Plugins
{
    /// <summary>
    /// Logs the elapsed time of a block at Debug level when disposed. Plugin uses it as "using (new
    /// NorneniaStopWatch(log, info))"; NorneniaStopWatch.NorneniaStopWatch of the Nornenia assembly is the Serilog stop
    /// watch, with another API.
    /// </summary>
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

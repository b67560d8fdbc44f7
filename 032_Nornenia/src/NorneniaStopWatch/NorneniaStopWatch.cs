using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace NorneniaStopWatch
{
    /// <summary>
    /// Times a block: <c>using (NorneniaStopWatch.Create(swLog, "info", args)) { ... }</c> logs the start and, on
    /// Dispose, the elapsed milliseconds with the info and arguments. It times the DB and archive operations;
    /// Nornenia.Unify.Common.NorneniaStopWatch is another type with another API.
    /// </summary>
    public class NorneniaStopWatch : IDisposable
    {
        private static long s_id = (long)Process.GetCurrentProcess().Id << 32;
        private readonly SwLog log;
        private readonly string info;
        private readonly object[] args;
        private readonly Stopwatch watch;
        private readonly long id;
        private bool disposed;

        protected NorneniaStopWatch(SwLog log, string info, object[] args)
        {
            this.log = log;
            this.info = info;
            this.args = args ?? new object[0];
            id = Interlocked.Increment(ref s_id);
            if (log != null && log.Enabled())
                log.Logger.Debug("{Id:X} start {Info} {Args}", id, info, Text(this.args));
            watch = Stopwatch.StartNew();
        }

        public static NorneniaStopWatch Create(SwLog log, string info, params object[] args)
        {
            return new NorneniaStopWatch(log, info, args);
        }

        /// <summary>Times a block under the log's own name (062 HsmFileAccess / Nornenia3FileAccess).</summary>
        public static NorneniaStopWatch Create(SwLog log)
        {
            return new NorneniaStopWatch(log, log?.Name, null);
        }

        public TimeSpan Elapsed => watch.Elapsed;

        private static string Text(object[] args) => string.Join(", ", args.Select(a => a?.ToString() ?? "null"));

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            watch.Stop();
            if (log != null && log.Enabled())
                log.Logger.Debug("{Id:X} {Ms} ms {Info} {Args}", id, watch.ElapsedMilliseconds, info, Text(args));
        }
    }
}

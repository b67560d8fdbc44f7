/*
 * Times a block of code and writes a start line and a stop line with the elapsed milliseconds to a
 * Serilog logger, and is meant to be wrapped in a using block. Each constructor first checks that
 * the Information level is enabled; only then does it keep the logger, build the info text as an
 * XML fragment and call LogStart, which assigns an id and starts the Stopwatch. Stop or Dispose
 * writes the stop line and clears the logger, so a second call does nothing. When logging is off
 * nothing is timed, ElapsedMilliseconds returns -1 and ToString returns switched off.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Xml;


using Serilog;
using Serilog.Events;


#nullable enable
namespace Nornenia.Unify.Common;

/// <summary>
/// Measures and logs the execution times for converage of code blocks and operations within them.
/// 
/// Usage: Create a NorneniaStopWatch and wrap it in an 'using' block:
/// <code>
/// using (new NorneniaStopWatch ...)
/// </code>
/// 
/// Every instance is created via call to constructor.
/// Following arguments can be applied:
/// * log - the name of a logger that will be used
/// * info - a text with information of the created instance (eg. the operation that is being executed)
/// * args - additional values that need to be logged (eg. id used as well as additional data)
/// </summary>
public class NorneniaStopWatch : IDisposable
{
    /// <summary>
    /// The high 32 bits hold the process id and the low bits a counter incremented once per started
    /// instance, so ids differ within one process; for process id 0x1A2B the first id is
    /// 0x00001A2B00000001, logged as 16 hex digits.
    /// </summary>
    private static long s_id;
    private const int timeLen = 6;
    private const int infoLen = 25;
    /// <summary>
    /// Width of &lt;time&gt;, the six-column padded milliseconds and &lt;/time&gt; (6 + 6 + 7 =
    /// 19), so the spaces in the start line put its id column under the same position as in the
    /// stop line, whose prefix is also seven characters.
    /// </summary>
    private const int noTimeLen = 19;
    private static XmlWriterSettings s_xmlSettings;
    private ILogger log;
    private Stopwatch watch;
    private long id;
    private string info;

    static NorneniaStopWatch()
    {
        s_xmlSettings = new XmlWriterSettings();
        // Fragment conformance allows several top-level elements, one info and any number of a
        // elements; with the newline and indent characters set to spaces, the output stays on a
        // single line.
        s_xmlSettings.ConformanceLevel = ConformanceLevel.Fragment;
        s_xmlSettings.NewLineChars = " ";
        s_xmlSettings.Indent = true;
        s_xmlSettings.IndentChars = " ";
        s_xmlSettings.NewLineHandling = NewLineHandling.None;
        s_id = (long)Process.GetCurrentProcess().Id << 32;
    }

    private static ILogger GetLog(string nameOfCaller)
    {
        return GetLogByFullName("PSW." + nameOfCaller);
    }

    internal static ILogger GetLogByFullName(string fullLoggerName)
    {
        return Log.ForContext("SourceContext", fullLoggerName);
    }

    private static StringBuilder BuildString(string info, params object[] args)
    {
        StringBuilder sb = new StringBuilder();
        using (XmlWriter xml = XmlWriter.Create(sb, s_xmlSettings))
        {
            // Info shorter than 25 characters is right-padded to 25 so the following columns line
            // up; a null info is not padded.
            if (info != null && info.Length < 25)
                info = info.PadRight(25);
            xml.WriteElementString("info", info);
            // The two-argument constructors chain with null, which binds to the params array
            // itself, so arguments is null there and no a elements are written.
            if (args != null)
                foreach (var arg in args)
                    xml.WriteElementString("a", arg == null ? String.Empty : arg.ToString());
        }

        return sb;
    }

    private void SetAndStart(string info, params object[] arguments)
    {
        this.info = BuildString(info, arguments).ToString();
        LogStart();
    }

    public NorneniaStopWatch(SwLog log, string info, params object[] arguments)
    {
        if (log != null && log.log.IsEnabled(LogEventLevel.Information))
        {
            this.log = log.log;
            SetAndStart(info, arguments);
        }
    }

    public NorneniaStopWatch(SwLog log, string info, object arg1)
    {
        if (log != null && log.log.IsEnabled(LogEventLevel.Information))
        {
            this.log = log.log;
            SetAndStart(info, new object[] { arg1 });
        }
    }

    public NorneniaStopWatch(SwLog log, string info, object arg1, object arg2)
    {
        if (log != null && log.log.IsEnabled(LogEventLevel.Information))
        {
            this.log = log.log;
            SetAndStart(info, new object[] { arg1, arg2 });
        }
    }

    public NorneniaStopWatch(SwLog log, string info, object arg1, object arg2, object arg3)
    {
        if (log != null && log.log.IsEnabled(LogEventLevel.Information))
        {
            this.log = log.log;
            SetAndStart(info, new object[] { arg1, arg2, arg3 });
        }
    }

    public NorneniaStopWatch(SwLog log, string info)
        : this(log, info, null)
    {
    }

    public NorneniaStopWatch(string name, string info, params object[] arguments)
    {
        var log = GetLog(name);
        if (log.IsEnabled(LogEventLevel.Information))
        {
            this.log = log;
            SetAndStart(info, arguments);
        }
    }

    public NorneniaStopWatch(string name, string info)
        : this(name, info, null)
    {
    }

    [Obsolete("Use with care - this does not create a new logger with the PSW suffix!")]
    public NorneniaStopWatch(ILogger log, string info, params object[] arguments)
    {
        if (log != null && log.IsEnabled(LogEventLevel.Information))
        {
            this.log = log;
            SetAndStart(info, arguments);
        }
    }

    [Obsolete("Use with care - this does not create a new logger with the PSW suffix!")]
    public NorneniaStopWatch(ILogger log, string info)
        : this(log, info, null)
    {
    }

    public long ElapsedMilliseconds
    {
        get
        {
            // Stop keeps the watch, so this still returns the stopped time afterwards; after
            // Dispose it returns -1.
            if (this.watch != null)
                return this.watch.ElapsedMilliseconds;
            else
                return -1;
        }
    }

    public override string ToString()
    {
        if (this.log != null)
            return String.Format("<time>{0}</time>\t<id>{1}</id>\t{2}", watch?.ElapsedMilliseconds.ToString().PadLeft(timeLen), id.ToString("x16"), info);
        else
            return "switched off";
    }

    public void Stop()
    {
        if (this.log != null)
        {
            LogStop();
            log = null;
            info = null;
        }
    }

    public void Dispose()
    {
        if (this.log != null)
        {
            LogStop();
            log = null;
            info = null;
            watch = null;
            GC.SuppressFinalize(this);
        }
    }

    private void LogStart()
    {
        id = Interlocked.Increment(ref s_id);
        watch = Stopwatch.StartNew();

        // The start line is written at Debug while the constructors gate on Information, so it
        // only appears when Debug is enabled as well.
        log?.Debug("<start>{Pad}\t<id>{Id}</id>\t{Info}</start>", new string(' ', noTimeLen), id.ToString("x16"), info);
    }

    private void LogStop()
    {
        watch?.Stop();
        log?.Information("<stop> {Stopped}</stop>", ToString());
    }

    ~NorneniaStopWatch()
    {
    }

    public class SwLog
    {
        protected internal ILogger log;
        private readonly string _name;

        /// <summary>
        /// The logger context name carries the PSW. prefix, or is just PSW. for a null class name;
        /// the stopwatch constructors read this logger directly.
        /// </summary>
        public SwLog(string className)
        {
            _name = "PSW." + (className ?? string.Empty);
            log = GetLogByFullName(_name);
        }

        public override string ToString()
        {
            return _name;
        }

        /// <summary>
        /// Debug governs the start line and Information the stop line, matching the levels used by
        /// LogStart and LogStop.
        /// </summary>
        public bool IsEnabledStart()
        {
            return log.IsEnabled(LogEventLevel.Debug);
        }

        public bool EnabledStop()
        {
            return log.IsEnabled(LogEventLevel.Information);
        }

        public bool Enabled()
        {
            return log.IsEnabled(LogEventLevel.Information) || log.IsEnabled(LogEventLevel.Debug);
        }
    }
}

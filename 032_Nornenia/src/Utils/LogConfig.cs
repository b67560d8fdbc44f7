using Serilog;
using Serilog.Events;
using System;
using System.Diagnostics;
using System.IO;

namespace Nornenia.Utils
{
    public static class LogConfig
    {
        private static readonly ILogger log = Log.ForContext("SourceContext", "Utils.LogConfig");

        /// <summary>
        /// configures logging to a file in the temp directory, unless a logger is already set
        /// </summary>
        public static void Configure()
        {
            // Logger.None is the default silent logger. Any logger assigned earlier is kept
            // untouched.
            if (Serilog.Log.Logger != Serilog.Core.Logger.None)
            {
                return;
            }
            // Default setup: a temp-directory file plus debug output, both at warning level.
            ConfigureForFileAndDebug(null, LogLevel.WARN, LogLevel.WARN);
        }

        public enum LogLevel
        {
            DEBUG       = 1,
            INFO        = 2,
            WARN        = 3,
            ERROR       = 4,
            /// <summary>
            /// There is no value 5. OFF is numerically the highest, so Min keeps the more verbose
            /// of two levels.
            /// </summary>
            OFF         = 6
        }

        private static LogEventLevel ToLogLevel(LogLevel logLevel)
        {
            switch (logLevel)
            {
                case LogLevel.DEBUG:
                    return LogEventLevel.Debug;
                case LogLevel.INFO:
                    return LogEventLevel.Information;
                case LogLevel.WARN:
                    return LogEventLevel.Warning;
                case LogLevel.ERROR:
                    return LogEventLevel.Error;
                case LogLevel.OFF:
                    // OFF never reaches a sink, because both sinks are skipped when OFF. Here it
                    // only caps the shared minimum, e.g. OFF with WARN gives Warning.
                    return LogEventLevel.Fatal; // max out
                default:
                    return LogEventLevel.Warning;
            }
        }

        private static LogEventLevel MinimumLevel(LogLevel l1, LogLevel l2)
        {
            // For example, DEBUG (1) with ERROR (4) gives Min 1, which is Debug.
            return ToLogLevel((LogLevel)Math.Min((int)l1, (int)l2));
        }

        /// <summary>
        /// if logPath is null then use log file for current pid in the 
        /// temp directory.
        /// </summary>
        /// <param name="logPath"></param>
        /// <param name="levelFile"></param>
        /// <param name="levelDebug"></param>
        public static void ConfigureForFileAndDebug(string logPath, LogLevel levelFile, LogLevel levelDebug)
        {
            ConfigureForFileAndDebug(logPath, false, levelFile, levelDebug);
        }

        /// <summary>
        /// if logPath is null then create a log file with name <process_name>__<pid>.log in the 
        /// temp directory.
        /// set rollingFile to true then log file will be kept to 10M and logs older than 30 days
        /// will be deleted. Each subsequent log file will be named starting with logFileName by appending
        /// timestamp to it.
        /// </summary>
        /// <param name="logPath">A file name or a directory to hold log files</param>
        /// <param name="rollingFile">change (roll over) log file when file size reaches specific limit.</param>
        /// <param name="levelFile"></param>
        /// <param name="levelDebug"></param>
        /// <param name="specialFormat">this allows for special handling. 
        /// For example {Platform} is platform X86 etc.</param>
        public static void ConfigureForFileAndDebug(string logPath, bool rollingFile, LogLevel levelFile, LogLevel levelDebug, string specialFormat = null)
        {

            if (string.IsNullOrEmpty(logPath))
            {
                Process proc = Process.GetCurrentProcess();
                // For example "MyApp__1234.log".
                string name = string.Format("{0}__{1}.log", 
                    proc.ProcessName ?? "log", proc.Id);
                logPath = Path.Combine(Path.GetTempPath(), name);
            }
            // handle case where log file is specified as %USER%/aaa/bbb e.g. - won't work, only USER will be expanded.
            else if (logPath.IndexOf("%", StringComparison.Ordinal) >= 0)
            {
                // Only %NAME% tokens are expanded; the rest of the path is left as written.
                logPath = Environment.ExpandEnvironmentVariables(logPath);
            }

            // The file sink applies its own level, as does the debug sink. The logger minimum is
            // the lower of the two levels.
            LogEventLevel logLevel = ToLogLevel(levelFile);

            var loggerConfig = new LoggerConfiguration()
                .MinimumLevel.Is(MinimumLevel(levelFile, levelDebug))                
                .Enrich.FromLogContext();

            var specialFmt = string.IsNullOrEmpty(specialFormat) ? "" : specialFormat;

            var fileLogFmt =
                "[{Timestamp:MM/dd/yyyy HH:mm:ss.fff} {Level} " + specialFmt +
                "{SourceContext}: {ExecutingUser}: {RequestId} {Message}{NewLine}{Exception}";
            var debugLogFmt =
                "[{Timestamp:HH:mm:ss} {Level}] {SourceContext}: {Message}{NewLine}{Exception}";
            if (levelFile != LogLevel.OFF)
            {
                // Rolling mode uses daily files capped at 10 MB (10*1024*1024), a new file at the
                // cap, and 31 files kept. Otherwise there is a single file capped at 500 MB
                // (500*1024*1024). shared lets several processes write the same file.
                loggerConfig.WriteTo.File(path: logPath, restrictedToMinimumLevel: logLevel, outputTemplate: fileLogFmt,
                    fileSizeLimitBytes: rollingFile ? 10485760L : 524288000L,
                    shared: true,
                    rollingInterval: rollingFile ? RollingInterval.Day : RollingInterval.Infinite,
                    rollOnFileSizeLimit: rollingFile,
                    retainedFileCountLimit: 31);
            }
            if (levelDebug != LogLevel.OFF)
            {
                loggerConfig.WriteTo.Debug(restrictedToMinimumLevel: ToLogLevel(levelDebug), outputTemplate: debugLogFmt);
            }
            // Replaces the global logger for the whole process.
            Log.Logger = loggerConfig.CreateLogger();
        }


    } // End of class LogConfig
}

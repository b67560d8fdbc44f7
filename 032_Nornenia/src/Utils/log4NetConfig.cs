using System;
using System.Linq;
using System.IO;
using Serilog;

namespace Nornenia.Utils
{
    [Obsolete("#82399: Switch from log4net to Serilog.")]
    public static class log4NetConfig
    {
        /// <summary>
        /// Logs under the context name log4NetConfig, so these entries keep a recognisable source
        /// after the move to Serilog.
        /// </summary>
        private static ILogger log
        {
            get { return Serilog.Log.ForContext(Serilog.Core.Constants.SourceContextPropertyName, nameof(log4NetConfig), false); }
        }

        /// <summary>
        /// Once set, neither Configure nor UseDefault touches the logging setup again for the
        /// lifetime of the process.
        /// </summary>
        private static bool alreadyDone = false;
        /// <summary>
        /// If the default logging setup is not yet initialized, call UseDefault to do so.
        /// </summary>
        [Obsolete("#82399: Switch from log4net to Serilog.", true)]
        public static void Configure()
        {
            if (alreadyDone) return;
            // An application that has already assigned its own Serilog logger is left alone; only
            // the silent default logger triggers the fallback.
            if (Serilog.Log.Logger != Serilog.Core.Logger.None) return;
            UseDefault();
        }
        /// <summary>
        /// To be called by a log enabled application, without its own custom logging setup.
        /// Does a basic setup from NORNENIA - before calls to log4 can be made.
        /// </summary>
        [Obsolete("#82399: Switch from log4net to Serilog.", true)]
        public static void UseDefault()
        {
            if (alreadyDone) return;
            // The flag is set before the setup runs, so a failure inside the setup is not retried
            // on a later call.
            alreadyDone = true;
            UseDefault(null);
        }

        /// <summary>
        /// A null exception means no configuration was found, which is logged as a warning;
        /// otherwise the exception is logged as an error.
        /// </summary>
        private static void UseDefault(Exception ex)
        {
            // Both the file and the debugger output are limited to WARN and above.
            LogConfig.ConfigureForFileAndDebug(null, LogConfig.LogLevel.WARN, LogConfig.LogLevel.WARN);
            if (ex == null)
            {
                log.Warning("Didn't find log4net.configure node in IncaNornenia.exe.config, so using default (logs in c:\\temp, but full debug to debugger).");
            }
            else
            {
                log.Error(ex, "Error in ConfigureLog4Net. Use default.");
            }
        }

        /// <summary>
        /// A standard config when not having some other config mechanism, e.g. not having:
        /// log4net section in current *.exe.config file.
        /// 
        /// Do not change this mechanism to a file method (using Xml - or whatever) because
        /// several problems will occur, such as when config path is network share and user don't
        /// have "right to file" in the share.
        /// Also, this method works for applications without App.Config (think Yatse test-app),
        /// that don't have current directory, and where path environment variable can't be trusted.
        /// </summary>
        /// <param name="logPath">Path where to create the log. Use FixOrDefaultLogPath() to ensure directory exists.</param>
        /// <param name="levelFile">When writing to the log-file.</param>
        /// <param name="levelDebug">When writing to the debugger.</param>
        public static void ConfigureForFileAndDebug(string logPath, LogLevel levelFile, LogLevel levelDebug)
        {
            // The cast relies on these enum values matching LogConfig.LogLevel number for number.
            LogConfig.ConfigureForFileAndDebug(logPath, (LogConfig.LogLevel)levelFile, (LogConfig.LogLevel)levelDebug);
        }

        public enum LogLevel
        {
            /// <summary>DEBUG</summary>
            DEBUG = 1,
            /// <summary>INFO</summary>
            INFO = 2,
            /// <summary>WARN</summary>
            WARN,
            /// <summary>ERROR</summary>
            ERROR = 4,
            /// <summary>OFF</summary>
            OFF = 6,
        }
    }
}

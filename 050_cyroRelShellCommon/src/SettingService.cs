/*
 * Provides one process-wide ShellSettings object. It is created and loaded on the first read of
 * Instance, behind a double-checked lock so that concurrent first callers share a single instance.
 */
using cyroRel.Configuration;
using System;

namespace cyroRel.Shell.Common
{
    public class SettingService
    {
        private static SettingService _instance;
        private ShellSettings _settings;
        private static readonly Serilog.ILogger _log = Serilog.Log.ForContext<SettingService>();

        /// <summary>
        /// A failure in the config check or the load is only logged. The instance still exists, and
        /// Settings then holds whatever state the new ShellSettings had.
        /// </summary>
        private SettingService()
        {
            _settings = new ShellSettings();
            try
            {
                ApplicationSettings.CheckConfig();
                _settings.Load();
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Error while loading settings");
            }

        }

        public static SettingService Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new SettingService();
                        }
                    }
                }
                return _instance;
            }
        }

        public ShellSettings Settings => _settings;

        private static object _instanceLock = new object();
    }
}

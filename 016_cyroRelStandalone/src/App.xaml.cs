using System;
using System.Windows;
using cyroRel.Forms;
using cyroRel.Common.Logging;
using Serilog;

namespace cyroRel.Standalone
{
    /// <summary>
    /// Main application for the standalone cyroRel process.
    /// </summary>
    public partial class App
    {
        private SplashWindow _splash;

        /// <summary>
        /// Hides splash window.
        /// </summary>
        public static void HideSplash()
        {
            // Static so it can be called without an App instance.
            SplashWindow.CloseSplash();
        }

        #region Application Lifecycle

        protected override void OnStartup(StartupEventArgs e)
        {
            // Opened before any other initialization so it shows while logging and the UI service
            // are set up.
            _splash = SplashWindow.OpenSplash();

            var disp = Current.Dispatcher;
            if (disp == null)
                throw new InvalidOperationException("Application has no dispatcher set.");

            // Initialize unified logging.
            SerilogInitializer.InitializeOnce(true, null, includeDebugConfig: false);

            // Initialize cyroRel.Forms helper with the UI Dispatcher.
            if (!Helper.InitializeCommonService(disp))
                return;

            // Skipped when InitializeCommonService returns false, so base startup and its Startup
            // event are bypassed; StartupUri still opens MainWindow after this override returns.
            base.OnStartup(e);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
        }

        #endregion
    }
}

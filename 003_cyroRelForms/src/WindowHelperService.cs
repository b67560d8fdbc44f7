/*
 * Window-owner helpers for the common service layer: they set an owner on windows that lack one
 * and find the application's main window to use as the default owner for dialogs.
 */
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using Serilog;
using System;
using System.Windows;

namespace cyroRel.Forms
{
    public class WindowHelperService : IWindowHelper
    {
        private static readonly ILogger log = Serilog.Log.ForContext<WindowHelperService>();


        internal WindowHelperService() { }

        public void SetWindowOwnerIfNotSet(Window window)
        {
            // Null windows and windows that already have an owner are left alone.
            if (window != null && window.Owner == null)
                Helper.SetWindowOwner(window);
        }

        public Window GetDefaultWindowOwner()
        {
            try
            {
                // Without a WPF Application, RunningByOutlook is called, its result is dropped and
                // null is returned; any error is logged and also yields null.
                if (Application.Current != null)
                {
                    return Utils.DispatcherHelper.InvokeUi(() => Application.Current.MainWindow);
                }
                else
                {
                    cyroRel.Common.WPF.Helper.RunningByOutlook();
                    return null;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "Error getting window owner");
                return null;
            }
        }
    }
}

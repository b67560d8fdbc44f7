using System;
using System.Runtime.InteropServices;
using cyroRel.OutlookAddin.Events;
using Microsoft.Office.Interop.Outlook;

namespace cyroRel.OutlookAddin
{
    /// <summary>
    /// Base of the window sinks (cyroRel.OutlookAddin.Events). ThisAddIn creates one for each Explorer/Inspector
    /// window, listens to Activate (to build the postponed task pane and to show the cyroRel ribbons only in the main
    /// explorer) and lets it go when the window closes. The sink joins the window's COM source interface
    /// (ExplorerEvents_10 / InspectorEvents_10) by dispatch id; IsRegistered is false when the window is not a COM
    /// object that offers it. It lives in cyroRel.OutlookAddin itself: ThisAddIn names it unqualified next to "using
    /// Prism.Events" (whose EventBase it must win over) and "using cyroRel.OutlookAddin.Events".
    /// </summary>
    public abstract class EventBase
    {
        private const int DISPID_Activate = 0xF001;
        private const int DISPID_Close = 0xF008;
        private static readonly Serilog.ILogger _log = Serilog.Log.ForContext<EventBase>();

        private readonly Guid _sourceInterface;
        private Action _activate;
        private Action _close;

        protected EventBase(Application application, object window, Guid sourceInterface)
        {
            Application = application;
            Window = window;
            _sourceInterface = sourceInterface;
            _activate = OnActivate;
            _close = OnClose;
            try
            {
                if (window != null && OperatingSystem.IsWindows() && Marshal.IsComObject(window))
                {
                    ComEventsHelper.Combine(window, _sourceInterface, DISPID_Activate, _activate);
                    ComEventsHelper.Combine(window, _sourceInterface, DISPID_Close, _close);
                    IsRegistered = true;
                }
            }
            catch (System.Exception ex)
            {
                _log.Error(ex, "Register window events failed");
            }
        }

        public Application Application { get; }

        /// <summary>The Explorer or Inspector window the events come from.</summary>
        public object Window { get; }

        public bool IsRegistered { get; private set; }

        public event EventHandler<EventBaseArgs> Activate;

        protected virtual void OnActivate() => Activate?.Invoke(this, new EventBaseArgs(this));

        /// <summary>The window is gone: leave its source interface, so it (and this sink) can be released.</summary>
        protected virtual void OnClose()
        {
            if (!IsRegistered) return;
            try
            {
                ComEventsHelper.Remove(Window, _sourceInterface, DISPID_Activate, _activate);
                ComEventsHelper.Remove(Window, _sourceInterface, DISPID_Close, _close);
            }
            catch (System.Exception ex)
            {
                _log.Error(ex, "Unregister window events failed");
            }
            IsRegistered = false;
            Activate = null;
        }
    }
}

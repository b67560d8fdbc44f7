using cyroRel.Utils;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using System;
using System.Security.Cryptography;

namespace cyroRel.Common.WPF.Controls
{
    public class CyroRelWebView2 : WebView2
    {
        public event EventHandler RecreateWebViewEvent;
        private bool _disposed;

        public CyroRelWebView2()
            : base()
        {
            CoreWebView2InitializationCompleted += CyroRelWebView2_CoreWebView2InitializationCompleted;

            // The environment is created synchronously so that the user data folder sits under the
            // global temp manager's root path; the cast result is not checked for null.
            var webView2Environment = AsyncHelpers.RunSync(async () =>
            {
                var udataPath = Nornenia.Unify.Common.TempFileManagers.GlobalTempFileManager.Instance as Nornenia.Unify.Common.TempFileManagers.TempFileManager;
                return await CoreWebView2Environment.CreateAsync(
                    null,
                    udataPath.RootPath);
            });
            base.EnsureCoreWebView2Async(webView2Environment);
        }

        /// <summary>
        /// ProcessFailed can only be subscribed once CoreWebView2 exists, which is why this waits
        /// for successful initialization.
        /// </summary>
        private void CyroRelWebView2_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            if (!e.IsSuccess)
                return;

            CoreWebView2.ProcessFailed += CoreWebView2_ProcessFailed;
        }

        /// <summary>
        /// Losing the browser, utility or an unresponsive renderer leaves the control unusable, so
        /// the owner is asked to recreate it; a crashed renderer or frame renderer can be recovered
        /// with a reload. Other kinds are ignored.
        /// </summary>
        private void CoreWebView2_ProcessFailed(object sender, CoreWebView2ProcessFailedEventArgs e)
        {
            switch (e.ProcessFailedKind)
            {
                case (CoreWebView2ProcessFailedKind.BrowserProcessExited):
                case (CoreWebView2ProcessFailedKind.RenderProcessUnresponsive):
                case (CoreWebView2ProcessFailedKind.UtilityProcessExited):
                    RecreateWebViewEvent?.Invoke(this, e);
                    break;
                case (CoreWebView2ProcessFailedKind.RenderProcessExited):
                case (CoreWebView2ProcessFailedKind.FrameRenderProcessExited):
                    base.Reload();
                    break;
            }
        }

        // Use C# finalizer syntax for finalization code.
        // This finalizer will run only if the Dispose method
        // does not get called.
        // It gives your base class the opportunity to finalize.
        // Do not provide finalize methods in types derived from this class.
        ~CyroRelWebView2()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }

        public new void Dispose()
        {
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SuppressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The unsubscribe runs once, guarded by _disposed; exceptions are swallowed because this
        /// may run from the finalizer or after the core is gone.
        /// </summary>
        public new void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                try
                {
                    CoreWebView2InitializationCompleted -= CyroRelWebView2_CoreWebView2InitializationCompleted;
                    if (CoreWebView2 != null)
                        CoreWebView2.ProcessFailed -= CoreWebView2_ProcessFailed;
                }
                catch (Exception)
                { }
                _disposed = true;
            }

            // The base dispose runs on every call, even repeated ones.
            try
            {
                base.Dispose(disposing);
            }
            catch (Exception)
            { }
        }
    }
}

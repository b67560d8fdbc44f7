using Microsoft.Office.Interop.Word;
using System;
using System.Runtime.InteropServices;
using Serilog;
using Office = Microsoft.Office.Core;
using cyroRel.WordAddin;

namespace cyroRel.WordAddinPlugin
{
    /// <summary>
    /// Hands Word a ribbon object and redraws it on document events so that the button state
    /// follows the archive state of the active document.
    /// </summary>
    public class WordAddin : CyroRelWordAddin
    {
        private static readonly ILogger _log = Log.ForContext<WordAddin>();

        #region Mandatory Ole Hooks

        /// <summary>
        /// Stays null until CreateRibbonExtensibilityObject runs, so every event handler checks it
        /// before invalidating.
        /// </summary>
        public UnifyRibbon _unifyRibbon;

        [DllImport("kernel32.dll", EntryPoint = "OutputDebugString")]
        private static extern void OutputDebugString(string lpOutputString);

        /// <summary>
        /// The prefix lets these messages be filtered in a debug output viewer. They go out through
        /// the Win32 debug channel, not through Serilog.
        /// </summary>
        public static void DebugMsg(string lpOutputString)
        {
            // The Win32 debug channel exists on Windows only; elsewhere the message is dropped.
            if (OperatingSystem.IsWindows())
                OutputDebugString("WordAddinPlugin: " + lpOutputString);
        }

        public Microsoft.Office.Interop.Word.Application Application { get; private set; }
        #endregion

        // Kept apart so that only a Windows start loads the WPF types it names.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void InitializeFormsCommonService() => cyroRel.Forms.Helper.InitializeCommonService(null);

        public OfficeRibbonBase CreateRibbonExtensibilityObject(Microsoft.Office.Interop.Word.Application application)
        {
            // Application must be set before the ribbon exists, because the ribbon's enabled and
            // visible callbacks read Application.Documents.
            Application = application;
            // As every host of cyroRel.API does at its start: the process service lets the IPC
            // helper find and start cyroRel.Sync when it is not running; the message boxes and window
            // owners of cyroRel.Forms are WPF, which exists on Windows only.
            if (OperatingSystem.IsWindows())
                InitializeFormsCommonService();
            else
                cyroRel.API.Extensions.EnsureCommonServiceInitialized();
            // The ribbon state follows the active document, so Word's document and window events
            // redraw it.
            var events = (ApplicationEvents4_Event)application;
            events.DocumentOpen += Application_DocumentOpen;
            events.DocumentBeforeClose += Application_DocumentBeforeClose;
            events.DocumentChange += Application_DocumentChange;
            events.WindowActivate += Application_WindowActivate;
            events.NewDocument += Application_NewDocument;
            _unifyRibbon = new UnifyRibbon();
            // The back reference lets the ribbon reach the Word Application.
            _unifyRibbon._thisAddin = this;
            return _unifyRibbon;
        }

        private void Application_DocumentBeforeClose(Document Doc, ref bool Cancel)
        {
            if (_unifyRibbon != null)
            {
                // Invalidate makes Word query every GetEnabled, GetVisible and GetLabel callback
                // again. The ribbon field is only set in Ribbon_Load, so this would throw if it
                // ran before that load.
                _unifyRibbon.ribbon.Invalidate();
            }
        }

        /// <summary>
        /// Supports the event that fires in the Word COM hosting layer when a Word document is opened.
        /// </summary>
        /// <param name="doc">
        /// A Word.Document.
        /// </param>
        private void Application_DocumentOpen(Microsoft.Office.Interop.Word.Document doc)
        {
            if (_unifyRibbon != null)
            {
                _unifyRibbon.ribbon.Invalidate();
            }
        }

        private void Application_DocumentChange()
        {
            if (_unifyRibbon != null)
            {
                _unifyRibbon.ribbon.Invalidate();
            }
        }

        private void Application_WindowActivate(Microsoft.Office.Interop.Word.Document doc, Microsoft.Office.Interop.Word.Window window)
        {
            if (_unifyRibbon != null)
            {
                _unifyRibbon.ribbon.Invalidate();
            }
        }

        /// <summary>
        /// Supports the mandatory event that fires in the Word COM hosting layer when a new Word document is opened.
        /// </summary>
        /// <param name="doc">
        /// A Word.Document.
        /// </param>
        private void Application_NewDocument(Microsoft.Office.Interop.Word.Document doc)
        {
            if (_unifyRibbon != null)
            {
                _unifyRibbon.ribbon.Invalidate();
            }
        }

        public void Shutdown(Microsoft.Office.Interop.Word.Application application, object sender, EventArgs e)
        {
        }
    }
}

/*
 * Hosts the Excel side of the add-in: CreateRibbonExtensibilityObject stores the Excel
 * application, sets up the shared services, subscribes to Excel's workbook, sheet and window
 * events and returns a UnifyRibbon wired back to this object. Each of those event handlers only
 * invalidates the ribbon, and only once UnifyRibbon's Ribbon_Load has stored its handle, so every
 * callback is evaluated again against the workbook that is now active. GetApplication lets ribbon
 * callbacks reach Excel through the control's context when no application is stored, and DebugMsg
 * writes prefixed text to the Windows debugger output.
 */
using System;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;
using Office = Microsoft.Office.Core;
using cyroRel.ExcelAddin;

namespace cyroRel.ExcelAddinPlugin
{
    public class ExcelAddin : CyroRelExcelAddin
    {
        private static readonly Serilog.ILogger _log = Serilog.Log.ForContext<ExcelAddin>();

        [DllImport("kernel32.dll")]
        static extern void OutputDebugString(string lpOutputString);

        public static void DebugMsg(string lpOutputString)
        {
            // The Win32 debug channel exists on Windows only; elsewhere the message is dropped.
            if (OperatingSystem.IsWindows())
                OutputDebugString("ExcelAddinPlugin: " + lpOutputString);
        }

        /// <summary>
        /// Created in CreateRibbonExtensibilityObject; null before that, which every event handler
        /// checks.
        /// </summary>
        public UnifyRibbon _unifyRibbon;

        public Excel.Application Application { get; private set; }
        /// <summary>
        /// Returns the cached application when set; otherwise it reads Application from the
        /// control's Context through dynamic binding and caches it. A null control, context or
        /// application, or any exception, yields null and leaves the cache empty.
        /// </summary>
        public Excel.Application GetApplication(Office.IRibbonControl control)
        {
            if (Application == null)
            {
                try
                {
                    if ((control == null) || (control.Context == null) || ((object)((dynamic)control.Context).Application == null))
                        return null;

                    Application = ((dynamic)control.Context).Application;
                }
                catch (Exception ex)
                {
                    DebugMsg(String.Format("GetApplication: Fehler='{0}'", ex));
                    return null;
                }
            }
            return Application;
        }

        // Kept apart so that only a Windows start loads the WPF types it names.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void InitializeFormsCommonService() => cyroRel.Forms.Helper.InitializeCommonService(null);

        public OfficeRibbonBase CreateRibbonExtensibilityObject(Excel.Application application)
        {
            // Stored before the ribbon exists, so callbacks that read Application do not depend on
            // GetApplication.
            this.Application = application;
            // As every host of cyroRel.API does at its start: the process service lets the IPC
            // helper find and start cyroRel.Sync when it is not running; the message boxes and window
            // owners of cyroRel.Forms are WPF, which exists on Windows only.
            if (OperatingSystem.IsWindows())
                InitializeFormsCommonService();
            else
                cyroRel.API.Extensions.EnsureCommonServiceInitialized();
            // The ribbon state follows the active workbook, so Excel's workbook, sheet and window
            // events redraw it.
            var events = (Excel.AppEvents_Event)application;
            events.WorkbookOpen += Application_WorkbookOpen;
            events.WorkbookBeforeClose += Application_DocumentBeforeClose;
            events.NewWorkbook += Application_NewWorkbook;
            events.SheetActivate += Application_SheetActivate;
            events.WindowActivate += Application_WindowActivate;
            events.WorkbookActivate += Application_WorkbookActivate;
            // The back reference must be set before Office calls any ribbon callback, since those
            // read _thisAddin.
            _unifyRibbon = new UnifyRibbon();
            _unifyRibbon._thisAddin = this;
            return _unifyRibbon;
        }


        #region Shutdown events

        /// <summary>
        /// Only redraws the ribbon; Cancel is left untouched, so the close goes ahead.
        /// </summary>
        private void Application_DocumentBeforeClose(Excel.Workbook Doc, ref bool Cancel)
        {
            if (_unifyRibbon != null && _unifyRibbon.ribbon != null)
            {
                _unifyRibbon.ribbon.Invalidate();
            }
        }

        /// <summary>
        /// Has an empty body.
        /// </summary>
        public void Shutdown(Excel.Application application, object sender, EventArgs e)
        {
        }
        #endregion
        #region Updated via new generator

        private void Application_NewWorkbook(Excel.Workbook doc)
        {
            if (_unifyRibbon != null && _unifyRibbon.ribbon != null)
            {
                _unifyRibbon.ribbon.Invalidate();
            }
        }

        private void Application_SheetActivate(object doc)
        {
            if (_unifyRibbon != null && _unifyRibbon.ribbon != null)
            {
                _unifyRibbon.ribbon.Invalidate();
            }
        }

        private void Application_WorkbookOpen(Excel.Workbook doc)
        {
            if (_unifyRibbon != null && _unifyRibbon.ribbon != null)
            {
                _unifyRibbon.ribbon.Invalidate();
            }
            try
            {
                // Releases this handler's COM reference to the opened workbook; a failure is
                // ignored.
                Marshal.ReleaseComObject(doc);
            }
            catch { }
        }

        private void Application_WindowActivate(Excel.Workbook doc, Excel.Window window)
        {
            if (_unifyRibbon != null && _unifyRibbon.ribbon != null)
            {
                _unifyRibbon.ribbon.Invalidate();
            }
        }

        private void Application_WorkbookActivate(Excel.Workbook doc)
        {
            if (_unifyRibbon != null && _unifyRibbon.ribbon != null)
            {
                _unifyRibbon.ribbon.Invalidate();
            }
        }

        #endregion
    }
}

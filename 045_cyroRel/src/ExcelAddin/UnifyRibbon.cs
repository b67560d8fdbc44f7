/*
 * Supplies Excel's custom ribbon: it loads the ribbon XML from an embedded resource and answers
 * the ribbon's callbacks for images, labels, tooltips, visibility, enablement and clicks. Each
 * cloned control id is first mapped back to its original id, so all copies of a control get the
 * same answers. Archive state comes from a non-empty "<workbook full name>.remote" file next to
 * the active workbook. Clicks send IPC commands through a lazily created Helper. Archive saves a
 * never-saved workbook to a temp file, sends the command, then polls for the reply, closes the
 * workbook and opens the returned path. _thisAddin must be set and Ribbon_Load must have run
 * before the callbacks use them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Timers;
using Microsoft.Office.Core;
using cyroRel.API.IPC;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.IPC;
using Nornenia.Unify.Common;
using cyroRel.ExcelAddinPlugin;
using Excel = Microsoft.Office.Interop.Excel;
using cyroRel.Resources;
using Office = Microsoft.Office.Core;
using System.Globalization;
using System.Diagnostics;
using cyroRel.SharedRibbon;
using cyroRel.ExcelAddin;

namespace cyroRel.ExcelAddin
{
    public class UnifyRibbon : OfficeRibbonBase, IRibbonExtensibility
    {
        private static readonly Serilog.ILogger _log = Serilog.Log.ForContext<UnifyRibbon>();

        /// <summary>
        /// Prefix removed from an original id to get the enum name. For example,
        /// "UnRibbonButtonArchive2" maps to "UnRibbonButtonArchive", becomes "Archive" and is
        /// parsed as RibbonButtonType.Archive.
        /// </summary>
        private const string ribbonButton = "UnRibbonButton";

        /// <summary>
        /// Set in Ribbon_Load. OnAction calls Invalidate on it, so the ribbon asks every callback
        /// again; it is null until Ribbon_Load runs.
        /// </summary>
        internal Office.IRibbonUI ribbon;
        /// <summary>
        /// Used without a null check by GetEnabled, GetVisible and the App_ helpers, so it must be
        /// assigned before Office calls any callback.
        /// </summary>
        public ExcelAddinPlugin.ExcelAddin _thisAddin;
        /// <summary>
        /// Maps each original id to its clones. The reverse lookup is a linear scan in
        /// CloneToOriginal. An id that is a key itself, or appears in no list, maps to itself.
        /// </summary>
        private Dictionary<string, List<string>> _idToClonedId = new Dictionary<string, List<string>>
        {
            {"UnRibbonButtonArchive"   , new List<string>{"UnRibbonButtonArchive2", "UnRibbonButtonArchive3"} },
            {"UnRibbonButtonProperties", new List<string>{"UnRibbonButtonProperties2", "UnRibbonButtonProperties3"} },
            {"UnRibbonButtonEmailLink", new List<string>{"UnRibbonButtonEmailLink2"} },

            {"OfficeBackStage_NotArchived"        , new List<string>{"OfficeBackStage_NotArchived2"        , "OfficeBackStage_NotArchived3"} },
            {"OfficeBackStage_NotArchivedWarning" , new List<string>{"OfficeBackStage_NotArchivedWarning2" , "OfficeBackStage_NotArchivedWarning3"} },
            {"OfficeBackStage_CreateEmailLink"    , new List<string>{"OfficeBackStage_CreateEmailLink2"} },
            {"OfficeBackStage_CreateEmailLink_Bullet1" , new List<string>{"OfficeBackStage_CreateEmailLink2_Bullet1"} },
            {"OfficeBackStage_CreateEmailLink_Bullet2" , new List<string>{"OfficeBackStage_CreateEmailLink2_Bullet2"} },
        };

        private Helper ipcHelper;
        public UnifyRibbon() {}
        /// <summary>
        /// Created on first use; Ribbon_Load also replaces it with a new Helper. The same instance
        /// is the lock object for the archive reply steps.
        /// </summary>
        private Helper IpcHelper => ipcHelper ?? (ipcHelper = new Helper());

        private IIPCMessageHelper _IpcMessageHelper;
        private IIPCMessageHelper IpcMessageHelper
        {
            // Created on first access with the class logger; the check and the assignment are not
            // locked.
            get { if (_IpcMessageHelper == null) { _IpcMessageHelper = new IPCMessageHelper(_log); } return _IpcMessageHelper; }
        }

        /// <summary>
        /// ribbonID is only logged, so the same XML is returned for every ribbon id. The manifest
        /// resource wins; the Properties resource is used when that lookup gives null or an empty
        /// string.
        /// </summary>
        public string GetCustomUI(string ribbonID)
        {
            ExcelAddinPlugin.ExcelAddin.DebugMsg("GetCustomUI " + ribbonID);
            string ribbon = GetResourceText("cyroRel.ExcelAddinPlugin.UnifyRibbon.xml");
            if (string.IsNullOrEmpty(ribbon)) { ribbon = ExcelAddinPlugin.Properties.Resources.UnifyRibbon; }
            ExcelAddinPlugin.ExcelAddin.DebugMsg("GetCustomUI " + ribbonID + " DONE");
            return ribbon;
        }

        /// <summary>
        /// For example, "OfficeBackStage_NotArchived3" returns "OfficeBackStage_NotArchived".
        /// "cyroRelGroup" is in no clone list, so it comes back unchanged.
        /// </summary>
        private string CloneToOriginal(string id)
        {
            foreach (var kv in _idToClonedId)
            {
                if (kv.Value.Contains(id)) { return kv.Key; }
            }
            return id;
        }

        /// <summary>
        /// Looks up by original id only. A clone id, or an id without clones, returns false and
        /// leaves clones null.
        /// </summary>
        private bool TryGetClones(string id, out List<string> clones)
        {
            return _idToClonedId.TryGetValue(id, out clones);
        }

        /// <summary>
        /// True only when id appears in some clone list, because only then does CloneToOriginal
        /// return a different string.
        /// </summary>
        private bool IsClone(string id)
        {
            return CloneToOriginal(id) != id;
        }

        /// <summary>
        /// Compares resource names ordinally and ignores case; it returns the whole text of the
        /// first match, or null when no manifest resource matches.
        /// </summary>
        private static string GetResourceText(string resourceName)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            string[] resourceNames = asm.GetManifestResourceNames();
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    using (StreamReader resourceReader = new StreamReader(asm.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                        {
                            return resourceReader.ReadToEnd();
                        }
                    }
                }
            }
            return null;
        }
        #region Helpers

        /// <summary>
        /// These helpers read the live Excel objects each time. ActiveWorkbook is null when no
        /// workbook is active, so FullName is then null and Saved is false.
        /// </summary>
        private Excel.Workbooks App_Workbooks() { return _thisAddin.Application.Workbooks; }
        private Excel.Workbook App_ActiveWorkbook() { return _thisAddin.Application.ActiveWorkbook; }
        private string App_ActiveWorkbook_FullName() { return App_ActiveWorkbook()?.FullName; }

        private bool App_ActiveWorkbook_Saved() { return App_ActiveWorkbook()?.Saved ?? false; }

        #endregion

        #region Events
        /// <summary>
        /// Stores the ribbon object for later Invalidate calls and resets the IPC helper. Any
        /// exception is logged and not rethrown, so ribbon may stay null.
        /// </summary>
        public void Ribbon_Load(Office.IRibbonUI ribbonUI)
        {
            ExcelAddinPlugin.ExcelAddin.DebugMsg("Ribbon_Load\r\n");
            try
            {
                ribbon = ribbonUI;
                ipcHelper = new Helper();
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Ribbon_Load");
            }
            ExcelAddinPlugin.ExcelAddin.DebugMsg("Ribbon_Load - DONE");
        }
        #endregion

        #region Callbacks from ribbon -----------

        /// <summary>
        /// The icon is chosen by original id, so clones share their original's image. Any id not
        /// listed gets null.
        /// </summary>
        public Bitmap GetImage(IRibbonControl control)
        {
            switch (CloneToOriginal(control.Id))
            {
                case "UnRibbonButtonArchive": return cyroRel.Resources.Icons.cyroRel_32;
                case "UnRibbonButtonEmailLink": return cyroRel.Resources.Icons.send_document_32;
                case "UnRibbonButtonProperties":
                case "ipShare": return cyroRel.Resources.Icons.cyroRel_32;
                case "BillboardipLinkRowOneBullet":
                case "BillboardipLinkRowTwoBullet":
                case "BillboardipLink2RowOneBullet":
                case "BillboardipLink2RowTwoBullet": return cyroRel.Resources.Icons.BillboardBullet;
                case "OfficeBackStage_NotArchivedWarning": return cyroRel.Resources.Icons.BillboardWarning;
                case "cyroRelGroup": return cyroRel.Resources.Icons.cyroRel_16;
            }
            return null;
        }

        /// <summary>
        /// The resource key is the original id, so a clone such as "UnRibbonButtonProperties3" gets
        /// the "UnRibbonButtonProperties" text. A missing key gives null.
        /// </summary>
        public string GetLabel(IRibbonControl control)
        {
            var controlKey = CloneToOriginal(control.Id);
            return Localization.ResourceManager.GetString(controlKey, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Returns false when there is no Application or no worksheets. After that, the
        /// prefix-stripped original id must be a RibbonButtonType name, or Enum.Parse throws out of
        /// this callback.
        /// </summary>
        public bool GetEnabled(IRibbonControl control)
        {
            if (_thisAddin.Application == null) { return false; }
            if (_thisAddin.Application.Worksheets.Count == 0) { return false; }
            var button = CloneToOriginal(control.Id).Replace(ribbonButton, "");
            var buttonType = (RibbonButtonType)Enum.Parse(typeof(RibbonButtonType), button);
            // Archive is enabled only before archiving, and EmailLink and Properties only after.
            // Any other enum value is always enabled.
            switch (buttonType)
            {
                case RibbonButtonType.Archive: return !IsDocumentArchived;
                case RibbonButtonType.EmailLink:
                case RibbonButtonType.Properties: return IsDocumentArchived;
                default: return true;
            }
        }

        /// <summary>
        /// If GetApplication throws, the error is logged and the workbook check is skipped, so the
        /// decision falls through to the id switch.
        /// </summary>
        public bool GetVisible(IRibbonControl control)
        {
            try {
                var app = this._thisAddin.GetApplication(control);
                if (app == null || app.Workbooks.Count == 0) {
                    return false;
                }    
            }
            catch (Exception ex) { _log.Error(ex, "Failed to call GetApplication()"); }

            var id = CloneToOriginal(control.Id);
            // The Archive button and the two not-archived backstage items show only before
            // archiving, and Properties only after. Every other id, including the EmailLink
            // button, is always visible here.
            switch (id)
            {
                case "OfficeBackStage_NotArchivedWarning":
                case "OfficeBackStage_NotArchived":
                case "UnRibbonButtonArchive": return !IsDocumentArchived;
                case "UnRibbonButtonProperties": return IsDocumentArchived;
                default: return true;
            }
        }

        public string GetScreentip(IRibbonControl control)
        {
            // For example, "UnRibbonButtonArchive2" looks up "UnRibbonButtonArchive_ToolTip".
            var controlKey = CloneToOriginal(control.Id) + "_ToolTip";
            return Localization.ResourceManager.GetString(controlKey, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Ribbon menu callback on user action e.g. digit 'Archive' button.
        /// </summary>
        public void OnAction(IRibbonControl control)
        {
            // Enum.Parse runs outside the try, so an id that is not a button name throws to the
            // caller. Inside the try, only COMException is caught and logged.
            var button = CloneToOriginal(control.Id).Replace(ribbonButton, "");
            var buttonType = (RibbonButtonType)Enum.Parse(typeof(RibbonButtonType), button);
            try
            {
                switch (buttonType)
                {
                    case RibbonButtonType.Archive: OnArchiveAction(); break;
                    case RibbonButtonType.Properties: OnPropertiesAction(); break;
                    case RibbonButtonType.EmailLink: OnEmailLinkAction(); break;
                    default: break;
                }
                // Runs as soon as the action method returns. For Archive that is before the reply
                // arrives, so the refreshed states still reflect the unarchived workbook.
                ribbon.Invalidate();
            }
            catch (COMException ex)
            {
                _log.Error(ex, "While trying to save file");
            }
        }
        #endregion Callbacks from ribbon

        #region Callbacks from ribbon menu

        private void OnArchiveAction()
        {
            // Read before any SaveAs, so SaveActiveWorkbook can still tell from the missing
            // extension that the workbook was never saved.
            string activeWorkbookFileName = App_ActiveWorkbook_FullName();

            string tempFile = SaveActiveWorkbook(activeWorkbookFileName);

            // After a temp SaveAs the workbook is normally already saved; otherwise pending edits
            // are written to its current file before it is archived.
            if (!App_ActiveWorkbook_Saved()) { App_ActiveWorkbook().Save(); }
            // Kept so the reply closes this workbook even if another one has become active by
            // then.
            var archivedWorkbook = App_ActiveWorkbook();

            // Cleared before sending, so an older reply is not taken as the answer to this
            // command.
            IpcHelper.LastCallbackMessage = null;
            // Sends the current full name, which for a never-saved workbook is now the temp path.
            bool successfullPipeCommandSend = IpcHelper.SendCommandSessionLocal(IPCMessageCommands.Archive, null, "sync", new[] { App_ActiveWorkbook_FullName() });
            if (!successfullPipeCommandSend) { CommonService.MessageBoxHelper.ShowFailure($"Could not send Archive command"); return; }

            // Polls every 3 seconds until a reply arrives. Each check is posted to the calling
            // thread's context when there is one, else it runs on a thread-pool thread; the next
            // check is started only after it. There is no limit on attempts, so with no reply the
            // timer keeps running. The reply "nothing" stops it without reopening anything.
            var waitTimer = new Timer(3000) { AutoReset = false };
            // Captured on the clicking thread, so each timer check can be posted back to it.
            var uiContext = System.Threading.SynchronizationContext.Current;
            ElapsedEventHandler onElapsed = (s, e) =>
            {
                //the callback does not receive the result at the same time as it receives the message that the command was sent
                //so we wait ourselves for being sure it was send and we are able to read the last callback message
                // The reply is taken out, so it stops this timer only: the timer of another click
                // goes on waiting for its own reply.
                string resultCallback;
                if ((resultCallback = System.Threading.Interlocked.Exchange(ref IpcHelper.LastCallbackMessage, null)) != null)
                {
                    waitTimer.Stop();
                    if ("nothing" != resultCallback)
                    {
                        // Each step takes the IpcHelper lock on its own. The workbook is closed
                        // before its temp file is deleted, and the path in the reply is opened
                        // last.
                        lock (IpcHelper)
                        {
                            CloseWorkbook(archivedWorkbook);
                        }
                        if (!string.IsNullOrEmpty(tempFile))
                        {
                            lock (IpcHelper)
                            {
                                DeleteTempFile(tempFile);
                            }
                        }
                        lock (IpcHelper)
                        {
                            OpenWorkbook(resultCallback);
                        }
                    }
                }
                else
                {
                    waitTimer.Start();
                }
            };
            waitTimer.Elapsed += (s, e) =>
            {
                // With a context, the check runs later on that context's thread; without one, it
                // runs directly on the timer thread.
                if (uiContext != null) uiContext.Post(_ => onElapsed(s, e), null);
                else onElapsed(s, e);
            };
            waitTimer.Start();
        }

        /// <summary>
        /// Only a workbook whose FullName has no extension, meaning never saved, is written to
        /// %temp% as "cyroRelExcel (n).xlsx" with the first free n, for example "cyroRelExcel
        /// (2).xlsx" when (1) exists. It returns an empty string when nothing was saved.
        /// </summary>
        private string SaveActiveWorkbook(string fileName)
        {
            // Excel gives a never-saved workbook a FullName with no extension, such as "Book1",
            // which is what selects this branch.
            if (!Path.HasExtension(fileName))
            {
                string tempFileName = Environment.ExpandEnvironmentVariables("%temp%\\cyroRelExcel.xlsx");
                // The plain "cyroRelExcel.xlsx" is only ever deleted here and is never written.
                if (System.IO.File.Exists(tempFileName)) { System.IO.File.Delete(tempFileName); }
                int fileCount = 1;
                string newTempFile;
                do
                {
                    // The post-increment makes the first candidate "(1)". The loop stops at the
                    // first name that does not exist yet.
                    newTempFile = Path.Combine(Environment.ExpandEnvironmentVariables("%temp%"), $"cyroRelExcel ({fileCount++}).xlsx");
                } while (System.IO.File.Exists(newTempFile));
                App_ActiveWorkbook().SaveAs(newTempFile);
                return newTempFile;
            }
            return string.Empty;
        }

        /// <summary>
        /// Closing with every argument missing leaves saving and routing to Excel's defaults. With
        /// no workbooks open the call is skipped and counted as success; a failure is logged and
        /// gives false.
        /// </summary>
        private bool CloseWorkbook(Excel.Workbook wb)
        {
            if (App_Workbooks().Count > 0)
            {
                try
                {
                    object missing = System.Type.Missing;
                    wb.Close(missing, missing, missing);
                    return true;
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "failed to close archived document");
                    return false;
                }
            }
            else
            {
                _log.Debug($"all documents already closed?");
                return true;
            }
        }

        /// <summary>
        /// A file that is already gone still counts as success; only an exception from Exists or
        /// Delete gives false.
        /// </summary>
        private bool DeleteTempFile(string tempFile)
        {
            try
            {
                if (System.IO.File.Exists(tempFile))
                {
                    System.IO.File.Delete(tempFile);
                    return true;
                }
                _log.Debug("already deleted {TempFile}", tempFile);
                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex, "cannot delete temporary file {TempFile}", tempFile);
                return false;
            }
        }

        /// <summary>
        /// Skips opening when the path equals the active workbook's full name by exact string
        /// comparison. The inner catch covers the Open call, and the outer one covers reading
        /// Workbooks or FullName.
        /// </summary>
        private bool OpenWorkbook(string filename)
        {
            try
            {
                string currentFileName = App_Workbooks().Count > 0 ? App_ActiveWorkbook_FullName() : null;
                if (filename != currentFileName)
                { 
                    try
                    {
                        object missing = System.Reflection.Missing.Value;
                        App_Workbooks().Open(filename.ToString(), missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, missing, System.Type.Missing, System.Type.Missing, System.Type.Missing);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex, "failed to open document {FileName}", filename);
                        return false;                        
                    }
                }
                else
                {
                    _log.Debug("document {FileName} already opened", filename);
                    return true;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, "cannot open document {FileName}", filename);
                return false;
            }
        }

        private void OnPropertiesAction()
        {
            // Metadata comes from the ".remote" file next to the workbook. A null result or an
            // empty ItemUri shows a failure message and sends nothing.
            var remoteFile = App_ActiveWorkbook_FullName() + ".remote";
            DocumentMetadata remote = BaseMetadata.DeSerializeObject<DocumentMetadata>(remoteFile);
            if (remote == null) { CommonService.MessageBoxHelper.ShowFailure("Could show properties!" + Environment.NewLine + Environment.NewLine + "Remote file corrupt?" + Environment.NewLine + remoteFile); return; }
            if (string.IsNullOrEmpty(remote.ItemUri)) { CommonService.MessageBoxHelper.ShowFailure("Could show properties!" + Environment.NewLine + Environment.NewLine + "Remote file has no ItemURI!" + Environment.NewLine + remoteFile); return; }
            // Builds an edit-properties message for the single ItemUri and sends it in the session
            // under "sync"; a send failure is shown to the user.
            var messageWrapper = IpcMessageHelper.BuildForEditProperties(false, new[] { remote.ItemUri });
            if (!IpcHelper.SendCommandSessionLocal(messageWrapper.Message, "sync") ) { CommonService.MessageBoxHelper.ShowFailure($"Could not send Properties command"); return; }
        }

        private void OnEmailLinkAction()
        {
            // Reads the same ".remote" metadata as Properties and sends its ItemUri with the
            // EmailLink command; a send failure is shown as an info message.
            var remoteFile = App_ActiveWorkbook_FullName() + ".remote";
            DocumentMetadata remote = BaseMetadata.DeSerializeObject<DocumentMetadata>(remoteFile);
            if (!IpcHelper.SendCommandSessionLocal(IPCMessageCommands.EmailLink, remote.ItemUri, "sync")) { CommonService.MessageBoxHelper.ShowInfo($"Could not send EmailLink command"); return; }
        }

        #endregion

        #region Get status

        /// <summary>
        /// The workbook counts as archived only when "&lt;full name&gt;.remote" exists and is
        /// longer than zero bytes. No active workbook, or a COMException, gives false; other
        /// exceptions propagate.
        /// </summary>
        private bool IsDocumentArchived
        {
            get
            {
                try
                {
                    if (App_ActiveWorkbook() == null) { return false; }
                    var remoteFile = App_ActiveWorkbook_FullName() + ".remote";
                    return File.Exists(remoteFile) && new FileInfo(remoteFile).Length > 0;
                }
                catch (COMException ex)
                {
                    _log.Error(ex, "While trying IsDocumentArchived");
                    return false;
                }
            }
        }

        #endregion

        /// <summary>
        /// The type deserialized from ".remote" files. It adds no members to BaseMetadata.
        /// </summary>
        public class DocumentMetadata : BaseMetadata { }
    }
}

using cyroRel.API.IPC;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.IPC;
using cyroRel.Resources;
using cyroRel.SharedRibbon;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using Nornenia.Unify.Common;
using Serilog;
using Office = Microsoft.Office.Core;
using Timer = System.Timers.Timer;

namespace cyroRel.WordAddin
{
    public class UnifyRibbon : OfficeRibbonBase, Office.IRibbonExtensibility
    {
        private static readonly ILogger _log = Log.ForContext<UnifyRibbon>();

        /// <summary>
        /// Empty subclass that serves as the type argument when the ".remote" file is deserialized;
        /// it adds no members to BaseMetadata.
        /// </summary>
        public class DocumentMetadata : BaseMetadata
        {

        }

        #region IIPCMessageHelper
        private IIPCMessageHelper _IpcMessageHelper;
        /// <summary>
        /// Created on first read and reused afterwards; the instance logs through this class's
        /// logger.
        /// </summary>
        private IIPCMessageHelper IpcMessageHelper
        {
            get
            {
                if (_IpcMessageHelper == null)
                {
                    _IpcMessageHelper = new IPCMessageHelper(_log);
                }
                return _IpcMessageHelper;
            }
        }

        #endregion // IIPCMessageHelper

        #region IPCHelper
        private Helper ipcHelper;

        /// <summary>
        /// Created on first read, but Ribbon_Load also assigns a fresh Helper to the backing field,
        /// replacing any instance made earlier.
        /// </summary>
        private Helper IpcHelper
        {
            get
            {
                if (ipcHelper == null)
                {
                    ipcHelper = new Helper();
                }
                return ipcHelper;
            }
        }
        #endregion // IPCHelper

        /// <summary>
        /// Set by Ribbon_Load; OnAction calls Invalidate on it after every handled click, so clicks
        /// must not come before the load.
        /// </summary>
        internal Office.IRibbonUI ribbon;
        /// <summary>
        /// Assigned from outside this class; GetEnabled, GetVisible and every App_ helper read its
        /// Application.
        /// </summary>
        public WordAddinPlugin.WordAddin _thisAddin;

        /// <summary>
        /// Prefix removed from original ids before parsing them as RibbonButtonType, e.g.
        /// "UnRibbonButtonArchive" becomes "Archive".
        /// </summary>
        private const string ribbonButton = @"UnRibbonButton";

        /// <summary>
        /// Keys are original control ids and values are the ids of their copies; each clone id
        /// occurs in one list only, so the reverse lookup in CloneToOriginal has a single answer.
        /// </summary>
        private Dictionary<string, List<string>> _idToClonedId = new Dictionary<string, List<string>>
        {
            {
                @"UnRibbonButtonArchive", new List<string>
                {
                    @"UnRibbonButtonArchive2",
                    @"UnRibbonButtonArchive3"
                }
            },
            {
                @"UnRibbonButtonProperties", new List<string>
                {
                    @"UnRibbonButtonProperties2",
                    @"UnRibbonButtonProperties3"
                }
            },
            {
                @"UnRibbonButtonEmailLink", new List<string>
                {
                    @"UnRibbonButtonEmailLink2"
                }
            },
            {
                @"OfficeBackStage_NotArchived", new List<string>
                {
                    @"OfficeBackStage_NotArchived2",
                    @"OfficeBackStage_NotArchived3"
                }
            },
            {
                @"OfficeBackStage_NotArchivedWarning", new List<string>
                {
                    @"OfficeBackStage_NotArchivedWarning2",
                    @"OfficeBackStage_NotArchivedWarning3"
                }
            },
            {
                @"OfficeBackStage_CreateEmailLink", new List<string>
                {
                    @"OfficeBackStage_CreateEmailLink2"
                }
            },
            {
                @"OfficeBackStage_CreateEmailLink_Bullet1", new List<string>
                {
                    @"OfficeBackStage_CreateEmailLink2_Bullet1",
                }
            },
            {
                @"OfficeBackStage_CreateEmailLink_Bullet2", new List<string>
                {
                    @"OfficeBackStage_CreateEmailLink2_Bullet2",
                }
            }
        };

        #region IRibbonExtensibility Members

        /// <summary>
        /// The embedded resource is found by a case-insensitive name match; when it is missing or
        /// empty, the XML stored in the project resources is used. ribbonID only appears in the
        /// debug messages.
        /// </summary>
        public string GetCustomUI(string ribbonID)
        {
            WordAddinPlugin.WordAddin.DebugMsg(@"GetCustomUI " + ribbonID);
            string customUI = GetResourceText(@"cyroRel.WordAddinPlugin.UnifyRibbon.xml");
            if (string.IsNullOrEmpty(customUI)) customUI = cyroRel.WordAddinPlugin.Properties.Resources.UnifyRibbon;
            WordAddinPlugin.WordAddin.DebugMsg(@"GetCustomUI " + ribbonID + " DONE");
            return customUI;
        }

        #endregion

        #region Ribbon Callbacks

        /// <summary>
        /// Any exception while storing the ribbon is logged and swallowed, so loading the add-in
        /// goes on.
        /// </summary>
        public void Ribbon_Load(IRibbonUI ribbonUI)
        {
            WordAddinPlugin.WordAddin.DebugMsg("Ribbon_Load\r\n");
            try
            {
                ribbon = ribbonUI;
                ipcHelper = new Helper();
            }
            catch (Exception ex)
            {
                _log.Error(ex, "Ribbon_Load");
            }
            WordAddinPlugin.WordAddin.DebugMsg("Ribbon_Load - DONE");
        }

        /// <summary>
        /// Clones get the same icon as their original. Ids outside the switch return null, which
        /// gives the control no image.
        /// </summary>
        public System.Drawing.Bitmap GetImage(IRibbonControl control)
        {
            string id = CloneToOriginal(control.Id);
            switch (id)
            {
                case @"UnRibbonButtonArchive":
                    return Icons.cyroRel_32;
                case @"UnRibbonButtonEmailLink":
                    return Icons.send_document_32;
                case @"UnRibbonButtonProperties":
                case @"ipShare":
                    return Icons.cyroRel_32;
                case @"BillboardipLinkRowOneBullet":
                case @"BillboardipLinkRowTwoBullet":
                case @"BillboardipLink2RowOneBullet":
                case @"BillboardipLink2RowTwoBullet":
                    return Icons.BillboardBullet;
                case @"OfficeBackStage_NotArchivedWarning":
                    return Icons.BillboardWarning;
                case @"cyroRelGroup":
                    return Icons.cyroRel_16;
            }
            return null;
        }

        /// <summary>
        /// The label is the Localization string keyed by the original id, so
        /// "UnRibbonButtonArchive2" shows the text of "UnRibbonButtonArchive"; a missing key gives
        /// null.
        /// </summary>
        public string GetLabel(IRibbonControl control)
        {
            string id = CloneToOriginal(control.Id);
            return Localization.ResourceManager.GetString(id, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Enum.Parse throws for any id that, after the prefix is removed, is not a
        /// RibbonButtonType name. Only such button controls can use this callback.
        /// </summary>
        public bool GetEnabled(IRibbonControl control)
        {
            // With no Word application or no open document, every control is disabled.
            if (_thisAddin.Application == null || _thisAddin.Application.Documents.Count == 0) return false;

            string id = CloneToOriginal(control.Id).Replace(ribbonButton, "");
            RibbonButtonType type = (RibbonButtonType)Enum.Parse(typeof(RibbonButtonType), id);
            // Archive is enabled only before archiving, Properties and EmailLink only afterwards;
            // any other enum value stays enabled.
            switch (type)
            {
                case RibbonButtonType.Archive:
                    return IsDocumentArchived == false;

                case RibbonButtonType.Properties:
                case RibbonButtonType.EmailLink:
                    return IsDocumentArchived;
            }
            return true;
        }

        /// <summary>
        /// Matches whole original ids, so backstage items can share it with buttons. The
        /// not-archived notices and the Archive button hide once the document is archived,
        /// Properties shows only then, and all other ids stay visible.
        /// </summary>
        public bool GetVisible(IRibbonControl control)
        {
            if (_thisAddin.Application == null || _thisAddin.Application.Documents.Count == 0) return false;

            string id = CloneToOriginal(control.Id);
            switch (id)
            {
                case @"OfficeBackStage_NotArchivedWarning":
                case @"OfficeBackStage_NotArchived":
                case @"UnRibbonButtonArchive":
                    return !IsDocumentArchived;

                case @"UnRibbonButtonProperties":
                    return IsDocumentArchived;
            }
            return true;
        }

        /// <summary>
        /// The key is the original id plus "_ToolTip", e.g. clone "UnRibbonButtonEmailLink2" reads
        /// "UnRibbonButtonEmailLink_ToolTip".
        /// </summary>
        public string GetScreentip(IRibbonControl control)
        {
            string id = CloneToOriginal(control.Id);
            return Localization.ResourceManager.GetString(id + "_ToolTip", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Only COMException is caught; it is logged and skips the ribbon redraw, while other
        /// exceptions leave this method.
        /// </summary>
        public void OnAction(Office.IRibbonControl control)
        {
            // Parsed outside the try block, so an unknown id throws to the caller instead of being
            // logged.
            string id = CloneToOriginal(control.Id).Replace(ribbonButton, "");
            RibbonButtonType type = (RibbonButtonType)Enum.Parse(typeof(RibbonButtonType), id);

            try
            {
                switch (type)
                {
                    case RibbonButtonType.Archive:
                        OnArchiveAction();
                        break;

                    case RibbonButtonType.Properties:
                        OnPropertiesAction();
                        break;

                    case RibbonButtonType.EmailLink:
                        OnEmailLinkAction();
                        break;
                }

                // Redraws the ribbon right after the action. The reopen in OnArchiveAction happens
                // later from a timer and does not trigger this redraw.
                ribbon.Invalidate();
            }

            catch (COMException comEx)
            {
                _log.Error(comEx, "While trying to save file");
                return;
            }
        }

        private Documents App_Documents()
        {
            return _thisAddin.Application.Documents;
        }

        private Document App_ActiveDocument()
        {
            return _thisAddin.Application.ActiveDocument;
        }

        private string App_ActiveDocument_FullName()
        {
            return App_ActiveDocument()?.FullName;
        }

        private bool App_ActiveDocument_Saved()
        {
            // Gives false when there is no active document as well as when it has unsaved changes.
            return App_ActiveDocument()?.Saved ?? false;
        }

        /// <summary>
        /// Saves first because the archive command names the file on disk; a document that is still
        /// unsaved afterwards ends the action without sending anything.
        /// </summary>
        private void OnArchiveAction()
        {
            string filename = App_ActiveDocument_FullName();
            string tempFile = SaveActiveDocument(filename);

            if (!App_ActiveDocument_Saved()) return;
            // Captured before the command is sent, so the later close acts on this document even
            // if another one becomes active during the wait.
            var archivedDocument = App_ActiveDocument();

            // Clears any earlier reply so that a leftover one is not taken as the answer to this
            // command.
            IpcHelper.LastCallbackMessage = null;
            // The path is read again after saving; for a document without a file yet it is now the
            // temporary copy made by SaveActiveDocument.
            bool success = IpcHelper.SendCommandSessionLocal(IPCMessageCommands.Archive, null, @"sync", new string[] { filename = App_ActiveDocument_FullName() });

            if (success)
            {
                // Checks every 3 seconds until a reply arrives. Each check is posted to the
                // calling thread's context when there is one, else it runs on a thread-pool
                // thread; the next check is started only after it. There is no limit on retries
                // or on time, so without a reply it keeps polling.
                Timer waitTimer = new Timer(3000) { AutoReset = false };
                // Captured here, on the thread that ran the click, because in the Elapsed handler
                // Current belongs to the timer's thread.
                SynchronizationContext uiContext = SynchronizationContext.Current;
                ElapsedEventHandler onElapsed = (s, e) =>
                {
                    string reOpenFile;
                    // The reply is taken out, so it stops this timer only: the timer of another
                    // click goes on waiting for its own reply.
                    if ((reOpenFile = Interlocked.Exchange(ref IpcHelper.LastCallbackMessage, null)) != null)
                    {
                        waitTimer.Stop();
                        // A reply of "nothing" ends the wait and leaves the documents alone; any
                        // other reply is used as the path of the file to open.
                        if ("nothing" != reOpenFile)
                        {
                            // Close, delete and open run in this order: the temporary copy is
                            // removed only after the document that uses it is closed, and the
                            // returned file is opened last.
                            lock (IpcHelper)
                            {
                                CloseDocument(archivedDocument);
                            }

                            // Only documents that had no file of their own have a temporary copy
                            // to remove; otherwise tempFile is the empty string.
                            if (!string.IsNullOrEmpty(tempFile))
                            {
                                lock (IpcHelper)
                                {
                                    DeleteTempFile(tempFile);
                                }
                            }

                            var file = reOpenFile;
                            lock (IpcHelper)
                            {
                                // OpenDocument does nothing more when the returned path is already
                                // the active document.
                                OpenDocument(file);
                            }
                        }
                    }
                    else
                    {
                        // The timer is one-shot, so each empty check restarts it for another 3
                        // seconds.
                        waitTimer.Start();
                    }
                };
                // Elapsed fires on a thread-pool thread; the handler moves the check onto the
                // captured context when there is one.
                waitTimer.Elapsed += (s, e) =>
                {
                    if (uiContext != null) uiContext.Post(_ => onElapsed(s, e), null);
                    else onElapsed(s, e);
                };

                waitTimer.Start();
            }
            else
            {
                // When the command cannot be sent, no timer is started.
                CommonService.MessageBoxHelper.ShowFailure("Could not send Archive command");
            }
        }

        /// <summary>
        /// A name without an extension is treated as a document with no file yet; Path.HasExtension
        /// also gives false for null. Such a document is saved as a numbered copy in the temp
        /// folder and that path is returned; any other document is saved over its own path and the
        /// empty string is returned.
        /// </summary>
        private string SaveActiveDocument(string fileName)
        {
            if (!Path.HasExtension(fileName))
            {
                int i = 1;
                string tempFile;
                // The number increases until an unused name is found. For example, "cyroRel
                // (1).docx" and "cyroRel (2).docx" exist, so "cyroRel (3).docx" is chosen.
                do
                {
                    tempFile = Path.Combine(Environment.ExpandEnvironmentVariables("%temp%"), $"cyroRel ({i++}).docx");
                }
                while (File.Exists(tempFile));

                object ofile = tempFile;
                object missing = System.Reflection.Missing.Value;
                _Document doc = (_Document) App_ActiveDocument();
                // Only the file name is passed; Missing.Value fills each of the remaining optional
                // parameters, so Word's defaults apply to them.
                doc.SaveAs2(ref ofile, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);

                return tempFile;
            }

            object ofilename = fileName;
            object missingvar = System.Reflection.Missing.Value;
            {
                _Document doc = (_Document) App_ActiveDocument();
                // Saving over its own path marks the document as saved, which lets the caller go
                // past its Saved check.
                doc.SaveAs2(ref ofilename, ref missingvar, ref missingvar, ref missingvar, ref missingvar, ref missingvar, ref missingvar, ref missingvar,
                    ref missingvar, ref missingvar, ref missingvar, ref missingvar, ref missingvar, ref missingvar, ref missingvar, ref missingvar, ref missingvar);
            }
            return string.Empty;
        }

        /// <summary>
        /// Close the given document without saving.
        /// </summary>
        /// <returns></returns>
        private bool CloseDocument(Document document)
        {
            // With no open documents nothing is closed and true is returned, as the document is
            // taken to be gone already.
            if (App_Documents().Count > 0)
            {
                try
                {
                    object opt = System.Reflection.Missing.Value;
                    ((_Document) document).Close(ref opt, ref opt, ref opt);
                    return true;
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "failed to close active document");
                    return false;
                }
            }
            else
            {
                _log.Debug(@"all documents already closed?");
                return true;
            }
        }

        /// <summary>
        /// Permanently delete the file previously saved by SaveActiveDocument.
        /// </summary>
        /// <param name="tempFile">The file name of the document copy.</param>
        /// <returns></returns>
        private bool DeleteTempFile(string tempFile)
        {
            // A file that is already gone counts as success; only an exception from Exists or
            // Delete returns false. The archive callback ignores the result.
            try
            {
                if (File.Exists(tempFile))
                {
                    File.Delete(tempFile);
                    return true;
                }
                else
                    _log.Debug(@"already deleted {TempFile}", tempFile);

                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex, @"cannot delete temporary file {TempFile}", tempFile);
                return false;
            }
        }

        /// <summary>
        /// Opens the Word document.
        /// </summary>
        /// <param name="filename">The file name of the document to open.</param>
        /// <returns></returns>
        private bool OpenDocument(string filename)
        {
            try
            {
                // Ordinal string comparison with the active document's full path; with no
                // documents open, activeFile is null and any non-null filename is opened.
                string activeFile = App_Documents().Count > 0 ? App_ActiveDocument_FullName() : null;
                if (filename != activeFile)
                {
                    try
                    {
                        object missingvar = System.Reflection.Missing.Value;
                        object ofilename = filename;
                        // Only the path is given; every other optional open setting stays at
                        // Missing.
                        App_Documents().Open(
                            ref ofilename, // filename
                            ref missingvar, // confirm conversions
                            ref missingvar, // read-only
                            ref missingvar, // add to recent files
                            ref missingvar, // password
                            ref missingvar, // password template
                            ref missingvar, // revert
                            ref missingvar, // write password
                            ref missingvar, // write password template
                            ref missingvar, // format
                            ref missingvar, // encoding
                            ref missingvar, // visible
                            ref missingvar, // open and repair
                            ref missingvar, // document direction
                            ref missingvar, // no encoding dialog
                            ref missingvar  // xml transform
                            );
                        return true;
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex, @"failed to open document {FileName}", filename);
                        return false;
                    }
                }

                _log.Debug(@"document {FileName} already opened", filename);
                return true;
            }
            catch (Exception ex)
            {
                _log.Error(ex, @"cannot open document {FileName}", filename);
                return false;
            }
        }

        private void OnPropertiesAction()
        {
            string filename = App_ActiveDocument_FullName() + ".remote";
            var metadata = BaseMetadata.DeSerializeObject<UnifyRibbon.DocumentMetadata>(filename);

            if (metadata == null)
            {
                CommonService.MessageBoxHelper.ShowFailure("Could show properties!" + Environment.NewLine + Environment.NewLine + "Remote file corrupt?" + Environment.NewLine + filename);
                return;
            }

            if (string.IsNullOrEmpty(metadata.ItemUri))
            {
                CommonService.MessageBoxHelper.ShowFailure("Could show properties!" + Environment.NewLine + Environment.NewLine + "Remote file has no ItemURI!" + Environment.NewLine + filename);
                return;
            }

            // The request carries the single ItemUri of the active document and is sent as a
            // prepared message.
            var ipcMessage = IpcMessageHelper.BuildForEditProperties(false, new string[] { metadata.ItemUri }, null);
            bool success = IpcHelper.SendCommandSessionLocal(ipcMessage.Message, @"sync");
            if (!success)
            {
                CommonService.MessageBoxHelper.ShowFailure("Could not send Properties command");
            }
        }

        /// <summary>
        /// Uses the same ".remote" file as OnPropertiesAction but checks only for a null result;
        /// ItemUri is passed on as read.
        /// </summary>
        private void OnEmailLinkAction()
        {
            string filename = App_ActiveDocument_FullName() + ".remote";
            var metadata = BaseMetadata.DeSerializeObject<UnifyRibbon.DocumentMetadata>(filename);
            if (metadata == null)
            {
                CommonService.MessageBoxHelper.ShowFailure("Could not send EmailLink command" + Environment.NewLine + Environment.NewLine + "Remote file corrupt?" + Environment.NewLine + filename);
                return;
            }
            bool success = IpcHelper.SendCommandSessionLocal(IPCMessageCommands.EmailLink, metadata.ItemUri, @"sync");
            if (!success)
            {
                CommonService.MessageBoxHelper.ShowInfo("Could not send EmailLink command");
            }
        }

        /// <summary>
        /// E.g. "C:\docs\a.docx" counts as archived when "C:\docs\a.docx.remote" exists with at
        /// least one byte; an empty file counts as not archived. The state callbacks read this for
        /// each control, so the disk is checked on every refresh, and a COMException counts as not
        /// archived.
        /// </summary>
        private bool IsDocumentArchived
        {
            get
            {
                try
                {
                    if (App_Documents().Count == 0) return false;
                    string metadataFile = App_ActiveDocument_FullName() + ".remote";
                    return File.Exists(metadataFile) && new FileInfo(metadataFile).Length > 0;
                }
                catch (COMException comEx)
                {
                    _log.Error(comEx, "While trying IsDocumentArchived");
                    return false;
                }
            }
        }

        /// <summary>
        /// Linear scan of every clone list, e.g. "OfficeBackStage_NotArchived3" gives
        /// "OfficeBackStage_NotArchived"; original and unknown ids come back unchanged.
        /// </summary>
        private string CloneToOriginal(string id)
        {
            foreach (var kvp in _idToClonedId)
            {
                if (kvp.Value.Contains(id)) return kvp.Key;
            }

            return id;
        }

        /// <summary>
        /// Determine whether or not the control with specified id has any clones.
        /// </summary>
        /// <param name="id">Id of control</param>
        /// <param name="clones">If Id found, then out those clones</param>
        /// <returns>True if control has clones.  Output parameter contains list of Ids of clones.</returns>
        private bool TryGetClones(string id, out List<string> clones)
        {
            // Looks up by original id only; a clone id yields false and null.
            return _idToClonedId.TryGetValue(id, out clones);
        }

        /// <summary>
        /// True only for ids listed as clones; originals and unknown ids give false.
        /// </summary>
        private bool IsClone(string id)
        {
            return CloneToOriginal(id) != id;
        }

        /// <summary>
        /// Searches the manifest resources of the assembly that holds this code; the first name
        /// matching without regard to case is read in full, and null is returned when none matches.
        /// </summary>
        private static string GetResourceText(string resourceName)
        {
            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            string[] names = asm.GetManifestResourceNames();
            for (int i = 0; i < names.Length; i++)
            {
                if (string.Compare(resourceName, names[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    using (StreamReader sr = new StreamReader(asm.GetManifestResourceStream(names[i])))
                    {
                        if (sr != null) return sr.ReadToEnd();
                    }
                }
            }
            return null;
        }

        #endregion
    }
}

/*
 * Archives, copies and versions documents for a nested archive connection class. Archive runs a
 * changed InternalDoc through ArchiveInternal and only registers an unchanged one. CopyDocument
 * builds a new document from the target archive's template, copies user properties and each
 * content through CopyContent, then archives it in the target context and saves subsystem data.
 * Copied files get new IDs from FileIdDuplicate.Duplicate and are flagged clientChanges. The
 * public archive and copy methods hold rootLock for LockTimeoutMs and are timed by a stopwatch;
 * GetArchiveTransInfo builds parameterized commands per UpdateModes; CheckContents checks
 * not-yet-stored files against the archive's technical limits.
 */
#pragma warning disable 1591

#pragma warning disable 1591

namespace Nornenia.Archive {
    using System;
    using System.IO;
    using System.Data;
    using System.Data.Common;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Channels; //ChannelDataStore
    using System.Runtime.Remoting.Channels.Http; // HttpServerChannel, HttpChannel
    using System.Data.OleDb;
    using System.Threading;
    using System.ServiceModel;
    using Grpc.Net.Client;
    using Api = Nornenia.Archive.API;

    using Nornenia.DB;
    using cyroRel.Archive;
using log4net;

    /// <summary>
    /// Archivzugriff im Verwaltungsprozess
    /// </summary>
    public sealed partial class NorneniaArchiveAccessInt : Api.NorneniaArchiveAccessServer {

        /// <summary>
        /// Datenbankarchivverbindung
        /// </summary>
        public partial class NorneniaArchiveConnection : MarshalByRefObject, INorneniaArchive {

            #region INorneniaArchive-Members

            /// <summary>
            /// Archiviert das angegebene Dokument
            /// </summary>
            /// <param name="docIn">Das Dokument</param>
            /// <returns>Die EID des archivierten Dokuments</returns>
            public EID Archive(IDocument docIn) {
                // The whole archive step runs inside rootLock with timeout LockTimeoutMs;
                // disposing the LockScope releases it on return or on an exception.
                using (new LockScope(rootLock, LockTimeoutMs)) {
                    using (NorneniaStopWatch.NorneniaStopWatch.Create(_ArchiveAccessIntStopWatch, A.StringTable.Get(68600), new object[] { docIn.Eid.Prefix() })) {
                        if (this.IsServerConnection) {
                            // Server connections refuse archiving, and this check comes before the
                            // type check, so it applies to any document passed in.
                            throw new NorneniaArgumentException(A.StringTable.Get(68615), LangString.CreateOwnRes(A.StringTable.Get(68656), Array.Empty<object>()));
                        }
                        // Only an InternalDoc with ContentsEx set is accepted; any other IDocument
                        // implementation makes the as-cast yield null and ends in the argument
                        // exception.
                        InternalDoc doc = docIn as InternalDoc;
                        if (doc is null || doc.ContentsEx is null) {
                            throw new NorneniaArgumentException(A.StringTable.Get(68318), LangString.CreateOwnRes(A.StringTable.Get(68349), Array.Empty<object>()));
                        }
                        // An unchanged document writes nothing to the archive; it is only
                        // registered and keeps its EID.
                        if (doc.Changed == false) {
                            Register(doc.Eid);
                            return doc.Eid;
                        }
                        // A null context and false are passed here, and the EID is read
                        // afterwards, so it reflects whatever EID archiving assigned.
                        ArchiveInternal(doc, null, false, null);
                        return doc.Eid;
                    }
                }
            }


            /// <summary>
            /// Die Versionsnummer der letzten Änderung eines Dokuments
            /// </summary>
            /// <param name="eid">Die EID des Dokuments</param>
            /// <returns>Die Versionsnummer</returns>
            public int GetCurrentVersion(EID eid) {
                // Unlike Archive and the copy methods, this query does not take rootLock.
                using (NorneniaStopWatch.NorneniaStopWatch.Create(_ArchiveAccessIntStopWatch, A.StringTable.Get(68687), new object[] { eid })) {
                    using (ArchiveContext context = obtain(eid)) {
                        A.DocTech cfg = context.Cfg;
                        DB.DBAccess.NorneniaDBCommand com = context.TransConnection();
                        try {
                            // The string-table template is filled with the description table name
                            // and the placeholder that AddParameterIn returns for eid.DocID, bound
                            // as AnsiString.
                            com.CommandText = string.Format(A.StringTable.Get(68716), cfg.Tables.Desc, com.AddParameterIn(A.StringTable.Get(15013), DbType.AnsiString, eid.DocID));
                            return Convert.ToInt32(com.ExecuteScalar());

                        }
                        finally {
                            // The command is disposed in finally even when ExecuteScalar throws;
                            // the context is disposed by the enclosing using afterwards.
                            com.Dispose();
                        }
                    }
                }
            }


            /// <summary>
            /// Kopiert das angegebene Dokument. Achtung, der Inhalt wird nicht kopiert.
            /// </summary>
            /// <param name="old">Das alte Dokument</param>
            /// <param name="archive"></param>
            /// <param name="unit"></param>
            /// <returns>Die EID des neuen Dokuments</returns>
            public EID CopyDocument(EID old, short archive, short unit) {
                // Shorthand for the full overload with no additional descriptor values and no
                // options.
                return this.CopyDocument(old, archive, unit, null, null);
            }

            /// <summary>
            /// Kopiert das angegebene Dokument. Achtung, der Inhalt wird nicht kopiert.
            /// </summary>
            /// <param name="old">Das alte Dokument</param>
            /// <param name="archive"></param>
            /// <param name="unit"></param>
            /// <returns>Die EID des neuen Dokuments</returns>
            public EID CopyDocument(EID old, short archive, short unit, IEnumerable<DescValue> additionalDesc) {
                // Shorthand for the full overload with no options.
                return this.CopyDocument(old, archive, unit, additionalDesc, null);
            }

            /// <summary>
            /// Kopiert das angegebene Dokument. Achtung, der Inhalt wird nicht kopiert.
            /// </summary>
            /// <param name="old">Das alte Dokument</param>
            /// <param name="unit"></param>
            /// <param name="archive"></param>
            /// <returns>Die EID des neuen Dokuments</returns>
            public EID CopyDocument(EID old, short archive, short unit, IEnumerable<DescValue> additionalDesc, DocumentArchiveOptions options) {
                // Holds rootLock across reading the source, building the copy and archiving it, so
                // the whole copy is one locked step.
                using (new LockScope(rootLock, LockTimeoutMs)) {
                    using (NorneniaStopWatch.NorneniaStopWatch.Create(_ArchiveAccessIntStopWatch, A.StringTable.Get(68793), new object[] { old.Prefix(), archive, unit })) {
                        using (ArchiveContext context_old = obtain(old)) {
                            // Two contexts are open at once: the source is resolved from its EID,
                            // the target from archive and unit; they are disposed in reverse
                            // order.
                            using (ArchiveContext context_new = obtain(archive, unit)) {
                                // The template must be an InternalDoc; any other type fails the
                                // cast with InvalidCastException.
                                InternalDoc doc = ((InternalDoc)(DocTemplate(archive, unit)));

                                // Extensions stay enabled unless the target differs in archive or
                                // unit and the two configs disagree on AttachmentSplitEnabled.
                                // Example: source archive 1 unit 2 with split on, target archive 3
                                // unit 2 with split off, gives false; same archive and unit always
                                // gives true.
                                bool ExtensionsEnabled = true;
                                if (old.Archive != archive || old.ArchiveUnit != unit) {
                                    if (context_new.Cfg.AttachmentSplitEnabled != context_old.Cfg.AttachmentSplitEnabled) {
                                        ExtensionsEnabled = false;
                                    }
                                }
                                // Set on both contexts before the source is read, so reading and
                                // archiving use the same extension setting.
                                context_old.ExtensionsEnabled = ExtensionsEnabled;
                                context_new.ExtensionsEnabled = ExtensionsEnabled;

                                InternalDoc old_doc = ((InternalDoc)(this.GetDocument(old, context_old)));

                                // CopyProps takes only set values whose names exist in the
                                // template and skips the one excluded name.
                                CopyProps(old_doc.UserProps, doc.UserProps);
                                // Additional values are applied after CopyProps, so they override
                                // copied values; the same excluded name is skipped here too.
                                if (additionalDesc != null) {
                                    foreach (DescValue dv in additionalDesc) {
                                        if (string.Equals(dv.Name, A.StringTable.Get(45049), StringComparison.InvariantCultureIgnoreCase) ==
                                            false) {
                                            doc.UserProps[dv.Name].Value = dv.Value;
                                        }
                                    }
                                }
                                // Every source content must be an InternalCont because of the
                                // foreach cast; each copy includes its extensions.
                                foreach (InternalCont val in old_doc.Contents) {
                                    IContent cont = CopyContent(val, archive, unit, true);
                                    doc.Contents.Add(cont);
                                }
                                // Options are applied last, after properties and contents are in
                                // place.
                                options?.SetToDocument(doc);

                                ArchiveInternal(doc, context_new, false, null);
                                // Subsystem data is saved on the target context after archiving
                                // and before the contexts are disposed.
                                context_new.SaveSubSystemData();
                                return doc.Eid;
                            }
                        }
                    }
                }
            }


            /// <summary>
            /// Kopiert den angegebenen Inhalt
            /// </summary>
            /// <param name="oldCont"></param>
            /// <param name="archive"></param>
            /// <param name="unit"></param>
            /// <param name="includeExtensions"></param>
            /// <returns></returns>
            public IContent CopyContent(IContent oldCont, short archive, short unit, bool includeExtensions) {
                using (new LockScope(rootLock, LockTimeoutMs)) {
                    using (NorneniaStopWatch.NorneniaStopWatch.Create(_ArchiveAccessIntStopWatch, A.StringTable.Get(68818), new object[] { oldCont.ConId, archive, unit })) {
                        // The new content starts from the target archive's template, not from the
                        // source content.
                        IContent cont = ConTemplate(archive, unit);
                        cont.ColdformFile = oldCont.ColdformFile;
                        IDescValue dv;
                        // Only properties the template knows receive values; unlike CopyProps,
                        // values are copied whether set or not, and no name is excluded.
                        foreach (IDescValue val in oldCont.UserProps.Values) {
                            cont.UserProps.TryGetValue(val.Name, out dv);
                            if (dv != null) {
                                /* unbekeannte User_Properties im Container ignorieren */
                                dv.Value = val.Value;
                            }
                        }

                        // A pending client file is handed over with its size and MD5; otherwise
                        // the file record is rebuilt from the old one with a duplicated ID and
                        // marked client-changed.
                        if (oldCont.File.ClientFile != null) {
                            cont.File.ChangeClientFile(oldCont.File.ClientFile, oldCont.File.Size, oldCont.File.ClientMd5);
                        }
                        else {
                            ((InternalCont)(cont)).File = new NorneniaFileInfo(oldCont.File, FileIdDuplicate.Duplicate(oldCont.File.Id)) { clientChanges = true };
                        }
                        // With includeExtensions false no extensions are copied; otherwise each
                        // becomes a new InternalExtension marked IsNew with its own duplicated
                        // file ID.
                        if (includeExtensions) {
                            foreach (IExtension ext in oldCont.Extensions) {
                                InternalExtension newExt = new InternalExtension();
                                newExt.ExType = ext.ExType;
                                newExt.IsNew = true;
                                newExt.File = new NorneniaFileInfo(ext.File, FileIdDuplicate.Duplicate(ext.File.Id)) { clientChanges = true };
                                cont.Extensions.Add(newExt);
                            }
                        }
                        return (cont);
                    }
                }
            }

            /// <summary>
            /// Same two branches as the file step of CopyContent, but the target file object is
            /// updated in place instead of being replaced.
            /// </summary>
            public void CopyFile(INorneniaFileInfo sourceFile, INorneniaFileInfo targetFile) {
                if (sourceFile.ClientFile != null) {
                    targetFile.ChangeClientFile(sourceFile.ClientFile, sourceFile.Size, sourceFile.ClientMd5);
                }
                else {
                    // Target must be a NorneniaFileInfo; any other INorneniaFileInfo throws
                    // InvalidCastException.
                    var targetFileInternal = (NorneniaFileInfo)targetFile;
                    targetFileInternal.Id = FileIdDuplicate.Duplicate(sourceFile.Id);
                    targetFileInternal.Name = sourceFile.Name;
                    targetFileInternal.Size = sourceFile.Size;
                    targetFileInternal.clientChanges = true;
                }
            }

            /// <summary>
            /// Has no client-file branch: the target always gets a duplicate of the given ID, plus
            /// the given name and size, and is marked client-changed.
            /// </summary>
            public void CopyFile(FileID sourceFile, long size, string name, INorneniaFileInfo targetFile) {
                var targetFileInternal = (NorneniaFileInfo)targetFile;
                targetFileInternal.Id = FileIdDuplicate.Duplicate(sourceFile);
                targetFileInternal.Name = name;
                targetFileInternal.Size = size;
                targetFileInternal.clientChanges = true;
            }

            /// <summary>
            /// Copies only values that are set and whose names exist in the target; unknown names
            /// are ignored, and the one string-table name is never copied.
            /// </summary>
            internal void CopyProps(IDictionary<string, IDescValue> oldProps, IDictionary<string, IDescValue> newProps) {
                foreach (IDescValue dv in oldProps.Values) {
                    if (dv.HasValue) {
                        if (newProps.ContainsKey(dv.Name)) { /* unbekeannte User_Properties im Container ignorieren */
                            if (string.Equals(dv.Name, A.StringTable.Get(45049), StringComparison.InvariantCultureIgnoreCase) ==
                                false) {
                                newProps[dv.Name].Value = dv.Value;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Copies bookkeeping fields verbatim, including Version, checkout state and
            /// DeletedState, then the user properties through CopyValues.
            /// </summary>
            internal void CopyDesc(InternalDoc oldDoc, InternalDoc newDoc) {
                newDoc.Creator = oldDoc.Creator;
                newDoc.CreationDate = oldDoc.CreationDate;
                newDoc.CheckOutStatus = oldDoc.CheckOutStatus;
                newDoc.CheckOutUser = oldDoc.CheckOutUser;
                newDoc.CheckOutMachine = oldDoc.CheckOutMachine;
                newDoc.Version = oldDoc.Version;
                newDoc.LastModifiedDate = oldDoc.LastModifiedDate;
                newDoc.LastModifiedUser = oldDoc.LastModifiedUser;
                newDoc.LastModifiedMachine = oldDoc.LastModifiedMachine;
                newDoc.ExtensionExists = oldDoc.ExtensionExists;
                newDoc.ContentCount = oldDoc.ContentCount;
                newDoc.DeletedState = oldDoc.DeletedState;
                this.CopyValues(oldDoc.UserProps, newDoc.UserProps);
            }

            internal void CopyDesc(InternalCont oldCont, InternalCont newCont) {
                this.CopyValues(oldCont.UserProps, newCont.UserProps);
                newCont.CreationDate = oldCont.CreationDate;
                newCont.LastModifiedDate = oldCont.LastModifiedDate;
                newCont.LastModifiedUser = oldCont.LastModifiedUser;
                newCont.LastModifiedMachine = oldCont.LastModifiedMachine;
                newCont.ContentType = oldCont.ContentType;
            }

            /// <summary>
            /// Unlike CopyProps, every source name is looked up with the indexer, so the target
            /// must hold all of them; a value is assigned only when Comparer.Default finds it
            /// different, which needs comparable values.
            /// </summary>
            internal void CopyValues(IDictionary<string, IDescValue> oldProps, IDictionary<string, IDescValue> newProps) {
                foreach (IDescValue dv in oldProps.Values) {
                    IDescValue ndv = newProps[dv.Name];
                    if (Comparer.Default.Compare(dv.Value, ndv.Value) != 0) {
                        ndv.Value = dv.Value;
                    }
                }
            }

            /// <summary>
            ///  Erzeugt eine neue eindeutige ID
            /// </summary>
            /// <returns>Die erzeugte ID</returns>
            public static string CreateID() {

                // Interlocked.Increment on the shared uniqueCount keeps concurrent calls distinct;
                // the mask keeps 0 to 65535, so 70000 becomes 4464.
                int idcounter = Interlocked.Increment(ref uniqueCount) & 0xffff;
                // The thread ID is masked to 0 to 255, so thread 300 contributes 44.
                int idparallelcounter = Thread.CurrentThread.ManagedThreadId & 0xff;

                var time = DateTime.Now;
                // Timestamp gives 15 digits; the thread part then adds 2 or 3 digits and the
                // counter 3 to 5, so IDs are 20 to 23 characters long and not fixed-width.
                var numID = time.ToString("yyMMddHHmmss") + time.Millisecond.ToString("000") + idparallelcounter.ToString("00") + idcounter.ToString("000");

                return numID;
            }

            /// <summary>
            /// A key missing from props is silently ignored; an existing value is set through
            /// SetValue with true as second argument.
            /// </summary>
            void SetValue(IDictionary<string, IDescValue> props, string key, object value) {
                props.TryGetValue(key, out IDescValue dv);
                if (dv != null) {
                    dv.SetValue(value, true);
                }
            }
            /// <summary>
            /// Builds the statement text for the given mode from string-table templates; a mode
            /// outside the three cases leaves main null.
            /// </summary>
            DB.DBAccess.NorneniaDBCommand GetArchiveTransInfo(ArchiveContext context, UpdateModes mode, bool doUpdate) {
                A.DocTech cfg = context.Cfg;
                var par = context.Par;
                string main = null;
                switch (mode) {
                    case UpdateModes.Properties:
                        main =
                            string.Format(A.StringTable.Get(68887), cfg.Tables.DescV,
                                cfg.Tables.Desc, par.BuildParamName(A.StringTable.Get(25192)));
                        break;
                    case UpdateModes.Contents:
                        // For an update, the contents template also takes the archive-EID column
                        // from the config and a second parameter placeholder.
                        if (doUpdate) {
                            main =
                                string.Format(
                                    A.StringTable.Get(68992), cfg.Tables.ContV,
                                    cfg.Tables.Cont, par.BuildParamName(A.StringTable.Get(25192)), cfg.ContsArEid,
                                    par.BuildParamName(A.StringTable.Get(69234)));
                        }
                        else {
                            main = string.Format(A.StringTable.Get(69263), cfg.Tables.ContV,
                                cfg.Tables.Cont, par.BuildParamName(A.StringTable.Get(25192)));
                        }
                        break;
                    case UpdateModes.Extensions:
                        if (doUpdate) {
                            // Like the contents update, but the template also receives the literal
                            // 1 as an argument.
                            main =
                                string.Format(
                                    A.StringTable.Get(69368), cfg.Tables.ExtV,
                                    cfg.Tables.Ext, par.BuildParamName(A.StringTable.Get(25192)), cfg.ExtsArEid,
                                    1, par.BuildParamName(A.StringTable.Get(69234)));
                        }
                        else {
                            main = string.Format(A.StringTable.Get(69648), cfg.Tables.ExtV,
                                cfg.Tables.Ext, par.BuildParamName(A.StringTable.Get(25192)));
                        }
                        break;
                }

                // Only updates get a table-specific condition, merged with the main text by
                // another template.
                if (doUpdate) {
                    string cond = null;
                    switch (mode) {
                        case UpdateModes.Properties:
                            cond = string.Format(A.StringTable.Get(69753), cfg.Tables.Desc, par.BuildParamName(A.StringTable.Get(69812)));
                            break;
                        case UpdateModes.Contents:
                            cond = string.Format(A.StringTable.Get(69825), cfg.Tables.Cont, par.BuildParamName(A.StringTable.Get(69812)));
                            break;
                        case UpdateModes.Extensions:
                            cond = string.Format(A.StringTable.Get(69884), cfg.Tables.Ext, par.BuildParamName(A.StringTable.Get(69812)));
                            break;
                    }
                    main = string.Format(A.StringTable.Get(69943), main, cond);
                }

                // The command is created on the transaction connection of the context.
                DB.DBAccess.NorneniaDBCommand com = context.TransConnection(main);
                // Parameters are added with empty or untyped values; the caller must set them. The
                // first is AnsiString of size 28.
                com.AddParameterIn(A.StringTable.Get(25192), DbType.AnsiString, string.Empty, 28);
                // Updates add a second AnsiString of size 28 and an Int32, in the order their
                // placeholders were built above.
                if (doUpdate) {
                    com.AddParameterIn(A.StringTable.Get(69812), DbType.AnsiString, string.Empty, 28);
                    com.AddParameterInType(A.StringTable.Get(69234), DbType.Int32);
                }
                return com;
            }
            #endregion  // INorneniaArchive-Memeber

            void CheckContents(A.DocTech tech, IDocument doc) {
                // Without TechValues the archive has no limits, so nothing is checked.
                if (tech.TechValues is null) {
                    return;
                }
                foreach (IContent cont in doc.Contents) {
                    // Only files with an empty ID, which are not yet stored, are checked by name
                    // and size; the first disallowed one throws FileDeniedException.
                    if (cont.File.Id.IsEmpty()) {
                        string filename = cont.File.Name;
                        long size = cont.File.Size;
                        if (!tech.TechValues.IsAllowed(filename, size)) {
                            throw new FileDeniedException(this, filename, size);
                        }
                    }
                }
            }

        }

    }
}
#pragma warning restore 1591

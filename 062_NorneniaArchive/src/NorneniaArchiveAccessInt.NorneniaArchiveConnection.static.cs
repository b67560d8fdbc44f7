/*
 * Manages the check-out state of archived documents in the database, builds blank templates for
 * documents, contents and extensions, creates archive contexts, and writes audit log entries.
 * SetDocState is the entry point for locking and unlocking: on a server connection it only clears
 * the lock through SetDocStateServer; otherwise it checks the current state, may probe the lock
 * column, and runs a conditional UPDATE whose text is wrapped in Texts.begin and Texts.end for
 * Oracle. The template and context methods resolve archive and unit definitions from config, and
 * the template methods do so under a read lock on readerWriterLock. The audit helpers build
 * AuditLogEntry objects whose ObjectId joins the EID text, the version and an optional content id
 * with '§', then hand them to the archive context or to the shared transstore.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Nornenia.Archive;using A=Nornenia.Archive.ValidColumnNames;using Nornenia.Archive.Audit;
using Nornenia.Audit;
using Nornenia.DB;
using Nornenia.Utils;

namespace Nornenia.Archive
{
    public sealed partial class NorneniaArchiveAccessInt
    {
        public partial class NorneniaArchiveConnection
        {
            #region private Methods

            /// <summary>
            /// Sets or clears the check-out lock on one document row and reports whether the
            /// database accepted it. With checkout true it locks the row for the current user; with
            /// false it releases a lock held by that user. Passing error true skips the pre-check
            /// of the externalized state. On a server connection a checkout request throws, and any
            /// other call clears the lock unconditionally.
            /// </summary>
            private bool SetDocState(ArchiveContext context, string objId,
                bool checkout, string pcMachine, bool error = false, bool raiseAudit = false)
            {
                // One command serves either the main UPDATE or SetDocStateServer, and it is
                // disposed when the block ends in every branch.
                using (var com = context.CreateCommand())
                {

                    if (IsServerConnection)
                    {
                        if (checkout)
                        {
                            // A server connection cannot take a lock, so this throws before any
                            // database work is done.
                            throw new NorneniaArgumentException(Messages.exception_with_response__, LangString.CreateOwnRes(Strings.unknown_user_name));
                        }
                        return SetDocStateServer(context, objId, com);
                    }
                    else
                    {
                        int lnState; string lsName, lsMachine, lsWhereName;
                        if (!error)
                        {
                            // Reads the current check-out status. If the document is already
                            // checked out and raiseAudit is false, RaiseDocumentLocked is called
                            // with the document's EID. When the status is CheckingOut,
                            // SetDocStateExternalized is called in both the lock and the unlock
                            // case.
                            var ret = IsDocCheckedOutExternalized(context, objId, true);
                            if (ret.CheckedOut && !raiseAudit)
                            {
                                ret.RaiseDocumentLocked(new EID(config.InformationArchiveId, context.ConnectionInformation.DocArchiveId, context.NonVersionedKeyDoc.DocId, objId));
                            }

                            if (checkout)
                            {
                                if (ret.DocStat == CheckOutStatus.CheckingOut)
                                {
                                    ret.SetDocStateExternalized();
                                }
                            }
                            else if (ret.DocStat == CheckOutStatus.CheckingOut)
                            {
                                ret.SetDocStateExternalized();
                            }
                        }
                        

                        // Locking stores state CheckedOut, owner userName and machine pcMachine,
                        // falling back to userMachine when pcMachine is null or empty. For
                        // example, pcMachine "" stores userMachine. The WHERE owner value is
                        // userName, so the row matches only if it has no owner or is already owned
                        // by this user.
                        if (checkout)
                        {
                            lnState = (int)CheckOutStatus.CheckedOut;
                            lsName = userName;
                            lsMachine = string.IsNullOrEmpty(pcMachine) ? userMachine : pcMachine;
                            lsWhereName = lsName;
                        }
                        else
                        {
                            // Unlocking writes null name and machine. The WHERE clause compares
                            // the lowercased stored owner with userName.ToLower(), so an owner
                            // stored as "Smith" is released by user "smith".
                            lnState = (int) CheckOutStatus.NotCheckedOut;
                            lsName = null;
                            lsMachine = null;
                            lsWhereName = userName.ToLower();
                        }

                        var isOracle = com.IsOracle;
                        var query = new StringBuilder();
                        // For Oracle the statement sits between Texts.begin and Texts.end, each
                        // appended on its own line.
                        if (isOracle) { query.AppendLine(Texts.begin); }

                        if (checkout)
                        {
                            // When the unit asks for it, a separate command first reads
                            // DOCCHECKEDOUT for the id. A value of 1 throws
                            // DocumentLockedException without running the UPDATE. A null or
                            // unconvertible result becomes 0 through ConvertValue and lets the
                            // update go ahead.
                            if (context.NonVersionedKeyDoc.CheckLockOnCheckOut)
                            {
                                using (var lockCom = context.CreateCommand())
                                {
                                    lockCom.CommandText = string.Format("SELECT DOCCHECKEDOUT FROM {0} WHERE DOCID={1}",
                                        context.NonVersionedKeyDoc.Table.Desc,
                                        lockCom.AddParameterIn(Names.DocId, DbType.AnsiString, objId));
                                    if (DBAccess.ConvertValue<int>(lockCom.ExecuteScalar(), 0) == 1)
                                    {
                                        throw new DocumentLockedException(this, new EID(config.InformationArchiveId, context.ConnectionInformation.DocArchiveId, context.NonVersionedKeyDoc.DocId, objId).TextEid);
                                    }
                                }
                            }

                            // The timestamp function depends on the dialect: SYSDATE on Oracle,
                            // GETDATE() otherwise.
                            var update = isOracle
                                ? "UPDATE {0} SET DOCCHECKEDOUT={1},DOCCHECKOUTNAME={2},DOCCHECKOUTMACHINE={3},DOCSELTIMESTAMP=SYSDATE"
                                : "UPDATE {0} SET DOCCHECKEDOUT={1},DOCCHECKOUTNAME={2},DOCCHECKOUTMACHINE={3},DOCSELTIMESTAMP=GETDATE()";
                            // Indexes {1} to {7} receive the markers returned by AddParameterIn,
                            // so these values travel as parameters, while {0} is the table name
                            // and {8} is ConnectionInformation.Param inserted as text. The
                            // arguments must stay in this order to match the format indexes. The
                            // USERID condition limits the lock to rows whose USERID equals UserId.
                            query.AppendFormat(update + " WHERE DOCID={4} AND (DOCCHECKOUTNAME IS NULL OR DOCCHECKOUTNAME={5}) AND ARCHIVEUNIT={6} AND USERID={7} {8}",
                                context.NonVersionedKeyDoc.Table.Desc,
                                com.AddParameterIn(Names.DocCheckedOut, DbType.Int32, lnState),
                                com.AddParameterIn(Names.DocCheckOutName, context.NonVersionedKeyDoc.GetDbType(A.DocField.Exclude.DOCCHECKOUTNAME), lsName),
                                com.AddParameterIn(Names.DocCheckOutMachine, context.NonVersionedKeyDoc.GetDbType(A.DocField.Exclude.DOCCHECKOUTMACHINE), lsMachine),
                                com.AddParameterIn(Names.DocId, DbType.AnsiString, objId),
                                com.AddParameterIn(Names.OldCheckOutName, context.NonVersionedKeyDoc.GetDbType(A.DocField.Exclude.DOCCHECKOUTNAME), lsWhereName),
                                com.AddParameterIn(Names.ArchiveUnitId, DbType.Int32, context.NonVersionedKeyDoc.DocId),
                                com.AddParameterIn(Names.UserId, DbType.Int32, UserId),
                                context.ConnectionInformation.Param);
                        }
                        else
                        {
                            // The unlock statement has no USERID condition and leaves
                            // DOCSELTIMESTAMP unchanged; {7} carries ConnectionInformation.Param.
                            query.AppendFormat("UPDATE {0} SET DOCCHECKEDOUT={1},DOCCHECKOUTNAME={2},DOCCHECKOUTMACHINE={3} WHERE DOCID={4} AND LOWER(DOCCHECKOUTNAME)={5} AND ARCHIVEUNIT={6} {7}",
                                context.NonVersionedKeyDoc.Table.Desc,
                                com.AddParameterIn(Names.DocCheckedOut, DbType.Int32, lnState),
                                com.AddParameterIn(Names.DocCheckOutName, context.NonVersionedKeyDoc.GetDbType(A.DocField.Exclude.DOCCHECKOUTNAME), lsName),
                                com.AddParameterIn(Names.DocCheckOutMachine, context.NonVersionedKeyDoc.GetDbType(A.DocField.Exclude.DOCCHECKOUTMACHINE), lsMachine),
                                com.AddParameterIn(Names.DocId, DbType.AnsiString, objId),
                                com.AddParameterIn(Names.OldCheckOutName, context.NonVersionedKeyDoc.GetDbType(A.DocField.Exclude.DOCCHECKOUTNAME), lsWhereName),
                                com.AddParameterIn(Names.ArchiveUnitId, DbType.Int32, context.NonVersionedKeyDoc.DocId),
                                context.ConnectionInformation.Param);
                        }

                        // Closes the Oracle block opened with Texts.begin; com.IsOracle is the
                        // same flag held in isOracle.
                        if (com.IsOracle) { query.AppendLine(Texts.end); }
                        com.CommandText = query.ToString();
                       
                        // On Oracle the affected-row count of the wrapped block is not checked, so
                        // true is returned whenever ExecuteNonQuery does not throw. On other
                        // databases zero updated rows gives false, for example when another user
                        // owns the lock and the WHERE clause filters the row out.
                        var affectedRows = com.ExecuteNonQuery();
                        if (isOracle) { return true; }
                        return affectedRows >= 1; // = 1 isn't safe: when we unlock, and the db entry was the same than then one we read in twice (e.g. OpenToModify() after OpenToReadOnly() ), we have a record different in the state modifiable where the state is already lockanno in the db...
                    }
                }
            }

            /// <summary>
            /// Server Version only
            /// </summary>
            private static bool SetDocStateServer(ArchiveContext context, string objId, DBAccess.NorneniaDBCommand dbCom)
            {


                // Clears the lock whatever its current owner, because the WHERE clause has no
                // owner or user condition. The result of ExecuteNonQuery is ignored and true is
                // returned; exceptions from the database propagate to the caller, who owns dbCom.
                var query = new StringBuilder();
                if (dbCom.IsOracle) { query.AppendLine(Texts.begin); }
                query.AppendFormat(
                    "UPDATE {0} SET DOCCHECKEDOUT={1},DOCCHECKOUTNAME={2},DOCCHECKOUTMACHINE={3} WHERE DOCID={4} AND ARCHIVEUNIT={5} {6}",
                    context.NonVersionedKeyDoc.Table.Desc,
                    dbCom.AddParameterIn(Names.DocCheckedOut, DbType.Int32, (int)CheckOutStatus.NotCheckedOut),
                    dbCom.AddParameterIn(Names.DocCheckOutName, context.NonVersionedKeyDoc.GetDbType(A.DocField.Exclude.DOCCHECKOUTNAME), null),
                    dbCom.AddParameterIn(Names.DocCheckOutMachine, context.NonVersionedKeyDoc.GetDbType(A.DocField.Exclude.DOCCHECKOUTMACHINE), null),
                    dbCom.AddParameterIn(Names.DocId, DbType.AnsiString, objId),
                    dbCom.AddParameterIn(Names.ArchiveUnitId, DbType.Int32, context.NonVersionedKeyDoc.DocId),
                    context.ConnectionInformation.Param);

                if (dbCom.IsOracle) { query.AppendLine(Texts.end); }
                dbCom.CommandText = query.ToString();

                dbCom.ExecuteNonQuery();

                return true;
            }


            /// <summary>
            /// Creates a collection of the same shape through CreateSimilar and fills each slot, by
            /// index, with a DescValue built from the caption dictionary and value string of the
            /// matching source entry. The loop runs to the new collection's Count, so CreateSimilar
            /// must yield as many slots as props holds.
            /// </summary>
            private  NameCollection<IDescValue> Transform(NameCollection<ArchiveDirectory.ArchiveDesc.UserPropDesc> props)
            {
                var newnc = props.CreateSimilar<IDescValue>();

                for (int i = 0, imax = newnc.Count; i < imax; i++)
                {
                    newnc[i] = new DescValue(props[i].CaptionDictionary, props[i].ValueString);
                }

                return newnc;
            }

            #endregion

            #region Public API

            #region Templates

            /// <summary>
            /// Returns a new, unsaved document for the given archive and unit, with the
            /// connection's Location, an empty content list, and user properties converted from the
            /// unit's DocUserProps and then passed to
            /// c5c8690082be1a7616736cbb34cfaa3c7.AddMetaDataUserProps with false. The read lock is
            /// held for the whole build, and sc_iLockTimeout bounds the wait for it; the resolved
            /// archive definition is discarded.
            /// </summary>
            public IDocument DocTemplate(short archive, short archiveUnit)
            {
                using (new ReadLock(readerWriterLock, sc_iLockTimeout))
                {
                    config.Resolve(archive, archiveUnit, out _, out var unitDef);

                    var doc = new InternalDoc();
                    doc.Archive = archive;
                    doc.ArchiveUnit = archiveUnit;
                    doc.LocationID = Location;
                    doc.ContentsEx = new ListWithDelete<IContent>();
                    doc.UserProps = Transform(unitDef.DocUserProps);

                    c5c8690082be1a7616736cbb34cfaa3c7.AddMetaDataUserProps(this, doc.UserProps, false);
                    return doc;
                }
            }

            /// <summary>
            /// Defines the content.
            /// </summary>
            public IContent ConTemplate(short archive, short archiveUnit)
            {
                // The content is stamped with the current user, machine, UserIdOrNull and local
                // DateTime.Now as last-modified values. Its user properties come from the unit's
                // ConUserProps and are passed to AddContentMetaDataUserProps with true.
                using (new ReadLock(readerWriterLock, sc_iLockTimeout))
                {
                    config.Resolve(archive, archiveUnit, out _, out var unitDef);

                    var con = new InternalCont();
                    con.UserProps = Transform(unitDef.ConUserProps);
                    con.ExtensionsEx = new ListWithDelete<IExtension>();
                    con.File = new NorneniaFileInfo();
                    con.LastModifiedId = UserIdOrNull;
                    con.LastModifiedUser = userName;
                    con.LastModifiedDate = DateTime.Now;
                    con.LastModifiedMachine = userMachine;

                    c5c8690082be1a7616736cbb34cfaa3c7.AddContentMetaDataUserProps(this, con.UserProps, true);
                    return con;
                }
            }

            /// <summary>
            /// Needs no configuration and so takes no lock; the extension is marked new and of type
            /// Main.
            /// </summary>
            public IExtension ExtTemplate()
            {
                return new InternalExtension()
                {
                    ExType = ExtensionType.Main,
                    File = new NorneniaFileInfo(),
                    IsNew = true
                };
            }
            #endregion

            #region Concrete ArchiveContexts

            /// <summary>
            /// Resolves both definitions from the EID; every overload passes the connection's
            /// RawMode into the context.
            /// </summary>
            internal ArchiveContext CreateArchiveContext(EID eid)
            {
                config.Resolve(eid, out var archiveDef, out var unitDef);
                return ArchiveContext.Create(archiveDef, unitDef, this, RawMode);
            }


            /// <summary>
            /// Same as the EID overload, but resolved from explicit archive and unit ids.
            /// </summary>
            internal ArchiveContext CreateArchiveContext(short arch, short archUnit)
            {
                config.Resolve(arch, archUnit, out var archiveDef, out var unitDef);
                return ArchiveContext.Create(archiveDef, unitDef, this, RawMode);
            }

            /// <summary>
            /// Builds an archive-level context whose unit definition is null.
            /// </summary>
            internal ArchiveContext CreateArchiveContext(short archiveId)
            {
               return ArchiveContext.Create(config.GetArchive(archiveId), null, this, RawMode);
            }
            #endregion

            #region Call Tracing

            /// <summary>
            /// Returns the static field ce18ed9ffe7654ce8a1b8be13393e8a13, which every audit
            /// transfer in this class goes through.
            /// </summary>
            private static InternalTransstore GetInternalTransstore()
            {
                return ce18ed9ffe7654ce8a1b8be13393e8a13;
            }

            /// <summary>
            /// Copies the entry into a Nornenia.Audit.AuditLogEntry and forwards it only when its
            /// action is one of six events and the unit's DocModeDefinite flag for that event is
            /// set; otherwise it is dropped without error. Actions are compared as enum name
            /// strings, such as "DocumentPrint", which is the form CreateLogEntry writes.
            /// </summary>
            [CLSCompliant(false)]
            public void WriteLogEntry(EID eid, AuditLogEntry log, bool success)
            {
                var auditLogEntry = new Nornenia.Audit.AuditLogEntry
                {
                    Action = (log.Action),
                    AuditId = (log.AuditId),
                    Content = log.Content,
                    Description = log.Description,
                    LogDate = log.LogDate,
                    ObjectId = log.ObjectId,
                    Source = log.Source,
                    UserId = log.UserId,
                };

                config.Resolve(eid, out _, out var unitDef);

                if (
                    ((log.Action == (ArchiveAuditEvents.DocumentSendByEmail.ToString()))
                    && (unitDef.DocModeDefinite.WriteToAuditOnSendDocByEmail)) ||
                    ((log.Action == (ArchiveAuditEvents.DocumentSaveLocal.ToString()))
                    && (unitDef.DocModeDefinite.WriteToAuditOnSaveDocumentToFile)) ||
                    ((log.Action == (ArchiveAuditEvents.DocumentInsertToItem.ToString()))
                    && (unitDef.DocModeDefinite.WriteToAuditOnInsertDocsToTask)) ||
                    ((log.Action == (ArchiveAuditEvents.DocumentRemoveFromItem.ToString()))
                    && (unitDef.DocModeDefinite.WriteToAuditOnRemoveDocsFromItem)) ||
                    ((log.Action == (ArchiveAuditEvents.DocumentRemoveFromTask.ToString()))
                    && (unitDef.DocModeDefinite.WriteToAuditOnRemoveDocsFromTask)) ||
                   ((log.Action == (ArchiveAuditEvents.DocumentPrint.ToString()))
                    && (unitDef.DocModeDefinite.WriteToAuditOnPrintDocument)))
                {
                    GetInternalTransstore().TransferLogEntry(auditLogEntry, success);
                }
            }

            /// <summary>
            /// A null request sequence is ignored; otherwise the whole batch is forwarded together
            /// with the error flag.
            /// </summary>
            internal static void LogBatchTodoDbIfNecessary(IEnumerable<AuditLogEntry> requests, bool errorsOccured)
            {
                if (requests != null)
                {
                    GetInternalTransstore().BufferAndTransferLogEntriesInBatchTodoDb(requests, errorsOccured);
                }
            }

            /// <summary>
            /// For TextEid "X", version 3 and conId "C7" this yields "X§3§C7"; with a null or empty
            /// conId it yields "X§3".
            /// </summary>
            public static string GetLogEntryObjectId(EID eid, int version, string conId)
            {
                if (!String.IsNullOrEmpty(conId))
                {
                    return String.Format("{0}§{1}§{2}", eid.TextEid, version, conId);
                }
                else
                {
                    return String.Format("{0}§{1}", eid.TextEid, version);
                }
            }

             /// <summary>
             /// Source is chosen by flag tests. If both the DocumentEvent and ContentEvent bits are
             /// set, the content test runs second and ContentAudit wins; if neither is set, Source
             /// keeps its default. LogDate is local time.
             /// </summary>
             [CLSCompliant(false)]
            public static AuditLogEntry CreateLogEntry(string userId, ArchiveAuditEvents auditEvent, string objectId, string description, object content)
            {
                var logEntry = new AuditLogEntry();
                logEntry.UserId = userId;
                if ((auditEvent & ArchiveAuditEvents.DocumentEvent) == ArchiveAuditEvents.DocumentEvent)
                {
                    logEntry.Source = ((int)AuditLogEntry.AuditLogSource.DocumentAudit);
                }
                if ((auditEvent & ArchiveAuditEvents.ContentEvent) == ArchiveAuditEvents.ContentEvent)
                {
                    logEntry.Source = ((int)AuditLogEntry.AuditLogSource.ContentAudit);
                }
                logEntry.Action = auditEvent.ToString();
                logEntry.LogDate = DateTime.Now;
                logEntry.ObjectId = objectId;
                logEntry.Description = description;
                logEntry.Content = content;

                return logEntry;
            }

            /// <summary>
            /// Builds the object id in the same format as GetLogEntryObjectId. Content is the file
            /// name only when a content item is given, and null otherwise.
            /// </summary>
            private void NewDocumentAudit(ArchiveContext context, ArchiveAuditEvents auditEvent, IDocument newDoc, IContent newCon)
            {
                var objectId = newCon == null ? String.Format("{0}§{1}", newDoc.Eid.TextEid, newDoc.Version) : String.Format("{0}§{1}§{2}", newDoc.Eid.TextEid, newDoc.Version, newCon.ConId);
                var content = newCon == null ? null : newCon.File.Name;

                var user = UserForAudit;
                context.WriteSingleLogEntry(CreateLogEntry(
                                 user, auditEvent, objectId, null, content));
            }

            /// <summary>
            /// The object id is the bare EID text, without a version.
            /// </summary>
            private void NewUserEventAudit(ArchiveContext context, ArchiveAuditEvents auditEvent, EID eid)
            {
                var user = UserForAudit;
                context.WriteSingleLogEntry(CreateLogEntry(user, auditEvent, eid.TextEid, null, null));
            }

             /// <summary>
             /// The object id is the EID text and version joined with '§', as in "X§3".
             /// </summary>
             private void NewUserEventAudit(ArchiveContext context, ArchiveAuditEvents auditEvent, EID eid, int vers)
             {
                var user = UserForAudit;
                string obj = String.Format("{0}§{1}", eid.TextEid, vers);
                context.WriteSingleLogEntry(CreateLogEntry(user, auditEvent, obj, null, null));
            }
            
            /// <summary>
            /// Writes one entry per document, all with the same audit user; an empty list writes
            /// nothing.
            /// </summary>
            private void NewDocsAudit(ArchiveContext context, ArchiveAuditEvents auditEvent, IList<IDocument> newDocIds)
            {
                var user = UserForAudit;
                foreach (var newDoc in newDocIds)
                {
                    var objectId = String.Format("{0}§{1}", newDoc.Eid.TextEid, newDoc.Version);

                    context.WriteSingleLogEntry(CreateLogEntry(
                                   user, auditEvent, objectId, null, null));
                }
            }
             #endregion


             #endregion
        }
    }
}

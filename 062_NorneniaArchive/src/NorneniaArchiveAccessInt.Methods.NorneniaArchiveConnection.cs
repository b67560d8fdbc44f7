/*
 * Writes a document's changed contents to the content table. TrySaveContent sorts each changed
 * content into an insert list or an update list, auditing it and calling the add or change
 * check-out contract on the way. Contents whose check-out call returns true are kept out of both
 * lists. New rows go through TryAttachBulkConts, which reuses one insert command for all of them,
 * and changed rows go one at a time through TryUpdateSaveContent. After each row is written, its
 * changed extensions are saved, and at the end both lists are handed to the matching check-in
 * contract calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Nornenia.Archive;
using static Nornenia.DB.DBAccess;
using Nornenia.Archive.API;
using Nornenia.Archive.Audit;
using Nornenia.Match;

namespace Nornenia.Archive
{
    public sealed partial class NorneniaArchiveAccessInt
    {
        public partial class NorneniaArchiveConnection : MarshalByRefObject, INorneniaArchive
        {
            #region Methods which save document/content

            /// <summary>
            /// Inserts every content in bulkList as a new row at version 1, with attachTime as both
            /// the archive date and the last-modified date.
            /// </summary>
            private void TryAttachBulkConts(ArchiveAccessContext norneniaArchiveAccess, InternalDoc doc, List<InternalCont> bulkList, DateTime attachTime)
            {
                using (NorneniaDBCommandBuilder.Insert updCmd = norneniaArchiveAccess._commandProvider.CreateInsert(norneniaArchiveAccess._debugSql, norneniaArchiveAccess.Config.DBTables.Cont))
                {
                    foreach (InternalCont cont in bulkList)
                    {
                        // The version is set before any value is read, so the ConVersion column
                        // and the later extension save both see 1.
                        cont.Version = 1;
                        var conID = cont.ConId;
                        // On the first row the command is not yet prepared, so each parameter is
                        // declared with its type and size. Later rows only get new values in the
                        // else branch.
                        if (!updCmd.IsPrepared())
                        {
                            updCmd.AddValue("DocID", DbType.AnsiString, doc.DocID, 28);
                            updCmd.AddValue("ConID", DbType.AnsiString, conID, 28);
                            updCmd.AddValue("ConSize", DbType.Int64, cont.File.Size, 19);
                            // The string-like columns take their database type from the
                            // configuration rather than a fixed DbType; 260 is the declared
                            // parameter size.
                            updCmd.AddValue("ConImportName", norneniaArchiveAccess.Config.GetColumnType(ValidColumnNames.ContField.Exclude.CONIMPORTNAME), cont.File.Name, 260);
                            updCmd.AddValue("ConArchiveDate", DbType.Date, attachTime);
                            updCmd.AddValue("ConCreatorID", norneniaArchiveAccess.Config.GetColumnType(ValidColumnNames.ContField.Exclude.CONCREATORID), UserIdOrNull);
                            updCmd.AddValue("ConCreatorName", norneniaArchiveAccess.Config.GetColumnType(ValidColumnNames.ContField.Exclude.CONCREATORNAME), _userName, 260);
                            updCmd.AddValue("DocVersion", DbType.Int32, doc.Version);
                            updCmd.AddValue("ConVersion", DbType.Int32, cont.Version);
                            updCmd.AddValue("ConLastModifiedDate", DbType.Date, attachTime);
                            updCmd.AddValue("ConLastModifiedID", norneniaArchiveAccess.Config.GetColumnType(ValidColumnNames.ContField.Exclude.CONLASTMODIFIEDID), UserIdOrNull);
                            updCmd.AddValue("ConLastModifiedName", norneniaArchiveAccess.Config.GetColumnType(ValidColumnNames.ContField.Exclude.CONLASTMODIFIEDNAME), _userName, 260);
                            updCmd.AddValue("ConLastModifiedMachine", norneniaArchiveAccess.Config.GetColumnType(ValidColumnNames.ContField.Exclude.CONLASTMODIFIEDMACHINE), _machineName, 260);
                            // A ColdformFile of 0 is stored as NULL, by the same rule as iif
                            // below.
                            updCmd.AddValue("ConColdformFile", DbType.Int32, cont.ColdformFile == 0 ? (object)DBNull.Value : cont.ColdformFile);
                            updCmd.AddValue("ConExtensionsCount", DbType.Int32, cont.ExtensionCount);
                            updCmd.AddValue("ConFileID", DbType.Int64, cont.File.Id.HsmID, 19);
                            // ConHSFileID exists only when the hybrid store is enabled, and the
                            // same check in the else branch keeps the two parameter sets matching.
                            if (norneniaArchiveAccess.Config.HybridStoreEnabled)
                            {
                                updCmd.AddValue("ConHSFileID", DbType.Int64, HybridStoreFile.GetHsFileIdForDB(cont.File.Id), 19);
                            }
                            FileIdEmpty.Verify(cont.File.Id);

                            AddParamForUserProperties(updCmd, cont.UserProps.Values, norneniaArchiveAccess.Config.ContPropSchema);
                            // The command is prepared only when further rows will reuse it. With a
                            // single content, the loop ends after this one unprepared execution.
                            if (bulkList.Count > 1)
                            {
                                updCmd.Prepare();
                            }
                        }
                        else
                        {
                            // ConArchiveDate, ConCreatorID and ConCreatorName are not reset here,
                            // so every later row keeps the values bound for the first row.
                            updCmd.SetParamValue("DocID", doc.DocID);
                            updCmd.SetParamValue("ConID", conID);
                            updCmd.SetParamValue("ConSize", cont.File.Size);
                            updCmd.SetParamValue("ConImportName", cont.File.Name);
                            updCmd.SetParamValue("DocVersion", doc.Version);
                            updCmd.SetParamValue("ConVersion", cont.Version);
                            updCmd.SetParamValue("ConLastModifiedDate", attachTime);
                            updCmd.SetParamValue("ConLastModifiedID", UserIdOrNull);
                            updCmd.SetParamValue("ConLastModifiedName", _userName);
                            updCmd.SetParamValue("ConLastModifiedMachine", _machineName);
                            updCmd.SetParamValue("ConColdformFile", cont.ColdformFile == 0 ? (object)DBNull.Value : cont.ColdformFile);
                            updCmd.SetParamValue("ConExtensionsCount", cont.ExtensionCount);
                            updCmd.SetParamValue("ConFileID", cont.File.Id.HsmID);
                            if (norneniaArchiveAccess.Config.HybridStoreEnabled)
                            {
                                updCmd.SetParamValue("ConHSFileID", HybridStoreFile.GetHsFileIdForDB(cont.File.Id));
                            }
                            FileIdEmpty.Verify(cont.File.Id);
                            // Later rows set user properties through ContPropParamSchema, while
                            // the first row declared them from ContPropSchema.
                            SetParamForUserProperties(updCmd, cont.UserProps.Values, norneniaArchiveAccess.Config.ContPropParamSchema);
                        }

                        int insCount = updCmd.Execute();
                        // Extensions are saved only after their content row has been inserted, and
                        // they are passed the content's version 1.
                        TrySaveContExtensions(norneniaArchiveAccess, cont, attachTime, doc);
                    }
                }
            }
            /// <summary>
            /// Maps 0 to DBNull and any other value to the boxed int: iif(0) gives NULL, iif(7)
            /// gives 7.
            /// </summary>
            private static object iif(int i)
            {
                return (i == 0 ? (object)DBNull.Value : i);
            }
            private void TrySaveContent(ArchiveAccessContext norneniaArchiveAccess, InternalDoc doc)
            {
                // One timestamp, the document's last-modified date, is used for every content
                // written in this save.
                DateTime attachTime = doc.LastModifiedDate;
                List<InternalCont> updateList = new List<InternalCont>(doc.Contents.Count);
                List<InternalCont> bulkList = new List<InternalCont>(doc.Contents.Count);
                foreach (InternalCont cont in doc.Contents)
                {
                    if (cont.Changed)
                    {
                        // Version 0 means the content has never been stored. A version-1 content
                        // in a shelved document whose file changed is also inserted again rather
                        // than updated. For example, version 1 in a shelved document with a
                        // changed file goes to bulkList, while version 2 goes to updateList.
                        if (cont.Version == 0 || (cont.Version == 1 && doc.IsShelvedVersion && cont.File.Changed))  // insert new
                        {
                            // Auditing happens before the check-out call, so the event is recorded
                            // even when the contract keeps the content out of the list.
                            if (norneniaArchiveAccess.Config.AuditConfig.ContentAdding)
                                TryAuditContentEvent(norneniaArchiveAccess, ArchiveAuditEvents.ContentAdd, doc, cont);
                            if (!NorneniaArchiveAccess.CheckOutAddContract(this, norneniaArchiveAccess, doc, cont))
                                bulkList.Add(cont);

                        }
                        else  // need update
                        {
                            if (norneniaArchiveAccess.Config.AuditConfig.ContentChanging)
                                TryAuditContentEvent(norneniaArchiveAccess, ArchiveAuditEvents.ContentChange, doc, cont);
                            if (!NorneniaArchiveAccess.CheckOutChangeContract(this, norneniaArchiveAccess, doc, cont))
                                updateList.Add(cont);
                        }
                    }
                }

                // All inserts run before any update.
                if (bulkList.Count > 0)
                {
                    TryAttachBulkConts(norneniaArchiveAccess, doc, bulkList, attachTime);
                }
                // Updates run one at a time, each with its own command.
                foreach (InternalCont cont in updateList)
                {
                    // TryUpdateSaveContent writes cont.LastModifiedDate, so it must be set to the
                    // shared timestamp before the call.
                    cont.LastModifiedDate = attachTime;
                    // With updateTable true, the content version is bumped unless the document is
                    // shelved.
                    TryUpdateSaveContent(norneniaArchiveAccess, doc, cont, true);
                    TrySaveContExtensions(norneniaArchiveAccess, cont, attachTime, doc);
                }
                
                // The check-in calls run even when the lists are empty.
                NorneniaArchiveAccess.CheckInAddContract(this, norneniaArchiveAccess, doc, bulkList);
                NorneniaArchiveAccess.CheckInChangeContract(this, norneniaArchiveAccess, doc, updateList);
            }

            /// <summary>
            /// Updates one content row, selected by ConID, with the current file, version and
            /// modifier data. prepareCmd chooses whether user-property parameters are declared or
            /// only set.
            /// </summary>
            private void TryUpdateSaveContent(ArchiveAccessContext norneniaArchiveAccess, InternalDoc doc, InternalCont cont, bool updateTable, bool prepareCmd = false)
            {
                using (NorneniaDBCommandBuilder.Update updCmd = norneniaArchiveAccess._commandProvider.CreateUpdate(norneniaArchiveAccess._debugSql, norneniaArchiveAccess.Config.DBTables.Cont))
                {
                    if (updateTable)
                    {
                        // A shelved document keeps the content's version; otherwise it grows by
                        // one, for example 3 becomes 4.
                        if (!doc.IsShelvedVersion)
                            cont.Version = cont.Version + 1;
                    }
                    updCmd.AddSet("ConImportName", norneniaArchiveAccess.Config.GetColumnType(ValidColumnNames.ContField.Exclude.CONIMPORTNAME), cont.File.Name, 260);
                    updCmd.AddSet("ConSize", DbType.Int64, cont.File.Size);
                    updCmd.AddSet("DocVersion", DbType.Int32, doc.Version);
                    updCmd.AddSet("ConVersion", DbType.Int32, cont.Version);
                    updCmd.AddSet("ConLastModifiedDate", DbType.Date, cont.LastModifiedDate);
                    updCmd.AddSet("ConLastModifiedID", norneniaArchiveAccess.Config.GetColumnType(ValidColumnNames.ContField.Exclude.CONLASTMODIFIEDID), UserIdOrNull);
                    updCmd.AddSet("ConLastModifiedName", norneniaArchiveAccess.Config.GetColumnType(ValidColumnNames.ContField.Exclude.CONLASTMODIFIEDNAME), _userName, 260);
                    updCmd.AddSet("ConLastModifiedMachine", norneniaArchiveAccess.Config.GetColumnType(ValidColumnNames.ContField.Exclude.CONLASTMODIFIEDMACHINE), _machineName, 260);
                    updCmd.AddSet("ConColdformFile", DbType.Int32, iif(cont.ColdformFile));
                    updCmd.AddSet("ConExtensionsCount", DbType.Int32, cont.ExtensionCount);
                    updCmd.AddSet("ConFileID", DbType.Int64, cont.File.Id.HsmID);
                    // As in the insert, the hybrid-store file id is written only when that store
                    // is enabled.
                    if (norneniaArchiveAccess.Config.HybridStoreEnabled)
                    {
                        updCmd.AddSet("ConHSFileID", DbType.Int64, HybridStoreFile.GetHsFileIdForDB(cont.File.Id), 19);
                    }
                    FileIdEmpty.Verify(cont.File.Id);
                    // TrySaveContent passes no prepareCmd, so the default false sends the user
                    // properties through SetParamForUserProperties.
                    if (prepareCmd)
                        AddParamForUserProperties(updCmd, cont.UserProps.Values, norneniaArchiveAccess.Config.ContPropSchema);
                    else
                        SetParamForUserProperties(updCmd, cont.UserProps.Values, norneniaArchiveAccess.Config.ContPropSchema);
                    // The WHERE clause matches on ConID alone.
                    updCmd.AddConditionEqual("ConID", DbType.AnsiString, cont.ConId, 50);

                    int updCount = updCmd.Execute();
                }
            }
            #endregion

            #region Common methods

            /// <summary>
            /// Ulozi extension daneho contentu.
            /// </summary>
            private void TrySaveContExtensions(ArchiveAccessContext norneniaArchiveAccess, InternalCont cont, DateTime attachTime, InternalDoc doc)
            {
                // Only changed extensions are written. Each is given cont.Version, so callers must
                // set or bump the version before calling this.
                foreach (InternalExtension ext in cont.Extensions)
                {
                    if (ext.Changed)
                    {
                        TrySaveContExtension(norneniaArchiveAccess, cont.ConId, cont.Version, attachTime, ext, doc);
                    }
                }
            }

            #endregion
        }
    }
}

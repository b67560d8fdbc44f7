/*
 * Archives one document: it inserts or updates its database row, stores file and retention data,
 * runs audit and the c5c8690082be1a7616736cbb34cfaa3c7 hooks, then removes the per-document
 * working directory. ArchiveInternal drives the whole flow. The other methods are helpers for the
 * shelved store: building per-user paths, copying client files there, reopening shelved files as
 * streams, and deleting directories depth-first. An ArchiveContent from the caller is reused.
 * Otherwise one is created and disposed per call. Streams opened along the way go into a
 * DisposableStreamList that lives only for the archive call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Nornenia.Archive.Audit;
using Nornenia.Utils;

namespace Nornenia.Archive
{
	/// <summary>
	/// Zugriff auf residentes NORNENIA-Archiv als Klasse 
	/// </summary>
	public sealed partial class NorneniaArchiveAccessInt : Nornenia.Archive.API.NorneniaArchiveAccessServer
	{
        public partial class NorneniaArchiveConnection : MarshalByRefObject, INorneniaArchive
        {
            /// <summary>
            /// A null or empty DocID means the document is new and gets a row inserted; otherwise
            /// the existing row is updated. parentOnly skips the update-failure check, the file-id
            /// clearing and the content validation. newDocId sets the id of a new document; without
            /// it CreateID() is used.
            /// </summary>
            private void ArchiveInternal(
                InternalDoc annotation,
                ArchiveContent archiveContent = null,
                bool parentOnly = false,
                string newDocId = null)
            {
                // The whole archive run, including the early return from the reject hooks, is
                // timed inside this stopwatch scope.
                using (NorneniaStopWatch.NorneniaStopWatch.Create(s_swLog, NorneniaArchiveMessageStrings.MessageNr(NorneniaArchiveMessageStrings.STOPWATCH_Archive), annotation.Eid.Archive, annotation.Eid.ArchiveUnit))
                {
                    using (DisposableStreamList streams = new DisposableStreamList())
                    {
                        // A null expression in a using is allowed, so a caller-supplied
                        // archiveContent is used but never disposed here; only a content created
                        // from the EID is disposed.
                        using (var ac = archiveContent != null ? null : CreateArchiveContent(annotation.Eid))
                        {
                            ArchiveContent useAc = archiveContent ?? ac;

                            var arcInfo = useAc.ArchiveInfo;
                            var currentArc = (NorneniaExtendedArchiveDBManagement.CurrentArc)useAc.CurrentArcInfo;
                            List<FileID> fileIdsOnlyInNornenia = new List<FileID>();
                            bool newDoc = string.IsNullOrEmpty(annotation.DocID);

                            // The id is assigned before ConvertUserPropertiesForArchive, the hooks
                            // and the insert, so all of them see the final DocID.
                            if (newDoc)
                                annotation.DocID = newDocId ?? CreateID();
                            else
                            {
                                // Shelved versions and parent-only runs skip CheckUpdateFailure.
                                if (!annotation.IsShelvedVersion && !parentOnly)
                                    CheckUpdateFailure(useAc, annotation.Eid, true);
                            }
                            ConvertUserPropertiesForArchive(annotation, streams);

                            if (!parentOnly)
                            {
                                // File ids are cleared before validation, so ValidateContents sees
                                // the contents as they will be stored.
                                ClearFileIds(annotation, newDoc, useAc);

                                ValidateContents(arcInfo, annotation);
                            }
                            // An existing DocID with Version 1 is still handled as new: it takes
                            // the add audit, RejectArchive, the insert branch and AfterArchive.
                            // CheckUpdateFailure has already run for it by this point.
                            if (!newDoc && annotation.Version == 1)
                            {
                                newDoc = true;
                            }
                            if (newDoc)
                            {
                                if (useAc.ArchiveInfo.CurrentUser.IsAuditingDocumentAdd)
                                {
                                    Audit(useAc, ArchiveAuditEvents.DocumentAdd, annotation, null);
                                }
                            }
                            else
                            {
                                if (useAc.ArchiveInfo.CurrentUser.IsAuditingDocumentChange)
                                {
                                    Audit(useAc, ArchiveAuditEvents.DocumentChange, annotation, null);
                                }
                            }
                            // If the reject hook returns true, the method returns before any file
                            // or row is written. The using scopes are disposed, but
                            // DeleteTemporaryDirectory below is not reached.
                            if (newDoc ? 
                                c5c8690082be1a7616736cbb34cfaa3c7.RejectArchive((INorneniaArchive)this, useAc, annotation) : 
                                c5c8690082be1a7616736cbb34cfaa3c7.RejectOverwrite((INorneniaArchive)this, useAc, annotation))
                                    return;

                            // The hook may change this value through ref. If the hook returns
                            // true, that value is used as is and fileRetDate stays null.
                            int retTimeMonth = annotation.ExplicitRetentionTimeMonths ?? 0;
                            DateTime? fileRetDate = null;

                            if (!c5c8690082be1a7616736cbb34cfaa3c7.CheckMayArchiveWithCustomRetTime((INorneniaArchive)this,useAc, annotation, ref retTimeMonth))
                            {
                                if (annotation.ExplicitRetentionDate != null)
                                {
                                    // An explicit date wins over an explicit month count. The date
                                    // is turned into months from now, and it is also written into
                                    // the configured retention user property column, if one is
                                    // set.
                                    fileRetDate = annotation.ExplicitRetentionDate;
                                    retTimeMonth = HybridStore.HybridStoreAccess.RetMonthsFromNow(fileRetDate.Value, DateTime.Now);
                                    if (arcInfo.RetTimePropUserProperty != null && !string.IsNullOrEmpty(arcInfo.RetTimePropUserProperty.Column))
                                    {
                                        annotation.UserProps[arcInfo.RetTimePropUserProperty.Column].Value = fileRetDate.Value;
                                    }
                                }
                                else if(annotation.ExplicitRetentionTimeMonths != null)
                                {
                                    // Example: ExplicitRetentionTimeMonths = 24 with no date gives
                                    // retTimeMonth = 24, and the retention column, if configured,
                                    // gets DateTime.Now plus 24 months.
                                    retTimeMonth = annotation.ExplicitRetentionTimeMonths.Value;

                                    if (arcInfo.RetTimePropUserProperty != null && !string.IsNullOrEmpty(arcInfo.RetTimePropUserProperty.Column))
                                    {
                                        annotation.UserProps[arcInfo.RetTimePropUserProperty.Column].Value = DateTime.Now.AddMonths((int)retTimeMonth);
                                    }
                                }
                                else
                                {
                                    // Without a configured RetTimePropUserProperty the month count
                                    // stays at 0.
                                    if (arcInfo.RetTimePropUserProperty != null)
                                        retTimeMonth = arcInfo.RetTimePropUserProperty.GetRetTimeUserProp(currentArc, annotation);
                                }
                            }

                            // File records are written with the retention computed above, before
                            // the document row itself.
                            UpdateFileInformationInDB(useAc, annotation.Eid, annotation.Contents, (int)retTimeMonth, fileRetDate, annotation.ExplicitStorageSchemeId, fileIdsOnlyInNornenia);
                            // The ids to delete are collected before the row is written; the
                            // matching device files are removed only after the insert or update
                            // has run.
                            var fileIdsToDeleteOfDoc = GetFileIdsToDelete(useAc, annotation);
                            CorrectUrnOfStreams(annotation);

                            if (newDoc)
                            {
                                // The insert writes creator, creation date and checkout status.
                                // The update branch below writes none of these.
                                using (var insCmd = useAc.DbManagement.CreateInsert(useAc.TableName, arcInfo.VarcharLength.Desc))
                                {
                                    insCmd.AddValue(NorneniaArchiveMessageStrings.SR_DOC_ID, System.Data.DbType.AnsiString, annotation.DocID);
                                    insCmd.AddValue(NorneniaArchiveMessageStrings.SR_DOCCREATORID, arcInfo.GetColName(ValidColumnNames.DocField.Exclude.DOCCREATORID), annotation.DocCreatorId);
                                    insCmd.AddValue(NorneniaArchiveMessageStrings.SR_DOCCREATOR, arcInfo.GetColName(ValidColumnNames.DocField.Exclude.DOCCREATORNAME), annotation.Creator);
                                    insCmd.AddValue(NorneniaArchiveMessageStrings.SR_DOCCREATIONDATE, System.Data.DbType.Date, annotation.CreationDate);
                                    insCmd.AddValue(NorneniaArchiveMessageStrings.SR_DOCCHECKOUT,System.Data.DbType.Int32,(int)annotation.CheckOutStatus);
                                    insCmd.AddValue(NorneniaArchiveMessageStrings.SR_DOCCHECKOUTBY, arcInfo.GetColName(ValidColumnNames.DocField.Exclude.DOCCHECKOUTNAME), annotation.CheckOutUser);
                                    insCmd.AddValue(NorneniaArchiveMessageStrings.SR_DOCCHECKOUTWORKSTATION, arcInfo.GetColName(ValidColumnNames.DocField.Exclude.DOCCHECKOUTMACHINE), annotation.CheckOutMachine);
                                    insCmd.AddValue(NorneniaArchiveMessageStrings.SR_DOCVERSION, System.Data.DbType.Int32,annotation.Version);
                                    insCmd.AddValue(NorneniaArchiveMessageStrings.SR_DOCLASTMOD, System.Data.DbType.Date, annotation.LastModifiedDate);
                                    insCmd.AddValue(NorneniaArchiveMessageStrings.SR_DOCLASTMODBYID, arcInfo.GetColName(ValidColumnNames.DocField.Exclude.DOCLASTMODIFIEDID), annotation.LastModifiedId);
                                    insCmd.AddValue(NorneniaArchiveMessageStrings.SR_DOCLASTMODBYUSER, arcInfo.GetColName(ValidColumnNames.DocField.Exclude.DOCLASTMODIFIEDNAME), annotation.LastModifiedUser);
                                    insCmd.AddValue(NorneniaArchiveMessageStrings.SR_DOCLASTMODBYWORKSTATION, arcInfo.GetColName(ValidColumnNames.DocField.Exclude.DOCLASTMODIFIEDMACHINE), annotation.LastModifiedMachine);
                                    insCmd.AddValue( NorneniaArchiveMessageStrings.SR_FILESCNT, System.Data.DbType.Int32,annotation.ContentCount);
                                    insCmd.AddValue(NorneniaArchiveMessageStrings.SR_HASEXTENSION, System.Data.DbType.Int16, annotation.ExtensionExists ? (short)1 : (short)0);
                                    AddUserProperties(insCmd, annotation.UserProps.Values, arcInfo.UserPropertyNames);
                                    insCmd.Execute();
                                }
                            }
                            else
                            {
                                // On update, checkout status is handed to
                                // ChangeCheckInCheckOutFromDoc before the SET list is built. The
                                // name, machine and user strings here are limited to 150 and the
                                // DocID condition to 50.
                                using (var updCmd = useAc.DbManagement.CreateUpdate(useAc.TableName, arcInfo.VarcharLength.Desc))
                                {
                                    ChangeCheckInCheckOutFromDoc(useAc, annotation);

                                    updCmd.AddSet(NorneniaArchiveMessageStrings.SR_DOCCHECKOUTBY, arcInfo.GetColName(ValidColumnNames.DocField.Exclude.DOCCHECKOUTNAME), annotation.CheckOutUser, 150);
                                    updCmd.AddSet(NorneniaArchiveMessageStrings.SR_DOCCHECKOUTWORKSTATION, arcInfo.GetColName(ValidColumnNames.DocField.Exclude.DOCCHECKOUTMACHINE), annotation.CheckOutMachine, 150);
                                    updCmd.AddSet(NorneniaArchiveMessageStrings.SR_DOCVERSION, System.Data.DbType.Int32, annotation.Version);
                                    updCmd.AddSet(NorneniaArchiveMessageStrings.SR_DOCLASTMOD, System.Data.DbType.Date, annotation.LastModifiedDate);
                                    updCmd.AddSet(NorneniaArchiveMessageStrings.SR_DOCLASTMODBYID, arcInfo.GetColName(ValidColumnNames.DocField.Exclude.DOCLASTMODIFIEDID), annotation.LastModifiedId);
                                    updCmd.AddSet(NorneniaArchiveMessageStrings.SR_DOCLASTMODBYUSER, arcInfo.GetColName(ValidColumnNames.DocField.Exclude.DOCLASTMODIFIEDNAME), annotation.LastModifiedUser, 150);
                                    updCmd.AddSet(NorneniaArchiveMessageStrings.SR_DOCLASTMODBYWORKSTATION, arcInfo.GetColName(ValidColumnNames.DocField.Exclude.DOCLASTMODIFIEDMACHINE), annotation.LastModifiedMachine, 150);
                                    updCmd.AddSet(NorneniaArchiveMessageStrings.SR_FILESCNT, System.Data.DbType.Int32, annotation.ContentCount);
                                    updCmd.AddSet(NorneniaArchiveMessageStrings.SR_HASEXTENSION, System.Data.DbType.Int16, annotation.ExtensionExists ? (short)1 : (short)0);
                                    AddUserProperties(updCmd, annotation.UserProps.Values, arcInfo.UserPropertyNames);
                                    updCmd.AddConditionEqual(NorneniaArchiveMessageStrings.SR_DOC_ID, System.Data.DbType.AnsiString, annotation.DocID, 50);
                                    updCmd.Execute();
                                }
                            }
                            // Files are deleted only after the row has been written, so the row is
                            // never left pointing at files that are already gone.
                            DeleteFiles(useAc, annotation);

                            foreach (FileID fileIdD in fileIdsToDeleteOfDoc)
                            {
                                DeviceDeleteFile(useAc, fileIdD, true);
                            }

                            if (newDoc)
                            {
                                c5c8690082be1a7616736cbb34cfaa3c7.AfterArchive((INorneniaArchive)this, useAc, annotation);
                            }
                            else
                            {
                                c5c8690082be1a7616736cbb34cfaa3c7.AfterOverwrite((INorneniaArchive)this, useAc, annotation);
                            }

                            // Only a content created by this call, which is ac, is flagged here,
                            // just before it is disposed. A caller-supplied content is left
                            // unchanged.
                            if (ac != null)
                            {
                                ac.SetSubCallsIsServerConnection();
                                ac.HasSubArchiveContents = true;
                            }
                            UpdateInfo(annotation);
                        }
                    }
                }
                // Runs after all using scopes have ended, so the streams collected in the list
                // have been disposed before their directory is deleted.
                DeleteTemporaryDirectory(annotation.Eid);
            }
            /// <summary>
            /// Rewrites the mutable columns of an existing row by DocID. Unlike the update branch
            /// in ArchiveInternal, it also sets the checkout status directly, and it uses
            /// SetUserProperties instead of AddUserProperties.
            /// </summary>
            private void UpdateDocumentRow(ArchiveContent archiveContent, InternalDoc annotation)
            {
                var arcInfo = archiveContent.ArchiveInfo;
                using (var updCmd = archiveContent.DbManagement.CreateUpdate(archiveContent.TableName, arcInfo.VarcharLength.Desc))
                {
                    updCmd.AddSet(NorneniaArchiveMessageStrings.SR_DOCCHECKOUT, System.Data.DbType.Int32, (int)annotation.CheckOutStatus);
                    updCmd.AddSet(NorneniaArchiveMessageStrings.SR_DOCCHECKOUTBY, arcInfo.GetColName(ValidColumnNames.DocField.Exclude.DOCCHECKOUTNAME), annotation.CheckOutUser, 150);
                    updCmd.AddSet(NorneniaArchiveMessageStrings.SR_DOCCHECKOUTWORKSTATION, arcInfo.GetColName(ValidColumnNames.DocField.Exclude.DOCCHECKOUTMACHINE), annotation.CheckOutMachine, 150);
                    updCmd.AddSet(NorneniaArchiveMessageStrings.SR_DOCVERSION, System.Data.DbType.Int32, annotation.Version);
                    updCmd.AddSet(NorneniaArchiveMessageStrings.SR_DOCLASTMOD, System.Data.DbType.Date, annotation.LastModifiedDate);
                    updCmd.AddSet(NorneniaArchiveMessageStrings.SR_DOCLASTMODBYID, arcInfo.GetColName(ValidColumnNames.DocField.Exclude.DOCLASTMODIFIEDID), annotation.LastModifiedId);
                    updCmd.AddSet(NorneniaArchiveMessageStrings.SR_DOCLASTMODBYUSER, arcInfo.GetColName(ValidColumnNames.DocField.Exclude.DOCLASTMODIFIEDNAME), annotation.LastModifiedUser, 150);
                    updCmd.AddSet(NorneniaArchiveMessageStrings.SR_DOCLASTMODBYWORKSTATION, arcInfo.GetColName(ValidColumnNames.DocField.Exclude.DOCLASTMODIFIEDMACHINE), annotation.LastModifiedMachine, 150);
                    updCmd.AddSet(NorneniaArchiveMessageStrings.SR_FILESCNT, System.Data.DbType.Int32, annotation.ContentCount);
                    updCmd.AddSet(NorneniaArchiveMessageStrings.SR_HASEXTENSION, System.Data.DbType.Int16, annotation.ExtensionExists ? (short)1 : (short)0);
                    SetUserProperties(updCmd, annotation.UserProps.Values, arcInfo.UserPropertyNames);
                    updCmd.AddConditionEqual(NorneniaArchiveMessageStrings.SR_DOC_ID, System.Data.DbType.AnsiString, annotation.DocID, 50);
                    updCmd.Execute();
                }
            }
            private string GetArchiveUnitAndDirForPath(EID eid)
            {
                // The path is built from a copy of the EID with 0 as its first argument and with
                // Archive, ArchiveUnit and DocID kept. It is nested under the encoded user name,
                // giving userFolder/PathFormat().
                var ps = new EID(0, eid.Archive, eid.ArchiveUnit, eid.DocID);
                var res = Path.Combine(PathEncoder.Encode(userName), ps.PathFormat());
                return res;
            }
            /// <summary>
            /// Returns only the encoded per-user folder, without any document subpath.
            /// </summary>
            private string GetArchiveUnitAndDirForPath()
            {
                return PathEncoder.Encode(userName);
            }
            /// <summary>
            /// Zum Shelven darf eine FileId nicht neu erzeugt und es dürfen nicht die Files in den Pfad, welcher durch FileId festgelegt ist,
            /// kopiert werden.
            /// Im Lauf des ArchiveFinishTag wird dann beliebig für diese FileIds ein neuer Sicherungspfad erzeugt.
            /// FileIdSheleved als FileId deutet diese besondere Behandlung bei Löschen/Sichern/Verschieben von und in den Sicherungsbereich an.
            /// </summary>
            /// <param name="current"></param>
            /// <param name="temporaryFileId"></param>
            private void CopyClientFileToShelvedPath(INorneniaFileInfo current, string temporaryFileId)
            {
                // FileMode.Create overwrites any existing file with the same temporary id in the
                // shelved store.
                FileStream ostr = new FileStream(Path.Combine(config.ShelvedStoreDirectory, temporaryFileId), FileMode.Create);
                using (ostr)
                {
                    Md5Value md5c = Nornenia.Utils.Helper.CopyWithMD5(current.ClientFile, ostr);
                    // The double cast throws InvalidCastException if current is not a
                    // NorneniaFileInfo. The server file is set to a FileIdSheleved that carries
                    // the temporary id and the client's MD5.
                    NorneniaFileInfo iinfo = (NorneniaFileInfo)(INorneniaFileInfo)current;
                    iinfo.SetServerFile(new FileIdSheleved(temporaryFileId, iinfo.ClientMd5));
                }
            }
            /// <summary>
            /// Shelve is used only when the document is already checked out and is either a shelved
            /// version or forceVersioned is set. In every other case, even with forceVersioned, it
            /// is archived normally.
            /// </summary>
            private EID ArchiveOrVersioned(IDocument doc, AutoCheckOut autoCheckoutInfo, bool forceVersioned)
            {
                if (autoCheckoutInfo.AlreadyCheckedOut)
                {
                    if (doc.IsShelvedVersion || forceVersioned)
                    {
                        return Shelve(doc);
                    }
                }
                return Archive(doc);
            }
            private void DeleteTemporaryDirectory(EID eid)
            {
                string currentPath = null;
                // Server connections clean up their server-side document path. Other connections
                // clean up shelvedStore/userFolder/documentPath.
                if (IsServerConnection)
                {
                    currentPath = GetServerPathForDoc(eid);
                }
                else
                {
                    currentPath = Path.Combine(config.ShelvedStoreDirectory, GetArchiveUnitAndDirForPath(eid));
                }
                if (currentPath != null && Directory.Exists(currentPath))
                {
                    // The return value is ignored. If the document directory cannot be removed,
                    // the parent is not empty and is kept by the check below.
                    DeleteDirectoryContentsRecurs(eid, currentPath, true);
                    // Only the immediate parent is removed, and only when it is empty; higher
                    // ancestors are left in place.
                    string parentPath = Path.GetDirectoryName(currentPath);
                    if (Directory.GetFileSystemEntries(parentPath).Length == 0)
                    {
                        Directory.Delete(parentPath);
                    }
                }
            }
            /// <summary>
            /// Deletes depth-first: subdirectories first, always including the subdirectory itself,
            /// then the files, then currentPath only when deleteSubDirs is true. Exceptions from
            /// File.Delete are not caught and propagate to the caller.
            /// </summary>
            private bool DeleteDirectoryContentsRecurs(EID eid, string currentPath, bool deleteSubDirs)
            {
                foreach (string dperc in Directory.GetDirectories(currentPath))
                {
                    // The result of each recursive call is ignored, so a subdirectory that stays
                    // behind only shows up as a failure when its parent is deleted.
                    DeleteDirectoryContentsRecurs(eid, dperc, true);
                }
                foreach (string fperc in Directory.GetFiles(currentPath))
                {
                    File.Delete(fperc);
                }
                if (deleteSubDirs)
                {
                    try
                    {
                        Directory.Delete(currentPath);
                    }
                    catch (Exception e)
                    {
                        // This one HResult is logged at Info and every other failure at Warn. In
                        // both cases the contents are already gone and false is returned.
                        if (e.HResult == -2147024751) //0x80070091
                        {
                            log.Info(string.Format(NorneniaArchiveMessageStrings.LOG_DirectoryNotDeletedContentsDeleted, eid, currentPath), e);
                        }
                        else
                        {
                            log.Warn(string.Format(NorneniaArchiveMessageStrings.LOG_DirectoryNotDeletedContentsDeleted, eid, currentPath), e);
                        }
                        return false;
                    }
                }
                return true;
            }
            /// <summary>
            /// Stellt die File-Streams unter den pfaden des Annotationsobjekts bereit
            /// </summary>
            /// <param name="innerFileInfo"></param>
            /// <param name="streams"></param>
            private void CopyStreamsForPlugins(INorneniaFileInfo innerFileInfo, DisposableStreamList streams)
            {
                // Only a NorneniaFileInfo whose id is shelved is changed. Other implementations
                // and non-shelved ids are left untouched.
                NorneniaFileInfo pfi = innerFileInfo as NorneniaFileInfo;
                if (pfi != null)
                {
                    if (pfi.Id.IsShelved())
                    {
                        FileIdSheleved id = (FileIdSheleved)pfi.Id.OtherID;
                        // The shelved file is opened read-only and becomes the client file, with
                        // its length and stored MD5. Adding the stream to the list lets the list's
                        // owner dispose it.
                        Stream ostr = new FileStream(Path.Combine(config.ShelvedStoreDirectory, id.FilePath), FileMode.Open, FileAccess.Read);
                        pfi.ChangeClientFile(ostr, ostr.Length, id.Md5);
                        streams.Add(ostr);
                    }
                }
            }
        }
	}
}

/*
 * Reads document and content metadata, check-in state and checkout details from the archive
 * database, loads COLD form files through a cache, and deletes stored files of several storage
 * kinds. Each read method opens its own command from the given database object and either fills a
 * passed-in document or content or returns a CheckInInfo value. ReadDocumentMetaData loads
 * contents and extensions in an order that depends on whether a stored version is requested, then
 * resolves gzip and split attachments. Both public GetColdForm overloads run under the connection
 * lock. Deletion dispatches on the FileID kind, recursing into wrapper types, and does no local
 * work at all when DeletingViaWebservice returns true.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Nornenia.Archive.HybridStore;
using Nornenia.Archive.API;
using Nornenia.DB;
using static Nornenia.DB.DBAccess;
using Nornenia.ArchiveFileAccess;
using Nornenia.Utils;

namespace Nornenia.Archive
{
    public sealed partial class NorneniaArchiveAccessInt : API.NorneniaArchiveAccessServer
    {
        public partial class NorneniaArchiveConnection : MarshalByRefObject, INorneniaArchive
        {
            #region private Methoden (Datenbank)

            /// <summary>
            /// Fills the content's user properties in two independent steps: the physical source
            /// and checksum when the archive settings enable content metadata, and the document
            /// metadata fields when the archive manager enables them, so either, both or neither
            /// step may run.
            /// </summary>
            private void ReadContentMetaData(NorneniaArchiveDB db, IContent cont, FileID contID)
            {
                if (db.Settings.DBContMetaDataEnabled)
                {
                    // For HSM files both properties are set to null; only non-HSM files are looked
                    // up in local storage for a saved path and checksum.
                    if (contID.IsHsm())
                    {
                        cont.UserProps[NorneniaDBSql.nornenia_Content.FieldPhysSource].Value = null;
                        cont.UserProps[NorneniaDBSql.nornenia_Content.FieldCheckSum].Value = null;
                    }
                    else
                    {
                        NorneniaLocalStorage local = NorneniaLocalStorage.GetObjectOrDefault(contID);
                        cont.UserProps[NorneniaDBSql.nornenia_Content.FieldPhysSource].Value = local.SavedPath;
                        cont.UserProps[NorneniaDBSql.nornenia_Content.FieldCheckSum].Value = local.CheckSum;
                    }
                }
                if (m_archiveManager.DBDocMetaDataEnabled)
                {
                    // Four document metadata properties are read: the three enum variants of the
                    // meta-doc field, where only the first gets the base field name as its third
                    // argument and the other two get null, and the document type field, which gets
                    // the type computed from the content's file ID.
                    ReadDocMetaData(cont.UserProps, NorneniaDBSql.nornenia_Content.FieldMetaDoc + "_Enum1", NorneniaDBSql.nornenia_Content.FieldMetaDoc);
                    ReadDocMetaData(cont.UserProps, NorneniaDBSql.nornenia_Content.FieldMetaDoc + "_Enum2", null);
                    ReadDocMetaData(cont.UserProps, NorneniaDBSql.nornenia_Content.FieldMetaDoc + "_Enum3", null);
                    ReadDocMetaData(cont.UserProps, NorneniaDBSql.nornenia_Content.FieldDocumentType, GetDocumentType(contID));
                }
            }

            /// <summary>
            /// Reads the document's check-in record and writes a check-in entry through
            /// InsertCheckInInfo unless the status is CheckedOut or Error_NoCheckOut. With
            /// bReadForUpdate the underlying read asks MS SQL for an exclusive row lock.
            /// </summary>
            private void ReadCheckInInfo(NorneniaArchiveDB db, EID eid, bool bReadForUpdate = false)
            {
                CheckInInfo checkInInfo = ReadDocumentCheckInfo(db, eid.DocID, bReadForUpdate);
                if (checkInInfo.DocVersion > 0)
                {
                    // Dokument ist laut DB noch ausgecheckt
                    if (!IsServerConnection)
                    {
                        // Lokale Sitzung - In Datenbank nachprüfen, ob es eine Sitzung gibt
                        checkInInfo.CheckIfSessionValid(eid);
                    }
                    // Ansonsten ist eine Sitzung gültig (bei einem Manager)
                }

                // Every status other than these two, for example Error_NotRegistered when no row
                // was found, leads to InsertCheckInInfo.
                if (checkInInfo.CheckOutStatus != CheckOutStatus.CheckedOut)
                {
                    if (checkInInfo.CheckOutStatus != CheckOutStatus.Error_NoCheckOut)
                    {
                        checkInInfo.InsertCheckInInfo();
                    }
                }
            }

            /// <summary>
            /// Returns the checkout state of one document from the description table, or
            /// Error_NotRegistered with null session, null domain and version 0 when no row
            /// matches. Columns are read by position: column 0 feeds the status conversion together
            /// with the session id (1) and domain (2), and column 3 is the document version.
            /// </summary>
            private CheckInInfo ReadDocumentCheckInfo(NorneniaArchiveDB db, string docID, bool bReadForUpdate = false)
            {
                using (NorneniaDBCommand dbCmd = db.CreateDBCommand())
                {
                    if (bReadForUpdate)
                    {
                        // For an update read on MS SQL, WITH (XLOCK) requests an exclusive lock on
                        // the selected row; other providers get a query without a lock hint.
                        string fmt = dbCmd.IsMSSQL ? "SELECT {1}, {2}, {5}, {3} FROM {0} WITH (XLOCK) WHERE {5}={4}" : "SELECT {1}, {2}, {4}, {3} FROM {0} WHERE {4}={5}";
                        dbCmd.CommandText = string.Format(fmt, db.Settings.Tables.Desc,
                            dbCmd.AddParameterIn(db.Scheme.nornenia_Document.FieldDocID, DbType.AnsiString, docID));
                    }
                    else
                    {
                        dbCmd.CommandText = string.Format("SELECT {1}, {2}, {3}, {4} FROM {0} WHERE {3}={5}",
                            db.Settings.Tables.Desc,
                            dbCmd.AddParameterIn(db.Scheme.nornenia_Document.FieldDocID, DbType.AnsiString, docID));
                    }

                    // SingleResult tells the provider that only one result set is expected, and
                    // only the first row is read even if several match.
                    using (IDataReader reader = dbCmd.ExecuteReader(CommandBehavior.SingleResult))
                    {
                        if (reader.Read())
                        {
                            // Declared without initialization and then filled field by field,
                            // which the language allows only for a struct whose fields are all
                            // assigned before use, so CheckInInfo values are copies and changes
                            // made through one local do not reach other copies.
                            CheckInInfo res;
                            res.SessionId = reader[1] as string;
                            res.DomainName = reader[2] as string;
                            res.CheckOutStatus = ConvertCheckOutStatus(reader[0], reader[1] as string, reader[2] as string);
                            res.DocVersion = DBAccess.ConvertValue<short>(reader, 3, 0);
                            return res;
                        }
                        return new CheckInInfo(CheckOutStatus.Error_NotRegistered, null, null, 0);
                    }
                }
            }

            /// <summary>
            /// Loads the checkout date and the checkout user of one document from the document
            /// table, matched by archive unit and document ID (the ID parameter is declared with
            /// size 30). When no row is found, the document's fields are left unchanged.
            /// </summary>
            private void ReadCheckOutDateAndCheckIn(InternalDoc doc, NorneniaArchiveDB db)
            {
                using (NorneniaDBCommand dbCmd = db.CreateDBCommand())
                {
                    dbCmd.FormatCommandText("SELECT {1}, {2} FROM {0} WHERE {3}={4}",
                        db.Scheme.nornenia_Document.TableName,
                        dbCmd.AddParameterIn(db.Scheme.nornenia_Document.FieldArchiveUnit, DbType.Int32, db.Settings.ArchiveUnitId),
                        dbCmd.AddParameterIn(db.Scheme.nornenia_Document.FieldDocID, DbType.AnsiString, doc.DocID, 30));

                    using (IDataReader reader = dbCmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            doc.CheckOutDate = DBAccess.ConvertValue<DateTime?>(reader, 0, null);
                            int cid = DBAccess.ConvertValue<int>(reader, 1, 0);
                            // A user id of 0, which is also the fallback passed to ConvertValue
                            // for a missing value, is stored as null, so CheckOutUserId ends up
                            // either null or a nonzero id.
                            if (cid == 0)
                                doc.CheckOutUserId = null;
                            else
                                doc.CheckOutUserId = cid;
                        }
                    }
                }
            }

            /// <summary>
            /// Reads the check-in record without a row lock and, when the document is checked in,
            /// checks it out through CheckOut; an expired session has its check-in record deleted.
            /// The returned value is the state read before any CheckOut call, so for a checked-in
            /// document it still reports CheckedIn.
            /// </summary>
            private CheckInInfo ReadCheckOutReadDocStructure(NorneniaArchiveDB db, EID eid, bool bAllowCheckIn)
            {
                CheckInInfo checkInInfo = ReadDocumentCheckInfo(db, eid.DocID, false);
                if (checkInInfo.CheckOutStatus == CheckOutStatus.CheckedIn)
                {
                    CheckOutStatus tmpStatus = CheckOut(eid, null, true, bAllowCheckIn);
                }
                if (checkInInfo.CheckOutStatus == CheckOutStatus.Error_SessionExpired)
                {
                    checkInInfo.DeleteCheckInInfo();
                }
                return checkInInfo;
            }

            /// <summary>
            /// Loads the document's contents and their extensions, either the current state
            /// (dbDocVersion &lt;= 0) or a stored version, then resolves packed attachments. For
            /// the current state both queries filter on the document Eid; for a version, contents
            /// are joined with the content version table and extensions with the extension version
            /// table.
            /// </summary>
            private void ReadDocumentMetaData(InternalDoc doc, NorneniaArchiveDB db, string docEid, int dbDocVersion)
            {
                string extCommandText, contCommandText;
                NorneniaArchive1 settings = db.Settings;
                Dictionary<string, List<IExtension>> extensions = null;

                using (NorneniaDBCommand dbCmd = db.CreateDBCommand())
                {
                    if (dbDocVersion <= 0)
                    {
                        // One Eid parameter is added and shared by both current-state queries,
                        // because the same command object runs them one after the other.
                        string parDocEid = dbCmd.AddParameterIn("Eid", DbType.AnsiString, docEid);
                        contCommandText = string.Format("SELECT {0} FROM {1} WHERE {1}.Eid={2}",
                            settings.ContentFields, settings.Tables.Cont, parDocEid);
                        extCommandText = string.Format("SELECT {0} FROM {1} INNER JOIN {2} ON {1}.ConId={2}.ConId WHERE {2}.Eid={3}",
                            settings.ExtensionFields, settings.Tables.Ext, settings.Tables.Cont, parDocEid);
                    }
                    else
                    {
                        // Parameters are added in argument order, version first and Eid second,
                        // which makes them indexes 0 and 1; the per-content extension loop further
                        // down relies on those indexes.
                        contCommandText = string.Format("SELECT {0} FROM {1} INNER JOIN {2} ON {1}.ConId={2}.ConId WHERE {2}.Version={3} AND {1}.Eid={4}",
                            settings.ContentFields, settings.Tables.Cont, settings.Tables.ContV,
                            dbCmd.AddParameterIn(db.Scheme.nornenia_Content.FieldVersion, DbType.Int32, dbDocVersion),
                            dbCmd.AddParameterIn("Eid", DbType.AnsiString, docEid));
                        // The extension query adds no new parameters and refers to the two already
                        // on the command by their built names, so it reuses the version parameter
                        // and the parameter named Eid, which the loop below fills with a ConId.
                        extCommandText = string.Format("SELECT {0} FROM {1} INNER JOIN {2} ON {1}.ExtId={2}.ExtId WHERE {2}.Version={3} AND {1}.ConId={4}",
                            settings.ExtensionVersionFields, settings.Tables.Ext, settings.Tables.ExtV,
                            db.Provider.BuildParamName(db.Scheme.nornenia_Content.FieldVersion),
                            db.Provider.BuildParamName("Eid"));
                    }

                    dbCmd.CommandText = contCommandText;
                    // In current-state mode the extensions are read first, because ReadContents
                    // takes the dictionary and attaches them while it builds the contents; the
                    // command text is then switched back to the content query.
                    if (dbDocVersion <= 0)
                    {
                        dbCmd.CommandText = extCommandText;
                        using (IDataReader reader = dbCmd.ExecuteReader(CommandBehavior.SingleResult))
                        {
                            extensions = ReadExtensions(settings, doc.Eid, reader);
                        }
                        dbCmd.CommandText = contCommandText;
                    }

                    using (IDataReader reader = dbCmd.ExecuteReader(CommandBehavior.SingleResult))
                    {
                        // A lambda is passed instead of a value, so ReadContents reads
                        // doc.CheckOutStatus at the moment it calls it; the last argument tells it
                        // whether dbDocVersion is positive.
                        doc.ContentsEx = new ListWithDelete<IContent>(ReadContents(settings, doc.Eid, doc.ContentCount, reader, extensions, () => doc.CheckOutStatus, dbDocVersion > 0));
                    }

                    // In version mode the contents must exist first, because each one's Version
                    // and ConId feed the extension query; one query runs per content, so a
                    // document with 5 contents issues 5 extension queries after the content query.
                    if (dbDocVersion > 0)
                    {
                        dbCmd.CommandText = extCommandText;
                        foreach (IContent content in doc.Contents)
                        {
                            InternalCont internalCont = content as InternalCont;
                            int version = content.Version;
                            // Index 0 is the version parameter and index 1 the parameter named
                            // Eid, following the order in which they were added; here index 1
                            // receives the content's ConId to match the {1}.ConId filter.
                            dbCmd.SetParamValue(0, version);
                            dbCmd.SetParamValue(1, content.ConId);
                            using (IDataReader reader = dbCmd.ExecuteReader(CommandBehavior.SingleResult))
                            {
                                internalCont.ExtensionsEx = new ListWithDelete<IExtension>(ReadExtensions(settings, doc.Eid, content.ExtensionCount, reader));
                            }
                        }
                    }

                    // GZip attachments are resolved before split attachments; the split step runs
                    // only when the database object does not ask to skip it and the archive
                    // settings enable it.
                    if (settings.AttachmentGZip)
                    {
                        ResolveGZipAttachments(doc);
                    }
                    if (!db.SkipAttachmentSplit)
                    {
                        if (settings.AttachmentSplitEnabled)
                        {
                            ResolveSplitAttachments(doc);
                        }
                    }
                }
            }

            #endregion private Methoden (Datenbank)

            #region public Methoden

            /// <summary>
            /// Returns one COLD form file of an archive unit, holding the connection lock (with a
            /// timeout) for the whole call and timing it under the name GetColdForm. A FileID
            /// already known to the archive's ColdFormats is used directly; an empty one means the
            /// form is not cached yet, so it is read and cached first, and the file is then fetched
            /// with GetFile.
            /// </summary>
            public FileOut GetColdForm(Int16 archive, Int16 archiveUnit, int formID)
            {
                using (new ULockLock(m_Lock, c_lockTimeout))
                {
                    using (NorneniaStopWatch.NorneniaStopWatch.Create(m_swLog, "GetColdForm", archive, archiveUnit))
                    {
                        NorneniaArchive norneniaArchive;
                        NorneniaArchive1 Archive1;
                        m_archiveManager.GetArchive(archive, archiveUnit, out norneniaArchive, out Archive1);
                        FileID fileId = Archive1.ColdFormats.GetFileID(formID);
                        if (fileId.IsEmpty())
                        {
                            fileId = Archive1.ColdFormats.ReadAndCacheFile(norneniaArchive, Archive1, this, formID);
                        }

                        return GetFile(fileId);
                    }
                }
            }

            /// <summary>
            /// Batch form of GetColdForm: each form ID is resolved to its cached FileID, or read
            /// and cached when that is empty, and all files are then fetched in a single GetFile
            /// call. An empty formIDs array passes an empty FileID array to GetFile.
            /// </summary>
            public FileOut[] GetColdForm(Int16 archive, Int16 archiveUnit, int[] formIDs)
            {
                using (new ULockLock(m_Lock, c_lockTimeout))
                {
                    using (NorneniaStopWatch.NorneniaStopWatch.Create(m_swLog, "GetColdForm", archive, archiveUnit))
                    {
                        NorneniaArchive norneniaArchive;
                        NorneniaArchive1 Archive1;
                        m_archiveManager.GetArchive(archive, archiveUnit, out norneniaArchive, out Archive1);
                        FileID[] fileIds = new FileID[formIDs.Length];
                        for (int i = 0; i < formIDs.Length; i++)
                        {
                            fileIds[i] = Archive1.ColdFormats.GetFileID(formIDs[i]);
                            if (fileIds[i].IsEmpty())
                            {
                                fileIds[i] = Archive1.ColdFormats.ReadAndCacheFile(norneniaArchive, Archive1, this, formIDs[i]);
                            }
                        }

                        return GetFile(fileIds);
                    }
                }
            }

            #endregion public Methoden

            #region private Methoden
            /// <summary>
            /// Deletes one stored file by its kind: HSM files through the HSM access, local storage
            /// files through local access, hybrid store files through the owning archive's
            /// HybridStoreInterface, and the gzip and attachment wrappers by recursing into the
            /// files they hold. When DeletingViaWebservice returns true nothing is deleted here and
            /// the post-delete call is skipped.
            /// </summary>
            private void DeleteFileFromHybridStorage(NorneniaArchiveDB pamdb, FileID fileId, bool ignoreUnknownType)
            {
                if (!ArchiveAccessInt.DeletingViaWebservice(this, (NorneniaArchiveAccessServer.ArchiveAccess)pamdb, fileId))
                {
                    if (fileId.IsHsm())
                    {
                        m_HsmAccess.DeleteFile(fileId.HsmID);
                    }
                    else
                    {
                        // ignoreUnknownType decides whether an unrecognized OtherID type throws
                        // FileIdTypeInvalidException or is passed over; the recursive calls keep
                        // the caller's choice.
                        if (fileId.OtherID is NorneniaLocalStorage)
                        {
                            m_LocalAccess.DeleteFile((NorneniaLocalStorage)fileId.OtherID);
                        }
                        else if (fileId.OtherID is HybridStoreFile)
                        {
                            HybridStoreFile hsFile = (HybridStoreFile)fileId.OtherID;
                            bool success = m_archiveManager.GetArchive(hsFile.ArchiveId).HybridStoreInterface.DeleteFile(hsFile.HsFileId);
                        }
                        else if (fileId.OtherID is FileIdGZip)
                        {
                            FileIdGZip gZipFile = (FileIdGZip)fileId.OtherID;
                            DeleteFileFromHybridStorage(pamdb, gZipFile.PrimaryFile, ignoreUnknownType);
                        }
                        else if (fileId.OtherID is FileIdAttachments)
                        {
                            FileIdAttachments attachFile = (FileIdAttachments)fileId.OtherID;
                            // The primary file is deleted before the attachments, and a null
                            // attachment list means only the primary file is removed. An exception
                            // from any part stops the remaining deletions and skips
                            // PostDeleteFileViaWebservice.
                            DeleteFileFromHybridStorage(pamdb, attachFile.PrimaryFile, ignoreUnknownType);
                            if (attachFile.Attachments != null)
                            {
                                foreach (FileIdAttachments.AttachmentFile attachIDList in attachFile.Attachments)
                                {
                                    DeleteFileFromHybridStorage(pamdb, attachIDList.File, ignoreUnknownType);
                                }
                            }
                        }
                        else if (!ignoreUnknownType)
                            throw new FileIdTypeInvalidException(this, fileId.OtherID.GetType().ToString());
                    }
                    ArchiveAccessInt.PostDeleteFileViaWebservice(this, (NorneniaArchiveAccessServer.ArchiveAccess)pamdb, fileId);
                }
            }

            /// <summary>
            /// Deletes a list of files and removes each successfully deleted entry from the
            /// caller's list, so afterwards the list holds only the files that failed, and that
            /// remaining list is what PostDeleteFilesViaWebservice receives. When
            /// DeletingViaWebservice returns true the list is left untouched and no post call is
            /// made.
            /// </summary>
            private void DeleteFileFromHybridStorage(NorneniaArchiveDB pamdb, IList<FileID> fileIDList)
            {
                cclog.InfoFormat("{0} File(s) should be deleted", fileIDList.Count);
                if (!ArchiveAccessInt.DeletingViaWebservice(this, (NorneniaArchiveAccessServer.ArchiveAccess)pamdb, fileIDList))
                {
                    // The loop runs backwards so that RemoveAt(i) never shifts an entry not yet
                    // visited; with three files where the middle one throws an IOException,
                    // indexes 2 and 0 are removed and the list ends with only the middle file.
                    for (int i = fileIDList.Count - 1; i >= 0; i--)
                    {
                        try
                        {
                            if (fileIDList[i].IsHsm())
                            {
                                m_HsmAccess.DeleteFile(fileIDList[i].HsmID);
                            }
                            else
                            {
                                NorneniaLocalStorage plus = fileIDList[i].OtherID as NorneniaLocalStorage;
                                if (plus != null)
                                {
                                    m_LocalAccess.DeleteFile(plus);
                                }
                                else
                                {
                                    HybridStoreFile hsFile = fileIDList[i].OtherID as HybridStoreFile;
                                    if (hsFile != null)
                                    {
                                        bool success = m_archiveManager.GetArchive(hsFile.ArchiveId).HybridStoreInterface.DeleteFile(hsFile.HsFileId);
                                    }
                                    else
                                    {
                                        FileIdAttachments pdf = fileIDList[i].OtherID as FileIdAttachments;
                                        if (pdf != null)
                                        {
                                            // Nested files are deleted with ignoreUnknownType set
                                            // to true, so an unknown inner type does not throw; a
                                            // top-level entry of a type that matches none of these
                                            // branches is still logged as deleted and removed from
                                            // the list.
                                            DeleteFileFromHybridStorage(pamdb, pdf.PrimaryFile, true);
                                            if (pdf.Attachments != null)
                                            {
                                                foreach (FileIdAttachments.AttachmentFile attachIDList in pdf.Attachments)
                                                {
                                                    DeleteFileFromHybridStorage(pamdb, attachIDList.File, true);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            FileIdGZip gZipFile = fileIDList[i].OtherID as FileIdGZip;
                                            if (gZipFile != null)
                                            {
                                                DeleteFileFromHybridStorage(pamdb, gZipFile.PrimaryFile, true);
                                            }
                                        }
                                    }
                                }
                            }

                            cclog.InfoFormat("File '{0}' deleted", fileIDList[i].ToString());
                            fileIDList.RemoveAt(i);
                        }
                        catch (HsmException dpmE)
                        {
                            // HSM exceptions, IO exceptions and hybrid store faults are logged as
                            // warnings and leave the entry in the list; any other exception type
                            // ends the loop and propagates, which skips the post-delete call.
                            cclog.Warn(string.Format("File '{0}' could not be deleted", fileIDList[i]), dpmE);
                        }
                        catch (System.IO.IOException ioE)
                        {
                            cclog.Warn(string.Format("File '{0}' could not be deleted", fileIDList[i]), ioE);
                        }
                        catch (System.ServiceModel.FaultException<Nornenia.Archive.HybridStore.HybridStoreFault> hsFaultE)
                        {
                            cclog.Warn(string.Format("File '{0}' could not be deleted", fileIDList[i]), hsFaultE);
                        }
                    }
                    ArchiveAccessInt.PostDeleteFilesViaWebservice(this, (NorneniaArchiveAccessServer.ArchiveAccess)pamdb, fileIDList);
                }
            }
            #endregion 
        }
    }
}

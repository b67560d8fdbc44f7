/*
 * Serves the repository API's document reads and manages a document's private working copy (PWC),
 * which is kept on disk and not in the database. Each PWC lives in its own directory with a
 * data.json file, read back as a PwcDocument, and a data.bin file for the content. The Pwc*
 * methods create, fill, truncate and delete those files. GetDocument and GetDocumentVersions lay
 * the PWC over the database rows when IsSelfCheckOut holds for the row. CreateDocumentFromPwc is
 * the check-in step: it streams data.bin to a caller-supplied writer, which returns the new
 * version number, and then stores the row as a new database version.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using cyroRel.DORMELIA.CMIS.Common;
using cyroRel.DORMELIA.CMIS.DB;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace cyroRel.DORMELIA.CMIS.Controllers.Repository;

#region WebAPI API

public partial record RepositoryApi
{
    /// <summary>
    /// Checks in a PWC. It writes the check-in comment into the serialized properties, passes the
    /// PWC content to writeDocumentFile, and saves a copy of the row under the version number the
    /// callback returns. All argument checks run before any database context is opened.
    /// </summary>
    public async Task<int> CreateDocumentFromPwc(CmisObject docArg, IRepositoryDatabase repDb, CmisEID cmisEID, string checkinComment, WriteDocumentVersionCallback writeDocumentFile, DatabaseCtx dbCtxShared = null)
    {
        if (repDb == null)
        {
            throw new ArgumentNullException(nameof(repDb));
        }
        CmisObject doc = docArg ?? throw new ArgumentNullException(nameof(docArg));
        if (doc.DocRow == null)
        {
            throw new ArgumentException("The given document does not have a value for DocRow");
        }
        if (doc.TypeDefinition == null)
        {
            throw new ArgumentException("The given document does not have a value for TypeDefinition");
        }
        if (cmisEID == null)
        {
            throw new ArgumentNullException(nameof(cmisEID));
        }
        WriteDocumentVersionCallback writeDocument = writeDocumentFile ?? throw new ArgumentNullException(nameof(writeDocumentFile));
        using DatabaseCtx dbCtx = repDb.CreateDbContext(dbCtxShared, startTransaction: true);
        List<TypeDefinition> secondaryTypes;
        // When no deserialized property dictionary is attached, the raw Data string is parsed,
        // patched and re-serialized. Otherwise the attached dictionary is patched and serialized
        // with ignoreUntyped set.
        if (doc.DocRowData == null)
        {
            var (dict, secondaryTypeDefinitions) = DataDeserialize(doc.DocRow.Data, doc.TypeDefinition, s => FetchSecondaryTypes(s, repDb, dbCtx));
            dict["cmis:checkinComment"] = checkinComment;
            doc.SetExistingProperty("cmis:checkinComment", checkinComment);
            doc.DocRow.Data = DataSerialize(dict, doc.TypeDefinition, null, secondaryTypeDefinitions);
        }
        else
        {
            secondaryTypes = FetchSecondaryTypes(doc.DocRowData, repDb, dbCtx);
            doc.DocRowData["cmis:checkinComment"] = checkinComment;
            doc.SetExistingProperty("cmis:checkinComment", checkinComment);
            doc.DocRow.Data = DataSerialize(doc.DocRowData, doc.TypeDefinition, null, secondaryTypes, ignoreUntyped: true);
        }
        // The WebDAV name goes to the writer only when one is set; otherwise the writer receives
        // an empty dictionary.
        Dictionary<string, object> webdavDict = new Dictionary<string, object>();
        if (!string.IsNullOrEmpty(doc.DocRow.Webdavname))
        {
            webdavDict.Add("WEBDAVNAME", doc.DocRow.Webdavname);
        }
        int version;
        // The stream is null when the PWC has no data.bin, and the null is passed to the writer as
        // is.
        using (FileStream fileStrm = PwcFindContent(cmisEID))
        {
            // The writer's return value is both the method's result and the new Version on
            // cmisEID. Clearing IsPwc makes the EID refer to the checked-in version from here on.
            version = (cmisEID.Version = await writeDocument(cmisEID.Eid, fileStrm, webdavDict).ConfigureAwait(continueOnCapturedContext: false));
            cmisEID.IsPwc = false;
            if (fileStrm != null)
            {
                // A zero-length data.bin still counts as content when the row already had content.
                // If it is empty and the row had none, for example after PwcClearContent, the size
                // is set to -1 and all content properties are cleared.
                if (doc.DocRow.HasContent || fileStrm.Length > 0)
                {
                    UpdateContentSize(doc, fileStrm.Length, null);
                }
                else
                {
                    UpdateContentSize(doc, -1L, null);
                }
            }
        }
        // Only these columns are copied into the row that is saved, and Version comes from the
        // writer and not from the old row.
        CmisDocumentRow documentRow = new CmisDocumentRow
        {
            Docid = doc.DocRow.Docid,
            Version = version,
            Id = doc.DocRow.Id,
            Data = doc.DocRow.Data,
            ParentId = doc.DocRow.ParentId,
            ObjectTypeId = doc.DocRow.ObjectTypeId,
            HasContent = doc.DocRow.HasContent
        };
        // The document file has already been written by the callback before this row is stored and
        // the transaction committed.
        repDb.UpdateDocument(documentRow, createVersion: true, dbCtx);
        dbCtx.Commit();
        return version;
    }

    /// <summary>
    /// Returns one page of the documents in a folder. totalCount is filled by FindFolderDocuments
    /// when fetchTotalCount is set.
    /// </summary>
    public (List<CmisObject> objects, int totalCount) GetFolderDocuments(IRepositoryDatabase repDb, string objectId, CmisObjectDetails objectDetails, int skip, int count, string sort, DatabaseCtx dbCtxShared = null, bool fetchTotalCount = false)
    {
        if (repDb == null)
        {
            throw new ArgumentNullException(nameof(repDb));
        }
        if (objectDetails == null)
        {
            throw new ArgumentNullException(nameof(objectDetails));
        }
        using DatabaseCtx dbCtx = repDb.CreateDbContext(dbCtxShared, startTransaction: false);
        // The folder must both exist and have the Folder base type. Otherwise objectNotFound or
        // constraint is thrown.
        long objIdLng = ToFolderId(objectId);
        CmisFolderRow cmisFolderRow = repDb.FindFolder(objIdLng, dbCtx) ?? throw new CmisException(CmisErrorType.objectNotFound, "Unable to find the folder with id '" + objectId + "'.");
        if (cmisFolderRow.BaseTypeId.GetValueOrDefault() != TypeDefinition.PredefinedType.Folder)
        {
            throw new CmisException(CmisErrorType.constraint, "Unable to get the children of the folder with id '" + objectId + "', because the object is not a folder.");
        }
        var (list, totalCount) = repDb.FindFolderDocuments(objIdLng, skip, count, sort, dbCtx, fetchTotalCount);
        // Rows without a stored Eid get one made from their Docid. The Select is lazy and runs
        // against dbCtx.
        IEnumerable<CmisObject> source = list.Select(row => RowToObject(repDb, row.Eid ?? repDb.CreateEid(row.Docid), row, objectDetails, dbCtx));
        // ToList must run here, inside the using block, because the lazy query uses dbCtx, which
        // is disposed when the method returns.
        return (objects: source.ToList(), totalCount: totalCount);
    }

    /// <summary>
    /// Builds the version list in this order: the PWC first (if the id resolves to one), then the
    /// current checked-in document, then each row returned by FindDocumentVersions.
    /// CheckPwcObjectEdited receives objectId and checkOutId by reference, so calls made earlier
    /// can change the ids used by later calls.
    /// </summary>
    public List<CmisObject> GetDocumentVersions(IRepositoryDatabase repDb, CmisEID objectId, CmisObjectDetails objectDetails, DatabaseCtx dbCtxShared = null)
    {
        if (repDb == null)
        {
            throw new ArgumentNullException(nameof(repDb));
        }
        if (objectDetails == null)
        {
            throw new ArgumentNullException(nameof(objectDetails));
        }
        if (objectId == null)
        {
            throw new ArgumentNullException(nameof(objectId));
        }
        List<CmisObject> results = new List<CmisObject>();
        using (DatabaseCtx dbCtx = repDb.CreateDbContext(dbCtxShared, startTransaction: false))
        {
            // With forceNoPwc off, the first lookup returns the PWC when the id asks for one and a
            // PWC file exists.
            CmisObject orgDoc = GetDocument(repDb, objectId, objectDetails, includeDataRow: true, dbCtxShared, forceNoPwc: false, null, false);
            var checkOut = orgDoc.GetValue<bool>("cmis:isVersionSeriesCheckedOut", false);
            var checkOutUser = orgDoc.GetValue("cmis:versionSeriesCheckedOutBy", "");
            var checkOutId = orgDoc.GetValue("cmis:versionSeriesCheckedOutId", "");

            // For a PWC, the object id is rewritten as a PWC EID carrying the row's version, or 0
            // when there is no row. The checked-in document is then fetched again with forceNoPwc
            // so that both entries appear.
            if (orgDoc.IsPwcDocument)
            {
                CmisEID newEID = new CmisEID(objectId.Eid, true, orgDoc.DocRow?.Version ?? 0);
                orgDoc.SetExistingProperty("cmis:objectId", newEID.AsString);
                CheckPwcObjectEdited(orgDoc, null, true, false, ref objectId, ref checkOutId);
                results.Add(orgDoc);
                try
                {
                    // The type definition of the PWC is reused, so both entries are built from the
                    // same type.
                    orgDoc = GetDocument(repDb, objectId, objectDetails, includeDataRow: true, dbCtxShared, forceNoPwc: true, orgDoc.TypeDefinition);
                    CheckPwcObjectEdited(orgDoc, null, false, true, ref objectId, ref checkOutId);
                }
                catch (CmisException ex) when (ex.ErrorType == CmisErrorType.objectNotFound)
                {
                    // The PWC version 0 does not have any contents stream before the first checkin
                    return results;
                }
            }
            // When the first lookup was not a PWC, this is the only entry added before the older
            // versions.
            results.Add(orgDoc);
            // Older versions are mapped with the current document's type definition, and each gets
            // a non-PWC EID with the row's own version number.
            List<CmisDocumentDetailRow> doclist = repDb.FindDocumentVersions(objectId.DocID, dbCtx);
            foreach (CmisDocumentDetailRow doc in doclist)
            {
                CmisEID docVersionEID = new CmisEID(objectId.Eid, false, doc.Version);
                CmisObject docVersion = RowToObject(repDb, objectId.Eid, doc, objectDetails, null, orgDoc.TypeDefinition);
                CheckPwcObjectEdited(docVersion, docVersionEID, false, false, ref objectId, ref checkOutId);
                results.Add(docVersion);
            }
        }
        return results;
    }

    /// <summary>
    /// Resolves an EID to a CmisObject. It picks the current or a specific database version, and
    /// may replace it with or annotate it by the on-disk PWC. allowEmpty turns the not-found and
    /// not-checked-out cases below into a returned CmisObjectError rather than a thrown exception.
    /// IO and runtime errors are still thrown.
    /// </summary>
    public CmisObject GetDocument(IRepositoryDatabase repDbArg, CmisEID objectIdArg, CmisObjectDetails objectDetailsArg, bool includeDataRow = false, DatabaseCtx dbCtxShared = null, bool forceNoPwc = false, TypeDefinition optionalTypeDefinition = null, bool allowEmpty = false)
    {
        IRepositoryDatabase repDb = repDbArg ?? throw new ArgumentNullException(nameof(repDbArg));
        CmisObjectDetails objectDetails = objectDetailsArg ?? throw new ArgumentNullException(nameof(objectDetailsArg));
        CmisEID objectId = objectIdArg ?? throw new ArgumentNullException(nameof(objectIdArg));
        CmisObject pwcObj = null;
        CmisEID cmisEIDPwcOrg = null;
        using DatabaseCtx dbCtx = repDb.CreateDbContext(dbCtxShared, startTransaction: false);
        CmisDocumentDetailRow docRow = repDb.FindDocument(objectId.DocID, dbCtx);
        bool isCurrentVersion = true;
        // An EID that carries a version differing from the current row loads that older row
        // instead. This marks the result as not current, so the PWC is never looked at for it.
        if (docRow != null && objectId.HasVersion && docRow.Version != objectId.Version)
        {
            isCurrentVersion = false;
            docRow = repDb.FindDocument(objectId.DocID, objectId.Version, dbCtx);
        }
        // A PWC id is accepted only when IsSelfCheckOut holds for the row and, in the next check,
        // the row is the current version.
        if (docRow != null && objectId.IsPwc && !IsSelfCheckOut(docRow))
        {
            CmisException ex = new CmisException(CmisErrorType.objectNotFound, $"Unable to find the document with id '{objectId}'  (should be a PWC, but the document is not checked-out by the user).");
            if (allowEmpty) {
                return new CmisObjectError(ex);
            }
            throw ex;
        }
        if (docRow != null && objectId.IsPwc && !docRow.IsCurrentVersion)
        {
            CmisException ex = new CmisException(CmisErrorType.objectNotFound, $"Unable to find the document with id '{objectId}'  (should be a PWC, but a PWC does not exist)!");
            if (allowEmpty)
            {
                return new CmisObjectError(ex);
            }
            throw ex;
        }
        Dictionary<string, object> dict = null;
        List<TypeDefinition> secTypeDefs = null;
        // A caller-supplied type takes precedence for building the result. The stored data is
        // always deserialized with the row's own type.
        TypeDefinition typeDef = optionalTypeDefinition ?? (docRow != null ? GetType(docRow.ObjectTypeId, repDb, dbCtx) : null);
        if (docRow != null)
        {
            TypeDefinition objectTypeDef = GetType(docRow.ObjectTypeId, repDb, dbCtx);
            (dict, secTypeDefs) = DataDeserialize(docRow?.Data, objectTypeDef, s => FetchSecondaryTypes(s, repDb, dbCtx));
        }
        // The PWC file is checked only for the current version, and only when there is either no
        // database row (a PWC not yet checked in) or a self check-out.
        if (isCurrentVersion && (docRow == null || IsSelfCheckOut(docRow)))
        {
            string pwcFileData = this.PwcPathData(objectId.Eid);
            string pwcFileCont = this.PwcPathCont(objectId.Eid);
            if (File.Exists(pwcFileData))
            {
                try
                {
                    using FileStream file = File.OpenRead(pwcFileData);
                    // A data.json that deserializes to null is reported as objectNotFound and
                    // names the file path.
                    PwcDocument doc = JsonSerializer.Deserialize<PwcDocument>(file, jsonOptions.JsonSerializerOptions) ?? throw new CmisException(CmisErrorType.objectNotFound, $"Unable to find the document with id '{objectId} (reading error from disk: '{pwcFileData}')'.");
                    CmisObject results = RowToObject(repDb, objectId.Eid, doc, objectDetails, dbCtx, typeDef);
                    if (results.TypeDefinition == null)
                    {
                        throw new CmisException(CmisErrorType.runtime, $"TypeDefinition is null for document '{results}'.");
                    }
                    dict = dict ?? new Dictionary<string, object>();
                    // When the caller asked for the PWC or for the version series, the PWC object
                    // is returned. Otherwise it is kept only to mark the checked-in document as
                    // checked out.
                    if (!forceNoPwc && (objectId.IsPwc || objectId.IsVersionSeries))
                    {
                        if (includeDataRow)
                        {
                            // The PWC's DeltaProps are merged over the database properties, so
                            // that only the changed properties need to be stored in data.json.
                            var secondaryTypes = FetchSecondaryTypes(doc.DeltaProps, repDb, dbCtx);
                            if (doc.DeltaProps != null)
                            {
                                DataMerge(dict, doc.DeltaProps, results.TypeDefinition, false, () => secondaryTypes ?? new List<TypeDefinition>());
                            }
                            string serializedData = DataSerialize(dict, results.TypeDefinition, null, secondaryTypes, true);
                            // If there is no database row, the PWC record itself becomes the row.
                            // If there is one, the row takes the PWC's WebDAV name (when set), its
                            // HasContent flag and the merged data.
                            if (docRow == null)
                            {
                                docRow = doc;
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(doc.Webdavname))
                                {
                                    docRow.Webdavname = doc.Webdavname;
                                }
                                docRow.HasContent = doc.HasContent;
                                docRow.Data = serializedData;
                            }
                            results.SetDocData(docRow, dict);
                        }
                        // The content length is taken from the actual size of data.bin, but only
                        // when the row says it has content.
                        FileInfo fileInfo = new FileInfo(pwcFileCont);
                        if (fileInfo.Exists && docRow?.HasContent == true)
                        {
                            results.SetExistingProperty("cmis:contentStreamLength", fileInfo.Length);
                        }
                        return results;
                    }
                    else if (docRow != null)
                    {
                        // Because a PWC exists, the checked-in row is no longer flagged as the
                        // current version. A PWC EID with the row's version is then passed to
                        // RowToObject.
                        docRow.IsCurrentVersion = false;
                        pwcObj = results;
                        cmisEIDPwcOrg = new CmisEID(docRow.Eid ?? objectId.Eid, true, docRow.Version);
                    }
                }
                catch (IOException ex) when (ex is FileNotFoundException || ex is DirectoryNotFoundException)
                {
                    throw new CmisException(CmisErrorType.objectNotFound, $"Unable to find the document with id '{objectId}'.");
                }
            }
        }
        // Reached when there is no PWC file, or it was not wanted, and no database row matched
        // either.
        if (docRow == null)
        {
            CmisException ex = new CmisException(CmisErrorType.objectNotFound, $"Unable to find the document with id '{objectId}'.");
            if (allowEmpty)
            {
                return new CmisObjectError(ex);
            }
            throw ex;
        }
        CmisObject repDocResult = RowToObject(repDb, objectId.Eid, docRow, objectDetails, dbCtx, null, cmisEIDPwcOrg);
        // The returned id is always a non-PWC EID with the loaded row's version, even when the
        // request was for a PWC or a version series.
        objectId = new CmisEID(objectId.Eid, false, docRow.Version);
        repDocResult.SetExistingProperty("cmis:objectId", objectId.AsString);
        repDocResult.SetExistingProperty("cmis:versionSeriesId", objectId.VersionSeriesId);
        // The check-out properties are copied from the PWC, and its object id becomes
        // versionSeriesCheckedOutId.
        if (pwcObj != null)
        {
            repDocResult.SetExistingProperty("cmis:isVersionSeriesCheckedOut", true);
            repDocResult.SetExistingProperty("cmis:versionSeriesCheckedOutBy", pwcObj.GetValue("cmis:versionSeriesCheckedOutBy", ""));
            repDocResult.SetExistingProperty("cmis:versionSeriesCheckedOutId", pwcObj.GetValue("cmis:objectId", ""));
        }
        if (includeDataRow)
        {
            repDocResult.SetDocData(docRow, dict);
        }
        return repDocResult;
    }

    /// <summary>
    /// Builds the PWC directory from FileLocation, the archive as three hex digits, the archive
    /// unit as three decimal digits, and the DocID. For example, archive 10, unit 7 and DocID 123
    /// give FileLocation\00A\007\123.
    /// </summary>
    private string PwcPathDir(Nornenia.Archive.EID objectId)
    {
        return $"{FileLocation}\\{objectId.Archive:X3}\\{objectId.ArchiveUnit:d3}\\{objectId.DocID}";
    }

    /// <summary>
    /// These static overloads take a directory that has already been built, so callers that need
    /// both the directory and a file path compute it only once.
    /// </summary>
    private static string PwcPathData(string dir)
    {
        return dir + "\\data.json";
    }

    private string PwcPathData(Nornenia.Archive.EID objectId)
    {
        return $"{this.PwcPathDir(objectId)}\\data.json";
    }

    private static string PwcPathCont(string dir)
    {
        return dir + "\\data.bin";
    }

    private string PwcPathCont(Nornenia.Archive.EID objectId)
    {
        return $"{this.PwcPathDir(objectId)}\\data.bin";
    }

    /// <summary>
    /// Removes the whole PWC directory recursively, including data.json and data.bin. It does
    /// nothing when the directory is missing and does not look at the database.
    /// </summary>
    public void PwcDelete(Nornenia.Archive.EID objectId)
    {
        if (objectId == null)
        {
            throw new ArgumentNullException(nameof(objectId));
        }
        logger.LogInformation("{Repository}: {Method:l} PwcDelete: deleting {objectId} (skipping DB check)", Name, "PwcDelete", objectId);
        string dirPath = PwcPathDir(objectId);
        if (Directory.Exists(dirPath))
        {
            Directory.Delete(dirPath, true);
        }
    }

    /// <summary>
    /// Returns null when there is no data.bin; otherwise the caller owns the stream and must
    /// dispose it. forRead false opens the file write-only.
    /// </summary>
    public FileStream PwcFindContent(CmisEID objectId, bool forRead = true)
    {
        if (objectId == null)
        {
            throw new ArgumentNullException(nameof(objectId));
        }
        string pwcFileCont = this.PwcPathCont(objectId.Eid);
        if (File.Exists(pwcFileCont))
        {
            // Sharing ReadWrite and Delete lets other handles open the file, and PwcDelete remove
            // it, while this stream is still open.
            return new FileStream(pwcFileCont, FileMode.Open, forRead ? FileAccess.Read : FileAccess.Write, FileShare.ReadWrite | FileShare.Delete);
        }
        return null;
    }

    /// <summary>
    /// Keeps HasContent and the contentStream properties consistent. A size of zero or more means
    /// content is present, even with zero bytes; a negative size means there is no content.
    /// </summary>
    private static void UpdateContentSize(CmisObject doc, long size, IFormFile content)
    {
        // The file name and MIME type are taken from the upload only when they are non-empty;
        // otherwise the previous values stay.
        if (size >= 0)
        {
            if (doc.DocRow != null)
            {
                doc.DocRow.HasContent = true;
            }
            doc.SetExistingProperty("cmis:contentStreamLength", size);
            if (content != null)
            {
                if (!string.IsNullOrEmpty(content.FileName))
                {
                    doc.SetExistingProperty("cmis:contentStreamFileName", content.FileName);
                }
                if (!string.IsNullOrEmpty(content.ContentType))
                {
                    doc.SetExistingProperty("cmis:contentStreamMimeType", content.ContentType);
                }
            }
        }
        else
        {
            if (doc.DocRow != null)
            {
                doc.DocRow.HasContent = false;
            }
            // Clearing sets all three content properties to null, not just the length.
            doc.SetExistingProperty("cmis:contentStreamLength", null);
            doc.SetExistingProperty("cmis:contentStreamFileName", null);
            doc.SetExistingProperty("cmis:contentStreamMimeType", null);
        }
    }

    /// <summary>
    /// Appends one uploaded chunk to data.bin and returns the total length. On the first chunk,
    /// when data.bin does not exist yet, downloadExisting can first copy in the current content so
    /// that the chunk is added after it. For example, 100 existing bytes plus a 20-byte chunk
    /// returns 120.
    /// </summary>
    public async Task<long> PwcAppendContent(CmisEID objectId, IFormFile formFile, CmisObject doc, bool? isLastChunk, Func<Task<Stream>> downloadExisting)
    {
        if (objectId == null)
        {
            throw new ArgumentNullException(nameof(objectId));
        }
        if (formFile == null)
        {
            throw new ArgumentNullException(nameof(formFile));
        }
        string pwcDirPath = this.PwcPathDir(objectId.Eid);
        if (!Directory.Exists(pwcDirPath))
        {
            Directory.CreateDirectory(pwcDirPath);
        }
        string pwcFileCont = PwcPathCont(pwcDirPath);
        bool newFile = !File.Exists(pwcFileCont);
        using FileStream strm = File.Open(pwcFileCont, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete);
        // Writing always starts at the end, so earlier chunks are kept.
        strm.Seek(0L, SeekOrigin.End);
        // newFile was recorded before OpenOrCreate created the file, so the existing content is
        // copied in only once, on the first chunk.
        if (newFile && downloadExisting != null)
        {
            using Stream orgContent = await downloadExisting().ConfigureAwait(continueOnCapturedContext: false);
            await orgContent.CopyToAsync(strm).ConfigureAwait(continueOnCapturedContext: false);
        }
        await formFile.CopyToAsync(strm).ConfigureAwait(continueOnCapturedContext: false);
        // Only an explicit false skips the scan; null is treated as the last chunk. The scan is
        // given the stream with all content written so far.
        if (isLastChunk != false)
        {
            this.OptionalVirusScan(strm, formFile.FileName);
        }
        // The recorded length is the whole file, not the chunk, while the file name and MIME type
        // come from this chunk. The updated row is then handed to PwcSaveData.
        UpdateContentSize(doc, strm.Length, formFile);
        if (doc.DocRow != null)
        {
            this.PwcSaveData(objectId.Eid, doc.DocRow);
        }
        return strm.Length;
    }

    /// <summary>
    /// Replaces data.bin with the upload and returns its length. It does not scan the file, change
    /// any properties or save data.json.
    /// </summary>
    public async Task<long> PwcSetContent(CmisEID objectId, IFormFile formFile)
    {
        if (objectId == null)
        {
            throw new ArgumentNullException(nameof(objectId));
        }
        if (formFile == null)
        {
            throw new ArgumentNullException(nameof(formFile));
        }
        string pwcDirPath = this.PwcPathDir(objectId.Eid);
        string pwcFileCont = PwcPathCont(pwcDirPath);
        if (!Directory.Exists(pwcDirPath))
        {
            Directory.CreateDirectory(pwcDirPath);
        }
        using FileStream strm = File.Open(pwcFileCont, FileMode.Create, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete);
        strm.SetLength(0L);
        await formFile.CopyToAsync(strm).ConfigureAwait(continueOnCapturedContext: false);
        return strm.Length;
    }

    /// <summary>
    /// Replaces data.bin with the upload, scans it, updates the content properties and hands the
    /// row to PwcSaveData.
    /// </summary>
    public async Task<long> PwcSetContent(CmisEID objectId, IFormFile formFile, bool overwrite, CmisObject doc)
    {
        if (objectId == null)
        {
            throw new ArgumentNullException(nameof(objectId));
        }
        if (formFile == null)
        {
            throw new ArgumentNullException(nameof(formFile));
        }
        if (doc == null)
        {
            throw new ArgumentNullException(nameof(doc));
        }
        string pwcDirPath = this.PwcPathDir(objectId.Eid);
        string pwcFileCont = PwcPathCont(pwcDirPath);
        if (!Directory.Exists(pwcDirPath))
        {
            Directory.CreateDirectory(pwcDirPath);
        }
        else if (!overwrite)
        {
            // With overwrite off, the upload is refused if the PWC file is non-empty, or if the
            // document reports a positive length or HasContent. These checks run only when the PWC
            // directory already existed.
            FileInfo orgfileinfo = new FileInfo(pwcFileCont);
            if (orgfileinfo.Exists && orgfileinfo.Length > 0)
            {
                throw new CmisException(CmisErrorType.contentAlreadyExists, $"The object with the id '{objectId}' already has a content stream and overwrite is set to false (PWC file)!");
            }
            long orgLen = doc.GetValue("cmis:contentStreamLength", 0L);
            if (orgLen > 0 || doc.DocRow?.HasContent == true)
            {
                throw new CmisException(CmisErrorType.contentAlreadyExists, $"The object with the id '{objectId}' already has a content stream and overwrite is set to false (Content file)!");
            }
        }
        using FileStream strm = File.Open(pwcFileCont, FileMode.Create, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete);
        // Overwrite existing PWC: truncate to make sure that all the old content is removed
        strm.SetLength(0L);
        await formFile.CopyToAsync(strm).ConfigureAwait(continueOnCapturedContext: false);
        // Here the scan is given the uploaded form file; the append path scans the written stream
        // instead.
        this.OptionalVirusScan(formFile);
        UpdateContentSize(doc, strm.Length, formFile);
        if (doc.DocRow != null)
        {
            this.PwcSaveData(objectId.Eid, doc.DocRow);
        }
        return strm.Length;
    }

    /// <summary>
    /// Empties the PWC content and marks the document as having none. data.bin is kept at zero
    /// length, so PwcFindContent later returns an empty stream, which check-in then treats as no
    /// content.
    /// </summary>
    public void PwcClearContent(CmisEID objectId, CmisObject doc)
    {
        if (objectId == null)
        {
            throw new ArgumentNullException(nameof(objectId));
        }
        if (doc == null)
        {
            throw new ArgumentNullException(nameof(doc));
        }
        string pwcDirPath = this.PwcPathDir(objectId.Eid);
        if (!Directory.Exists(pwcDirPath))
        {
            Directory.CreateDirectory(pwcDirPath);
        }
        string pwcFileCont = PwcPathCont(pwcDirPath);
        // OpenOrCreate together with the truncation means a missing data.bin ends up existing and
        // empty.
        using (FileStream strm = File.Open(pwcFileCont, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete))
        {
            if (doc.DocRow != null)
            {
                doc.DocRow.HasContent = false;
            }
            // Make sure that all the old content is removed
            strm.SetLength(0L);
            // A size of -1 clears the length, file name and MIME type. The row is then handed to
            // PwcSaveData so the saved PWC data matches.
            UpdateContentSize(doc, -1, null);
        }
        if (doc.DocRow != null)
        {
            this.PwcSaveData(objectId.Eid, doc.DocRow);
        }
    }
}

#endregion WebAPI API

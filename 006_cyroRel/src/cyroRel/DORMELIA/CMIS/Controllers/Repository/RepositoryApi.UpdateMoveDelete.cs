using cyroRel.Core.API.Extensions.ClientProvider;
using cyroRel.Core.API.Model;
using cyroRel.DORMELIA.CMIS.Common;
using cyroRel.DORMELIA.CMIS.DB;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Nornenia.Archive;
using static Nornenia.DB.DBAccess;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

namespace cyroRel.DORMELIA.CMIS.Controllers.Repository;

/// <summary>
/// Specifies a separate repository.
/// </summary>
public  partial record RepositoryApi
{
    public CmisObject PwcCreate(IRepositoryDatabase repDb,
        EID objectId, 
        CmisObjectDetails objectDetails, 
        DatabaseCtx? dbCtxShared = null,
        CmisDocumentDetailRow? optionalDocRow = null)
    {
        if (repDb == null)
            throw new ArgumentNullException(nameof(repDb));
        if (objectDetails == null)
            throw new ArgumentNullException(nameof(objectDetails));
        if (objectId == null)
            throw new ArgumentNullException(nameof(objectId));

        // The context must be writable because it may be shared with a caller that commits
        // changes.
        using var dbCtx = repDb.CreateDbContext(dbCtxShared, startTransaction: true);

        // A row supplied by the caller saves a second lookup, and the database is queried only
        // when none is given.
        var docRow = optionalDocRow;
        docRow ??= repDb.FindDocument(objectId.DocID, dbCtx) ??
            throw new CmisException(CmisErrorType.objectNotFound, $"Unable to find the document with id '{objectId}'.");

        var pwcFolderPath = PwcPathDir(objectId);
        if (!Directory.Exists(pwcFolderPath))
            Directory.CreateDirectory(pwcFolderPath);

        // The working copy is a snapshot of the row at checkout time. Props start empty and
        // changes are added later.
        var pwcData = new PwcDocument
        {
            Id = docRow.Id,
            Docid = docRow.Docid,
            ParentId = docRow.ParentId,
            ObjectTypeId = docRow.ObjectTypeId,
            Webdavname = docRow.Webdavname,
            Docname = docRow.Docname,
            Doccreatorid = docRow.Doccreatorid,
            Doccreationdate = docRow.Doccreationdate,
            Doclastmodifiedid = docRow.Doclastmodifiedid,
            Doclastmodifieddate = docRow.Doclastmodifieddate,
            Doccheckoutstatus = docRow.Doccheckoutstatus,
            Doccheckoutname = docRow.Doccheckoutname,
            FileSize = docRow.FileSize,
            Data = docRow.Data,
            HasContent = docRow.HasContent,
            Version = docRow.Version,

            Props = null,
        };

        var pwcPath = PwcPathData(pwcFolderPath);
        // File.Create overwrites an existing working copy, so a repeated checkout starts again
        // from the current row.
        using (var fs = File.Create(pwcPath))
        {
            JsonSerializer.Serialize(fs, pwcData, jsonOptions.JsonSerializerOptions);
        }

        // The returned object is built from the working copy, not from the database row.
        var obj = RowToObject(repDb, objectId, pwcData, objectDetails, dbCtx, null, null);
        return obj;
    }

    /// <summary>
    /// Rewrites the whole working copy from the updated row, creating the directory again if it is
    /// gone.
    /// </summary>
    private void PwcSaveData(EID objectId, CmisDocumentDetailRow docRow)
    {
        var pwcFolderPath = PwcPathDir(objectId);
        if (!Directory.Exists(pwcFolderPath))
            Directory.CreateDirectory(pwcFolderPath);

        var pwcData = new PwcDocument
        {
            Id = docRow.Id,
            Docid = docRow.Docid,
            ParentId = docRow.ParentId,
            ObjectTypeId = docRow.ObjectTypeId,
            Webdavname = docRow.Webdavname,
            Docname = docRow.Docname,
            Doccreatorid = docRow.Doccreatorid,
            Doccreationdate = docRow.Doccreationdate,
            Doclastmodifiedid = docRow.Doclastmodifiedid,
            Doclastmodifieddate = docRow.Doclastmodifieddate,
            Doccheckoutstatus = docRow.Doccheckoutstatus,
            Doccheckoutname = docRow.Doccheckoutname,
            FileSize = docRow.FileSize,
            Data = docRow.Data,
            HasContent = docRow.HasContent,
            Version = docRow.Version,
        };

        var pwcPath = PwcPathData(pwcFolderPath);
        using (var fs = File.Create(pwcPath))
        {
            JsonSerializer.Serialize(fs, pwcData, jsonOptions.JsonSerializerOptions);
        }
    }

    /// <summary>
    /// Repository function, updates a document using the CMIS properties/field structure.
    /// </summary>
    /// <param name="repDb">The database which are accessed.</param>
    /// <param name="eid">The Enhanced Id of the document to update.</param>
    /// <param name="documentProps">Optional document properties to set.</param>
    /// <param name="dbCtxShared">An optional database context which may be shared between multiple function invocations. If null a new database context are created.</param>
    /// <param name="returnObject">Specifices if the object are returned as part of the function (as CmisObject). 
    /// Set this flag in order to eliminate the need for subsequential calls to access the object.</param>
    /// <returns>Optionals returns the object if the <paramref name="returnObject"/> are true.</returns>
    /// <exception cref="ArgumentNullException">If the argument are null</exception>
    /// <exception cref="CmisException">If the document are not found or there was errors during the access.</exception>
    public CmisObject? UpdateDocument(
        IRepositoryDatabase repDb,
        CmisEID eid,
        IDictionary<string, IReadOnlyList<string>>? documentProps,
        DatabaseCtx? dbCtxShared = null,
        bool returnObject = false)
    {
        if (repDb == null)
            throw new ArgumentNullException(nameof(repDb));
        if (eid == null)
            throw new ArgumentNullException(nameof(eid));

        using var dbCtx = repDb.CreateDbContext(dbCtxShared, startTransaction: true);

        if (documentProps == null)
        {
            throw new CmisException(CmisErrorType.invalidArgument, $"Unable to update the document '{eid}' because no properties were provided. (Repository: {Name})");
        }

        var doc = repDb.FindDocument(eid.DocID, dbCtx) ?? throw new CmisException(CmisErrorType.objectNotFound,
            $"Unable to update the document '{eid}' because it was not found. (Repository: {Name})");

        // Checkout by another user blocks any update, whether or not a working copy exists on this
        // server.
        if (IsCheckOutOther(doc))
        {
            throw new CmisException(CmisErrorType.versioning, $"Unable to update the document '{eid}' because it is checked out by another user. (Repository: {Name}, Checkout-User: {doc.Doccheckoutname})");
        }
        // Negative ids mark predefined folders, which are never updated.
        if (doc.Id < 0)
        {
            throw new CmisException(CmisErrorType.invalidArgument, $"Unable to update the document '{eid}' because it is predefined folder. (Repository: {Name})");
        }

        var docType = GetType(doc.ObjectTypeId, repDb, dbCtx);

        // Security check, do not let the client change the object type.
        var newTypeId = documentProps.GetSingleValue(CommonProperties.ObjectTypeId, "");
        // An empty or missing type id counts as no change. Only a different non-empty id is
        // rejected.
        if (!string.IsNullOrEmpty(newTypeId) && newTypeId != docType.Id)
        {
            throw new CmisException(CmisErrorType.invalidArgument,
                $"Unable to update the document '{eid}' because the type cannot be changed from '{docType.Id}' to '{newTypeId}''. (Repository: {Name})");
        }

        var now = DateTime.UtcNow;
        doc.Doclastmodifiedid = 1;
        doc.Doclastmodifieddate = now;

        // Let us overwrite the name/description if the passed properties contains those properties.
        var name = documentProps.GetSingleValue(CommonProperties.Name, null);
        if (!string.IsNullOrEmpty(name))
        {
            doc.Webdavname = name;
        }

        var description = documentProps.GetSingleValue(CommonProperties.Description, null);
        if (!string.IsNullOrEmpty(description))
        {
            doc.Docname = description;
        }

        var (docData, secondaryTypes) = DataDeserialize(doc.Data, docType,
            (secondaryTypes) => FetchSecondaryTypes(secondaryTypes, repDb, dbCtx));
        var newSecondaryTypes = FetchNewSecondaryTypes(documentProps, repDb, dbCtx, secondaryTypes);
        // If either part of the lookup returned a value, the new secondary type list replaces the
        // one read from the stored data.
        if (newSecondaryTypes.Item1 != null || newSecondaryTypes.Item2 != null)
        {
            secondaryTypes = newSecondaryTypes.Item1!;
            RemoveOldSecondaryTypes(docData, newSecondaryTypes.Item2!, eid);
        }

        // Serialization and merging below expect a list, so a document without secondary types
        // gets an empty one.
        if (secondaryTypes == null)
            secondaryTypes = [];

        Dictionary<string, object?>? props = null;
        var pwcDataPath = PwcPathData(PwcPathDir(eid.Eid));
        // A private working copy on disk means the document is checked out. Its stored delta is
        // merged into the data first, and the properties passed by the caller are merged
        // afterwards at the shared merge below, so the caller's values are applied last.
        if (File.Exists(pwcDataPath))
        {
            // Have a PWC copy, read it from disk rather than from the database.
            using var fs = File.OpenRead(pwcDataPath);
            var pwcDoc = JsonSerializer.Deserialize<PwcDocument>(fs, jsonOptions.JsonSerializerOptions);
            if (pwcDoc == null)
            {
                throw new CmisException(CmisErrorType.objectNotFound,
                    $"Unable to find the document with id '{eid} (reading error from disk: '{pwcDataPath}')'.");
            }

            var pwcDocObject = RowToObject(repDb, eid.Eid, pwcDoc, CmisObjectDetails.SuccinctOnly, dbCtx, null, null);
            secondaryTypes = Combine(secondaryTypes, FetchSecondaryTypes(pwcDoc.Props!, repDb, dbCtx))!;
            props = ConvertStringToObject(documentProps, false, docType, secondaryTypes);
            if (pwcDoc.DeltaProps != null)
            {
                secondaryTypes = Combine(secondaryTypes!, FetchSecondaryTypes(pwcDoc.DeltaProps, repDb, dbCtx))!;
                DataMerge(docData, pwcDoc.DeltaProps, docType, false, () => secondaryTypes!);
            }
        }
        else
        {
            // Only prepare the update. We do not want to update the database just yet.
            props = ConvertStringToObject(documentProps, false, docType, secondaryTypes);
        }

        var updatedSecondaryTypes = DataMerge(docData, props!, docType, true, () => secondaryTypes ?? []);  //! Allow secondaryTypes to be null

        RemoveOldSecondaryTypes(docData, newSecondaryTypes.Item2!, eid);

        doc.Data = DataSerialize(docData, docType, forCreate: null, additionalTypes: secondaryTypes);

        // Write it back to the database unless the document is checked out by the current user.
        if (!IsSelfCheckOut(doc))
        {
            repDb.UpdateDocument(doc, false,  dbCtx);
            dbCtx.Commit();
        }
        else
        {
            // Need to update the PWC structure on disk.
            PwcSaveData(eid.Eid, doc);
        }

        CmisObject? obj = null;
        if (returnObject)
        {
            // The PWC id is passed only when the caller addressed the working copy, so the
            // returned object reflects the id the caller used.
            obj = RowToObject(repDb, eid.Eid, doc, CmisObjectDetails.All, dbCtx, docType, eid.IsPwc ? eid : null);
            obj.SetDocData(doc, docData);
        }
        return obj;
    }

    /// <summary>
    /// Moves an object between folders.
    /// </summary>
    /// <param name="repDb">The database which are accessed.</param>
    /// <param name="objectId">The object id which needs to be moved.</param>
    /// <param name="targetFolderId">The target folder for the move.</param>
    /// <param name="sourceFolderId">The source folder for the move.</param>
    /// <param name="dbCtxShared">An optional database context which may be shared between multiple function invocations. If null a new database context are created.</param>
    /// <exception cref="ArgumentNullException">If the argument are null</exception>
    /// <exception cref="CmisException">If the document are not found or there was errors during the access.</exception>
    public void MoveObject(IRepositoryDatabase repDb, string objectId, string targetFolderId, string sourceFolderId, DatabaseCtx? dbCtxShared = null)
    {
        if (repDb == null)
            throw new ArgumentNullException(nameof(repDb));

        using var dbCtx = repDb.CreateDbContext(dbCtxShared);

        var targetFolderRowId = ToFolderId(targetFolderId);
        var sourceFolderRowId = ToFolderId(sourceFolderId);
        var sourceFolder = repDb.FindFolder(sourceFolderRowId) ?? throw new CmisException(CmisErrorType.constraint, "The source folder does not exist (Folder: '" + sourceFolderId + "')");
        var targetFolder = repDb.FindFolder(targetFolderRowId) ?? throw new CmisException(CmisErrorType.constraint, "The target folder does not exist (Folder: '" + targetFolderId + "')");

        logger.LogInformation("{Repository}: {Method:l} {objectId} (sourceFolderId: {sourceFolderId}, targetFolderId: {targetFolderId} (source: {sourcePath}, target: {targetPath}')",
            Name, nameof(MoveObject), objectId, sourceFolderId, targetFolderId, sourceFolder.FullPath ?? "<null>", targetFolder.FullPath ?? "<null>");

        // Let us figure out if the Id specifies a document or a folder.
        var eid = CmisEID.TryParse(objectId);
        // An id that does not parse as an enhanced id is treated as a folder id.
        if (eid == null)
        {
            var folderId = ToFolderId(objectId);
            var sourceFolderChild = repDb.FindFolder(folderId, dbCtx);
            // A folder that cannot be found also fails here, because a null result yields a null
            // ParentId, which never equals the source id.
            if (sourceFolderChild?.ParentId != sourceFolderRowId)
            {
                throw new CmisException(CmisErrorType.constraint,
                    $"The folder is not in the source folder (Folder: '{objectId}', SourceFolder: '{sourceFolderId}', Path: '{sourceFolder.FullPath}')");
            }

            // Allowed types are checked before anything changes, so a rejected move leaves the row
            // untouched.
            VerifyAllowedTypes(repDb, dbCtx, targetFolder.Id, sourceFolderChild.ObjectTypeId);

            // Only folders with a positive id get their path as a prefix, and any other target
            // puts the folder at the root. Example: target path "/a" and name "b" give "/a/b",
            // while a target id of 0 gives "/b".
            var newPath = targetFolder.Id > 0 ? targetFolder.FullPath + '/' + sourceFolderChild.Name : '/' + sourceFolderChild.Name;
            sourceFolderChild.ParentId = targetFolderRowId;
            sourceFolderChild.FullPath = newPath;
            sourceFolderChild.ModifiedDate = DateTime.UtcNow;
            sourceFolderChild.ModifiedBy = 1;          
            repDb.UpdateFolder(sourceFolderChild, dbCtx);
        }
        else
        {
            var docRow = repDb.FindDocument(eid.DocID, dbCtx);
            if (docRow?.ParentId != sourceFolderRowId)
            {
                throw new CmisException(CmisErrorType.constraint,
                    $"The document is not in the source folder (Document: '{objectId}', SourceFolder: '{sourceFolderId}', Path: '{sourceFolder.FullPath}')");
            }

            VerifyAllowedTypes(repDb, dbCtx, targetFolder.Id, docRow.ObjectTypeId);

            docRow.ParentId = targetFolderRowId;
            docRow.Doclastmodifieddate = DateTime.UtcNow;
            docRow.Doclastmodifiedid = 1;

            // Perform the actual update.
            repDb.UpdateDocument(docRow, false, dbCtx);
        }

        // Both branches share this single commit, so nothing is written when a check above throws.
        dbCtx.Commit();
    }

    /// <summary>
    /// Accesses the name field to be used for the document.
    /// </summary>
    /// <param name="coreApi">The core api.</param>
    /// <returns>Returns a tuple of the name and description.</returns>
    /// <exception cref="ArgumentNullException">If the core api is null.</exception>
    public (string, string) GetDocumentNameField(ICoreApiClients coreApi)
    {
        // The field names are cached after the first call, so coreApi is only required and checked
        // on that call.
        if (_nameField == null || _descField == null)
        {
            if (coreApi == null)
                throw new ArgumentNullException(nameof(coreApi));

            var fields = coreApi.Formats.GetFormatDocument(ItemUri);
            // The Core API client (010) returns the document formats without their fields (no Field/CommonName,
            // no DocumentField DOCNAME/INDEXKEYS), so no document name field is known here.
            _nameField = "WEBDAVNAME";
            _descField = "DOCNAME";
        }

        return (_nameField, _descField);
    }
    /// <summary>
    /// Deletes the content of a folder in the repository
    /// </summary>
    /// <param name="repDb">The database which are accessed.</param>
    /// <param name="objectId">The folder to delete.</param>
    /// <param name="continueOnFailure">Specifies if the deletion continues when an object cannot be deleted.</param>
    /// <param name="deleteDocuments">Callback which deletes the content of the documents.</param>
    /// <param name="dbCtxShared">An optional database context which may be shared between multiple function invocations. If null a new database context are created.</param>
    /// <returns>The objects which could not be deleted.</returns>
    public async Task<List<string>> DeleteTree(
        IRepositoryDatabase repDb,
        string objectId,
        bool continueOnFailure, 
        DeleteDocumentsCallback deleteDocuments, 
        DatabaseCtx? dbCtxShared = null
        )
    {
        if (repDb == null)
            throw new ArgumentNullException(nameof(repDb));
        if (deleteDocuments == null)
            throw new ArgumentNullException(nameof(deleteDocuments));
        
        var badObjects = new List<string>();
        
        using var dbCtx = repDb.CreateDbContext(dbCtxShared);

        // With continueOnFailure a CmisException from the recursion is logged and the changes made
        // so far are still committed. Without it the exception escapes and Commit is never
        // reached.
        try
        {
            await DeleteTreeRecursive(badObjects, repDb, continueOnFailure, ToFolderId(objectId),
                deleteDocuments, dbCtx).ConfigureAwait(false);
        }
        catch (CmisException ex)
        {
            if (!continueOnFailure)
                throw;

            logger.LogError(ex, "{Repository}: DeleteTree, error deleting the folder {objectId} (continueOnFailure: {continueOnFailure}",
                Name, objectId, continueOnFailure);
        }

        dbCtx.Commit();

        // Entries are folder ids from FromFolderId, PathFormat values or IdForLog values,
        // depending on where the failure happened.
        return badObjects;
    }

    /// <summary>
    /// Delete a specific document.
    /// </summary>
    /// <param name="repDb">The database which are accessed.</param>
    /// <param name="documentId">The document to delete.</param>
    /// <param name="deleteDocuments">Callback which deletes the content of the document.</param>
    /// <param name="dbCtxShared">An optional database context which may be shared between multiple function invocations. If null a new database context are created.</param>
    /// <exception cref="CmisException">If the document is not found, is on hold or cannot be deleted.</exception>
    public async Task DeleteDocument(IRepositoryDatabase repDb, CmisEID documentId, DeleteDocumentCallback deleteDocuments, DatabaseCtx? dbCtxShared = null)
    {
        if (repDb == null)
            throw new ArgumentNullException(nameof(repDb));
        if (documentId == null)
            throw new ArgumentNullException(nameof(documentId));
        if (deleteDocuments == null)
            throw new ArgumentNullException(nameof(deleteDocuments));

        // This method creates and commits no database context of its own, and dbCtxShared is
        // passed through exactly as given.
        try
        {
            // Verify that the document exists.
            var doc = repDb.FindDocument(documentId.DocID, dbCtxShared) ?? throw new CmisException(CmisErrorType.objectNotFound,
                $"The document '{documentId}' does not exist (Repository: {Name})");

            // The hold check runs before anything is deleted, so a held document keeps both its
            // content and its row.
            HoldProtectionVerify(repDb, doc, dbCtxShared);

            // Ok the document exist, delete the content, the remaining will be cleaned up as a part of the database verification.
            await deleteDocuments(documentId.Eid);

            // The row is removed only after the content callback returned without throwing.
            repDb.DeleteDocument(documentId.DocID, dbCtxShared);

            // Also delete any WIP content
            var pwcFolderPath = PwcPathDir(documentId.Eid);
            if (Directory.Exists(pwcFolderPath))
            {
                Directory.Delete(pwcFolderPath, true);
            }
        }
        catch (CmisException ex)
        {
            logger.LogError(ex, "Unable to delete document '{documentId}' because of an error: {message}", documentId, ex.Message);
            throw;
        }
    }

    /// <summary>
    /// Returns null when the row has no data, when no hold key is present, or when the hold list is
    /// empty. Only List&lt;string&gt; and List&lt;object&gt; values are recognised, and null
    /// entries in a List&lt;object&gt; become empty strings.
    /// </summary>
    private List<string>? HoldProtectionFind(IRepositoryDatabase repDb, CmisDocumentRow documentRow, DatabaseCtx? dbCtxShared = null)
    {
        if (documentRow.Data == null)
            return null;

        var type = GetType(documentRow.ObjectTypeId, repDb, dbCtxShared);
        var (deserializedData, secondaryTypes) = DataDeserialize(documentRow.Data, type,
            (secondaryTypes) => FetchSecondaryTypes(secondaryTypes, repDb, dbCtxShared));
        if (deserializedData.TryGetValue("cmis:rm_holdIds", out var obj))
        {
            if (obj is List<string> strList)
            {
                if (strList.Count > 0)
                    return strList;
            }
            else if (obj is List<object> objList && objList.Count > 0)
            {
                return [.. objList.Select(o => o?.ToString() ?? "")];
            }
        }

        return null;
    }

    private void HoldProtectionVerify(IRepositoryDatabase repDb, CmisDocumentRow documentRow, DatabaseCtx? dbCtxShared = null)
    {
        var holdIds = HoldProtectionFind(repDb, documentRow, dbCtxShared);
        if (holdIds == null)
            return;

        throw new CmisException(CmisErrorType.constraint, "The document is currently on hold and cannot be deleted (HoldIds: " + string.Join(",", holdIds) + ")");
    }

    private async Task DeleteTreeRecursive(List<string> badObjects, IRepositoryDatabase repDb, bool continueOnFailure, long objectId, DeleteDocumentsCallback deleteDocuments, DatabaseCtx dbCtx)
    {
        // Child folders are emptied and deleted first, depth first, so this folder holds only
        // documents when DeleteFolder runs at the end.
        var children = repDb.FindFolderChildren(objectId, 0, -1, null, dbCtx).Item1;
        foreach (var child in children)
        {
            await DeleteTreeRecursive(badObjects, repDb, continueOnFailure, child.Id, deleteDocuments, dbCtx).ConfigureAwait(false);
        }

        var pageSize = 10000;

        var docs = repDb.FindFolderDocumentIds(objectId, pageSize, lastDoc: null, dbCtx: dbCtx);
        var lastDoc = docs.LastOrDefault();

        // Pages of at most pageSize document ids are handled until a page comes back empty. Each
        // pass deletes or skips every document on the page before the next page is requested.
        while (lastDoc != null)
        {
            var eidList = new List<EID>();

            foreach (var doc in docs)
            {

                // A missing Eid aborts the deletion even when continueOnFailure is set, because
                // content deletion needs the Eid.
                if (doc.Eid == null)
                    throw new CmisException(CmisErrorType.runtime, $"Document '{doc}' does not have an EID, which is required for deletion. (Repository: {Name})");

                // A held document is never deleted. It is either recorded and skipped, or it fails
                // the whole deletion.
                var holdIds = HoldProtectionFind(repDb, doc, dbCtx);
                if (holdIds != null)
                {
                    if (continueOnFailure)
                    {
                        badObjects.Add(doc.IdForLog);
                        logger.LogError("The document '{objectId}' is currently on hold and cannot be deleted (HoldIds: {holdIds}, document: {document}). " +
                            "Skipping because continueOnFailure is true. ", doc.IdForLog, string.Join(",", holdIds), doc);
                    }
                    else
                    {
                        throw new CmisException(CmisErrorType.constraint, $"The document '{doc.IdForLog}' is currently on hold and cannot be deleted (HoldIds: {string.Join(",", holdIds)})");
                    }
                }
                else
                    eidList.Add(doc.Eid);
            }

            // In this mode content is deleted for the whole page in one call. Documents the
            // callback reports as failed are recorded and removed from eidList, so their database
            // rows are kept while the rest are deleted in one batch.
            if (continueOnFailure)
            {
                var badDocs = await deleteDocuments(eidList).ConfigureAwait(false);
                if (badDocs != null && badDocs.Count > 0)
                {
                    foreach (var bad in badDocs)
                    {
                        badObjects.Add(bad.PathFormat());
                        eidList.Remove(bad);
                    }
                }

                repDb.DeleteDocuments([.. eidList.Select(d => d.DocID)], dbCtx);
            }
            else
            {
                // Without continueOnFailure each document is deleted on its own, content first and
                // row second. The first failure is recorded and rethrown, which stops the whole
                // tree deletion.
                foreach (var doc in eidList)
                {
                    // This will call the virtual archive. Unfortunately there are essentially no way to batch up the files
                    // as we do with the database objects, however since this will only delete one document.
                    try
                    {
                        await deleteDocuments(new List<EID> { doc }).ConfigureAwait(false);
                        // This method will throw an exception if the objects are not deletable anymore.
                        // We will catch it and add it to the deletion list.
                        repDb.DeleteDocument(doc.DocID, dbCtx);
                    }
                    catch (CmisException ex)
                    {
                        logger.LogWarning($"Unable to delete document '{doc}' because of an error: {ex.Message}");
                        badObjects.Add(doc.PathFormat());

                        // We will report the problem back to the caller.
                        throw;
                    }
                }
            }

            // The last Eid of the current page is passed so the next page is requested relative to
            // it rather than from the start. Documents that were skipped because of a hold or a
            // failed delete stay in the folder.
            docs = repDb.FindFolderDocumentIds(objectId, pageSize, lastDoc.Eid, dbCtx);
            lastDoc = docs.LastOrDefault();
        }

        // The folder can only be deleted once it is empty, so it may fail here if any document or
        // child folder was skipped.
        try
        {
            // This method will throw an exception if the objects are not deletable anymore.
            // We will catch it and add it to the deletion list.
            repDb.DeleteFolder(objectId, dbCtx);
        }
        catch (NorneniaDBException ex)
        {
            logger.LogError(ex, "Unable to delete folder '{objectId}' because of an error: {message}", objectId, ex.Message);
            // The folder is recorded as failed before the rethrow decision, so the caller sees it
            // in both modes. Integrity violations become constraint errors and all other database
            // errors become runtime errors.
            badObjects.Add(FromFolderId(objectId));
            if (!continueOnFailure)
            {
                if (ex.IsIntegrityViolationException())
                    throw new CmisException(CmisErrorType.constraint, ex.Message, ex);
                else
                    throw new CmisException(CmisErrorType.runtime, ex.Message, ex);
            }
        }
    }
}

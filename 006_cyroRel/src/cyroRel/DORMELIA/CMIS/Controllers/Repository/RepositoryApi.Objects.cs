/*
 * Looks up folders and documents in the repository database and turns the rows into CmisObject
 * results through RowToObject. Each method opens a context with CreateDbContext, optionally over a
 * shared one, and does all lookups and conversions inside that using block. Object ids are mapped
 * to folder ids by ToFolderId, and missing objects raise objectNotFound.
 */
using cyroRel.DORMELIA.CMIS.Common;
using cyroRel.DORMELIA.CMIS.DB;

namespace cyroRel.DORMELIA.CMIS.Controllers.Repository;

public partial record RepositoryApi
{
	/// <summary>
	/// The path is tried as a folder first. If no folder matches, it is split at the last slash
	/// into a folder path and a document name, for example "/a/b/doc.pdf" into "/a/b" and
	/// "doc.pdf". A path with no slash, or whose only slash is at index 0 such as "/x", fails
	/// without a document lookup. When a document is found, eid is replaced by one built from its
	/// Docid.
	/// </summary>
	public CmisObject GetObjectByPath(DB.IRepositoryDatabase repDb, string path, CmisEID eid, CmisObjectDetails objectDetails, DB.DatabaseCtx? dbCtxShared = null)
	{
		if (repDb == null) throw new ArgumentNullException(nameof(repDb));
		if (objectDetails == null) throw new ArgumentNullException(nameof(objectDetails));
		if (path == null) throw new ArgumentNullException(nameof(path));

		CmisFolderRow? folder;
		CmisDocumentDetailRow? doc = null;
		using (var dbCtx = repDb.CreateDbContext(dbCtxShared))
		{
			folder = repDb.FindFolderByPath(path, dbCtx);
			if (folder == null)
			{
				// could be document?
				var lastSlash = path.LastIndexOf('/');
				if (lastSlash > 0)
				{
					var folderPath = path.Substring(0, lastSlash);
					var docName = path.Substring(lastSlash + 1);
					var folderT = repDb.FindFolderByPath(folderPath, dbCtx);
					if (folderT == null)
						throw new CmisException(CmisErrorType.objectNotFound, $"Unable to find the folder with path '{folderPath}' for the path '{path}'.");
					folder = folderT;
					var docR = repDb.FindDocumentByName(folder.Id, docName, dbCtx);
					if (docR == null)
						throw new CmisException(CmisErrorType.objectNotFound, $"Unable to find the document with name '{docName}' in folder with path '{folderPath}' for the path '{path}'.");
					doc = docR;
					eid = new CmisEID(repDb.CreateEid(doc.Docid));
				}
				else
				{
					throw new CmisException(CmisErrorType.objectNotFound, $"Unable to find the folder with path '{path}'.");
				}
			}

			// If the caller passed an eid and the path matched a folder, the document is loaded by
			// eid.DocID. Only with a null eid is the folder itself returned.
			if (eid != null)
			{
				if (doc == null)
				{
					var docT = repDb.FindDocument(eid.DocID, dbCtx);
					if (docT == null)
						throw new CmisException(CmisErrorType.objectNotFound, $"Unable to find the document with path '{path}/{eid}'.");
					doc = docT;
				}

				return RowToObject(repDb, eid.Eid, doc, objectDetails, dbCtx);
			}
			else
			{
				return RowToObject(repDb, folder, objectDetails, dbCtx);
			}
		}
	}


	/// <summary>
	/// With allowEmpty, a missing folder comes back as a CmisObjectError wrapping the
	/// objectNotFound exception instead of being thrown.
	/// </summary>
	public CmisObject GetFolder(DB.IRepositoryDatabase repDb, string objectId, CmisObjectDetails objectDetails, DB.DatabaseCtx? dbCtxShared = null, bool allowEmpty = false)
	{
		if (repDb == null) throw new ArgumentNullException(nameof(repDb));
		if (objectDetails == null) throw new ArgumentNullException(nameof(objectDetails));

		using (var dbCtx = repDb.CreateDbContext(dbCtxShared))
		{
			var id = ToFolderId(objectId);
			var folderRow = repDb.FindFolder(id, dbCtx);
			if (folderRow == null)
			{
				var err = new CmisException(CmisErrorType.objectNotFound, $"Unable to find the folder with id '{objectId}'.");
				if (allowEmpty)
					return new CmisObjectError(err);
				else
					throw err;
			}
			return RowToObject(repDb, folderRow, objectDetails, dbCtx);
		}
	}

	/// <summary>
	/// With an eid, this looks up the folder containing that document, and a row with Id -1 yields
	/// null. Without an eid, it looks up the parent of the folder given by folderId.
	/// </summary>
	public CmisObject? GetParentFolder(DB.IRepositoryDatabase repDb, string folderId, Nornenia.Archive.EID? eid, CmisObjectDetails objectDetails, DB.DatabaseCtx? dbCtxShared = null)
	{
		if (repDb == null) throw new ArgumentNullException(nameof(repDb));
		if (objectDetails == null) throw new ArgumentNullException(nameof(objectDetails));

		using (var dbCtx = repDb.CreateDbContext(dbCtxShared))
		{
			CmisFolderRow? row;
			if (eid != null)
			{
				row = repDb.FindDocumentParent(eid.DocID, dbCtx) ?? throw new CmisException(CmisErrorType.objectNotFound, "Unable to find the parent folder of the folder: '" + eid.PathFormat() + "'.");
				if (row.Id == -1)
					return null;
			}
			else
			{
				var id = ToFolderId(folderId);
				row = repDb.FindFolderParent(id, dbCtx) ?? throw new CmisException(CmisErrorType.objectNotFound, "Unable to find the parent folder of the folder: '" + folderId + "'.");
			}

			return RowToObject(repDb, row, objectDetails, dbCtx);
		}
	}

	/// <summary>
	/// Passes skip, count and sort through to FindFolderChildren. TotalCount is whatever the
	/// database returns, and fetchTotalCount controls whether a total is requested. includeRow
	/// attaches the raw row to each result. The object must be a folder, or constraint is thrown.
	/// </summary>
	public (List<CmisObject> Result, int TotalCount) GetFolderChildren(DB.IRepositoryDatabase repDb, string objectId, CmisObjectDetails objectDetails, int skip, int count, string? sort, bool includeRow, DB.DatabaseCtx? dbCtxShared = null, bool fetchTotalCount = false)
	{
		if (repDb == null) throw new ArgumentNullException(nameof(repDb));
		if (objectDetails == null) throw new ArgumentNullException(nameof(objectDetails));

		using (var dbCtx = repDb.CreateDbContext(dbCtxShared))
		{
			var id = ToFolderId(objectId);
			var folderRow = repDb.FindFolder(id, dbCtx) ?? throw new CmisException(CmisErrorType.objectNotFound, "Unable to find the folder with id '" + objectId + "'.");
			if (folderRow.BaseTypeId != TypeDefinition.PredefinedType.Folder)
				throw new CmisException(CmisErrorType.constraint, "Unable to get the children of the folder with id '" + objectId + "', because the object is not a folder.");

			var (children, absTotal) = repDb.FindFolderChildren(id, skip, count, sort, dbCtx, fetchTotalCount);
			// ToList forces RowToObject to run while dbCtx is still open; a deferred Select would
			// be enumerated after the context is disposed.
			var childrenResult = children.Select(x =>
			{
				var r = RowToObject(repDb, x, objectDetails, dbCtx);
				if (includeRow)
					r.FolderRow = x;
				return r;
			}).ToList();

			return (childrenResult, absTotal);
		}
	}

	/// <summary>
	/// Same lookup as the folder branch of GetParentFolder, but with a non-nullable result and no
	/// check for Id -1.
	/// </summary>
	public CmisObject GetFolderParent(DB.IRepositoryDatabase repDb, string objectId, CmisObjectDetails objectDetails, DB.DatabaseCtx? dbCtxShared = null)
	{
		if (repDb == null) throw new ArgumentNullException(nameof(repDb));
		if (objectDetails == null) throw new ArgumentNullException(nameof(objectDetails));

		using (var dbCtx = repDb.CreateDbContext(dbCtxShared))
		{
			var id = ToFolderId(objectId);
			var folderRow = repDb.FindFolderParent(id, dbCtx) ?? throw new CmisException(CmisErrorType.objectNotFound, "Unable to find the parent folder of the folder: '" + objectId + "'.");
			var retVal = RowToObject(repDb, folderRow, objectDetails, dbCtx);
			return retVal;
		}
	}
}

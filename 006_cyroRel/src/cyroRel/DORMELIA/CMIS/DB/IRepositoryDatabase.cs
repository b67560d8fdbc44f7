/*
 * Defines the storage contract the CMIS service works against: rows for types, folders and
 * documents are created, looked up, listed, updated and deleted, and queries run through QueryDb.
 * Most methods accept an optional DatabaseCtx that defaults to null, so a caller can get one
 * context from CreateDbContext and pass it through a sequence of calls. IRepositoryDatabaseFactory
 * hands out an IRepositoryDatabase for a repository name and a CyroRelSettings instance.
 */
using cyroRel.DORMELIA.CMIS.Common;
using Nornenia.Archive;

namespace cyroRel.DORMELIA.CMIS.DB;

/// <summary>
/// Public interface of the repository database provided to the CMIS server's service implementation.
/// </summary>
public interface IRepositoryDatabase
{
    /// <summary>
    /// Takes an optional existing context and a flag asking for a transaction; the returned
    /// DatabaseCtx is the kind of value the dbCtx parameters of the other methods accept.
    /// </summary>
    DatabaseCtx CreateDbContext(DatabaseCtx existing = null, bool startTransaction = false);
    EID CreateEid(string docid);

    // types
    int CreateType(CmisTypeRow typeRow, DatabaseCtx dbCtx = null);
    void UpdateType(CmisTypeRow typeRow, DatabaseCtx dbCtx = null);
    void DeleteType(string typeId, DatabaseCtx dbCtx = null);
    /// <summary>
    /// Types can be looked up by string name id here or by int id in the next overload, the same id
    /// type FindTypeChildren returns.
    /// </summary>
    CmisTypeRow FindType(string typeNameId, DatabaseCtx dbCtx = null);
    CmisTypeRow FindType(int typeId, DatabaseCtx dbCtx = null);
    List<int> FindTypeChildren(int typeId, DatabaseCtx ctx = null);
    IList<CmisTypeRow> ListTypes(DatabaseCtx dbCtx = null);

    // folders    
    CmisFolderRow FindFolderParent(long folderId, DatabaseCtx dbCtx = null);
    CmisFolderRow FindFolder(long folderId, DatabaseCtx dbCtx = null);
    CmisFolderRow FindFolderByPath(string path, DatabaseCtx dbCtx = null);
    long CreateFolder(CmisFolderRow folderRow, DatabaseCtx dbCtx = null);
    List<TypeInfo> GetAllowedTypes(long folderId, DatabaseCtx dbCtx = null);
    (List<CmisFolderRow> Rows, int TotalCount) FindFolderChildren(long folderId, int skip, int count, string sort, DatabaseCtx dbCtx = null, bool fetchTotalCount = false);
    (List<CmisDocumentDetailRow> Rows, int TotalCount) FindFolderDocuments(long folderId, int skip, int count, string sort, DatabaseCtx dbCtx = null, bool fetchTotalCount = false);
    /// <summary>
    /// Pages by the last EID already returned plus a count, rather than by skip and sort as
    /// FindFolderDocuments does.
    /// </summary>
    List<CmisDocumentDetailRow> FindFolderDocumentIds(long folderId, int count, EID lastDoc, DatabaseCtx dbCtx = null);
    bool DeleteFolder(long folderId, DatabaseCtx dbCtx = null);
    void UpdateFolder(CmisFolderRow folderRow, DatabaseCtx dbCtx = null);

    // documents
    long CreateDocument(CmisDocumentRow docRow, DatabaseCtx dbCtx = null);
    void UpdateDocument(CmisDocumentRow docRow, bool createVersion, DatabaseCtx dbCtx = null);
    CmisDocumentDetailRow FindDocument(string documentId, DatabaseCtx dbCtx = null);
    CmisDocumentDetailRow FindDocumentByName(long parentId, string name, DatabaseCtx dbCtx = null);
    /// <summary>
    /// Overload that picks one version by int number; FindDocumentVersions returns the list of rows
    /// for a document id.
    /// </summary>
    CmisDocumentDetailRow FindDocument(string documentId, int version, DatabaseCtx dbCtx = null);
    List<CmisDocumentDetailRow> FindDocumentVersions(string documentId, DatabaseCtx dbCtx = null);
    CmisFolderRow FindDocumentParent(string documentId, DatabaseCtx dbCtx = null);
    bool DeleteDocument(string documentId, DatabaseCtx dbCtx = null);
    int DeleteDocuments(System.Collections.Generic.IList<string> documentIds, DatabaseCtx dbCtx = null);

    // query    
    QueryResult QueryDb(IRepositoryDatabase repDb, Query.IQueryParser queryParser, TypeDefinition type,
    long? maxItems, long? skipCount, IList<int> allTypes, DatabaseCtx ctx = null, bool fetchTotalCount = false,
    bool searchAllVersions = false);

    TableNames GetTableInfo();
}

/// <summary>
/// Public interface of the repository database factory, its implementation provides the factories to the CMIS server's service implementation.
/// </summary>
public interface IRepositoryDatabaseFactory
{
    /// <summary>
    /// Returns a factory for this repository.
    /// </summary>
    IRepositoryDatabase GetRepositoryDatabase(string repositoryName, CyroRelSettings settings);
}

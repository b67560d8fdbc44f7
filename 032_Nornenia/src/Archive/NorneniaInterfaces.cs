/*
 * Core archive contracts. A document is a description plus an ordered list of contents, each
 * content can hold extensions, and contents and extensions each point at a file given by
 * INorneniaFileInfo. Documents, contents and extensions each expose Changed and CreateTemplate,
 * and INorneniaArchive supplies empty instances through DocTemplate, ConTemplate and ExtTemplate.
 * INorneniaArchive is the service that stores, retrieves, searches, versions, checks out, shelves,
 * deletes and copies documents and hands out database connections. Archives and units are passed
 * as short ids, and helper methods turn names into ids and back.
 */
using Nornenia.API;
using Nornenia.Archive.API;
using Nornenia.Archive.API.Paging;
using Nornenia.DB;
using static Nornenia.DB.DBAccess;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Nornenia.Archive
{
    /// <summary>
    /// One content of a document; INorneniaArchive.RetrieveContent finds one by archive, unit and
    /// ConId.
    /// </summary>
    public interface IContent
    {
        string ConId { get; }

        INorneniaFileInfo File { get; }

        string Creator { get; }

        int? CreatorId { get; }

        DateTime CreationDate { get; }

        int Version { get; }

        DateTime LastModifiedDate { get; }

        string LastModifiedUser { get; }

        int? LastModifiedId { get; }

        string LastModifiedMachine { get; }

        /// <summary>
        /// A plain count that sits beside the Extensions list; the interface does not tie the two
        /// together.
        /// </summary>
        int ExtensionCount { get; }

        int ColdformFile { get; set; }

        string OcrReference { get; set; }

        bool Changed { get; }

        int Order { get; set; }

        /// <summary>
        /// Its result is not tied to OcrReference or to ExtensionType.Ocr by this interface.
        /// </summary>
        bool IsOcrContent();

        EFormType EformType { get; set; }

        ConRetrieveActions Action { get; set; }

        string ActionParam { get; set; }

        ContentType ContentType { get; set; }

        /// <summary>
        /// Keyed by property name; each entry is an IDescValue that tracks its own Changed flag.
        /// </summary>
        IDictionary<string, IDescValue> UserProps { get; }

        IList<IExtension> Extensions { get; }

        /// <summary>
        /// DeleteExtByID, GetExtByID and FindExtByType look up an extension by its ExtId or by its
        /// ExtensionType.
        /// </summary>
        void DeleteExtByID(string extID);

        IExtension GetExtByID(string extID);

        IExtension FindExtByType(ExtensionType extType);

        bool HasSpecialExtension(ExtensionType type);

        IContent CreateTemplate();

        /// <summary>
        /// Both getters take a fallback defValue of the requested type, so a caller gets a typed
        /// value without casting from object.
        /// </summary>
        T GetUserValue<T>(string name, T defValue);

        T GetValue<T>(string name, T defValue);
    }

    /// <summary>
    /// A named value with a runtime Type and a changed flag.
    /// </summary>
    public interface IDescValue
    {
        object Value { get; set; }

        Type Type { get; }

        bool Changed { get; }

        bool HasValue { get; }

        string Name { get; }

        /// <summary>
        /// The changed flag is passed in, so a caller can load a value without marking it as
        /// changed; the overload with a Type also sets the Type reported for the value.
        /// </summary>
        void SetValue(object value, bool changed);

        void SetValue(object value, bool changed, Type type);

        /// <summary>
        /// The def argument is the fallback; its type T fixes the return type.
        /// </summary>
        T GetValue<T>(T def);
    }

    /// <summary>
    /// A full document: the description plus its ordered contents, looked up or removed by content
    /// id.
    /// </summary>
    public interface IDocument : IDocumentDescription
    {
        IList<IContent> Contents { get; }

        IContent GetContentByID(string conID);

        bool HasContent(ContentType type);

        void DeleteContentByID(string conID);

        IDocument CreateTemplate();
    }

    public partial interface IDocumentDescription
    {
        /// <summary>
        /// Eid names the document, and most INorneniaArchive operations take an EID.
        /// </summary>
        EID Eid { get; }

        short Archive { get; }

        short ArchiveUnit { get; }

        string DocID { get; }

        string Creator { get; }

        /// <summary>
        /// CreationDate is one of four settable members here, with the explicit retention values,
        /// the storage scheme id and DocumentType.
        /// </summary>
        DateTime CreationDate { get; set; }

        CheckOutStatus CheckOutStatus { get; }

        string CheckOutUser { get; }

        string CheckOutMachine { get; }

        int? CheckOutUserId { get; }

        DateTime? CheckOutDate { get; }

        int Version { get; }

        DateTime LastModifiedDate { get; }

        string LastModifiedUser { get; }

        int? LastModifiedId { get; }

        string LastModifiedMachine { get; }

        bool ExtensionExists { get; }

        int ContentCount { get; }

        bool Changed { get; }

        /// <summary>
        /// DeletedState is a short and IsDeleted a bool; the interface does not state how the two
        /// relate.
        /// </summary>
        short DeletedState { get; }

        bool IsDeleted { get; }

        IDictionary<string, IDescValue> UserProps { get; }

        T GetUserValue<T>(string name, T defValue);

        T GetValue<T>(string name, T defValue);

        /// <summary>
        /// Retention can be set as a number of months or as a date, and both are nullable.
        /// </summary>
        int? ExplicitRetentionTimeMonths { get; set; }

        DateTime? ExplicitRetentionDate { get; set; }

        int ExplicitStorageSchemeId { get; set; }

        int? DocCreatorId { get; }

        bool IsShelvedVersion { get; }

        DocumentType DocumentType { get; set; }
    }

    /// <summary>
    /// Side file attached to a content, typed by ExtensionType, with its own version number ExtVer
    /// and an IsNew flag.
    /// </summary>
    public interface IExtension
    {
        string ExtId { get; }

        INorneniaFileInfo File { get; }

        ExtensionType ExType { get; set; }

        DateTime CreationDate { get; }

        DateTime LastModifiedDate { get; }

        string LastModifiedUser { get; }

        int? LastModifiedId { get; }

        string LastModifiedMachine { get; }

        int ExtVer { get; }

        bool Changed { get; }

        bool IsNew { get; }

        IExtension CreateTemplate();
    }

    /// <summary>
    /// Archive service for the current User and Machine; the Set and Clear connection methods let a
    /// caller supply its own connection for an archive id.
    /// </summary>
    public interface INorneniaArchive
    {
        string User { get; }

        string Machine { get; }

        int Location { get; }

        bool RawMode { get; set; }

        PAUser PAUserInfo { get; }

        IList<ArchiveInfo> ListArchives();

        /// <summary>
        /// The two ListArchivesUnit overloads put the archive id in a different position, so check
        /// the argument order when switching between them.
        /// </summary>
        IList<ArchiveInfo.UnitInfo> ListArchivesUnit(bool includeAllStates, short archive);

        IList<ArchiveInfo> ListArchives(bool includeAllStates);

        IList<ArchiveInfo.UnitInfo> ListArchivesUnit(short archive);

        IList<StorageSchemeInfo> ListStorageSchemes(short archive, short unit);

        int GetDefaultStorageSchemeForContent(short archive, short unit);

        TableNames GetTableName(short archive, short unit);

        short GetArchiveID(string name);

        short GetArchiveUnitID(short archiveID, string name);

        string GetArchiveName(short archiveID);

        string GetArchiveUnitName(short archiveID, short unitID);

        /// <summary>
        /// Resolves both names in one call and returns both ids through out parameters.
        /// </summary>
        void GetArchiveAndUnitID(string archiveName, string archiveUnit, out short archiveID, out short archiveUnitID);

        void Delete(EID eid);

        EID Archive(IDocument doc);

        int GetCurrentVersion(EID eid);

        EID CopyDocument(EID old, short archive, short unit);

        /// <summary>
        /// Each CopyDocument overload adds one argument to the previous one: extra descriptor
        /// values, then archive options.
        /// </summary>
        EID CopyDocument(EID old, short archive, short unit, IEnumerable<DescValue> additionalDesc);

        EID CopyDocument(EID old, short archive, short unit, IEnumerable<DescValue> additionalDesc, DocumentArchiveOptions options);

        IContent CopyContent(IContent oldCont, short archive, short unit, bool includeExtensions);

        void CopyFile(INorneniaFileInfo sourceFile, INorneniaFileInfo targetFile);

        /// <summary>
        /// Copies from a raw FileID, so size and name are passed in, since they are not read from a
        /// file info object.
        /// </summary>
        void CopyFile(FileID sourceFile, long size, string name, INorneniaFileInfo targetFile);

        Dictionary<string, object> RetrieveMetaData(EID eid, string condid);

        IContent RetrieveContent(short archive, short unit, string conId);

        IContent FindContentByDesc(short archive, short unit, DescValue docProp, DescValue conProp, bool excludeExtension);

        IDocument Retrieve(EID eid);

        IDocument Retrieve(EID eid, int version);

        IDocumentDescription RetrieveDesc(EID eid);

        IDocumentDescription RetrieveDesc(EID eid, int version);

        IDocument RetrieveByDesc(short archive, short archiveUnit, DescValue[] docDesc);

        IList<IDocumentDescription> SearchDocumentsDesc(short archive, short archiveUnit, DescValue[] docDesc);

        IList<IDocument> SearchDocumentsAll(short archive, short archiveUnit, DescValue[] docDesc);

        /// <summary>
        /// The overloads with maxItems return a limited list and report through moreData whether
        /// more matches exist; this overload also takes a list of allowed document ids.
        /// </summary>
        IList<IDocument> SearchDocumentsAll(short archive, short archiveUnit, SearchParam[] docDesc, List<string> allowedDocIds, int maxItems, out bool moreData);

        IList<IDocument> SearchDocumentsAll(short archive, short archiveUnit, SearchParam[] docDesc, int maxItems, out bool moreData);

        /// <summary>
        /// SearchEids returns EIDs only, without loading documents or descriptions;
        /// SearchEidsVersion has the same signature.
        /// </summary>
        IList<EID> SearchEids(short archive, short archiveUnit, SearchParam[] docDesc, int maxItems, out bool moreData);

        IList<EID> SearchEidsVersion(short archive, short archiveUnit, SearchParam[] docDesc, int maxItems, out bool moreData);

        IList<IDocumentDescription> SearchDocumentsDesc(short archive, short archiveUnit, SearchParam[] docDesc, int maxItems, out bool moreData);

        IDocument DocTemplate(short archive, short archiveUnit);

        IContent ConTemplate(short archive, short archiveUnit);

        IExtension ExtTemplate();

        IList<IDocumentDescription> VersionListDesc(EID eid);

        IList<IDocument> VersionListAll(EID eid);

        /// <summary>
        /// The one pointer-paged call here; includeContentInfo defaults to false.
        /// </summary>
        IPointerPagedResult<IDocument> VersionListSearch(EID eid, SearchPointerPaging searchPointerPaging, bool includeContentInfo = false);

        /// <summary>
        /// AddContent, DelContent, ChangeDoc and MoveContent each have an overload with a
        /// forceShelving flag.
        /// </summary>
        void AddContent(EID eid, ContentSimple[] desc);

        void AddContent(EID eid, ContentSimple[] desc, bool forceShelving);

        void DelContent(EID eid, string[] conids);

        void DelContent(EID eid, string[] conids, bool forceShelving);

        void ChangeDoc(EID eid, DescValue[] docDesc, ContentChange[] conChanges);

        void ChangeDoc(EID eid, DescValue[] docDesc, ContentChange[] conChanges, bool forceShelving);

        /// <summary>
        /// Moves one content from oldIndex to newIndex within the document.
        /// </summary>
        void MoveContent(EID eid, int oldIndex, int newIndex);

        void MoveContent(EID eid, int oldIndex, int newIndex, bool forceShelving);

        CheckOutStatus CheckOut(EID eid);

        /// <summary>
        /// The overloads with throwOnCheckedOutByOther let the caller choose whether another user's
        /// check-out raises an exception or comes back as CheckedOutByOther; the third overload
        /// also takes a machine name that replaces Machine.
        /// </summary>
        CheckOutStatus CheckOut(EID eid, bool throwOnCheckedOutByOther);

        CheckOutStatus CheckOut(EID eid, string overrideMachineName, bool throwOnCheckedOutByOther);

        void CheckIn(EID eid);

        FileOut GetFile(FileID fileID);

        /// <summary>
        /// Reads length bytes starting at position; both are long, so files larger than 2 GB can be
        /// addressed.
        /// </summary>
        FileOut GetFileRange(FileID fileID, long position, long length);

        FileOut[] GetFile(FileID[] fileID);

        IDictionary<string, string> GetFileInfo(FileID fileID);

        FileOut GetColdForm(short archive, short archiveUnit, int formID);

        FileOut[] GetColdForm(short archive, short archiveUnit, int[] formID);

        IList<Stamp> AvailableStampsForUser(short archive, short archiveUnit);

        IList<Stamp> AvailableStampsForAll(short archive, short archiveUnit);

        AnnotationRights AnnotationRightsForUser(short archive, short archiveUnit);

        /// <summary>
        /// Connections can be fetched by archive id, for the default archive, or by archive name.
        /// </summary>
        NorneniaDBConnection GetDbConnection(short archiveId);

        /// <summary>
        /// Each logger getter takes either a SetupType or a custom setup type string; the
        /// IgnoreExistingInvalidScripts variants differ only in name here.
        /// </summary>
        DBConnectionLogger GetDbConnectionLogger(SetupType setupType, short archiveId);

        DBConnectionLogger GetDbConnectionLoggerIgnoreExistingInvalidScripts(SetupType setupType, short archiveId);

        DBConnectionLogger GetDbConnectionLogger(string customSetupType, short archiveId);

        DBConnectionLogger GetDbConnectionLoggerIgnoreExistingInvalidScripts(string customSetupType, short archiveId);

        NorneniaDBConnection GetDbConnectionDefaultArchive();

        DBConnectionLogger GetDbConnectionLoggerDefaultArchive(SetupType setupType);

        DBConnectionLogger GetDbConnectionLoggerDefaultArchive(string customSetupType);

        NorneniaDBConnection GetDbConnectionByName(string archive);

        DBConnectionLogger GetDbConnectionLoggerByName(SetupType setupType, string archive);

        DBConnectionLogger GetDbConnectionLoggerByName(string customSetupType, string archive);

        void SetExtension(short archive, short unit, string conId, IExtension ext);

        void SetExtension(EID eid, string conId, IExtension ext);

        bool HasExtension(EID eid, ExtensionType extensionType);

        List<ExtensionType> GetExtensionTypes(EID eid);

        FileOut GetFileByConID(short archive, short unit, string conId);

        short DefaultArchive { get; }

        string DefaultArchiveDBScheme { get; }

        string GetDBSchemeForArchive(short archiveId);

        /// <summary>
        /// Shelve returns an EID; UndoShelve, TryUnshelve and the ListShelvedEids methods work on
        /// that state, and ShelvingAllowed reports whether it is permitted.
        /// </summary>
        EID Shelve(IDocument doc);

        void WriteLogEntry(EID eid, AuditLogEntry log, bool success);

        void UndoShelve(EID eid);

        IDocument TryUnshelve(EID eid);

        IList<EID> ListShelvedEids();

        IList<EID> ListShelvedEids(short archive, short unit);

        /// <summary>
        /// The ForAll variants return shelved EIDs grouped under string keys.
        /// </summary>
        IDictionary<string, IList<EID>> ListShelvedEidsForAll();

        IDictionary<string, IList<EID>> ListShelvedEidsForAll(short archive, short unit);

        bool ShelvingAllowed { get; }

        void Purge(EID eid);

        /// <summary>
        /// Calls callback with a PurgeFileInfo and returns an int; expectedLastModifed is optional
        /// and defaults to null.
        /// </summary>
        int Purge(EID eid, Func<PurgeFileInfo, bool> callback, DateTime? expectedLastModifed = null);

        /// <summary>
        /// DeleteLogical and RestoreLogical are a pair, and the ListRecycleBin methods list entries
        /// per archive.
        /// </summary>
        void DeleteLogical(EID eid);

        void RestoreLogical(EID eid);

        List<RecycleBinEntry> ListRecycleBinAll(short archive);

        List<RecycleBinEntry> ListRecycleBinAllRoot(short archive);

        List<RecycleBinEntry> ListRecycleBinSelf(short archive);

        bool IsFileAllowed(short archive, short unit, string fileName, long fileSize);

        /// <summary>
        /// SetDbConnection registers a caller's connection and transaction for an archive id, and
        /// ClearDbConnection removes it; the Logger variants do the same for DBConnectionLogger.
        /// </summary>
        void SetDbConnection(short archiveId, NorneniaDBConnection dbConnection, IDbTransaction transaction);

        void SetDbConnectionLogger(short archiveId, DBConnectionLogger dbConnection, IDbTransaction transaction);

        void ClearDbConnection(short archiveId);

        void ClearDbConnectionLogger(short archiveId);

        /// <summary>
        /// Retention can be changed by months from now or to a fixed date; both overloads return a
        /// bool.
        /// </summary>
        bool ChangeRetentionTime(EID eid, int monthsFromNow);

        bool ChangeRetentionTime(EID eid, DateTime retentionDate);

        /// <summary>
        /// Takes the versions to keep, an optional explicit retention, a storage scheme id and
        /// extra descriptor values, and returns an EID.
        /// </summary>
        EID RewriteDocument(EID eid, List<int> keepVersions, int? explicitRetention, int explicitScheme, IList<DescValue> additionalDesc);

        void CleanVersion(EID eid, List<int> keepVersions);

        DateTime? GetFileRetention(FileID fileID);
    }

    /// <summary>
    /// A file either on the client side, as a stream with name, size and MD5, or on the server
    /// side, as an id set through SetServerFile.
    /// </summary>
    public interface INorneniaFileInfo
    {
        long Size { get; }

        FileID Id { get; }

        string Name { get; }

        Md5Value ClientMd5 { get; }

        Stream ClientFile { get; }

        bool Changed { get; }

        /// <summary>
        /// SetClientFile sets stream, name, size and MD5 together; ChangeClientFile keeps the name
        /// and ChangeClientFileName changes only the name.
        /// </summary>
        void SetClientFile(Stream file, string name, long size, Md5Value md5);

        void ChangeClientFile(Stream file, long size, Md5Value md5);

        void ChangeClientFileName(string name);

        void SetServerFile(long id);

        void SetServerFile(object other);
    }

    /// <summary>
    /// Bit flags: ALLOW_ALL is 0xF = 1|2|4|8, the union of the four rights, so combine rights with
    /// | and test them with &amp;.
    /// </summary>
    [Flags]
    public enum Permissions
    {
        NONE = 0,
        READ = 1,
        CREATE = 2,
        MODIFY = 4,
        DELETE = 8,
        ALLOW_ALL = 0xF
    }

    /// <summary>
    /// The comparison operators run from 0 to 9, and the group markers start at 100;
    /// GreatherOrEqual is 4 like GreaterOrEqual, and IsLike is 2 like Like.
    /// </summary>
    public enum SearchOperator
    {
        Undefined,
        Equal,
        Like,
        Greater,
        GreaterOrEqual,
        GreatherOrEqual = GreaterOrEqual,
        Less,
        LessOrEqual,
        In,
        Between,
        IsNull,
        GroupBeginOr = 100,
        GroupBeginAnd,
        GroupEnd,
        IsLike = Like // name 053 (BriveVan) uses
    }
}

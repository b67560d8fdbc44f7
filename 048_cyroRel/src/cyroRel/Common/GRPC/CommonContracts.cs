using System;
using System.Collections.Generic;
using System.Diagnostics;
using ProtoBuf;
using Nornenia.Unify;
using Nornenia.Unify.CommonItemURI;
using cyroRel.Common.Drive;
using Nornenia.Unify.Common;
using DriveMetadata = cyroRel.Common.Drive.Metadata;
using global::cyroRel.Archive.API;
using global::cyroRel.Archive_copy.API;

namespace cyroRel.Common.GRPC
{
    /// <summary>
    /// Ping-Contract (Diagnose)
    /// </summary>
    [ProtoContract]
    public class PingRequest
    {
        /// <summary>
        /// Diagnostic echo contract. Its fields cover scalars, arrays, lists, nullable elements,
        /// nested objects, dictionaries and date/time values, so each one exercises a different
        /// protobuf-net mapping.
        /// </summary>
        [ProtoMember(1)]
        public string Str1 { get; set; }
        [ProtoMember(2)]
        public int? Int2 { get; set; }
        [ProtoMember(3)]
        public int[] IntArray3 { get; set; }
        [ProtoMember(4)]
        public List<int> IntList4 { get; set; }
        /// <summary>
        /// NullWrappedValue wraps each element so that null entries survive the round trip.
        /// Removing it changes the wire format, so both sides must agree.
        /// </summary>
        [ProtoMember(5)]
        [NullWrappedValue]
        public int?[] IntArray5 { get; set; }
        [ProtoMember(6)]
        [NullWrappedValue]
        public List<int?> IntList6 { get; set; }
        [ProtoMember(7)]
        public NameValue Obj { get; set; }
        [ProtoMember(8)]
        [NullWrappedValue]
        public List<NameValue> ObjList { get; set; }
        [ProtoMember(9)]
        [NullWrappedValue]
        public NameValue[] ObjArray { get; set; }
        /// <summary>
        /// Dictionary entries are serialized as key/value pairs.
        /// </summary>
        [ProtoMember(10)]
        public Dictionary<int, int?> Dict { get; set; }
        /// <summary>
        /// Field 11 is Delay here but Message in the response. The numbers are matched separately
        /// for each message type, not shared between them.
        /// </summary>
        [ProtoMember(11)]
        public int Delay { get; set; }
        [ProtoMember(12)]
        public DateTime Date { get; set; }
        [ProtoMember(13)]
        public TimeSpan Time { get; set; }
    }

    /// <summary>
    /// Ping-Contract (Diagnose)
    /// </summary>
    [ProtoContract]
    public class PingResponse
    {
        /// <summary>
        /// Mirrors PingRequest field for field, so the numbering of the two must be kept in step.
        /// </summary>
        [ProtoMember(1)]
        public string Str1 { get; set; }
        [ProtoMember(2)]
        public int? Int2 { get; set; }
        [ProtoMember(3)]
        public int[] IntArray3 { get; set; }
        [ProtoMember(4)]
        public List<int> IntList4 { get; set; }
        [ProtoMember(5)]
        [NullWrappedValue]
        public int?[] IntArray5 { get; set; }
        [ProtoMember(6)]
        [NullWrappedValue]
        public List<int?> IntList6 { get; set; }
        [ProtoMember(7)]
        public NameValue Obj { get; set; }
        [ProtoMember(8)]
        [NullWrappedValue]
        public List<NameValue> ObjList { get; set; }
        [ProtoMember(9)]
        [NullWrappedValue]
        public NameValue[] ObjArray { get; set; }
        [ProtoMember(10)]
        public Dictionary<int, int?> Dict { get; set; }
        /// <summary>
        /// Field 11 here is a string, while in the request it is an int Delay.
        /// </summary>
        [ProtoMember(11)]
        public string Message { get; set; }
        [ProtoMember(12)]
        public DateTime Date { get; set; }
        [ProtoMember(13)]
        public TimeSpan Time { get; set; }
    }


     
    /// <summary>
    /// Ref. to ServiceVersionCheckResult
    /// </summary>
    [ProtoContract]
    [DebuggerDisplay("ServiceVersionCheckResult: {ServiceVersionCheckResult}, ServiceVersion: {ServiceVersion}, ServerVersion: {ServerVersion}")]
    public class ServiceVersionCheckResponse
    {
        /// <summary>
        /// Tags 1 to 3 identify these fields on the wire. Renumbering them breaks clients that were
        /// built against the old numbers.
        /// </summary>
        [ProtoMember(1)]
        public bool ServiceVersionCheckResult { get; set; }
        [ProtoMember(2)]
        public ServiceVersion ServiceVersion { get; set; }
        [ProtoMember(3)]
        public string ServerVersion { get; set; }
    }

    /// <summary>
    /// Ref. to CheckServiceVersion
    /// </summary>
    [ProtoContract]
    public class ServiceVersionCheckRequest
    {
        [ProtoMember(1)]
        public ServiceVersion ClientVersion { get; set; }
    }
    /// <summary>
    /// (server internal) Tranfer File to Client
    /// </summary>
    [ProtoContract]
    public class FileDownloadPartResponse
    {
        /// <summary>
        /// List&lt;byte&gt; is serialized by protobuf-net one byte at a time. The drive contracts
        /// use byte[] instead.
        /// </summary>
        [ProtoMember(1)]
        public List<byte> Data { get; set; }
        /// <summary>
        /// Filled only when the request asks for it through
        /// FileDownloadPartRequest.CalculateCheckSum.
        /// </summary>
        [ProtoMember(2)]
        public string CheckSum { get; set; }
    }

    /// <summary>
    /// Ref. to GetActionsByDepartment
    /// </summary>
    [ProtoContract]
    public class GetActionsByDepartmentRequest
    {
        [ProtoMember(1)]
        public string Pagelet { get; set; }
        [ProtoMember(2)]
        public int TenantId { get; set; }
        [ProtoMember(3)]
        public int UserId { get; set; }
    }

    /// <summary>
    /// Ref. to GetActionsMutlipe
    /// </summary>
    [ProtoContract]
    public class GetActionsMultipleRequest
    {
        /// <summary>
        /// Unlike the single-department request, there is no TenantId here.
        /// </summary>
        [ProtoMember(1)]
        public List<string> Pagelets { get; set; }
        [ProtoMember(2)]
        public int UserId { get; set; }
    }

    /// <summary>
    /// Ref. to ActionDeleteAll
    /// </summary>
    [ProtoContract]
    public class ActionDeleteAllRequest
    {
        [ProtoMember(1)]
        public string Pagelet { get; set; }
        [ProtoMember(2)]
        public string HtmlId { get; set; }
        [ProtoMember(3)]
        public bool IncludeDefault { get; set; }
    }

    /// <summary>
    /// Ref. to ActionReset
    /// </summary>
    [ProtoContract]
    public class ActionResetRequest
    {
        [ProtoMember(1)]
        public string Pagelet { get; set; }
        [ProtoMember(2)]
        public int TenantId { get; set; }
    }



    /// <summary>
    /// Ref to IDataCacheService.DocListGetCount()
    /// </summary>
    [ProtoContract]
    public class DocListGetCountRequest
    {
        [ProtoMember(1)]
        public string Uri { get; set; }
        [ProtoMember(2)]
        public List<DocListFilter> Filter { get; set; }
    }

    /// <summary>
    /// Ref to IDataCacheService.DocListGetSchema()
    /// </summary>
    [ProtoContract]
    public class DocListGetSchemaRequest
    {
        [ProtoMember(1)]
        public string Uri { get; set; }
        [ProtoMember(2)]
        public List<string> DesiredProperties { get; set; }
    }


    /// <summary>
    /// Ref to IDataCacheService.DocListGetPositionForSelect()
    /// </summary>
    [ProtoContract]
    public class DocListGetPositionForSelectRequest
    {
        [ProtoMember(1)]
        public DocListPageRequest Request { get; set; }
        [ProtoMember(2)]
        public string SelectUri { get; set; }
    }


    /// <summary>
    /// Ref to IDataCacheService.DocListGetPostionForJumpTo()
    /// </summary>
    [ProtoContract]
    public class DocListGetPostionForJumpToRequest
    {
        [ProtoMember(1)]
        public DocListPageRequest Request { get; set; }
        [ProtoMember(2)]
        public NameValue NameValue { get; set; }
    }


    /// <summary>
    /// Ref to IArchiveService
    /// </summary>
    [ProtoContract]
    public class DocumentCopyMultipleRequest
    {
        [ProtoMember(1)]
        public List<string> SourceDocumentItemURIs { get; set; }
        [ProtoMember(2)]
        public string TargetFolderItemURI { get; set; }
        [ProtoMember(3)]
        public ArchiveOptions Options { get; set; }
    }


    /// <summary>
    /// Ref to IArchiveService
    /// </summary>
    [ProtoContract]
    public class DocumentMoveMultipleRequest
    {
        [ProtoMember(1)]
        public List<string> SourceDocumentItemURIs { get; set; }
        [ProtoMember(2)]
        public string TargetFolderItemURI { get; set; }
        [ProtoMember(3)]
        public ArchiveOptions Options { get; set; }
    }

    /// <summary>
    /// Ref to WebDavGetDocumentsEx
    /// </summary>
    [ProtoContract]
    public class WebDavGetDocumentsExRequest
    {
        [ProtoMember(1)]
        public string Uri { get; set; }
        [ProtoMember(2)]
        public string DocProperty { get; set; }
        [ProtoMember(3)]
        public string DocPropertyValue { get; set; }
    }

    /// <summary>
    /// Ref to IArchiveService
    /// </summary>
    [ProtoContract]
    public class GetMultipleDocumentsRequest
    {
        [ProtoMember(1)]
        public List<string> ItemUris { get; set; }
        [ProtoMember(2)]
        public bool ReturnDeleted { get; set; }
        [ProtoMember(3)]
        public bool ReturnRemaining { get; set; }
    }

    /// <summary>
    /// Ref to IArchiveService
    /// </summary>
    [ProtoContract]
    public class DocumentRetrieveBySearchRequest
    {
        [ProtoMember(1)]
        public int HierarchyId { get; set; }
        [ProtoMember(2)]
        public string SearchField { get; set; }
        /// <summary>
        /// AnyType carries the search value, so the value's type is not fixed by this contract.
        /// </summary>
        [ProtoMember(3)]
        public AnyType SearchValue { get; set; }
        [ProtoMember(4)]
        public RetrieveOptions Options { get; set; }
    }

    /// <summary>
    /// Ref to IArchiveService
    /// </summary>
    [ProtoContract]
    public class GetDocumentRequest
    {
        [ProtoMember(1)]
        public string DocumentItemUri { get; set; }
        [ProtoMember(2)]
        public bool ReturnDeleted { get; set; }
    }

    /// <summary>
    /// Ref to IArchiveService
    /// </summary>
    [ProtoContract]
    public class DocumentRetrieveRequest
    {
        [ProtoMember(1)]
        public string ItemTextUri { get; set; }
        [ProtoMember(2)]
        public string TextEid { get; set; }
        [ProtoMember(3)]
        public bool IncludeContentInfo { get; set; }
        [ProtoMember(4)]
        public RetrieveOptions Options { get; set; }
    }

    /// <summary>
    /// Ref to IArchiveService
    /// </summary>
    [ProtoContract]
    public class DocumentRetrieveAsPdfRequest
    {
        [ProtoMember(1)]
        public string TextItemUri { get; set; }
        [ProtoMember(2)]
        public string ContinueId { get; set; }
    }

    /// <summary>
    /// Ref to IArchiveService
    /// </summary>
    [ProtoContract]
    public class DocumentDeleteRequest
    {
        [ProtoMember(1)]
        public List<string> DocTextUris { get; set; }
        [ProtoMember(2)]
        public bool Purge { get; set; }
    }

    /// <summary>
    /// Ref to IArchiveService
    /// </summary>
    [ProtoContract]
    public class DocumentCleanupVersionRequest
    {
        [ProtoMember(1)]
        public string DocumentItemUri { get; set; }
        /// <summary>
        /// Version numbers to keep when cleaning up the document's versions.
        /// </summary>
        [ProtoMember(2)]
        public List<int> KeepVersions { get; set; }
    }

    /// <summary>
    /// Ref to IArchiveService
    /// </summary>
    [ProtoContract]
    public class DocumentRestoreVersionRequest
    {
        [ProtoMember(1)]
        public string DocumentItemUriWithVersion { get; set; }
        [ProtoMember(2)]
        public ArchiveOptions Options { get; set; }
    }

    /// <summary>
    /// Ref to IArchiveService
    /// </summary>
    [ProtoContract]
    public class GetWebDavHttpPathRequest
    {
        [ProtoMember(1)]
        public string ItemUri { get; set; }
        [ProtoMember(2)]
        public bool OfficeAuthentication { get; set; }
    }

    /// <summary>
    /// Ref to IArchiveService
    /// </summary>
    [ProtoContract]
    public class DocumentLockRequest
    {
        [ProtoMember(1)]
        public string ItemTextUri { get; set; }
        [ProtoMember(2)]
        public string UserMachineName { get; set; }
    }

    /// <summary>
    /// Ref to IArchiveService
    /// </summary>
    [ProtoContract]
    public class DocumentCreateRequest
    {
        [ProtoMember(1)]
        public string ItemTextUri { get; set; }
        [ProtoMember(2)]
        public ArchiveOptions Options { get; set; }
        /// <summary>
        /// Marked Obsolete but still carried at tag 3. Removing the property or reusing the tag
        /// would change what older peers read.
        /// </summary>
        [Obsolete("find a new implementation!")]
        [ProtoMember(3)]
        public NorneniaDocument NorneniaDoc { get; set; }
    }

    /// <summary>
    /// Ref to IArchiveService
    /// </summary>
    [ProtoContract]
    public class FileDownloadPartRequest
    {
        [ProtoMember(1)]
        public NorneniaFileHandle NorneniaFileHandle { get; set; }
        /// <summary>
        /// Byte position where the part starts. It is a long so that files over 2 GB can be
        /// addressed, while Length, an int, limits a single part.
        /// </summary>
        [ProtoMember(2)]
        public long Offset { get; set; }
        [ProtoMember(3)]
        public int Length { get; set; }
        [ProtoMember(4)]
        public bool CalculateCheckSum { get; set; }
    }

    /// <summary>
    /// Ref to IArchiveService
    /// </summary>
    [ProtoContract]
    public class FileUploadPartRequest
    {
        [ProtoMember(1)]
        public NorneniaFileHandle NorneniaFileHandleData { get; set; }
        /// <summary>
        /// This is the raw chunk, in the same List&lt;byte&gt; form as the download part.
        /// </summary>
        [ProtoMember(2)]
        public List<byte> Data { get; set; }
    }

    /// <summary>
    /// Ref to IArchiveService
    /// </summary>
    [ProtoContract]
    public class RetrieveAsPdfRequest
    {
        [ProtoMember(1)]
        public string TextItemUri { get; set; }
        [ProtoMember(2)]
        public string ContinueId { get; set; }
    }

    /// <summary>
    /// Ref to IArchiveService
    /// </summary>
    [ProtoContract]
    public class DocumentModifyRequest
    {
        [ProtoMember(1)]
        public string ItemUri { get; set; }
        [ProtoMember(2)]
        public NorneniaDocument Document { get; set; }
        [ProtoMember(3)]
        public ArchiveOptions Options { get; set; }
    }

    /// <summary>
    /// Either copies or moves documents
    /// Ref to IArchiveService
    /// </summary>
    [ProtoContract]
    public class DocumentCopyOrMoveRequest
    {
        [ProtoMember(1)]
        public string SourceDocumentItemURI { get; set; }
        [ProtoMember(2)]
        public string TargetFolderItemURI { get; set; }
        [ProtoMember(3)]
        public NorneniaDocument NewWebDoc { get; set; }
        [ProtoMember(4)]
        public ArchiveOptions Options { get; set; }
    }

    /// <summary>
    /// To transfer chunks of a file from client to server.
    /// </summary>
    [ProtoContract]
    public class DriveUploadFileChunk
    {
        /// <summary>
        /// ID of item.
        /// </summary>
        [ProtoMember(1)]
        public DriveItemId Id { get; set; }

        /// <summary>
        /// The data of the chunk.
        /// </summary>
        [ProtoMember(2)]
        public byte[] Data { get; set; }

        /// <inheritdoc />
        public override string ToString() => $"{{id:{Id}, dataLength:{Data?.Length ?? 0}}}";
    }

    /// <summary>
    /// To request a file download.
    /// </summary>
    [ProtoContract]
    public class DriveDownloadRequest
    {
        /// <summary>
        /// ID of item.
        /// </summary>
        [ProtoMember(1)]
        public DriveItemId Id { get; set; }

        /// <summary>
        /// Only return metadata if the ETag has changed.
        /// </summary>
        [ProtoMember(2)]
        public string MetadataETag { get; set; }

        /// <summary>
        /// Specify the difference between full metadata and limited metadata.
        /// </summary>
        [ProtoMember(3)]
        public GetMetadataMode Mode { get; set; }

        /// <summary>
        /// Only return contents if the ETag has changed.
        /// </summary>
        [ProtoMember(4)]
        public string ContentETag { get; set; }

        /// <summary>
        /// The position in the file at which to begin downloading.
        /// </summary>
        [ProtoMember(5)]
        public long Offset { get; set; }

        /// <summary>
        /// The number of bytes to download.
        /// </summary>
        [ProtoMember(6)]
        public long Length { get; set; }
    }

    /// <summary>
    /// Response to Drive.DriveDownload/>.
    /// </summary>
    [ProtoContract]
    public class DriveDownloadResponse
    {
        /// <summary>
        /// The data.
        /// </summary>
        [ProtoMember(1)]
        public byte[] Data { get; set; }

        /// <summary>
        /// The item metadata.
        /// </summary>
        /// <remarks>
        /// Is null, if <see cref="Data"/> are null.
        /// </remarks>
        [ProtoMember(2)]
        public FileMetadata Metadata { get; set; }
    }

    /// <summary>
    /// File or folder metadata
    /// </summary>
    [ProtoContract]
    [DebuggerDisplay("{Item}")]
    public class FileOrFolderMetadata
    {
        /// <summary>
        /// Gets or sets the file metadata.
        /// </summary>
        [ProtoMember(1)]
        public FileMetadata File { get; set; }

        /// <summary>
        /// Gets or sets the folder metadata.
        /// </summary>
        [ProtoMember(2)]
        public FolderMetadata Folder { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileOrFolderMetadata"/> class.
        /// </summary>
        public FileOrFolderMetadata() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileOrFolderMetadata"/> class for a FileMetadata.
        /// </summary>
        /// <param name="file">File metadata.</param>
        public FileOrFolderMetadata(FileMetadata file)
        {
            // Folder stays null, so Item resolves to this file.
            File = file;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileOrFolderMetadata"/> class for a FolderMetadata.
        /// </summary>
        /// <param name="folder">Folder metadata.</param>
        public FileOrFolderMetadata(FolderMetadata folder)
        {
            // File stays null, so Item falls through to this folder.
            Folder = folder;
        }

        /// <summary>
        /// Gets the metadata item.
        /// </summary>
        public DriveMetadata Item => File ?? (DriveMetadata)Folder;
    }

    /// <summary>
    /// Ref to IRepositorySoapClient
    /// </summary>
    [ProtoContract]
    public class RepositoryCreateOrModifyItemRequest
    {
        [ProtoMember(1)]
        public string ItemUriParent { get; set; }
        [ProtoMember(2)]
        public List<NameValue> MasterItemFields { get; set; }
    }

    /// <summary>
    /// Ref to IRepositorySoapClient
    /// </summary>
    [ProtoContract]
    public class AuthorizeForTransferRequest
    {
        [ProtoMember(1)]
        public string SourceUri { get; set; }
        [ProtoMember(2)]
        public string TargetUri { get; set; }
        /// <summary>
        /// Fully qualified because the two Archive API namespaces imported above could both provide
        /// a TransferType.
        /// </summary>
        [ProtoMember(3)]
        public global::cyroRel.Common.TransferType TransferType { get; set; }
        [ProtoMember(4)]
        public List<string> Patch { get; set; }
    }

    /// <summary>
    /// Ref to IRepositorySoapClient
    /// </summary>
    [ProtoContract]
    public class RepositoryMoveItemRequest
    {
        [ProtoMember(1)]
        public string SourceItemUri { get; set; }
        [ProtoMember(2)]
        public string TargetItemUri { get; set; }
        [ProtoMember(3)]
        public List<NameValue> MasterItemFields { get; set; }
    }
}

/*
 * Async contract for document operations keyed by item URI. It creates, modifies, deletes,
 * restores, locks and transfers documents, downloads content or PDF, and reads forms, activities,
 * thumbnails, links and related documents. Mutating calls return a bool, and every method accepts
 * a cancellation token.
 */
using cyroRel.Web.Domain.DTO;
using System.Threading;

namespace cyroRel.Web.Domain.Services;

public interface IDocumentService
{
    Task<string> GetFolderItemUri(string docItemUri, CancellationToken cancellationToken = default);

    Task<bool> IsDoc(string itemUri, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// The content stream is nullable, so a caller may create a document without passing one.
    /// </summary>
    Task<bool> CreateNewDoc(string fileName, CreateNewDocRequestDTO dto, FileStream? content, CancellationToken cancellationToken = default);

    Task<bool> ModifyDoc(string fileName, string itemUri, FileStream? content, CancellationToken cancellationToken = default);

    Task<bool> CreateNewDocFromTemplate(CreateNewItemRequestDTO dto, CancellationToken cancellationToken = default);

    /// <summary>
    /// The version number selects which version of the item to remove.
    /// </summary>
    Task<bool> DeleteDocVersion(string itemUri, int version, CancellationToken cancellationToken = default);

    Task<bool> DeleteDoc(string itemUri, CancellationToken cancellationToken = default);

    /// <summary>
    /// This is a separate call from DeleteDoc, which takes the same URI-only signature.
    /// </summary>
    Task<bool> DeleteDocDefinite(string itemUri, CancellationToken cancellationToken = default);

    /// <summary>
    /// Restoring takes a request DTO rather than a bare item URI.
    /// </summary>
    Task<bool> RestoreDoc(RestoreItemRequestDTO request, CancellationToken cancellationToken = default);

    Task<Stream> DocDownload(string itemUri, CancellationToken cancellationToken = default);

    Task<Stream> DocDownloadPdf(string itemUri, CancellationToken cancellationToken = default);

    /// <summary>
    /// Needs both the item URI and a WebDAV name, and returns an array of strings.
    /// </summary>
    Task<string[]> GetCloudInfo(string itemUri, string webDavName, CancellationToken cancellationToken = default);

    Task<ActivitiesDTO> GetDocActivities(string itemUri, CancellationToken cancellationToken = default);    
        
    Task<FormResultDTO> GetDocForm(string itemUri, CancellationToken cancellationToken = default);

    Task<string> GetDocThumbnail(string itemUri, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// tusFileId defaults to null, so callers without an upload id can omit it.
    /// </summary>
    Task<FormResultDTO> GetNewDocForm(string itemUri, string tusFileId = null, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// getSource defaults to false; itemLinkType chooses which kind of link to follow.
    /// </summary>
    Task<List<string>> GetRelatedDocs(string itemUri, ItemLinkTypeDTO itemLinkType, bool getSource = false, CancellationToken cancellationToken = default);

    Task<string> GetWebDavHttpLink(string itemUri, string webDavName, CancellationToken cancellationToken = default);

    Task<bool> Lock(LockRequestDTO lockRequest, CancellationToken cancellationToken = default);

    Task<bool> RestoreDocVersion(RestoreDocRequestDTO restoreDocRequest, CancellationToken cancellationToken = default);

    Task<bool> SaveDocForm(SaveFormRequestDTO dto, CancellationToken cancellationToken = default);

    Task<bool> Unlock(string itemUri, CancellationToken cancellationToken = default);

    Task<bool> TransferDoc(TransferItemDTO transferRequest, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// The result is nullable, so callers must handle null.
    /// </summary>
    Task<LockResultDTO?> GetLockInfo(string itemUri, CancellationToken cancellationToken = default);
}

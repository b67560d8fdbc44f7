/*
 * Declares the asynchronous document operations: moving, copying, downloading, opening, creating,
 * modifying, locking, deleting and versioning documents, plus basket, shared-document and cloud
 * queries. Each member returns a HierarchyProviderResult, either bare or carrying the value the
 * call yields, such as a file path, a Stream, a byte array or a list of HierarchyDocument.
 * Transfer methods take an optional IProgress<int>, and several also take a nullable
 * CancellationToken; both default to null, so callers may omit them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Common;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
    /// <summary>
    /// The document operations of the hierarchy provider, in the signatures HierarchyProvider implements them with and
    /// typed as the callers read them.
    /// </summary>
    public interface IDocumentProvider
    {
        /// <summary>
        /// The result carries a string, unlike the multi-document move further down, which reports
        /// a bool.
        /// </summary>
        Task<HierarchyProviderResult<string>> Document_MoveAsync(HierarchyDocument sourceDocument, string targetItemUri);

        /// <summary>
        /// optionalPath defaults to null, while overwriteDownloadFiles is a nullable bool whose
        /// default is false rather than null.
        /// </summary>
        Task<HierarchyProviderResult<string>> Document_DownloadPdfAsync(string itemUri, string optionalPath = null, CancellationToken? cancelToken = null, IProgress<int> progress = null, bool? overwriteDownloadFiles = false);

        /// <summary>
        /// deleteOnClose has no default, so each caller must choose it; Document_GetStreamAsync
        /// takes the same pair of deleteOnClose and progress.
        /// </summary>
        Task<HierarchyProviderResult<Stream>> Document_GetPdfStreamAsync(string itemUri, bool deleteOnClose, IProgress<int> progress = null);

        /// <summary>
        /// identityAuthentication is a nullable bool defaulting to null, which leaves three states:
        /// true, false and unspecified.
        /// </summary>
        Task<HierarchyProviderResult<string>> Document_GetWebDavHttpUrlAsync(string itemUri, bool? identityAuthentication = null);
        // 052 Element.OnOpen
        Task<HierarchyProviderResult<bool>> Document_OpenWithWebdavAsync(HierarchyDocument document);
        // 003 DocumentOpen/ClassificationViewModel/FTDocList/OneSearchResultVisual, 046/066 DocTemplates
        Task<HierarchyProviderResult<bool>> Document_OpenAsync(HierarchyDocument document);
        // 003 DocListViewModelBase.OpenCloudSync_Execute ("open in cloud")
        Task<HierarchyProviderResult<bool>> Document_OpenInBrowserAsync(string itemUri);

        /// <summary>
        /// Progress comes before cancelToken here, the reverse of the download methods, so
        /// positional calls must follow each signature's own order.
        /// </summary>
        Task<HierarchyProviderResult> Document_ModifyContentAndAttributesAsync(HierarchyDocument document, string filepath, IProgress<int> progress = null, CancellationToken? cancelToken = null);

        /// <summary>
        /// rawMode defaults to false, and progress and cancelToken follow it in that order; the
        /// result is a CreateDocumentResult rather than a bare string.
        /// </summary>
        Task<HierarchyProviderResult<CreateDocumentResult>> Document_CreateAsync(HierarchyDocument document, string filepath, HierarchyElement parentElement,
            bool rawMode = false, IProgress<int> progress = null, CancellationToken? cancelToken = null);

        /// <summary>Downloads the document's content to targetPath (a temp file when none is given); the result is the file path.
        /// Callers pass (uri, path, cancellationToken, progress, forceDownload) positionally and by name.</summary>
        Task<HierarchyProviderResult<string>> Document_DownloadAsync(string itemUri, string targetPath = null, CancellationToken? cancelToken = null,
            IProgress<int> progress = null, bool forceDownload = false);

        /// <summary>
        /// The result is a NameUnique for the proposed webDavName under parentItemUri; its update
        /// counterpart, Document_ValidateNameForUpdateAsync, takes the document's own URI instead.
        /// </summary>
        Task<HierarchyProviderResult<NameUnique>> Document_ValidateNameForCreateAsync(string webDavName, string parentItemUri);

        // Members the repo calls (003, 046, 049, 052, 065, 066), typed as the callers read them; operations named in HierarchyProvider.Document2.cs.
        Task<HierarchyProviderResult<List<HierarchyDocument>>> Document_GetVersionsAsync(string documentItemUri);
        /// <summary>
        /// returnDeleted and returnRemaining both default to false.
        /// </summary>
        Task<HierarchyProviderResult<List<HierarchyDocument>>> Document_GetMultipleAsync(List<string> itemUris, bool returnDeleted = false, bool returnRemaining = false);
        Task<HierarchyProviderResult<List<HierarchyDocument>>> Document_GetWithLinksAsync(string elementItemUri);
        Task<HierarchyProviderResult<List<MailBoxDocument>>> Document_GetMailBoxDocumentsAsync(string itemUri);
        Task<HierarchyProviderResult<MailBoxDocument>> Document_GetMailBoxDocumentAsync(string itemUri);
        Task<HierarchyProviderResult<List<HierarchyDocument>>> Document_GetRelatedAsync(string hash);
        Task<HierarchyProviderResult<byte[]>> Document_GetThumbnailAsync(string itemUri);
        Task<HierarchyProviderResult<NameUnique>> Document_ValidateNameForUpdateAsync(string newWebDavName, string documentItemUri);
        Task<HierarchyProviderResult> Document_LockAsync(string itemUri, string userMachineName = null);
        Task<HierarchyProviderResult> Document_UnlockAsync(string itemUri);
        Task<HierarchyProviderResult> Document_DeleteAsync(List<string> itemUris);
        Task<HierarchyProviderResult> Document_UnDeleteElementAsync(List<string> itemUris);
        /// <summary>
        /// Definite deletion returns a Nornenia.WCF.DocumentDeleteResult, while
        /// Document_DeleteAsync returns a bare result.
        /// </summary>
        Task<HierarchyProviderResult<Nornenia.WCF.DocumentDeleteResult>> Document_DeleteDefiniteAsync(List<string> itemUris);
        /// <summary>
        /// keepVersions lists version numbers as ints; the result carries a single
        /// FailedPurgedItem, not a list.
        /// </summary>
        Task<HierarchyProviderResult<Nornenia.WCF.DocumentDeleteResult.FailedPurgedItem>> Document_DeleteVersionsAsync(string documentItemUri, List<int> keepVersions);
        Task<HierarchyProviderResult<List<HierarchyDocument>>> Document_GetSharedAsync();
        Task<HierarchyProviderResult<List<HierarchyDocument>>> Document_GetBasketAsync();
        Task<HierarchyProviderResult<bool>> Document_ClearBasketAsync();
        Task<HierarchyProviderResult<string>> Document_CopyAsync(HierarchyDocument sourceDocument, string targetItemUri);
        Task<HierarchyProviderResult<string>> Document_ModifyAttributesAsync(HierarchyDocument document);
        /// <summary>
        /// Same progress-then-cancelToken order as Document_ModifyContentAndAttributesAsync.
        /// </summary>
        Task<HierarchyProviderResult> Document_ModifyContentAsync(string itemUri, string filePath, IProgress<int> progress = null, CancellationToken? cancelToken = null);
        Task<HierarchyProviderResult<Stream>> Document_GetStreamAsync(string itemUri, bool deleteOnClose, IProgress<int> progress = null);
        Task<HierarchyProviderResult<byte[]>> Document_GetByteArrayAsync(string itemUri);
        /// <summary>
        /// The storage scheme type comes from the cyroRel.Archive_copy.API namespace, not from this
        /// one.
        /// </summary>
        Task<HierarchyProviderResult<List<cyroRel.Archive_copy.API.StorageSchemeInfo>>> Document_ListStorageSchemes(string itemUri);
        /// <summary>
        /// The only parameter is a single URI string; no separate version number is passed.
        /// </summary>
        Task<HierarchyProviderResult<bool>> Document_DocumentRestoreVersionAsync(string documentItemUriWithVersion);
        Task<HierarchyProviderResult<bool>> Document_CopyMultipleAsync(List<string> sourceItemUris, string targetFolderItemUri);
        Task<HierarchyProviderResult<bool>> Document_MoveMultipleAsync(List<string> sourceItemUris, string targetFolderItemUri);
        Task<HierarchyProviderResult<HierarchyDocument>> Document_GetByWebDavNameAsync(string parentItemUri, string webDavName);
        Task<HierarchyProviderResult<HierarchyDocument>> Document_GetByWebDavPathAsync(string webDavPath);
        /// <summary>
        /// Documents are passed as a string-to-string dictionary rather than a list of URIs.
        /// </summary>
        Task<HierarchyProviderResult> Document_AddToBasketAsync(Dictionary<string, string> documents);
        Task<HierarchyProviderResult<CloudInfo>> Document_GetCloudInfoAsync(string itemUri);
        Task<HierarchyProviderResult<Stream>> Document_DownloadRemoteStreamAsync(string itemUri);
        /// <summary>
        /// Takes cancelToken before progress, like Document_DownloadAsync and
        /// Document_DownloadPdfAsync, and returns a string.
        /// </summary>
        Task<HierarchyProviderResult<string>> Document_DownloadAndOpenAsync(string itemUri, string fileName, CancellationToken? cancelToken = null, IProgress<int> progress = null);
    }
}

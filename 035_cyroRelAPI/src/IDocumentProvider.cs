// Provider interfaces that HierarchyProvider / IHierarchyProvider list as bases but that no part declares.
// Members: the ones HierarchyProvider implements, in the signatures it implements them with, and (ElementFormat, BreadCrumb_Get,
// Document_Download/ValidateNameForCreate) the ones most callers use, typed as the callers read them. The other members the repo
// calls (about 80 more Document_*/ElementLink_*/CustomMenuAction_*) are to be added with the HierarchyProvider facade.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Common;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
    public interface IBreadcrumbProvider
    {
        /// <summary>The path of breadcrumb items from the root to the item.</summary>
        Task<HierarchyProviderResult<List<BreadcrumbItem>>> BreadCrumb_GetPathAsync(string? itemUri);

        /// <summary>The breadcrumb text of the item (callers read it as a string result).</summary>
        Task<HierarchyProviderResult<string>> BreadCrumb_GetAsync(string itemUri);
    }

    public partial interface IDocumentProvider
    {
        Task<HierarchyProviderResult<string>> Document_MoveAsync(HierarchyDocument sourceDocument, string targetItemUri);

        Task<HierarchyProviderResult<string>> Document_DownloadPdfAsync(string itemUri, string optionalPath = null, CancellationToken? cancelToken = null, IProgress<int> progress = null, bool? overwriteDownloadFiles = false);

        Task<HierarchyProviderResult<Stream>> Document_GetPdfStreamAsync(string itemUri, bool deleteOnClose, IProgress<int> progress = null);

        Task<HierarchyProviderResult<string>> Document_GetWebDavHttpUrlAsync(string itemUri, bool? identityAuthentication = null);
        // 052 Element.OnOpen; Added/HierarchyProvider.ForShell.cs
        Task<HierarchyProviderResult<bool>> Document_OpenWithWebdavAsync(HierarchyDocument document);
        // 003 DocumentOpen/ClassificationViewModel/FTDocList/OneSearchResultVisual, 046/066 DocTemplates; Added/HierarchyProvider.ForForms3.cs
        Task<HierarchyProviderResult<bool>> Document_OpenAsync(HierarchyDocument document);
        // 003 DocListViewModelBase.OpenCloudSync_Execute ("open in cloud"); Added/HierarchyProvider.OpenInBrowser.cs
        Task<HierarchyProviderResult<bool>> Document_OpenInBrowserAsync(string itemUri);

        Task<HierarchyProviderResult> Document_ModifyContentAndAttributesAsync(HierarchyDocument document, string filepath, IProgress<int> progress = null, CancellationToken? cancelToken = null);

        /// <summary>Downloads the document's content to targetPath (a temp file when none is given); the result is the file path.
        /// Callers pass (uri, path, cancellationToken, progress, forceDownload) positionally and by name.</summary>
        Task<HierarchyProviderResult<string>> Document_DownloadAsync(string itemUri, string targetPath = null, CancellationToken? cancelToken = null,
            IProgress<int> progress = null, bool forceDownload = false);

        Task<HierarchyProviderResult<NameUnique>> Document_ValidateNameForCreateAsync(string webDavName, string parentItemUri);

        // Members the repo calls (003, 046, 049, 052, 065, 066), typed as the callers read them; operations named in HierarchyProvider.Document2.cs.
        Task<HierarchyProviderResult<List<HierarchyDocument>>> Document_GetVersionsAsync(string documentItemUri);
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
        Task<HierarchyProviderResult<Nornenia.WCF.DocumentDeleteResult>> Document_DeleteDefiniteAsync(List<string> itemUris);
        Task<HierarchyProviderResult<Nornenia.WCF.DocumentDeleteResult.FailedPurgedItem>> Document_DeleteVersionsAsync(string documentItemUri, List<int> keepVersions);
        Task<HierarchyProviderResult<List<HierarchyDocument>>> Document_GetSharedAsync();
        Task<HierarchyProviderResult<List<HierarchyDocument>>> Document_GetBasketAsync();
        Task<HierarchyProviderResult<bool>> Document_ClearBasketAsync();
        Task<HierarchyProviderResult<string>> Document_CopyAsync(HierarchyDocument sourceDocument, string targetItemUri);
        Task<HierarchyProviderResult<string>> Document_ModifyAttributesAsync(HierarchyDocument document);
        Task<HierarchyProviderResult> Document_ModifyContentAsync(string itemUri, string filePath, IProgress<int> progress = null, CancellationToken? cancelToken = null);
        Task<HierarchyProviderResult<Stream>> Document_GetStreamAsync(string itemUri, bool deleteOnClose, IProgress<int> progress = null);
        Task<HierarchyProviderResult<byte[]>> Document_GetByteArrayAsync(string itemUri);
        Task<HierarchyProviderResult<List<cyroRel.Archive_copy.API.StorageSchemeInfo>>> Document_ListStorageSchemes(string itemUri);
        Task<HierarchyProviderResult<bool>> Document_DocumentRestoreVersionAsync(string documentItemUriWithVersion);
        Task<HierarchyProviderResult<bool>> Document_CopyMultipleAsync(List<string> sourceItemUris, string targetFolderItemUri);
        Task<HierarchyProviderResult<bool>> Document_MoveMultipleAsync(List<string> sourceItemUris, string targetFolderItemUri);
        Task<HierarchyProviderResult<HierarchyDocument>> Document_GetByWebDavNameAsync(string parentItemUri, string webDavName);
        Task<HierarchyProviderResult<HierarchyDocument>> Document_GetByWebDavPathAsync(string webDavPath);
        Task<HierarchyProviderResult> Document_AddToBasketAsync(Dictionary<string, string> documents);
        Task<HierarchyProviderResult<CloudInfo>> Document_GetCloudInfoAsync(string itemUri);
        Task<HierarchyProviderResult<Stream>> Document_DownloadRemoteStreamAsync(string itemUri);
        Task<HierarchyProviderResult<string>> Document_DownloadAndOpenAsync(string itemUri, string fileName, CancellationToken? cancelToken = null, IProgress<int> progress = null);
    }

    public interface IElementLinkProvider
    {
        // Members the repo calls, typed as the callers read them (HierarchyProvider.Document2.cs).
        Task<HierarchyProviderResult<bool>> ElementLink_AddFavoriteAsync(string itemUri, string name);
        Task<HierarchyProviderResult<bool>> ElementLink_RemoveFavoriteAsync(string itemUri);
        Task<HierarchyProviderResult<bool>> ElementLink_AddRecentAsync(string itemUri, string name);
        Task<HierarchyProviderResult<List<string>>> ElementLink_GetFavoriteItemUrisAsync();
        Task<HierarchyProviderResult<List<HierarchyElement>>> ElementLink_GetFolderFavoritesWithLinksAsync();
        Task<HierarchyProviderResult<List<RecentHierarchyItem>>> ElementLink_GetRecentFoldersWithLinksAsync();
        Task<HierarchyProviderResult<List<RecentSearchItem>>> ElementLink_GetRecentSearchTermsAsync(int count = 20);
        Task<HierarchyProviderResult<List<FavoriteSearchItem>>> ElementLink_GetFavoriteSearchTermsAsync(int? count = null);
        Task<HierarchyProviderResult<int>> ElementLink_SaveSearchTermAsRecentAsync(string term);
        Task<HierarchyProviderResult<int>> ElementLink_SaveSearchTermAsFavoriteAsync(string term, string name);
        Task<HierarchyProviderResult> ElementLink_RemoveSearchTermFromFavoritesAsync(int linkId);
        Task<HierarchyProviderResult<List<cyroRel.Common.ElementLink>>> ElementLink_GetSubscriptions();
        Task<HierarchyProviderResult<bool>> ElementLink_AddUserSubscription(string itemUri, string name);
        Task<HierarchyProviderResult<bool>> ElementLink_RemoveSubscription(int linkId);
    }

    // Members as their callers use them; the UnifyWCF operations they go through are named after each member.
    public interface IElementFormatProvider
    {
        /// <summary>GetElementFormat(ownerFormatId)</summary>
        Task<HierarchyProviderResult<ElementFormat>> ElementFormat_GetByIdAsync(int formatId);

        /// <summary>The lookup repositories (id, name): NorneniaWCF AdminGetLookupTableRepositoriesSummary (Added/HierarchyProvider.ForPluginsWpf.cs, issue 19).</summary>
        Task<HierarchyProviderResult<List<KeyValuePair<int, string>>>> ElementFormat_GetLookupRepositoriesAsync();

        /// <summary>The rows (SEQID, PARENTSEQID, VALUE, further columns) of a lookup repository: NorneniaWCF GetLookupValues (Added/HierarchyProvider.ForForms3.cs).</summary>
        Task<HierarchyProviderResult<List<Dictionary<string, string>>>> ElementFormat_GetLookupValuesAsync(int lookupRepositoryId, string keyword = null, string parentKeyword = null);

        /// <summary>GetElementFormatByItemUri(itemURI)</summary>
        Task<HierarchyProviderResult<ElementFormat>> ElementFormat_GetByItemUriAsync(string itemUri);

        /// <summary>ListElementFormatsHierarchy(type, siteId, hierarchyId)</summary>
        Task<HierarchyProviderResult<List<ElementFormatInfo>>> ElementFormat_ListMultipleAsync(ElementType type, int siteId, int hierarchyId);

        /// <summary>ListElementFormatsForElement(element, type, listAllElementTypes)</summary>
        Task<HierarchyProviderResult<List<ElementFormatInfoWithCount>>> ElementFormat_ListMultipleForElementAsync(HierarchyElement element, ElementType type, bool listAllElementTypes);

        /// <summary>The formats of the element types allowed below the format's type, in its site/hierarchy (helper A4: Added/HierarchyProvider.HelperA4.cs)</summary>
        Task<HierarchyProviderResult<List<ElementFormatInfo>>> ElementFormat_ListMultipleForElementFormatAsync(ElementFormat parentFormat);

        /// <summary>CreateElementFormat(elementFormat): the new format id</summary>
        Task<HierarchyProviderResult<int>> ElementFormat_CreateAsync(ElementFormat elementFormat);

        /// <summary>ModifyElementFormat(format)</summary>
        Task<HierarchyProviderResult<bool>> ElementFormat_ModifyAsync(ElementFormat format);

        /// <summary>DeleteElementFormat(elementFormatId)</summary>
        Task<HierarchyProviderResult<int>> ElementFormat_DeleteAsync(int elementFormatId);

        /// <summary>ApplyElementFormat(element, scope, formatInfo): ids of the changed elements</summary>
        Task<HierarchyProviderResult<List<int>>> ElementFormat_ApplyAsync(HierarchyElement element, ElementFormatScope scope, ElementFormatInfo formatInfo);

        /// <summary>GetMailFieldViewSettings()</summary>
        Task<HierarchyProviderResult<List<MailFieldViewSettings>>> ElementFormat_GetMailFieldViewSettings();
    }

    public interface ICustomMenuActionProvider
    {
        Task<HierarchyProviderResult> CustomMenuAction_DeleteAllAsync(string pagelet, string htmlId, bool includeDefault);

        Task<HierarchyProviderResult> CustomMenuAction_ResetAsync(string pagelet, int tenantId);

        Task<HierarchyProviderResult> CustomMenuAction_UpdateAsync(Nornenia.API.CustomAction action);

        Task<HierarchyProviderResult<Nornenia.API.CustomActionList>> CustomMenuAction_GetAsync(string pagelet, int userId = 0, int tenantId = 0);

        Task<HierarchyProviderResult<Nornenia.API.CustomActionList>> CustomMenuAction_GetMultipleAsync(List<string> pagelets, int userId = 0);

        Task<HierarchyProviderResult<int>> CustomMenuAction_CreateAsync(Nornenia.API.CustomAction action);

        Task<HierarchyProviderResult> CustomMenuAction_DeleteAsync(Nornenia.API.CustomAction action);
    }
}

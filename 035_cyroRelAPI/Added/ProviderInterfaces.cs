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
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<List<BreadcrumbItem>>> BreadCrumb_GetPathAsync(string? itemUri);
#endif

        /// <summary>The breadcrumb text of the item (callers read it as a string result).</summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<string>> BreadCrumb_GetAsync(string itemUri);
#endif
    }

    public interface IDocumentProvider
    {
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<string>> Document_MoveAsync(HierarchyDocument sourceDocument, string targetItemUri);
#endif

#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<string>> Document_DownloadPdfAsync(string itemUri, string optionalPath = null, CancellationToken? cancelToken = null, IProgress<int> progress = null, bool? overwriteDownloadFiles = false);
#endif

#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<Stream>> Document_GetPdfStreamAsync(string itemUri, bool deleteOnClose, IProgress<int> progress = null);
#endif

#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<string>> Document_GetWebDavHttpUrlAsync(string itemUri, bool? identityAuthentication = null);
#endif

#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult> Document_ModifyContentAndAttributesAsync(HierarchyDocument document, string filepath, IProgress<int> progress = null, CancellationToken? cancelToken = null);
#endif

        /// <summary>Downloads the document's content to targetPath (a temp file when none is given); the result is the file path.</summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<string>> Document_DownloadAsync(string itemUri, string targetPath = null);
#endif

#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<NameUnique>> Document_ValidateNameForCreateAsync(string webDavName, string parentItemUri);
#endif
    }

    public interface IElementLinkProvider
    {
    }

    // Members as their callers use them; the UnifyWCF operations they go through are named after each member.
    public interface IElementFormatProvider
    {
        /// <summary>GetElementFormat(ownerFormatId)</summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<ElementFormat>> ElementFormat_GetByIdAsync(int formatId);
#endif

        /// <summary>GetElementFormatByItemUri(itemURI)</summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<ElementFormat>> ElementFormat_GetByItemUriAsync(string itemUri);
#endif

        /// <summary>ListElementFormatsHierarchy(type, siteId, hierarchyId)</summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<List<ElementFormatInfo>>> ElementFormat_ListMultipleAsync(ElementType type, int siteId, int hierarchyId);
#endif

        /// <summary>ListElementFormatsForElement(element, type, listAllElementTypes)</summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<List<ElementFormatInfoWithCount>>> ElementFormat_ListMultipleForElementAsync(HierarchyElement element, ElementType type, bool listAllElementTypes);
#endif

        /// <summary>CreateElementFormat(elementFormat): the new format id</summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<int>> ElementFormat_CreateAsync(ElementFormat elementFormat);
#endif

        /// <summary>ModifyElementFormat(format)</summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<bool>> ElementFormat_ModifyAsync(ElementFormat format);
#endif

        /// <summary>DeleteElementFormat(elementFormatId)</summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<int>> ElementFormat_DeleteAsync(int elementFormatId);
#endif

        /// <summary>ApplyElementFormat(element, scope, formatInfo): ids of the changed elements</summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<List<int>>> ElementFormat_ApplyAsync(HierarchyElement element, ElementFormatScope scope, ElementFormatInfo formatInfo);
#endif

        /// <summary>GetMailFieldViewSettings()</summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<List<MailFieldViewSettings>>> ElementFormat_GetMailFieldViewSettings();
#endif
    }

    public interface ICustomMenuActionProvider
    {
        Task<HierarchyProviderResult> CustomMenuAction_DeleteAllAsync(string pagelet, string htmlId, bool includeDefault);

        Task<HierarchyProviderResult> CustomMenuAction_ResetAsync(string pagelet, int tenantId);

        Task<HierarchyProviderResult> CustomMenuAction_UpdateAsync(Nornenia.API.CustomAction action);
    }
}

// Provider interfaces that HierarchyProvider / IHierarchyProvider list as bases but that no part declares.
// Members: the ones HierarchyProvider implements, in the signatures it implements them with.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.API.Service;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
    public interface IBreadcrumbProvider
    {
        /// <summary>The path of breadcrumb items from the root to the item.</summary>
        Task<HierarchyProviderResult<List<BreadcrumbItem>>> BreadCrumb_GetPathAsync(string? itemUri);
    }

    public interface IDocumentProvider
    {
        Task<HierarchyProviderResult<string>> Document_MoveAsync(HierarchyDocument sourceDocument, string targetItemUri);

        Task<HierarchyProviderResult<string>> Document_DownloadPdfAsync(string itemUri, string optionalPath = null, CancellationToken? cancelToken = null, IProgress<int> progress = null, bool? overwriteDownloadFiles = false);

        Task<HierarchyProviderResult<Stream>> Document_GetPdfStreamAsync(string itemUri, bool deleteOnClose, IProgress<int> progress = null);

        Task<HierarchyProviderResult<string>> Document_GetWebDavHttpUrlAsync(string itemUri, bool? identityAuthentication = null);

        Task<HierarchyProviderResult> Document_ModifyContentAndAttributesAsync(HierarchyDocument document, string filepath, IProgress<int> progress = null, CancellationToken? cancelToken = null);
    }

    public interface IElementLinkProvider
    {
    }

    public interface IElementFormatProvider
    {
    }

    public interface ICustomMenuActionProvider
    {
        Task<HierarchyProviderResult> CustomMenuAction_DeleteAllAsync(string pagelet, string htmlId, bool includeDefault);

        Task<HierarchyProviderResult> CustomMenuAction_ResetAsync(string pagelet, int tenantId);

        Task<HierarchyProviderResult> CustomMenuAction_UpdateAsync(Nornenia.API.CustomAction action);
    }
}

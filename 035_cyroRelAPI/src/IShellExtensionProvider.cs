using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.API
{
    public interface IShellExtensionProvider
    {
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<string>> GetWebDavFromUri(string itemUri);
#endif
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<string>> GetUriFromWebDav(string webDavPath);
#endif
        /// <summary>
        /// Maps a shell path back to an item URI; this is the inverse of
        /// ShellExtension_GetPathFromItemUriAsync.
        /// </summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<string>> ShellExtension_GetItemUriFromPathAsync(string path);
#endif
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<string>> ShellExtension_GetPathFromItemUriAsync(string itemUri);
#endif
        /// <summary>
        /// Maps an item URI to a path under the given root on disk, not to a shell path.
        /// </summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<string>> ShellExtension_GetPathOnDiskFromItemUriAsync(string rootPath, string itemUri);
#endif
        /// <summary>
        /// Returns the tree items for a path together with the document it belongs to, in one call.
        /// </summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<Tuple<List<TreeItem>, HierarchyDocument>>> ShellExtension_GetTreeItemsAndDocumentAsync(string path);
#endif
    }
}

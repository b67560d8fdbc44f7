/*
 * Declares async conversions between item URIs, WebDAV paths and shell-extension paths, each
 * wrapped in a HierarchyProviderResult.
 */
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.API
{
    public interface IShellExtensionProvider
    {
        Task<HierarchyProviderResult<string>> GetWebDavFromUri(string itemUri);
        Task<HierarchyProviderResult<string>> GetUriFromWebDav(string webDavPath);
        Task<HierarchyProviderResult<string>> ShellExtension_GetItemUriFromPathAsync(string path);
        Task<HierarchyProviderResult<string>> ShellExtension_GetPathFromItemUriAsync(string itemUri);
        /// <summary>
        /// Takes a root path as well as the item URI, unlike the path lookup above.
        /// </summary>
        Task<HierarchyProviderResult<string>> ShellExtension_GetPathOnDiskFromItemUriAsync(string rootPath, string itemUri);
        /// <summary>
        /// Gives tree items and a document together in one tuple for a single path.
        /// </summary>
        Task<HierarchyProviderResult<Tuple<List<TreeItem>, HierarchyDocument>>> ShellExtension_GetTreeItemsAndDocumentAsync(string path);
    }
}

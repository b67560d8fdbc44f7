/*
 * Declares asynchronous queries returning TreeItem nodes: one item or its children by item URI or
 * link, children by a DocListPageRequest, the path down to an item, and the favorites, recycle
 * bin, shared and first-level sets.
 */
using Nornenia.Unify.Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.API
{
	public interface ITreeItemProvider
	{
		Task<HierarchyProviderResult<TreeItem>> TreeItem_GetWithLinksAsync(string itemUriOrLink);

		Task<HierarchyProviderResult<List<TreeItem>>> TreeItem_GetChildsWithLinksAsync(string itemUriOrLink);

		Task<HierarchyProviderResult<List<TreeItem>>> TreeItem_GetChildsAsync(DocListPageRequest request);

		/// <summary>
		/// includeDeleted defaults to false.
		/// </summary>
		Task<HierarchyProviderResult<List<TreeItem>>> TreeItem_GetDownToItemAsync(string itemUri, bool includeDeleted = false);

		Task<HierarchyProviderResult<List<TreeItem>>> TreeItem_GetFavoritesWithLinksAsync();

		Task<HierarchyProviderResult<List<TreeItem>>> TreeItem_GetRecycleBinAsync();

		Task<HierarchyProviderResult<List<TreeItem>>> TreeItem_GetSharedWithLinksAsync();

		Task<HierarchyProviderResult<List<TreeItem>>> TreeItem_GetFirstLevelChildsWithLinksAsync(HierarchySiteType siteType);
	}
}

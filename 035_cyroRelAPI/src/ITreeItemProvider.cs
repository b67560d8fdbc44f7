using Nornenia.Unify.Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.API
{
	/// <summary>
	/// Members ending in WithLinks accept an item URI or a link. TreeItem_GetChildsAsync takes a
	/// DocListPageRequest instead.
	/// </summary>
	public interface ITreeItemProvider
	{
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
		Task<HierarchyProviderResult<TreeItem>> TreeItem_GetWithLinksAsync(string itemUriOrLink);
#endif

#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
		Task<HierarchyProviderResult<List<TreeItem>>> TreeItem_GetChildsWithLinksAsync(string itemUriOrLink);
#endif

#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
		Task<HierarchyProviderResult<List<TreeItem>>> TreeItem_GetChildsAsync(DocListPageRequest request);
#endif

		/// <summary>
		/// Deleted items are left out unless includeDeleted is true.
		/// </summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
		Task<HierarchyProviderResult<List<TreeItem>>> TreeItem_GetDownToItemAsync(string itemUri, bool includeDeleted = false);
#endif

#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
		Task<HierarchyProviderResult<List<TreeItem>>> TreeItem_GetFavoritesWithLinksAsync();
#endif

#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
		Task<HierarchyProviderResult<List<TreeItem>>> TreeItem_GetRecycleBinAsync();
#endif

#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
		Task<HierarchyProviderResult<List<TreeItem>>> TreeItem_GetSharedWithLinksAsync();
#endif

#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
		Task<HierarchyProviderResult<List<TreeItem>>> TreeItem_GetFirstLevelChildsWithLinksAsync(HierarchySiteType siteType);
#endif
	}
}

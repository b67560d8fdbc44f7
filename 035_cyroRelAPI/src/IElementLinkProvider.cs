/*
 * Declares the per-user link operations: favorites, recent items, saved search terms and
 * subscriptions. Each one returns its value wrapped in a HierarchyProviderResult. Favorites and
 * recents are added by item uri and display name. Search-term favorites and subscriptions are
 * removed by an int link id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
    public interface IElementLinkProvider
    {
        // Members the repo calls, typed as the callers read them (HierarchyProvider.Document2.cs).
        Task<HierarchyProviderResult<bool>> ElementLink_AddFavoriteAsync(string itemUri, string name);
        Task<HierarchyProviderResult<bool>> ElementLink_RemoveFavoriteAsync(string itemUri);
        Task<HierarchyProviderResult<bool>> ElementLink_AddRecentAsync(string itemUri, string name);
        Task<HierarchyProviderResult<List<string>>> ElementLink_GetFavoriteItemUrisAsync();
        Task<HierarchyProviderResult<List<HierarchyElement>>> ElementLink_GetFolderFavoritesWithLinksAsync();
        Task<HierarchyProviderResult<List<RecentHierarchyItem>>> ElementLink_GetRecentFoldersWithLinksAsync();
        /// <summary>
        /// Recent terms default to a count of 20. Favorite terms instead take a nullable count that
        /// defaults to null.
        /// </summary>
        Task<HierarchyProviderResult<List<RecentSearchItem>>> ElementLink_GetRecentSearchTermsAsync(int count = 20);
        Task<HierarchyProviderResult<List<FavoriteSearchItem>>> ElementLink_GetFavoriteSearchTermsAsync(int? count = null);
        Task<HierarchyProviderResult<int>> ElementLink_SaveSearchTermAsRecentAsync(string term);
        Task<HierarchyProviderResult<int>> ElementLink_SaveSearchTermAsFavoriteAsync(string term, string name);
        /// <summary>
        /// Uses the non-generic HierarchyProviderResult, so no value comes back with it.
        /// </summary>
        Task<HierarchyProviderResult> ElementLink_RemoveSearchTermFromFavoritesAsync(int linkId);
        /// <summary>
        /// Subscriptions come back as cyroRel.Common.ElementLink. These three members return tasks
        /// but have no Async suffix.
        /// </summary>
        Task<HierarchyProviderResult<List<cyroRel.Common.ElementLink>>> ElementLink_GetSubscriptions();
        Task<HierarchyProviderResult<bool>> ElementLink_AddUserSubscription(string itemUri, string name);
        Task<HierarchyProviderResult<bool>> ElementLink_RemoveSubscription(int linkId);
    }
}

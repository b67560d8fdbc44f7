using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;

using cyroRel.API;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;

using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;

namespace cyroRel.Web.EnterpriseServices {
	/// <summary>
	/// Cyrorel Provider.
	/// </summary>
	public interface IProvider {
		/// <summary>
		/// <see cref="IHierarchyProvider"/> provider. <br></br>
		///
		/// The provider switch ('SwitchProviderByConfig')
		/// feature flag indicates the provider according to the settings in the 'ProviderOptions' settings. <br></br>
		///
		/// If the flag is off then the provider is obtained by the 'GetProviderFor' function.
		/// </summary>
		IHierarchyProvider U { get; }


		/// <summary>
		/// cyroRel Elements provider for the user. <br></br>
		///
		/// The provider switch ('SwitchProviderByConfig')
		/// feature flag indicates the provider according to the settings in the 'ProviderOptions' settings. <br></br>
		///
		/// If the flag is off then the provider is obtained by the 'GetProviderFor' function.
		/// </summary>
		/// <param name="User"><see cref="ClaimsPrincipal"/>.</param>
		/// <returns></returns>
		IHierarchyProvider this[ClaimsPrincipal User] {
			// Synchronous lookup by principal. The summary of GetProviderFor(ClaimsPrincipal,
			// CancellationToken) asks callers to use that method instead of this indexer.
			get;
		}

		/// <summary>
		/// cyroRel Elements provider for user and their token.
		/// </summary>
		/// <param name="userId">NT login Id.</param>
		/// <param name="token">unify token.</param>
		/// <returns></returns>
		IHierarchyProvider this[int userId, string token] {
			// Synchronous lookup by user id and token, next to the async GetProviderFor(int,
			// string, CancellationToken).
			get;
		}

		/// <summary>
		/// Gets the hierarchy provider for the user. <para></para>
		///
		/// Use this function instead of directly using the switch/decorator <code>provider[user]</code>
		/// </summary>
		/// <param name="user"></param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException"></exception>
		/// <exception cref="UnauthorizedAccessException"></exception>
		/// <exception cref="NotSupportedException"></exception>
		Task<IHierarchyProvider> GetProviderFor(ClaimsPrincipal user, CancellationToken cancellationToken = default);

		/// <summary>
		/// Gets the hierarchy provider for the user from their token.
		/// </summary>
		/// <param name="userId"></param>
		/// <param name="token"></param>
		/// <param name="cancellationToken"></param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException"></exception>
		/// <exception cref="UnauthorizedAccessException"></exception>
		/// <exception cref="NotSupportedException"></exception>
		Task<IHierarchyProvider> GetProviderFor(int userId, string token, CancellationToken cancellationToken = default);

		/// <summary>
		/// cyroRel Elements Web Url.
		/// </summary>
		string WebUrl { get; }

		/// <summary>
		/// cyroRel Elements Core Url
		/// </summary>
		string CoreUrl { get; }

		/// <summary>
		/// Gets the setting per user.
		/// </summary>
		/// <param name="user"></param>
		/// <param name="settingsName"></param>
		/// <returns></returns>
		string GetUserSetting(ClaimsPrincipal user, SettingsName settingsName);

		/// <summary>
		/// Gets the setting per user.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="user"></param>
		/// <param name="settingsName"></param>
		/// <param name="defaultValue"></param>
		/// <returns></returns>
		T GetUserSetting<T>(ClaimsPrincipal user, SettingsName settingsName, T defaultValue);

		/// <summary>
		/// Gets the settings per user.
		/// </summary>
		/// <param name="user"></param>
		/// <returns></returns>
		SettingsProvider GetUserSettings(ClaimsPrincipal user);

		/// <summary>
		/// Gets the settings per user.
		/// </summary>
		/// <param name="token"></param>
		/// <returns></returns>
		SettingsProvider GetUserSettings(string token);

		/// <summary>
		/// Gets scoped settings for the user per node.
		/// </summary>
		/// <param name="user"></param>
		/// <param name="settingsNames"></param>
		/// <param name="itemUri"></param>
		/// <param name="scopeLevel"></param>
		/// <returns></returns>
		Task<SettingsProvider> GetScopedSettings(ClaimsPrincipal user, SettingsName[] settingsNames, string itemUri, SettingsLevel scopeLevel = SettingsLevel.Admin);

		/// <summary>
		/// Gets the cyroRel Elements aggregations.
		/// </summary>
		/// <param name="searchQuery"><see cref="SearchQuery"/>.</param>
		/// <returns><see cref="IList{T}"/>.</returns>
		Task<IList<string>> GetSearchAggregations(SearchQuery searchQuery);

		/// <summary>
		/// Invalidates the token cache.
		/// </summary>
		/// <param name="token"></param>
		void InvalidateTokenCache(string token);

		/// <summary>
		/// Invalidates the cyroRel document cache.
		/// </summary>
		/// <param name="user"></param>
		/// <param name="itemUri"></param>
		void InvalidateDocCache(ClaimsPrincipal user, string itemUri);

		/// <summary>
		/// Gets the document by its ItemUri. (only header and its content data)
		/// </summary>
		/// <param name="user"><see cref="ClaimsPrincipal"/>.</param>
		/// <param name="itemUri">Document ItemURI</param>
		/// <returns></returns>
		Task<HierarchyDocument> GetDoc(ClaimsPrincipal user, string itemUri);

		/// <summary>
		/// Get breadcrumb by item uri.
		/// </summary>
		/// <param name="user">user</param>
		/// <param name="itemUri">item uri to get breadcrumb</param>
		/// <param name="isSecure">is Secure</param>
		/// <returns></returns>
		Task<BreadcrumbResultDTO> GetFolderBreadcrumb(ClaimsPrincipal user, string itemUri, bool isSecure = false, IEnumerable<SidebarItemDTO> sidebarItems = null);

		/// <summary>
		/// Gets the recent searches of the user
		/// </summary>
		/// <param name="user"></param>
		/// <returns><see cref="List{T}"/></returns>
		Task<List<(RecentSearchItem RecentSearchItem, SearchQuery SearchQuery, int count)>> GetUserRecentSearches(ClaimsPrincipal user);

		/// <summary>
		/// Gets the favorite searches of the user
		/// </summary>
		/// <param name="user"></param>
		/// <returns><see cref="List{T}"/></returns>
		Task<List<(FavoriteSearchItem FavoriteSearchItem, SearchQuery SearchQuery, int count)>> GetUserFavoriteSearches(ClaimsPrincipal user);

		/// <summary>
		/// Gets the corresponding search item count which matches the search query
		/// </summary>
		/// <param name="user">The user.</param>
		/// <param name="searchQuery">Current search and content filter.</param>
		/// <returns><see cref="SearchResult"/></returns>
		Task<SearchResult> GetSearchCount(ClaimsPrincipal user, SearchQuery searchQuery);

		/// <summary>
		/// Gets the count of a user's recent search
		/// </summary>
		/// <param name="user">The user.</param>
		/// <param name="searchQuery"><see cref="SearchQuery"/></param>
		/// <param name="rec"><see cref="RecentSearchItem"/></param>
		/// <returns><see cref="Task"/></returns>
		Task<int> GetSearchCount(ClaimsPrincipal user, SearchQuery searchQuery, RecentSearchItem rec);

		/// <summary>
		/// Gets the count of a user's favorite search
		/// </summary>
		/// <param name="user">The user.</param>
		/// <param name="searchQuery"><see cref="SearchQuery"/></param>
		/// <param name="fav"><see cref="FavoriteSearchItem"/></param>
		/// <returns><see cref="Task"/></returns>
		Task<int> GetSearchCount(ClaimsPrincipal user, SearchQuery searchQuery, FavoriteSearchItem fav);

		/// <summary>
		/// Get the client settings.
		/// </summary>
		/// <param name="user"></param>
		/// <returns></returns>
		Task<ClientSettings> GetClientSettings(ClaimsPrincipal user);

		/// <summary>
		/// Saves the client settings.
		/// </summary>
		/// <param name="user"></param>
		/// <param name="clientSettings"></param>
		/// <returns></returns>
		Task<bool> SaveClientSettings(ClaimsPrincipal user, ClientSettings clientSettings);

		/// <summary>
		/// Gets the user Language
		/// </summary>
		/// <param name="user"></param>
		/// <returns></returns>
		Task<string> GetUserLanguage(ClaimsPrincipal user);
	}
}

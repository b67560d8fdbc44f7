/*
 * Declares asynchronous settings access, with each call returning a task of
 * HierarchyProviderResult. It covers server and client settings, each with a cached variant of the
 * same signature, and an offline status keyed by a Guid. It also stores per-user custom byte
 * arrays under a string key. Named settings are read, written and deleted by a scope of hierarchy,
 * site, format and item URI, with tenant and user ids supplied in the exact variants.
 */
using cyroRel.Common;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.API
{
	public interface ISettingProvider
	{
		Task<HierarchyProviderResult<UnifyUserData>> Setting_GetServerSettingsAsync();

		Task<HierarchyProviderResult<UnifyUserData>> Setting_GetServerSettingsCachedAsync();

		Task<HierarchyProviderResult<UnifyUserData>> Setting_GetClientSettingsAsync();

		Task<HierarchyProviderResult<UnifyUserData>> Setting_GetClientSettingsCachedAsync();

		Task<HierarchyProviderResult> Setting_SetServerSettingsAsync(ServerSettings serverSettings);

		Task<HierarchyProviderResult> Setting_SetClientSettingsAsync(ClientSettings clientSettings);

		Task<HierarchyProviderResult> Settings_SetOfflineStatus(Guid itemID, OfflineItemStatus status);

		Task<HierarchyProviderResult> Settings_RemoveOfflineStatus(Guid itemID);

		Task<HierarchyProviderResult<OfflineItemStatus>> Settings_GetOfflineStatus(Guid itemID);

		/// <summary>
		/// The key pairs a read with the write in Setting_SetUserCustomDataAsync.
		/// </summary>
		Task<HierarchyProviderResult<byte[]>> Setting_GetUserCustomDataAsync(string key);

		Task<HierarchyProviderResult> Setting_SetUserCustomDataAsync(string key, byte[] data);

		/// <summary>
		/// Takes a list of names and a maximum SettingsLevel and returns CascadingSetting entries.
		/// The user and tenant overrides are optional, and exactFolderMatch defaults to false.
		/// </summary>
		Task<HierarchyProviderResult<List<CascadingSetting>>> Setting_GetAllSettingsAsync(List<SettingsName> names,
									SettingsLevel maxLevel, int hierarchyId, int siteId, int formatId, string itemUri,
									int? overrideUserId = null, int? overrideTenantId = null, bool exactFolderMatch = false);
		/// <summary>
		/// Takes no tenant or user id, unlike Setting_GetExactAsync, which requires both.
		/// </summary>
		Task<HierarchyProviderResult<Setting>> Setting_GetAsync(SettingsName name, int hierarchyId, int siteId, int formatId, string itemUri);

		Task<HierarchyProviderResult<string>> Setting_GetValueAsync(SettingsName name, int hierarchyId, int siteId, int formatId, string itemUri);

		Task<HierarchyProviderResult<Setting>> Setting_GetExactAsync(SettingsName name, int tenantId, int hierarchyId, int siteId, int userId, int formatId, string itemUri);

		/// <summary>
		/// Returns a string-keyed dictionary of values for the requested names in one scope.
		/// </summary>
		Task<HierarchyProviderResult<Dictionary<string, string>>> Setting_GetValuesAsync(List<SettingsName> names, int hierarchyId, int siteId, int formatId, string itemUri);

		/// <summary>
		/// Writes a whole Setting object and yields an int.
		/// </summary>
		Task<HierarchyProviderResult<int>> Setting_SetAsync(Setting setting);

		Task<HierarchyProviderResult> Setting_DeleteByIdAsync(int id);

		/// <summary>
		/// Has the same parameter list as Setting_DeleteExactAsync: name, level, tenant, hierarchy,
		/// site, format, user and item URI.
		/// </summary>
		Task<HierarchyProviderResult> Setting_DeleteByNameAsync(SettingsName name, SettingsLevel level, int tenantId, int hierarchyId, int siteId, int formatid, int userId, string itemUri);

		Task<HierarchyProviderResult> Setting_DeleteExactAsync(SettingsName name, SettingsLevel level, int tenantId, int hierarchyId, int siteId, int formatid, int userId, string itemUri);
	}
}

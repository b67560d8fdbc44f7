/*
 * Declares user and group operations. Async queries return HierarchyProviderResult, and several
 * are marked obsolete in favor of UserGroup_ListAsync with PrincipalSearchOptions. Synchronous
 * Active Directory calls return completed-event-args objects directly instead of tasks.
 */
using cyroRel.Common;
using Nornenia.API;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.WCF;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.API
{
	public interface IUserGroupProvider
	{
		/// <summary>
		/// The Obsolete attribute has no error flag, so callers still compile with a warning.
		/// </summary>
		[Obsolete("Use UserGroup_ListAsync() with options SearchPattern and IncludeSystemTenant set.")]
		Task<HierarchyProviderResult<List<UnifyUser>>> UserGroup_SearchUsersAsync(string pattern);

		/// <summary>
		/// The obsolete messages name the options this call relies on: SearchPattern, IDs,
		/// IncludeUsers, IncludeGroups and IncludeSystemTenant.
		/// </summary>
		Task<HierarchyProviderResult<PrincipalSearchResult>> UserGroup_ListAsync(PrincipalSearchOptions searchOptions);

		[Obsolete("Use UserGroup_ListAsync() with options IDs and IncludeGroups set instead.")]
		Task<HierarchyProviderResult<List<UnifyGroup>>> UserGroup_GetGroupsAsync(List<int> groupIds);

		Task<HierarchyProviderResult<UnifyGroup>> UserGroup_GetGroupsAndUsersByGroupIdAsync(int id);

		Task<HierarchyProviderResult<UnifyGroup>> UserGroup_GetGroupByIdAsync(int id);

		[Obsolete("Use UserGroup_ListAsync() with options IDs,IncludeUsers and IncludeSystemTenant set.")]
		Task<HierarchyProviderResult<UnifyUser>> UserGroup_GetUserByIdAsync(int id);

		Task<HierarchyProviderResult<UnifyUser>> UserGroup_GetUserByNameAsync(string name);

		[Obsolete("Use UserGroup_ListAsync() with options IDs and IncludeUsers set instead.")]
		Task<HierarchyProviderResult<List<UnifyUser>>> UserGroup_GetUsersAsync(List<int> userIds);

		/// <summary>
		/// Answers with a bool wrapped in the result rather than throwing.
		/// </summary>
		Task<HierarchyProviderResult<bool>> UserGroup_IsUserInGroup(int userId, int groupId);

		// 003 AdminUserTabViewModel / ADSearchViewModel: the synchronous event-args generation
		GetAdDomainsCompletedEventArgs UserGroup_GetAdDomainsEventArgs(object userState);
		/// <summary>
		/// These calls block and take no callback. Group and membership changes are addressed by
		/// int ids, and sync by a guid string plus an isAdGroup flag.
		/// </summary>
		GetADGroupsCompletedEventArgs UserGroup_GetADGroups();
		SyncADGroupCompletedEventArgs UserGroup_SyncADGroup(string guid, bool isAdGroup);
		RemoveADGroupCompletedEventArgs UserGroup_RemoveADGroup(int groupId);
		UserAddToGroupCompletedEventArgs UserGroup_UserAddToGroup(int userId, int groupId);
		UserRemoveFromGroupCompletedEventArgs UserGroup_UserRemoveFromGroup(int userId, int groupId);

		/// <summary>
		/// Both external-user calls take the item URI together with the email.
		/// </summary>
		Task<HierarchyProviderResult<UnifyUser>> User_AddExternalAsync(string itemUri, string email, string name);

		Task<HierarchyProviderResult<bool>> User_IsEmailUniqueForCreateAsync(string itemUri, string email);
	}
}

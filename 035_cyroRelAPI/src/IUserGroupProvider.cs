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
		/// Obsolete without the error flag, so calls still compile with a warning.
		/// UserGroup_ListAsync is the replacement.
		/// </summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
		[Obsolete("Use UserGroup_ListAsync() with options SearchPattern and IncludeSystemTenant set.")]
		Task<HierarchyProviderResult<List<UnifyUser>>> UserGroup_SearchUsersAsync(string pattern);
#endif

		/// <summary>
		/// This is the single list call that the obsolete lookups here point to. Behaviour is
		/// controlled through PrincipalSearchOptions.
		/// </summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
		Task<HierarchyProviderResult<PrincipalSearchResult>> UserGroup_ListAsync(PrincipalSearchOptions searchOptions);
#endif

#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
		[Obsolete("Use UserGroup_ListAsync() with options IDs and IncludeGroups set instead.")]
		Task<HierarchyProviderResult<List<UnifyGroup>>> UserGroup_GetGroupsAsync(List<int> groupIds);
#endif

#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
		Task<HierarchyProviderResult<UnifyGroup>> UserGroup_GetGroupsAndUsersByGroupIdAsync(int id);
#endif

#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
		Task<HierarchyProviderResult<UnifyGroup>> UserGroup_GetGroupByIdAsync(int id);
#endif

		/// <summary>
		/// Warning only. The replacement also needs IncludeSystemTenant set.
		/// </summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
		[Obsolete("Use UserGroup_ListAsync() with options IDs,IncludeUsers and IncludeSystemTenant set.")]
		Task<HierarchyProviderResult<UnifyUser>> UserGroup_GetUserByIdAsync(int id);
#endif

#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
		Task<HierarchyProviderResult<UnifyUser>> UserGroup_GetUserByNameAsync(string name);
#endif

#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
		[Obsolete("Use UserGroup_ListAsync() with options IDs and IncludeUsers set instead.")]
		Task<HierarchyProviderResult<List<UnifyUser>>> UserGroup_GetUsersAsync(List<int> userIds);
#endif

#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
		Task<HierarchyProviderResult<bool>> UserGroup_IsUserInGroup(int userId, int groupId);
#endif

		/// <summary>
		/// Both external-user calls take an item URI along with the email.
		/// </summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
		Task<HierarchyProviderResult<UnifyUser>> User_AddExternalAsync(string itemUri, string email, string name);
#endif

#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
		Task<HierarchyProviderResult<bool>> User_IsEmailUniqueForCreateAsync(string itemUri, string email);
#endif
	}
}

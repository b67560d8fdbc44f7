/*
 * Declares the client contract for group administration calls, split into a synchronous interface
 * and an asynchronous one, both extending IApiAccessor and merged by IGroupsApi so a single
 * implementation serves both styles. Each operation comes as a pair: the plain method returns only
 * the typed result, while its WithHttpInfo twin returns that same type wrapped in ApiResponse.
 * Every method accepts an optional xImpersonation string, and every async method appends a
 * CancellationToken that defaults to none.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Core.AdminAPI.Client;
using cyroRel.Core.AdminAPI.Model;

namespace cyroRel.Core.AdminAPI.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IGroupsApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Both arguments default to null, so AdminCreateGroup() compiles with no arguments; the
        /// request and result share the GroupDetails type.
        /// </summary>
        GroupDetails AdminCreateGroup(string xImpersonation = null, GroupDetails groupDetails = null);
        /// <summary>
        /// Same inputs as AdminCreateGroup, but the GroupDetails comes wrapped in ApiResponse,
        /// which callers use when they need more than the body.
        /// </summary>
        cyroRel.Core.AdminAPI.Client.ApiResponse<GroupDetails> AdminCreateGroupWithHttpInfo(string xImpersonation = null, GroupDetails groupDetails = null);
        /// <summary>
        /// Only id is required; the Operation list defaults to null, so a call with just an id is
        /// legal even though it carries no changes.
        /// </summary>
        GroupDetails AdminUpdateGroup(int id, List<Operation> operation = null, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<GroupDetails> AdminUpdateGroupWithHttpInfo(int id, List<Operation> operation = null, string xImpersonation = null);
        /// <summary>
        /// The int id is mandatory and non-nullable, so a group cannot be looked up by anything
        /// else through this signature.
        /// </summary>
        GroupDetails AdminGetGroup(int id, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<GroupDetails> AdminGetGroupWithHttpInfo(int id, string xImpersonation = null);
        /// <summary>
        /// The three flags are bool? rather than bool, so a caller can leave each one unset (null)
        /// instead of forcing true or false; every argument is optional.
        /// </summary>
        Memberships AdminGetMembership(bool? getParents = null, bool? getChildren = null, bool? getUsers = null, string xImpersonation = null, AdminGetMembershipBody adminGetMembershipBody = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<Memberships> AdminGetMembershipWithHttpInfo(bool? getParents = null, bool? getChildren = null, bool? getUsers = null, string xImpersonation = null, AdminGetMembershipBody adminGetMembershipBody = null);
        /// <summary>
        /// Here tenantId is a required int, unlike AddMembers and RemoveMembers where tenantId is
        /// an optional int?.
        /// </summary>
        List<string> AdminFetchGroupUPNs(int tenantId, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<List<string>> AdminFetchGroupUPNsWithHttpInfo(int tenantId, string xImpersonation = null);
        /// <summary>
        /// Only groupId is required; users and nested groups are passed in two separate lists,
        /// either of which may be omitted, and the call yields an int.
        /// </summary>
        int AddMembers(int groupId, int? tenantId = null, List<int> userIds = null, List<int> groupIds = null, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<int> AddMembersWithHttpInfo(int groupId, int? tenantId = null, List<int> userIds = null, List<int> groupIds = null, string xImpersonation = null);
        /// <summary>
        /// Takes exactly the same parameter shape as AddMembers, so callers can switch between
        /// adding and removing without reshaping their arguments.
        /// </summary>
        int RemoveMembers(int groupId, int? tenantId = null, List<int> userIds = null, List<int> groupIds = null, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<int> RemoveMembersWithHttpInfo(int groupId, int? tenantId = null, List<int> userIds = null, List<int> groupIds = null, string xImpersonation = null);
        /// <summary>
        /// Both ids are required and the answer is a plain bool, with no tenant argument unlike the
        /// membership-changing calls.
        /// </summary>
        bool IsUserMemberOfGroup(int groupId, int userId, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<bool> IsUserMemberOfGroupWithHttpInfo(int groupId, int userId, string xImpersonation = null);
        #endregion Synchronous Operations
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IGroupsApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// Mirrors AdminCreateGroup with the same parameters in the same order, plus a trailing
        /// CancellationToken that defaults to an uncancellable token.
        /// </summary>
        Task<GroupDetails> AdminCreateGroupAsync(string xImpersonation = null, GroupDetails groupDetails = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<GroupDetails>> AdminCreateGroupWithHttpInfoAsync(string xImpersonation = null, GroupDetails groupDetails = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        /// <summary>
        /// The parameter order stays id, operation list, impersonation, so positional calls carry
        /// over from the sync method unchanged.
        /// </summary>
        Task<GroupDetails> AdminUpdateGroupAsync(int id, List<Operation> operation = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<GroupDetails>> AdminUpdateGroupWithHttpInfoAsync(int id, List<Operation> operation = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<GroupDetails> AdminGetGroupAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<GroupDetails>> AdminGetGroupWithHttpInfoAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        /// <summary>
        /// Positional callers must supply all five earlier arguments before they can pass a
        /// CancellationToken, or name it instead.
        /// </summary>
        Task<Memberships> AdminGetMembershipAsync(bool? getParents = null, bool? getChildren = null, bool? getUsers = null, string xImpersonation = null, AdminGetMembershipBody adminGetMembershipBody = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<Memberships>> AdminGetMembershipWithHttpInfoAsync(bool? getParents = null, bool? getChildren = null, bool? getUsers = null, string xImpersonation = null, AdminGetMembershipBody adminGetMembershipBody = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<List<string>> AdminFetchGroupUPNsAsync(int tenantId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<List<string>>> AdminFetchGroupUPNsWithHttpInfoAsync(int tenantId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        /// <summary>
        /// Returns Task&lt;int&gt;, the awaited form of the sync AddMembers result.
        /// </summary>
        Task<int> AddMembersAsync(int groupId, int? tenantId = null, List<int> userIds = null, List<int> groupIds = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<int>> AddMembersWithHttpInfoAsync(int groupId, int? tenantId = null, List<int> userIds = null, List<int> groupIds = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<int> RemoveMembersAsync(int groupId, int? tenantId = null, List<int> userIds = null, List<int> groupIds = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<int>> RemoveMembersWithHttpInfoAsync(int groupId, int? tenantId = null, List<int> userIds = null, List<int> groupIds = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        /// <summary>
        /// Awaiting yields the same bool as the sync check; the token is the only addition.
        /// </summary>
        Task<bool> IsUserMemberOfGroupAsync(int groupId, int userId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        /// <summary>
        /// Last async pair: awaiting yields ApiResponse&lt;bool&gt; rather than the bare bool from
        /// IsUserMemberOfGroupAsync.
        /// </summary>
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<bool>> IsUserMemberOfGroupWithHttpInfoAsync(int groupId, int userId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        #endregion Asynchronous Operations
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IGroupsApi : IGroupsApiSync, IGroupsApiAsync
    {

    }
}

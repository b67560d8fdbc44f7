using cyroRel.Core.AdminAPI.Api;
using cyroRel.Core.AdminAPI.Client;
using cyroRel.Core.AdminAPI.Model;
using cyroRel.Core.API.Common;
using Microsoft.Extensions.Logging;
using RestSharp;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Core.AdminAPI.Extensions.Access;

/// <summary>
/// Represents a collection of functions to interact with the API endpoints
/// </summary>
public class GroupsApi : BaseAPI<Api.IGroupsApi>, IGroupsApi
{
    /// <summary>
    /// Standard constructor
    /// </summary>
    /// <param name="log"></param>
    /// <param name="configuration"></param>
    /// <param name="accessTokenFetcher"></param>
    /// <param name="impersonationUser"></param>
    public GroupsApi(ILogger log, Configuration configuration, IAccessTokenFetcher accessTokenFetcher = null, string impersonationUser = null) :
        base(log, configuration, new AdminAPI.Api.GroupsApi(configuration), accessTokenFetcher, impersonationUser)
    {
    }

    /// <summary>
    /// Constructor for impersonation
    /// </summary>
    /// <param name="template">An existing GroupsApi to copy the common tokens from</param>
    /// <param name="impersonationUser">A string of the format "user:XXXX" where xxxx is the target user</param>
    public GroupsApi(GroupsApi template, string impersonationUser = null) : base(template, impersonationUser)
    {
    }

    /// <summary>
    /// Gets the base path of the API client.
    /// </summary>
    /// <value>The base path</value>
    public Configuration Configuration => (Configuration)_api.Configuration;

    /// <summary>
    /// Creates a new group on the indicated tenant.
    /// </summary>
    /// <exception cref="AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="newGroup"> (optional)</param>
    /// <returns>Task of GroupDetails</returns>
    public System.Threading.Tasks.Task<GroupDetails> AdminCreateGroupAsync(GroupDetails newGroup = null)
    {
        // Routes the call through WithApi under this method's name, and passes ImpersonationUser
        // first so the group is created on behalf of that user when one is set.
        return WithApi(
            () => _api.AdminCreateGroupAsync(ImpersonationUser, newGroup),
            nameof(AdminCreateGroupAsync)
        );
    }

    /// <summary>
    /// Updates a group on a tenant.
    /// </summary>
    /// <exception cref="AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="id">Example: GROUP001, GROUP002</param>
    /// <param name="operation">The values that are affected.</param>
    /// <returns>Task of GroupDetails</returns>
    public System.Threading.Tasks.Task<GroupDetails> AdminUpdateGroupAsync(int id, List<Operation> operation)
    {
        // The id is sent together with the list of operations; the impersonated user, when set,
        // goes last, after the operations.
        return WithApi(
            () => _api.AdminUpdateGroupAsync(id, operation, ImpersonationUser),
            nameof(AdminUpdateGroupAsync)
        );
    }


    /// <summary>
    /// Gets Group information with a specified id
    /// </summary>
    /// <exception cref="AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="id">Example: GROUP001, GROUP002</param>
    /// <returns>Task of GroupDetails</returns>
    public System.Threading.Tasks.Task<GroupDetails> AdminGetGroupAsync(int id)
    {
        // Like the other group calls, this forwards ImpersonationUser, so the lookup runs as the
        // impersonated user when one is set.
        return WithApi(
            () => _api.AdminGetGroupAsync(id, ImpersonationUser),
            nameof(AdminGetGroupAsync)
        );
    }

    /// <summary>
    /// Returns members and parent groups of the target group.
    /// </summary>
    /// <exception cref="AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="getParents">Search for parent groups (optional)</param>
    /// <param name="getChildren">Search for members (optional)</param>
    /// <param name="getUsers">Search for members in an inner group (optional)</param>
    /// <param name="adminGetMembershipBody">(optional)</param>
    /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
    /// <returns>Task of Memberships</returns>
    public System.Threading.Tasks.Task<Memberships> AdminGetMembershipAsync(bool? getParents = null, bool? getChildren = null, bool? getUsers = null, AdminGetMembershipBody adminGetMembershipBody = null, CancellationToken cancellationToken = default)
    {
        // All three flags and the body are optional and are passed through unchanged; the
        // cancellation token reaches the generated client, so cancelling stops the request itself.
        return WithApi(
            () => _api.AdminGetMembershipAsync(getParents, getChildren, getUsers, ImpersonationUser, adminGetMembershipBody, cancellationToken),
            nameof(AdminGetMembershipAsync)
        );
    }

    /// <summary>
    /// Gets the UPNs of the groups on a tenant
    /// </summary>
    /// <exception cref="AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="tenantId"></param>
    /// <returns>Task of list of UPNs</returns>
    public System.Threading.Tasks.Task<List<string>> AdminFetchGroupUPNs(int tenantId)
    {
        // Like every other call in this class, this one passes ImpersonationUser, so it runs as
        // the impersonated user when one is set.
        return WithApi(
            () => _api.AdminFetchGroupUPNsAsync(tenantId, ImpersonationUser),
            nameof(AdminFetchGroupUPNs)
        );
    }

    /// <summary>
    /// Adds users/groups to a group
    /// </summary>
    /// <exception cref="AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="groupId"></param>
    /// <param name="tenantId"></param>
    /// <param name="userIds">Example: USER001, USER003</param>
    /// <param name="groupIds">Example: GROUP001, GROUP002</param>
    /// <returns></returns>
    public System.Threading.Tasks.Task<int> AddMembersAsync(int? tenantId, int groupId, List<int> userIds, List<int> groupIds)
    {
        // The public signature takes tenantId first, but the generated client takes groupId first;
        // keep this reordering if either signature changes.
        return WithApi(
            () => _api.AddMembersAsync(groupId, tenantId, userIds, groupIds, ImpersonationUser),
            nameof(AddMembersAsync)
        );
    }

    /// <summary>
    /// Removes users/groups from a group
    /// </summary>
    /// <exception cref="AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="groupId"></param>
    /// <param name="tenantId"></param>
    /// <param name="userIds"></param>
    /// <param name="groupIds"></param>
    /// <returns></returns>
    public System.Threading.Tasks.Task<int> RemoveMembersAsync(int? tenantId, int groupId, List<int> userIds, List<int> groupIds)
    {
        // Same reordering as AddMembersAsync: groupId comes before tenantId, and both member lists
        // are forwarded as given.
        return WithApi(
            () => _api.RemoveMembersAsync(groupId, tenantId, userIds, groupIds, ImpersonationUser),
            nameof(RemoveMembersAsync)
        );
    }
}

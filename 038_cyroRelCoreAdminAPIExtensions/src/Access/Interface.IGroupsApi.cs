/*
 * Defines the asynchronous group calls made against the endpoint exposed by Configuration; groups
 * are addressed by an int id and are changed through lists of Operation values.
 */
using cyroRel.Core.AdminAPI.Model;

namespace cyroRel.Core.AdminAPI.Extensions.Access;

public interface IGroupsApi
{
    /// <summary>
    /// Gets the current associated endpoint settings specified at construction.
    /// </summary>
    /// <value>The configuration.</value>
    cyroRel.Core.AdminAPI.Client.Configuration Configuration { get; }

    System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Model.GroupDetails> AdminCreateGroupAsync(cyroRel.Core.AdminAPI.Model.GroupDetails groupDetails = null);

    System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Model.GroupDetails> AdminUpdateGroupAsync(int id, System.Collections.Generic.List<cyroRel.Core.AdminAPI.Model.Operation> operation);

    System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Model.GroupDetails> AdminGetGroupAsync(int id);

    /// <summary>
    /// All three flags are nullable and default to null, so a caller can leave any of them unset;
    /// the body and the cancellation token are optional as well.
    /// </summary>
    System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Model.Memberships> AdminGetMembershipAsync(bool? getParents = default, bool? getChildren = default, bool? getUsers = default, cyroRel.Core.AdminAPI.Model.AdminGetMembershipBody adminGetMembershipBody = null, System.Threading.CancellationToken cancellationToken = default);


    /// <summary>
    /// tenantId is nullable while groupId is required; the users and groups to add come as two
    /// separate id lists, and the call yields an int.
    /// </summary>
    System.Threading.Tasks.Task<int> AddMembersAsync(int? tenantId, int groupId, List<int> userIds, List<int> groupIds);

    System.Threading.Tasks.Task<int> RemoveMembersAsync(int? tenantId, int groupId, List<int> userIds, List<int> groupIds);

    System.Threading.Tasks.Task<List<string>> AdminFetchGroupUPNs(int tenantId);
}

/*
 * Identity lookups, group checks and user delegation for workflow principals. A ClaimsPrincipal or
 * an IWorkflowPrincipalRef is resolved to a full IWorkflowPrincipal, and users and groups are
 * fetched by uid or, for groups, by name. Delegation is set for a user and a delegate over a
 * DateTimeOffset range, then read back per user or listed per delegatee as IUserDelegation.
 */
using cyroRel.WF.Abstractions.Models;
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;

namespace cyroRel.WF.Abstractions.Services
{
    public interface IIdentityService
    {
        Task<IWorkflowPrincipalRef> GetPrincipalRef(ClaimsPrincipal user);
        Task<IWorkflowPrincipal> GetPrincipal(ClaimsPrincipal user);
        Task<IWorkflowPrincipal> GetPrincipal(IWorkflowPrincipalRef principalRef);
        Task<IWorkflowUser> GetUser(string uid);
        Task<IWorkflowGroup> GetGroup(string uid);
        Task<IWorkflowGroup> GetGroupByName(string name);
        Task<bool> IsUserMemberOf(string userUid, string groupUid);
        Task<bool> IsUserIncludedInPrincipalRef(string userUid, IWorkflowPrincipalRef principalRef);
        Task<bool> IsUserIncludedInPrincipalRef(string userUid, IEnumerable<IWorkflowPrincipalRef> principalsRef);
        Task<IEnumerable<IWorkflowPrincipal>> GetGroupMembers(string uid);
        /// <summary>
        /// Omitted arguments give take 20, skip 0 and WorkflowPrincipalType.Everyone, so a bare
        /// call passes exactly those values.
        /// </summary>
        Task<IEnumerable<IWorkflowPrincipal>> FindPrincipals(IWorkflowPrincipalRef principalRef, string keyword, int take = 20, int skip = 0, WorkflowPrincipalType type = WorkflowPrincipalType.Everyone);
        Task<string> GetUserAvatar(string uid);
        Task<string> GetGroupAvatar(string uid);
        Task SetUserDelegation(string userUid, string delegateUid, DateTimeOffset start, DateTimeOffset end);
        Task ClearUserDelegation(string userUid);
        Task<IUserDelegation> GetUserDelegation(string userUid);
        Task<IEnumerable<IUserDelegation>> GetUserDelegations(string delegateeUid);
    }
}

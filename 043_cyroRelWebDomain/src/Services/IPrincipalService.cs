/*
 * Looks up user and group principals and checks a user's language, admin status and group
 * membership. Most checks take an optional ClaimsPrincipal that a caller can leave out. Lookups by
 * user id, display name, email or group id return nullable DTOs, so a miss can come back as null.
 * The summary methods instead take collections of ids and return sequences.
 */
using System.Security.Claims;
using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.Domain.Services
{
    public interface IPrincipalService
    {
        Task<UserPrincipalDTO?> GetPrincipal(ClaimsPrincipal? User = null, CancellationToken cancellationToken = default);
        Task<UserPrincipalDTO?> GetPrincipalByUserId(
            int userId,
            CancellationToken cancellationToken = default);
        Task<UserPrincipalDTO?> GetPrincipalByUserDisplayName(
            string displayName,
            CancellationToken cancellationToken = default);
        Task<UserPrincipalDTO?> GetPrincipalByUserEmail(
            string email,
            CancellationToken cancellationToken = default);
        Task<GroupPrincipalDTO?> GetPrincipalByGroupId(
            int groupId,
            CancellationToken cancellationToken = default);
        /// <summary>
        /// Takes many user ids in one call and returns a sequence rather than a single nullable
        /// DTO.
        /// </summary>
        Task<IEnumerable<UserPrincipalDTO>> GetPrincipalsSummaryByUserIds(
            IEnumerable<int> userIds,
            CancellationToken cancellationToken = default);
        Task<IEnumerable<GroupPrincipalDTO>> GetGroupsSummaryByGroupIds(
            IEnumerable<int> groupIds,
            CancellationToken cancellationToken = default);
        Task<string> GetCurrentUserLanguage(ClaimsPrincipal? User = null, CancellationToken cancellationToken = default);
        Task<bool> IsRootAdmin(ClaimsPrincipal? User = null, CancellationToken cancellationToken = default);
        Task<bool> IsTenantAdmin(ClaimsPrincipal? User = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// Takes the group ids as an IList&lt;int&gt;, with the principal again optional.
        /// </summary>
        Task<bool> IsMemberInAllGroups(IList<int> groups, ClaimsPrincipal? User = null, CancellationToken cancellationToken = default);
    }
}

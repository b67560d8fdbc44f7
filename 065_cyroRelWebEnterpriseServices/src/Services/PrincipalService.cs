/*
 * Resolves users and groups into principal DTOs through the provider's user-group calls, and
 * answers admin and group-membership questions for a given ClaimsPrincipal or, when none is
 * passed, the one from userResolverService. User lookups by ID, display name or email go through
 * two private getUserDetails overloads. These search only active users and return a user only when
 * exactly one matches; the public methods then turn that user into a UserPrincipalDTO or null. The
 * group and batch lookups return null whenever the provider does not report success.
 */
using cyroRel.API;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.EnterpriseServices.Extensions;
using Nornenia.API;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Web.EnterpriseServices.Services
{
    public class PrincipalService : IPrincipalService
    {
        private readonly IProvider provider;
        private readonly IUserResolverService userResolverService;
        private readonly IJwtService jwtService;
        public PrincipalService(IProvider provider, IUserResolverService userResolverService, IJwtService jwtService)
        {
            this.provider = provider;
            this.userResolverService = userResolverService;
            this.jwtService = jwtService;
        }

        /// <summary>
        /// Display-name lookup uses the default DisplayName scope, while the email lookup below
        /// passes the Mail scope; in both cases anything other than exactly one active match gives
        /// null.
        /// </summary>
        public async Task<UserPrincipalDTO> GetPrincipalByUserDisplayName(string displayName, CancellationToken cancellationToken = default)
            => (await getUserDetails(displayName))?.ToPrincipal();
        public async Task<UserPrincipalDTO> GetPrincipalByUserId(int userId, CancellationToken cancellationToken = default)
            => (await getUserDetails(userId))?.ToPrincipal();
        public async Task<UserPrincipalDTO> GetPrincipalByUserEmail(string email, CancellationToken cancellationToken = default)
            => (await getUserDetails(email, PrincipalSearchScope.Mail))?.ToPrincipal();
        public async Task<GroupPrincipalDTO> GetPrincipalByGroupId(int groupId, CancellationToken cancellationToken = default)
        {
            var hierarchyProviderResult = await provider.U.UserGroup_GetGroupByIdAsync(groupId);
            // Both success and a non-null result are required; otherwise the caller gets null.
            if (hierarchyProviderResult.OperationResult == HierarchyProviderOperationResult.Success &&
                hierarchyProviderResult.Result != null)
            {
                return new GroupPrincipalDTO
                {
                    Id = hierarchyProviderResult.Result.ID,
                    TenantId = hierarchyProviderResult.Result.TenantId,
                    DisplayName = hierarchyProviderResult.Result.DisplayName
                };
            }
            return null;

        }

        /// <summary>
        /// IDs with no matching user are simply absent from the result, so its count can be below
        /// the number of IDs passed in.
        /// </summary>
        public async Task<IEnumerable<UserPrincipalDTO>> GetPrincipalsSummaryByUserIds(IEnumerable<int> userIds, CancellationToken cancellationToken = default)
        {
            var hierarchyProviderResult = await provider.U.UserGroup_ListAsync(new PrincipalSearchOptions()
            {
                IDs = userIds.ToList(),
                IncludeUsers = true,
            });
            if (hierarchyProviderResult.OperationResult == HierarchyProviderOperationResult.Success &&
                hierarchyProviderResult.Result != null)
            {
                // Select is lazy, so ToPrincipalSummary runs only when the caller enumerates the
                // sequence.
                return hierarchyProviderResult.Result.Users.Select(u => u.ToPrincipalSummary());
            }
            return null;
        }

        public async Task<IEnumerable<GroupPrincipalDTO>> GetGroupsSummaryByGroupIds(IEnumerable<int> groupIds, CancellationToken cancellationToken = default)
        {
            var hierarchyProviderResult = await provider.U.UserGroup_ListAsync(new PrincipalSearchOptions()
            {
                IDs = groupIds.ToList(),
                IncludeGroups = true,
            });

            if (hierarchyProviderResult.OperationResult == HierarchyProviderOperationResult.Success &&
                hierarchyProviderResult.Result != null)
            {
                return hierarchyProviderResult.Result.Groups.Select(g => g.ToPrincipalSummary());
            }
            // default for this reference type is null, the same failure value the user batch
            // method returns.
            return default;
        }


        public Task<string> GetCurrentUserLanguage(ClaimsPrincipal User = null, CancellationToken cancellationToken = default)
            => provider.GetUserLanguage(User ?? userResolverService.User);

        /// <summary>
        /// The user ID comes from jwtService; a non-positive ID makes getUserDetails return null
        /// without a provider call.
        /// </summary>
        public Task<UserPrincipalDTO> GetPrincipal(ClaimsPrincipal User = null, CancellationToken cancellationToken = default)
            => GetPrincipalByUserId(jwtService.GetUserId(User ?? userResolverService.User), cancellationToken);

        /// <summary>
        /// The flag is read synchronously from the provider indexed by the user and wrapped in a
        /// completed task.
        /// </summary>
        public Task<bool> IsRootAdmin(ClaimsPrincipal User = null, CancellationToken cancellationToken = default)
            => Task.FromResult(provider[User ?? userResolverService.User].IsRootAdmin);
        public Task<bool> IsTenantAdmin(ClaimsPrincipal User = null, CancellationToken cancellationToken = default)
            => Task.FromResult(provider[User ?? userResolverService.User].IsTenantAdmin);

        /// <summary>
        /// Determines user details by its ID.
        /// </summary>
        /// <returns><see cref="UserDetails"/>User or <see langword="null"/> if user is not found</returns>
        private async Task<UserDetails> getUserDetails(int userId)
        {
            // Example: userId 0 or -5 returns null immediately, with no provider call.
            if (userId <= 0)
                return null;

            var hierarchyProviderResult = await provider.U.UserGroup_ListAsync(new PrincipalSearchOptions
            {
                DeletedStates = [UserDeletionState.Active],
                IDs = [userId],
                IncludeUsers = true
            });

            // Exactly one user is required, so an empty list or several users both give null.
            return (hierarchyProviderResult.OperationResult == HierarchyProviderOperationResult.Success &&
                    hierarchyProviderResult.Result != null &&
                    hierarchyProviderResult.Result.Users.Count == 1)
                        ? hierarchyProviderResult.Result.Users.First()
                        : null;
        }

        private async Task<UserDetails> getUserDetails(string searchCriteria, PrincipalSearchScope scope = PrincipalSearchScope.DisplayName)
        {
            var hierarchyProviderResult = await provider.U.UserGroup_ListAsync(new PrincipalSearchOptions
            {
                DeletedStates = [UserDeletionState.Active],
                SearchCriteria = searchCriteria,
                IncludeUsers = true,
                SearchScope = [scope]
            });

            // A criterion matching two active users, such as a shared display name, gives null
            // rather than picking one.
            var findUser = hierarchyProviderResult.OperationResult == HierarchyProviderOperationResult.Success &&
                hierarchyProviderResult.Result.Users.Count == 1;

            return findUser ? hierarchyProviderResult.Result.Users.First() : null;
        }

        #region Check User and Tenant Policyies
        /// <summary>
        /// A null or empty group list returns true; otherwise groups are checked in order and the
        /// first failure or non-membership stops with false.
        /// </summary>
        public async Task<bool> IsMemberInAllGroups(IList<int> groups, ClaimsPrincipal User = null, CancellationToken cancellationToken = default)
        {
            if (groups != null && groups.Count > 0)
            {
                var userProvider = provider[User ?? userResolverService.User];
                foreach (var groupId in groups)
                {
                    // The current user ID is read from the user-scoped provider again on each
                    // iteration.
                    var hierarchyProviderResult = await userProvider.UserGroup_IsUserInGroup((await userProvider.GetCurrentUserId()).Value, groupId);
                    // A failed provider call counts the same as not being a member.
                    if (hierarchyProviderResult.OperationResult == HierarchyProviderOperationResult.Failure)
                    {
                        return false;
                    }
                    if (hierarchyProviderResult.Result == false)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion

    }
}

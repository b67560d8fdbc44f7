// Added (issue 18, session 3, helper A2): members cyroRel.Forms (003) calls and no part implements.
// - UserGroup_* AD administration (003 AdminUserTabViewModel, ADSearchViewModel): the older synchronous generation that
//   returns the *CompletedEventArgs of HierarchyProviderEventArgs.2.cs (Result Success/Failure, Exception set).
// - GlobalSite_GetUsers/GetGroups/GetUsersDetailsAsync (003 GlobalSiteOwnersViewModel): the owners GlobalSite_GetAsync returns.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using cyroRel.Utils;
using Nornenia.API;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
    public partial class HierarchyProvider
    {
        private static T ToEventArgs<T>(TaskResult taskResult, T args, Func<NameValueCollectionEx> parameters, string callerMemberName)
            where T : HierarchyProviderEventArgs
        {
            args.Result = taskResult.OperationResult;
            args.Exception = taskResult.IsFailure ? taskResult.Exception : null;
            args.CallerMemberName = callerMemberName;
            args.Parameters = parameters?.Invoke() ?? new NameValueCollectionEx();
            return args;
        }

        /// <summary>The AD domains the server searches (UnifyWCF GetSearchAdDomains). userState is not used.</summary>
        public GetAdDomainsCompletedEventArgs UserGroup_GetAdDomainsEventArgs(object userState)
        {
            using var psw = StartStopWatch(this, nameof(UserGroup_GetAdDomainsEventArgs));
            var taskResult = AsyncHelpers.RunSync(() => WcfUnifyAsync(a => a.GetSearchAdDomainsAsync(), null, nameof(UserGroup_GetAdDomainsEventArgs)));
            var args = ToEventArgs(taskResult, new GetAdDomainsCompletedEventArgs(), null, nameof(UserGroup_GetAdDomainsEventArgs));
            args.Domains = taskResult.IsSuccess ? taskResult.Result ?? new List<string>() : null;
            return args;
        }

        /// <summary>
        /// The active groups imported from the Active Directory (principal source AD), each with its active member users
        /// (UserGroup_GetGroupsAndUsersByGroupIdAsync, the way the admin tab loads the root group).
        /// </summary>
        public GetADGroupsCompletedEventArgs UserGroup_GetADGroups()
        {
            using var psw = StartStopWatch(this, nameof(UserGroup_GetADGroups));
            var args = new GetADGroupsCompletedEventArgs { CallerMemberName = nameof(UserGroup_GetADGroups) };
            var list = AsyncHelpers.RunSync(() => UserGroup_ListAsync(new PrincipalSearchOptions
            {
                IncludeGroups = true,
                DeletedStates = new List<UserDeletionState> { UserDeletionState.Active },
            }));
            if (list.IsFailure)
            {
                args.Exception = list.Exception;
                return args;
            }

            var groups = new List<UnifyGroup>();
            foreach (var group in list.Result?.Groups?.Where(g => g != null && g.PrincipalSource == PrincipalSource.AD) ?? Enumerable.Empty<GroupDetails>())
            {
                var withUsers = AsyncHelpers.RunSync(() => UserGroup_GetGroupsAndUsersByGroupIdAsync(group.Id));
                if (withUsers.IsFailure)
                {
                    args.Exception = withUsers.Exception;
                    return args;
                }
                var unifyGroup = withUsers.Result ?? group.ToUnifyGroup();
                unifyGroup.Users ??= new List<UnifyUser>();
                groups.Add(unifyGroup);
            }

            args.Groups = groups;
            args.Result = HierarchyProviderOperationResult.Success;
            return args;
        }

        /// <summary>
        /// Imports the AD group with this Guid, or updates the group imported from it, with its members (NorneniaWCF
        /// AdSyncImportOrUpdateGroup; the same call serves both, isAdGroup only tells which of the two the caller holds).
        /// The server runs it at once, so no job id is returned (JobId stays null).
        /// </summary>
        public SyncADGroupCompletedEventArgs UserGroup_SyncADGroup(string guid, bool isAdGroup)
        {
            Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => guid, () => isAdGroup);
            using var psw = StartStopWatch(this, nameof(UserGroup_SyncADGroup));
            if (!Guid.TryParse(guid, out var groupGuid))
            {
                return ToEventArgs(TaskResultTools.NewFailureTaskResult(new ArgumentException($"'{guid}' is not a Guid", nameof(guid))),
                    new SyncADGroupCompletedEventArgs(), parameters, nameof(UserGroup_SyncADGroup));
            }
            var taskResult = AsyncHelpers.RunSync(() => WcfAsync(a => a.AdSyncImportOrUpdateGroupAsync(groupGuid), parameters, nameof(UserGroup_SyncADGroup)));
            return ToEventArgs(taskResult, new SyncADGroupCompletedEventArgs(), parameters, nameof(UserGroup_SyncADGroup));
        }

        /// <summary>Deletes the (imported) group (NorneniaWCF GroupDelete).</summary>
        public RemoveADGroupCompletedEventArgs UserGroup_RemoveADGroup(int groupId)
        {
            Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => groupId);
            using var psw = StartStopWatch(this, nameof(UserGroup_RemoveADGroup));
            var taskResult = AsyncHelpers.RunSync(() => WcfAsync(a => a.GroupDeleteAsync(groupId), parameters, nameof(UserGroup_RemoveADGroup)));
            return ToEventArgs(taskResult, new RemoveADGroupCompletedEventArgs(), parameters, nameof(UserGroup_RemoveADGroup));
        }

        /// <summary>Makes the user a member of the group (NorneniaWCF UserAdminAddMembers).</summary>
        public UserAddToGroupCompletedEventArgs UserGroup_UserAddToGroup(int userId, int groupId)
        {
            Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => userId, () => groupId);
            using var psw = StartStopWatch(this, nameof(UserGroup_UserAddToGroup));
            var taskResult = AsyncHelpers.RunSync(() => WcfAsync(a => a.UserAdminAddMembersAsync(
                new PrincipalInfo { Id = groupId, PrincipalType = PrincipalType.Group },
                new List<PrincipalInfo> { new PrincipalInfo { Id = userId, PrincipalType = PrincipalType.User } }), parameters, nameof(UserGroup_UserAddToGroup)));
            return ToEventArgs(taskResult, new UserAddToGroupCompletedEventArgs(), parameters, nameof(UserGroup_UserAddToGroup));
        }

        /// <summary>Removes the user from the group (NorneniaWCF UserRemoveFromGroup).</summary>
        public UserRemoveFromGroupCompletedEventArgs UserGroup_UserRemoveFromGroup(int userId, int groupId)
        {
            Func<NameValueCollectionEx> parameters = () => new NameValueCollectionEx(() => userId, () => groupId);
            using var psw = StartStopWatch(this, nameof(UserGroup_UserRemoveFromGroup));
            var taskResult = AsyncHelpers.RunSync(() => WcfAsync(a => a.UserRemoveFromGroupAsync(userId, groupId), parameters, nameof(UserGroup_UserRemoveFromGroup)));
            return ToEventArgs(taskResult, new UserRemoveFromGroupCompletedEventArgs(), parameters, nameof(UserGroup_UserRemoveFromGroup));
        }

        /// <summary>The owner users of the site (GlobalSite_GetAsync → Users).</summary>
        public async Task<HierarchyProviderResult<List<UnifyUser>>> GlobalSite_GetUsersAsync(string itemUri)
            => GlobalSiteOwners(await GlobalSite_GetAsync(itemUri), s => s.Users);

        /// <summary>The owner groups of the site (GlobalSite_GetAsync → Groups).</summary>
        public async Task<HierarchyProviderResult<List<UnifyGroup>>> GlobalSite_GetGroupsAsync(string itemUri)
            => GlobalSiteOwners(await GlobalSite_GetAsync(itemUri), s => s.Groups);

        /// <summary>The owner users of the site with their details (GlobalSite_GetAsync → UserDetails).</summary>
        public async Task<HierarchyProviderResult<List<UserDetails>>> GlobalSite_GetUsersDetailsAsync(string itemUri)
            => GlobalSiteOwners(await GlobalSite_GetAsync(itemUri), s => s.UserDetails);

        private static HierarchyProviderResult<List<T>> GlobalSiteOwners<T>(HierarchyProviderResult<GlobalSite> site, Func<GlobalSite, List<T>> owners)
        {
            var taskResult = site.IsSuccess && site.Result != null
                ? TaskResultTools.NewSuccessTaskResult(owners(site.Result) ?? new List<T>())
                : TaskResultTools.NewFailureTaskResult<List<T>>(site.Exception ?? new KeyNotFoundException("Global site not found"));
            return taskResult.ToHierarchyProviderResult(site.Parameters);
        }
    }
}

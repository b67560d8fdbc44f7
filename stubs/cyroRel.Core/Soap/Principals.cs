// Stand-in for the cyroRel.Core server's document services: the principals (the store's users and groups) as
// UserListPrincipals lists them.
using Nornenia.API;

namespace cyroRel.Core.Soap;

public partial class NorneniaWcfOperations
{
    /// <summary>
    /// Users and/or groups by id, by search text (name, full name or e-mail, '*' as wildcard) and by deletion
    /// state (none given: active ones), with the memberships of the users found when references are asked for.
    /// </summary>
    public PrincipalSearchResult UserListPrincipals(PrincipalSearchOptions searchOptions)
    {
        var options = searchOptions ?? new PrincipalSearchOptions();
        var states = options.DeletedStates?.Count > 0 ? options.DeletedStates : new List<UserDeletionState> { UserDeletionState.Active };
        var text = options.SearchCriteria?.Replace("*", "").Trim();
        bool matches(params string?[] values) =>
            string.IsNullOrEmpty(text) || values.Any(v => v?.Contains(text, StringComparison.OrdinalIgnoreCase) == true);
        bool wanted(int id) => options.IDs == null || options.IDs.Count == 0 || options.IDs.Contains(id);

        var result = new PrincipalSearchResult { Users = new(), Groups = new(), UserReferences = new(), GroupReferences = new() };
        lock (Store.Sync)
        {
            if (options.IncludeUsers)
                result.Users = Store.FindUsers(null, null, null)
                    .Where(u => wanted(u.Id) && states.Contains(Enum.TryParse<UserDeletionState>(u.DeletionState, out var s) ? s : UserDeletionState.Active)
                        && matches(u.Name, u.FullName, u.EmailAddress))
                    .Select(u => new UserDetails
                    {
                        Id = u.Id, Name = u.Name, DisplayName = u.FullName ?? u.Name, LogonName = u.Fqdn ?? u.Name, FullName = u.FullName, Email = u.EmailAddress,
                        Guid = u.Guid, TenantId = u.TenantId, PrincipalType = PrincipalType.User, PrincipalSource = PrincipalSource.cyroRel,
                        Deleted = Enum.TryParse<UserDeletionState>(u.DeletionState, out var s) ? s : UserDeletionState.Active,
                    }).ToList();
            if (options.IncludeGroups)
                result.Groups = groups.Where(g => wanted(g.Id) && matches(g.Name))
                    .Select(g => new GroupDetails
                    {
                        Id = g.Id, Name = g.Name, GroupName = g.Name, DisplayName = g.Name, LogonName = g.Name, TenantId = g.TenantId,
                        PrincipalType = PrincipalType.Group, PrincipalSource = PrincipalSource.cyroRel,
                    }).ToList();
            if (options.IncludeReferences)
                result.UserReferences = groups.SelectMany(g => g.Members.Where(m => result.Users.Any(u => u.Id == m))
                    .Select(m => new UserGroupRef { TenantId = g.TenantId, UserId = m, UserName = Store.FindUser(m)?.Name, ParentGroupId = g.Id, ParentGroupName = g.Name, MemberLevel = 1 }))
                    .ToList();
        }
        return result;
    }

    private List<Group> groups => Store.AllGroups();
}

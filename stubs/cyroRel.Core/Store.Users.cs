// Stand-in for the cyroRel.Core server: users and their local login data (password hash, e-mail confirmation, lockout, second factor).
namespace cyroRel.Core;

/// <summary>A user of the Admin API (the fields of its NorneniaUser and UserDetails answers).</summary>
public class User
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string FullName { get; set; }
    public string EmailAddress { get; set; }
    public string Fqdn { get; set; }
    public Guid? Guid { get; set; }
    public int TenantId { get; set; }
    public string Language { get; set; }
    public bool IsActive { get; set; } = true;
    /// <summary>Active, Deleted or DeletedByAdmin.</summary>
    public string DeletionState { get; set; } = "Active";
}

/// <summary>The local login data of a user (UserLocalLoginInfo), kept by user id.</summary>
public class LoginInfo
{
    /// <summary>Given by the store; callers creating login data send none.</summary>
    public int? Id { get; set; }
    public int UserId { get; set; }
    public int? TenantId { get; set; }
    public bool TwoFactorEnabled { get; set; }
    public string TwoFactorKey { get; set; }
    public string LoginToken { get; set; }
    public bool EmailConfirmed { get; set; }
    public string PasswordHash { get; set; }
    public bool LockoutEnabled { get; set; }
    public DateTime? LockoutEnd { get; set; }
    public int AccessFailedCount { get; set; }
    public string SecurityStamp { get; set; }

    public LoginInfo Copy() => (LoginInfo)MemberwiseClone();
}

public partial class Store
{
    private readonly Dictionary<int, User> users = new();
    private readonly Dictionary<int, LoginInfo> loginInfos = new();
    private int lastLoginInfoId;

    private void SeedUsers(System.Text.Json.JsonElement seed)
    {
        foreach (var user in ReadList<User>(seed, "users")) users[user.Id] = user;
        foreach (var info in ReadList<LoginInfo>(seed, "loginInfos"))
        {
            info.Id = ++lastLoginInfoId;
            loginInfos[info.UserId] = info;
        }
    }

    public User FindUser(int id)
    {
        lock (sync) return users.GetValueOrDefault(id);
    }

    /// <summary>The user matching every criterion given: account name or FQDN, GUID, e-mail address (names ignore case).</summary>
    public User FindUser(string fqdn, Guid? guid, string email)
    {
        if (fqdn == null && guid == null && email == null) return null;
        lock (sync)
        {
            return users.Values.FirstOrDefault(u =>
                (fqdn == null || string.Equals(u.Fqdn, fqdn, StringComparison.OrdinalIgnoreCase) || string.Equals(u.Name, fqdn, StringComparison.OrdinalIgnoreCase))
                && (guid == null || u.Guid == guid)
                && (email == null || string.Equals(u.EmailAddress, email, StringComparison.OrdinalIgnoreCase)));
        }
    }

    /// <summary>Users by id (all when none given), of the tenant if given, in one of the deletion states if given.</summary>
    public List<User> FindUsers(ICollection<int> ids, int? tenantId, ICollection<string> deletionStates)
    {
        lock (sync)
        {
            return users.Values.Where(u => (ids == null || ids.Count == 0 || ids.Contains(u.Id))
                    && (tenantId == null || u.TenantId == tenantId)
                    && (deletionStates == null || deletionStates.Count == 0 || deletionStates.Contains(u.DeletionState)))
                .OrderBy(u => u.Id).ToList();
        }
    }

    public LoginInfo GetLoginInfo(int userId)
    {
        lock (sync) return loginInfos.GetValueOrDefault(userId)?.Copy();
    }

    /// <summary>The new login data of a user; null when the user is unknown or already has some.</summary>
    public LoginInfo CreateLoginInfo(LoginInfo info)
    {
        lock (sync)
        {
            if (!users.ContainsKey(info.UserId) || loginInfos.ContainsKey(info.UserId)) return null;
            var created = info.Copy();
            created.Id = ++lastLoginInfoId;
            loginInfos[created.UserId] = created;
            return created.Copy();
        }
    }

    /// <summary>Applies the change to the user's login data; null when the user has none. A change that throws leaves the data as it was.</summary>
    public LoginInfo UpdateLoginInfo(int userId, Action<LoginInfo> change)
    {
        lock (sync)
        {
            if (!loginInfos.TryGetValue(userId, out var current)) return null;
            var changed = current.Copy();
            change(changed);
            loginInfos[userId] = changed;
            return changed.Copy();
        }
    }
}

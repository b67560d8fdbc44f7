/*
 * Implements IAdminRepository in memory for identity server tests. Users and their local login
 * info live in two dictionaries keyed by user id. Registration and password-reset mails are
 * recorded as (user, link) pairs instead of being sent. Lookups that find nothing fail their task,
 * setters change the stored login info in place and return it, and group checks and plain mails
 * throw NotSupportedException. A test must add login info for an id before any setter for it is
 * used.
 */
using cyroRel.Core.AdminAPI.ClientSDK;
using cyroRel.Core.AdminAPI.Model;

namespace cyroRel.Web.IdentityServer.Tests;

/// <summary>In-memory stand-in for the Admin API behind IAdminRepository (test host only).</summary>
public class FakeAdminRepository : IAdminRepository
{
    public Dictionary<int, NorneniaUser> Users { get; } = new();
    public Dictionary<int, UserLocalLoginInfo> Infos { get; } = new();
    /// <summary>Registration and reset mails asked for: the user and the link in the mail.</summary>
    public List<(NorneniaUser User, string Link)> Mails { get; } = new();

    /// <summary>
    /// A missing user is reported as a faulted task rather than a null result, so the failure
    /// appears when the caller awaits.
    /// </summary>
    private Task<NorneniaUser> found(NorneniaUser? user) =>
        user == null ? Task.FromException<NorneniaUser>(new Exception("not found")) : Task.FromResult(user);

    /// <summary>
    /// Shared by every login-info getter and setter. An unknown id throws synchronously from the
    /// calling method, before any task exists.
    /// </summary>
    private UserLocalLoginInfo info(int id)
    {
        if (!Infos.TryGetValue(id, out var i)) throw new Exception("no login info");
        return i;
    }

    /// <summary>
    /// Stores or replaces the info under its UserId. A null UserId throws at the Value access.
    /// </summary>
    public Task<UserLocalLoginInfo> CreateUserLocalLoginInfoAsync(UserLocalLoginInfo i) { Infos[i.UserId!.Value] = i; return Task.FromResult(i); }
    public Task<NorneniaUser> GetUserByIdAsync(int id) => found(Users.GetValueOrDefault(id));
    /// <summary>
    /// Name and email are compared exactly. If several users match, the first in dictionary
    /// enumeration order wins.
    /// </summary>
    public Task<NorneniaUser> FindUserByNameAsync(string name) => found(Users.Values.FirstOrDefault(u => u.Name == name));
    public Task<NorneniaUser> FindUserByEmailAsync(string email) => found(Users.Values.FirstOrDefault(u => u.EmailAddress == email));
    public Task<UserLocalLoginInfo> GetUserLocalLoginInfoAsync(int id) => Task.FromResult(info(id));
    public Task<UserLocalLoginInfo> SetTwoFactorEnabledAsync(int id, bool v) { info(id).TwoFactorEnabled = v; return Task.FromResult(info(id)); }
    public Task<UserLocalLoginInfo> SetTwoFactorKeyAsync(int id, string v) { info(id).TwoFactorKey = v; return Task.FromResult(info(id)); }
    public Task<UserLocalLoginInfo> SetLoginToken(int id, string v) { info(id).LoginToken = v; return Task.FromResult(info(id)); }
    public Task<UserLocalLoginInfo> SetEmailConfirmedAsync(int id, bool v) { info(id).EmailConfirmed = v; return Task.FromResult(info(id)); }
    public Task<UserLocalLoginInfo> SetPasswordHashAsync(int id, string v) { info(id).PasswordHash = v; return Task.FromResult(info(id)); }
    /// <summary>
    /// Writes both lockout fields. end defaults to null, which clears any earlier lockout end.
    /// </summary>
    public Task<UserLocalLoginInfo> SetLockoutAsync(int id, bool enabled = true, DateTime? end = null) { info(id).LockoutEnabled = enabled; info(id).LockoutEnd = end; return Task.FromResult(info(id)); }
    public Task<UserLocalLoginInfo> SetAccessFailedCount(int id, int v) { info(id).AccessFailedCount = v; return Task.FromResult(info(id)); }
    public Task<UserLocalLoginInfo> SetSecurityStampAsync(int id, string v) { info(id).SecurityStamp = v; return Task.FromResult(info(id)); }
    public Task<bool> IsUserInGroupsAsync(int userId, int[] groupIds) => throw new NotSupportedException();
    public Task<bool> IsUserGroupDistinctAsync(int[] userIds, int[] groupIds) => throw new NotSupportedException();
    public Task<Guid> SendEmailAsync(NorneniaUser user, string subject, string message) => throw new NotSupportedException();
    public Task<Guid> SendForgotPasswordMail(NorneniaUser user, string resetLink, string hostName, string contactUrl, string contactEmail, string contactText) => mail(user, resetLink);
    public Task<Guid> SendRegistrationMail(NorneniaUser user, string registrationLink, string hostName, string contactUrl, string contactEmail, string contactText, string? culture = null) => mail(user, registrationLink);

    private Task<Guid> mail(NorneniaUser user, string link)
    {
        // Adding under a lock on the list keeps concurrent mail calls from interleaving their
        // writes. Each call returns a fresh Guid.
        lock (Mails) Mails.Add((user, link));
        return Task.FromResult(Guid.NewGuid());
    }
}

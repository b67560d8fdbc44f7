/*
 * Backs ASP.NET Identity's UserManager with the Admin API, reached through IAdminRepository. Users
 * are found by id, name or e-mail, and any lookup failure becomes null. Name and e-mail setters
 * change only the user object in memory. Every read of login data goes through getLoginInfoAsync,
 * which caches the record per user id in _loginInfos for the life of this store object. Every
 * write goes through updateLoginInfoAsync, which makes sure a record exists, calls the repository
 * and caches what it returns. NorneniaLookupNormalizer leaves names and addresses as typed before
 * they reach the Find methods.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Core.AdminAPI.ClientSDK;
using cyroRel.Core.AdminAPI.Model;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Logging;

namespace cyroRel.Web.IdentityServer.Helpers
{
    /// <summary>
    /// The ASP.NET Identity user store of the sign-in server: users
    /// and their local login data (password hash, e-mail confirmation, lockout, second factor and its
    /// authenticator key, security stamp) live in the cyroRel Admin API and are read and written
    /// through <see cref="IAdminRepository"/>. Users are created and deleted in the Admin API, not here.
    /// Every change is written at once, so <see cref="UpdateAsync"/> has nothing left to do.
    /// </summary>
    public class NorneniaUserStore :
        IUserPasswordStore<NorneniaUser>,
        IUserEmailStore<NorneniaUser>,
        IUserLockoutStore<NorneniaUser>,
        IUserTwoFactorStore<NorneniaUser>,
        IUserSecurityStampStore<NorneniaUser>,
        IUserLoginStore<NorneniaUser>,
        IUserAuthenticatorKeyStore<NorneniaUser>
    {
        private readonly IAdminRepository _repository;
        private readonly ILogger<NorneniaUserStore> _logger;
        // Login data read or written during this request, by user id.
        private readonly Dictionary<int, UserLocalLoginInfo> _loginInfos = new Dictionary<int, UserLocalLoginInfo>();

        public NorneniaUserStore(IAdminRepository repository, ILogger<NorneniaUserStore> logger)
        {
            _repository = repository;
            _logger = logger;
        }

        public void Dispose()
        {
        }

        #region users

        /// <summary>
        /// Create and delete fail with an IdentityResult instead of throwing, so UserManager
        /// reports a NotSupported error.
        /// </summary>
        public Task<IdentityResult> CreateAsync(NorneniaUser user, CancellationToken cancellationToken)
        {
            return Task.FromResult(notSupported());
        }

        public Task<IdentityResult> DeleteAsync(NorneniaUser user, CancellationToken cancellationToken)
        {
            return Task.FromResult(notSupported());
        }

        public Task<IdentityResult> UpdateAsync(NorneniaUser user, CancellationToken cancellationToken)
        {
            return Task.FromResult(IdentityResult.Success);
        }

        /// <summary>Unknown, disabled and deleted users (the repository throws for them) are not found.</summary>
        public Task<NorneniaUser> FindByIdAsync(string userId, CancellationToken cancellationToken)
        {
            // Ids are the integer form of NorneniaUser.Id; a non-numeric id such as "abc" is not
            // found and the repository is never called.
            if (!int.TryParse(userId, out int id))
            {
                return Task.FromResult<NorneniaUser>(null);
            }
            return find(() => _repository.GetUserByIdAsync(id), userId);
        }

        public Task<NorneniaUser> FindByNameAsync(string normalizedUserName, CancellationToken cancellationToken)
        {
            if (String.IsNullOrWhiteSpace(normalizedUserName))
            {
                return Task.FromResult<NorneniaUser>(null);
            }
            return find(() => _repository.FindUserByNameAsync(normalizedUserName), normalizedUserName);
        }

        public Task<NorneniaUser> FindByEmailAsync(string normalizedEmail, CancellationToken cancellationToken)
        {
            if (String.IsNullOrWhiteSpace(normalizedEmail))
            {
                return Task.FromResult<NorneniaUser>(null);
            }
            return find(() => _repository.FindUserByEmailAsync(normalizedEmail), normalizedEmail);
        }

        /// <summary>External logins are matched by e-mail address (a key with "@") or else by account name.</summary>
        public Task<NorneniaUser> FindByLoginAsync(string loginProvider, string providerKey, CancellationToken cancellationToken)
        {
            if (String.IsNullOrWhiteSpace(providerKey))
            {
                return Task.FromResult<NorneniaUser>(null);
            }
            return providerKey.Contains("@") && !providerKey.Contains("\\")
                ? FindByEmailAsync(providerKey, cancellationToken)
                : FindByNameAsync(providerKey, cancellationToken);
        }

        /// <summary>
        /// A user without an Id gives a null id string.
        /// </summary>
        public Task<string> GetUserIdAsync(NorneniaUser user, CancellationToken cancellationToken) => Task.FromResult(user.Id?.ToString());

        public Task<string> GetUserNameAsync(NorneniaUser user, CancellationToken cancellationToken) => Task.FromResult(user.Name);

        public Task SetUserNameAsync(NorneniaUser user, string userName, CancellationToken cancellationToken)
        {
            user.Name = userName;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The normalized name is simply the stored name, in line with NorneniaLookupNormalizer;
        /// setting it does nothing.
        /// </summary>
        public Task<string> GetNormalizedUserNameAsync(NorneniaUser user, CancellationToken cancellationToken) => Task.FromResult(user.Name);

        public Task SetNormalizedUserNameAsync(NorneniaUser user, string normalizedName, CancellationToken cancellationToken) => Task.CompletedTask;

        /// <summary>
        /// Linking and unlinking throw, and GetLoginsAsync always returns an empty list, because
        /// FindByLoginAsync needs no stored link.
        /// </summary>
        public Task AddLoginAsync(NorneniaUser user, UserLoginInfo login, CancellationToken cancellationToken)
        {
            throw new NotSupportedException("External logins are matched by name or e-mail and are not stored.");
        }

        public Task RemoveLoginAsync(NorneniaUser user, string loginProvider, string providerKey, CancellationToken cancellationToken)
        {
            throw new NotSupportedException("External logins are matched by name or e-mail and are not stored.");
        }

        public Task<IList<UserLoginInfo>> GetLoginsAsync(NorneniaUser user, CancellationToken cancellationToken)
        {
            return Task.FromResult<IList<UserLoginInfo>>(new List<UserLoginInfo>());
        }

        #endregion

        #region e-mail

        public Task SetEmailAsync(NorneniaUser user, string email, CancellationToken cancellationToken)
        {
            user.EmailAddress = email;
            return Task.CompletedTask;
        }

        public Task<string> GetEmailAsync(NorneniaUser user, CancellationToken cancellationToken) => Task.FromResult(user.EmailAddress);

        public Task<string> GetNormalizedEmailAsync(NorneniaUser user, CancellationToken cancellationToken) => Task.FromResult(user.EmailAddress);

        public Task SetNormalizedEmailAsync(NorneniaUser user, string normalizedEmail, CancellationToken cancellationToken) => Task.CompletedTask;

        /// <summary>
        /// Reads never create a record: a user without login data counts as unconfirmed, without a
        /// password, unlocked and with no failed accesses.
        /// </summary>
        public async Task<bool> GetEmailConfirmedAsync(NorneniaUser user, CancellationToken cancellationToken)
        {
            return (await getLoginInfoAsync(user, false))?.EmailConfirmed ?? false;
        }

        public Task SetEmailConfirmedAsync(NorneniaUser user, bool confirmed, CancellationToken cancellationToken)
        {
            return updateLoginInfoAsync(user, id => _repository.SetEmailConfirmedAsync(id, confirmed));
        }

        #endregion

        #region password

        public async Task<string> GetPasswordHashAsync(NorneniaUser user, CancellationToken cancellationToken)
        {
            return (await getLoginInfoAsync(user, false))?.PasswordHash;
        }

        /// <summary>
        /// A password exists only when the stored hash is non-empty.
        /// </summary>
        public async Task<bool> HasPasswordAsync(NorneniaUser user, CancellationToken cancellationToken)
        {
            return !String.IsNullOrEmpty(await GetPasswordHashAsync(user, cancellationToken));
        }

        /// <summary>
        /// Like every login-data setter, this creates the user's record first when there is none,
        /// through updateLoginInfoAsync.
        /// </summary>
        public Task SetPasswordHashAsync(NorneniaUser user, string passwordHash, CancellationToken cancellationToken)
        {
            return updateLoginInfoAsync(user, id => _repository.SetPasswordHashAsync(id, passwordHash));
        }

        #endregion

        #region lockout

        /// <summary>The Admin API keeps a SQL Server minimum date for "no lockout": any past date means not locked.</summary>
        public async Task<DateTimeOffset?> GetLockoutEndDateAsync(NorneniaUser user, CancellationToken cancellationToken)
        {
            var end = (await getLoginInfoAsync(user, false))?.LockoutEnd;
            if (end == null)
            {
                return null;
            }
            // An Unspecified time from the API is taken as UTC as it stands; Local and Utc times
            // are converted. So an unspecified 08:00 stays 08:00 UTC, and the offset of the result
            // is always zero.
            var utc = end.Value.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(end.Value, DateTimeKind.Utc) : end.Value.ToUniversalTime();
            return new DateTimeOffset(utc);
        }

        public async Task SetLockoutEndDateAsync(NorneniaUser user, DateTimeOffset? lockoutEnd, CancellationToken cancellationToken)
        {
            // The enabled flag is carried over so only the end changes; when no flag is known,
            // enabled is sent. A null lockoutEnd goes on as a null end.
            var info = await getLoginInfoAsync(user, true);
            await updateLoginInfoAsync(user, id => _repository.SetLockoutAsync(id, info?.LockoutEnabled ?? true, lockoutEnd?.UtcDateTime));
        }

        public async Task<int> IncrementAccessFailedCountAsync(NorneniaUser user, CancellationToken cancellationToken)
        {
            var info = await getLoginInfoAsync(user, true);
            // The new count is the cached one plus one: with a cached 2, the repository is sent 3
            // and 3 is returned. A new record starts the count from 0.
            int count = (info?.AccessFailedCount ?? 0) + 1;
            await updateLoginInfoAsync(user, id => _repository.SetAccessFailedCount(id, count));
            return count;
        }

        public Task ResetAccessFailedCountAsync(NorneniaUser user, CancellationToken cancellationToken)
        {
            return updateLoginInfoAsync(user, id => _repository.SetAccessFailedCount(id, 0));
        }

        public async Task<int> GetAccessFailedCountAsync(NorneniaUser user, CancellationToken cancellationToken)
        {
            return (await getLoginInfoAsync(user, false))?.AccessFailedCount ?? 0;
        }

        public async Task<bool> GetLockoutEnabledAsync(NorneniaUser user, CancellationToken cancellationToken)
        {
            return (await getLoginInfoAsync(user, false))?.LockoutEnabled ?? false;
        }

        public async Task SetLockoutEnabledAsync(NorneniaUser user, bool enabled, CancellationToken cancellationToken)
        {
            var info = await getLoginInfoAsync(user, true);
            // The existing lockout end is kept when only the enabled flag changes.
            await updateLoginInfoAsync(user, id => _repository.SetLockoutAsync(id, enabled, info?.LockoutEnd));
        }

        #endregion

        #region two factor and security stamp

        public Task SetTwoFactorEnabledAsync(NorneniaUser user, bool enabled, CancellationToken cancellationToken)
        {
            return updateLoginInfoAsync(user, id => _repository.SetTwoFactorEnabledAsync(id, enabled));
        }

        public async Task<bool> GetTwoFactorEnabledAsync(NorneniaUser user, CancellationToken cancellationToken)
        {
            return (await getLoginInfoAsync(user, false))?.TwoFactorEnabled ?? false;
        }

        /// <summary>The shared key of the user's authenticator app (TOTP).</summary>
        public async Task<string> GetAuthenticatorKeyAsync(NorneniaUser user, CancellationToken cancellationToken)
        {
            return (await getLoginInfoAsync(user, false))?.TwoFactorKey;
        }

        public Task SetAuthenticatorKeyAsync(NorneniaUser user, string key, CancellationToken cancellationToken)
        {
            return updateLoginInfoAsync(user, id => _repository.SetTwoFactorKeyAsync(id, key));
        }

        public Task SetSecurityStampAsync(NorneniaUser user, string stamp, CancellationToken cancellationToken)
        {
            return updateLoginInfoAsync(user, id => _repository.SetSecurityStampAsync(id, stamp));
        }

        /// <summary>
        /// Users come from the Admin API, not from UserManager.CreateAsync, so a user without a stamp
        /// gets one the first time it is asked for.
        /// </summary>
        public async Task<string> GetSecurityStampAsync(NorneniaUser user, CancellationToken cancellationToken)
        {
            var stamp = (await getLoginInfoAsync(user, false))?.SecurityStamp;
            if (String.IsNullOrEmpty(stamp))
            {
                // The new stamp is a GUID as 32 upper-case hex digits without dashes; it is
                // written before being returned, so later reads see the same value.
                stamp = Guid.NewGuid().ToString("N").ToUpperInvariant();
                await SetSecurityStampAsync(user, stamp, cancellationToken);
            }
            return stamp;
        }

        #endregion

        #region private

        private static IdentityResult notSupported()
        {
            return IdentityResult.Failed(new IdentityError { Code = "NotSupported", Description = "Users are managed in the cyroRel Admin API." });
        }

        /// <summary>
        /// Any exception from the lookup counts as not found and is logged with the key; a lookup
        /// that itself returns null also gives null.
        /// </summary>
        private async Task<NorneniaUser> find(Func<Task<NorneniaUser>> lookup, string key)
        {
            try
            {
                return await lookup();
            }
            catch (Exception e)
            {
                _logger.LogInformation(e, "{ns}: user {key} not found or not active", nameof(NorneniaUserStore), key);
                return null;
            }
        }

        /// <summary>The user's login data; with <paramref name="create"/> a missing record is created first.</summary>
        private async Task<UserLocalLoginInfo> getLoginInfoAsync(NorneniaUser user, bool create)
        {
            // A user without an Id cannot have login data, so this throws instead of querying.
            int id = user.Id ?? throw new ArgumentException("User has no id", nameof(user));
            // A cached record is returned whether or not create is set; a record found missing was
            // never cached, so the repository is asked again next time.
            if (_loginInfos.TryGetValue(id, out var info))
            {
                return info;
            }

            try
            {
                // A failing read is logged at debug level and then handled exactly like a missing
                // record.
                info = await _repository.GetUserLocalLoginInfoAsync(id);
            }
            catch (Exception e)
            {
                _logger.LogDebug(e, "{ns}: no login info for user {id}", nameof(NorneniaUserStore), id);
                info = null;
            }

            if (info == null && create)
            {
                // The new record carries the user's id and tenant and is cached like one that was
                // read.
                info = await _repository.CreateUserLocalLoginInfoAsync(new UserLocalLoginInfo { UserId = id, TenantId = user.TenantId });
            }

            if (info != null)
            {
                _loginInfos[id] = info;
            }
            return info;
        }

        private async Task updateLoginInfoAsync(NorneniaUser user, Func<int, Task<UserLocalLoginInfo>> update)
        {
            // Ensures a record exists so the repository setter has one to change; this call also
            // fills the cache.
            await getLoginInfoAsync(user, true);
            // The Id is non-null here, because getLoginInfoAsync has already thrown for a user
            // without one.
            int id = user.Id.Value;
            var result = await update(id);
            // The record the repository returns replaces the cached one; a null result drops the
            // entry, so the next read fetches it again.
            if (result != null)
            {
                _loginInfos[id] = result;
            }
            else
            {
                _loginInfos.Remove(id);
            }
        }

        #endregion
    }

    /// <summary>
    /// Names and e-mail addresses go to the Admin API as typed (it does its own matching), so
    /// UserManager's normalizing is a pass-through.
    /// </summary>
    public class NorneniaLookupNormalizer : ILookupNormalizer
    {
        /// <summary>
        /// Returning the input unchanged, null included, leaves the null and blank checks to the
        /// store's Find methods.
        /// </summary>
        public string NormalizeName(string name) => name;

        public string NormalizeEmail(string email) => email;
    }
}

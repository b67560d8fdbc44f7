/*
 * Wraps a generated users API client so that every public call goes through the inherited WithApi
 * helper. Each call gets a deferred lambda that calls the matching `_api` method, plus the public
 * method's name. Nearly every request also carries the instance's ImpersonationUser. The "Ex" and
 * "WithHttpInfo" variants return response metadata as well: the application build header or the
 * whole ApiResponse.
 */
using cyroRel.Core.API.Common;
using cyroRel.Core.AdminAPI.Model;
using cyroRel.Core.AdminAPI.Api;
using cyroRel.Core.AdminAPI.Client;
using Microsoft.Extensions.Logging;


namespace cyroRel.Core.AdminAPI.Extensions.Access;

/// <summary>
/// Represents a collection of functions to interact with the API endpoints
/// </summary>
public class UsersApi : BaseAPI<Api.IUsersApi>, IUsersApi
{
    /// <summary>
    /// Builds a fresh generated client from the same configuration that is handed to the base
    /// class, so both share one Configuration object; the token fetcher and impersonation user are
    /// optional.
    /// </summary>
    public UsersApi(ILogger log, Configuration configuration, IAccessTokenFetcher? accessTokenFetcher = null, string? impersonationUser = null) :
        base(log, configuration, new AdminAPI.Api.UsersApi(configuration), accessTokenFetcher, impersonationUser)
    {
    }

    /// <summary>
    /// Creates an instance from an existing one through the base copy constructor, supplying its
    /// own optional impersonation user.
    /// </summary>
    public UsersApi(UsersApi template, string? impersonationUser = null) : base(template, impersonationUser)
    {
    }

    /// <summary>
    /// Casts the client's configuration back to the concrete Configuration type; the cast throws if
    /// the client holds a different implementation.
    /// </summary>
    public Configuration Configuration => (Configuration)_api.Configuration;

    public Task<UserDetails> AdminWhoAmIAsync()
    {
        // The call is wrapped in a lambda, so WithApi decides when the request actually runs;
        // nameof supplies a label that survives renaming.
        return WithApi(() => AdminWhoAmIAsyncInternal(), nameof(AdminWhoAmIAsync));
    }

    public async Task<(UserDetails Response, string AppVersion)> AdminWhoAmIExAsync()
    {
        // Uses the WithHttpInfo form so response headers stay available; awaiting with
        // continueOnCapturedContext true resumes on the captured context, as a plain await would.
        var response = await WithApi(() => AdminWhoAmIAsyncInternalEx(), nameof(AdminWhoAmIExAsync)).ConfigureAwait(continueOnCapturedContext: true);

        // Takes the first value of the build header; the null-conditional plus FirstOrDefault
        // yield null when the value list is null or empty, so AppVersion may be null.
        var appVersion = response.Headers["X-Application-Build"]?.FirstOrDefault();
        var data = response.Data;
        return (data, appVersion);
    }

    public Task<UserDetails> AdminCreateUserAsync(UserDetails userDetails)
    {
        return WithApi(() => _api.AdminCreateUserAsync(ImpersonationUser, userDetails), nameof(AdminCreateUserAsync));
    }

    public Task<UserDetails> AdminGetUserAsync(int id)
    {
        return WithApi(() => _api.AdminGetUserAsync(id, ImpersonationUser), nameof(AdminGetUserAsync));
    }

    public Task<UserDetails> AdminUpdateUserAsync(int id, List<Operation> operation)
    {
        return WithApi(() => _api.AdminUpdateUserAsync(id, operation, ImpersonationUser), nameof(AdminUpdateUserAsync));
    }

    /// <summary>
    /// All three lookup criteria are optional and are forwarded as given, even when every one is
    /// null.
    /// </summary>
    public Task<cyroRel.Core.AdminAPI.Model.NorneniaUser> FindUserAsync(string fqdn = null, Guid? guid = null, string email = null)
    {
        return WithApi(() => _api.FindUserAsync(fqdn, guid, email, ImpersonationUser), nameof(FindUserAsync));
    }

    public Task<NorneniaUser> GetUserByIdAsync(int id)
    {
        return WithApi(() => _api.GetUserByIdAsync(id, ImpersonationUser), nameof(GetUserByIdAsync));
    }

    public Task<bool> DisableUserAsync(int id)
    {
        return WithApi(() => _api.DisableUserAsync(id, ImpersonationUser), nameof(DisableUserAsync));
    }

    public Task<bool> EnableUserAsync(int id)
    {
        return WithApi(() => _api.EnableUserAsync(id, ImpersonationUser), nameof(EnableUserAsync));
    }

    /// <summary>
    /// sendMail is passed through unchanged, so the caller chooses whether the server sends a
    /// registration mail.
    /// </summary>
    public Task<string> AdminRegisterUserAsync(int userId, bool sendMail)
    {
        return WithApi(() => _api.AdminRegisterUserAsync(userId, sendMail, ImpersonationUser), nameof(AdminRegisterUserAsync));
    }

    public Task<string> AdminResetPasswordAsync(int userId)
    {
        return WithApi(() => _api.AdminResetPasswordAsync(userId, ImpersonationUser), nameof(AdminResetPasswordAsync));
    }

    public Task<UserLocalLoginInfo> CreateLoginInfoAsync(UserLocalLoginInfo userLocalLoginInfo)
    {
        return WithApi(() => _api.CreateLoginInfoAsync(userLocalLoginInfo, ImpersonationUser), nameof(CreateLoginInfoAsync));
    }

    public Task<UserLocalLoginInfo> GetLoginInfoAsync(int id)
    {
        return WithApi(() => _api.GetLoginInfoAsync(id, ImpersonationUser), nameof(GetLoginInfoAsync));
    }

    public Task<List<UserLocalLoginInfo>> FindLoginInfosAsync(int tenantId)
    {
        return WithApi(() => _api.FindLoginInfosAsync(tenantId, ImpersonationUser), nameof(FindLoginInfosAsync));
    }

    /// <summary>
    /// The operation list is forwarded as-is; its order is the order the server receives the patch
    /// operations.
    /// </summary>
    public Task<UserLocalLoginInfo> UpdateLoginInfoAsync(int id, List<Operation> operation)
    {
        return WithApi(() => _api.UpdateLoginInfoAsync(id, operation, ImpersonationUser), nameof(UpdateLoginInfoAsync));
    }

    public Task<bool> DeleteLoginInfoAsync(int id)
    {
        return WithApi(() => _api.DeleteLoginInfoAsync(id, ImpersonationUser), nameof(DeleteLoginInfoAsync));
    }

    public Task<PrincipalSearchResult> FindPrincipalsAsync(PrincipalSearchOptions principalSearchOptions, int? tenantId = null)
    {
        return WithApi(() => _api.FindPrincipalsAsync(principalSearchOptions, tenantId, ImpersonationUser), nameof(FindPrincipalsAsync));
    }

    /// <summary>
    /// Unlike FindPrincipalsAsync, this returns the full ApiResponse, so callers can read the
    /// status code and headers as well as the result.
    /// </summary>
    public Task<ApiResponse<PrincipalSearchResult>> FindPrincipalsAsyncWithHttpInfo(PrincipalSearchOptions principalSearchOptions, int? tenantId = null)
    {
        return WithApi(() => _api.FindPrincipalsWithHttpInfoAsync(principalSearchOptions, tenantId, ImpersonationUser), nameof(FindPrincipalsAsyncWithHttpInfo));
    }

    /// <summary>
    /// Returns a task despite lacking the Async suffix; tenantId selects whose user principal names
    /// are fetched.
    /// </summary>
    public Task<List<string>> AdminFetchUserUPNs(int tenantId)
    {
        return WithApi(() => _api.AdminFetchUserUPNsAsync(tenantId, ImpersonationUser) , nameof(AdminFetchUserUPNs));
    }

    /// <inheritdoc />
    public Task SetPrivateUserDataAsync(string key, byte[] data)
    {
        // The byte array goes to the client unchanged under the given key; the public-data setter
        // below follows the same pattern.
        return WithApi(() => _api.SetPrivateUserDataAsync(key, data, ImpersonationUser), nameof(SetPrivateUserDataAsync));
    }

    /// <inheritdoc />
    public Task<UserDataDTO> GetPrivateUserDataAsync(string key)
    {
        return WithApi(() => _api.GetPrivateUserDataAsync(key, ImpersonationUser),
            nameof(GetPrivateUserDataAsync));
    }

    /// <inheritdoc />
    public Task DeletePrivateUserDataAsync(string key)
    {
        return WithApi(() => _api.DeletePrivateUserDataAsync(key, ImpersonationUser),
            nameof(DeletePrivateUserDataAsync));
    }

    /// <inheritdoc />
    public Task SetPublicUserDataAsync(string key, byte[] data)
    {
        return WithApi(() => _api.SetPublicUserDataAsync(key, data, ImpersonationUser), nameof(SetPublicUserDataAsync));
    }

    /// <inheritdoc />
    public Task<UserDataDTO> GetPublicUserDataAsync(string key)
    {
        return WithApi(() => _api.GetPublicUserDataAsync(key, ImpersonationUser),
            nameof(GetPublicUserDataAsync));
    }

    /// <inheritdoc />
    public Task DeletePublicUserDataAsync(string key)
    {
        return WithApi(() => _api.DeletePublicUserDataAsync(key, ImpersonationUser),
            nameof(DeletePublicUserDataAsync));
    }

    #region Overrides

    /// <summary>
    /// Private helpers keep the impersonation argument in one place for the two who-am-i entry
    /// points, which pass them to WithApi.
    /// </summary>
    private Task<UserDetails> AdminWhoAmIAsyncInternal()
    {
        return _api.AdminWhoAmIAsync(ImpersonationUser);
    }

    private Task<ApiResponse<UserDetails>> AdminWhoAmIAsyncInternalEx()
    {
        return _api.AdminWhoAmIWithHttpInfoAsync(ImpersonationUser);
    }

    #endregion
}

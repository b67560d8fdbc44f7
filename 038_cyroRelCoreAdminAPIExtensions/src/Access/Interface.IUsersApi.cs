/*
 * Defines asynchronous user administration against the endpoint in Configuration, covering
 * accounts by int id, local login info, principal search, per-tenant name lists, and keyed byte
 * data held in private and public scopes. Users come back as two different result types,
 * UserDetails or NorneniaUser, depending on the call.
 */
using cyroRel.Core.AdminAPI.Model;

namespace cyroRel.Core.AdminAPI.Extensions.Access;

public interface IUsersApi
{
    /// <summary>
    /// Gets the current associated endpoint settings specified at construction.
    /// </summary>
    /// <value>The configuration.</value>
    cyroRel.Core.AdminAPI.Client.Configuration Configuration { get; }

    System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Model.UserDetails> AdminWhoAmIAsync();

    /// <summary>
    /// Returns a named tuple that pairs the UserDetails with an AppVersion string, whereas
    /// AdminWhoAmIAsync yields the UserDetails alone.
    /// </summary>
    System.Threading.Tasks.Task<(cyroRel.Core.AdminAPI.Model.UserDetails Response, string AppVersion)> AdminWhoAmIExAsync();

    System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Model.UserDetails> AdminCreateUserAsync(cyroRel.Core.AdminAPI.Model.UserDetails userDetails);

    System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Model.UserDetails> AdminGetUserAsync(int id);


    System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Model.UserDetails> AdminUpdateUserAsync(int id, System.Collections.Generic.List<cyroRel.Core.AdminAPI.Model.Operation> operation);

    /// <summary>
    /// All three lookup keys are optional and default to null, so the caller chooses which of fqdn,
    /// guid or email to supply.
    /// </summary>
    System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Model.NorneniaUser> FindUserAsync(string fqdn = default, System.Guid? guid = default, string email = default);

    System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Model.NorneniaUser> GetUserByIdAsync(int id);

    /// <summary>
    /// Disabling and enabling each report a bool outcome for the given user id.
    /// </summary>
    System.Threading.Tasks.Task<bool> DisableUserAsync(int id);

    System.Threading.Tasks.Task<bool> EnableUserAsync(int id);

    System.Threading.Tasks.Task<string> AdminRegisterUserAsync(int userId, bool sendMail);
    System.Threading.Tasks.Task<string> AdminResetPasswordAsync(int userId);


    System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Model.UserLocalLoginInfo> CreateLoginInfoAsync(cyroRel.Core.AdminAPI.Model.UserLocalLoginInfo userLocalLoginInfo);

    System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Model.UserLocalLoginInfo> GetLoginInfoAsync(int id);

    System.Threading.Tasks.Task<List<UserLocalLoginInfo>> FindLoginInfosAsync(int tenantId);

    System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Model.UserLocalLoginInfo> UpdateLoginInfoAsync(int id, System.Collections.Generic.List<cyroRel.Core.AdminAPI.Model.Operation> operation);
    System.Threading.Tasks.Task<bool> DeleteLoginInfoAsync(int id);


    System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Model.PrincipalSearchResult> FindPrincipalsAsync(cyroRel.Core.AdminAPI.Model.PrincipalSearchOptions principalSearchOptions, int? tenantId = default);

    /// <summary>
    /// Takes the same arguments as FindPrincipalsAsync but wraps the PrincipalSearchResult in an
    /// ApiResponse instead of returning it bare.
    /// </summary>
    System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<cyroRel.Core.AdminAPI.Model.PrincipalSearchResult>> FindPrincipalsAsyncWithHttpInfo(cyroRel.Core.AdminAPI.Model.PrincipalSearchOptions principalSearchOptions, int? tenantId = default);

    System.Threading.Tasks.Task<List<string>> AdminFetchUserUPNs(int tenantId);

    /// <summary>
    /// Data is stored as raw bytes under a string key; the private and public groups mirror each
    /// other with set, get and delete.
    /// </summary>
    System.Threading.Tasks.Task SetPrivateUserDataAsync(string key, byte[] data);

    System.Threading.Tasks.Task<UserDataDTO> GetPrivateUserDataAsync(string key);

    System.Threading.Tasks.Task DeletePrivateUserDataAsync(string key);

    System.Threading.Tasks.Task SetPublicUserDataAsync(string key, byte[] data);

    System.Threading.Tasks.Task<UserDataDTO> GetPublicUserDataAsync(string key);

    System.Threading.Tasks.Task DeletePublicUserDataAsync(string key);
}

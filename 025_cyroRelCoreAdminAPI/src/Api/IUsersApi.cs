/*
 * Declares the client contract for user administration: the calling identity, user records, enable
 * and disable switches, registration and password reset calls, local login records, principal
 * search, a per-tenant list of strings, and per-user data stored as bytes under string keys. As in
 * the other API interfaces, the blocking and task-returning sets are separate and IUsersApi joins
 * them, and every call has a WithHttpInfo form returning ApiResponse around the same value.
 * Operations whose plain form returns nothing use void and Task, while their WithHttpInfo forms
 * still return ApiResponse<Object>. User and login records are keyed by int id, unlike the string
 * ids of the reminder custom actions.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Core.AdminAPI.Client;
using cyroRel.Core.AdminAPI.Model;

namespace cyroRel.Core.AdminAPI.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IUsersApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Takes no id, only the optional impersonation value, and returns the same UserDetails
        /// type as AdminGetUser, so one model serves both the calling user and a looked-up one.
        /// </summary>
        UserDetails AdminWhoAmI(string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<UserDetails> AdminWhoAmIWithHttpInfo(string xImpersonation = null);
        /// <summary>
        /// Unlike CreateReminderCustomAction, the body here is optional and comes after
        /// xImpersonation, so the signature lets a create call carry no UserDetails at all.
        /// </summary>
        UserDetails AdminCreateUser(string xImpersonation = null, UserDetails userDetails = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<UserDetails> AdminCreateUserWithHttpInfo(string xImpersonation = null, UserDetails userDetails = null);
        UserDetails AdminGetUser(int id, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<UserDetails> AdminGetUserWithHttpInfo(int id, string xImpersonation = null);
        /// <summary>
        /// Updates take a List&lt;Operation&gt; rather than a full UserDetails, so a change is
        /// expressed as a sequence of operations against the int user id; the list defaults to
        /// null, and nothing in the signature fixes how a null or empty list is treated.
        /// </summary>
        UserDetails AdminUpdateUser(int id, List<Operation> operation = null, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<UserDetails> AdminUpdateUserWithHttpInfo(int id, List<Operation> operation = null, string xImpersonation = null);
        /// <summary>
        /// All three lookup keys are optional and may all be null at once; nothing in the signature
        /// requires at least one. The result type NorneniaUser differs from the UserDetails
        /// returned by the Admin calls, and GetUserById returns the same NorneniaUser type.
        /// </summary>
        NorneniaUser FindUser(string fqdn = null, Guid? guid = null, string email = null, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<NorneniaUser> FindUserWithHttpInfo(string fqdn = null, Guid? guid = null, string email = null, string xImpersonation = null);
        NorneniaUser GetUserById(int id, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<NorneniaUser> GetUserByIdWithHttpInfo(int id, string xImpersonation = null);
        /// <summary>
        /// Client settings are read by int user id and come back as a single ClientSettings object.
        /// </summary>
        ClientSettings GetUserClientSettings(int id, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<ClientSettings> GetUserClientSettingsWithHttpInfo(int id, string xImpersonation = null);
        /// <summary>
        /// Disable and Enable form a symmetric pair, both taking the int user id and returning
        /// bool.
        /// </summary>
        bool DisableUser(int id, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<bool> DisableUserWithHttpInfo(int id, string xImpersonation = null);
        bool EnableUser(int id, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<bool> EnableUserWithHttpInfo(int id, string xImpersonation = null);
        /// <summary>
        /// Both userId and sendMail are required, and sendMail is a plain bool rather than bool?,
        /// so callers must choose a value explicitly; the result is a string.
        /// </summary>
        string AdminRegisterUser(int userId, bool sendMail, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<string> AdminRegisterUserWithHttpInfo(int userId, bool sendMail, string xImpersonation = null);
        /// <summary>
        /// Takes only the user id and the optional impersonation value, and like AdminRegisterUser
        /// returns a string.
        /// </summary>
        string AdminResetPassword(int userId, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<string> AdminResetPasswordWithHttpInfo(int userId, string xImpersonation = null);
        /// <summary>
        /// Login info is a record separate from the user: create takes a whole UserLocalLoginInfo,
        /// optional and placed before xImpersonation, while UpdateLoginInfo, like AdminUpdateUser,
        /// takes a List&lt;Operation&gt; against an int id.
        /// </summary>
        UserLocalLoginInfo CreateLoginInfo(UserLocalLoginInfo userLocalLoginInfo = null, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<UserLocalLoginInfo> CreateLoginInfoWithHttpInfo(UserLocalLoginInfo userLocalLoginInfo = null, string xImpersonation = null);
        UserLocalLoginInfo GetLoginInfo(int id, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<UserLocalLoginInfo> GetLoginInfoWithHttpInfo(int id, string xImpersonation = null);
        /// <summary>
        /// Login infos are listed by a required tenantId, which here is a non-nullable int, unlike
        /// FindPrincipals where tenantId may be null.
        /// </summary>
        List<UserLocalLoginInfo> FindLoginInfos(int tenantId, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<List<UserLocalLoginInfo>> FindLoginInfosWithHttpInfo(int tenantId, string xImpersonation = null);
        UserLocalLoginInfo UpdateLoginInfo(int id, List<Operation> operation = null, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<UserLocalLoginInfo> UpdateLoginInfoWithHttpInfo(int id, List<Operation> operation = null, string xImpersonation = null);
        /// <summary>
        /// Delete returns bool, matching DeleteReminderCustomAction, and identifies the record by
        /// its int id.
        /// </summary>
        bool DeleteLoginInfo(int id, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<bool> DeleteLoginInfoWithHttpInfo(int id, string xImpersonation = null);
        /// <summary>
        /// Search options come first and are optional, and tenantId is nullable; a caller who wants
        /// to pass only xImpersonation by position must supply null for both or name the argument.
        /// </summary>
        PrincipalSearchResult FindPrincipals(PrincipalSearchOptions principalSearchOptions = null, int? tenantId = null, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<PrincipalSearchResult> FindPrincipalsWithHttpInfo(PrincipalSearchOptions principalSearchOptions = null, int? tenantId = null, string xImpersonation = null);
        /// <summary>
        /// Fetches a List&lt;string&gt; for a required int tenant id.
        /// </summary>
        List<string> AdminFetchUserUPNs(int tenantId, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<List<string>> AdminFetchUserUPNsWithHttpInfo(int tenantId, string xImpersonation = null);
        /// <summary>
        /// User data is a byte array stored under a string key, in two stores whose methods have
        /// identical shapes: Set, Get returning UserDataDTO, and Delete. The key is required while
        /// data defaults to null, so a Set call without data is legal by signature. Because Set and
        /// Delete return void, their WithHttpInfo forms return ApiResponse&lt;Object&gt; and their
        /// async forms return bare Task.
        /// </summary>
        void SetPrivateUserData(string key, byte[] data = null, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<Object> SetPrivateUserDataWithHttpInfo(string key, byte[] data = null, string xImpersonation = null);
        UserDataDTO GetPrivateUserData(string key, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<UserDataDTO> GetPrivateUserDataWithHttpInfo(string key, string xImpersonation = null);
        void DeletePrivateUserData(string key, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<Object> DeletePrivateUserDataWithHttpInfo(string key, string xImpersonation = null);
        /// <summary>
        /// The public store mirrors the private one method for method, with the same parameters and
        /// return types; a change to one set should be mirrored in the other so the two stay
        /// interchangeable for callers.
        /// </summary>
        void SetPublicUserData(string key, byte[] data = null, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<Object> SetPublicUserDataWithHttpInfo(string key, byte[] data = null, string xImpersonation = null);
        UserDataDTO GetPublicUserData(string key, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<UserDataDTO> GetPublicUserDataWithHttpInfo(string key, string xImpersonation = null);
        void DeletePublicUserData(string key, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<Object> DeletePublicUserDataWithHttpInfo(string key, string xImpersonation = null);
        #endregion Synchronous Operations
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IUsersApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// The async list follows the sync list in the same order, each member with the same
        /// parameters plus a trailing token.
        /// </summary>
        Task<UserDetails> AdminWhoAmIAsync(string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<UserDetails>> AdminWhoAmIWithHttpInfoAsync(string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<UserDetails> AdminCreateUserAsync(string xImpersonation = null, UserDetails userDetails = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<UserDetails>> AdminCreateUserWithHttpInfoAsync(string xImpersonation = null, UserDetails userDetails = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<UserDetails> AdminGetUserAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<UserDetails>> AdminGetUserWithHttpInfoAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<UserDetails> AdminUpdateUserAsync(int id, List<Operation> operation = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<UserDetails>> AdminUpdateUserWithHttpInfoAsync(int id, List<Operation> operation = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<NorneniaUser> FindUserAsync(string fqdn = null, Guid? guid = null, string email = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<NorneniaUser>> FindUserWithHttpInfoAsync(string fqdn = null, Guid? guid = null, string email = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<NorneniaUser> GetUserByIdAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<NorneniaUser>> GetUserByIdWithHttpInfoAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<ClientSettings> GetUserClientSettingsAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<ClientSettings>> GetUserClientSettingsWithHttpInfoAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<bool> DisableUserAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<bool>> DisableUserWithHttpInfoAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<bool> EnableUserAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<bool>> EnableUserWithHttpInfoAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        /// <summary>
        /// sendMail stays required in the async form, so it must be passed before any optional
        /// argument or the token.
        /// </summary>
        Task<string> AdminRegisterUserAsync(int userId, bool sendMail, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<string>> AdminRegisterUserWithHttpInfoAsync(int userId, bool sendMail, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<string> AdminResetPasswordAsync(int userId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<string>> AdminResetPasswordWithHttpInfoAsync(int userId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<UserLocalLoginInfo> CreateLoginInfoAsync(UserLocalLoginInfo userLocalLoginInfo = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<UserLocalLoginInfo>> CreateLoginInfoWithHttpInfoAsync(UserLocalLoginInfo userLocalLoginInfo = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<UserLocalLoginInfo> GetLoginInfoAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<UserLocalLoginInfo>> GetLoginInfoWithHttpInfoAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<List<UserLocalLoginInfo>> FindLoginInfosAsync(int tenantId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<List<UserLocalLoginInfo>>> FindLoginInfosWithHttpInfoAsync(int tenantId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<UserLocalLoginInfo> UpdateLoginInfoAsync(int id, List<Operation> operation = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<UserLocalLoginInfo>> UpdateLoginInfoWithHttpInfoAsync(int id, List<Operation> operation = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<bool> DeleteLoginInfoAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<bool>> DeleteLoginInfoWithHttpInfoAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<PrincipalSearchResult> FindPrincipalsAsync(PrincipalSearchOptions principalSearchOptions = null, int? tenantId = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<PrincipalSearchResult>> FindPrincipalsWithHttpInfoAsync(PrincipalSearchOptions principalSearchOptions = null, int? tenantId = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<List<string>> AdminFetchUserUPNsAsync(int tenantId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<List<string>>> AdminFetchUserUPNsWithHttpInfoAsync(int tenantId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        /// <summary>
        /// Void sync methods become plain Task here, so awaiting them yields no value; the
        /// WithHttpInfo twin is the way to get response details for these calls.
        /// </summary>
        Task SetPrivateUserDataAsync(string key, byte[] data = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<Object>> SetPrivateUserDataWithHttpInfoAsync(string key, byte[] data = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<UserDataDTO> GetPrivateUserDataAsync(string key, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<UserDataDTO>> GetPrivateUserDataWithHttpInfoAsync(string key, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task DeletePrivateUserDataAsync(string key, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<Object>> DeletePrivateUserDataWithHttpInfoAsync(string key, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task SetPublicUserDataAsync(string key, byte[] data = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<Object>> SetPublicUserDataWithHttpInfoAsync(string key, byte[] data = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<UserDataDTO> GetPublicUserDataAsync(string key, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<UserDataDTO>> GetPublicUserDataWithHttpInfoAsync(string key, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task DeletePublicUserDataAsync(string key, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<Object>> DeletePublicUserDataWithHttpInfoAsync(string key, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        #endregion Asynchronous Operations
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IUsersApi : IUsersApiSync, IUsersApiAsync
    {

    }
}

using System;
using System.Collections.Generic;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IUsersApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Create User
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userLanguage"> (optional)</param>
        /// <param name="createExternal"> (optional)</param>
        /// <param name="sendEmail"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>CreateExternalUserResultDTO</returns>
        CreateExternalUserResultDTO CreateUser(UserRequestDTO userRequestDTO, string userLanguage = default(string), bool? createExternal = default(bool?), bool? sendEmail = default(bool?), string xImpersonation = default(string));

        /// <summary>
        /// Create User
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userLanguage"> (optional)</param>
        /// <param name="createExternal"> (optional)</param>
        /// <param name="sendEmail"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of CreateExternalUserResultDTO</returns>
        ApiResponse<CreateExternalUserResultDTO> CreateUserWithHttpInfo(UserRequestDTO userRequestDTO, string userLanguage = default(string), bool? createExternal = default(bool?), bool? sendEmail = default(bool?), string xImpersonation = default(string));
        /// <summary>
        /// Delete User
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>bool</returns>
        bool DeleteUser(int id, string xImpersonation = default(string));

        /// <summary>
        /// Delete User
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of bool</returns>
        ApiResponse<bool> DeleteUserWithHttpInfo(int id, string xImpersonation = default(string));
        /// <summary>
        /// Find user by email or username
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="checkExternal"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>UserResultDTO</returns>
        UserResultDTO FindUserByName(string name, bool? checkExternal = default(bool?), string xImpersonation = default(string));

        /// <summary>
        /// Find user by email or username
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="checkExternal"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of UserResultDTO</returns>
        ApiResponse<UserResultDTO> FindUserByNameWithHttpInfo(string name, bool? checkExternal = default(bool?), string xImpersonation = default(string));
        /// <summary>
        /// Get User
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="checkExternal"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>UserResultDTO</returns>
        UserResultDTO GetUser(int id, bool? checkExternal = default(bool?), string xImpersonation = default(string));

        /// <summary>
        /// Get User
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="checkExternal"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of UserResultDTO</returns>
        ApiResponse<UserResultDTO> GetUserWithHttpInfo(int id, bool? checkExternal = default(bool?), string xImpersonation = default(string));
        /// <summary>
        /// Get user avatar
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>System.IO.Stream</returns>
        System.IO.Stream GetUserAvatar(int id, string xImpersonation = default(string));

        /// <summary>
        /// Get user avatar
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of System.IO.Stream</returns>
        ApiResponse<System.IO.Stream> GetUserAvatarWithHttpInfo(int id, string xImpersonation = default(string));
        /// <summary>
        /// Run ADSync
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="adSyncJobId"> (optional)</param>
        /// <param name="recursive"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="requestBody">Users to sync. If no users are provided the action is considered a full sync. (optional)</param>
        /// <returns>string</returns>
        string RunAdSyncJob(string adSyncJobId = default(string), bool? recursive = default(bool?), string xImpersonation = default(string), List<Guid> requestBody = default(List<Guid>));

        /// <summary>
        /// Run ADSync
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="adSyncJobId"> (optional)</param>
        /// <param name="recursive"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="requestBody">Users to sync. If no users are provided the action is considered a full sync. (optional)</param>
        /// <returns>ApiResponse of string</returns>
        ApiResponse<string> RunAdSyncJobWithHttpInfo(string adSyncJobId = default(string), bool? recursive = default(bool?), string xImpersonation = default(string), List<Guid> requestBody = default(List<Guid>));
        /// <summary>
        /// Update User
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>bool</returns>
        bool UpdateUser(int id, UserRequestDTO userRequestDTO, string xImpersonation = default(string));

        /// <summary>
        /// Update User
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of bool</returns>
        ApiResponse<bool> UpdateUserWithHttpInfo(int id, UserRequestDTO userRequestDTO, string xImpersonation = default(string));
        /// <summary>
        /// Get Logged in user
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>UserResultDTO</returns>
        UserResultDTO WhoAmI(string xImpersonation = default(string));

        /// <summary>
        /// Get Logged in user
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of UserResultDTO</returns>
        ApiResponse<UserResultDTO> WhoAmIWithHttpInfo(string xImpersonation = default(string));
        #endregion Synchronous Operations
    }
}

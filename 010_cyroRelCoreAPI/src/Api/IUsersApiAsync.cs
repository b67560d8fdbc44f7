using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IUsersApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// Create User
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userLanguage"> (optional)</param>
        /// <param name="createExternal"> (optional)</param>
        /// <param name="sendEmail"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of CreateExternalUserResultDTO</returns>
        System.Threading.Tasks.Task<CreateExternalUserResultDTO> CreateUserAsync(UserRequestDTO userRequestDTO, string userLanguage = default(string), bool? createExternal = default(bool?), bool? sendEmail = default(bool?), string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Create User
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userLanguage"> (optional)</param>
        /// <param name="createExternal"> (optional)</param>
        /// <param name="sendEmail"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of ApiResponse (CreateExternalUserResultDTO)</returns>
        System.Threading.Tasks.Task<ApiResponse<CreateExternalUserResultDTO>> CreateUserWithHttpInfoAsync(UserRequestDTO userRequestDTO, string userLanguage = default(string), bool? createExternal = default(bool?), bool? sendEmail = default(bool?), string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Delete User
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of bool</returns>
        System.Threading.Tasks.Task<bool> DeleteUserAsync(int id, string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Delete User
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        System.Threading.Tasks.Task<ApiResponse<bool>> DeleteUserWithHttpInfoAsync(int id, string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Find user by email or username
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="checkExternal"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of UserResultDTO</returns>
        System.Threading.Tasks.Task<UserResultDTO> FindUserByNameAsync(string name, bool? checkExternal = default(bool?), string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Find user by email or username
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="checkExternal"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of ApiResponse (UserResultDTO)</returns>
        System.Threading.Tasks.Task<ApiResponse<UserResultDTO>> FindUserByNameWithHttpInfoAsync(string name, bool? checkExternal = default(bool?), string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Get User
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="checkExternal"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of UserResultDTO</returns>
        System.Threading.Tasks.Task<UserResultDTO> GetUserAsync(int id, bool? checkExternal = default(bool?), string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get User
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="checkExternal"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of ApiResponse (UserResultDTO)</returns>
        System.Threading.Tasks.Task<ApiResponse<UserResultDTO>> GetUserWithHttpInfoAsync(int id, bool? checkExternal = default(bool?), string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Get user avatar
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of System.IO.Stream</returns>
        System.Threading.Tasks.Task<System.IO.Stream> GetUserAvatarAsync(int id, string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get user avatar
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of ApiResponse (System.IO.Stream)</returns>
        System.Threading.Tasks.Task<ApiResponse<System.IO.Stream>> GetUserAvatarWithHttpInfoAsync(int id, string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Run ADSync
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="adSyncJobId"> (optional)</param>
        /// <param name="recursive"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="requestBody">Users to sync. If no users are provided the action is considered a full sync. (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> RunAdSyncJobAsync(string adSyncJobId = default(string), bool? recursive = default(bool?), string xImpersonation = default(string), List<Guid> requestBody = default(List<Guid>), CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Run ADSync
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="adSyncJobId"> (optional)</param>
        /// <param name="recursive"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="requestBody">Users to sync. If no users are provided the action is considered a full sync. (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of ApiResponse (string)</returns>
        System.Threading.Tasks.Task<ApiResponse<string>> RunAdSyncJobWithHttpInfoAsync(string adSyncJobId = default(string), bool? recursive = default(bool?), string xImpersonation = default(string), List<Guid> requestBody = default(List<Guid>), CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Update User
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of bool</returns>
        System.Threading.Tasks.Task<bool> UpdateUserAsync(int id, UserRequestDTO userRequestDTO, string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Update User
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        System.Threading.Tasks.Task<ApiResponse<bool>> UpdateUserWithHttpInfoAsync(int id, UserRequestDTO userRequestDTO, string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Get Logged in user
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of UserResultDTO</returns>
        System.Threading.Tasks.Task<UserResultDTO> WhoAmIAsync(string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get Logged in user
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional)</param>
        /// <returns>Task of ApiResponse (UserResultDTO)</returns>
        System.Threading.Tasks.Task<ApiResponse<UserResultDTO>> WhoAmIWithHttpInfoAsync(string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken));
        #endregion Asynchronous Operations
    }
}

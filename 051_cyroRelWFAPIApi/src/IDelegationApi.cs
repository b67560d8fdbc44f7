using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using cyroRel.WF.API.Client;
using cyroRel.WF.Abstractions.Models;
using System.Text.Json;

namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IDelegationApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// delete 
        /// </summary>
        /// <param name="userId">FriendlyId of User to delete delegation</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns></returns>
        void DeleteUserDelegation(string userId, string apiVersion = null, string impersonationUid = null);

        /// <summary>
        /// delete 
        /// </summary>
        /// <param name="userId">FriendlyId of User to delete delegation</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> DeleteUserDelegationWithHttpInfo(string userId, string apiVersion = null, string impersonationUid = null);
        /// <summary>
        /// get 
        /// </summary>
        /// <param name="userId">User friendly id</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns>IUserDelegation</returns>
        IUserDelegation GetUserDelegation(string userId, string apiVersion = null, string impersonationUid = null);

        /// <summary>
        /// get 
        /// </summary>
        /// <param name="userId">User friendly id</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns>ApiResponse of IUserDelegation</returns>
        ApiResponse<IUserDelegation> GetUserDelegationWithHttpInfo(string userId, string apiVersion = null, string impersonationUid = null);
        /// <summary>
        /// post 
        /// </summary>

        /// <param name="userId">Friendly id of received of delegation</param>
        /// <param name="delegateUserId">Friendly id of the user delegation to</param>

        /// <param name="start">Start of the delegation</param>
        /// <param name="end">End of the delegation</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns></returns>
        void SetUserDelegation(string userId, string delegateUserId, DateTime start, DateTime end, string apiVersion = null, string impersonationUid = null);

        /// <summary>
        /// post 
        /// </summary>

        /// <param name="userId">Friendly id of received of delegation</param>
        /// <param name="delegateUserId">Friendly id of the user delegation to</param>

        /// <param name="start">Start of the delegation</param>
        /// <param name="end">End of the delegation</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> SetUserDelegationWithHttpInfo(string userId, string delegateUserId, DateTime start, DateTime end, string apiVersion = null, string impersonationUid = null);

        #endregion Synchronous Operations
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IDelegationApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// delete 
        /// </summary>
        /// <param name="userId">FriendlyId of User to delete delegation</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task DeleteUserDelegationWithConfigAsync(string userId, string apiVersion = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// delete 
        /// </summary>
        /// <param name="userId">FriendlyId of User to delete delegation</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> DeleteUserDelegationWithHttpInfoWithConfigAsync(string userId, string apiVersion = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// delete 
        /// </summary>
        /// <param name="userId">FriendlyId of User to delete delegation</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task DeleteUserDelegationAsync(string userId, string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// delete 
        /// </summary>
        /// <param name="userId">FriendlyId of User to delete delegation</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> DeleteUserDelegationWithHttpInfoAsync(string userId, string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        /// <summary>
        /// get 
        /// </summary>
        /// <param name="userId">User friendly id</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of IUserDelegation</returns>
        System.Threading.Tasks.Task<IUserDelegation> GetUserDelegationWithConfigAsync(string userId, string apiVersion = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// get 
        /// </summary>
        /// <param name="userId">User friendly id</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse (IUserDelegation)</returns>
        System.Threading.Tasks.Task<ApiResponse<IUserDelegation>> GetUserDelegationWithHttpInfoWithConfigAsync(string userId, string apiVersion = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// get 
        /// </summary>
        /// <param name="userId">User friendly id</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of IUserDelegation</returns>
        System.Threading.Tasks.Task<IUserDelegation> GetUserDelegationAsync(string userId, string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// get 
        /// </summary>
        /// <param name="userId">User friendly id</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse (IUserDelegation)</returns>
        System.Threading.Tasks.Task<ApiResponse<IUserDelegation>> GetUserDelegationWithHttpInfoAsync(string userId, string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        /// <summary>
        /// post 
        /// </summary>
        /// <param name="userId">Friendly id of received of delegation</param>
        /// <param name="delegateUserId">Friendly id of the user delegation to</param>
        /// <param name="start">Start of the delegation</param>
        /// <param name="end">End of the delegation</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task SetUserDelegationWithConfigAsync(string userId, string delegateUserId, DateTime start, DateTime end, string apiVersion = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// post 
        /// </summary>
        /// <param name="userId">Friendly id of received of delegation</param>
        /// <param name="delegateUserId">Friendly id of the user delegation to</param>
        /// <param name="start">Start of the delegation</param>
        /// <param name="end">End of the delegation</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> SetUserDelegationWithHttpInfoWithConfigAsync(string userId, string delegateUserId, DateTime start, DateTime end, string apiVersion = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// post 
        /// </summary>

        /// <param name="userId">Friendly id of received of delegation</param>
        /// <param name="start">Start of the delegation</param>
        /// <param name="end">End of the delegation</param>
        /// <param name="delegateUserId">Friendly id of the user delegation to</param>
        /// <param name="apiVersion">service version</param>

        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task SetUserDelegationAsync(string userId, string delegateUserId, DateTime start, DateTime end, string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// post 
        /// </summary>

        /// <param name="userId">Friendly id of received of delegation</param>
        /// <param name="start">Start of the delegation</param>
        /// <param name="end">End of the delegation</param>
        /// <param name="delegateUserId">Friendly id of the user delegation to</param>
        /// <param name="apiVersion">service version</param>

        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> SetUserDelegationWithHttpInfoAsync(string userId, string delegateUserId, DateTime start, DateTime end, string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        #endregion Asynchronous Operations
    }    
}

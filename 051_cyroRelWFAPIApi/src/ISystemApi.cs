using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using cyroRel.WF.API.Client;
using cyroRel.WF.Abstractions.DTO;


namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ISystemApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// get 
        /// </summary>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns>List&lt;WellKnownUriDTO&gt;</returns>
        List<WellKnownUriDTO> GetWellKnownUris(string apiVersion = null, string impersonationUid = null);

        /// <summary>
        /// get 
        /// </summary>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns>ApiResponse of List&lt;WellKnownUriDTO&gt;</returns>
        ApiResponse<List<WellKnownUriDTO>> GetWellKnownUrisWithHttpInfo(string apiVersion = null, string impersonationUid = null);

        #endregion Synchronous Operations
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ISystemApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// get 
        /// </summary>
        /// <param name="apiVersion">service version</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of List&lt;WellKnownUriDTO&gt;</returns>
        System.Threading.Tasks.Task<List<WellKnownUriDTO>> GetWellKnownUrisWithConfigAsync(string apiVersion = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// get 
        /// </summary>
        /// <param name="apiVersion">service version</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse (List&lt;WellKnownUriDTO&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<WellKnownUriDTO>>> GetWellKnownUrisWithHttpInfoWithConfigAsync(string apiVersion = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// get 
        /// </summary>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of List&lt;WellKnownUriDTO&gt;</returns>
        System.Threading.Tasks.Task<List<WellKnownUriDTO>> GetWellKnownUrisAsync(string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// get 
        /// </summary>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse (List&lt;WellKnownUriDTO&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<WellKnownUriDTO>>> GetWellKnownUrisWithHttpInfoAsync(string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        #endregion Asynchronous Operations
    }    
}

using System;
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
    public interface IDiagnosticApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Get diagnostic information 
        /// </summary>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns>DiagnosticInfoDTO</returns>
        DiagnosticInfoDTO GetDiagnostics(string apiVersion = null, string impersonationUid = null);

        /// <summary>
        /// Get diagnostic information 
        /// </summary>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns>ApiResponse of DiagnosticInfoDTO</returns>
        ApiResponse<DiagnosticInfoDTO> GetDiagnosticsWithHttpInfo(string apiVersion = null, string impersonationUid = null);
        /// <summary>
        /// Get features flags 
        /// </summary>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns>DiagnosticPartsInfoDTO</returns>
        DiagnosticPartsInfoDTO GetFeatures(string apiVersion = null, string impersonationUid = null);

        /// <summary>
        /// Get features flags 
        /// </summary>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns>ApiResponse of DiagnosticPartsInfoDTO</returns>
        ApiResponse<DiagnosticPartsInfoDTO> GetFeaturesWithHttpInfo(string apiVersion = null, string impersonationUid = null);

        #endregion Synchronous Operations
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IDiagnosticApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// Get diagnostic information 
        /// </summary>
        /// <param name="apiVersion">service version</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of DiagnosticInfoDTO</returns>
        System.Threading.Tasks.Task<DiagnosticInfoDTO> GetDiagnosticsWithConfigAsync(string apiVersion = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Get diagnostic information 
        /// </summary>
        /// <param name="apiVersion">service version</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse (DiagnosticInfoDTO)</returns>
        System.Threading.Tasks.Task<ApiResponse<DiagnosticInfoDTO>> GetDiagnosticsWithHttpInfoWithConfigAsync(string apiVersion = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Get diagnostic information 
        /// </summary>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of DiagnosticInfoDTO</returns>
        System.Threading.Tasks.Task<DiagnosticInfoDTO> GetDiagnosticsAsync(string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Get diagnostic information 
        /// </summary>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse (DiagnosticInfoDTO)</returns>
        System.Threading.Tasks.Task<ApiResponse<DiagnosticInfoDTO>> GetDiagnosticsWithHttpInfoAsync(string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        /// <summary>
        /// Get features flags 
        /// </summary>
        /// <param name="apiVersion">service version</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of DiagnosticPartsInfoDTO</returns>
        System.Threading.Tasks.Task<DiagnosticPartsInfoDTO> GetFeaturesWithConfigAsync(string apiVersion = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Get features flags 
        /// </summary>
        /// <param name="apiVersion">service version</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse (DiagnosticPartsInfoDTO)</returns>
        System.Threading.Tasks.Task<ApiResponse<DiagnosticPartsInfoDTO>> GetFeaturesWithHttpInfoWithConfigAsync(string apiVersion = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Get features flags 
        /// </summary>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of DiagnosticPartsInfoDTO</returns>
        System.Threading.Tasks.Task<DiagnosticPartsInfoDTO> GetFeaturesAsync(string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Get features flags 
        /// </summary>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse (DiagnosticPartsInfoDTO)</returns>
        System.Threading.Tasks.Task<ApiResponse<DiagnosticPartsInfoDTO>> GetFeaturesWithHttpInfoAsync(string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        #endregion Asynchronous Operations
    }    
}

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
    public interface IRawSearchApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// search 
        /// </summary>
       /// <param name="apiVersion">service version</param>
        /// <param name="terms">Lucene raw query</param>
        /// <param name="status"> (optional)</param>
        /// <param name="type">workflow subject type</param>
        /// <param name="createdFrom">workflow create start date</param>
        /// <param name="createdTo">workflow create end date</param>
        /// <param name="skip">skip n items</param>
        /// <param name="take">take n items</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns>WorkflowSearchResultPageDTO</returns>
        WorkflowSearchResultPageDTO SearchWorkflows(string terms = null, WorkflowCoreStatusDTO? status = default(WorkflowCoreStatusDTO?), string type = null, DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), int? skip = default(int?), int? take = default(int?), string apiVersion = null, string impersonationUid = null);

        /// <summary>
        /// search 
        /// </summary>
       /// <param name="apiVersion">service version</param>
        /// <param name="terms">Lucene raw query</param>
        /// <param name="status"> (optional)</param>
        /// <param name="type">workflow subject type</param>
        /// <param name="createdFrom">workflow create start date</param>
        /// <param name="createdTo">workflow create end date</param>
        /// <param name="skip">skip n items</param>
        /// <param name="take">take n items</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns>ApiResponse of WorkflowSearchResultPageDTO</returns>
        ApiResponse<WorkflowSearchResultPageDTO> SearchWorkflowsWithHttpInfo(string terms = null, WorkflowCoreStatusDTO? status = default(WorkflowCoreStatusDTO?), string type = null, DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), int? skip = default(int?), int? take = default(int?), string apiVersion = null, string impersonationUid = null);

        #endregion Synchronous Operations
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IRawSearchApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// search 
        /// </summary>
        /// <param name="terms">Lucene raw query</param>
        /// <param name="status"> (optional)</param>
        /// <param name="type">workflow subject type</param>
        /// <param name="createdFrom">workflow create start date</param>
        /// <param name="createdTo">workflow create end date</param>
        /// <param name="skip">skip n items</param>
        /// <param name="take">take n items</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of WorkflowSearchResultPageDTO</returns>
        System.Threading.Tasks.Task<WorkflowSearchResultPageDTO> SearchWorkflowsWithConfigAsync(string terms = null, WorkflowCoreStatusDTO? status = default(WorkflowCoreStatusDTO?), string type = null, DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), int? skip = default(int?), int? take = default(int?), string apiVersion = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// search 
        /// </summary>
        /// <param name="terms">Lucene raw query</param>
        /// <param name="status"> (optional)</param>
        /// <param name="type">workflow subject type</param>
        /// <param name="createdFrom">workflow create start date</param>
        /// <param name="createdTo">workflow create end date</param>
        /// <param name="skip">skip n items</param>
        /// <param name="take">take n items</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse (WorkflowSearchResultPageDTO)</returns>
        System.Threading.Tasks.Task<ApiResponse<WorkflowSearchResultPageDTO>> SearchWorkflowsWithHttpInfoWithConfigAsync(string terms = null, WorkflowCoreStatusDTO? status = default(WorkflowCoreStatusDTO?), string type = null, DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), int? skip = default(int?), int? take = default(int?), string apiVersion = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// search 
        /// </summary>
       /// <param name="apiVersion">service version</param>
        /// <param name="terms">Lucene raw query</param>
        /// <param name="status"> (optional)</param>
        /// <param name="type">workflow subject type</param>
        /// <param name="createdFrom">workflow create start date</param>
        /// <param name="createdTo">workflow create end date</param>
        /// <param name="skip">skip n items</param>
        /// <param name="take">take n items</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of WorkflowSearchResultPageDTO</returns>
        System.Threading.Tasks.Task<WorkflowSearchResultPageDTO> SearchWorkflowsAsync(string terms = null, WorkflowCoreStatusDTO? status = default(WorkflowCoreStatusDTO?), string type = null, DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), int? skip = default(int?), int? take = default(int?), string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// search 
        /// </summary>
       /// <param name="apiVersion">service version</param>
        /// <param name="terms">Lucene raw query</param>
        /// <param name="status"> (optional)</param>
        /// <param name="type">workflow subject type</param>
        /// <param name="createdFrom">workflow create start date</param>
        /// <param name="createdTo">workflow create end date</param>
        /// <param name="skip">skip n items</param>
        /// <param name="take">take n items</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse (WorkflowSearchResultPageDTO)</returns>
        System.Threading.Tasks.Task<ApiResponse<WorkflowSearchResultPageDTO>> SearchWorkflowsWithHttpInfoAsync(string terms = null, WorkflowCoreStatusDTO? status = default(WorkflowCoreStatusDTO?), string type = null, DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), int? skip = default(int?), int? take = default(int?), string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        #endregion Asynchronous Operations
    }    
}

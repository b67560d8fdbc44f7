using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using cyroRel.WF.API.Client;

namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IRawWorkflowApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// get 
        /// </summary>
       /// <param name="id">Friendly id of workflow</param>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns></returns>
        void GetWorkflow(string id, string apiVersion = null, string impersonationUid = null);

        /// <summary>
        /// get 
        /// </summary>
       /// <param name="id">Friendly id of workflow</param>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> GetWorkflowWithHttpInfo(string id, string apiVersion = null, string impersonationUid = null);
        /// <summary>
        /// post 
        /// </summary>
       /// <param name="id">Friendly id of workflow</param>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns></returns>
        void ResumeWorkflow(string id, string apiVersion = null, string impersonationUid = null);

        /// <summary>
        /// post 
        /// </summary>
       /// <param name="id">Friendly id of workflow</param>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> ResumeWorkflowWithHttpInfo(string id, string apiVersion = null, string impersonationUid = null);
        /// <summary>
        /// post 
        /// </summary>
       /// <param name="id">Friendly id of workflow definition</param>
       /// <param name="apiVersion">service version</param>

        /// <param name="requestBody">workflow initial inputs</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns></returns>
        void StartNewWorkflow(string id, string apiVersion = null, Dictionary<string, object> requestBody = null, string impersonationUid = null);

        /// <summary>
        /// post 
        /// </summary>
       /// <param name="id">Friendly id of workflow definition</param>
       /// <param name="apiVersion">service version</param>

        /// <param name="requestBody">workflow initial inputs</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> StartNewWorkflowWithHttpInfo(string id, string apiVersion = null, Dictionary<string, object> requestBody = null, string impersonationUid = null);
        /// <summary>
        /// post 
        /// </summary>
       /// <param name="id">Friendly id of workflow</param>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns></returns>
        void SuspendWorkflow(string id, string apiVersion = null, string impersonationUid = null);

        /// <summary>
        /// post 
        /// </summary>
       /// <param name="id">Friendly id of workflow</param>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> SuspendWorkflowWithHttpInfo(string id, string apiVersion = null, string impersonationUid = null);
        /// <summary>
        /// post 
        /// </summary>
       /// <param name="id">Friendly id of workflow</param>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns></returns>
        void TerminateWorkflow(string id, string apiVersion = null, string impersonationUid = null);

        /// <summary>
        /// post 
        /// </summary>
       /// <param name="id">Friendly id of workflow</param>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> TerminateWorkflowWithHttpInfo(string id, string apiVersion = null, string impersonationUid = null);

        #endregion Synchronous Operations
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IRawWorkflowApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// get 
        /// </summary>
        /// <param name="id">Friendly id of workflow</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task GetWorkflowWithConfigAsync(string id, string apiVersion = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// get 
        /// </summary>
        /// <param name="id">Friendly id of workflow</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> GetWorkflowWithHttpInfoWithConfigAsync(string id, string apiVersion = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// get 
        /// </summary>
       /// <param name="id">Friendly id of workflow</param>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task GetWorkflowAsync(string id, string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// get 
        /// </summary>
       /// <param name="id">Friendly id of workflow</param>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> GetWorkflowWithHttpInfoAsync(string id, string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        /// <summary>
        /// post 
        /// </summary>
        /// <param name="id">Friendly id of workflow</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task ResumeWorkflowWithConfigAsync(string id, string apiVersion = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// post 
        /// </summary>
        /// <param name="id">Friendly id of workflow</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> ResumeWorkflowWithHttpInfoWithConfigAsync(string id, string apiVersion = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// post 
        /// </summary>
       /// <param name="id">Friendly id of workflow</param>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task ResumeWorkflowAsync(string id, string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// post 
        /// </summary>
       /// <param name="id">Friendly id of workflow</param>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> ResumeWorkflowWithHttpInfoAsync(string id, string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        /// <summary>
        /// post 
        /// </summary>
        /// <param name="id">Friendly id of workflow definition</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="requestBody">workflow initial inputs</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task StartNewWorkflowWithConfigAsync(string id, string apiVersion = null, Dictionary<string, object> requestBody = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// post 
        /// </summary>
        /// <param name="id">Friendly id of workflow definition</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="requestBody">workflow initial inputs</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> StartNewWorkflowWithHttpInfoWithConfigAsync(string id, string apiVersion = null, Dictionary<string, object> requestBody = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// post 
        /// </summary>
       /// <param name="id">Friendly id of workflow definition</param>
       /// <param name="apiVersion">service version</param>

        /// <param name="requestBody">workflow initial inputs</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task StartNewWorkflowAsync(string id, string apiVersion = null, Dictionary<string, object> requestBody = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// post 
        /// </summary>
       /// <param name="id">Friendly id of workflow definition</param>
       /// <param name="apiVersion">service version</param>

        /// <param name="requestBody">workflow initial inputs</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> StartNewWorkflowWithHttpInfoAsync(string id, string apiVersion = null, Dictionary<string, object> requestBody = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        /// <summary>
        /// post 
        /// </summary>
        /// <param name="id">Friendly id of workflow</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task SuspendWorkflowWithConfigAsync(string id, string apiVersion = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// post 
        /// </summary>
        /// <param name="id">Friendly id of workflow</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> SuspendWorkflowWithHttpInfoWithConfigAsync(string id, string apiVersion = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// post 
        /// </summary>
       /// <param name="id">Friendly id of workflow</param>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task SuspendWorkflowAsync(string id, string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// post 
        /// </summary>
       /// <param name="id">Friendly id of workflow</param>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> SuspendWorkflowWithHttpInfoAsync(string id, string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        /// <summary>
        /// post 
        /// </summary>
        /// <param name="id">Friendly id of workflow</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task TerminateWorkflowWithConfigAsync(string id, string apiVersion = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// post 
        /// </summary>
        /// <param name="id">Friendly id of workflow</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> TerminateWorkflowWithHttpInfoWithConfigAsync(string id, string apiVersion = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// post 
        /// </summary>
       /// <param name="id">Friendly id of workflow</param>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task TerminateWorkflowAsync(string id, string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// post 
        /// </summary>
       /// <param name="id">Friendly id of workflow</param>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> TerminateWorkflowWithHttpInfoAsync(string id, string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        #endregion Asynchronous Operations
    }    
}

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Polly;

using cyroRel.WF.API.Client;
using cyroRel.WF.Abstractions.DTO;
using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.BusinessProcessFlow.Abstractions;

namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IWorkflowAdminApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="persistenceSearchRequestDTO"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of FindWorkflowsResultDTO</returns>
        System.Threading.Tasks.Task<FindWorkflowsResultDTO> FindWorkflowsAsync(string apiVersion = default, PersistenceSearchRequestDTO persistenceSearchRequestDTO = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));


        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="persistenceSearchRequestDTO"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (FindWorkflowsResultDTO)</returns>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<FindWorkflowsResultDTO>> FindWorkflowsWithHttpInfoAsync(string apiVersion = default, PersistenceSearchRequestDTO persistenceSearchRequestDTO = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="wfId"></param>
        /// <param name="stepId"> (optional)</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;IWorkflowAction&gt;</returns>
        System.Threading.Tasks.Task<List<IWorkflowAction>> GetWorkflowAdminActionsAsync(string wfId, string stepId = default, string lang = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));


        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="wfId"></param>
        /// <param name="stepId"> (optional)</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;IWorkflowAction&gt;)</returns>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<IWorkflowAction>>> GetWorkflowAdminActionsWithHttpInfoAsync(string wfId, string stepId = default, string lang = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="lang"> (optional)</param>
        /// <param name="isSystem"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;WorkflowDefinitionDTO&gt;</returns>
        System.Threading.Tasks.Task<List<WorkflowDefinitionDTO>> GetWorkflowDefinitionsAsync(string lang = default, bool? isSystem = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));


        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="lang"> (optional)</param>
        /// <param name="isSystem"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;WorkflowDefinitionDTO&gt;)</returns>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<WorkflowDefinitionDTO>>> GetWorkflowDefinitionsWithHttpInfoAsync(string lang = default, bool? isSystem = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="persistenceSearchRequestDTO"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of FindWorkflowsResultDTO</returns>
        System.Threading.Tasks.Task<FindWorkflowsResultDTO> FindWorkflowsWithConfigAsync(string apiVersion = default, PersistenceSearchRequestDTO persistenceSearchRequestDTO = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));


        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="persistenceSearchRequestDTO"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (FindWorkflowsResultDTO)</returns>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<FindWorkflowsResultDTO>> FindWorkflowsWithHttpInfoWithConfigAsync(string apiVersion = default, PersistenceSearchRequestDTO persistenceSearchRequestDTO = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="wfId"></param>
        /// <param name="stepId"> (optional)</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;IWorkflowAction&gt;</returns>
        System.Threading.Tasks.Task<List<IWorkflowAction>> GetWorkflowAdminActionsWithConfigAsync(string wfId, string stepId = default, string lang = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));


        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="wfId"></param>
        /// <param name="stepId"> (optional)</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;IWorkflowAction&gt;)</returns>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<IWorkflowAction>>> GetWorkflowAdminActionsWithHttpInfoWithConfigAsync(string wfId, string stepId = default, string lang = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="lang"> (optional)</param>
        /// <param name="isSystem"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;WorkflowDefinitionDTO&gt;</returns>
        System.Threading.Tasks.Task<List<WorkflowDefinitionDTO>> GetWorkflowDefinitionsWithConfigAsync(string lang = default, bool? isSystem = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));


        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="lang"> (optional)</param>
        /// <param name="isSystem"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;WorkflowDefinitionDTO&gt;)</returns>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<WorkflowDefinitionDTO>>> GetWorkflowDefinitionsWithHttpInfoWithConfigAsync(string lang = default, bool? isSystem = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        #endregion Asynchronous Operations
    }
}

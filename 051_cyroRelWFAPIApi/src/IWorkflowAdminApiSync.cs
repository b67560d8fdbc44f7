using System.Collections.Generic;
using cyroRel.WF.API.Client;
using cyroRel.WF.Abstractions.DTO;
using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.BusinessProcessFlow.Abstractions;

namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IWorkflowAdminApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="persistenceSearchRequestDTO"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>FindWorkflowsResultDTO</returns>
        FindWorkflowsResultDTO FindWorkflows(string apiVersion = default, PersistenceSearchRequestDTO persistenceSearchRequestDTO = default, string impersonationUid = default);

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="persistenceSearchRequestDTO"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of FindWorkflowsResultDTO</returns>
        ApiResponse<FindWorkflowsResultDTO> FindWorkflowsWithHttpInfo(string apiVersion = default, PersistenceSearchRequestDTO persistenceSearchRequestDTO = default, string impersonationUid = default);
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="wfId"></param>
        /// <param name="stepId"> (optional)</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>List&lt;IWorkflowAction&gt;</returns>
        List<IWorkflowAction> GetWorkflowAdminActions(string wfId, string stepId = default, string lang = default, string apiVersion = default, string impersonationUid = default);

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="wfId"></param>
        /// <param name="stepId"> (optional)</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of List&lt;IWorkflowAction&gt;</returns>
        ApiResponse<List<IWorkflowAction>> GetWorkflowAdminActionsWithHttpInfo(string wfId, string stepId = default, string lang = default, string apiVersion = default, string impersonationUid = default);
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="lang"> (optional)</param>
        /// <param name="isSystem"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>List&lt;WorkflowDefinitionDTO&gt;</returns>
        List<WorkflowDefinitionDTO> GetWorkflowDefinitions(string lang = default, bool? isSystem = default, string apiVersion = default, string impersonationUid = default);

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="lang"> (optional)</param>
        /// <param name="isSystem"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of List&lt;WorkflowDefinitionDTO&gt;</returns>
        ApiResponse<List<WorkflowDefinitionDTO>> GetWorkflowDefinitionsWithHttpInfo(string lang = default, bool? isSystem = default, string apiVersion = default, string impersonationUid = default);
        #endregion Synchronous Operations
    }
}

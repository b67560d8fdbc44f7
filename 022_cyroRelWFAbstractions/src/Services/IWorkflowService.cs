using cyroRel.WF.Abstractions.DTO;
using cyroRel.WF.Abstractions.Models;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.WF.Abstractions.Services
{
    /// <summary>
    /// Operations on the workflow instances owned by one definition.
    /// </summary>
    public interface IWorkflowService
    {
        /// <summary>
        /// Definition id used by OwnsWorkflow to tell whether this service is responsible for an
        /// instance.
        /// </summary>
        string WorkflowDefinitionId { get; }

        /// <summary>
        /// Get all strings of a workflow instance in the current culture language
        /// </summary>
        /// <param name="wfId">workflow id</param>
        /// <param name="lang">culture invariant lang code override</param>
        /// <returns>locale strings of the workflow</returns>
        Task<IDictionary<string, WorkflowString>> GetWorkflowStrings(string wfId, string lang = null);

        /// <summary>
        /// List the actions available for the user for a certain workflow step in the current culture language
        /// </summary>
        /// <param name="wfId">the workflow id</param>
        /// <param name="userId">user uid</param>
        /// <param name="stepId">the step id of the workflow</param>
        /// <param name="lang">culture invariant lang code override</param>
        Task<IEnumerable<WorkflowAction>> GetWorkflowActions(string wfId, string userId, string stepId, string lang = null);

        /// <summary>
        /// List the actions available for admin operations 
        /// </summary>
        /// <param name="wfId">the workflow id</param>
        /// <param name="userId">user uid</param>
        /// <param name="stepId">the step id of the workflow</param>
        /// <param name="lang">culture invariant lang code override</param>
        Task<IEnumerable<WorkflowAction>> GetWorkflowAdminActions(string wfId, string userId, string stepId, string lang = null);

        /// <summary>
        /// Checks if the current instance owns the passed wf id
        /// </summary>
        Task<bool> OwnsWorkflow(string wfId);

        /// <summary>
        /// Get configuration infos for the workflows of the current instance
        /// </summary>
        Task<IEnumerable<IWorkflowInfoService>> GetWorkflowInfos();

        /// <summary>
        /// Create a workflow info object from a config
        /// </summary>
        Task<IWorkflowInfoService> CreateWorkflowInfo(INamedConfig config);

        /// <summary>
        /// Cancel a workflow
        /// </summary>
        Task<bool> CancelWorkflow(string wfId, string reason);

        /// <summary>
        /// Disable a single item uri within a workflow
        /// </summary>
        Task<bool> DisableItemUri(string wfId, string itemUri, string userId, string reason = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Enable a disabled item uri within a workflow
        /// </summary>
        Task<bool> EnableItemUri(string wfId, string itemUri, string userId, string reason = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Resumes a workflow which is suspended - this will not override a suspension by the system (where userId is null)!
        /// </summary>
        Task<bool> ResumeWorkflow(string wfId, string userId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Suspends a workflow - this will not override a suspension by the system (where userId is null)!
        /// </summary>
        Task<bool> SuspendWorkflow(string wfId, string userId, string reason = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Suspends all running workflows - this will not override a suspension by the system (where userId is null)!
        /// </summary>
        Task<int> SuspendAll(string userId, string reason = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Resumes all suspended workflows - this will not override a suspension by the system (where userId is null)!
        /// </summary>
        Task<int> ResumeAll(string userId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Starts a new workflow from a config
        /// </summary>
        Task<bool> StartWorkflow(IWorkflowStart startData, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets all workflow variants of the instance
        /// </summary>
        Task<IEnumerable<WorkflowVariantDTO>> GetWorkflowVariants(string lang, CancellationToken cancellationToken = default);

        /// <summary>
        /// Searching within workflow instances using a filter search
        /// </summary>
        Task<(long TotalCount, IEnumerable<PersistenceWorkflowInstance<object>> Schedules)> Search(string variant, IEnumerable<PersistenceSearchValueDTO> filter, IEnumerable<PersistenceSortValueDTO> sort, int skip = 0, int take = 20, CancellationToken cancellationToken = default);
    }
}

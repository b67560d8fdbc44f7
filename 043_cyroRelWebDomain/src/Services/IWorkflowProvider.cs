/*
 * One workflow source: identity and display properties, plus queries for available, new and
 * pending workflows and for the details of a single workflow. Most of the queries take a language
 * string.
 */
using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.Domain.Services
{
    public interface IWorkflowProvider
    {
        string Provider { get; }
        string Caption { get; }
        string Icon { get; }
        Task<bool> IsEnabled(CancellationToken cancellationToken = default);
        Task<IEnumerable<WorkflowDTO>> GetAvailableWorkflows(string lang, CancellationToken cancellationToken = default);
        Task<IEnumerable<WorkflowDTO>> GetNewWorkflows(string lang, string itemUri, CancellationToken cancellationToken = default);
        /// <summary>
        /// Takes no language, since it returns only a bool.
        /// </summary>
        Task<bool> HasPendingWorkflow(string itemUri, CancellationToken cancellationToken = default);
        Task<IEnumerable<WorkflowInfoDTO>> GetPendingWorkflows(string lang, string itemUri, CancellationToken cancellationToken = default);
        /// <summary>
        /// The result is nullable, so an unknown workflow id can yield null.
        /// </summary>
        Task<WorkflowInfoDTO?> GetWorkflowInfo(string lang, string workflowId, CancellationToken cancellationToken = default);
    }
}

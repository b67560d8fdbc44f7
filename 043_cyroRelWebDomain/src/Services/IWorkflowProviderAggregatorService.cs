/*
 * Offers the same queries as IWorkflowProvider without its per-provider identity properties, and
 * adds GetEnabledProviders returning WorkflowProviderDTOs. IsEnabled and GetWorkflowInfo take a
 * provider string that may be null.
 */
using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.Domain.Services
{
    public interface IWorkflowProviderAggregatorService
    {
        /// <summary>
        /// provider defaults to null, so a call may name no provider at all.
        /// </summary>
        Task<bool> IsEnabled(string? provider = null, CancellationToken cancellationToken = default);
        Task<IEnumerable<WorkflowProviderDTO>> GetEnabledProviders(CancellationToken cancellationToken = default);
        Task<IEnumerable<WorkflowDTO>> GetAvailableWorkflows(string lang, CancellationToken cancellationToken = default);
        Task<IEnumerable<WorkflowDTO>> GetNewWorkflows(string lang, string itemUri, CancellationToken cancellationToken = default);
        Task<bool> HasPendingWorkflow(string itemUri, CancellationToken cancellationToken = default);
        Task<IEnumerable<WorkflowInfoDTO>> GetPendingWorkflows(string lang, string itemUri, CancellationToken cancellationToken = default);
        /// <summary>
        /// Unlike IsEnabled, provider has no default here and must be passed, even if null.
        /// </summary>
        Task<WorkflowInfoDTO?> GetWorkflowInfo(string? provider, string lang, string workflowId, CancellationToken cancellationToken = default);
    }
}

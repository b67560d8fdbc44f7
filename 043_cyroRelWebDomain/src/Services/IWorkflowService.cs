/*
 * Workflow cards as CardItemResultDTOs, and the list of workflow providers as
 * WorkflowProviderDTOs.
 */
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.Domain.Services
{
    public interface IWorkflowService
    {
        Task<IEnumerable<CardItemResultDTO>> GetWorkflowsCards(CancellationToken cancellationToken = default);
        Task<IEnumerable<WorkflowProviderDTO>> GetWorkflowProviders(CancellationToken cancellationToken = default);
    }
}

/*
 * Gives the item flow configuration for an item and builds a template form from a template type,
 * template id and item URI.
 */
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.Domain.Services
{
    public interface ITemplateService
    {
        /// <summary>
        /// The direction defaults to the in value of ItemFlowDirection.
        /// </summary>
        Task<ItemFlowsConfigDTO> GetItemFlows(
            string itemUri,
            ItemFlowConfig.ItemFlowDirection dir = ItemFlowConfig.ItemFlowDirection.@in,
            CancellationToken cancellationToken = default);
        /// <summary>
        /// tusFileId is optional and defaults to null.
        /// </summary>
        Task<FormResultDTO> GetTemplateForm(
            ItemFlowConfig.ItemFlowTemplateType templateType,
            string templateId,
            string itemUri,
            string? tusFileId = null,
            CancellationToken cancellationToken = default);
    }
}

using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Services;
using Microsoft.FeatureManagement;

namespace cyroRel.Web.Domain.Providers
{
    /// <summary>
    /// Adds HasWorkflow to ItemContextResponseDTO
    /// </summary>
    public class WorkflowContextProvider : AbstractContextProvider
    {
        /// <summary>
        /// Logger
        /// </summary>
        private static readonly Serilog.ILogger logger = Serilog.Log.ForContext<WorkflowContextProvider>();
        /// <summary>
        /// DI
        /// </summary>
        private readonly IWorkflowProviderAggregatorService workflowAggregator;
        /// <summary>
        /// DI
        /// </summary>
        private readonly IFeatureManager featureManager;
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="workflowAggregator"></param>
        /// <param name="featureManager"></param>
        public WorkflowContextProvider(IWorkflowProviderAggregatorService workflowAggregator, IFeatureManager featureManager)
        {
            this.workflowAggregator = workflowAggregator;
            this.featureManager = featureManager;
        }
        /// <summary>
        /// Determines whether this provider should be executed
        /// </summary>
        /// <param name="contexts"></param>
        /// <param name="response"></param>
        /// <returns></returns>
        public override bool ShouldProvide(ItemContexts contexts, ItemContextResponseDTO response)
        {
            // Only the requested flag decides here. The feature toggle is checked in Provide, so a
            // disabled feature still yields HasWorkflow = false rather than no key.
            return contexts.HasFlag(ItemContexts.Workflow);
        }
        /// <summary>
        /// HasWorkflow
        /// </summary>
        public override ICollection<ItemContextKey> Provides
        {
            get { return new List<ItemContextKey> { ItemContextKey.HasWorkflow }; } 
        }
        /// <summary>
        /// ItemUri
        /// </summary>
        public override ICollection<ItemContextKey> Requires
        {
            get { return new List<ItemContextKey> { ItemContextKey.ItemUri }; }
        }
        /// <summary>
        /// Actually retrieve data
        /// </summary>
        /// <param name="response"></param>
        /// <param name="request"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public override async Task<ItemContextResponseDTO> Provide(ItemContextResponseDTO response, ItemContextRequestDTO request, CancellationToken cancellationToken = default)
        {
            // Base validation throws if ItemUri is absent, before any logging or lookup.
            response = await base.Provide(response, request, cancellationToken);
            logger.LogTrace("{ns}.{method} Provide hasWorkflow", "WorkflowContextProvider", "Provide");
            // The && short-circuits: when the workflowService feature is off, the aggregator is
            // never called and HasWorkflow is false. Swapping the operands would query pending
            // workflows even while the feature is disabled.
            response[ItemContextKey.HasWorkflow] = await featureManager.IsEnabledAsync(FeatureToggle.workflowService.ToString())
                && await workflowAggregator.HasPendingWorkflow(response.GetValueAs<string>(ItemContextKey.ItemUri), cancellationToken);
            return response;
        }
    }
}

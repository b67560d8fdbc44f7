/*
 * Hands out one lazily built client per API area, each pointed at the single Configuration fixed
 * at construction. The first constructor takes the caller's configuration as it is. The second
 * builds one from a base URL and an optional key and merges it with the global configuration. Each
 * property creates its client on first read, passing the base path and that same configuration
 * object, and returns the same instance on later reads.
 */
using System;
using cyroRel.WF.API.Api;
using cyroRel.WF.API.Client;

namespace cyroRel.WF.API.ClientProvider
{
    /// <summary>
    /// Holds one configuration and builds each API client on first use, pointed at it.
    /// </summary>
    public class WfApiClients : IWfApiClients
    {
        private readonly Configuration config;

        public WfApiClients(Configuration configuration)
        {
            // A null configuration fails here rather than on the first client property.
            config = configuration ?? throw new ArgumentNullException(nameof(configuration));
        }

        /// <summary>
        /// The clients talk to <paramref name="cyroRelWF"/>; a non-empty <paramref name="apiKey"/> is
        /// sent as the X-APIKEY header of every call. Other settings come from
        /// GlobalConfiguration.Instance.
        /// </summary>
        public WfApiClients(string cyroRelWF, string apiKey = null)
        {
            // Whitespace-only URLs such as " " also fail, with ArgumentNullException even though
            // the argument is not null.
            if (string.IsNullOrWhiteSpace(cyroRelWF))
                throw new ArgumentNullException(nameof(cyroRelWF), "Missing cyroRelWF URL!");

            var own = new Configuration { BasePath = cyroRelWF };
            // The key test is IsNullOrEmpty, so a whitespace-only key is still stored.
            if (!string.IsNullOrEmpty(apiKey))
                own.ApiKey[cyroRel.WF.Abstractions.Models.ApiKeyConstants.ApiKeyName] = apiKey;

            // The merged result is cast to Configuration, and the cast throws if it is another
            // type. Every client built below shares this one object, so a later change to it
            // reaches all of them.
            config = (Configuration)Configuration.MergeConfigurations(GlobalConfiguration.Instance, own);
        }

        private ApprovalApi approval;
        private BusinessProcessFlowApi businessProcessFlow;
        private DelegationApi delegation;
        private DiagnosticApi diagnostic;
        private RawEventApi rawEvent;
        private RawSearchApi rawSearch;
        private RawWorkflowApi rawWorkflow;
        private SearchApi search;
        private SystemApi system;
        private WebHooksApi webHooks;
        private WorkflowAdminApi workflowAdmin;
        private WorkflowApi workflow;

        /// <summary>
        /// ??= assigns only while the field is null, so the client is built once and then reused.
        /// Every property below follows the same pattern.
        /// </summary>
        public IApprovalApi Approval => approval ??= new ApprovalApi(config.BasePath) { Configuration = config };

        public IBusinessProcessFlowApi BusinessProcessFlow => businessProcessFlow ??= new BusinessProcessFlowApi(config.BasePath) { Configuration = config };

        public IDelegationApi Delegation => delegation ??= new DelegationApi(config.BasePath) { Configuration = config };

        public IDiagnosticApi Diagnostic => diagnostic ??= new DiagnosticApi(config.BasePath) { Configuration = config };

        public IRawEventApi RawEvent => rawEvent ??= new RawEventApi(config.BasePath) { Configuration = config };

        public IRawSearchApi RawSearch => rawSearch ??= new RawSearchApi(config.BasePath) { Configuration = config };

        public IRawWorkflowApi RawWorkflow => rawWorkflow ??= new RawWorkflowApi(config.BasePath) { Configuration = config };

        public ISearchApi Search => search ??= new SearchApi(config.BasePath) { Configuration = config };

        public ISystemApi System => system ??= new SystemApi(config.BasePath) { Configuration = config };

        public IWebHooksApi WebHooks => webHooks ??= new WebHooksApi(config.BasePath) { Configuration = config };

        public IWorkflowAdminApi WorkflowAdmin => workflowAdmin ??= new WorkflowAdminApi(config.BasePath) { Configuration = config };

        public IWorkflowApi Workflow => workflow ??= new WorkflowApi(config.BasePath) { Configuration = config };
    }
}

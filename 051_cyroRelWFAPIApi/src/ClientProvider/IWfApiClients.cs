using cyroRel.WF.API.Api;

namespace cyroRel.WF.API.ClientProvider
{
    /// <summary>
    /// One client per area of the cyroRel.WF REST API, all sharing one configuration (the web
    /// server's cyroRelWorkflowProvider uses Workflow and WebHooks).
    /// </summary>
    public interface IWfApiClients
    {
        IApprovalApi Approval { get; }

        IBusinessProcessFlowApi BusinessProcessFlow { get; }

        IDelegationApi Delegation { get; }

        IDiagnosticApi Diagnostic { get; }

        IRawEventApi RawEvent { get; }

        IRawSearchApi RawSearch { get; }

        IRawWorkflowApi RawWorkflow { get; }

        ISearchApi Search { get; }

        ISystemApi System { get; }

        IWebHooksApi WebHooks { get; }

        IWorkflowAdminApi WorkflowAdmin { get; }

        IWorkflowApi Workflow { get; }
    }
}

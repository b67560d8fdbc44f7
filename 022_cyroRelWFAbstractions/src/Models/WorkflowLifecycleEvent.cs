using System;

namespace cyroRel.WF.Abstractions.Models
{
    /// <summary>
    /// A raw lifecycle event of a workflow instance in the workflow engine, carried by the raw webhooks
    /// (RawWorkflowWebHookData, RawApprovalWebHookData). Those report the runtime type name of the
    /// event, so the engine's specific events derive from it.
    /// </summary>
    public class WorkflowLifecycleEvent
    {
        public DateTime EventTimeUtc { get; set; }

        public string WorkflowInstanceId { get; set; }

        public string WorkflowDefinitionId { get; set; }

        public int Version { get; set; }

        public string Reference { get; set; }
    }
}

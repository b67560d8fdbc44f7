using System;

namespace cyroRel.WF.Abstractions.Models
{
    /// <summary>
    /// The class behind <see cref="IWorkflowAction"/>: an action a
    /// workflow step offers to a user, as the WF service returns it (Workflow/{id}/actions,
    /// BusinessProcessFlow/{flowId}/{taskId}/actions) and as step infos and approval DTOs carry it.
    /// </summary>
    public class WorkflowAction : IWorkflowAction
    {
        public string Name { get; set; }
        public string Icon { get; set; }
        public string Caption { get; set; }
        public string Description { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public string Color { get; set; }
        public Uri Page { get; set; }
        public EmbeddingInfo EmbeddingInfo { get; set; }
    }
}

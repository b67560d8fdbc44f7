/*
 * Describes how a flow reacts when a task ends: the reaction, the status given to the task, an
 * optional target and an item status attribute value.
 */
using cyroRel.WF.BusinessProcessFlow.Abstractions.Models;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Config
{
    public class FlowReactionConfig
    {
        public FlowReactionConfig()
        { }

        public FlowReactionConfig(TaskReactionType action)
        {
            Action = action;
        }

        public FlowReactionConfig(TaskReactionType action, FlowTaskStatus newStatus)
        {
            Action = action;
            Status = newStatus;
        }

        /// <summary>
        /// The parameterless and one-argument constructors keep these defaults, Pending status and
        /// Continue action.
        /// </summary>
        public FlowTaskStatus Status { get; set; } = FlowTaskStatus.Pending;

        public TaskReactionType Action { get; set; } = TaskReactionType.Continue;

        public string Target { get; set; }

        public string ItemStatusAttributeValue { get; set; }
    }
}

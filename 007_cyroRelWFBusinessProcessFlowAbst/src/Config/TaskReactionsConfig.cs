/*
 * Default reactions for the three ways a task can end.
 */
using cyroRel.WF.BusinessProcessFlow.Abstractions.Models;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Config
{
    public class TaskReactionsConfig
    {
        /// <summary>
        /// Complete continues the flow; cancel and timeout both cancel the flow, each marking the
        /// task with its own status.
        /// </summary>
        public FlowReactionConfig Complete { get; set; } = new FlowReactionConfig(TaskReactionType.Continue, FlowTaskStatus.Complete);
        public FlowReactionConfig Cancel { get; set; } = new FlowReactionConfig(TaskReactionType.CancelFlow, FlowTaskStatus.Cancel);
        public FlowReactionConfig TimeOut { get; set; } = new FlowReactionConfig(TaskReactionType.CancelFlow, FlowTaskStatus.TimedOut);
    }
}

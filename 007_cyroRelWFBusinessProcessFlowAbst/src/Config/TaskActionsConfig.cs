/*
 * Groups a task's complete and cancel action settings with flags for the forward, reserve, inquiry
 * and add-items actions, all off by default.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Config
{
    public class TaskActionsConfig
    {
        public TaskActionConfig Complete { get; set; } = new TaskActionConfig();

        public TaskActionConfig Cancel { get; set; } = new TaskActionConfig();

        public bool AllowForward { get; set; }

        public bool AllowReserve { get; set; }

        public bool AllowInquiry { get; set; }

        public bool AllowAddItems { get; set; }

        public bool SplitUserActions { get; set; }
    }
}

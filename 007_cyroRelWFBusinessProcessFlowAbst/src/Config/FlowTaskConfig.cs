/*
 * Configures one task of a flow: its name and captions, how the assignee is found, per-task
 * notifications and item notes, timing, visibility flags, and the nested reaction, action and
 * comment settings.
 */
using System.Collections.Generic;

using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.BusinessProcessFlow.Abstractions.Models;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Config
{
    public class FlowTaskConfig
    {
        public string Name { get; set; }

        [PropertyRework(PropertyReworkType.Variable, PropertyReworkType.Localization)]
        public Dictionary<string, string> Description { get; set; }

        [PropertyRework(PropertyReworkType.Variable, PropertyReworkType.Localization)]
        public Dictionary<string, string> Caption { get; set; } = new Dictionary<string, string>();

        public TaskAssigneeType AssigneeType { get; set; }

        public string AssigneeConfig { get; set; }

        public WorkflowPrincipalRef Assignee { get; set; }

        public IList<EventNotificationConfig> Notifications { get; set; }

        public IList<EventItemNoteConfig> ItemNotes { get; set; }

        /// <summary>
        /// Timeout defaults to 168 and ReminderInterval to 24, so with both defaults seven reminder
        /// intervals fit in one timeout.
        /// </summary>
        public int Timeout { get; set; } = 168;

        public int ReminderInterval { get; set; } = 24;

        public bool ShowInquiries { get; set; }

        public bool ShowHistory { get; set; }

        /// <summary>
        /// Reactions, Actions and Comment start as new objects, so their nested settings are
        /// non-null by default.
        /// </summary>
        public TaskReactionsConfig Reactions { get; set; } = new TaskReactionsConfig();

        public TaskActionsConfig Actions { get; set; } = new TaskActionsConfig();

        public FlowTaskCommentConfig Comment { get; set; } = new FlowTaskCommentConfig();
    }
}

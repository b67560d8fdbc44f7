/*
 * Storage shape of one task definition in a flow, tied by attribute to FlowTaskConfig: texts, how
 * the assignee is chosen, time limits, reactions, user actions, per-task notifications and item
 * notes, comment settings and display switches.
 */
using System.Diagnostics.CodeAnalysis;
using cyroRel.WF.Abstractions.Attributes;
using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.BusinessProcessFlow.Abstractions.Config;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Persistence;

[ExcludeFromCodeCoverage]
[PersistenceClassFor(typeof(FlowTaskConfig))]
public class PersistedFlowTaskConfig
{
    public string? Name { get; set; }

    public Dictionary<string, string> Caption { get; set; }

    public Dictionary<string, string>? Description { get; set; }

    public TaskAssigneeType AssigneeType { get; set; }

    public string? AssigneeConfig { get; set; }

    public WorkflowPrincipalRef? Assignee { get; set; }

    /// <summary>
    /// No initializers, so both are 0 unless stored, unlike FlowTask's 168 and 24.
    /// </summary>
    public int Timeout { get; set; }
    public int ReminderInterval { get; set; }

    public PersistedTaskReactionsConfig Reactions { get; set; }

    public PersistedTaskActionsConfig? Actions { get; set; }

    public IList<PersistedEventNotificationConfig>? Notifications { get; set; }

    public IList<PersistedEventItemNoteConfig>? ItemNotes { get; set; }

    public PersistedFlowTaskCommentConfig? Comment { get; set; }

    public bool ShowInquiries { get; set; }
    public bool ShowHistory { get; set; }
}

/*
 * Storage shape of a task's user actions, tied by attribute to TaskActionsConfig: five on/off
 * switches, all false unless set, and optional settings for the complete and cancel actions.
 */
using System.Diagnostics.CodeAnalysis;
using cyroRel.WF.Abstractions.Attributes;
using cyroRel.WF.BusinessProcessFlow.Abstractions.Config;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Persistence;

[ExcludeFromCodeCoverage]
[PersistenceClassFor(typeof(TaskActionsConfig))]
public class PersistedTaskActionsConfig
{
    public bool AllowForward { get; set; }
    public bool AllowReserve { get; set; }
    public bool AllowInquiry { get; set; }
    public bool AllowAddItems { get; set; }
    public bool SplitUserActions { get; set; }

    public PersistedTaskActionConfig? Complete { get; set; }

    public PersistedTaskActionConfig? Cancel { get; set; }
}

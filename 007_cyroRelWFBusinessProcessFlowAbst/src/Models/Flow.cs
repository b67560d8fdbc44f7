/*
 * Stored state of one running flow, exposed to the wider workflow system through IWorkflowData:
 * its config, items, status, ordered tasks and event log, plus values recomputed from them on each
 * read.
 */
using System.Diagnostics.CodeAnalysis;
using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.Abstractions.Services;
using cyroRel.WF.BusinessProcessFlow.Abstractions.Config;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models;

[ExcludeFromCodeCoverage]
public class Flow : IWorkflowData
{
    /// <summary>
    /// ItemUri comes first and Distinct drops repeats, e.g. ItemUri "a" with additional ["a","b"]
    /// gives ["a","b"]; with no ItemUri the additional list is returned as is, without
    /// de-duplication.
    /// </summary>
    [Obsolete("Use native Flow fields instead!")]
    public IEnumerable<string> ItemUris => (ItemUri is not null ? new[] { ItemUri }.Concat(AdditionalItemUris ?? []).Distinct() : AdditionalItemUris ?? []) ?? [];

    public string FlowId { get; set; } = string.Empty;

    public FlowConfig Config { get; set; } = new FlowConfig();

    public string VariantName => Config.Name;

    public Dictionary<string, string> Caption { get; set; } = new Dictionary<string, string>();

    public Dictionary<string, string>? Description { get; set; }

    public string? ContextData { get; set; }

    public string? Icon { get; set; }

    /// <summary>
    /// Counts every non-Pending task as done, so cancelled or timed-out ones count too: 3 tasks
    /// with 1 pending give round(2/3*100) = 67; no tasks give 0.
    /// </summary>
    public int Progress => Tasks.Count is var tCount and > 0 && (tCount - Tasks.Count(t => t.Status is FlowTaskStatus.Pending)) is var doneCount
        ? (int)Math.Round((float)doneCount / tCount * 100)
        : 0;

    public WorkflowPrincipalRef? OriginatorRef { get; set; }

    /// <summary>
    /// Always the type's default, null.
    /// </summary>
    [Obsolete("Use native Flow fields instead!")]
    public DateTime? Deadline => default;

    public string? ItemUri { get; set; }

    public IList<string> AdditionalItemUris { get; set; } = [];

    public IList<string>? DisabledItemUris { get; set; }

    public FlowStatus Status { get; set; }

    public string? StatusReason { get; set; }

    public DateTimeOffset StartDate { get; set; }

    public IList<FlowTask> Tasks { get; set; } = [];

    public IList<FlowEventLogEntry> EventLog { get; set; } = [];

    public IEnumerable<WorkflowPrincipalRef> ParticipantsRef => Tasks.Select(t => t.AssigneeRef);

    public bool OnlyReturnDirectAssigned => false;

    public INamedConfig GetConfig() => Config;
}

/*
 * Storage shape of a task reaction, tied by attribute to FlowReactionConfig, with the same members
 * and constructors as TaskReaction.
 */
using System.Diagnostics.CodeAnalysis;
using cyroRel.WF.Abstractions.Attributes;
using cyroRel.WF.BusinessProcessFlow.Abstractions.Config;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Persistence;

[ExcludeFromCodeCoverage]
[PersistenceClassFor(typeof(FlowReactionConfig))]
public class PersistedFlowReactionConfig
{
    public TaskReactionType Action { get; set; }

    public FlowTaskStatus Status { get; set; }

    public string? Target { get; set; }

    public string? ItemStatusAttributeValue { get; set; }

    /// <summary>
    /// Leaves Action and Status at their enum defaults.
    /// </summary>
    public PersistedFlowReactionConfig() { }

    public PersistedFlowReactionConfig(TaskReactionType action)
    {
        Action = action;
    }

    /// <summary>
    /// Sets both values; Target and ItemStatusAttributeValue are only set through property
    /// assignment.
    /// </summary>
    public PersistedFlowReactionConfig(TaskReactionType action, FlowTaskStatus status)
    {
        Action = action;
        Status = status;
    }
}

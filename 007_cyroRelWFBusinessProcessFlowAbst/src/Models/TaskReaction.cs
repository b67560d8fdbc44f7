/*
 * What a flow does when a task ends: an action, a status, an optional target and an optional item
 * status attribute value.
 */
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models;

[ExcludeFromCodeCoverage]
public class TaskReaction
{
    public FlowTaskStatus Status { get; set; }

    public TaskReactionType Action { get; set; }

    public string? Target { get; set; }
    public string? ItemStatusAttributeValue { get; set; }

    /// <summary>
    /// Leaves Action and Status at their enum defaults.
    /// </summary>
    public TaskReaction() { }

    public TaskReaction(TaskReactionType action)
    {
        Action = action;
    }

    public TaskReaction(TaskReactionType action, FlowTaskStatus newStatus)
    {
        Action = action;
        Status = newStatus;
    }
}

using System.Diagnostics.CodeAnalysis;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models;

[ExcludeFromCodeCoverage]
public class TaskReactions
{
    /// <summary>
    /// Each default reaction records the task status it sets; Cancel and TimeOut both cancel the
    /// flow and mark the task as Cancel.
    /// </summary>
    public TaskReaction Complete { get; set; } = new TaskReaction
    {
        Action = TaskReactionType.Continue,
        Status = FlowTaskStatus.Complete
    };

    public TaskReaction Cancel { get; set; } = new TaskReaction
    {
        Action = TaskReactionType.CancelFlow,
        Status = FlowTaskStatus.Cancel
    };

    public TaskReaction TimeOut { get; set; } = new TaskReaction
    {
        Action = TaskReactionType.CancelFlow,
        Status = FlowTaskStatus.Cancel
    };

    /// <summary>
    /// Get the reaction for the specified <paramref name="status"/>.
    /// </summary>
    /// <param name="status">The <see cref="FlowTaskStatus"/>.</param>
    /// <returns>The <see cref="TaskReaction"/> for the <paramref name="status"/>.</returns>
    /// <exception cref="NotImplementedException">Thrown when the status is <see cref="FlowTaskStatus.Pending"/> or invalid.</exception>
    public TaskReaction GetReaction(FlowTaskStatus status) => status switch
    {
        FlowTaskStatus.Complete => Complete,
        FlowTaskStatus.Cancel => Cancel,
        FlowTaskStatus.TimedOut => TimeOut,
        FlowTaskStatus.Pending => throw new NotImplementedException(),
        _ => throw new NotImplementedException(),
    };
}

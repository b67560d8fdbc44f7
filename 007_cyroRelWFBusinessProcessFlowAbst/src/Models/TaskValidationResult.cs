/*
 * Whether a task validation succeeded, an optional message, and the status it applies to.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models;

public class TaskValidationResult
{
    public bool Successful { get; set; }

    public string? Message { get; set; }

    public FlowTaskStatus For { get; set; }
}

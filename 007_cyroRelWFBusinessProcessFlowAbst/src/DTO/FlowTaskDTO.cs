/*
 * Outward form of one flow task, a subset of the FlowTask model with DTO status types.
 */
using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.BusinessProcessFlow.Abstractions.Models;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.DTO;

public class FlowTaskDTO
{
    /// <summary>
    /// Fresh 32-hex-digit id per instance, Guid format "N", as in FlowTask.
    /// </summary>
    public string TaskId { get; set; } = Guid.NewGuid().ToString("N", System.Globalization.CultureInfo.InvariantCulture);
    public Dictionary<string, string> Caption { get; set; } = LocalizedString.GetDefault();
    public string? Name { get; set; }
    public Dictionary<string, string>? Description { get; set; }
    /// <summary>
    /// Same default as FlowTask.TimeOut.
    /// </summary>
    public int TimeOut { get; set; } = 168;
    /// <summary>
    /// Local clock time with offset, unlike the UTC default of event-log entries.
    /// </summary>
    public DateTimeOffset? CreatedAt { get; set; } = DateTimeOffset.Now;
    public DateTimeOffset? RespondedAt { get; set; }
    public DateTimeOffset? TimedOutAt { get; set; }
    public IWorkflowPrincipalRef? Assignee { get; set; }
    public IWorkflowPrincipalRef? Responder { get; set; }
    public string? Comment { get; set; }
    public FlowTaskStatusDTO Status { get; set; }
}

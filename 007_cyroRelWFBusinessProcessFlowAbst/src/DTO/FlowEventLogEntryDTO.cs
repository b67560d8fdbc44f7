/*
 * Outward form of one event-log entry; unlike the model entry, Timestamp has no default and
 * AdditionalData is a dictionary, empty at first, not a list of pairs.
 */
using cyroRel.WF.Abstractions.Models;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.DTO;

public class FlowEventLogEntryDTO
{
    public DateTimeOffset Timestamp { get; set; }

    public WorkflowPrincipalRef? Principal { get; set; }

    public FlowEventLogEntryTypeDTO EventType { get; set; }

    public string? Comment { get; set; }

    public string? TaskId { get; set; }

    public bool IsAdmin { get; set; }

    public Dictionary<string, object?> AdditionalData { get; set; } = [];
}

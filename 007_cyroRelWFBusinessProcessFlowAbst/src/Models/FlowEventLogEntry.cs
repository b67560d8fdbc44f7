/*
 * One timestamped entry in a flow's event log, defaulting to the UTC time of creation, with extra
 * data kept as an ordered list of key/value pairs.
 */
using cyroRel.WF.Abstractions.Models;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models;

public class FlowEventLogEntry
{
    /// <summary>
    /// UTC, unlike the local-offset CreatedAt of tasks.
    /// </summary>
    public DateTimeOffset Timestamp { get; set; } = DateTimeOffset.UtcNow;

    public WorkflowPrincipalRef? Principal { get; set; }

    public FlowEventLogEntryType EventType { get; set; }

    public string? Comment { get; set; }

    public string? TaskId { get; set; }

    public bool IsAdmin { get; set; }

    public IList<FlowEventLogAdditionalData> AdditionalData { get; set; } = [];
}

public class FlowEventLogAdditionalData(string key, object? value)
{
    public string Key { get; set; } = key;

    public object? Value { get; set; } = value;
}

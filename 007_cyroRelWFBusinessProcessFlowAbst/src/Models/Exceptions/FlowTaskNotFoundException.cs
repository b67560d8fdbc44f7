/*
 * Raised when a task id is not found in a flow, carrying both ids.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Exceptions;

public class FlowTaskNotFoundException(string flowId, string taskId, string? message = null) : Exception(message)
{
    public string FlowId { get; set; } = flowId;

    public string TaskId { get; set; } = taskId;
}

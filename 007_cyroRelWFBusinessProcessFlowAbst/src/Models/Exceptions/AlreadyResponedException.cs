/*
 * Raised for a task already responded to, carrying the flow and task ids.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Exceptions;

public class AlreadyResponedException(string flowId, string taskId, string? message = null) : Exception(message)
{
    public string FlowId { get; set; } = flowId;

    public string TaskId { get; set; } = taskId;
}

/*
 * Raised when a workflow's data is not flow data, keeping its id.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Exceptions;

public class NotBusinessProcessFlowDataException(string workflowId, string? message = null) : Exception(message)
{
    public string WorkflowId { get; set; } = workflowId;
}

/*
 * Raised when an inquiry is not found, carrying the flow, task and inquiry ids that locate it.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Exceptions;

public class InquiryNotFoundException(string flowId, string taskId, string inquiryId, string? message = null) : Exception(message)
{
    public string FlowId { get; set; } = flowId;

    public string TaskId { get; set; } = taskId;

    public string InquiryId { get; set; } = inquiryId;
}

/*
 * Raised when inserting a task into a flow fails, keeping flow id and index.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Exceptions;

public class InsertTaskException(string flowId, int index, string? message = null) : Exception(message)
{
    public string FlowId { get; set; } = flowId;

    public int Index { get; set; } = index;
}

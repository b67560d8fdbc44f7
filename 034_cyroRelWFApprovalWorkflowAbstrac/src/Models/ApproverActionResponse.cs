/*
 * Lists approver responses, used for action lookup and response links.
 */
namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Models
{
    public enum ApproverActionResponse
    {
        Pending,
        Approve,
        Reject,
        Freeze,
        Forward,
        Remove,
        Inquiry
    }
}

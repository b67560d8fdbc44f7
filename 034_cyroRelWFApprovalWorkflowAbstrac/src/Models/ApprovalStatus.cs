/*
 * Lists approval states, which also key the mail template overrides. New is the default.
 */
namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Models
{
    public enum ApprovalStatus
    {
        New,
        Pending,
        Approved,
        Rejected,
        Frozen,
        Expired,
        Noop,
        Cancelled
    }
}

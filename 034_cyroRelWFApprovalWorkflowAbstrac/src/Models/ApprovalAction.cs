/*
 * Lists approval-level actions, used for link generation and variant action lookup.
 */
namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Models
{
    public enum ApprovalAction
    {
        New,
        Manage,
        Cancel,
        Resume,
        Add,
        Remove
    }
}

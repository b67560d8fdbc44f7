/*
 * Lists action kinds. NotSet is the zero value that an unassigned field holds.
 */
using cyroRel.WF.ApprovalWorkflow.Abstractions.Config;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Models
{
    public enum ActionName
    {
        NotSet,
        Cancel,
        Create,
        Response,
        Closed,
        Resume,
        Suspend
    }
}

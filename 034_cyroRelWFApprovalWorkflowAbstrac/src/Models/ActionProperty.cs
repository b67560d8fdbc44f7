/*
 * Lists three action property names. MaxDeferDays is the zero default.
 */
namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Models
{
    public enum ActionProperty
    {
        MaxDeferDays,
        AllowToday,
        EnableTimeSelection
    }
}

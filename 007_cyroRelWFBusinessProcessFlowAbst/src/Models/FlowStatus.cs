/*
 * Lifecycle states of a whole flow; Pending is the zero default.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models
{
    public enum FlowStatus
    {
        Pending,
        Canceled,
        Complete,
        Terminated,
        Suspended,
    }
}

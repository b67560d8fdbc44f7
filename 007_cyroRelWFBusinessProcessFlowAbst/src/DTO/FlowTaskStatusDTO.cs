/*
 * Transfer form of task status; it lacks the model's Forwarded and Terminated values.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.DTO
{
    public enum FlowTaskStatusDTO
    {
        Pending,
        TimedOut,
        Complete,
        Cancel,
    }
}

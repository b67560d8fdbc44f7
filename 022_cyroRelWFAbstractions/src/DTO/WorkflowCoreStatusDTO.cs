/*
 * Enum of four core workflow states, fixed at values zero through three.
 */
namespace cyroRel.WF.Abstractions.DTO
{
    public enum WorkflowCoreStatusDTO
    {
        Runnable = 0,
        Suspended = 1,
        Complete = 2,
        Terminated = 3
    }
}

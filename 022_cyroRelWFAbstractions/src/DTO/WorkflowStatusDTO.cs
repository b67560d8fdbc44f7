/*
 * Enum of twelve workflow statuses with explicit values 0 to 11; Unknown is 0, so
 * default(WorkflowStatusDTO) is Unknown.
 */
namespace cyroRel.WF.Abstractions.DTO
{
    public enum WorkflowStatusDTO
    {
        Unknown = 0,
        Pending = 1,
        Canceled = 2,
        Complete = 3,
        Terminated = 4,
        Suspended = 5,
        New = 6,
        Approved = 7,
        Rejected = 8,
        Frozen = 9,
        Expired = 10,
        Noop = 11
    }
}

/*
 * Transfer form of flow status, with the same five members as FlowStatus.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.DTO
{
    public enum FlowStatusDTO
    {
        Pending,
        Canceled,
        Complete,
        Terminated,
        Suspended,
    }
}

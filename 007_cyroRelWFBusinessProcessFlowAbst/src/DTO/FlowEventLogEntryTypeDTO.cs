/*
 * Transfer form of event log entry types, holding three of the model's nine kinds.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.DTO
{
    public enum FlowEventLogEntryTypeDTO
    {
        Canceled,

        Terminated,

        Delegated,
    }
}

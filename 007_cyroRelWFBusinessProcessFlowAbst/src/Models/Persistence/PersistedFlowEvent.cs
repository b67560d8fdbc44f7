/*
 * Stored form of flow events, lacking TaskForwarded, so numbers differ from TaskTimedOut on: it is
 * 7 in FlowEvent but 6 here.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Persistence
{
    public enum PersistedFlowEvent
    {
        Undefined,
        TaskStart,
        TaskReminder,
        TaskEnd,
        TaskComplete,
        TaskCancel,
        TaskTimedOut,
        FlowStart,
        FlowEnd,
        FlowComplete,
        FlowCancel,
        Inquiry,
        InquiryAnswer,
    }
}

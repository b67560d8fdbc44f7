/*
 * Kinds of entries in a flow's event log: cancel, terminate, delegation, suspend and resume,
 * errors, and item URI toggling.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models
{
    public enum FlowEventLogEntryType
    {
        Canceled,

        Terminated,

        Delegated,

        Resumed,

        Suspended,

        ValidationError,

        Exception,

        DisableItemUri,

        EnableItemUri,
    }
}

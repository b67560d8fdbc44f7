/*
 * Stored form of NotificationReceiverType, with the same five members in the same order.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Persistence
{
    public enum PersistedNotificationReceiverType
    {
        None,

        Originator,

        Assignee,

        Custom,

        SystemDefined,
    }
}

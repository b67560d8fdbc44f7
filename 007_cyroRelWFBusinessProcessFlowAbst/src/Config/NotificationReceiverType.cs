/*
 * Kinds of notification receiver; None is the default in EventNotificationConfig.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Config
{
    public enum NotificationReceiverType
    {
        None,

        Originator,

        Assignee,

        Custom,

        SystemDefined,
    }
}

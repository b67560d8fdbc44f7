/*
 * Binds a flow event to a notification template; the receiver kind starts as None, and Receiver
 * holds an explicit principal reference.
 */
using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.BusinessProcessFlow.Abstractions.Models;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Config
{
    public class EventNotificationConfig
    {
        public FlowEvent Event { get; set; }

        public NotificationReceiverType Type { get; set; } = NotificationReceiverType.None;

        public WorkflowPrincipalRef Receiver { get; set; }

        public string Template { get; set; }
    }
}

/*
 * Event type for clipboard changes, carrying an untyped object payload.
 */
namespace cyroRel.Forms
{
    using cyroRel.API.Events;

    public class ClipboardChangedEvent : MonitorPubSubEvent<object>
    {
    }
}

/*
 * Event type for the pub/sub base class, with an untyped object payload.
 */
using cyroRel.API.Events;

namespace cyroRel.Forms
{
    public class SelectedOutlookItemsChanged : MonitorPubSubEvent<object>
    {
    }
}

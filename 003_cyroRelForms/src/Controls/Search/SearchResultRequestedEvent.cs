/*
 * Pub-sub event type carrying a SearchResultRequestedEventPayload to its subscribers.
 */
using cyroRel.API.Events;

namespace cyroRel.Forms.Controls.Search
{
    public class SearchResultRequestedEvent : MonitorPubSubEvent<SearchResultRequestedEventPayload>
    {
        public SearchResultRequestedEvent() : base() { }
    }
}

/*
 * Pub-sub event type whose payload is a SearchQuery, used for search box focus notifications.
 */
using cyroRel.API.Events;
using Nornenia.Unify.Common.Search;

namespace cyroRel.Forms.Controls.Search
{
    public class SearchBoxFocusReceivedEvent : MonitorPubSubEvent<SearchQuery>
    {
        public SearchBoxFocusReceivedEvent() : base() { }
    }
}

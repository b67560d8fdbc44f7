/*
 * Pub-sub event whose subscribers receive a LastFocusedData payload.
 */
using cyroRel.API.Events;
using JetBrains.Annotations;
using Prism.Events;

namespace cyroRel.Forms
{
	public class LastFocusedChangedEvent : MonitorPubSubEvent<LastFocusedData>
	{
	}
}

/*
 * Declares the Prism pub/sub event types that the forms layer publishes and subscribes to through
 * the shared event aggregator. Each one is an empty subclass of MonitorPubSubEvent, so only its
 * type and payload type set it apart: most carry an untyped object, and some carry a string or
 * OpenItemURIsRequestedData.
 */
using cyroRel.API.Events;
using Prism.Events;

namespace cyroRel.Forms
{
    public class DeleteElementRequestedEvent : MonitorPubSubEvent<object>
    {
    }

    public class DeleteDocumentRequestedEvent : MonitorPubSubEvent<object>
    {
    }

    public class ExportElementRequestedEvent : MonitorPubSubEvent<object>
    {
    }

    public class ExportDocumentRequestedEvent : MonitorPubSubEvent<object>
    {
    }

    public class FollowupElementRequestedEvent : MonitorPubSubEvent<object>
    {
    }

    public class FollowupDocumentRequestedEvent : MonitorPubSubEvent<object>
    {
    }

    public class ReInitializeHierarchyProvider : MonitorPubSubEvent<string>
    {
    }

	public class RefreshCurrentSelectedElementFormat : MonitorPubSubEvent<object>
	{
	}
    public class StartLoading : MonitorPubSubEvent<object>
	{
    }

    /// <summary>
    /// Unlike StartLoading, this event carries an OpenItemURIsRequestedData payload rather than an
    /// untyped object.
    /// </summary>
    public class StopLoading : MonitorPubSubEvent<OpenItemURIsRequestedData>
    {
    }

    public class OpenOfflineMail : MonitorPubSubEvent<string>
    {
    }
}

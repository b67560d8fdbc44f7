namespace cyroRel.Forms.Services.Events.Monitor;

/// <summary>
/// Kinds of events recorded by the event monitor.
/// </summary>
public enum EventTypes
{
    Subscription,       // Subscriber subscribes to an event
    UnSubscribe,        // Subscriber unsubscribe from an event
    Publish,            // Publisher publish an event
    SubscriberExecution,// A subscriber is called for an event
    None                // Null object
}

using System;
using Prism.Events;

namespace cyroRel.API.Events;
/// <summary>
/// Published to report that a subscriber ran, with its token, threading option and elapsed time.
/// </summary>
public class PrismSubscriberExecutionNotificationEvent : PubSubEvent<PrismSubscriberExecutionNotificationEventArgs> { }
/// <summary>
/// event args
/// </summary>
public class PrismSubscriberExecutionNotificationEventArgs
{
    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="PrismSubscriberExecutionNotificationEventArgs"/> class.
    /// </summary>
    /// <param name="eventObj">The event obj.</param>
    /// <param name="subscriptionToken">The subscription token.</param>
    /// <param name="elapsed">The elapsed time of the subscriber execution.</param>
    public PrismSubscriberExecutionNotificationEventArgs(object eventObj, int subscriptionToken, double elapsed = 0d, Delegate targetReference = null, object appEventPayLoad = null, ThreadOption threadingType = ThreadOption.PublisherThread)
    {
        EventObj = eventObj;
        AppEventPayLoad = appEventPayLoad;
        SubscriptionToken = subscriptionToken;
        TargetReference = targetReference;
        ThreadingType = threadingType;
        Elapsed = elapsed;
    }
    #endregion
    #region Properties
    /// <summary>
    /// Gets or sets the event obj.
    /// </summary>
    public object EventObj { get; set; }

    /// <summary>
    /// Gets or sets the app event pay load.
    /// </summary>
    public object AppEventPayLoad { get; set; }

    /// <summary>
    /// Gets or sets the subscription token.
    /// </summary>
    public int SubscriptionToken { get; set; }

    /// <summary>
    /// Gets or sets the target reference.
    /// </summary>
    public Delegate TargetReference { get; set; }

    /// <summary>
    /// Gets or sets the threading type of the subscription.
    /// </summary>
    public ThreadOption ThreadingType { get; set; }

    /// <summary>
    /// Gets or sets the elapsed time.
    /// </summary>
    public double Elapsed { get; set; }

    #endregion
}

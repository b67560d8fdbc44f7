using System;
using Prism.Events;

namespace cyroRel.API.Events;
/// <summary>
/// Published to report a new subscription, carrying the token and the subscriber delegate.
/// </summary>
public class PrismSubscribeNotificationEvent : PubSubEvent<PrismSubscribeNotificationEventArgs> { }
/// <summary>
/// event args
/// </summary>
public class PrismSubscribeNotificationEventArgs
{
    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="PrismSubscribeNotificationEventArgs"/> class.
    /// </summary>
    /// <param name="eventObj">The event obj.</param>
    /// <param name="subscriptionToken">The subscription token.</param>
    public PrismSubscribeNotificationEventArgs(object eventObj, int subscriptionToken, Delegate targetReference = null,object appEventPayLoad = null)
    {
        EventObj = eventObj;
        AppEventPayLoad = appEventPayLoad;
        SubscriptionToken = subscriptionToken;
        TargetReference = targetReference;
    }
    #endregion
    #region Properties
    /// <summary>
    /// Gets or sets the event obj.
    /// </summary>
    /// <value>
    /// The event obj.
    /// </value>
    public object EventObj { get; set; }

    /// <summary>
    /// Gets or sets the app event pay load.
    /// </summary>
    /// <value>
    /// The app event pay load.
    /// </value>
    public object AppEventPayLoad { get; set; }

    /// <summary>
    /// Gets or sets the subscription token.
    /// </summary>
    /// <value>
    /// The subscription token.
    /// </value>
    public int SubscriptionToken { get; set; }

    /// <summary>
    /// Gets or sets the target reference.
    /// </summary>
    /// <value>
    /// The target reference.
    /// </value>
    public Delegate TargetReference { get; set; }

    #endregion
}

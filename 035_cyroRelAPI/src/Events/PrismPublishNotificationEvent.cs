using Prism.Events;
using System;

namespace cyroRel.API.Events;

/// <summary>
/// Published to report that an event was published, carrying the event object and its caller.
/// </summary>
public class PrismPublishNotificationEvent : PubSubEvent<PrismPublishNotificationEventArgs> { }

/// <summary>
/// Publish event args
/// </summary>
public class PrismPublishNotificationEventArgs : EventArgs
{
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

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PrismPublishNotificationEventArgs"/> class.
    /// </summary>
    /// <param name="eventObj">The event obj.</param>
    /// <param name="callingClass">The calling class.</param>
    /// <param name="callingMethod">The calling method.</param>
    public PrismPublishNotificationEventArgs(object eventObj, string callingClass = "", string callingMethod = "", object appEventPayLoad = null)
    {
        // CallingClass and CallingMethod default to empty strings, not null.
        EventObj = eventObj;
        AppEventPayLoad = appEventPayLoad;
        CallingClass = callingClass;
        CallingMethod = callingMethod;

    }
    #endregion
    #region properties
    public string CallingClass { get; set; }
    public string CallingMethod { get; set; }
    #endregion
}

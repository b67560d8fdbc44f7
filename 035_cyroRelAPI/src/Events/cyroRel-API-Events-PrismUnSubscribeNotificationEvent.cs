/*
 * A Prism event announcing an unsubscription, whose args carry the event object and the names of
 * the calling class and method.
 */
using Prism.Events;
using System;

namespace cyroRel.API.Events;

public class PrismUnSubscribeNotificationEvent : PubSubEvent<PrismUnSubscribeNotificationEventArgs> { }

/// <seealso cref="System.EventArgs" />
public class PrismUnSubscribeNotificationEventArgs : EventArgs
{
    #region Constructors

    /// <summary>
    /// Omitted caller names default to empty strings, not null.
    /// </summary>
    public PrismUnSubscribeNotificationEventArgs(object eventObj, string callingClass = "", string callingMethod = "")
    {
        EventObj = eventObj;
        CallingClass = callingClass;
        CallingMethod = callingMethod;
    }
    #endregion
    #region properties
    /// <summary>
    /// Gets or sets the event obj.
    /// </summary>
    /// <value>
    /// The event obj.
    /// </value>
    public object EventObj { get; set; }
    public string CallingClass { get; set; }
    public string CallingMethod { get; set; }
    #endregion
}

/*
 * Prism event announcing an unsubscription. Its EventArgs subclass holds the event object plus
 * free-text caller class and method names, which default to empty strings rather than null.
 */
using Prism.Events;
using System;

namespace cyroRel.Utils.WPF.EventAggregators {
  public class PrismUnSubscribeNotificationEvent : PubSubEvent<PrismUnSubscribeNotificationEventArgs> { }

  public class PrismUnSubscribeNotificationEventArgs : EventArgs {
    public object EventObj { get; set; }

    public string CallingClass { get; set; }

    public string CallingMethod { get; set; }

    public PrismUnSubscribeNotificationEventArgs(object eventObj, string callingClass = "", string callingMethod = "") {
      this.EventObj = eventObj;
      this.CallingClass = callingClass;
      this.CallingMethod = callingMethod;
    }
  }
}

/*
 * Prism event announcing that a subscription was made. Its args carry the event object, the
 * subscription token, the subscriber delegate and an optional payload, with the delegate and
 * payload defaulting to null. Unlike the publish and unsubscribe args, these args do not derive
 * from EventArgs.
 */
using Prism.Events;
using System;

namespace cyroRel.Utils.WPF.EventAggregators {
  public class PrismSubscribeNotificationEvent : PubSubEvent<PrismSubscribeNotificationEventArgs> { }

  public class PrismSubscribeNotificationEventArgs {
    public object EventObj { get; set; }

    public object AppEventPayLoad { get; set; }

    public int SubscriptionToken { get; set; }

    public Delegate TargetReference { get; set; }

    public PrismSubscribeNotificationEventArgs(object eventObj, int subscriptionToken, Delegate targetReference = null, object appEventPayLoad = null) {
      this.EventObj = eventObj;
      this.AppEventPayLoad = appEventPayLoad;
      this.SubscriptionToken = subscriptionToken;
      this.TargetReference = targetReference;
    }
  }
}

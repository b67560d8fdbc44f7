/*
 * Prism event reporting one execution of a subscriber. Its args give the event object,
 * subscription token, subscriber delegate, elapsed value, payload and the ThreadOption that was
 * used. EventExecutionSummaryViewModel keeps such args as ExecutedEventArgs.
 */
using Prism.Events;
using System;

namespace cyroRel.Utils.WPF.EventAggregators {
  public class PrismSubscriberExecutionNotificationEvent : PubSubEvent<PrismSubscriberExecutionNotificationEventArgs> { }

  public class PrismSubscriberExecutionNotificationEventArgs {
    public object EventObj { get; set; }

    public object AppEventPayLoad { get; set; }

    public int SubscriptionToken { get; set; }

    public Delegate TargetReference { get; set; }

    public ThreadOption ThreadingType { get; set; }

    public double Elapsed { get; set; }

    /// <summary>
    /// When left out, elapsed defaults to 0, the delegate and payload to null, and threading to
    /// PublisherThread.
    /// </summary>
    public PrismSubscriberExecutionNotificationEventArgs(object eventObj, int subscriptionToken, double elapsed = 0, Delegate targetReference = null, object appEventPayLoad = null, ThreadOption threadingType = ThreadOption.PublisherThread) {
      this.EventObj = eventObj;
      this.AppEventPayLoad = appEventPayLoad;
      this.SubscriptionToken = subscriptionToken;
      this.TargetReference = targetReference;
      this.ThreadingType = threadingType;
      this.Elapsed = elapsed;
    }
  }
}

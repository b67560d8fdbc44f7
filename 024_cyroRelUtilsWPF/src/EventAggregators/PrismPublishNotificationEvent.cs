using Prism.Events;

namespace cyroRel.Utils.WPF.EventAggregators {
  /// <summary>
  /// Prism event carrying PrismPublishNotificationEventArgs to subscribers.
  /// </summary>
  public class PrismPublishNotificationEvent : PubSubEvent<PrismPublishNotificationEventArgs> { }

  /// <summary>
  /// Describes the publishing of an event through the Prism event aggregation to other client code.
  /// </summary>
  public class PrismPublishNotificationEventArgs : System.EventArgs {
    /// <summary>
    /// The object instance targeted by the published event.
    /// </summary>
    public object EventObj { get; set; }

    /// <summary> 
    /// The data that the consumer (Subscriber) of the published event actually wants.
    /// </summary>
    public object AppEventPayLoad { get; set; }

    /// <summary>
    /// Hard-code or client assigned class name (of type string). 
    /// Value of this property is not verified and can be any text value.
    /// </summary> 
    public string CallingClass { get; set; }

    /// <summary>
    /// The name of the calling method. Value of this property is not verified and can be any text value.
    /// </summary>  
    public string CallingMethod { get; set; }

    /// <summary>
    /// Caller names default to empty strings, not null, and the payload defaults to null. None of
    /// the values are checked.
    /// </summary>
    public PrismPublishNotificationEventArgs(object eventObj, string callingClass = "", string callingMethod = "", object appEventPayLoad = null) {
      this.EventObj = eventObj;
      this.AppEventPayLoad = appEventPayLoad;
      this.CallingClass = callingClass;
      this.CallingMethod = callingMethod;
    }
  }
}

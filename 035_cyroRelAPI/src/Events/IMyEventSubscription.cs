namespace cyroRel.API.Events
{
  using Prism.Events;

  /// <summary>
  /// A subscription to a Prism event
  /// </summary>
  public interface IMyEventSubscription : IEventSubscription
  {
    /// <summary>
    /// Keeps a reference to the Prism event this subscription belongs to, so that it can later be
    /// unsubscribed from that event.
    /// </summary>
    EventBase EventRef
    {
      get;
      set;
    }
  }
}

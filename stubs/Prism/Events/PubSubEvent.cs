// Stand-in for Prism.Events (Prism library, not served by any registry here): PubSubEvent and the
// subscription kinds (publisher thread, UI thread through the SynchronizationContext, background).
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Prism.Events
{
  public class EventSubscription : IEventSubscription
  {
    private readonly IDelegateReference _actionReference;

    public EventSubscription(IDelegateReference actionReference)
    {
      if (actionReference == null) throw new ArgumentNullException(nameof(actionReference));
      if (!(actionReference.Target is Action)) throw new ArgumentException("Invalid delegate reference type", nameof(actionReference));
      _actionReference = actionReference;
    }

    public Action Action => (Action)_actionReference.Target;

    public SubscriptionToken SubscriptionToken { get; set; }

    public virtual Action<object[]> GetExecutionStrategy()
    {
      var action = Action;
      if (action == null) return null;
      return arguments => InvokeAction(action);
    }

    public virtual void InvokeAction(Action action)
    {
      if (action == null) throw new ArgumentNullException(nameof(action));
      action();
    }
  }

  public class BackgroundEventSubscription : EventSubscription
  {
    public BackgroundEventSubscription(IDelegateReference actionReference) : base(actionReference) { }

    public override void InvokeAction(Action action) => Task.Run(action);
  }

  public class DispatcherEventSubscription : EventSubscription
  {
    private readonly SynchronizationContext _syncContext;

    public DispatcherEventSubscription(IDelegateReference actionReference, SynchronizationContext context) : base(actionReference)
    {
      _syncContext = context;
    }

    public override void InvokeAction(Action action) => _syncContext.Post(o => action(), null);
  }

  public class EventSubscription<TPayload> : IEventSubscription
  {
    private readonly IDelegateReference _actionReference;
    private readonly IDelegateReference _filterReference;

    public EventSubscription(IDelegateReference actionReference, IDelegateReference filterReference)
    {
      if (actionReference == null) throw new ArgumentNullException(nameof(actionReference));
      if (!(actionReference.Target is Action<TPayload>)) throw new ArgumentException("Invalid delegate reference type", nameof(actionReference));
      if (filterReference == null) throw new ArgumentNullException(nameof(filterReference));
      if (!(filterReference.Target is Predicate<TPayload>)) throw new ArgumentException("Invalid delegate reference type", nameof(filterReference));
      _actionReference = actionReference;
      _filterReference = filterReference;
    }

    public Action<TPayload> Action => (Action<TPayload>)_actionReference.Target;

    public Predicate<TPayload> Filter => (Predicate<TPayload>)_filterReference.Target;

    public SubscriptionToken SubscriptionToken { get; set; }

    public virtual Action<object[]> GetExecutionStrategy()
    {
      var action = Action;
      var filter = Filter;
      if (action == null || filter == null) return null;
      return arguments =>
      {
        TPayload argument = default;
        if (arguments != null && arguments.Length > 0 && arguments[0] != null)
          argument = (TPayload)arguments[0];
        if (filter(argument))
          InvokeAction(action, argument);
      };
    }

    public virtual void InvokeAction(Action<TPayload> action, TPayload argument)
    {
      if (action == null) throw new ArgumentNullException(nameof(action));
      action(argument);
    }
  }

  public class BackgroundEventSubscription<TPayload> : EventSubscription<TPayload>
  {
    public BackgroundEventSubscription(IDelegateReference actionReference, IDelegateReference filterReference) : base(actionReference, filterReference) { }

    public override void InvokeAction(Action<TPayload> action, TPayload argument) => Task.Run(() => action(argument));
  }

  public class DispatcherEventSubscription<TPayload> : EventSubscription<TPayload>
  {
    private readonly SynchronizationContext _syncContext;

    public DispatcherEventSubscription(IDelegateReference actionReference, IDelegateReference filterReference, SynchronizationContext context)
      : base(actionReference, filterReference)
    {
      _syncContext = context;
    }

    public override void InvokeAction(Action<TPayload> action, TPayload argument) => _syncContext.Post(o => action((TPayload)o), argument);
  }

  /// <summary>Event without payload.</summary>
  public class PubSubEvent : EventBase
  {
    public SubscriptionToken Subscribe(Action action) => Subscribe(action, ThreadOption.PublisherThread);
    public SubscriptionToken Subscribe(Action action, ThreadOption threadOption) => Subscribe(action, threadOption, false);
    public SubscriptionToken Subscribe(Action action, bool keepSubscriberReferenceAlive) => Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);

    public virtual SubscriptionToken Subscribe(Action action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
    {
      IDelegateReference actionReference = new DelegateReference(action, keepSubscriberReferenceAlive);
      EventSubscription subscription;
      switch (threadOption)
      {
        case ThreadOption.BackgroundThread:
          subscription = new BackgroundEventSubscription(actionReference);
          break;
        case ThreadOption.UIThread:
          if (SynchronizationContext == null) throw new InvalidOperationException("To use the UIThread option for subscribing, the EventAggregator must be constructed on the UI thread.");
          subscription = new DispatcherEventSubscription(actionReference, SynchronizationContext);
          break;
        default:
          subscription = new EventSubscription(actionReference);
          break;
      }
      return InternalSubscribe(subscription);
    }

    public virtual void Publish() => InternalPublish();

    public virtual void Unsubscribe(Action subscriber)
    {
      lock (Subscriptions)
      {
        var found = Subscriptions.OfType<EventSubscription>().FirstOrDefault(s => s.Action == subscriber);
        if (found != null) Subscriptions.Remove(found);
      }
    }

    public virtual bool Contains(Action subscriber)
    {
      lock (Subscriptions)
      {
        return Subscriptions.OfType<EventSubscription>().Any(s => s.Action == subscriber);
      }
    }
  }

  /// <summary>Event with a payload of type TPayload; a filter decides per subscriber whether it is called.</summary>
  public class PubSubEvent<TPayload> : EventBase
  {
    public SubscriptionToken Subscribe(Action<TPayload> action) => Subscribe(action, ThreadOption.PublisherThread);
    public virtual SubscriptionToken Subscribe(Action<TPayload> action, Predicate<TPayload> filter) => Subscribe(action, ThreadOption.PublisherThread, false, filter);
    public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption) => Subscribe(action, threadOption, false);
    public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive) => Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive);
    public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive) => Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);

    public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
    {
      IDelegateReference actionReference = new DelegateReference(action, keepSubscriberReferenceAlive);
      IDelegateReference filterReference = filter != null
        ? new DelegateReference(filter, keepSubscriberReferenceAlive)
        : new DelegateReference(new Predicate<TPayload>(delegate { return true; }), true);
      EventSubscription<TPayload> subscription;
      switch (threadOption)
      {
        case ThreadOption.BackgroundThread:
          subscription = new BackgroundEventSubscription<TPayload>(actionReference, filterReference);
          break;
        case ThreadOption.UIThread:
          if (SynchronizationContext == null) throw new InvalidOperationException("To use the UIThread option for subscribing, the EventAggregator must be constructed on the UI thread.");
          subscription = new DispatcherEventSubscription<TPayload>(actionReference, filterReference, SynchronizationContext);
          break;
        default:
          subscription = new EventSubscription<TPayload>(actionReference, filterReference);
          break;
      }
      return InternalSubscribe(subscription);
    }

    public virtual void Publish(TPayload payload) => InternalPublish(payload);

    public virtual void Unsubscribe(Action<TPayload> subscriber)
    {
      lock (Subscriptions)
      {
        var found = Subscriptions.OfType<EventSubscription<TPayload>>().FirstOrDefault(s => s.Action == subscriber);
        if (found != null) Subscriptions.Remove(found);
      }
    }

    public virtual bool Contains(Action<TPayload> subscriber)
    {
      lock (Subscriptions)
      {
        return Subscriptions.OfType<EventSubscription<TPayload>>().Any(s => s.Action == subscriber);
      }
    }
  }
}

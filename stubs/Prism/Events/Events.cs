// Stand-in for Prism.Events (Prism library, not served by any registry here): event aggregator with
// PubSubEvent / EventBase / subscriptions, keeping the signatures that 035's EventsMonitor overrides.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Prism.Events
{
  public enum ThreadOption
  {
    PublisherThread,
    UIThread,
    BackgroundThread
  }

  public interface IEventAggregator
  {
    TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
  }

  public class EventAggregator : IEventAggregator
  {
    private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();
    // The context of the thread that built the aggregator is taken as the UI thread.
    private readonly SynchronizationContext _syncContext = SynchronizationContext.Current;

    public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
    {
      lock (_events)
      {
        if (_events.TryGetValue(typeof(TEventType), out var existing))
          return (TEventType)existing;
        var newEvent = new TEventType { SynchronizationContext = _syncContext };
        _events[typeof(TEventType)] = newEvent;
        return newEvent;
      }
    }
  }

  public interface IDelegateReference
  {
    Delegate Target { get; }
  }

  /// <summary>Holds a delegate strongly, or only weakly by its target so the subscriber can be collected.</summary>
  public class DelegateReference : IDelegateReference
  {
    private readonly Delegate _delegate;
    private readonly WeakReference _weakReference;
    private readonly MethodInfo _method;
    private readonly Type _delegateType;

    public DelegateReference(Delegate @delegate, bool keepReferenceAlive)
    {
      if (@delegate == null) throw new ArgumentNullException(nameof(@delegate));
      if (keepReferenceAlive)
      {
        _delegate = @delegate;
      }
      else
      {
        _weakReference = new WeakReference(@delegate.Target);
        _method = @delegate.GetMethodInfo();
        _delegateType = @delegate.GetType();
      }
    }

    public Delegate Target => _delegate ?? TryGetDelegate();

    public bool TargetEquals(Delegate @delegate)
    {
      if (_delegate != null) return _delegate == @delegate;
      if (@delegate == null) return !_method.IsStatic && !_weakReference.IsAlive;
      return _weakReference.Target == @delegate.Target && Equals(_method, @delegate.GetMethodInfo());
    }

    private Delegate TryGetDelegate()
    {
      if (_method.IsStatic) return _method.CreateDelegate(_delegateType, null);
      var target = _weakReference.Target;
      return target != null ? _method.CreateDelegate(_delegateType, target) : null;
    }
  }

  public class SubscriptionToken : IEquatable<SubscriptionToken>, IDisposable
  {
    private readonly Guid _token = Guid.NewGuid();
    private Action<SubscriptionToken> _unsubscribeAction;

    public SubscriptionToken(Action<SubscriptionToken> unsubscribeAction)
    {
      _unsubscribeAction = unsubscribeAction;
    }

    public bool Equals(SubscriptionToken other) => other != null && _token.Equals(other._token);
    public override bool Equals(object obj) => ReferenceEquals(this, obj) || Equals(obj as SubscriptionToken);
    public override int GetHashCode() => _token.GetHashCode();

    public virtual void Dispose()
    {
      _unsubscribeAction?.Invoke(this);
      _unsubscribeAction = null;
      GC.SuppressFinalize(this);
    }
  }

  public interface IEventSubscription
  {
    SubscriptionToken SubscriptionToken { get; set; }
    /// <summary>Returns null once the subscriber is gone; the event then prunes the subscription.</summary>
    Action<object[]> GetExecutionStrategy();
  }

  public abstract class EventBase
  {
    private readonly List<IEventSubscription> _subscriptions = new List<IEventSubscription>();

    public SynchronizationContext SynchronizationContext { get; set; }

    protected ICollection<IEventSubscription> Subscriptions => _subscriptions;

    protected virtual SubscriptionToken InternalSubscribe(IEventSubscription eventSubscription)
    {
      if (eventSubscription == null) throw new ArgumentNullException(nameof(eventSubscription));
      eventSubscription.SubscriptionToken = new SubscriptionToken(Unsubscribe);
      lock (Subscriptions)
      {
        Subscriptions.Add(eventSubscription);
      }
      return eventSubscription.SubscriptionToken;
    }

    protected virtual void InternalPublish(params object[] arguments)
    {
      foreach (var strategy in PruneAndReturnStrategies())
        strategy(arguments);
    }

    public virtual void Unsubscribe(SubscriptionToken token)
    {
      lock (Subscriptions)
      {
        var subscription = Subscriptions.FirstOrDefault(s => Equals(s.SubscriptionToken, token));
        if (subscription != null) Subscriptions.Remove(subscription);
      }
    }

    public virtual bool Contains(SubscriptionToken token)
    {
      lock (Subscriptions)
      {
        return Subscriptions.Any(s => Equals(s.SubscriptionToken, token));
      }
    }

    public void Prune() => PruneAndReturnStrategies();

    private List<Action<object[]>> PruneAndReturnStrategies()
    {
      var strategies = new List<Action<object[]>>();
      lock (Subscriptions)
      {
        for (var i = _subscriptions.Count - 1; i >= 0; i--)
        {
          var strategy = _subscriptions[i].GetExecutionStrategy();
          if (strategy == null) _subscriptions.RemoveAt(i);
          else strategies.Add(strategy);
        }
      }
      // As in Prism, the latest subscriber is called first.
      return strategies;
    }
  }
}

/*
 * Adds opt-in monitoring to Prism pub/sub events by reporting each publish, subscribe,
 * action-based unsubscribe and handler run as a notification event through the shared
 * EventAggregatorService aggregator. EventsMonitorArgumentChecker decides from the command line or
 * the environment whether publish monitoring is on, and keeps that result for MonitorPubSubEvent
 * to read. MonitorPubSubEvent wraps each subscription in one of three subclasses, chosen by thread
 * option, and points it back at the event. Those subclasses time every handler call and report it.
 * Monitoring stays off until HasEventsMonitorArgument has been called once.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Prism.Events;

namespace cyroRel.API.Events
{
  public static class EventsMonitorArgumentChecker
  {
    private const string ENV_EVENTS_MONITOR = "Eventsmonitor";
    private const string ARG_EVENTS_MONITOR = "/Eventsmonitor";

    /// <summary>
    /// Stays null until either HasEventsMonitorArgument overload runs, and Publish reads null as
    /// disabled.
    /// </summary>
    public static bool? HasEventsMonitorArgumentEnabled { get; private set; }

    public static bool HasEventsMonitorArgument()
    {
      //For unittest GetCommandLineArgs() will not work
      return HasEventsMonitorArgument(Environment.GetCommandLineArgs());
    }

    /// <summary>
    /// Command-line matches take precedence. The environment variable is read only when no argument
    /// matched, and any non-empty value enables monitoring, even "0".
    /// </summary>
    public static bool HasEventsMonitorArgument(string[] args)
    {
      //To debug events, start the shell with flag /Eventsmonitor
      var enabled = args.Any(IsEventsMonitorArgument);

      //Alternatively enable event debugging via environment variable "Eventsmonitor"
      if (!enabled)
      {
        enabled = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable(ENV_EVENTS_MONITOR));
      }

      // Each call overwrites the cached flag, so the most recent call decides whether later
      // publishes are monitored.
      HasEventsMonitorArgumentEnabled = enabled;
      return enabled;
    }

    private static bool IsEventsMonitorArgument(string argument)
    {
      // A null argument is compared as empty, and surrounding whitespace and case are ignored, so
      // " /EVENTSMONITOR " matches.
      return string.Equals((argument?.Trim() ?? string.Empty), ARG_EVENTS_MONITOR, StringComparison.InvariantCultureIgnoreCase);
    }
  }

  public class MonitorPubSubEvent<TPayload> : PubSubEvent<TPayload>
  {
    public override void Publish(TPayload payload)
    {
      // When monitoring is on, the notification is published before subscribers run, so the
      // monitor sees the event ahead of its effects.
      if (EventsMonitorArgumentChecker.HasEventsMonitorArgumentEnabled ?? false)
      {
        try
        {
          var (eventSource, eventName) = GetCalling(new StackTrace());
          EventAggregatorService.Instance
            .EventAggregator
            .GetEvent<PrismPublishNotificationEvent>()
            ?.Publish(new PrismPublishNotificationEventArgs(this, eventSource, eventName, payload));
        }
        catch (Exception e)
        {
          // A failing notification is only traced, so the real publish below still happens.
          Trace.TraceError("Error occurred during publish notification: {0}", e);
        }
        // Calls InternalPublish directly instead of base.Publish, which leads to the same internal
        // publish.
        base.InternalPublish(payload);
      }
      else
      {
        base.Publish(payload);
      }
    }

    /// <summary>
    /// Frame 0 is the method that built the trace, so frame 1 is its caller. For Publish called
    /// from Foo.Bar, this returns (the full name of Foo, "Bar"). With two or fewer frames, or no
    /// declaring type, both parts are empty.
    /// </summary>
    private (string EventSource, string EventName) GetCalling(StackTrace stackTrace)
    {
      if (stackTrace.GetFrames().Count() > 2)
      {
        var callingStack = stackTrace.GetFrame(1);
        if (callingStack != null)
        {
          var calling = callingStack.GetMethod();
          if (calling != null && calling.DeclaringType != null)
          {
            return (calling.DeclaringType.FullName ?? String.Empty, calling.Name ?? string.Empty);
          }
        }
      }
      return (string.Empty, string.Empty);
    }

    public override SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
    {
      IDelegateReference actionReference = new DelegateReference(action, keepSubscriberReferenceAlive);
      // Without a filter, a pass-all predicate is used and always held strongly, so it cannot be
      // collected while the subscription lives.
      IDelegateReference filterReference = filter != null ? new DelegateReference(filter, keepSubscriberReferenceAlive)
                                                             : new DelegateReference(new Predicate<TPayload>(delegate { return true; }), true);

      IMyEventSubscription myEventSubscription;
      switch (threadOption)
      {
        case ThreadOption.PublisherThread:
          myEventSubscription = new MyEventSubscription<TPayload>(actionReference, filterReference);
          break;
        // The SynchronizationContext fallback is not resolved in any other case of this switch.
        case ThreadOption.UIThread:
          // Uses the SynchronizationContext the aggregator assigned to this event, so subscribing
          // may happen on any thread; without one, the context current at subscribe time is used.
          myEventSubscription = new MyDispatcherEventSubscription<TPayload>(actionReference, filterReference, SynchronizationContext ?? SynchronizationContext.Current);
          break;
        case ThreadOption.BackgroundThread:
          myEventSubscription = new MyBackgroundEventSubscription<TPayload>(actionReference, filterReference);
          break;
        default:
          myEventSubscription = new MyEventSubscription<TPayload>(actionReference, filterReference);
          break;
      }

      // Set before registering so every execution notification can name the event it belongs to.
      myEventSubscription.EventRef = this;

      // InternalSubscribe assigns the subscription's SubscriptionToken. The token's hash code sent
      // below is therefore the same id the subscription reports on each execution.
      var token = base.InternalSubscribe(myEventSubscription);

      // Subscribe notifications are sent whether or not the monitor flag is set.
      EventAggregatorService.Instance
        .EventAggregator
        .GetEvent<PrismSubscribeNotificationEvent>()
        ?.Publish(new PrismSubscribeNotificationEventArgs(this, token.GetHashCode(), action, null));

      return token;
    }

    public override void Unsubscribe(Action<TPayload> subscriber)
    {
      // Unsubscribing by action reports its caller just as Publish does. Unsubscribing by token,
      // below, sends no notification.
      var (eventSource, eventName) = GetCalling(new StackTrace());
      EventAggregatorService.Instance
        .EventAggregator
        .GetEvent<PrismUnSubscribeNotificationEvent>()
        ?.Publish(new PrismUnSubscribeNotificationEventArgs(this, eventSource, eventName));
      base.Unsubscribe(subscriber);
    }

    public override void Unsubscribe(SubscriptionToken token)
    {
      base.Unsubscribe(token);
    }
  }

  public class MyEventSubscription<TPayload> : EventSubscription<TPayload>, IMyEventSubscription
  {
    /// <summary>
    /// Static per closed generic type, giving one logger per payload type, named for example
    /// "cyroRel.API.MyEventSubscription&lt;System.String&gt;".
    /// </summary>
    internal static readonly log4net.ILog _log = log4net.LogManager.GetLogger($"cyroRel.API.{nameof(MyEventSubscription<TPayload>)}<{typeof(TPayload)}>");

    public EventBase EventRef { get; set; }

    public MyEventSubscription(IDelegateReference actionReference, IDelegateReference filterReference) : base(actionReference, filterReference)
    {
    }

    /// <summary>
    /// The elapsed whole milliseconds are passed as the duration argument.
    /// </summary>
    public override void InvokeAction(Action<TPayload> action, TPayload argument)
    {
      var stopWatch = Stopwatch.StartNew();
      try
      {
        base.InvokeAction(action, argument);
      }
      catch (Exception e)
      {
        // The exception is logged and rethrown. Because the rethrow leaves the method, a failed
        // handler produces no execution notification.
        _log.Warn($"Error calling action with payload: {argument}", e);
        throw;
      }
      finally
      {
        stopWatch.Stop();
      }

      PublishSubscriptionExecutionNotificationEvent(argument, ThreadOption.PublisherThread, stopWatch.ElapsedMilliseconds);
    }

    /// <summary>
    /// Errors while notifying are traced and swallowed, so monitoring can never break event
    /// delivery.
    /// </summary>
    protected void PublishSubscriptionExecutionNotificationEvent(TPayload argument, ThreadOption threading, double durNanosec)
    {
      try
      {
        EventAggregatorService.Instance
          .EventAggregator
          .GetEvent<PrismSubscriberExecutionNotificationEvent>()
          ?.Publish(new PrismSubscriberExecutionNotificationEventArgs(EventRef, SubscriptionToken.GetHashCode(), durNanosec, Action, argument, threading));
      }
      catch (Exception e)
      {
        Trace.TraceError("Error occurred during Execution Notification event {0}", e);
      }
    }
  }

  public class MyBackgroundEventSubscription<TPayload> : BackgroundEventSubscription<TPayload>, IMyEventSubscription
  {
    public EventBase EventRef { get; set; }

    public MyBackgroundEventSubscription(IDelegateReference actionReference, IDelegateReference filterReference) : base(actionReference, filterReference)
    {
    }

    /// <summary>
    /// There is no catch here. If the base call throws, the stopwatch is not stopped and no
    /// notification is sent.
    /// </summary>
    public override void InvokeAction(Action<TPayload> action, TPayload argument)
    {
      var stopWatch = Stopwatch.StartNew();
      base.InvokeAction(action, argument);
      stopWatch.Stop();
      // Measures only the time the base call takes to return, tagged as BackgroundThread.
      PublishSubscriptionExecutionNotificationEvent(argument, ThreadOption.BackgroundThread, stopWatch.ElapsedMilliseconds);
    }

    /// <summary>
    /// Notification failures are traced and not rethrown, matching MyEventSubscription.
    /// </summary>
    protected void PublishSubscriptionExecutionNotificationEvent(TPayload argument, ThreadOption threading, double durNanosec)
    {
      try
      {
        EventAggregatorService.Instance
          .EventAggregator
          .GetEvent<PrismSubscriberExecutionNotificationEvent>()
          ?.Publish(new PrismSubscriberExecutionNotificationEventArgs(EventRef, SubscriptionToken.GetHashCode(), durNanosec, Action, argument, threading));
      }
      catch (Exception e)
      {
        Trace.TraceError("Error occurred during Execution Notification event {0}", e);
      }
    }
  }

  public class MyDispatcherEventSubscription<TPayload> : DispatcherEventSubscription<TPayload>, IMyEventSubscription
  {
    public EventBase EventRef { get; set; }

    /// <summary>
    /// The context is whatever Subscribe resolved: the event's own context, or the one current at
    /// subscribe time.
    /// </summary>
    public MyDispatcherEventSubscription(IDelegateReference actionReference, IDelegateReference filterReference, SynchronizationContext sc) : base(actionReference, filterReference, sc)
    {
    }

    /// <summary>
    /// This subscription type is created only for UIThread subscriptions, so its reports carry that
    /// thread option.
    /// </summary>
    public override void InvokeAction(Action<TPayload> action, TPayload argument)
    {
      var stopWatch = Stopwatch.StartNew();
      base.InvokeAction(action, argument);
      stopWatch.Stop();
      PublishSubscriptionExecutionNotificationEvent(argument, ThreadOption.UIThread, stopWatch.ElapsedMilliseconds);
    }

    /// <summary>
    /// Sends the same id and payload fields as the other two subscription types, so the monitor can
    /// treat all three alike.
    /// </summary>
    protected void PublishSubscriptionExecutionNotificationEvent(TPayload argument, ThreadOption threading, double durNanosec)
    {
      try
      {
        EventAggregatorService.Instance
          .EventAggregator
          .GetEvent<PrismSubscriberExecutionNotificationEvent>()
          ?.Publish(new PrismSubscriberExecutionNotificationEventArgs(EventRef, SubscriptionToken.GetHashCode(), durNanosec, Action, argument, threading));
      }
      catch (Exception e)
      {
        Trace.TraceError("Error occurred during Execution Notification event {0}", e);
      }
    }
  }
}

/*
 * Tests the shared Prism event aggregator: filtered subscriptions, unsubscribing, and the
 * notification events raised on subscribe and, with the monitor on, on publish.
 * HasEventsMonitorArgument both reports and sets the static monitor switch. Each test therefore
 * sets it first, and the second test resets it in a finally block for later tests.
 */
using cyroRel.API;
using cyroRel.API.Events;
using Prism.Events;

namespace cyroRel.API.Tests;

// The monitor switch is static, so these tests run in one class (sequentially).
public class EventsMonitorTests
{
    private static IEventAggregator Aggregator => EventAggregatorService.Instance.EventAggregator;

    [Fact]
    public void Subscribers_get_the_payload_and_the_filter_is_applied()
    {
        EventsMonitorArgumentChecker.HasEventsMonitorArgument(Array.Empty<string>());
        var received = new List<string>();
        var subscribed = new List<PrismSubscribeNotificationEventArgs>();
        // The true argument keeps a strong reference, so the list's Add delegate is not dropped by
        // garbage collection during the test.
        Aggregator.GetEvent<PrismSubscribeNotificationEvent>().Subscribe(subscribed.Add, ThreadOption.PublisherThread, true);

        var ev = Aggregator.GetEvent<HierarchyItemChangedEvent>();
        var token = ev.Subscribe(received.Add, ThreadOption.PublisherThread, true, s => s.StartsWith("nornenia-item://"));

        ev.Publish("nornenia-item://hierarchy=1@id=2");
        // This payload fails the filter and must not reach the list.
        ev.Publish("something else");

        Assert.Equal(new[] { "nornenia-item://hierarchy=1@id=2" }, received);
        // Subscribing is reported even with the monitor off.
        Assert.Contains(subscribed, s => ReferenceEquals(s.EventObj, ev));

        ev.Unsubscribe(token);
        // After Unsubscribe, this third publish must not be delivered.
        ev.Publish("nornenia-item://hierarchy=1@id=3");
        Assert.Single(received);
    }

    [Fact]
    public void With_the_monitor_on_publishing_is_reported_and_still_delivered()
    {
        // Leading and trailing spaces and a slash prefix still count as the monitor argument.
        Assert.True(EventsMonitorArgumentChecker.HasEventsMonitorArgument(new[] { "app.exe", " /EVENTSMONITOR " }));
        try
        {
            var published = new List<PrismPublishNotificationEventArgs>();
            Aggregator.GetEvent<PrismPublishNotificationEvent>().Subscribe(published.Add, ThreadOption.PublisherThread, true);
            var received = new List<int>();
            var ev = Aggregator.GetEvent<ElementFormatDeletedEvent>();
            ev.Subscribe(received.Add, ThreadOption.PublisherThread, true);

            ev.Publish(42);

            Assert.Equal(new[] { 42 }, received);
            Assert.Contains(published, p => ReferenceEquals(p.EventObj, ev));
        }
        finally
        {
            EventsMonitorArgumentChecker.HasEventsMonitorArgument(Array.Empty<string>());
        }
    }
}

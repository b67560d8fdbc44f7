/*
 * Five kinds of event-aggregator activity: subscription, unsubscription, publishing and subscriber
 * execution. None stands for no kind.
 */
using System.Collections.Concurrent;
using Prism.Events;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.Logging;
using Prism.Commands;


// ReSharper disable once CheckNamespace
namespace cyroRel.Utils.WPF.EventAggregators.Monitor
{
#pragma warning disable IDE0028
    public enum EventType
    {
        Subscription,
        UnSubscribe,
        Publish,
        SubscriberExecution,
        None,
    }
#pragma warning restore IDE0028
}

/*
 * Generic Prism PubSubEvent that carries TPayload and adds no behavior of its own.
 */
using Prism.Events;

namespace cyroRel.Utils.WPF.EventAggregators {
  public class MonitorPubSubEvent<TPayload> : PubSubEvent<TPayload> { }
}

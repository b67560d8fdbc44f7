/*
 * Holds one process-wide Prism event aggregator behind a single service instance. All code that
 * goes through Instance publishes and subscribes on the same aggregator.
 */
using Prism.Events;

namespace cyroRel.API
{
    public class EventAggregatorService
    {
        private static object _syncRoot = new object();
        private static readonly EventAggregatorService _instance = new EventAggregatorService();

        IEventAggregator _eventAggregator;

        private EventAggregatorService()
        {
        }

        public static EventAggregatorService Instance { get { return _instance; } }

        /// <summary>
        /// The aggregator is created lazily on first access under a lock, so concurrent first calls
        /// still share one aggregator.
        /// </summary>
        public IEventAggregator EventAggregator
        {
            get
            {
                lock (_syncRoot)
                {
                    if (_eventAggregator == null)
                    {
                        _eventAggregator = new EventAggregator();
                    }
                    return _eventAggregator;
                }
            }
        }
    }
}

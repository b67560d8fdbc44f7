/*
 * Process-wide singleton that creates one Prism EventAggregator lazily on first access, with
 * double-checked locking so that concurrent first reads get the same instance.
 */
using Prism.Events;

namespace cyroRel.Utils.WPF.EventAggregators {
  public class EventAggregatorService {
    private EventAggregatorService() { }

    public static EventAggregatorService Instance { get; } = new EventAggregatorService();

    /// <summary>
    /// Static lock that guards creation; the private constructor keeps Instance as the only
    /// instance.
    /// </summary>
    private static object _syncRoot = new object();
    private IEventAggregator _eventAggregator;

    public IEventAggregator EventAggregator {
      get {
        if (_eventAggregator != null) return _eventAggregator;
        lock (_syncRoot) {
          if (_eventAggregator == null) {
            _eventAggregator = new EventAggregator();
          }

          return _eventAggregator;
        }
      }
    }
  }
}

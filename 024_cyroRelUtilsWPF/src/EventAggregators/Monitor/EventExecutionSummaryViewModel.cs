/*
 * Sums up the executions of one subscriber for a monitor view. Only ExecuteCounter raises change
 * notification through SetProperty; the other properties are plain auto-properties.
 */
namespace cyroRel.Utils.WPF.EventAggregators.Monitor {
  /// <summary>
  /// The view model for event execution summary
  /// </summary>
  public class EventExecutionSummaryViewModel : ViewModelBase {
    private int executeCounter;
    /// <summary>
    /// Because the lock is static, Increment calls are serialized across every instance, not only
    /// within one.
    /// </summary>
    private static readonly object lockObject = new object();

    public PrismSubscriberExecutionNotificationEventArgs ExecutedEventArgs {
      get; set;
    }

    public int SubscriptionToken {
      get; set;
    }

    public int ExecuteCounter {
      get => executeCounter;
      set => SetProperty(ref executeCounter, value);
    }

    public string MethodName {
      get; set;
    }

    public string TargetName {
      get; set;
    }

    public long ElapsedTotal {
      get; set;
    }

    public double ElapsedAverage {
      get; set;
    }

    /// <summary>
    /// Increments this instance.
    /// </summary>
    public void Increment() {
      // The ++ reads and then writes through the setter, so the lock stops concurrent increments
      // from losing counts.
      lock (lockObject) {
        this.ExecuteCounter++;
      }
    }
  }
}

using log4net;
using System;
using System.Threading;
using System.Threading.Tasks;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
  /// <summary>
  /// Represents the arguments passed to handlers of hierarchy provider events, containing information about the operation result, retrieved tasks, and caller context.
  /// </summary>
  /// <remarks>This class encapsulates details about an event occurrence within a hierarchy provider, supporting scenarios such as task cancellation and event logging. It is typically used when subscribing to or raising events related to hierarchy operations, allowing consumers to inspect and interact with the results and associated tasks as needed.</remarks>
  public class HierarchyProviderEventArgs : EventArgs
  {
    /// <summary>
    /// The logger used for recording errors related to this class.
    /// </summary>
    public static readonly ILog _log = LogManager.GetLogger(typeof(HierarchyProviderEventArgs));
    /// <summary>
    /// Gets or sets the result of the hierarchy provider operation.
    /// </summary>
    public HierarchyProviderOperationResult Result { get; set; }
    /// <summary>
    /// Gets or sets the exception that occurred during the provider operation, if any.
    /// </summary>
    public Exception Exception { get; set; }
    /// <summary>
    /// Gets or sets the array of asynchronous tasks associated with the hierarchy provider operation.
    /// </summary>
    public Task[] Tasks { get; set; }
    /// <summary>
    /// Gets or sets the name of the member that called the current operation or process.
    /// </summary>
    public string CallerMemberName { get; set; }
    /// <summary>
    /// Gets or sets the collection of parameters associated with the current context.
    /// </summary>
    public NameValueCollectionEx Parameters { get; set; }
    /// <summary>
    /// Gets or sets the cancellation token source used to signal cancellation for asynchronous operations.
    /// </summary>
    public CancellationTokenSource TokenSource { get; set; }
    /// <summary>
    /// Attempts to cancel all running tasks associated with this instance.
    /// </summary>
    /// <remarks>Tasks that are already completed or canceled are not affected. Cancellation is performed
    /// cooperatively and depends on the tasks honoring their cancellation tokens. Logging may be performed if an
    /// exception occurs during the cancellation process.</remarks>
    /// <returns>true if at least one task was successfully signaled for cancellation; otherwise, false.</returns>
    public bool TryCancel()
    {
      bool result = false;
      // With no tasks, no token source, or every task finished, the method returns false without
      // cancelling anything.
      if (Tasks != null)
      {
        foreach (Task task in Tasks)
        {
          // A faulted task still counts as running here, since only cancelled or completed tasks
          // are skipped.
          if (task != null && !task.IsCanceled && task.Status != TaskStatus.RanToCompletion)
          {
            if (TokenSource != null)
            {
              if (TokenSource.Token.CanBeCanceled)
              {
                try
                {
                  // Every task shares this one source, so the first call signals all of them and
                  // later calls change nothing.
                  TokenSource.Cancel();
                  result = true;
                }
                catch (Exception ex)
                {
                  Extensions.ErrorFunc(_log, () => { return $"{nameof(TryCancel)}: exception occurred"; }, ex);
                  // Returns false even if an earlier task was already signalled.
                  return false;
                }
              }
            }
          }
        }
      }
      return result;
    }
    public HierarchyProviderEventArgs() : base()
    {
      // Starts as Failure, so handlers see a failure unless the operation sets another result.
      Result = HierarchyProviderOperationResult.Failure;
      // Handlers can add parameters without a null check unless a caller replaces the collection
      // with null.
      Parameters = new NameValueCollectionEx();
    }
    public override string ToString()
    {
      // Only the result is shown, not the exception, caller or parameters.
      return $"{nameof(HierarchyProviderEventArgs)}: Result='{Result}'";
    }
  }
}

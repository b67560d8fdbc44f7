/*
 * Measures elapsed time over a using scope. The stopwatch starts when the instance is made, and
 * Dispose stops it and passes the elapsed time to an optional callback once.
 */
using System.Diagnostics;

namespace cyroRel.Web.Domain.Helpers;

public class PerformanceTester : IDisposable {
    public PerformanceTester() {
        _stopwatch.Start();
    }

    public PerformanceTester(Action<TimeSpan> callback) : this() { _callback = callback; }

    public static PerformanceTester Start(Action<TimeSpan> callback) => new(callback);

    /// <summary>
    /// Result can be read at any time. Before disposal it keeps growing, and afterwards it stays
    /// frozen.
    /// </summary>
    public TimeSpan Result => _stopwatch.Elapsed;

    Stopwatch _stopwatch = new();
    private bool disposed = false;

    private Action<TimeSpan> _callback;

    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing) {
        if (!disposed) {
            // The callback runs only on explicit disposal. The finalizer path just marks the
            // instance disposed.
            if (disposing) {
                _stopwatch.Stop();
                _callback?.Invoke(Result);
            }
            disposed = true;
        }
    }

    ~PerformanceTester() {
        Dispose(false);
    }
}

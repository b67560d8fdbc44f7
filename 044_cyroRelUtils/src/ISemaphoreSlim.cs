/*
 * Mirrors SemaphoreSlim's count, timed and cancellable waits, sync and async, and release, plus a
 * factory. Callers can then be handed another implementation, and can ask whether the semaphore is
 * already disposed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Utils
{
    /// <summary>
    /// A replaceable SemaphoreSlim (see DefaultSemaphoreSlim and SemaphoreSlimExtensions).
    /// </summary>
    public interface ISemaphoreSlim : IDisposable
    {
        int CurrentCount { get; }

        bool IsDisposed { get; }

        bool Wait(TimeSpan? timeout, CancellationToken cancellationToken);

        bool Wait(int millisecondsTimeout, CancellationToken cancellationToken);

        Task<bool> WaitAsync(TimeSpan? timeout, CancellationToken cancellationToken);

        Task<bool> WaitAsync(int millisecondsTimeout, CancellationToken cancellationToken = default);

        int Release(int releaseCount = 1);
    }

    public interface ISemaphoreSlimFactory
    {
        ISemaphoreSlim Create();
    }
}

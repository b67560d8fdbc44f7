/*
 * Adapts a SemaphoreSlim to ISemaphoreSlim, mapping a nullable timeout and an optional token onto
 * the matching SemaphoreSlim overload. The wrapped semaphore is disposed with the wrapper only
 * when disposeOnExit is true; otherwise whoever passed it in keeps ownership.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Utils
{
	[DebuggerDisplay("Current Count = {CurrentCount}")]
	public class DefaultSemaphoreSlim : ISemaphoreSlim
	{
		public DefaultSemaphoreSlim(SemaphoreSlim semaphoreSlim, bool disposeOnExit = false)
		{
			SemaphoreSlim = semaphoreSlim ?? throw new ArgumentNullException(nameof(semaphoreSlim));
			DisposeOnExit = disposeOnExit;
		}

		internal SemaphoreSlim SemaphoreSlim { get; }

		private bool DisposeOnExit { get; }

		public int CurrentCount => SemaphoreSlim.CurrentCount;

		public bool IsDisposed { get; private set; }

		protected virtual void Dispose(bool disposing)
		{
			if (IsDisposed)
				return;

			// Second and later calls already returned above; without DisposeOnExit only the flag
			// changes and the semaphore stays usable by its owner.
			if (disposing)
				if (DisposeOnExit)
					SemaphoreSlim.Dispose();

			IsDisposed = true;
		}

		public void Dispose()
		{
			// Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		public bool Wait(TimeSpan? timeout, CancellationToken cancellationToken)
		{
			// A null timeout becomes -1 milliseconds, which SemaphoreSlim treats as waiting
			// without limit.
			if (timeout != null)
				if (cancellationToken != default)
					return SemaphoreSlim.Wait(timeout.Value, cancellationToken);
				else
					return SemaphoreSlim.Wait(timeout.Value);
			else
				return Wait(-1, cancellationToken);
		}

		public bool Wait(int millisecondsTimeout, CancellationToken cancellationToken)
		{
			// A default token equals CancellationToken.None, so the overload without a token is
			// used and the wait cannot be cancelled.
			if (cancellationToken != default)
				return SemaphoreSlim.Wait(millisecondsTimeout, cancellationToken);
			else
				return SemaphoreSlim.Wait(millisecondsTimeout);
		}

		public async Task<bool> WaitAsync(TimeSpan? timeout, CancellationToken cancellationToken)
		{
			if (timeout != null)
				if (cancellationToken != default)
					return await SemaphoreSlim.WaitAsync(timeout.Value, cancellationToken);
				else
					return await SemaphoreSlim.WaitAsync(timeout.Value);
			else
				return await WaitAsync(-1, cancellationToken);
		}

		public async Task<bool> WaitAsync(int millisecondsTimeout, CancellationToken cancellationToken = default)
		{
			if (cancellationToken != default)
				return await SemaphoreSlim.WaitAsync(millisecondsTimeout, cancellationToken);
			else
				return await SemaphoreSlim.WaitAsync(millisecondsTimeout);
		}

		/// <summary>
		/// Returns the count the semaphore had before this release.
		/// </summary>
		public int Release(int releaseCount = 1)
		{
			return SemaphoreSlim.Release(releaseCount);
		}
	}
}

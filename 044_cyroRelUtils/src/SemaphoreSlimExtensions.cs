/*
 * Adds shorter Wait and WaitAsync overloads to ISemaphoreSlim that fill in -1, meaning wait
 * without limit, for a missing timeout and a default token for a missing CancellationToken.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Utils
{
	public static class SemaphoreSlimExtensions
	{
		public static void Wait(this ISemaphoreSlim sw)
		{
			sw.Wait(-1, CancellationToken.None);
		}

		public static void Wait(this ISemaphoreSlim sw, CancellationToken cancellationToken)
		{
			sw.Wait(-1, cancellationToken);
		}

		public static bool Wait(this ISemaphoreSlim sw, TimeSpan timeout)
		{
			return sw.Wait(timeout, default);
		}

		public static bool Wait(this ISemaphoreSlim sw, int millisecondsTimeout)
		{
			return sw.Wait(millisecondsTimeout, default);
		}

		/// <summary>
		/// The untimed overloads drop the bool result, because an unlimited wait only ends by
		/// acquiring the semaphore or by cancellation.
		/// </summary>
		public static Task WaitAsync(this ISemaphoreSlim sw)
		{
			return sw.WaitAsync(-1, default);
		}

		public static Task WaitAsync(this ISemaphoreSlim sw, CancellationToken cancellationToken)
		{
			return sw.WaitAsync(-1, cancellationToken);
		}

		public static Task<bool> WaitAsync(this ISemaphoreSlim sw, int millisecondsTimeout)
		{
			return sw.WaitAsync(millisecondsTimeout, default);
		}

		public static Task<bool> WaitAsync(this ISemaphoreSlim sw, TimeSpan timeout)
		{
			return sw.WaitAsync(timeout, default);
		}
	}
}

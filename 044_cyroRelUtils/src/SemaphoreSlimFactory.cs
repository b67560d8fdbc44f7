/*
 * Hands out ISemaphoreSlim wrappers that own their SemaphoreSlim and dispose it with themselves.
 */
using System;
using System.Threading;

namespace cyroRel.Utils
{
    public class SemaphoreSlimFactory : ISemaphoreSlimFactory
    {
		public SemaphoreSlimFactory(Func<SemaphoreSlim> semaphoreSlimCreator = null)
		{
			SemaphoreSlimCreator = semaphoreSlimCreator;
		}

		private Func<SemaphoreSlim> SemaphoreSlimCreator { get; }

		/// <summary>
		/// Each call uses the injected creator, or without one makes a semaphore with one free
		/// slot, so by default only one holder at a time.
		/// </summary>
		public ISemaphoreSlim Create() => new DefaultSemaphoreSlim(SemaphoreSlimCreator == null ? DefaultSemaphoreSlimCreator() : SemaphoreSlimCreator(), disposeOnExit: true);

		private SemaphoreSlim DefaultSemaphoreSlimCreator() => new SemaphoreSlim(1);
	}
}

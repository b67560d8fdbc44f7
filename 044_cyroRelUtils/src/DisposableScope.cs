/*
 * Runs cleanup once: the first Dispose call, or the finalizer if none came, runs the OnDispose
 * hook and then the optional constructor action.
 */
using System;
using System.Diagnostics;

namespace cyroRel.Utils
{
	[DebuggerDisplay("IsDisposed = {IsDisposed}, HasDisposeAction = {HasDisposeAction}")]
	public class DisposableScope : IDisposable
	{
		private Action DisposeAction { get; }

		public bool IsDisposed { get; private set; }

		public DisposableScope(Action disposeAction = null)
		{
			DisposeAction = disposeAction;
		}

		public void Dispose()
		{
			// Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (IsDisposed)
				return;

			// Set first, so a re-entrant or failed cleanup is not repeated.
			IsDisposed = true;
			OnDispose();
			DisposeAction?.Invoke();
		}

		~DisposableScope()
		{
			Dispose(false);
		}

		protected virtual void OnDispose()
		{
		}
	}
}

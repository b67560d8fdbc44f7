/*
 * Base class for search-term caches: a concurrent dictionary from ID to a CacheState and item
 * pair, a weak reference to the hierarchy provider, and a 30-second PeriodicTimer loop that calls
 * SynchronizeCacheAsync. The virtual members throw NotImplementedException, so subclasses override
 * those they use. IsDirty reports whether any entry is in an unsaved state, and Dispose cancels
 * the timer loop and drops the provider.
 */
using cyroRel.Utils;

using log4net;
using Nornenia.Unify.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
namespace cyroRel.API.Cache
{
	public class SearchesCache<T> : IDisposable
	{
		protected WeakReference<IHierarchyProvider> _hierarchyProvider = null;
		protected ConcurrentDictionary<int, Tuple<CacheState, T>> _cache = null;

		private readonly ILog _log = LogManager.GetLogger("cyroRel.API.Cache.SearchesCache");
		protected bool _synchronising;
		protected bool _isStartup;

		private PeriodicTimer _synchronisationTimer;
		private CancellationTokenSource _synchronisationTimerCancel;
		public SearchesCache(IHierarchyProvider hierarchyProvider)
		{
			_cache = new ConcurrentDictionary<int, Tuple<CacheState, T>>();
			// With a null provider no timer loop starts and _isStartup stays false, so a subclass
			// sync only runs once something is dirty.
			if (hierarchyProvider == null)
			{
				_log.Info($"Initialize not called on SearchesCache");
				return;
			}
			_hierarchyProvider = new WeakReference<IHierarchyProvider>(hierarchyProvider);
			_synchronising = false;
			_isStartup = true;
			SynchronizeCacheAsyncCompleted += (sender, e) => { };

			int periodInMS = 30000;
			_synchronisationTimer = new PeriodicTimer(TimeSpan.FromMilliseconds(periodInMS));
			_synchronisationTimerCancel = new CancellationTokenSource();
			// The loop runs on the thread pool and is not awaited, so its exceptions are not seen
			// by the constructor.
			_ = Task.Run(() => SynchronisationTimerLoop(_synchronisationTimer, _synchronisationTimerCancel.Token));
		}

		private async Task SynchronisationTimerLoop(PeriodicTimer timer, CancellationToken cancellationToken)
		{
			// WaitForNextTickAsync returns false once the timer is disposed, ending the loop; a
			// cancellation during the wait throws from this call, outside the try block.
			while (await timer.WaitForNextTickAsync(cancellationToken))
			{
				if (cancellationToken.IsCancellationRequested)
				{
					_log.Info("Shutdown of Timer (cancellationToken)");
					break;
				}

				try
				{
					_log.Info("Do Work");
					await this.SynchronizeCacheAsync();
				}
				catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
				{
					_log.Info("Shutdown of Timer (OperationCanceled)");
					return;
				}
				catch (Exception ex)
				{
					_log.Exception(ex, $"Error in call to 'SynchronizeCacheAsync'");
				}
			}
		}

		/// <summary>
		/// Returns one below both zero and the smallest key: an empty cache gives -1, keys {5} give
		/// -1, keys {5, -3} give -4.
		/// </summary>
		protected int GetNextID()
		{
			// Id has to be negative.
			int newNegativeMarker = 0;
			int minExisting = int.MaxValue;
			if (_cache.Keys.Count > 0)
			{
				minExisting = _cache.Keys.Min();
			}
			return Math.Min(newNegativeMarker, minExisting) - 1;
		}
		protected void OnSynchronizeCacheAsyncCompleted()
		{
			SynchronizeCacheAsyncCompleted?.Invoke(this, EventArgs.Empty);
		}

		public virtual Task SynchronizeCacheAsync()
		{
			throw new NotImplementedException();
		}

		public virtual Task ReloadCacheAsync()
		{
			throw new NotImplementedException();
		}

		public virtual IEnumerable<T> SearchTerms
		{
			get { throw new NotImplementedException(); }
		}

		public virtual void AddSearchTerm(string term)
		{
			throw new NotImplementedException();
		}

		public virtual void AddSearchTerm(string term, string name) 
		{
			throw new NotImplementedException();
		}

		public event EventHandler SynchronizeCacheAsyncCompleted;


		public IHierarchyProvider TryGetHierarchyProvider()
		{
			if (_hierarchyProvider is not null && _hierarchyProvider.TryGetTarget(out IHierarchyProvider hp))
			{
				return hp;
			}
			return null;
		}

		public void Dispose()
		{
			_hierarchyProvider = null;

			// Cancellation comes before disposing the timer so the loop's pending wait ends.
			_synchronisationTimerCancel?.Cancel();
			_synchronisationTimer?.Dispose();
			_synchronisationTimer = null;
			_synchronisationTimer = null;
		}

		/// <summary>
		/// Deleted and UpdateFromMemToDB entries count as dirty alongside MemoryOnly; only DataBase
		/// entries do not.
		/// </summary>
		public bool IsDirty =>
			_cache.Values.Any(
					x =>
						x.Item1 == CacheState.MemoryOnly
					 || x.Item1 == CacheState.Deleted
					 || x.Item1 == CacheState.UpdateFromMemToDB
					);
	}
}

/*
 * Keeps recent search terms in the inherited _cache, keyed by ID, with each term tagged as
 * memory-only or loaded from the database. AddSearchTerm stores a memory-only item and starts a
 * sync without awaiting it. A sync saves the memory-only items through the hierarchy provider,
 * reloads the full list, puts back items added during the save, raises the completion event, and
 * runs again while IsDirty is set. ReloadCacheAsync does only the reload and the event. The
 * constructor registers the instance with the static completion event.
 */
using HierarchyCommon;
using cyroRel.Utils;

using log4net;
using Nornenia.Unify.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
namespace cyroRel.API.Cache
{
	public class RecentSearchesCache : SearchesCache<RecentSearchItem>
	{
		private static readonly ILog _log = LogManager.GetLogger("cyroRel.API.Cache.RecentSearchesCache");
		public RecentSearchesCache(IHierarchyProvider hierarchyProvider) : base(hierarchyProvider)
		{
			SynchronizeCacheAsyncCompletedEvent.RegisterSearchesCache(this);
		}

		public override async Task SynchronizeCacheAsync()
		{
			// The startup sync runs even if a sync is in progress or nothing is dirty. A missing
			// provider still stops it.
			if ((_synchronising || IsDirty == false) && _isStartup == false)
			{
				return;
			}

			var hp = TryGetHierarchyProvider();
			if (hp == null)
			{
				return;
			}

			_synchronising = true;
			try
			{
			// 1. write changes to DB
			List<RecentSearchItem> dirtyItems =
				(from x in _cache.Values where x.Item1 == CacheState.MemoryOnly select x.Item2).ToList();

			foreach (var dirtyItem in dirtyItems)
			{
				await hp.ElementLink_SaveSearchTermAsRecentAsync(dirtyItem.SearchTerm);
			}

			// 2. reload all from DB; entries added while saving are kept for the next sync
			var pendingItems = _cache.Values.Where(x => x.Item1 == CacheState.MemoryOnly && !dirtyItems.Contains(x.Item2)).ToList();
			await GetRecentSearchesAsync(hp);
			foreach (var p in pendingItems)
			{
				_cache.TryAdd(p.Item2.ID, p);
			}
			}
			finally
			{
				// The flag is reset even when a save throws, but _isStartup and the event change
				// only after a successful pass.
				_synchronising = false;
			}
			_isStartup = false;
			OnSynchronizeCacheAsyncCompleted();
			if (IsDirty)
			{
				// Runs again while items added during this pass are still unsaved.
				await SynchronizeCacheAsync();
			}
		}

		private async Task GetRecentSearchesAsync(IHierarchyProvider hp)
		{
			// The cache is cleared before the fetch, so a failed or empty result leaves it empty.
			// Exceptions are logged, not thrown.
			_cache.Clear();

			try
			{
				HierarchyProviderResult<List<RecentSearchItem>> recentSearchTerms = hp == null ? null : await hp.ElementLink_GetRecentSearchTermsAsync();
				if (recentSearchTerms != null && recentSearchTerms.IsSuccess && recentSearchTerms.Result is not null)
				{
					// Sync up the result with the cache.
					foreach (RecentSearchItem synced in recentSearchTerms.Result)
					{
						// Both adding and updating store the database copy with
						// CacheState.DataBase.
						_cache.AddOrUpdate(
								synced.ID,
								new Tuple<CacheState, RecentSearchItem>(CacheState.DataBase, synced),
								(int key, Tuple<CacheState, RecentSearchItem> oldValue) => new Tuple<CacheState, RecentSearchItem>(CacheState.DataBase, synced));
					}
				}
			}
			catch (Exception ex)
			{
				_log.Exception(ex, "");
			}
		}


		public override async Task ReloadCacheAsync()
		{
			_synchronising = true;
			await GetRecentSearchesAsync(TryGetHierarchyProvider());
			_synchronising = false;							 // set synchronisationComplete
			OnSynchronizeCacheAsyncCompleted();				 // fire events
		}

		public override void AddSearchTerm(string term)
		{
			var addItem = new RecentSearchItem()
			{
				SearchTerm = term,
				CreatedOn = DateTime.Now,
				ID = GetNextID()
			};

			_cache.TryAdd(addItem.ID, new Tuple<CacheState, RecentSearchItem>(CacheState.MemoryOnly, addItem));

			// The task is discarded, so the caller returns before the save completes.
			_ = SynchronizeCacheAsync();
		}

		public override IEnumerable<RecentSearchItem> SearchTerms
		{
			get
			{
				if (_cache != null)
				{
					// Returns a lazy query, newest first by CreatedOn, that reads the live cache
					// each time it is enumerated.
					return
						from x in _cache.Values
						select x.Item2 into items
						orderby items.CreatedOn descending
						select items;
				}
				else
				{
					return new List<RecentSearchItem>();
				}
			}
		}

		public static StaticEventHandler<RecentSearchesCache, RecentSearchItem> SynchronizeCacheAsyncCompletedEvent = new StaticEventHandler<RecentSearchesCache, RecentSearchItem>();
	}
}

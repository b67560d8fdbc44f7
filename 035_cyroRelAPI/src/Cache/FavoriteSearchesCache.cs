/*
 * Keeps an in-memory map of favourite search items keyed by ID, each tagged with a CacheState of
 * MemoryOnly, Deleted or DataBase. Adding or removing a term only marks the entry and then starts
 * a background synchronisation. That pass pushes pending saves and deletes to the hierarchy
 * provider, reloads the list from the server and raises the completion event. Lookups match search
 * queries after clearing fields that should not affect whether two searches are the same.
 */
using log4net;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace cyroRel.API.Cache
{
	public class FavoriteSearchesCache : SearchesCache<FavoriteSearchItem>
	{
		#region Static fields and events
		private static readonly log4net.ILog _log = log4net.LogManager.GetLogger("cyroRel.API.Cache.FavoriteSearchesCache");

		/// <summary>
		/// Static event shared by all instances; each constructed cache registers itself with it.
		/// </summary>
		public static StaticEventHandler<FavoriteSearchesCache, FavoriteSearchItem> SynchronizeCacheAsyncCompletedEvent = new StaticEventHandler<FavoriteSearchesCache, FavoriteSearchItem>();
		#endregion

		public FavoriteSearchesCache(IHierarchyProvider hierarchyProvider) : base(hierarchyProvider)
		{
			SynchronizeCacheAsyncCompletedEvent.RegisterSearchesCache(this);
		}

		public override async Task SynchronizeCacheAsync()
		{
			// A pass already running, or nothing dirty, ends the call, except on the first run,
			// which goes on so the cache gets loaded.
			if (_synchronising || !IsDirty)
			{
				if (!_isStartup)
				{
					return;
				}
			}
			IHierarchyProvider hp = this.TryGetHierarchyProvider();
			if (hp == null)
			{
				return;
			}
			this._synchronising = true;
			try
			{
			// Snapshotted with ToList so the set stays fixed across the awaits below.
			var saveItems = _cache.Values.Where(x => x.Item1 == CacheState.MemoryOnly).Select(x => x.Item2).ToList();
			foreach (var i in saveItems)
			{
				await hp.ElementLink_SaveSearchTermAsFavoriteAsync(i.SearchTerm, i.Name);
			}

			var deleteItems = _cache.Values.Where(x => x.Item1 == CacheState.Deleted).Select(x => x.Item2).ToList();
			foreach (var i in deleteItems)
			{
				await hp.ElementLink_RemoveSearchTermFromFavoritesAsync(i.ID);
			}

			// This clears the cache and refills it from the server, so the saved MemoryOnly and Deleted
			// entries are dropped and server IDs replace the local GetNextID values.
			var pendingItems = _cache.Values.Where(x => x.Item1 == CacheState.MemoryOnly && !saveItems.Contains(x.Item2)).ToList();
			// Items added as MemoryOnly during the awaits above were not in the snapshot; they are
			// re-added after the reload so a later pass saves them. TryAdd skips any whose local
			// ID now matches a server ID.
			await this.GetSearchTermsAsync(hp);
			foreach (var p in pendingItems)
			{
				_cache.TryAdd(p.Item2.ID, p);
			}
			}
			finally
			{
				// Resets the flag even when a provider call throws; the exception then propagates
				// and the completion event is not raised.
				_synchronising = false;
			}
			_isStartup = false;
			OnSynchronizeCacheAsyncCompleted();
			// Changes made while this pass ran trigger another full pass.
			if (IsDirty)
			{
				await SynchronizeCacheAsync();
			}
		}

		private async Task GetSearchTermsAsync(IHierarchyProvider hp)
		{
			// Cleared before fetching, so a failed or null result leaves the cache empty;
			// exceptions are logged, not rethrown.
			this._cache.Clear();
			try
			{
				HierarchyProviderResult<List<FavoriteSearchItem>> result = hp == null ? null : await hp.ElementLink_GetFavoriteSearchTermsAsync();

				if (result != null && result.IsSuccess && result.Result != null )
				{
					foreach (var synced in result.Result)
					{
						// If the server list repeats an ID, the last item wins.
						_cache.AddOrUpdate(synced.ID, new Tuple<CacheState, FavoriteSearchItem>(CacheState.DataBase, synced), (key, oldValue) => new Tuple<CacheState, FavoriteSearchItem>(CacheState.DataBase, synced));
					}
				}
			}
			catch (Exception e)
			{
				_log.Exception(e, "");
			}
		}

		public override async Task ReloadCacheAsync()
		{
			// Unsynced local entries are discarded by the reload; the flag makes overlapping sync
			// calls return early, except on startup.
			this._synchronising = true;
			await GetSearchTermsAsync(this.TryGetHierarchyProvider());
			this._synchronising = false;
			OnSynchronizeCacheAsyncCompleted();
		}

		public override void AddSearchTerm(string term, string name)
		{
			// GetNextID gives a temporary local key until the server list replaces it.
			var m = new FavoriteSearchItem() { SearchTerm = term, CreatedOn = DateTime.Now, ID = GetNextID(), Name = name };
			this._cache.TryAdd(m.ID, new Tuple<CacheState, FavoriteSearchItem>(CacheState.MemoryOnly, m));
			//No need to wait.
			SynchronizeCacheAsync();
		}

		public void RemoveSearchTerm(Nornenia.Unify.Common.Search.SearchQuery searchQuery)
		{
			var i = this.FindFavoriteSearchItem(searchQuery);
			if (i!=null)
			{
				// Only succeeds if the entry is still the same tuple found; if a sync replaced it
				// meanwhile, nothing changes.
				this._cache.TryUpdate(i.Item2.ID, new Tuple<CacheState, FavoriteSearchItem>(CacheState.Deleted, i.Item2), i);
				//No need to wait.
				SynchronizeCacheAsync();
			}
		}

		private Tuple<CacheState, FavoriteSearchItem> FindFavoriteSearchItem(Nornenia.Unify.Common.Search.SearchQuery searchQuery)
		{
			if (searchQuery == null)
			{
				return null;
			}
			// Paging and browsability are zeroed and empty text nulled, so queries differing only
			// there match, e.g. page 3, size 20 equals a saved page 0 query.
			Nornenia.Unify.Common.Search.SearchQuery clone = searchQuery.CloneNotNull();
			clone.Page = 0;
			clone.PageSize = 0;
			clone.NonBrowsable = false;
			if (String.IsNullOrEmpty(clone.SearchText))
			{
				clone.SearchText = null;
			}
			// A site-wide search ignores the current item, so its URI is dropped.
			if (clone.Scope == Nornenia.Unify.Common.Search.SearchScope.Site)
			{
				clone.CurrentItemUri = null;
			}

			// States are not checked, so entries already marked Deleted still match.
			foreach (var i in _cache.Values)
			{
				if (i==null || (i.Item2 == null) || String.IsNullOrEmpty(i.Item2.SearchTerm))
				{
					continue;
				}
				Nornenia.Unify.Common.Search.SearchQuery q = null;
				try
				{
					q = i.Item2.SearchTerm == null ? null : SerializationHelper.FromJSONSearchQuery(i.Item2.SearchTerm);
				}
				catch (Exception e)
				{
					_log.Exception(e, "Failed to parse " + i.Item2.SearchTerm.ToStringEx() + " to SearchQuery");
				}

				if (q == null)
				{
					continue;
				}
				q.Page = 0;
				q.PageSize = 0;
				q.NonBrowsable = false;
				if (String.IsNullOrEmpty(q.SearchText))
				{
					q.SearchText = null;
				}
				if (q.Scope == Nornenia.Unify.Common.Search.SearchScope.Site)
				{
					q.CurrentItemUri = null;
				}

				// Returns the first entry whose normalised query is equal.
				if (q.Equals(clone))
				{
					return i;
				}
			}
			return null;
		}

		public bool IsFavoriteSearchTerm(Nornenia.Unify.Common.Search.SearchQuery searchQuery)
		{
			if (FindFavoriteSearchItem(searchQuery) != null)
			{
				return true;
			}
			return false;
		}

		public override IEnumerable<FavoriteSearchItem> SearchTerms
		{
			get
			{
				if (this._cache != null)
				{
					// Includes entries in every state, Deleted ones too, sorted by Name.
					return this._cache.Values.Select(x => x.Item2).OrderBy(x => x.Name);
				}
				else
				{
					return new List<FavoriteSearchItem>();
				}
			}
		}
	}
}

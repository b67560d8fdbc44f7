/*
 * Caches lookup results (repository field lists, keyword string maps and option-filtered maps) in
 * an IMemoryCache, split into one cache group per repository ID. One dictionary from repository ID
 * to ICacheGroup is itself stored in the memory cache under a single key, and every access to it
 * goes through a static lock. Each Get/Set pair builds a string key from its arguments and hands
 * it to that repository's group, which is created on first use. Reset either clears one group or
 * drops the whole dictionary and disposes every group, and Dispose runs the full reset.
 */
using cyroRel.Utils;
using Nornenia.API;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.API.Cache
{
	using Microsoft.Extensions.Caching.Memory;
	using static System.Linq.Enumerable;

	public class LookupCache : ILookupCache, IDisposable
	{
		internal static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(LookupCache));

		
		/// <summary>
		/// The group dictionary slides for 2.1 minutes, a little longer than the 2 minutes given to
		/// each group.
		/// </summary>
		private  static readonly TimeSpan _slidingExpiration = TimeSpan.FromMinutes(2);
		private static readonly TimeSpan _mapSlidingExpiration = TimeSpan.FromMinutes(2.1);
		private readonly IMemoryCache _cache;
		const string groupsKey = "Lookup";
		const string Null = "<null>";
		/// <summary>
		/// Static, so the lock is shared by every LookupCache instance, even ones built over
		/// different IMemoryCache objects.
		/// </summary>
		private static readonly object _groupsLock = new object();

		public LookupCache(Microsoft.Extensions.Caching.Memory.IMemoryCache cache)
		{
			_cache = cache ?? throw new ArgumentNullException(nameof(cache));
		}

		public void Dispose()
		{
			Reset();
		}

		/// <summary>
		/// Unlike getOrCreateGroups this never adds anything, so Reset can run without creating a
		/// dictionary just to clear it.
		/// </summary>
		private Dictionary<int, ICacheGroup> getCacheGroupsOrDefault()
		{
			return
			_cache.TryGetValue(groupsKey, out Dictionary<int, ICacheGroup> value)
				? value
				: null;
		}
		/// <summary>
		/// A missing or stored-null entry is replaced, and the value CacheAdd returns becomes the
		/// dictionary. Both callers hold _groupsLock.
		/// </summary>
		private Dictionary<int, ICacheGroup> getOrCreateGroups()
		{
			return
			_cache.TryGetValue(groupsKey, out Dictionary<int, ICacheGroup> value) && value!=null
				? value
				: _cache.CacheAdd(groupsKey, new Dictionary<int, ICacheGroup>(), _log, slidingExpiration: _mapSlidingExpiration);
		}

		/// <summary>
		/// The prefixes Lookup1, Lookup2 and Lookup3 keep the three key shapes apart. For example,
		/// repository 7 with keyword "A" and a null parent gives "Lookup2.7.A.".
		/// </summary>
		private string createGroupKey(int repositoryID) => $"Lookup1.{repositoryID}";
		private string createGroupKey(int lookupRepositoryID, string keyword, string parentKeyword) => $"Lookup2.{lookupRepositoryID}.{keyword}.{parentKeyword}";
		private string createGroupKey(int repositoryId, LookupOptionsWithFilters lookupOptions) => $"Lookup3.{repositoryId}.{Format(lookupOptions)}";
		

		private string Format(LookupOptionsWithFilters lookupOptions)
		{
			if (lookupOptions == null)
			{
				return Null;
			}
			List<string> words = new List<string>();
			if (!string.IsNullOrEmpty(lookupOptions.FilterString))
			{
				words.Add("FilterString="+ lookupOptions.FilterString.FormatValue());
			}

			// Filters?.Any() yields a bool?, so comparing with true also skips a null Filters
			// list.
			if (true == lookupOptions.Filters?.Any())
			{
				// For example, a filter "x" with values 1 and 2 becomes "[x=1,2]", and several
				// filters are joined with "/".
				words.Add("[" + string.Join("/",lookupOptions.Filters.Select(Format)) + "]");
			}

			if (lookupOptions.SearchOptions != null)
			{
				words.Add(Format(lookupOptions.SearchOptions));
			}

			return words.JoinNotNullOrEmpty(",");
		}

		private static string Format(KeyValuePair<string, List<object>> filter) => filter.Key + "=" + filter.Value?.Select(a => $"{a}").JoinNotNullOrEmpty(",");

		private static string Format(SearchOptions searchOptions)
		{
			if (searchOptions != null)
			{
				// For example, page 2 with page size 50 gives "2/50/" followed by the sort
				// columns.
				return $"{searchOptions.Page}/{searchOptions.PageSize}/{Format(searchOptions.SortedColumns)}";
			}
			return Null;
		}

		/// <summary>
		/// Each sort column becomes "Name-Direction", and a null name becomes "&lt;null&gt;".
		/// </summary>
		private static string Format(List<SortOptions> sortOptions) => sortOptions == null ? Null : sortOptions.Select(a => $"{a.ColumnName  ?? Null}-{a?.SortDirection.ToString() ?? Null}").JoinNotNullOrEmpty(",") ?? "";

		/// <summary>
		/// Even a plain lookup goes through getOrCreateGroups, so an empty dictionary is added if
		/// none is cached.
		/// </summary>
		private ICacheGroup getGroupOrDefault(int lookupRepositoryID)
		{
			lock (_groupsLock)
			{
				return
					getOrCreateGroups().TryGetValue(lookupRepositoryID, out ICacheGroup value)
						? value
						: null;
			}
		}

		private ICacheGroup getOrCreateGroup(int lookupRepositoryID)
		{
			lock (_groupsLock)
			{
				// The lock is re-entrant, so calling getGroupOrDefault while already holding it is
				// allowed. A new group shares _cache and gets the 2-minute sliding expiration.
				return getGroupOrDefault(lookupRepositoryID) ?? (ICacheGroup)(getOrCreateGroups()[lookupRepositoryID] = new CacheGroup(_cache, _slidingExpiration));
			}
		}
		#region Fields

		public (bool, List<HierarchyCommon.RepositoryField>) GetFields(int repositoryId) 
			=> getOrCreateGroup(repositoryId).Get<List<HierarchyCommon.RepositoryField>>(createGroupKey(repositoryId));

		public List<HierarchyCommon.RepositoryField> SetFields(int repositoryId, List<HierarchyCommon.RepositoryField> values) 
			=> getOrCreateGroup(repositoryId).Set(createGroupKey(repositoryId), values);

		#endregion
		#region StringMap

		public List<Dictionary<string, string>> SetStringMap(int lookupRepositoryID, string keyword, string parentKeyword, List<Dictionary<string, string>> values)
			=> getOrCreateGroup(lookupRepositoryID).Set(createGroupKey(lookupRepositoryID, keyword, parentKeyword), values);

		public (bool, List<Dictionary<string, string>>) GetStringMap(int lookupRepositoryID, string keyword, string parentKeyword) 
			=> getOrCreateGroup(lookupRepositoryID).Get<List<Dictionary<string, string>>>(createGroupKey(lookupRepositoryID, keyword, parentKeyword));

		#endregion
		#region Map
		public List<Dictionary<string, object>> SetMap(int repositoryId, LookupOptionsWithFilters lookupOptions, List<Dictionary<string, object>> values) 
			=> getOrCreateGroup(repositoryId).Set(createGroupKey(repositoryId, lookupOptions), values);

		public (bool, List<Dictionary<string, object>>) GetMap(int repositoryId, LookupOptionsWithFilters lookupOptions) 
			=> getOrCreateGroup(repositoryId).Get<List<Dictionary<string, object>>>(createGroupKey(repositoryId, lookupOptions));

		#endregion

		/// <summary>
		/// Clears an existing group only and never creates one for an unknown ID.
		/// </summary>
		public void Reset(int lookupRepositoryID)
		{
			getGroupOrDefault(lookupRepositoryID)?.Reset();
		}

		public void Reset()
		{
			lock (_groupsLock)
			{
				Dictionary<int, ICacheGroup> map = getCacheGroupsOrDefault();

				if (map != null)
				{
					// The key is removed first, and the groups are copied out before Clear so that
					// each one can still be disposed afterward.
					_cache.Remove(groupsKey);
					ICacheGroup[] values = map.Values.ToArray();
					map.Clear();

					values.ForEach(a => a.Dispose());
				}
			}
		}
	}

}

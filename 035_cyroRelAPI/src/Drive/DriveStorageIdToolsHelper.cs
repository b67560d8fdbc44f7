/*
 * Wraps a storage id resolver so callers get one interface for resolving drive item ids and for
 * cache operations. The constructor can put a caching layer around the resolver, and every cache
 * member forwards to that layer or does nothing when there is none.
 */
using cyroRel.Common.Drive;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.API.Drive
{
	public class DriveStorageIdToolsHelper : IDriveStorageIdToolsHelper
	{
		private readonly IStorageIdResolver _tools;
		private readonly IDriveStorageIdToolsCache _cache;

		public DriveStorageIdToolsHelper(IStorageIdResolver hierarchyProvider, bool withCache = true)
		{
			if (withCache)
			{
				_tools = new DriveStorageIdToolsCache(new DriveStorageIdTools(hierarchyProvider));
			}
			else
			{
				_tools = new DriveStorageIdTools(hierarchyProvider);
			}

			// Null unless _tools implements the cache interface; every member below treats null as
			// no cache.
			_cache = _tools as IDriveStorageIdToolsCache;

			_log.Debug("Created DriveStorageIdToolsHelper with caching={WithCache}", withCache);
		}

		private static readonly ILogger _log = Log.ForContext<DriveStorageIdToolsHelper>();

		public Task<List<DriveItemId>> Drive_ResolveIDs(DriveItemId id)
		{
			return _tools.Drive_ResolveIDs(id);
		}

		public void ClearCache()
		{
			_cache?.ClearCache();
		}

		public int CacheCount => _cache?.CacheCount ?? 0;

		public async Task<(List<DriveItemId> cachedPath, DriveItemId missingId)> Drive_ResolveIDs_FromCache(DriveItemId id)
		{
			// Without a cache nothing is resolved, so the path is empty and the whole input id is
			// reported as missing.
			return (_cache == null) ? (new List<DriveItemId>(), id) : await _cache.Drive_ResolveIDs_FromCache(id);
		}

		public void UpdateCache(DriveItemId newId)
		{
			_cache?.UpdateCache(newId);
		}

		public event EventHandler<DriveStorageIdToolsCacheEventArgs> CacheUpdated
		{
			add
			{
				if (_cache != null)
				{
					_cache.CacheUpdated += value;
				}
			}
			remove
			{
				if (_cache != null)
				{
					_cache.CacheUpdated -= value;
				}
			}
		}
	}

}

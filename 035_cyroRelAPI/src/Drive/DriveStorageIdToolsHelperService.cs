/*
 * Exposes the same id-resolution and cache interface as a forwarding facade whose inner helper
 * follows the current hierarchy provider. The provider is read from the service on first use, or
 * taken from the service's change event. That event also drops the helper, and the next call
 * builds a new one from the new provider.
 */
using cyroRel.API.Interfaces;
using cyroRel.Common.Drive;
using Serilog;
using System;

using ThreadingTask = System.Threading.Tasks.Task;

namespace cyroRel.API.Drive
{
	public class DriveStorageIdToolsHelperService : IDriveStorageIdToolsHelper
	{
		private readonly static ILogger _log = Log.ForContext(typeof(DriveStorageIdToolsHelperService));

		private readonly IHierarchyProviderService _service;
		private readonly bool _withCache;

		private IHierarchyProvider? _provider;
		private IDriveStorageIdToolsHelper? _helper;

		public DriveStorageIdToolsHelperService(IHierarchyProviderService service, bool withCache = true)
		{
			_service = service;
			_service.HierarchyProviderChanged += HierarchyProviderChanged;
			_withCache = withCache;
		}

		private void HierarchyProviderChanged(object? sender, HierarchyProviderChangedEventArgs e)
		{
			_provider = e.NewProvider;
			// Dropping the helper discards its cache and any CacheUpdated handlers attached
			// through this class; the Helper getter rebuilds it on next use.
			_helper = null;
			_log.Information("HierarchyProvider changed: DriveStorageToolsHelper dropped!");
		}

		private IHierarchyProvider Provider
		{
			get
			{
				// Only reached when no change event has supplied a provider yet.
				if (_provider == null)
				{
					_log.Information("HierarchyProvider fetched from HierarchyProviderService!");
					_provider = _service.HierarchyProvider;
				}
				return _provider;
			}
		}

		private IDriveStorageIdToolsHelper Helper
		{
			get
			{
				if (_helper == null)
				{
					_helper = new DriveStorageIdToolsHelper(Provider, _withCache);
				}
				return _helper;
			}
		}

		public System.Threading.Tasks.Task<System.Collections.Generic.List<DriveItemId>> Drive_ResolveIDs(DriveItemId id)
		{
			return Helper.Drive_ResolveIDs(id);
		}

		public void ClearCache()
		{
			Helper.ClearCache();
		}

		public int CacheCount => Helper.CacheCount;

		public System.Threading.Tasks.Task<(System.Collections.Generic.List<DriveItemId> cachedPath, DriveItemId missingId)> Drive_ResolveIDs_FromCache(DriveItemId id)
		{
			return Helper.Drive_ResolveIDs_FromCache(id);
		}

		public void UpdateCache(DriveItemId newId)
		{
			Helper.UpdateCache(newId);
		}

		public event EventHandler<DriveStorageIdToolsCacheEventArgs> CacheUpdated
		{
			add
			{
				// The handler attaches to whichever helper exists now, so a remove after a
				// provider change reaches the new helper, not the one holding the handler.
				Helper.CacheUpdated += value;
			}
			remove
			{
				Helper.CacheUpdated -= value;
			}
		}
	}
}

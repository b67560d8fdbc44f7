/*
 * Hands out one shared item fetcher, relations helper and used-URI checker, each built lazily on
 * first property access from a single hierarchy provider. The item fetcher is wrapped in a cache.
 * The inner relations helper is given that item-fetcher cache through RegisterCache. Dispose
 * clears the caches and drops every instance, so the next access builds fresh ones.
 */
using cyroRel.API;
using System;

namespace cyroRel.Forms.Controls.Related.Utils
{
	public class RelatedFactory : IRelatedFactory, IDisposable
	{
		private readonly IHierarchyProvider _hierarchyProvider;

		public RelatedFactory(IHierarchyProvider hierarchyProvider)
		{
			_hierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
		}


		// This implementation does not respect the fact that HierarchyProvider object may change
		// after changing user login / db.
		public IItemFetcher ItemFetcher
		{
			get
			{
				return _itemFetcher ?? (_itemFetcher = new CachedItemFetcher(new ItemFetcher(_hierarchyProvider)));
			}
		}
		private IItemFetcher _itemFetcher = null;


		// This implementation does not respect the fact that HierarchyProvider object may change
		// after changing user login / db.
		public IRelationsHelper RelationsHelper
		{
			get
			{
				if (_relationsHelper != null)
				{
					return _relationsHelper;
				}
				// The search helper gets a lambda that returns the provider field, not the
				// provider object itself.
				var searchHelper = new cyroRel.API.SearchHelper(() => _hierarchyProvider);
				var relationsHelper = new RelationsHelper(_hierarchyProvider, searchHelper);
				var cachedRelationsHelper = new CachedRelationsHelper(relationsHelper);
				// Reading ItemFetcher here creates it if needed. It is always a CachedItemFetcher,
				// so the cast never yields null.
				relationsHelper.RegisterCache(ItemFetcher as CachedItemFetcher);
				return _relationsHelper = cachedRelationsHelper;
			}
		}
		private IRelationsHelper _relationsHelper = null;


		public IUsedItemUriChecker UsedItemUriChecker
		{
			get
			{
				return _usedItemUriChecker ?? (_usedItemUriChecker = new UsedItemUriChecker());
			}
		}
		private IUsedItemUriChecker _usedItemUriChecker = null;

		public void Dispose()
		{
			(_itemFetcher as CachedItemFetcher)?.Dispose();
			(_relationsHelper as CachedRelationsHelper)?.Dispose();
			(_usedItemUriChecker as UsedItemUriChecker)?.Dispose();
			// Nulling the fields makes later property reads build new instances instead of
			// returning disposed ones.
			_itemFetcher = null;
			_relationsHelper = null;
			_usedItemUriChecker = null;
		}
	}
}

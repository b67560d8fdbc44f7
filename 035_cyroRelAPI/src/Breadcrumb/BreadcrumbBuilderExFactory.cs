/*
 * Composes a breadcrumb builder stack. The provider is optionally wrapped in a
 * BreadcrumbProviderExCache, a BreadcrumbBuilderEx reads through that provider, and the builder is
 * optionally wrapped in a BreadcrumbBuilderExCache. BreadcrumbBuilderFactoryExResult hands back
 * the outermost builder plus whichever cache objects were created, with null for any layer that
 * was skipped.
 */
namespace cyroRel.API.Breadcrumb
{
	using System;
	using cyroRel.Common.Breadcrumb;

	public class BreadcrumbBuilderFactoryExResult
	{
		public BreadcrumbProviderExCache BreadcrumbProviderCache { get; }
		public BreadcrumbBuilderExCache BreadcrumbBuilderCache { get; }
		public IBreadcrumbBuilderEx Builder { get; }

		public BreadcrumbBuilderFactoryExResult(
			BreadcrumbProviderExCache breadcrumbProviderExCache,
			BreadcrumbBuilderExCache breadcrumbBuilderExCache,
			IBreadcrumbBuilderEx builder)
		{
			// Either cache may be null when its layer was not built; only the builder is required.
			BreadcrumbProviderCache = breadcrumbProviderExCache;
			BreadcrumbBuilderCache = breadcrumbBuilderExCache;
			Builder = builder ?? throw new ArgumentNullException(nameof(builder));
		}
	}

	public class BreadcrumbBuilderExFactory : IBreadcrumbBuilderExFactory
	{
		public BreadcrumbBuilderFactoryExResult Create(IBreadcrumbProviderEx provider, bool withProviderCache = true, bool withBuilderCache = true)
		{
			if (provider == null)
				throw new ArgumentNullException(nameof(provider));

			// Both flags default to true, so a plain Create call yields provider cache, builder
			// and builder cache.
			if (withProviderCache)
				return CreateWithProiderCache(provider, withBuilderCache);

			return CreateWithoutProviderCache(new BreadcrumbBuilderEx(provider), withBuilderCache);
		}


		/// <summary>
		/// The obsolete attribute has its error flag set, so any call to this method fails to
		/// compile. It wires the Null implementations instead of a real provider, and without a
		/// provider cache it uses NullBreadcrumbBuilderEx directly.
		/// </summary>
		[Obsolete("Only useful at design time", true)]
		public BreadcrumbBuilderFactoryExResult CreateForDesign(bool withProviderCache, bool withBuilderCache)
		{
			if (withProviderCache)
				return CreateWithProiderCache(new NullBreadcrumbProviderEx(), withBuilderCache);
			return CreateWithoutProviderCache(new NullBreadcrumbBuilderEx(), withBuilderCache);
		}

		static BreadcrumbBuilderFactoryExResult CreateWithProiderCache(IBreadcrumbProviderEx provider, bool withBuilderCache)
		{
			if (provider == null)
				throw new ArgumentNullException(nameof(provider));

			var cache = new BreadcrumbProviderExCache(provider);

			// The builder is given the cache rather than the raw provider, so every read it makes
			// passes through the provider cache.
			var pplusSchemeBuilder = new BreadcrumbBuilderEx(cache);
			

			if (withBuilderCache)
			{
				BreadcrumbBuilderExCache cacheBuilder = new BreadcrumbBuilderExCache(pplusSchemeBuilder);
				
				// Builder is the builder cache itself, so callers pass through both cache layers.
				return new BreadcrumbBuilderFactoryExResult(
						breadcrumbProviderExCache: cache,
						breadcrumbBuilderExCache: cacheBuilder,
						builder: cacheBuilder);

			}


			return new BreadcrumbBuilderFactoryExResult(cache, null, pplusSchemeBuilder);
		}

		static BreadcrumbBuilderFactoryExResult CreateWithoutProviderCache(IBreadcrumbBuilderEx builder, bool withBuilderCache)
		{
			if (builder == null)
				throw new ArgumentNullException(nameof(builder));


			if (withBuilderCache)
			{
				BreadcrumbBuilderExCache cacheBuilder = new BreadcrumbBuilderExCache(builder);

				return new BreadcrumbBuilderFactoryExResult(
						breadcrumbProviderExCache: null,
						breadcrumbBuilderExCache: cacheBuilder,
						builder: cacheBuilder);
			}

			// With neither cache, the given builder is returned unwrapped.
			return new BreadcrumbBuilderFactoryExResult(breadcrumbProviderExCache: null, breadcrumbBuilderExCache: null, builder: builder);
		}
	}
}

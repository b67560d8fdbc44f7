/*
 * Creates an ItemsFetcherBackend from the optional progress and log callbacks. It then creates an
 * ItemsFetcher over the given hierarchy provider that reports through that backend, and exposes
 * both read-only.
 */
using System;
using cyroRel.API;
using cyroRel.API.ItemsFetcher;
using Nornenia.Unify.Common;

namespace cyroRel.Common.WPF.ItemsFetcher
{
	public class ItemsFetcherFactory
	{
		public ItemsFetcherFactory(
			IHierarchyProvider provider,
			Action<string> setProgressAction = null,
			Action<string, bool, Exception> internalLog = null)
		{
			ItemsFetcherBackend = new ItemsFetcherBackend(setProgressAction, internalLog);
			ItemsFetcher = new API.ItemsFetcher.ItemsFetcher(provider, ItemsFetcherBackend, 1234);
		}

		public ItemsFetcherBackend ItemsFetcherBackend { get; }
		public API.ItemsFetcher.ItemsFetcher ItemsFetcher { get; }
	}
}

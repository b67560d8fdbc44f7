/*
 * Factory shortcuts that wrap an untyped or typed data provider in a filter-merging decorator,
 * passing no separate internal filter.
 */
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.VirtualDataPresenter;

public static class AdditionalFilter
{
	public static AdditionalFilterProvider Create(
		IDataProvider baseProvider
		, ILogger? log = null
	)
		=> new( baseProvider, log, null );

	public static AdditionalFilterProvider<T> Create<T>(
		IDataProvider<T> baseProvider
		, ILogger? log = null
	)
		=> new( baseProvider, log, null );
}

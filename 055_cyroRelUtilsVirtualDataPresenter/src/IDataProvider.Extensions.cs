/*
 * Combines a request's or a list's own filters with extra filters by plain concatenation, own
 * filters first, with no deduplication.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.VirtualDataPresenter;

public static class IDataProvideExtensions
{
	[return: NotNullIfNotNull( nameof(request) )]
	public static VirtualPresenterPageRequest? MergeFilter(
		this VirtualPresenterPageRequest? request
		, VirtualPresenterFilter[]? additionalFilter
		, ILogger? log = null
	)
	{
		if( request != null )
		{
			// The request object is changed in place and returned, and a null request ignores the
			// extra filters.
			request.Filter = request.Filter.MergeFilter( additionalFilter, log )?.ToList();
		}
		else if( additionalFilter?.Any() == true )
		{
			log.WithDebug( "ignoring additional filter because request is null" ).Log();
		}

		return request;
	}

	[return: NotNullIfNotNull( nameof(filter) )]
	public static IEnumerable<VirtualPresenterFilter>? MergeFilter(
		this ICollection<VirtualPresenterFilter>? filter
		, VirtualPresenterFilter[]? additionalFilter
		, ILogger? log = null
	)
	{
		// Null and empty are treated alike: with both empty the result is null, and with one empty
		// the other collection is returned as it is.
		if( filter?.Count is 0 or null )
		{
			if( additionalFilter?.Length is 0 or null )
			{
				log.WithDebug( "both filter and additional filter are null or empty -> no filter!" ).Log();
				return null;
			}

			log.WithDebug( "returning additional filter" ).Log();
			if( log?.IsEnabled( LogLevel.Trace ) == true )
			{
				log.WithTrace( "returning additional filter {additionalFilter}" ).Args( additionalFilter ).Log();
			}

			return additionalFilter;
		}

		if( additionalFilter?.Length is 0 or null )
		{
			log.WithDebug( "returning filter" ).Log();
			if( log?.IsEnabled( LogLevel.Trace ) == true )
			{
				log.WithTrace( "returning filter {filter}" ).Args( filter ).Log();
			}

			return filter;
		}

		var concat = filter.Concat( additionalFilter );
		log.WithDebug( "returning filter merged with additional filter" ).Log();
		if( log?.IsEnabled( LogLevel.Trace ) == true )
		{
			// Materialized once when tracing, so the logged list and the returned sequence are the
			// same data rather than a lazy query enumerated twice.
			concat = concat.ToList();
			log.WithTrace( "returning merged filter {mergedFilter} (filter {filter} and additional filter {additionalFilter})" ).Args( concat, filter, additionalFilter ).Log();
		}

		return concat;
	}
}

/*
 * Holds a replaceable set of additional filters and forwards count, schema, position and cache
 * calls to a wrapped provider, merging those filters into filter lists and page requests on the
 * way. Merging goes through InternalFilter, which is this object unless another implementation is
 * passed in, so a decorator's calls can delegate merging elsewhere. Schema and cache reset pass
 * straight through without any merging.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.VirtualDataPresenter;

public class AdditionalFilterProviderBase : IAdditionalFilterProviderBase, IAdditionalFilterProviderBaseInternal
{
	public IDataProviderBase BaseProvider { get; }

	public ILogger? Log { get; }

	internal IAdditionalFilterProviderBaseInternal InternalFilter { get; }

	protected VirtualPresenterFilter[] AdditionalFilter { get; private set; }
		= [];

	protected AdditionalFilterProviderBase(
		IDataProviderBase baseProvider
		, ILogger? log
		, IAdditionalFilterProviderBaseInternal? internalFilter
	)
	{
		BaseProvider = baseProvider ?? throw new ArgumentNullException( nameof( baseProvider ) );
		Log = log;
		// Without an explicit internal filter, the explicit interface MergeFilter methods of this
		// same instance do the merging.
		InternalFilter = internalFilter ?? this;
	}

	public Task<VirtualPresenterFilter[]> GetAdditionalFilter()
		=> Task.FromResult( AdditionalFilter );

	public Task<VirtualPresenterFilter[]> SetAdditionalFilter( ICollection<VirtualPresenterFilter>? newAdditionalFilter )
	{
		// An array argument is stored as the same instance, any other collection is copied into a
		// new array, and null becomes empty.
		var filter = newAdditionalFilter as VirtualPresenterFilter[]
			?? newAdditionalFilter?.ToArray()
			?? [];
		var previous = AdditionalFilter;
		AdditionalFilter = filter;
		return Task.FromResult( previous );
	}


	public Task<int> GetCount( string uri, List<VirtualPresenterFilter>? filter )
	{
		var mergedFilter = InternalFilter.MergeFilter( filter );
		return BaseProvider.GetCount( uri, mergedFilter );
	}

	public Task<VirtualPresenterSchema?> GetSchema( string? uri, List<string>? desiredProperties )
		=> BaseProvider.GetSchema( uri, desiredProperties );

	public Task<int> GetPositionForSelect( VirtualPresenterPageRequest? request, VirtualPresenterFilter? selectFilter )
	{
		var mergedRequest = InternalFilter.MergeFilter( request );
		return BaseProvider.GetPositionForSelect( mergedRequest, selectFilter );
	}

	public Task ResetCache()
		=> BaseProvider.ResetCache();

	/// <summary>
	/// Merges into the request itself: its Filter list is replaced, so the caller's request object
	/// is changed.
	/// </summary>
	VirtualPresenterPageRequest? IAdditionalFilterProviderBaseInternal.MergeFilter( VirtualPresenterPageRequest? request )
		=> request.MergeFilter( AdditionalFilter, Log );

	List<VirtualPresenterFilter>? IAdditionalFilterProviderBaseInternal.MergeFilter( List<VirtualPresenterFilter>? filter )
		=> filter.MergeFilter( AdditionalFilter, Log )?.ToList();
}

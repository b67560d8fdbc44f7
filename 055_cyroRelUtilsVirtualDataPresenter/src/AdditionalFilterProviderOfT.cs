/*
 * Wraps a typed data provider so that each page request has the additional filter merged in before
 * being forwarded to it.
 */
using System;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.VirtualDataPresenter;

public class AdditionalFilterProvider<T>
	: AdditionalFilterProviderBase
	  , IAdditionalFilterProvider<T>
{
	public IDataProvider<T> BaseProvider { get; }

	internal AdditionalFilterProvider(
		IDataProvider<T> baseProvider
		, ILogger? log
		, IAdditionalFilterProviderBaseInternal? internalFilter
	)
		: base( baseProvider, log, internalFilter )
		=> BaseProvider = baseProvider ?? throw new ArgumentNullException( nameof( baseProvider ) );

	public Task<T?[]> GetPageItems( VirtualPresenterPageRequest? request )
	{
		// The request may be null; the base class's InternalFilter produces the merged request.
		var mergedRequest = InternalFilter.MergeFilter( request );
		return BaseProvider.GetPageItems( mergedRequest );
	}
}

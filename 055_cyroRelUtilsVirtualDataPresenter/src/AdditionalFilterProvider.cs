/*
 * Untyped counterpart of the typed decorator: GetPage merges the additional filter into the
 * request through InternalFilter, then forwards it to the wrapped provider and returns its page
 * result unchanged, with the remaining members coming from the base class.
 */
using System;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.VirtualDataPresenter;

public class AdditionalFilterProvider
	: AdditionalFilterProviderBase
	  , IAdditionalFilterProvider
{
	public IDataProvider BaseProvider { get; }

	internal AdditionalFilterProvider(
		IDataProvider baseProvider
		, ILogger? log
		, IAdditionalFilterProviderBaseInternal? internalFilter
	)
		: base( baseProvider, log, internalFilter )
		=> BaseProvider = baseProvider ?? throw new ArgumentNullException( nameof( baseProvider ) );

	public Task<VirtualPresenterPageResult?> GetPage( VirtualPresenterPageRequest? request )
	{
		var mergedRequest = InternalFilter.MergeFilter( request );
		return BaseProvider.GetPage( mergedRequest );
	}
}

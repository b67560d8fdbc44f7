/*
 * Abstract base for providers that serve typed items: subclasses fetch pages and counts, while
 * this class derives select positions and the schema from them. The schema comes from
 * Utility.TypeMap with ITEMURI as primary key, and the select position is found by running the
 * select filter through FilterProcessor over the items returned by GetPageItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.VirtualDataPresenter;

public abstract class DtoDataProviderBase<T> : IDataProvider<T>
{
	public ILogger? Log { get; }

	public IDataProviderUtility<T> Utility { get; }

	public IItemFilterProcessor<T> FilterProcessor { get; }

	public DtoDataProviderBase(
		IDataProviderUtility<T> utility
		, IItemFilterProcessor<T> filterProcessor
		, ILogger? logger = null
	)
	{
		Utility         = utility       ?? throw new ArgumentNullException( nameof( utility ) );
		FilterProcessor = filterProcessor ?? throw new ArgumentNullException( nameof( filterProcessor ) );
		Log             = logger;
	}

	public abstract Task<T?[]> GetPageItems( VirtualPresenterPageRequest? request );

	public virtual async Task<int> GetPositionForSelect( VirtualPresenterPageRequest? request, VirtualPresenterFilter? selectFilter )
	{
		// The position is searched only within the items this request returns, so the result is an
		// index into that page, with -1 meaning not found.
		var pageResult = await GetPageItems( request ).ConfigureAwait( false );

		if( pageResult?.Any() != true )
		{
			Log.WithDebug( "Item for select not found: No items!" ).Log();
			// not found
			return -1;
		}

		// return first item if no select specified
		if( selectFilter == null )
		{
			Log.WithDebug( "Returing first item of {count} items: No filter specified" ).Args( pageResult.Length ).Log();
			return 0;
		}

		// Only the first index returned by the filter processor is used.
		var foundIndices = FilterProcessor.IndexOf(
			new List<VirtualPresenterFilter>( 1 ) { selectFilter }
			, pageResult, -1, 1
		).ToArray();
		if( foundIndices.Length > 0 )
		{
			var foundIndex = foundIndices[ 0 ];
			Log.WithDebug( "Found item for select at index {index}" ).Args( foundIndex ).Log();
			return foundIndex;
		}

		Log.WithDebug( "Item for select not found in {count} items." ).Args( pageResult.Length ).Log();

		// not found
		return -1;
	}

	public abstract Task<int> GetCount( string uri, List<VirtualPresenterFilter>? filter );

	public virtual Task<VirtualPresenterSchema> GetSchema( string? uri, List<string>? desiredProperties )
	{
		var schema = new VirtualPresenterSchema
		{
			PrimaryKey = [ nameof(IVirtualPresenterItem.ITEMURI) ]
			, PropertyNames = [], PropertyTypes = []
		};

		foreach( var mapType in Utility.TypeMap )
		{
			// A null or empty desired list keeps every mapped property; otherwise names must match
			// exactly, since List.Contains compares case-sensitively.
			if( desiredProperties?.Any() != true
				|| desiredProperties.Contains( mapType.FieldName ) )
			{
				schema.PropertyNames.Add( mapType.FieldName );
				schema.PropertyTypes.Add( mapType.FieldType );
			}
		}

		return Task.FromResult( schema );
	}

	public virtual Task ResetCache()
	{
		Utility.ResetCache();
		return Task.CompletedTask;
	}
}

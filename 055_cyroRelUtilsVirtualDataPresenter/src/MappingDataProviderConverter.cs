/*
 * Implements the converter over an IDataProviderUtility: every property name in requests, filters,
 * sorts and schemas is checked by VerifySelected against the utility's type map, ignoring case,
 * and replaced by its stored spelling, with ITEMURI always accepted. Unknown names drop filters,
 * schema entries and desired properties, while sort entries keep their place with a null name.
 * Results are new objects, so the incoming request and schema stay unchanged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.VirtualDataPresenter;

public class MappingDataProviderConverter<T> : IMappingDataProviderConverter<T>
{
	public IDataProviderUtility<T> Utility { get; }

	// ReSharper disable once MemberCanBeProtected.Global
	[SuppressMessage( "ReSharper", "UnusedAutoPropertyAccessor.Global" )]
	public ILogger? Log { get; }

	public MappingDataProviderConverter(
		IDataProviderUtility<T> utility
		, ILogger? log
	)
	{
		Utility = utility ?? throw new ArgumentNullException( nameof( utility ) );
		Log     = log;
	}

	public virtual void SelectProperties( params string[] propertyNames )
		=> Utility.SelectProperties( propertyNames );

	public virtual VirtualPresenterPageResult? MapItems( T[]? items )
	{
		// Items are keyed by the text of their identity; null items and null dictionaries are left
		// out of the page result.
		var mappedItems = items?
			.Select( item =>
				Utility.ToDictionary(
					item
					, item == null ? null : $"{Utility.Identity( item )}"
				)
			);
		var pageResult = new VirtualPresenterPageResult();
		if( mappedItems != null )
		{
			foreach( var mappedItem in mappedItems )
			{
				if( mappedItem != null )
				{
					pageResult.Add( mappedItem );
				}
			}
		}

		return pageResult;
	}

	public virtual VirtualPresenterSchema? FilterSelected( VirtualPresenterSchema? schema )
	{
		if( schema == null )
		{
			return null;
		}

		var properties = new List<(string, VirtualPresenterPropertyType)>();
		// Walks up to the longer of the two lists, and a position missing a name or a type is
		// skipped, so names A, B with types t1 give only A, and only if A is selected.
		for( var i = 0
			; i < Math.Max(
				schema.PropertyNames?.Count ?? 0
				, schema.PropertyTypes?.Count ?? 0
			)
			; i++ )
		{
			var propertyName = schema.PropertyNames?.ElementAtOrDefault( i );
			var propertyType = schema.PropertyTypes?.ElementAtOrDefault( i );
			if( propertyName        != null
				&& !string.IsNullOrEmpty( propertyName )
				&& propertyType.HasValue
				&& VerifySelected( propertyName, () => $"Schema.PropertyNames[{i}]" ) != null
			)
			{
				properties.Add( new ValueTuple<string, VirtualPresenterPropertyType>( propertyName, propertyType.Value ) );
			}
		}

		var filteredSchema = new VirtualPresenterSchema
		{
			PrimaryKey = GetSelectedProps( schema.PrimaryKey, () => "Schema.PrimaryKey" )
			, PropertyNames = properties.Select( i => i.Item1 ).ToList()
			, PropertyTypes = properties.Select( i => i.Item2 ).ToList()
		};
		return filteredSchema;
	}

	public virtual VirtualPresenterPageRequest? FilterSelected( VirtualPresenterPageRequest? request )
	{
		if( request == null )
		{
			return null;
		}

		// Paging values are copied over unchanged; only names in desired properties, filters and
		// sorts are mapped.
		var filteredRequest = new VirtualPresenterPageRequest
		{
			Uri                 = request.Uri
			, RequestedIndex    = request.RequestedIndex
			, PageSize          = request.PageSize
			, DesiredProperties = GetSelectedProps( request.DesiredProperties, () => "DesignerProperties" )
			, Filter            = GetSelectedFilters( request.Filter )
			, Sort              = GetSelectedSorts( request.Sort )
		};
		return filteredRequest;
	}

	public List<string>? GetSelectedProps( List<string>? propertyNames, Func<string> scope )
	{
		if( propertyNames == null || propertyNames.Count == 0 )
		{
			return null;
		}

		// The scope text is built at most once and only when a log message needs it.
		Lazy<string> getScope = new( () => scope() );
		return propertyNames
			.Select( ( propertyName, i ) =>
				VerifySelected(
					propertyName, () => (string)$"{getScope.Value}[{i}]"
				)
			)
			.Where( i => i != null )
			// ReSharper disable once RedundantEnumerableCastCall -> unreachable code detected....
			.Cast<string>()
			.ToList();
	}

	public virtual List<VirtualPresenterFilter>? GetSelectedFilters( List<VirtualPresenterFilter>? filter )
	{
		// Empty input yields null rather than an empty list, so callers see no filter at all.
		if( filter == null || filter.Count == 0 )
		{
			return null;
		}

		var filterResult = filter
			.Select( GetSelectedFilter )
			.Where( i => i != null )
			// ReSharper disable once RedundantEnumerableCastCall -> unreachable code detected....
			.Cast<VirtualPresenterFilter>()
			.ToList();
		return filterResult;
	}

	public virtual VirtualPresenterFilter? GetSelectedFilter( VirtualPresenterFilter? filter )
	{
		if( filter == null )
		{
			return null;
		}

		var propertyName = VerifySelected( filter.PropertyName, () => "Filter" );
		if( propertyName == null )
		{
			return null;
		}

		// A new filter built from the given one gets the stored spelling, so 'name' becomes
		// 'Name', and the caller's filter keeps its own name.
		return new VirtualPresenterFilter( filter ) { PropertyName = propertyName };
	}

	private List<VirtualPresenterSort>? GetSelectedSorts( List<VirtualPresenterSort>? sort )
	{
		if( sort == null || sort.Count == 0 )
		{
			return null;
		}

		// Unlike filters, sort entries with an unknown name are kept, and only their PropertyName
		// becomes null.
		var sortResult = sort
			.Select( ( s, i ) =>
				new VirtualPresenterSort( s )
				{
					PropertyName = VerifySelected( s.PropertyName, () => (string)$"Sort[{i}]" )
				} )
			.ToList();
		return sortResult;
	}

	// can return null
	private string? VerifySelected( string? propertyName, Func<string> scope )
	{
		// Returns the canonical name: ITEMURI in any case maps to 'ITEMURI', a mapped field maps
		// to its stored spelling, and anything else maps to null after an optional debug log.
		if( propertyName == null )
		{
			return null;
		}

		if( string.Equals( propertyName, nameof(IVirtualPresenterItem.ITEMURI), StringComparison.OrdinalIgnoreCase ) )
		{
			return nameof(IVirtualPresenterItem.ITEMURI);
		}

		var mappedProperty = Utility.GetByFieldName( propertyName );
		if( mappedProperty != null )
		{
			return mappedProperty.FieldName;
		}

		if( Log?.IsEnabled( LogLevel.Debug ) == true )
		{
			Log.WithDebug( "Can not map {scope}: Property with name {propertyName} not found." ).Args( scope?.Invoke(), propertyName ).Log();
		}

		return null;
	}

	public void ResetCache() => Utility.ResetCache();
}

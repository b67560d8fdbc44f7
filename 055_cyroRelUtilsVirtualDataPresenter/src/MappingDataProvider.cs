/*
 * Exposes a typed backend as an untyped provider: incoming names, filters and requests are reduced
 * to selected properties by the converter before reaching the backend, and typed items coming back
 * are mapped to dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.VirtualDataPresenter;

public class MappingDataProvider<T> : IDataProvider
{
	private VirtualPresenterSchema? _lastSchema;

	public IDataProvider<T> Backend { get; }

	public IMappingDataProviderConverter<T> Converter { get; }

	public MappingDataProvider(
		IDataProvider<T> backend
		, IMappingDataProviderConverter<T> converter
	)
	{
		Backend   = backend   ?? throw new ArgumentNullException( nameof( backend ) );
		Converter = converter ?? throw new ArgumentNullException( nameof( converter ) );
	}

	public async Task<VirtualPresenterPageResult?> GetPage( VirtualPresenterPageRequest? request )
	{
		// Unselected filters and desired properties are removed before the backend sees the
		// request; items are then mapped to dictionaries with their identity as ITEMURI.
		var items  = (await Backend.GetPageItems( Converter.FilterSelected( request ) ).ConfigureAwait( false ));
		var result = Converter.MapItems( items );
		return result;
	}

	public Task<int> GetCount( string uri, List<VirtualPresenterFilter>? filter )
		=> Backend.GetCount( uri, Converter.GetSelectedFilters( filter ) );

	public Task<int> GetPositionForSelect( VirtualPresenterPageRequest? request, VirtualPresenterFilter? selectFilter )
		=> Backend.GetPositionForSelect( Converter.FilterSelected( request ), Converter.GetSelectedFilter( selectFilter ) );

	public async Task<VirtualPresenterSchema?> GetSchema( string? uri, List<string>? desiredProperties )
	{
		// pass selected properties to backend
		var selectedProps = Converter.GetSelectedProps( desiredProperties, () => "Schema/desiredProperties" );
		var backendSchema = await Backend.GetSchema( uri, selectedProps ).ConfigureAwait( false );
		// Select backend columns and filter original/desired columns
		Converter.SelectProperties( backendSchema?.PropertyNames?.ToArray() );
		var selectedSchema = Converter.FilterSelected( backendSchema );
		return _lastSchema = selectedSchema;
	}

	public async Task ResetCache()
	{
		_lastSchema = null;
		Converter.ResetCache();

		await Backend.ResetCache().ConfigureAwait( false );
	}
}

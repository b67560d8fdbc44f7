/*
 * Contract for the converter a mapping provider uses: it maps requested property names, filters
 * and schemas to the selected typed properties, turns typed items into page results and clears its
 * cached selection.
 */
using System;
using System.Collections.Generic;

namespace cyroRel.Utils.VirtualDataPresenter;

public interface IMappingDataProviderConverter<T>
{
	IDataProviderUtility<T> Utility { get; }

	void SelectProperties( params string[] propertyNames );

	VirtualPresenterPageResult? MapItems( T[]? items );

	VirtualPresenterSchema? FilterSelected( VirtualPresenterSchema? schema);

	VirtualPresenterPageRequest? FilterSelected( VirtualPresenterPageRequest? request );

	List<string>? GetSelectedProps( List<string>? propertyNames, Func<string> scope );

	List<VirtualPresenterFilter>? GetSelectedFilters( List<VirtualPresenterFilter>? filter );

	VirtualPresenterFilter? GetSelectedFilter( VirtualPresenterFilter? filter );

	void ResetCache();
}

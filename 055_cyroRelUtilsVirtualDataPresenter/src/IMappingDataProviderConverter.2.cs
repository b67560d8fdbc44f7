/*
 * Contract for mapping typed items into page results and for restricting schemas, requests,
 * property lists and filters to the currently selected properties, with a cache that can be reset.
 */
using System;
using System.Collections.Generic;


namespace cyroRel.Utils.VirtualDataPresenter;

public interface IMappingDataProviderConverter<T>
{
	void SelectProperties(params string[] propertyNames);
	VirtualPresenterPageResult MapItems(T[] items);
	VirtualPresenterSchema FilterSelected(VirtualPresenterSchema schema);
	VirtualPresenterPageRequest FilterSelected(VirtualPresenterPageRequest request);
	List<string> GetSelectedProps(List<string> propertyNames, Func<string> scope);
	List<VirtualPresenterFilter> GetSelectedFilters(List<VirtualPresenterFilter> filter);
	VirtualPresenterFilter GetSelectedFilter(VirtualPresenterFilter filter);
	void ResetCache();
}

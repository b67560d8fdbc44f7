/*
 * Operations shared by both data providers: counting filtered items, reading a schema for chosen
 * properties, finding the position for a selection filter, and clearing caches.
 */
using System.Collections.Generic;
using System.Threading.Tasks;


namespace cyroRel.Utils.VirtualDataPresenter;

public interface IDataProviderBase
{
	Task<int> GetCount(string uri, List<VirtualPresenterFilter> filter);
	Task<VirtualPresenterSchema> GetSchema(string uri, List<string> desiredProperties);
	Task<int> GetPositionForSelect(VirtualPresenterPageRequest request, VirtualPresenterFilter selectFilter);
	Task ResetCache();
}

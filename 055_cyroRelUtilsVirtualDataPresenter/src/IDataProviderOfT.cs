/*
 * Declares a typed provider that asynchronously returns an array of items for each page request.
 */
using System.Threading.Tasks;


namespace cyroRel.Utils.VirtualDataPresenter;

public interface IDataProvider<T> : IDataProviderBase
{
	Task<T[]> GetPageItems(VirtualPresenterPageRequest request);
}

/*
 * Untyped data provider that returns a page as a VirtualPresenterPageResult for a request.
 */
using System.Threading.Tasks;


namespace cyroRel.Utils.VirtualDataPresenter;

public interface IDataProvider : IDataProviderBase
{
	Task<VirtualPresenterPageResult> GetPage(VirtualPresenterPageRequest request);
}

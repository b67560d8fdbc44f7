/*
 * Contract for a backend that answers an opaque request object with an opaque result
 * asynchronously.
 */
using System.Threading.Tasks;


namespace cyroRel.Utils.VirtualDataPresenter.Compressor;

public interface ICompressedDataProvider
{
	Task<object> ProcessDataProvider(object request);
}

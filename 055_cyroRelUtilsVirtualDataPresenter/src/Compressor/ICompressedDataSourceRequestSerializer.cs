/*
 * Contracts for turning compressed data-source requests and responses into a transport object and
 * back, with a response variant for typed items. Every call is asynchronous.
 */
using System.Threading.Tasks;


namespace cyroRel.Utils.VirtualDataPresenter.Compressor;

public interface ICompressedDataSourceRequestSerializer
{
	Task<object> Serialize(CompressedDataSourceRequest request);
	Task<CompressedDataSourceRequest> Deserialize(object request);
}

public interface ICompressedDataSourceResponseSerializer
{
	Task<object> Serialize(CompressedDataSourceReponse result);
	Task<CompressedDataSourceReponse> Deserialize(object result);
}

public interface ICompressedDataSourceResponseSerializer<T>
{
	Task<object> Serialize(CompressedDataSourceReponse<T> result);
	Task<CompressedDataSourceReponse<T>> Deserialize(object result);
}

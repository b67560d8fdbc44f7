/*
 * Pass-through serializers that hand requests and responses on as the same objects, with no
 * encoding step. Each is a singleton reachable only through Instance, and the generic response
 * variant has one instance per item type T.
 */
using System.Threading.Tasks;

using cyroRel.Utils.VirtualDataPresenter;


namespace cyroRel.Utils.VirtualDataPresenter.Compressor;

public sealed class NullCompressedDataSourceRequestSerializer : ICompressedDataSourceRequestSerializer
{
	public static NullCompressedDataSourceRequestSerializer Instance { get; } = new();

	private NullCompressedDataSourceRequestSerializer()
	{
	}

	public Task<CompressedDataSourceRequest> Deserialize(object request)
	{
		// This is a plain cast: null passes as null, and an object of another type throws
		// InvalidCastException.
		return Task.FromResult((CompressedDataSourceRequest)request);
	}

	public Task<object> Serialize(CompressedDataSourceRequest request)
	{
		// Returns the very same request instance, not a copy.
		return Task.FromResult((object)request);
	}
}

public sealed class NullCompressedDataSourceResponseSerializer : ICompressedDataSourceResponseSerializer
{
	public static NullCompressedDataSourceResponseSerializer Instance { get; } = new();

	private NullCompressedDataSourceResponseSerializer()
	{
	}

	public Task<CompressedDataSourceReponse> Deserialize(object result)
	{
		return Task.FromResult((CompressedDataSourceReponse)result);
	}

	public Task<object> Serialize(CompressedDataSourceReponse result)
	{
		return Task.FromResult((object)result);
	}
}

public sealed class NullCompressedDataSourceResponseSerializer<T> : ICompressedDataSourceResponseSerializer<T>
{
	public static NullCompressedDataSourceResponseSerializer<T> Instance { get; } = new();

	private NullCompressedDataSourceResponseSerializer()
	{
	}

	public Task<CompressedDataSourceReponse<T>> Deserialize(object result)
	{
		return Task.FromResult((CompressedDataSourceReponse<T>)result);
	}

	public Task<object> Serialize(CompressedDataSourceReponse<T> result)
	{
		return Task.FromResult((object)result);
	}
}

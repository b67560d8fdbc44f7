/*
 * Serializes compressed data-source responses to and from XML strings with DataContractSerializer,
 * in a plain form and a form for typed items. Settings is read from the shared
 * DataContractSettings.Instance on every access. Each instance builds its serializer lazily on the
 * first Serialize or Deserialize, using the optional serializerSettings. Deserialize returns null
 * for anything that isn't a non-empty string, and Serialize returns the produced XML boxed as
 * object.
 */
using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using cyroRel;
using cyroRel.Utils.VirtualDataPresenter;
using Microsoft.Extensions.Logging;


namespace cyroRel.Utils.VirtualDataPresenter.Compressor;

public class DataContractCompressedDataSourceResponseSerializer : ICompressedDataSourceResponseSerializer
{
	private readonly ILogger _log;
	private DataContractSettings Settings => DataContractSettings.Instance(_log);

	private Lazy<DataContractSerializer> Serializer { get; }

	public DataContractCompressedDataSourceResponseSerializer(ILogger log, DataContractSerializerSettings serializerSettings = null)
	{
		_log = log;
		// Lazy defers CreateSerializer until first use, so constructing this object doesn't touch
		// the shared settings.
		Serializer = new Lazy<DataContractSerializer>(() => Settings.CreateSerializer<CompressedDataSourceReponse>(serializerSettings));
	}

	public Task<CompressedDataSourceReponse> Deserialize(object result)
	{
		return result is not string xml
			? Task.FromResult((CompressedDataSourceReponse)null)
			: string.IsNullOrEmpty(xml)
				? Task.FromResult((CompressedDataSourceReponse)null)
				: Task.FromResult(Settings.UsedEncoding.DcsDeserialize<CompressedDataSourceReponse>(xml, Serializer.Value));
	}

	public Task<object> Serialize(CompressedDataSourceReponse result)
	{
		return Task.FromResult(Settings.UsedEncoding.DcsSerialize(result, Serializer.Value, true) as object);
	}
}

public class DataContractCompressedDataSourceResponseSerializer<T> : ICompressedDataSourceResponseSerializer<T>
{
	private readonly ILogger _log;
	private DataContractSettings Settings => DataContractSettings.Instance(_log);

	private Lazy<DataContractSerializer> Serializer { get; }

	public DataContractCompressedDataSourceResponseSerializer(ILogger log, DataContractSerializerSettings serializerSettings = null)
	{
		_log = log;
		// The generic variant differs only in building its serializer for
		// CompressedDataSourceReponse<T>.
		Serializer = new Lazy<DataContractSerializer>(() => Settings.CreateSerializer<CompressedDataSourceReponse<T>>(serializerSettings));
	}

	public Task<object> Serialize(CompressedDataSourceReponse<T> result)
	{
		return Task.FromResult(Settings.UsedEncoding.DcsSerialize(result, Serializer.Value, true) as object);
	}

	public Task<CompressedDataSourceReponse<T>> Deserialize(object result)
	{
		return result is not string xml
			? Task.FromResult((CompressedDataSourceReponse<T>)null)
			: string.IsNullOrEmpty(xml)
				? Task.FromResult((CompressedDataSourceReponse<T>)null)
				: Task.FromResult(Settings.UsedEncoding.DcsDeserialize<CompressedDataSourceReponse<T>>(xml, Serializer.Value));
	}
}

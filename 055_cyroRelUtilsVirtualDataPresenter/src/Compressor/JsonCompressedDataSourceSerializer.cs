/*
 * Serializes compressed data-source requests and responses to and from JSON strings with
 * Newtonsoft.Json. JsonSettings is a lazily created, process-wide instance, and its Formatting is
 * applied by every Serialize; Deserialize doesn't read it. Deserialize returns the type's default
 * for anything that isn't a non-empty string.
 */
using System.Threading.Tasks;

using cyroRel.Utils.VirtualDataPresenter;

using Microsoft.Extensions.Logging;

using Newtonsoft.Json;


namespace cyroRel.Utils.VirtualDataPresenter.Compressor;

public class JsonSettings
{
	/// <summary>
	/// Holds the single shared instance; it stays null until Instance is first called.
	/// </summary>
	private static JsonSettings _instance;

	// we cannot load Newtonsoft.Json.dll at load time using Nuget-packages, so we have to load it this way only if it's needed
	public static JsonSettings Instance(ILogger log)
	{
		if (_instance == null)
		{
			// The scope is disposed as soon as the instance exists, so it only surrounds that
			// first construction.
			using (new LoadNewtonsoftJsonAssemblyResolveScope(log))
			{
				_instance = new();
			}
		}

		return _instance;
	}

	private JsonSettings()
	{
		// Formatting.None yields compact single-line JSON.
		Formatting = Formatting.None;
	}

	/// <summary>
	/// One value is shared by all JSON serializers, so changing it changes the output of every one
	/// of them.
	/// </summary>
	public Formatting Formatting { get; set; }
}

public class JsonCompressedDataSourceRequestSerializer : ICompressedDataSourceRequestSerializer
{
	private readonly ILogger _log;

	public JsonCompressedDataSourceRequestSerializer(ILogger log)
	{
		_log = log;
	}

	/// <summary>
	/// The shared settings are created on first access, which here is the first Serialize call.
	/// </summary>
	private JsonSettings Settings => JsonSettings.Instance(_log);

	public Task<object> Serialize(CompressedDataSourceRequest request)
	{
		return Task.FromResult(JsonConvert.SerializeObject(request, Settings.Formatting) as object);
	}

	public Task<CompressedDataSourceRequest> Deserialize(object request)
	{
		return request is not string json
			? Task.FromResult(default(CompressedDataSourceRequest))
			: string.IsNullOrEmpty(json)
				? Task.FromResult(default(CompressedDataSourceRequest))
				: Task.FromResult(JsonConvert.DeserializeObject<CompressedDataSourceRequest>(json));
	}
}

public class JsonCompressedDataSourceResponseSerializer : ICompressedDataSourceResponseSerializer
{
	private readonly ILogger _log;

	public JsonCompressedDataSourceResponseSerializer(ILogger log)
	{
		_log = log;
	}

	private JsonSettings Settings => JsonSettings.Instance(_log);

	public Task<CompressedDataSourceReponse> Deserialize(object result)
	{
		return result is not string json
			? Task.FromResult(default(CompressedDataSourceReponse))
			: string.IsNullOrEmpty(json)
				? Task.FromResult(default(CompressedDataSourceReponse))
				: Task.FromResult(JsonConvert.DeserializeObject<CompressedDataSourceReponse>(json));
	}

	public Task<object> Serialize(CompressedDataSourceReponse result)
	{
		return Task.FromResult(JsonConvert.SerializeObject(result, Settings.Formatting) as object);
	}
}

/// <summary>
/// Behaves like the plain response serializer, but is typed as
/// CompressedDataSourceReponse&lt;T&gt;.
/// </summary>
public class JsonCompressedDataSourceResponseSerializer<T> : ICompressedDataSourceResponseSerializer<T>
{
	private readonly ILogger _log;

	public JsonCompressedDataSourceResponseSerializer(ILogger log)
	{
		_log = log;
	}

	private JsonSettings Settings => JsonSettings.Instance(_log);

	public Task<object> Serialize(CompressedDataSourceReponse<T> result)
	{
		return Task.FromResult(JsonConvert.SerializeObject(result, Settings.Formatting) as object);
	}

	public Task<CompressedDataSourceReponse<T>> Deserialize(object result)
	{
		return result is not string json
			? Task.FromResult(default(CompressedDataSourceReponse<T>))
			: string.IsNullOrEmpty(json)
				? Task.FromResult(default(CompressedDataSourceReponse<T>))
				: Task.FromResult(JsonConvert.DeserializeObject<CompressedDataSourceReponse<T>>(json));
	}
}

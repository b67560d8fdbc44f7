/*
 * Serializes compressor requests with DataContractSerializer. DataContractSettings is a single
 * shared instance, created on the first Instance call, that holds the text encoding (UTF-8 by
 * default) and the default serializer settings. Each request serializer gets a
 * DataContractSerializer for CompressedDataSourceRequest from it and writes or reads the payload
 * as a string.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.VirtualDataPresenter.Compressor
{
    /// <summary>
    /// Shared settings for all dc serializers
    /// </summary>
    public class DataContractSettings
    {
        /// <summary>
        /// Creates the shared instance on first use and returns that same object afterwards.
        /// Because every serializer reads its encoding and default settings from it, changing them
        /// affects all serializers.
        /// </summary>
        public static DataContractSettings Instance (ILogger log)
        {
            if (_instance == null)
            {
                _instance = new DataContractSettings();
            }

            return _instance;
        }

        private DataContractSettings()
        {
            UsedEncoding = Encoding.UTF8;
            SerializerSettings = new DataContractSerializerSettings();
        }

        private static DataContractSettings? _instance;

        /// <summary>
        /// Used encoding to save xml
        /// </summary>
        public Encoding UsedEncoding { get; set; }

          /// <summary>
          ///    Creates a <see cref="DataContractSerializer" /> using the given type and <see cref="SerializerSettings" />
          /// </summary>
          /// <param name="serializerSettings">Sets this or uses the global </param>
          /// <returns>DataContractSerializer instance</returns>
        public DataContractSerializer CreateSerializer<T>(DataContractSerializerSettings? serializerSettings)
        {
            // Settings passed by the caller replace the shared SerializerSettings entirely; the
            // two are not merged.
            return new DataContractSerializer(typeof(T), serializerSettings ?? SerializerSettings);
        }

        /// <inheritdoc cref="DataContractSerializerSettings" />
        public DataContractSerializerSettings SerializerSettings { get; set; }
    }

    /// <inheritdoc />
    public class DataContractCompressedDataSourceRequestSerializer : ICompressedDataSourceRequestSerializer
    {
        /// <summary>
        /// Built on the first Serialize or Deserialize call, so the shared SerializerSettings are
        /// read at that moment, and later changes to them do not reach this serializer.
        /// </summary>
        private Lazy<DataContractSerializer> Serializer { get; }

        private readonly ILogger _log;

        private DataContractSettings Settings => DataContractSettings.Instance(_log);

        public DataContractCompressedDataSourceRequestSerializer(ILogger log, DataContractSerializerSettings? serializerSettings = null)
        {
            _log = log;
            Serializer = new Lazy<DataContractSerializer>(() => Settings.CreateSerializer<CompressedDataSourceRequest>(serializerSettings));
        }

        /// <inheritdoc />
        public Task<object> Serialize(CompressedDataSourceRequest request)
        {
            // UsedEncoding is read on every call, so a change on the shared settings applies at
            // once, while the serializer instance is reused.
            return Task.FromResult<object>(SerializeExtensions.DcsSerialize(Settings.UsedEncoding, request, Serializer.Value, true));
        }

        /// <inheritdoc />
        public Task<CompressedDataSourceRequest?> Deserialize(object request)
        {
            // Only strings are read. Null, an empty string or any other object gives a null
            // request, which the compressor then raises and logs as an error.
            switch (request)
            {
                case string serialized:
                    return Task.FromResult<CompressedDataSourceRequest?>(string.IsNullOrEmpty(serialized) ? null : SerializeExtensions.DcsDeserialize<CompressedDataSourceRequest>(Settings.UsedEncoding, serialized, Serializer.Value));

                default:
                    return Task.FromResult<CompressedDataSourceRequest?>(null);
            }
        }
    }
}

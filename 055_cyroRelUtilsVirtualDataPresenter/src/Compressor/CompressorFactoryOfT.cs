/*
 * Builds both ends of a compressed data-provider link for item type T: an expander that presents a
 * compressed provider as a typed one, and a compressor that does the reverse. Both share the
 * serializers and the default logger held by this factory.
 */
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.VirtualDataPresenter.Compressor
{
    /// <inheritdoc />
    public class CompressorFactory<T> : ICompressorFactory<T>
    {
        public ICompressedDataSourceRequestSerializer RequestSerializer { get; }
        public ICompressedDataSourceResponseSerializer<T> ResponseSerializer { get; }
        public ILogger? Logger { get; }

        public CompressorFactory(ICompressedDataSourceRequestSerializer? requestSerializer = null, ICompressedDataSourceResponseSerializer<T>? responseSerializer = null, ILogger? logger = null)
        {
            // When a serializer is not supplied, the shared Null instance is used, so neither
            // serializer property is null after construction.
            RequestSerializer = requestSerializer ?? NullCompressedDataSourceRequestSerializer.Instance;
            ResponseSerializer = responseSerializer ?? NullCompressedDataSourceResponseSerializer<T>.Instance;
            Logger = logger;
        }

        /// <inheritdoc />
        public IDataProvider<T> CreateExpander(ICompressedDataProvider backend, ILogger? logger = null)
        {
            // A logger passed to this call takes precedence over the factory's default logger; the
            // same rule applies in CreateCompressor.
            return new DataProviderExpander<T>(backend, RequestSerializer, ResponseSerializer, logger ?? Logger);
        }

        /// <inheritdoc />
        public ICompressedDataProvider CreateCompressor(IDataProvider<T> backend, ILogger? logger = null)
        {
            return new DataProviderCompressor<T>(backend, RequestSerializer, ResponseSerializer, logger ?? Logger);
        }
    }
}

/*
 * Untyped counterpart of the generic factory. It wires the same request serializer and an untyped
 * response serializer into DataProvideExpander and DataProviderCompressor, so pages travel as
 * VirtualPresenterPageResult instead of a T array.
 */
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.VirtualDataPresenter.Compressor
{
    /// <inheritdoc />
    public class CompressorFactory : ICompressorFactory
    {
        public ICompressedDataSourceRequestSerializer RequestSerializer { get; }
        public ICompressedDataSourceResponseSerializer ResponseSerializer { get; }
        public ILogger? Logger { get; }

        /// <summary>
        /// A null serializer falls back to its Null instance, so the adapters created below never
        /// see null serializers.
        /// </summary>
        public CompressorFactory(ICompressedDataSourceRequestSerializer? requestSerializer = null, ICompressedDataSourceResponseSerializer? responseSerializer = null, ILogger? logger = null)
        {
            RequestSerializer = requestSerializer ?? NullCompressedDataSourceRequestSerializer.Instance;
            ResponseSerializer = responseSerializer ?? NullCompressedDataSourceResponseSerializer.Instance;
            Logger = logger;
        }

        /// <inheritdoc />
        public IDataProvider CreateExpander(ICompressedDataProvider backend, ILogger? logger = null)
        {
            // A logger given per call overrides the one stored on the factory.
            return new DataProvideExpander(backend, RequestSerializer, ResponseSerializer, logger ?? Logger);
        }

        /// <inheritdoc />
        public ICompressedDataProvider CreateCompressor(IDataProvider backend, ILogger? logger = null)
        {
            return new DataProviderCompressor(backend, RequestSerializer, ResponseSerializer, logger ?? Logger);
        }
    }
}

using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.VirtualDataPresenter.Compressor
{
    /// <summary>
    /// Provides a compressed object that can be used a the presenter data source
    /// </summary>
    public interface ICompressedDataProvider
    {
        /// <summary>
        /// Both the request and the response are opaque objects whose format is decided by the
        /// configured serializers, so they are not necessarily strings.
        /// </summary>
        Task<object> ProcessDataProvider(object request);
    }


    /// <summary>
    /// Provides a way to use a compressed source within the presenter. Handles Requests and transforms them into serialized Result object. Converts return value and throws relect exceptions
    /// </summary>
    public interface IDataProviderCompressor
    {
        ICompressedDataSourceRequestSerializer RequestSerializer { get; }

        ILogger? Logger { get; }
    }

    /// <inheritdoc cref="IDataProviderCompressor{T}" />
    public interface IDataProviderCompressor<T> : IDataProviderCompressor
    {
        ICompressedDataSourceResponseSerializer<T> ResponseSerializer { get; }
    }


    /// <summary>
    /// Creates a <see cref="IDataProviderCompressor" /> instance.
    /// </summary>
    public interface ICompressorFactory
    {
        /// <summary>
        /// A compressor and an expander can only talk to each other if they use request and
        /// response serializers of matching formats.
        /// </summary>
        ICompressedDataSourceRequestSerializer RequestSerializer { get; }
        ICompressedDataSourceResponseSerializer ResponseSerializer { get; }

        ILogger? Logger { get; }

        /// <summary>
        /// Creates a factory instance to transform a data provider into a src provider
        /// </summary>
        /// <param name="backend">Data provider</param>
        /// <param name="logger">Optional logger</param>
        /// <returns>Src, ready for use with UI</returns>
        IDataProvider CreateExpander(ICompressedDataProvider backend, ILogger? logger = null);

        /// <summary>
        /// Creates a factory instance to transform a src provider into a data provider
        /// </summary>
        /// <param name="backend">Data source</param>
        /// <param name="logger">Optional logger</param>
        /// <returns>A compressed data provider, that can be used to serialze/deserialize commands </returns>
        ICompressedDataProvider CreateCompressor(IDataProvider backend, ILogger? logger = null);
    }

    /// <inheritdoc cref="ICompressorFactory" />
    /// <typeparam name="T"></typeparam>
    public interface ICompressorFactory<T>
    {
        /// <inheritdoc cref="ICompressorFactory.CreateExpander" />
        IDataProvider<T> CreateExpander(ICompressedDataProvider backend, ILogger? logger = null);

        /// <inheritdoc cref="ICompressorFactory.CreateCompressor" />
        ICompressedDataProvider CreateCompressor(IDataProvider<T> backend, ILogger? logger = null);
    }
}

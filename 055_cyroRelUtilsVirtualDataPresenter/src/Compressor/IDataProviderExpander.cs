using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.VirtualDataPresenter.Compressor
{
    // Implemented by DataProvideExpander.cs / DataProviderExpander.cs; the counterparts of IDataProviderCompressor(<T>).
    /// <summary>
    /// Client side of a compressed data source: turns data provider calls into serialized requests for a
    /// <see cref="ICompressedDataProvider" /> and reads the values from its responses.
    /// </summary>
    public interface IDataProviderExpander : IDataProvider
    {
        ICompressedDataProvider Backend { get; }

        ICompressedDataSourceRequestSerializer RequestSerializer { get; }

        ICompressedDataSourceResponseSerializer ResponseSerializer { get; }

        ILogger? Logger { get; }
    }

    /// <inheritdoc cref="IDataProviderExpander" />
    public interface IDataProviderExpander<T> : IDataProvider<T>
    {
        ICompressedDataProvider Backend { get; }

        ICompressedDataSourceRequestSerializer RequestSerializer { get; }

        ICompressedDataSourceResponseSerializer<T> ResponseSerializer { get; }

        ILogger? Logger { get; }
    }
}

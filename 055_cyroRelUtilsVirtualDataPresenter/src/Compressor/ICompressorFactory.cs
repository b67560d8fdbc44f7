/*
 * Factory contracts that wrap a compressed backend into a data provider (expander), or a data
 * provider into a compressed backend (compressor), each taking an optional logger.
 */
using Microsoft.Extensions.Logging;


namespace cyroRel.Utils.VirtualDataPresenter.Compressor;

public interface ICompressorFactory
{
	IDataProvider CreateExpander(ICompressedDataProvider backend, ILogger? logger = null);
	ICompressedDataProvider CreateCompressor(IDataProvider backend, ILogger? logger = null);
}

public interface ICompressorFactory<T>
{
	IDataProvider<T> CreateExpander(ICompressedDataProvider backend, ILogger? logger = null);
	ICompressedDataProvider CreateCompressor(IDataProvider<T> backend, ILogger? logger = null);
}

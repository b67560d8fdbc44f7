/*
 * Wraps a data provider in a tracing decorator chosen by the provider's interface, passing along
 * the logger and a log level that defaults to Trace. The compressed-provider decorator keeps its
 * own typed Backend and forwards each request to it through the base class's TrackCall.
 */
using cyroRel.Utils.VirtualDataPresenter.Compressor;
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.VirtualDataPresenter.Tracing;

public static class Tracing
{
    public static IDataProvider CreateTracer(IDataProvider provider, ILogger? logger = null, LogLevel logLevel = LogLevel.Trace) {
        return new TracingDataProvider(provider, logger, logLevel);
    }
    public static IDataProvider<T> CreateTracer<T>(IDataProvider<T> provider, ILogger? logger = null, LogLevel logLevel = LogLevel.Trace) {
        return new TracingDataProvider<T>(provider, logger, logLevel);
    }
    public static ICompressedDataProvider CreateTracer(ICompressedDataProvider provider, ILogger? logger = null, LogLevel logLevel = LogLevel.Trace) {
        return new TracingCompressedDataProvider(provider, logger, logLevel);
    }
}

internal class TracingCompressedDataProvider : TracingDataProviderBase0, ICompressedDataProvider
{
    /// <summary>
    /// new hides the base class's Backend member so this one keeps the compressed interface type.
    /// </summary>
    public new ICompressedDataProvider Backend { get; }
    
    public TracingCompressedDataProvider(ICompressedDataProvider backend, ILogger? logger = null, LogLevel logLevel = LogLevel.Trace) : base(logger, logLevel) {
        Backend = backend ?? throw new ArgumentNullException(nameof(backend));
    }

    /// <summary>
    /// TrackCall receives the arguments as an anonymous object together with the delegate that
    /// performs the forwarded call.
    /// </summary>
    public Task<object?> ProcessDataProvider(object? request) => TrackCall(new { request }, () => Backend.ProcessDataProvider(request));
}

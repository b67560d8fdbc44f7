/*
 * Wraps a typed data provider so that each page fetch runs through the base class's TrackCall,
 * using the given log level, which defaults to Trace.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.VirtualDataPresenter.Tracing
{
    internal class TracingDataProvider<T> : TracingDataProviderBase, IDataProvider<T>
    {
        public IDataProvider<T> Backend { get; }

        public TracingDataProvider(IDataProvider<T> backend, ILogger? logger = null, LogLevel logLevel = LogLevel.Trace) : base(backend, logger, logLevel)
        {
            Backend = backend ?? throw new ArgumentNullException(nameof(backend));
        }

        public Task<T[]> GetPageItems(VirtualPresenterPageRequest request)
        {
            // The request is passed to TrackCall inside an anonymous object. The backend call is
            // deferred in a lambda, and the returned array is wrapped in a ResultArray<T>.
            return TrackCall(new { request }, () => Backend.GetPageItems(request), r => new ResultArray<T>(10, r));
        }
    }
}

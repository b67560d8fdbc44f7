/*
 * Untyped tracing decorator. It runs IDataProvider.GetPage through the same traced call as the
 * shared members. The formatter turns the page result into a ResultArray of dictionaries for the
 * log only; the caller still gets the original result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.VirtualDataPresenter.Tracing
{
    internal class TracingDataProvider : TracingDataProviderBase, IDataProvider
    {
        public IDataProvider Backend { get; }

        public TracingDataProvider(IDataProvider backend, ILogger? logger = null, LogLevel logLevel = LogLevel.Trace) : base(backend, logger, logLevel)
        {
            Backend = backend ?? throw new ArgumentNullException(nameof(backend));
        }

        public Task<VirtualPresenterPageResult> GetPage(VirtualPresenterPageRequest request)
        {
            return TrackCall(new {request}, () => Backend.GetPage(request), r => new ResultArray<Dictionary<string, object>>(10, r));
        }
    }
}

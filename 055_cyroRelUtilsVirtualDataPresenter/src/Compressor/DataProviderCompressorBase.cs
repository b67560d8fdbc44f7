/*
 * Shared dispatcher for the compressing adapters. A derived class deserializes a request and
 * handles GetPage itself, then calls ProcessDataProvider for the rest. ProcessDataProvider maps
 * each remaining command onto the untyped backend and writes the answer into the response object
 * it was given. The generic response parameter lets the typed and untyped response classes pass
 * through the same switch.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.VirtualDataPresenter.Compressor
{
    /// <inheritdoc cref="ICompressedDataProvider" />
    /// <inheritdoc cref="IDataProviderCompressor" />
    public abstract class DataProviderCompressorBase
    {
        internal IDataProviderBase BackendBase { get; }

        public ICompressedDataSourceRequestSerializer RequestSerializer { get; }

        public ILogger? Logger { get; }

        protected DataProviderCompressorBase(IDataProviderBase backendBase, ICompressedDataSourceRequestSerializer requestSerializer, ILogger? logger)
        {
            BackendBase = backendBase ?? throw new ArgumentNullException(nameof(backendBase));
            RequestSerializer = requestSerializer ?? throw new ArgumentNullException(nameof(requestSerializer));
            Logger = logger;
        }

        /// <summary>
        /// Returns the same response instance it received. GetCount and GetPositionForSelect set
        /// Count, GetSchema sets Schema, and ResetCache leaves the response unchanged.
        /// </summary>
        protected virtual async Task<T> ProcessDataProvider<T>(CompressedDataSourceRequest req, T res) where T : CompressedDataSourceReponseBase
        {
            if (req == null)
            {
                throw new ArgumentNullException(nameof(req));
            }

            if (res == null)
            {
                throw new ArgumentNullException(nameof(res));
            }

            switch (req.Command)
            {
                case RequestCommand.GetCount:
                    // Uri and filter are read with ?. so that a missing page request passes nulls
                    // to the backend instead of failing here.
                    var cnt = await BackendBase.GetCount(req.Request?.Uri, req.Request?.Filter).ConfigureAwait(false);
                    res.Count = cnt;
                    break;
                case RequestCommand.GetSchema:
                    var sch = await BackendBase.GetSchema(req.Request?.Uri, req.Request?.DesiredProperties).ConfigureAwait(false);
                    res.Schema = sch;
                    break;
                case RequestCommand.GetPositionForSelect:
                    // Both the page request and the select filter must be present for this
                    // command; the ! only suppresses the nullable warning.
                    var cnt2 = await BackendBase.GetPositionForSelect(req.Request!, req.SelectFilter!).ConfigureAwait(false);
                    res.Count = cnt2;
                    break;
                case RequestCommand.ResetCache:
                    await BackendBase.ResetCache().ConfigureAwait(false);
                    break;

                // GetPage also lands here, so derived classes must deal with it before calling
                // this method.
                default:
                    throw new NotImplementedException($"Unable to process unknown command {req.Command}");
            }

            return res;
        }
    }
}

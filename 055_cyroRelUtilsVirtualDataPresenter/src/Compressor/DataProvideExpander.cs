/*
 * Presents a compressed provider as an ordinary IDataProvider. Each call packs its arguments into
 * a CompressedDataSourceRequest and serializes it, then hands the opaque object to
 * Backend.ProcessDataProvider. It deserializes the reply into a CompressedDataSourceReponse and
 * returns the field that matches the command. The backend sees only serialized objects, so these
 * serializers must match the ones on the compressing side. Failures in either direction are logged
 * with the failing value and the serializer type, then rethrown unchanged.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.VirtualDataPresenter.Compressor
{
    /// <inheritdoc cref="IDataProviderExpander" />
    /// <inheritdoc cref="ICompressedDataProvider" />
    public class DataProvideExpander : IDataProviderExpander
    {
        public ICompressedDataProvider Backend { get; }

        public ICompressedDataSourceRequestSerializer RequestSerializer { get; }

        public ICompressedDataSourceResponseSerializer ResponseSerializer { get; }

        public ILogger? Logger { get; }

        /// <summary>
        /// Every collaborator except the logger is mandatory. A null one throws
        /// ArgumentNullException here, at construction, rather than on the first call.
        /// </summary>
        public DataProvideExpander(ICompressedDataProvider backend, ICompressedDataSourceRequestSerializer requestSerializer, ICompressedDataSourceResponseSerializer resultSerializer, ILogger? logger)
        {
            Backend = backend ?? throw new ArgumentNullException(nameof(backend));
            RequestSerializer = requestSerializer ?? throw new ArgumentNullException(nameof(requestSerializer));
            ResponseSerializer = resultSerializer ?? throw new ArgumentNullException(nameof(resultSerializer));
            Logger = logger;
        }

        /// <inheritdoc />
        public async Task<VirtualPresenterPageResult> GetPage(VirtualPresenterPageRequest request)
        {
            var req = await BuildRequest(RequestCommand.GetPage, request).ConfigureAwait(false);
            var res = await Backend.ProcessDataProvider(req).ConfigureAwait(false);
            var parsedRes = await ParseResponse(res).ConfigureAwait(false);
            // The page comes back as an untyped VirtualPresenterPageResult. The ! only silences
            // the nullable check, so a response without a page hands null to the caller.
            return parsedRes.Page!;
        }

        /// <inheritdoc />
        public async Task<int> GetCount(string uri, List<VirtualPresenterFilter>? filter)
        {
            // The string argument binds this call to the first BuildRequest overload, which wraps
            // uri and filter into a new page request.
            var req = await BuildRequest(RequestCommand.GetCount, uri, filter).ConfigureAwait(false);
            var res = await Backend.ProcessDataProvider(req).ConfigureAwait(false);
            var parsedRes = await ParseResponse(res).ConfigureAwait(false);
            return parsedRes.Count;
        }

        /// <inheritdoc />
        public async Task<VirtualPresenterSchema> GetSchema(string uri, List<string>? desiredProperties)
        {
            // filter is passed explicitly as null so that desiredProperties lands in the fourth
            // parameter of the string overload.
            var req = await BuildRequest(RequestCommand.GetSchema, uri, null, desiredProperties).ConfigureAwait(false);
            var res = await Backend.ProcessDataProvider(req).ConfigureAwait(false);
            var parsedRes = await ParseResponse(res).ConfigureAwait(false);
            return parsedRes.Schema!;
        }

        /// <inheritdoc />
        public async Task<int> GetPositionForSelect(VirtualPresenterPageRequest request, VirtualPresenterFilter selectFilter)
        {
            var req = await BuildRequest(RequestCommand.GetPositionForSelect, request, selectFilter).ConfigureAwait(false);
            var res = await Backend.ProcessDataProvider(req).ConfigureAwait(false);
            var parsedRes = await ParseResponse(res).ConfigureAwait(false);
            // The position comes back in the same Count field that GetCount uses; the command sent
            // decides what the number means.
            return parsedRes.Count;
        }

        /// <inheritdoc />
        public async Task ResetCache()
        {
            // Naming the argument request selects the page-request overload, so the command goes
            // out with Request and SelectFilter both null. The reply is awaited only so that
            // errors surface; its content is ignored.
            var req = await BuildRequest(RequestCommand.ResetCache, request: null).ConfigureAwait(false);
            await Backend.ProcessDataProvider(req).ConfigureAwait(false);
        }

        /// <summary>
        /// Used by calls that only have a uri, a filter or a property list. It builds a page
        /// request from them and delegates to the other overload.
        /// </summary>
        private Task<object> BuildRequest(RequestCommand command, string? uri = null, List<VirtualPresenterFilter>? filter = null, List<string>? desiredProperties = null)
        {
            return BuildRequest(command, new VirtualPresenterPageRequest {Uri = uri, Filter = filter, DesiredProperties = desiredProperties});
        }

        private async Task<object> BuildRequest(RequestCommand command, VirtualPresenterPageRequest? request = null, VirtualPresenterFilter? selectFilter = null)
        {
            // SelectFilter stays null for every command except GetPositionForSelect, where the
            // compressing side reads it.
            var req = new CompressedDataSourceRequest {Command = command, Request = request, SelectFilter = selectFilter};
            try
            {
                var res = await RequestSerializer.Serialize(req).ConfigureAwait(false);
                return res;
            }
            catch (Exception e)
            {
                // The request is formatted into the log entry before the rethrow, so the caller
                // gets the original exception and the log keeps the value that failed.
                Logger.WithError("Error serializing request {request} using {serializer}").Args(req.FormatValue(), RequestSerializer.GetType()).Exception(e).Log();
                throw;
            }
        }

        private async Task<CompressedDataSourceReponse> ParseResponse(object response)
        {
            try
            {
                var res = await ResponseSerializer.Deserialize(response);
                // A null result is turned into an exception inside the try, so it is logged
                // together with the raw response, just like a serializer failure.
                if (res == null)
                {
                    throw new NullReferenceException("Serialized request is null");
                }

                return res;
            }
            catch (Exception e)
            {
                Logger.WithError("Error deserializing response {response} using {serializer}").Args(((object?)response).FormatValue(), ResponseSerializer.GetType()).Exception(e).Log();
                throw;
            }
        }
    }
}

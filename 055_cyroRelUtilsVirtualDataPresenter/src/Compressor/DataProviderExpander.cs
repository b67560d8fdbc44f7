/*
 * Typed counterpart of DataProvideExpander. It exposes a compressed provider as IDataProvider<T>
 * by serializing each call into a CompressedDataSourceRequest, passing it through
 * Backend.ProcessDataProvider and reading the answer from a CompressedDataSourceReponse<T>. Pages
 * come back as T arrays. Here a null response from the deserializer does not become an error; each
 * method falls back to its own default instead.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.VirtualDataPresenter.Compressor
{
    /// <inheritdoc cref="IDataProviderExpander{T}" />
    /// <inheritdoc cref="ICompressedDataProvider" />
    public class DataProviderExpander<T> : IDataProviderExpander<T>
    {
        public ICompressedDataProvider Backend { get; }

        public ICompressedDataSourceRequestSerializer RequestSerializer { get; }

        public ICompressedDataSourceResponseSerializer<T> ResponseSerializer { get; }


        public ILogger? Logger { get; }

        /// <summary>
        /// Serializers and backend are mandatory and checked at construction; the logger may be
        /// null.
        /// </summary>
        public DataProviderExpander(ICompressedDataProvider backend, ICompressedDataSourceRequestSerializer requestSerializer, ICompressedDataSourceResponseSerializer<T> resultSerializer, ILogger? logger)
        {
            Backend = backend ?? throw new ArgumentNullException(nameof(backend));
            RequestSerializer = requestSerializer ?? throw new ArgumentNullException(nameof(requestSerializer));
            ResponseSerializer = resultSerializer ?? throw new ArgumentNullException(nameof(resultSerializer));
            Logger = logger;
        }

        /// <inheritdoc />
        public async Task<T[]> GetPageItems(VirtualPresenterPageRequest request)
        {
            var req = await BuildRequest(RequestCommand.GetPage, request).ConfigureAwait(false);
            var res = await Backend.ProcessDataProvider(req).ConfigureAwait(false);
            var parsedRes = await ParseResponse(res).ConfigureAwait(false);
            // A null response or a missing page both give null to the caller.
            return parsedRes?.Page!;
        }

        /// <inheritdoc />
        public async Task<int> GetCount(string uri, List<VirtualPresenterFilter>? filter)
        {
            var req = await BuildRequest(RequestCommand.GetCount, uri, filter).ConfigureAwait(false);
            var res = await Backend.ProcessDataProvider(req).ConfigureAwait(false);
            var parsedRes = await ParseResponse(res).ConfigureAwait(false);
            // When the deserializer yields null, the count falls back to 0, so the caller sees an
            // empty result rather than an exception.
            return parsedRes?.Count ?? 0;
        }

        /// <inheritdoc />
        public async Task<VirtualPresenterSchema> GetSchema(string uri, List<string>? desiredProperties)
        {
            var req = await BuildRequest(RequestCommand.GetSchema, uri, null, desiredProperties).ConfigureAwait(false);
            var res = await Backend.ProcessDataProvider(req).ConfigureAwait(false);
            var parsedRes = await ParseResponse(res).ConfigureAwait(false);
            // A null response gives a null schema, despite the non-nullable return type.
            return parsedRes?.Schema!;
        }

        /// <inheritdoc />
        public async Task<int> GetPositionForSelect(VirtualPresenterPageRequest request, VirtualPresenterFilter selectFilter)
        {
            var req = await BuildRequest(RequestCommand.GetPositionForSelect, request, selectFilter).ConfigureAwait(false);
            var res = await Backend.ProcessDataProvider(req).ConfigureAwait(false);
            var parsedRes = await ParseResponse(res).ConfigureAwait(false);
            // Falls back to -1 rather than the 0 used by GetCount when no response object comes
            // back.
            return parsedRes?.Count ?? -1;
        }


        /// <inheritdoc />
        public async Task ResetCache()
        {
            // The named argument request selects the page-request overload, so the command is sent
            // with Request null. The reply's content is not read.
            var req = await BuildRequest(RequestCommand.ResetCache, request: null).ConfigureAwait(false);
            await Backend.ProcessDataProvider(req).ConfigureAwait(false);
        }


        /// <summary>
        /// Builds a page request from a uri, a filter or a property list for callers that have no
        /// complete page request.
        /// </summary>
        private Task<object> BuildRequest(RequestCommand command, string? uri = null, List<VirtualPresenterFilter>? filter = null, List<string>? desiredProperties = null)
        {
            return BuildRequest(command, new VirtualPresenterPageRequest { Uri = uri, Filter = filter, DesiredProperties = desiredProperties });
        }

        private async Task<object> BuildRequest (RequestCommand command, VirtualPresenterPageRequest? request = null, VirtualPresenterFilter? selectFilter = null)
        {
            // SelectFilter is set only for GetPositionForSelect; every other command sends it as
            // null.
            var req = new CompressedDataSourceRequest {Command = command, Request = request, SelectFilter = selectFilter};
            try
            {
                var res = await RequestSerializer.Serialize(req).ConfigureAwait(false);
                return res;
            }
            catch (Exception e)
            {
                // Logs the request that could not be serialized, along with the serializer type,
                // then rethrows the original exception.
                Logger.WithError("Error serializing request {request} using {serializer}").Args(req.FormatValue(), RequestSerializer.GetType()).Exception(e).Log();
                throw;
            }
        }

        private Task<CompressedDataSourceReponse<T>> ParseResponse(object response)
        {
            try
            {
                // The serializer's task is returned as is. Its result may be null, which the
                // methods above handle with ?. and their fallbacks.
                return ResponseSerializer.Deserialize(response);
            }
            catch (Exception e)
            {
                Logger.WithError("Error deserializing response {response} using {serializer}").Args(((object) response).FormatValue(), ResponseSerializer.GetType()).Exception(e).Log();
                throw;
            }
        }
    }
}

/*
 * Serves a typed backend to callers that exchange serialized request and response objects. Each
 * call deserializes the request. Page requests are answered directly from the typed backend, and
 * every other command is passed to the base class. The resulting response is then serialized.
 * Failures in either serializer are logged with the offending value and the serializer type, then
 * rethrown.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using cyroRel.Utils.VirtualDataPresenter.Tracing;

namespace cyroRel.Utils.VirtualDataPresenter.Compressor
{
    /// <inheritdoc cref="ICompressedDataProvider" />
    /// <inheritdoc />
    public class DataProviderCompressor<T> : DataProviderCompressorBase, IDataProviderCompressor, ICompressedDataProvider
    {
        public IDataProvider<T> Backend { get; }

        public ICompressedDataSourceResponseSerializer<T> ResponseSerializer { get; }

        public DataProviderCompressor(IDataProvider<T> backend, ICompressedDataSourceRequestSerializer requestSerializer, ICompressedDataSourceResponseSerializer<T> responseSerializer, ILogger? logger) : base(backend, requestSerializer, logger)
        {
            // These null checks run only after the base constructor has already received the same
            // backend and logger.
            Backend = backend ?? throw new ArgumentNullException(nameof(backend));
            ResponseSerializer = responseSerializer ?? throw new ArgumentNullException(nameof(responseSerializer));
        }

        public async Task<object> ProcessDataProvider(object request)
        {
            var req = await Deserialize(request).ConfigureAwait(false);
            // For commands other than GetPage, this empty response is handed to the base class to
            // fill or replace.
            var res = new CompressedDataSourceReponse<T>();

            if (req.Command == RequestCommand.GetPage)
            {
                // Relies on a GetPage request carrying a non-null Request. The page is built from
                // the typed backend here rather than in the base class.
                var page = await Backend.GetPageItems(req.Request!).ConfigureAwait(false);
                res = new CompressedDataSourceReponse<T>() {Page = page};
            }
            else
            {
                res = await base.ProcessDataProvider(req, res).ConfigureAwait(false);
            }

            var result = await Serialize(res).ConfigureAwait(false);
            return result;
        }

        private async Task<CompressedDataSourceRequest> Deserialize(object request)
        {
            try
            {
                var res = await RequestSerializer.Deserialize(request).ConfigureAwait(false);
                // A null result is turned into an exception so that it goes through the same
                // logging path as serializer errors.
                if (res == null)
                {
                    throw new NullReferenceException("Deserialized request is null");
                }

                return res;
            }
            catch (Exception e)
            {
                Logger.WithError("Error deserializing request {request} using {serializer}").Args(((object) request).FormatValue(), RequestSerializer.GetType()).Exception(e).Log();
                // A bare throw keeps the original exception and stack trace after logging.
                throw;
            }
        }

        private async Task<object> Serialize(CompressedDataSourceReponse<T> response)
        {
            try
            {
                var res = await ResponseSerializer.Serialize(response).ConfigureAwait(false);
                return res;
            }
            catch (Exception e)
            {
                Logger.WithError("Error serializing response {response} using {serializer}").Args(((object?)response).FormatValue(), ResponseSerializer.GetType()).Exception(e).Log();
                throw;
            }
        }
    }
}

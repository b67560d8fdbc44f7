/*
 * Serves an untyped IDataProvider through serialized request and response objects.
 * ProcessDataProvider deserializes a CompressedDataSourceRequest, answers GetPage itself through
 * Backend.GetPage and leaves the remaining commands to the base class dispatcher. The filled
 * CompressedDataSourceReponse is then serialized and returned as an opaque object. Deserialization
 * and serialization errors are logged and rethrown.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using cyroRel.Utils.VirtualDataPresenter.Tracing;

namespace cyroRel.Utils.VirtualDataPresenter.Compressor
{
    /// <inheritdoc />
    /// <inheritdoc cref="ICompressedDataProvider" />
    public class DataProviderCompressor : DataProviderCompressorBase, IDataProviderCompressor, ICompressedDataProvider
    {
        public IDataProvider Backend { get; }

        public ICompressedDataSourceResponseSerializer ResponseSerializer { get; }

        /// <summary>
        /// The backend also goes to the base class, which uses it for count, schema, position and
        /// cache calls.
        /// </summary>
        public DataProviderCompressor(IDataProvider backend, ICompressedDataSourceRequestSerializer requestSerializer, ICompressedDataSourceResponseSerializer responseSerializer, ILogger? logger) : base(backend, requestSerializer, logger)
        {
            Backend = backend ?? throw new ArgumentNullException(nameof(backend));
            ResponseSerializer = responseSerializer ?? throw new ArgumentNullException(nameof(responseSerializer));
        }

        public async Task<object> ProcessDataProvider(object request)
        {
            var req = await Deserialize(request).ConfigureAwait(false);
            // Unlike the typed variant, this one writes the page into this same instance rather
            // than creating a new one.
            var res = new CompressedDataSourceReponse();

            if (req.Command == RequestCommand.GetPage)
            {
                var page = await Backend.GetPage(req.Request!).ConfigureAwait(false);
                res.Page = page;
            }
            else
            {
                // The base class fills the response and returns the same object; it would throw
                // NotImplementedException for GetPage, which is why that command is handled first.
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
                if (res == null)
                {
                    // Null from the request serializer, for example for a non-string payload, is
                    // raised as an exception so that it is logged with the raw request.
                    throw new NullReferenceException("Deserialized request is null");
                }

                return res;
            }
            catch (Exception e)
            {
                Logger.WithError("Error deserializing request {request} using {serializer}").Args(((object?)request).FormatValue(), RequestSerializer.GetType()).Exception(e).Log();
                throw;
            }
        }

        private async Task<object> Serialize(CompressedDataSourceReponse response)
        {
            try
            {
                var res = await ResponseSerializer.Serialize(response).ConfigureAwait(false);
                return res;
            }
            catch (Exception e)
            {
                // A failing response serialization is logged with the response and the serializer
                // type, then rethrown as is.
                Logger.WithError("Error serializing response {response} using {serializer}").Args(((object?)response).FormatValue(), ResponseSerializer.GetType()).Exception(e).Log();
                throw;
            }
        }
    }
}

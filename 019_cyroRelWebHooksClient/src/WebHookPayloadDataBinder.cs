using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using cyroRel.Web.Hooks.Common.Models;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Formatters;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.ModelBinding.Binders;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;

namespace cyroRel.Web.Hooks.Client
{
    /// <summary>
    /// Web hook binder reads the HTTP Body based on content type and then
    /// binds the format specific content into WebHookPayload{T} Data
    /// </summary>
    public class WebHookPayloadDataBinder : IModelBinder
    {
        private readonly IModelBinder _bodyModelBinder;
        private readonly IModelMetadataProvider _metadataProvider;

        /// <summary>
        /// Instantiates a WebHookPayloadDataBinder
        /// </summary>
        /// <param name="loggerFactory">The Logger Factory (to be used rather than an injected logger)</param>
        /// <param name="metadataProvider">The MetadataProvider</param>
        /// <param name="optionsAccessor">Mvc options accessor</param>
        /// <param name="readerFactory">IHttpRequestStreamReaderFactory</param>
        public WebHookPayloadDataBinder(ILoggerFactory loggerFactory,
            IModelMetadataProvider metadataProvider,
            IOptions<MvcOptions> optionsAccessor,
            IHttpRequestStreamReaderFactory readerFactory)
        {
            var mvcOptions = optionsAccessor.Value;
            _bodyModelBinder = new BodyModelBinder(mvcOptions.InputFormatters, readerFactory, loggerFactory, options: mvcOptions);
            _metadataProvider = metadataProvider;
        }

        /// <inheritdoc />
        public async Task BindModelAsync(ModelBindingContext rawBindingContext)
        {
            // Flow request body for model binding
            var request = rawBindingContext.HttpContext.Request;

            // Binds into a fresh context with an empty value provider and no model name, so only
            // the body formatters supply the model and their errors land in this context's
            // ModelState, not the caller's.
            var bindingContext = DefaultModelBindingContext.CreateBindingContext(
                rawBindingContext.ActionContext,
                new CompositeValueProvider(), // no need to add value providers since this model binder only handle implicit body
                rawBindingContext.ModelMetadata,
                bindingInfo: null,
                modelName: "");

            try
            {
                // The body is read a second time here after signature verification, which works
                // only because the stream was buffered and rewound beforehand.
                await _bodyModelBinder.BindModelAsync(bindingContext);
            }
            finally
            {
                // Rewinds even when binding throws, so anything later in the pipeline can read the
                // body again.
                request.Body.Seek(0, SeekOrigin.Begin);
            }

            // A body that no input formatter could read ends the request with an exception rather
            // than a model state error.
            if (!bindingContext.Result.IsModelSet)
            {
                // no data we can do anything about
                throw new InvalidOperationException("WebHookPayloadDataBinder ModelBindingFailed");
            }

            // it's a WebHookPayload of T so let's deserialize the .Data json
            if (rawBindingContext.ModelType.IsGenericType)
            {
                // Get the WebHookPayload
                var payload = bindingContext.Result.Model as WebHookPayload;
                // Reached when the bound model is not a WebHookPayload; the caller gets a "Body"
                // model error and Result stays unset.
                if (payload == null)
                {
                    rawBindingContext.ModelState.TryAddModelError("Body", "WebHookPayloadDataBinder could not cast HTTP Body to WebHookPayload");
                    return;
                }

                 // Deserialize JsonData to T of WebHookPayload<T>
                if (!String.IsNullOrEmpty(payload.JsonData))
                {
                    // The model type must expose a public "Data" property; its first generic
                    // argument sets the type JsonData is deserialized into.
                    PropertyInfo dataProperty = rawBindingContext.ModelType.GetProperty("Data");
                    Type[] genericArgs = rawBindingContext.ModelType.GetGenericArguments();
                    // TypeNameHandling.None ignores "$type" hints in the JSON, so only the
                    // declared generic type is ever built.
                    dataProperty.SetValue(payload, JsonConvert.DeserializeObject(payload.JsonData, genericArgs[0],
                                                                            new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None }));
                }              
            }

            // Checks the inner context's state, so formatter errors keep Result unset even though
            // no exception was thrown.
            if (bindingContext.ModelState.IsValid)
            {
                rawBindingContext.Result = ModelBindingResult.Success(bindingContext.Result.Model);
            }
        }

    }
}

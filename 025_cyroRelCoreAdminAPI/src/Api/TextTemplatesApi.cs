using System;
using System.Threading.Tasks;
using cyroRel.Core.AdminAPI.Client;
using cyroRel.Core.AdminAPI.Model;

namespace cyroRel.Core.AdminAPI.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class TextTemplatesApi : ITextTemplatesApi, ITextTemplatesApiSync, cyroRel.Core.AdminAPI.Client.IApiAccessor, ITextTemplatesApiAsync
    {
        /// <summary>
        /// Until a constructor runs, this placeholder returns null for every response, so no call
        /// would raise an error. Every constructor below replaces it with
        /// Configuration.DefaultExceptionFactory.
        /// </summary>
        private cyroRel.Core.AdminAPI.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="TextTemplatesApi"/> class
        /// using Configuration.Default
        /// </summary>
        /// <returns></returns>
        public TextTemplatesApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextTemplatesApi"/> class
        /// using Configuration.Default
        /// </summary>
        /// <param name="basePath">The base path</param>
        /// <returns></returns>
        public TextTemplatesApi(String basePath)
        {
            // The global configuration is combined with one that carries only the given base path.
            // The clients below read BasePath from the combined result, so this assignment must
            // come first. With the parameterless constructor the base path passed in is null.
            this.Configuration = cyroRel.Core.AdminAPI.Client.Configuration.MergeConfigurations(
                cyroRel.Core.AdminAPI.Client.GlobalConfiguration.Instance,
                new cyroRel.Core.AdminAPI.Client.Configuration { BasePath = basePath }
            );
            // The synchronous and asynchronous calls use separate client instances, both built
            // from the same base path.
            this.Client = new cyroRel.Core.AdminAPI.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.Core.AdminAPI.Client.ApiClient(this.Configuration.BasePath);
            // This replaces the null-returning placeholder, so responses that the default factory
            // treats as errors become exceptions.
            this.ExceptionFactory = cyroRel.Core.AdminAPI.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextTemplatesApi"/> class
        /// using a Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        /// <returns></returns>
        public TextTemplatesApi(cyroRel.Core.AdminAPI.Client.Configuration configuration)
        {
            // This check runs before the merge so that a missing configuration fails here rather
            // than inside MergeConfigurations.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The caller's configuration is combined with the global instance, not used alone.
            this.Configuration = cyroRel.Core.AdminAPI.Client.Configuration.MergeConfigurations(
                cyroRel.Core.AdminAPI.Client.GlobalConfiguration.Instance,
                configuration
            );
            // The clients take their base path from the merged configuration, not from the
            // argument directly.
            this.Client = new cyroRel.Core.AdminAPI.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.Core.AdminAPI.Client.ApiClient(this.Configuration.BasePath);

            ExceptionFactory = cyroRel.Core.AdminAPI.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextTemplatesApi"/> class
        /// using a Configuration object
        /// </summary>
        /// <param name="client">An instance of ApiClient (optional)</param>
        /// <param name="asyncClient">An instance of ApiClient (optional)</param>
        /// <param name="configuration">An instance of Configuration (optional)</param>
        /// <returns></returns>
        public TextTemplatesApi(cyroRel.Core.AdminAPI.Client.ISynchronousClient client, cyroRel.Core.AdminAPI.Client.IAsynchronousClient asyncClient, cyroRel.Core.AdminAPI.Client.IReadableConfiguration configuration)
        {
            // All three arguments are required, despite the "optional" wording in the parameter
            // docs.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // Here the clients and configuration are used exactly as given. They are not merged
            // with GlobalConfiguration, and the clients' base path is not derived from the
            // configuration.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
            this.Configuration = configuration;
            this.ExceptionFactory = cyroRel.Core.AdminAPI.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// The client for accessing this underlying API asynchronously.
        /// </summary>
        public cyroRel.Core.AdminAPI.Client.IAsynchronousClient AsynchronousClient { get; set; }

        /// <summary>
        /// The client for accessing this underlying API synchronously.
        /// </summary>
        public cyroRel.Core.AdminAPI.Client.ISynchronousClient Client { get; set; }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // This returns the configuration's base path. If Client or AsynchronousClient is
            // replaced through its setter, requests may go to a different address than the one
            // reported here.
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public IReadableConfiguration Configuration { get; set; }

        /// <summary>
        /// Provides a factory method hook for the creation of exceptions.
        /// </summary>
        public cyroRel.Core.AdminAPI.Client.ExceptionFactory ExceptionFactory
        {
            get
            {
                // A multicast delegate returns only the result of its last target, so exceptions
                // built by earlier targets would be lost. Such delegates are rejected on every
                // read, and every API call reads this property.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // Assigning null turns off exception mapping entirely; the null checks before each use
            // allow this.
            set { _exceptionFactory = value; }
        }
        /// <summary>
        /// Renders a text template 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="templateContextDTO"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>TemplateRenderResultDTO</returns>
        public TemplateRenderResultDTO RenderTemplate(TemplateContextDTO templateContextDTO, string xImpersonation = null)
        {
            // Only the deserialized body is returned. Call RenderTemplateWithHttpInfo for the
            // status code and response headers.
            ApiResponse<TemplateRenderResultDTO> localVarResponse = RenderTemplateWithHttpInfo(templateContextDTO, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Renders a text template 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="templateContextDTO"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of TemplateRenderResultDTO</returns>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<TemplateRenderResultDTO> RenderTemplateWithHttpInfo(TemplateContextDTO templateContextDTO, string xImpersonation = null)
        {
            // verify the required parameter 'templateContextDTO' is set
            if (templateContextDTO == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'templateContextDTO' when calling TextTemplatesApi->RenderTemplate");

            // The header collection starts from Configuration.DefaultHeaders. The ContainsKey
            // checks below therefore let a configured default Content-Type or Accept take
            // precedence over the values chosen here.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Content-Type is added only when a type was selected and no default header already
            // supplies one.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Accept follows the same rule: a default Accept header is kept as configured.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The impersonation header is sent only when the argument is non-null. An empty string
            // is still sent as an empty header value.
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The DTO is assigned as the request body, and the client serializes it when sending.
            localVarRequestOptions.Data = templateContextDTO;

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // The bearer header is added only for a non-empty access token. A null or empty
                // token sends no bearer credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API Key) required

            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are sent when either part is set, and a null part concatenates
                // as empty. For example, Username "u" with Password null encodes "u:" as "dTo=",
                // giving "Basic dTo=".
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            cyroRel.Core.AdminAPI.Client.ApiResponse<TemplateRenderResultDTO> localVarResponse = this.Client.Post<TemplateRenderResultDTO>("/admin/v1/texttemplates/render", localVarRequestOptions, this.Configuration);
            // The factory decides which responses are failures. With a null factory, the response
            // is returned whatever its status code.
            if (ExceptionFactory != null)
            {
                // The operation name is passed so that the exception can identify which call
                // failed.
                Exception exception = ExceptionFactory("RenderTemplate", localVarResponse);
                // A null result means the factory accepted the response, and it is returned
                // unchanged.
                if (exception != null) throw exception;
            }

            // This returns the whole response: status, headers and deserialized data.
            return localVarResponse;
        }

        /// <summary>
        /// Renders a text template 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="templateContextDTO"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of TemplateRenderResultDTO</returns>
        public async System.Threading.Tasks.Task<TemplateRenderResultDTO> RenderTemplateAsync(TemplateContextDTO templateContextDTO, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // The argument check runs inside an async method, so a null DTO surfaces as a faulted
            // task when awaited, not at the call. ConfigureAwait(false) keeps the continuation off
            // the caller's synchronization context.
            cyroRel.Core.AdminAPI.Client.ApiResponse<TemplateRenderResultDTO> localVarResponse = await RenderTemplateWithHttpInfoAsync(templateContextDTO, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Renders a text template 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="templateContextDTO"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (TemplateRenderResultDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<TemplateRenderResultDTO>> RenderTemplateWithHttpInfoAsync(TemplateContextDTO templateContextDTO, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // verify the required parameter 'templateContextDTO' is set
            if (templateContextDTO == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'templateContextDTO' when calling TextTemplatesApi->RenderTemplate");

            // The asynchronous variant builds the request exactly as the synchronous one does.
            // Changes to headers or authentication must be made in all four request builders.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // As in the synchronous call, a null impersonation value sends no header at all.
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            localVarRequestOptions.Data = templateContextDTO;

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer authentication depends only on a non-empty AccessToken in the
                // configuration in use.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API Key) required

            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // For example, Username "u" and Password null produce the header "Basic dTo=", the
                // encoding of "u:".
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<TemplateRenderResultDTO>("/admin/v1/texttemplates/render", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);
            // The same factory hook as in the synchronous call decides whether this response
            // becomes an exception.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("RenderTemplate", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Renders a text template and sends it by e-mail 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="sendTemplateEmailRequestDTO"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>Guid</returns>
        public Guid SendTemplateEmail(SendTemplateEmailRequestDTO sendTemplateEmailRequestDTO, string xImpersonation = null)
        {
            // The returned Guid is the identifier of the sent message. Status and headers are
            // discarded here.
            ApiResponse<Guid> localVarResponse = SendTemplateEmailWithHttpInfo(sendTemplateEmailRequestDTO, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Renders a text template and sends it by e-mail 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="sendTemplateEmailRequestDTO"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of Guid</returns>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<Guid> SendTemplateEmailWithHttpInfo(SendTemplateEmailRequestDTO sendTemplateEmailRequestDTO, string xImpersonation = null)
        {
            // verify the required parameter 'sendTemplateEmailRequestDTO' is set
            if (sendTemplateEmailRequestDTO == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'sendTemplateEmailRequestDTO' when calling TextTemplatesApi->SendTemplateEmail");

            // The e-mail request is built like the render request; only the path, body type and
            // result type differ.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The whole request DTO is sent as the JSON body.
            localVarRequestOptions.Data = sendTemplateEmailRequestDTO;

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API Key) required

            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            cyroRel.Core.AdminAPI.Client.ApiResponse<Guid> localVarResponse = this.Client.Post<Guid>("/admin/v1/texttemplates/email", localVarRequestOptions, this.Configuration);
            // The factory receives "SendTemplateEmail" so that failures name this operation.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("SendTemplateEmail", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Renders a text template and sends it by e-mail 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="sendTemplateEmailRequestDTO"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Guid</returns>
        public async System.Threading.Tasks.Task<Guid> SendTemplateEmailAsync(SendTemplateEmailRequestDTO sendTemplateEmailRequestDTO, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // A null request DTO faults the returned task instead of throwing at the call site.
            cyroRel.Core.AdminAPI.Client.ApiResponse<Guid> localVarResponse = await SendTemplateEmailWithHttpInfoAsync(sendTemplateEmailRequestDTO, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Renders a text template and sends it by e-mail 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="sendTemplateEmailRequestDTO"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (Guid)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<Guid>> SendTemplateEmailWithHttpInfoAsync(SendTemplateEmailRequestDTO sendTemplateEmailRequestDTO, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // verify the required parameter 'sendTemplateEmailRequestDTO' is set
            if (sendTemplateEmailRequestDTO == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'sendTemplateEmailRequestDTO' when calling TextTemplatesApi->SendTemplateEmail");

            // The request options are seeded from the default headers, so header choices made here
            // yield to configured defaults.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            localVarRequestOptions.Data = sendTemplateEmailRequestDTO;

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API Key) required

            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<Guid>("/admin/v1/texttemplates/email", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);
            // If the factory returns null, the response is returned even for a non-success status,
            // and Data may then hold an empty Guid.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("SendTemplateEmail", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

    }
}

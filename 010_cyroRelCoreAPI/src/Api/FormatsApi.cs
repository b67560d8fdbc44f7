using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class FormatsApi : IFormatsApi, IFormatsApiSync, cyroRel.Core.API.Client.IApiAccessor, IFormatsApiAsync
    {
        /// <summary>
        /// This default returns null for every response, so nothing is thrown. Every constructor
        /// replaces it with Configuration.DefaultExceptionFactory. A caller can assign null to
        /// ExceptionFactory to turn off response checking entirely, because each call tests for
        /// null before invoking it.
        /// </summary>
        private cyroRel.Core.API.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormatsApi"/> class
        /// using the global configuration.
        /// </summary>
        public FormatsApi() : this((string)null)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormatsApi"/> class
        /// using the global configuration and the given base path.
        /// </summary>
        public FormatsApi(String basePath)
        {
            // Only BasePath is set on the local configuration. Every other setting, including
            // credentials and default headers, comes from GlobalConfiguration.Instance through the
            // merge. With the parameterless constructor the base path passed in is null.
            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                new cyroRel.Core.API.Client.Configuration { BasePath = basePath }
            );
            // The blocking and awaitable paths get separate ApiClient instances built from the
            // same merged base path. Changing Configuration later does not rebuild them, so a new
            // BasePath set after construction does not reach these clients.
            this.Client = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            // The default factory is installed last, replacing the null-returning field
            // initializer.
            this.ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormatsApi"/> class
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        public FormatsApi(cyroRel.Core.API.Client.Configuration configuration)
        {
            // A null configuration is rejected before merging, so the merge always has a local
            // configuration to combine with the global one.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // Values from the given configuration are combined with the global instance. The
            // merged object, not the one passed in, is what this API reads, so later edits to the
            // argument may not be seen.
            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormatsApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public FormatsApi(cyroRel.Core.API.Client.ISynchronousClient client, cyroRel.Core.API.Client.IAsynchronousClient asyncClient, cyroRel.Core.API.Client.IReadableConfiguration configuration)
        {
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The injected clients and configuration are used as they are, with no merge with the
            // global configuration. Everything the calls read, including credentials, default
            // headers and the base path, must already be set on this configuration.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
            this.Configuration = configuration;
            // Even with injected clients, response checking uses the default factory until a
            // caller replaces it.
            this.ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// The client for accessing this underlying API asynchronously.
        /// </summary>
        public cyroRel.Core.API.Client.IAsynchronousClient AsynchronousClient { get; set; }

        /// <summary>
        /// The client for accessing this underlying API synchronously.
        /// </summary>
        public cyroRel.Core.API.Client.ISynchronousClient Client { get; set; }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // The base path reported here comes from Configuration, which is a settable property.
            // After Configuration is replaced it can differ from the path the clients were built
            // with.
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
        public cyroRel.Core.API.Client.ExceptionFactory ExceptionFactory
        {
            get
            {
                // The getter rejects a delegate built from several handlers, because a factory
                // call can hand back only one exception and the others would be ignored. The check
                // runs on every read, so once a combined delegate is assigned, every API call on
                // this instance throws InvalidOperationException before any check of the response.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set { _exceptionFactory = value; }
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document URI</param>
        /// <param name="xImpersonation"> (optional, default to null)</param>
        /// <returns>List&lt;DocumentFormatResultDTO&gt;</returns>
        public List<DocumentFormatResultDTO> GetFormatDocument(string itemUri, string xImpersonation = null)
        {
            // This form keeps only the deserialized data and drops the status code and headers.
            // Use the WithHttpInfo form when those are needed.
            ApiResponse<List<DocumentFormatResultDTO>> localVarResponse = GetFormatDocumentWithHttpInfo(itemUri, xImpersonation);
            // When the response body does not deserialize into the list type, the value returned
            // here can be null rather than an empty list. Callers should test for that.
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document URI</param>
        /// <param name="xImpersonation"> (optional, default to null)</param>
        /// <returns>ApiResponse of List&lt;DocumentFormatResultDTO&gt;</returns>
        public ApiResponse<List<DocumentFormatResultDTO>> GetFormatDocumentWithHttpInfo(string itemUri, string xImpersonation = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling FormatsApi->GetFormatDocument");

            // Request options start from the configuration's default headers. A default
            // Content-Type or Accept header therefore takes precedence, because the header steps
            // below only add a value when the key is still absent.
            var localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            // This GET sends no body, so no content types are offered. The null test on the
            // selected value is what keeps a Content-Type header off the request in that case.
            String[] _contentTypes = new String[] {
            };
            // Both plain JSON and the hypermedia JSON variant are offered. The response is still
            // deserialized into the declared result type whichever one the server picks.
            String[] _accepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The item address is sent as a query parameter named itemUri. Only null is rejected
            // above, so an empty string is still sent and left for the server to judge.
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // The impersonation header is added only when a value is given. An empty string is not
            // null and is still sent, which asks the server to act for that value.
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation, null)); // header parameter

            // authentication (OpenID) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Credentials are applied in a fixed order: bearer header, then the key as a query
                // parameter, then basic. Each one depends only on whether its own configuration
                // values are set, so a configuration holding several kinds of credential asks for
                // all of them on the same request.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key travels in the query string rather than a header, so it is part of the
                // request address. GetApiKeyWithPrefix is read twice: once for the test and once
                // for the value.
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic sign-in is used when either the username or the password is non-empty, so
                // a username with no password still sends credentials. For example, user "ann"
                // with an empty password encodes "ann:". A null value is concatenated as an empty
                // string.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<DocumentFormatResultDTO>>("/api/v1/formats/docs", localVarRequestOptions, this.Configuration);

            // ExceptionFactory is read through its property here and again on the next line, so
            // the multicast check runs twice per call. The factory receives the operation name and
            // the raw response; a non-null result is thrown in place of returning.
            if (ExceptionFactory != null)
            {
                // The name passed is the plain operation name, shared by the blocking, awaitable
                // and WithHttpInfo forms. A factory therefore cannot tell which form made the
                // call.
                Exception _exception = ExceptionFactory("GetFormatDocument", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full response is returned with its status, headers and data. Whether a failed
            // status reaches this point depends on the exception factory in use.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document URI</param>
        /// <param name="xImpersonation"> (optional, default to null)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;DocumentFormatResultDTO&gt;</returns>
        public async System.Threading.Tasks.Task<List<DocumentFormatResultDTO>> GetFormatDocumentAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // ConfigureAwait(false) lets the continuation run off the caller's synchronization
            // context. This avoids a deadlock when a UI or legacy ASP.NET caller blocks on the
            // task.
            ApiResponse<List<DocumentFormatResultDTO>> localVarResponse = await GetFormatDocumentWithHttpInfoAsync(itemUri, xImpersonation, cancellationToken).ConfigureAwait(false);
            // As in the blocking form, only the data is handed back, and it can be null.
            return localVarResponse.Data;

        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Document URI</param>
        /// <param name="xImpersonation"> (optional, default to null)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;DocumentFormatResultDTO&gt;)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<List<DocumentFormatResultDTO>>> GetFormatDocumentWithHttpInfoAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling FormatsApi->GetFormatDocument");

            // Request building repeats the blocking form step for step; only the send differs.
            // Keep the two methods in step when changing either one.
            var localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation, null)); // header parameter

            // authentication (OpenID) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<DocumentFormatResultDTO>>("/api/v1/formats/docs", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetFormatDocument", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Document ID</param>
        /// <param name="xImpersonation"> (optional, default to null)</param>
        /// <returns>List&lt;DocumentFormatResultDTO&gt;</returns>
        public List<DocumentFormatResultDTO> GetFormatDocumentById(int id, string xImpersonation = null)
        {
            ApiResponse<List<DocumentFormatResultDTO>> localVarResponse = GetFormatDocumentByIdWithHttpInfo(id, xImpersonation);
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Document ID</param>
        /// <param name="xImpersonation"> (optional, default to null)</param>
        /// <returns>ApiResponse of List&lt;DocumentFormatResultDTO&gt;</returns>
        public ApiResponse<List<DocumentFormatResultDTO>> GetFormatDocumentByIdWithHttpInfo(int id, string xImpersonation = null)
        {
            // The id is an int and so can never be null, which is why there is no
            // required-parameter check. Zero and negative values are sent unchanged for the server
            // to judge.
            var localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The id is formatted to text and substituted for the {id} placeholder in the route.
            // For example, 42 produces /api/v1/formats/docs/42.
            localVarRequestOptions.PathParameters.Add("id", ClientUtils.ParameterToString(id)); // path parameter
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation, null)); // header parameter

            // authentication (OpenID) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<DocumentFormatResultDTO>>("/api/v1/formats/docs/{id}", localVarRequestOptions, this.Configuration);

            if (ExceptionFactory != null)
            {
                // This operation name differs from the by-address lookup, so an exception factory
                // can tell the two lookups apart.
                Exception _exception = ExceptionFactory("GetFormatDocumentById", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Document ID</param>
        /// <param name="xImpersonation"> (optional, default to null)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;DocumentFormatResultDTO&gt;</returns>
        public async System.Threading.Tasks.Task<List<DocumentFormatResultDTO>> GetFormatDocumentByIdAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            ApiResponse<List<DocumentFormatResultDTO>> localVarResponse = await GetFormatDocumentByIdWithHttpInfoAsync(id, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Document ID</param>
        /// <param name="xImpersonation"> (optional, default to null)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;DocumentFormatResultDTO&gt;)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<List<DocumentFormatResultDTO>>> GetFormatDocumentByIdWithHttpInfoAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // This mirrors the blocking by-number lookup. The same rule applies: any int value,
            // including zero or a negative number, reaches the route.
            var localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Path substitution works here exactly as in the blocking form.
            localVarRequestOptions.PathParameters.Add("id", ClientUtils.ParameterToString(id)); // path parameter
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation, null)); // header parameter

            // authentication (OpenID) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<DocumentFormatResultDTO>>("/api/v1/formats/docs/{id}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetFormatDocumentById", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder URI</param>
        /// <param name="xImpersonation"> (optional, default to null)</param>
        /// <returns>List&lt;FolderFormatResultDTO&gt;</returns>
        public List<FolderFormatResultDTO> GetFormatFolder(string itemUri, string xImpersonation = null)
        {
            // Folder lookups return FolderFormatResultDTO items; document lookups use the document
            // result type.
            ApiResponse<List<FolderFormatResultDTO>> localVarResponse = GetFormatFolderWithHttpInfo(itemUri, xImpersonation);
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder URI</param>
        /// <param name="xImpersonation"> (optional, default to null)</param>
        /// <returns>ApiResponse of List&lt;FolderFormatResultDTO&gt;</returns>
        public ApiResponse<List<FolderFormatResultDTO>> GetFormatFolderWithHttpInfo(string itemUri, string xImpersonation = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling FormatsApi->GetFormatFolder");

            // Everything up to the route matches the document lookup by address. The shared steps
            // must change together across all eight request builders.
            var localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The folder address is passed in the query string under the same itemUri key the
            // document route uses.
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation, null)); // header parameter

            // authentication (OpenID) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<FolderFormatResultDTO>>("/api/v1/formats/folders", localVarRequestOptions, this.Configuration);

            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetFormatFolder", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder URI</param>
        /// <param name="xImpersonation"> (optional, default to null)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;FolderFormatResultDTO&gt;</returns>
        public async System.Threading.Tasks.Task<List<FolderFormatResultDTO>> GetFormatFolderAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            ApiResponse<List<FolderFormatResultDTO>> localVarResponse = await GetFormatFolderWithHttpInfoAsync(itemUri, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder URI</param>
        /// <param name="xImpersonation"> (optional, default to null)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;FolderFormatResultDTO&gt;)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<List<FolderFormatResultDTO>>> GetFormatFolderWithHttpInfoAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling FormatsApi->GetFormatFolder");

            var localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation, null)); // header parameter

            // authentication (OpenID) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<FolderFormatResultDTO>>("/api/v1/formats/folders", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetFormatFolder", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Folder ID</param>
        /// <param name="xImpersonation"> (optional, default to null)</param>
        /// <returns>List&lt;FolderFormatResultDTO&gt;</returns>
        public List<FolderFormatResultDTO> GetFormatFolderById(int id, string xImpersonation = null)
        {
            ApiResponse<List<FolderFormatResultDTO>> localVarResponse = GetFormatFolderByIdWithHttpInfo(id, xImpersonation);
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Folder ID</param>
        /// <param name="xImpersonation"> (optional, default to null)</param>
        /// <returns>ApiResponse of List&lt;FolderFormatResultDTO&gt;</returns>
        public ApiResponse<List<FolderFormatResultDTO>> GetFormatFolderByIdWithHttpInfo(int id, string xImpersonation = null)
        {
            var localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The folder number is substituted into the route in the same way as the document
            // number.
            localVarRequestOptions.PathParameters.Add("id", ClientUtils.ParameterToString(id)); // path parameter
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation, null)); // header parameter

            // authentication (OpenID) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<FolderFormatResultDTO>>("/api/v1/formats/folders/{id}", localVarRequestOptions, this.Configuration);

            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetFormatFolderById", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Folder ID</param>
        /// <param name="xImpersonation"> (optional, default to null)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;FolderFormatResultDTO&gt;</returns>
        public async System.Threading.Tasks.Task<List<FolderFormatResultDTO>> GetFormatFolderByIdAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            ApiResponse<List<FolderFormatResultDTO>> localVarResponse = await GetFormatFolderByIdWithHttpInfoAsync(id, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Folder ID</param>
        /// <param name="xImpersonation"> (optional, default to null)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;FolderFormatResultDTO&gt;)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<List<FolderFormatResultDTO>>> GetFormatFolderByIdWithHttpInfoAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            var localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            localVarRequestOptions.PathParameters.Add("id", ClientUtils.ParameterToString(id)); // path parameter
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation, null)); // header parameter

            // authentication (OpenID) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<FolderFormatResultDTO>>("/api/v1/formats/folders/{id}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetFormatFolderById", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder URI</param>
        /// <param name="xImpersonation"> (optional, default to null)</param>
        /// <returns>InlineResponse200</returns>
        public InlineResponse200 ListFolderFormats(string itemUri, string xImpersonation = null)
        {
            // Listing a folder's available formats returns a single InlineResponse200 object
            // instead of a list. Its shape is defined by that model type.
            ApiResponse<InlineResponse200> localVarResponse = ListFolderFormatsWithHttpInfo(itemUri, xImpersonation);
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder URI</param>
        /// <param name="xImpersonation"> (optional, default to null)</param>
        /// <returns>ApiResponse of InlineResponse200</returns>
        public ApiResponse<InlineResponse200> ListFolderFormatsWithHttpInfo(string itemUri, string xImpersonation = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling FormatsApi->ListFolderFormats");

            // The list call needs the folder address; a null address throws ApiException with
            // status 400 before anything is sent.
            var localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation, null)); // header parameter

            // authentication (OpenID) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<InlineResponse200>("/api/v1/formats/folders/list", localVarRequestOptions, this.Configuration);

            if (ExceptionFactory != null)
            {
                // Error handling for this operation is reported under the name ListFolderFormats
                // in both the blocking and the awaitable forms.
                Exception _exception = ExceptionFactory("ListFolderFormats", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder URI</param>
        /// <param name="xImpersonation"> (optional, default to null)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of InlineResponse200</returns>
        public async System.Threading.Tasks.Task<InlineResponse200> ListFolderFormatsAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            ApiResponse<InlineResponse200> localVarResponse = await ListFolderFormatsWithHttpInfoAsync(itemUri, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder URI</param>
        /// <param name="xImpersonation"> (optional, default to null)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (InlineResponse200)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<InlineResponse200>> ListFolderFormatsWithHttpInfoAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling FormatsApi->ListFolderFormats");

            // The awaitable list call builds its request exactly as the blocking form does.
            var localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation, null)); // header parameter

            // authentication (OpenID) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<InlineResponse200>("/api/v1/formats/folders/list", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("ListFolderFormats", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

    }
}

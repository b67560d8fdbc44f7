using System;
using System.Net.Http;
using System.Threading.Tasks;
using Polly;
using Flurl.Http;
using cyroRel.WF.API.Client;
using cyroRel.WF.API.ClientProvider;
using System.Threading;
using cyroRel.WF.Abstractions.DTO;

namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class DiagnosticApi : IDiagnosticApi, IDiagnosticApiSync, IApiAccessor, IDiagnosticApiAsync
    {
        /// <summary>
        /// The default factory returns null, so no exception is raised until a constructor replaces
        /// it with Configuration.DefaultExceptionFactory.
        /// </summary>
        private ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticApi"/> class
        /// using Configuration object
        /// </summary>
        public DiagnosticApi() : this((string) null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="basePath">The base path.</param>
        public DiagnosticApi(String basePath)
        {
            // The per-instance settings are merged over GlobalConfiguration.Instance, so global
            // settings still apply when only a base path is given. A null base path comes from the
            // parameterless constructor.
            this.Configuration = cyroRel.WF.API.Client.Configuration.MergeConfigurations(
                GlobalConfiguration.Instance,
                new Client.Configuration {BasePath = basePath}
            );
            // The synchronous and asynchronous clients are separate ApiClient instances built from
            // the same merged base path. Changing one property later does not change the other.
            this.Client = new ApiClient(Configuration.BasePath);
            this.AsynchronousClient = new ApiClient(Configuration.BasePath);
            this.ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        public DiagnosticApi(Client.Configuration configuration)
        {
            // This is checked before merging, so a null configuration never reaches
            // MergeConfigurations.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // This has the same merge order as the base-path constructor: the caller's
            // configuration is layered over the global instance.
            Configuration = cyroRel.WF.API.Client.Configuration.MergeConfigurations(
                GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new ApiClient(Configuration.BasePath);
            this.AsynchronousClient = new ApiClient(Configuration.BasePath);
            ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public DiagnosticApi(ISynchronousClient client, IAsynchronousClient asyncClient, IReadableConfiguration configuration)
        {
            // All three dependencies are required. Each is checked here so that a missing one
            // fails at construction, not at the first request.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // Injected clients and configuration are used exactly as given. Unlike the other
            // constructors, nothing is merged with GlobalConfiguration.Instance.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
            this.Configuration = configuration;
            this.ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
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
        public cyroRel.WF.API.Client.ExceptionFactory ExceptionFactory
        {
            get
            {
                // Only a single-target delegate is allowed, because each call site uses one
                // returned exception. The check runs on every read, so a multicast value assigned
                // through the setter fails at the next request, not at assignment.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Gets or sets an instance of an ApiClient for making HTTP requests
        /// </summary>
        /// <value>An instance of an ApiClient used for making HTTP requests</value>
        public Client.IAsynchronousClient AsynchronousClient { get; set; }

        /// <summary>
        /// Gets or sets an instance of an ApiClient for making HTTP requests
        /// </summary>
        /// <value>An instance of an ApiClient used for making HTTP requests</value>
        public Client.ISynchronousClient Client { get; set; }

        /// <summary>
        /// Gets the diagnostic information
        /// </summary>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>DiagnosticInfoDTO</returns>
        public DiagnosticInfoDTO GetDiagnostics(string apiVersion = null, string impersonationUid = null)
        {
            // Only the payload is returned. Status and headers are dropped, and errors surface
            // only through ExceptionFactory inside the called method.
            return GetDiagnosticsWithHttpInfo(apiVersion, impersonationUid).Data;
        }

        /// <summary>
        /// Gets the diagnostic information
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of DiagnosticInfoDTO</returns>
        public ApiResponse<DiagnosticInfoDTO> GetDiagnosticsWithHttpInfo(string apiVersion = null, string impersonationUid = null)
        {
            RequestOptions localVarRequestOptions = new RequestOptions();

            // A GET sends no body, so the list is empty. The Content-Type header is added only if
            // the selector returns non-null.
            String[] _contentTypes = new String[] {
            };

            // to determine the Accept header
            String[] _accepts = new String[] {
                    "application/json"
                };
            var localVarContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            // Both null and empty IDs skip the header. Any non-empty value is sent as a
            // JSON-serialized WorkflowPrincipalRef carrying only the UID.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var actorRef = new Abstractions.Models.WorkflowPrincipalRef()
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(actorRef));
            }
            // Only null is skipped. An empty string is still sent as an api-version query
            // parameter.
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));
            // The prefixed key is looked up once for the test and again for the value. An empty or
            // missing key means no X-APIKEY header is sent.
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            { 
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }
            // make the HTTP request
            var localVarResponse = this.Client.Get<DiagnosticInfoDTO>("/api/Diagnostic/diag", localVarRequestOptions, this.Configuration);
            // Reading ExceptionFactory here can itself throw if a multicast delegate was assigned.
            // If the factory returns null, the response is returned even for a failed status.
            if (ExceptionFactory != null)
            {
                // The operation name passed here lets the factory word its error. The async
                // variant passes the same name.
                Exception exception = ExceptionFactory("GetDiagnostics", localVarResponse);
                if (exception != null) throw exception;
            }
            return localVarResponse;
        }

        /// <summary>
        /// Gets the diagnostic information
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of DiagnosticInfoDTO</returns>
        public async System.Threading.Tasks.Task<DiagnosticInfoDTO> GetDiagnosticsAsync(string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // A null configuration action means the instance configuration is used unchanged.
            return await GetDiagnosticsWithConfigAsync(apiVersion, null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets the diagnostic information
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of DiagnosticInfoDTO</returns>
        public async System.Threading.Tasks.Task<DiagnosticInfoDTO> GetDiagnosticsWithConfigAsync(string apiVersion = null, Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // Only the payload is returned. Failure handling happens inside the called method
            // through ExceptionFactory.
            ApiResponse<DiagnosticInfoDTO> localVarResponse = await GetDiagnosticsWithHttpInfoWithConfigAsync(apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets the diagnostic information
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (DiagnosticInfoDTO)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<DiagnosticInfoDTO>> GetDiagnosticsWithHttpInfoAsync(string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // This is the same request as the config variant, with no per-call configuration
            // changes.
            return await GetDiagnosticsWithHttpInfoWithConfigAsync(apiVersion, null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets the diagnostic information
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (DiagnosticInfoDTO)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<DiagnosticInfoDTO>> GetDiagnosticsWithHttpInfoWithConfigAsync(string apiVersion = null, Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // A per-call adjustment is possible only when the configuration is the concrete
            // Configuration type, since only that type offers Clone.
            cyroRel.WF.API.Client.Configuration clientConfig = this.Configuration as cyroRel.WF.API.Client.Configuration;
            if (configuration != null && clientConfig != null)
            {
                // The action is applied to a clone, so per-call changes never leak into the shared
                // instance configuration or other concurrent calls.
                clientConfig = clientConfig.Clone();
                configuration(clientConfig);
            }
            IReadableConfiguration localVarConfig = clientConfig ?? this.Configuration;

            RequestOptions localVarRequestOptions = new RequestOptions();

            String[] _contentTypes = new String[] {
            };

            // to determine the Accept header
            String[] _accepts = new String[] {
                    "application/json"
                };
            var localVarContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            // Null or empty skips the header. Otherwise the value is the JSON form of a
            // WorkflowPrincipalRef holding just the UID.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var actorRef = new Abstractions.Models.WorkflowPrincipalRef()
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(actorRef));
            }
            // Only a null version is omitted. An empty string is still sent.
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));
            // The API key is read from the possibly cloned per-call configuration, so a
            // configuration action can change or clear it for this request alone.
            if (!String.IsNullOrEmpty(localVarConfig.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarConfig.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<DiagnosticInfoDTO>("/api/Diagnostic/diag", localVarRequestOptions, localVarConfig, cancellationToken).ConfigureAwait(false);

            // The factory sees the full response and decides whether it becomes an exception. If
            // it returns null, the response is returned whatever its status.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetDiagnostics", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets the available features
        /// </summary>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>DiagnosticPartsInfoDTO</returns>
        public DiagnosticPartsInfoDTO GetFeatures(string apiVersion = null, string impersonationUid = null)
        {
            // Only the payload is returned. Errors are raised only if ExceptionFactory produces an
            // exception.
            return GetFeaturesWithHttpInfo(apiVersion, impersonationUid).Data;
        }

        /// <summary>
        /// Gets the available features
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of DiagnosticPartsInfoDTO</returns>
        public ApiResponse<DiagnosticPartsInfoDTO> GetFeaturesWithHttpInfo(string apiVersion = null, string impersonationUid = null)
        {
            RequestOptions localVarRequestOptions = new RequestOptions();

            // No body is sent, so no Content-Type header is added unless the selector returns one.
            String[] _contentTypes = new String[] {
            };

            // to determine the Accept header
            String[] _accepts = new String[] {
                    "application/json"
                };
            var localVarContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            // Empty and null IDs both skip impersonation. The header value is the UID wrapped in a
            // JSON-serialized WorkflowPrincipalRef.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var actorRef = new Abstractions.Models.WorkflowPrincipalRef()
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(actorRef));
            }
            // Only null is skipped, so an empty version is still passed as api-version.
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));
            // An empty or missing prefixed key means the request goes out without X-APIKEY.
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            { 
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }
            // make the HTTP request
            var localVarResponse = this.Client.Get<DiagnosticPartsInfoDTO>("/api/Diagnostic/features", localVarRequestOptions, this.Configuration);

            // If the factory returns null, the response is returned unchanged regardless of status
            // code.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetFeatures", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets the available features
        /// </summary>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>Task of DiagnosticPartsInfoDTO</returns>
        public async System.Threading.Tasks.Task<DiagnosticPartsInfoDTO> GetFeaturesAsync(string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // Passing null for the configuration action keeps the instance configuration as is.
            return await GetFeaturesWithConfigAsync(apiVersion, null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets the available features
        /// </summary>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>Task of DiagnosticPartsInfoDTO</returns>
        public async System.Threading.Tasks.Task<DiagnosticPartsInfoDTO> GetFeaturesWithConfigAsync(string apiVersion = null, Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // Only Data is returned. Status and headers stay in the ApiResponse.
            ApiResponse<DiagnosticPartsInfoDTO> localVarResponse = await GetFeaturesWithHttpInfoWithConfigAsync(apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets the available features
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>Task of ApiResponse (DiagnosticPartsInfoDTO)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<DiagnosticPartsInfoDTO>> GetFeaturesWithHttpInfoAsync(string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            return await GetFeaturesWithHttpInfoWithConfigAsync(apiVersion, null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets the available features
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>Task of ApiResponse (DiagnosticPartsInfoDTO)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<DiagnosticPartsInfoDTO>> GetFeaturesWithHttpInfoWithConfigAsync(string apiVersion = null, Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // Per-call changes apply only when the configuration is the concrete Configuration
            // type, which provides Clone.
            cyroRel.WF.API.Client.Configuration clientConfig = this.Configuration as cyroRel.WF.API.Client.Configuration;
            if (configuration != null && clientConfig != null)
            {
                // The clone keeps the caller's action from altering the shared configuration used
                // by other calls.
                clientConfig = clientConfig.Clone();
                configuration(clientConfig);
            }
            IReadableConfiguration localVarConfig = clientConfig ?? this.Configuration;

            RequestOptions localVarRequestOptions = new RequestOptions();

            String[] _contentTypes = new String[] {
            };

            // to determine the Accept header
            String[] _accepts = new String[] {
                    "application/json"
                };
            var localVarContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            // The header is omitted for null or empty IDs. Otherwise it carries the JSON of a
            // WorkflowPrincipalRef with only the UID set.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var actorRef = new Abstractions.Models.WorkflowPrincipalRef()
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(actorRef));
            }
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));
            // The key comes from the per-call configuration, so an action applied above can
            // override it for this request.
            if (!String.IsNullOrEmpty(localVarConfig.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarConfig.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<DiagnosticPartsInfoDTO>("/api/Diagnostic/features", localVarRequestOptions, localVarConfig, cancellationToken).ConfigureAwait(false);

            // The factory gets the raw response. A null result means no exception, so the response
            // is returned as is.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetFeatures", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }
    }
}

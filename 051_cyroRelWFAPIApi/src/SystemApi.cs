using System;
using System.Collections.Generic;
using System.Net.Mime;
using Newtonsoft.Json;
using cyroRel.WF.API.Client;
using cyroRel.WF.API.ClientProvider;


using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.Abstractions.DTO;


namespace cyroRel.WF.API.Api
{
    public class SystemApi : ISystemApi, ISystemApiSync, cyroRel.WF.API.Client.IApiAccessor, ISystemApiAsync
    {
        /// <summary>
        /// The field starts with a factory that returns null, meaning "never throw". Every
        /// constructor replaces it with DefaultExceptionFactory.
        /// </summary>
        private ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemApi"/> class
        /// using Configuration.Default.BasePath for the base URL.
        /// </summary>
        public SystemApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemApi"/> class
        /// with the base path.
        /// </summary>
        /// <param name="basePath">The base path.</param>
        public SystemApi(string basePath)
        {
            // Values set on the global configuration are used as defaults, and the instance built
            // from basePath is merged over them. A null basePath therefore leaves BasePath to
            // whatever the merge produces.
            this.Configuration = cyroRel.WF.API.Client.Configuration.MergeConfigurations(
                cyroRel.WF.API.Client.GlobalConfiguration.Instance,
                new cyroRel.WF.API.Client.Configuration { BasePath = basePath }
            );
            // The synchronous and asynchronous clients are separate objects, both built from the
            // merged BasePath. Replacing Client later has no effect on AsynchronousClient.
            this.Client = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemApi"/> class
        /// using Configuration object
        /// including secure access configuration.
        /// </summary>
        /// <param name="configuration">An instance of Configuration,</param>
        public SystemApi(cyroRel.WF.API.Client.Configuration configuration)
        {
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The caller's configuration is merged over the global one rather than used directly.
            // Because the result is a new object, later changes to the passed instance are not
            // picked up here.
            this.Configuration = cyroRel.WF.API.Client.Configuration.MergeConfigurations(
                cyroRel.WF.API.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public SystemApi(cyroRel.WF.API.Client.ISynchronousClient client, cyroRel.WF.API.Client.IAsynchronousClient asyncClient, cyroRel.WF.API.Client.IReadableConfiguration configuration)
        {
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // Unlike the other constructors, this one takes the configuration as given, with no
            // merge with the global configuration. Whether per-call configuration actions take
            // effect depends on whether this object is a concrete Configuration.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
            this.Configuration = configuration;
            this.ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets or sets the client for asynchronous API access.
        /// </summary>
        public IAsynchronousClient AsynchronousClient { get; set; }

        /// <summary>
        /// Gets or sets the client for synchronous API access.
        /// </summary>
        public ISynchronousClient Client { get; set; }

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
                // The getter throws InvalidOperationException when more than one handler is
                // attached with +=. Only a single delegate can decide which exception, if any, a
                // response maps to. Because the getter runs on every call, a multicast factory
                // makes every request fail after the HTTP call has completed.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set { _exceptionFactory = value; }
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>List&lt;WellKnownUriDTO&gt;</returns>
        public List<WellKnownUriDTO> GetWellKnownUris(string apiVersion = null, string impersonationUid = null)
        {
            // This returns only the deserialized body and drops status and headers. Use
            // GetWellKnownUrisWithHttpInfo when those are needed.
            ApiResponse<List<WellKnownUriDTO>> localVarResponse = GetWellKnownUrisWithHttpInfo(apiVersion, impersonationUid);
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of List&lt;WellKnownUriDTO&gt;</returns>
        public ApiResponse<List<WellKnownUriDTO>> GetWellKnownUrisWithHttpInfo(string apiVersion = null, string impersonationUid = null)
        {
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // This GET has no body, so the list is empty. Whether a Content-Type header is still
            // added then depends on what SelectHeaderContentType returns for an empty array.
            String[] _contentTypes = new String[] {
                    };
            String[] _accepts = new String[]
            {
              "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The principal is sent as a JSON object in a header, not as a bare UID. Null and
            // empty strings both leave the header out, so an empty UID never impersonates anyone.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var impersonatePrincipal = new WorkflowPrincipalRef()
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(impersonatePrincipal)); // header parameter
            }
            // Here only null skips the parameter, unlike impersonationUid. An empty apiVersion is
            // still sent as an empty api-version query value.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion)); // query parameter
            // The header is added only when the prefixed key is non-empty, so a configuration
            // without an X-APIKEY entry sends no key header at all.
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));


            // make the HTTP request
            var localVarResponse = this.Client.Get<List<WellKnownUriDTO>>("/api/System/uris", localVarRequestOptions, this.Configuration);

            // The HTTP call has already returned by this point, so any error status reaches the
            // caller only through the factory. When the factory is null or returns null, the
            // response is returned as-is and no exception is raised.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetWellKnownUris", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;WellKnownUriDTO&gt;</returns>
        public async System.Threading.Tasks.Task<List<WellKnownUriDTO>> GetWellKnownUrisAsync(string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) avoids resuming on the caller's synchronization context, so a
            // caller that blocks on the returned task from such a context does not deadlock here.
            ApiResponse<List<WellKnownUriDTO>> localVarResponse = await GetWellKnownUrisWithHttpInfoAsync(apiVersion, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="configuration">An action that adjusts a copy of the configuration for this call.</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;WellKnownUriDTO&gt;</returns>
        public async System.Threading.Tasks.Task<List<WellKnownUriDTO>> GetWellKnownUrisWithConfigAsync(string? apiVersion = null, Action<cyroRel.WF.API.Client.Configuration>? configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            ApiResponse<List<WellKnownUriDTO>> localVarResponse = await GetWellKnownUrisWithHttpInfoWithConfigAsync(apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;WellKnownUriDTO&gt;)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<List<WellKnownUriDTO>>> GetWellKnownUrisWithHttpInfoAsync(string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // This passes a null action, so the call uses this.Configuration unchanged and the
            // same request is built as in the per-call path.
            return await GetWellKnownUrisWithHttpInfoWithConfigAsync(apiVersion, null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="configuration">An action that adjusts a copy of the configuration for this call.</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;WellKnownUriDTO&gt;)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<List<WellKnownUriDTO>>> GetWellKnownUrisWithHttpInfoWithConfigAsync(string apiVersion = null, Action<cyroRel.WF.API.Client.Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            IReadableConfiguration localVarConfiguration = this.Configuration;
            // Only a concrete Configuration can be cloned, so the per-call action is ignored when
            // Configuration is some other IReadableConfiguration, such as one passed to the
            // three-argument constructor. In that case the call runs with the shared settings
            // unchanged.
            if (configuration != null && this.Configuration is cyroRel.WF.API.Client.Configuration localVarBaseConfiguration)
            {
                // The action gets a clone, never this.Configuration itself, so changes made for
                // one call don't leak into later calls or into other calls running at the same
                // time on this instance.
                var localVarClonedConfiguration = ConfigurationExtensions.Clone(localVarBaseConfiguration);
                configuration(localVarClonedConfiguration);
                localVarConfiguration = localVarClonedConfiguration;
            }

            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            String[] _contentTypes = new String[] {
                    };
            String[] _accepts = new String[]
            {
              "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var impersonatePrincipal = new WorkflowPrincipalRef()
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(impersonatePrincipal)); // header parameter
            }
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion)); // query parameter
            // The key is read from localVarConfiguration, so a per-call action can set or replace
            // the API key. The synchronous method always reads this.Configuration instead.
            if (!String.IsNullOrEmpty(localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY"));


            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<List<WellKnownUriDTO>>("/api/System/uris", localVarRequestOptions, localVarConfiguration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetWellKnownUris", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

    }
}

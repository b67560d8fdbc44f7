using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using cyroRel.WF.API.Client;
using cyroRel.WF.API.ClientProvider;
using cyroRel.WF.Abstractions.DTO;
using cyroRel.WF.Abstractions.Models;


namespace cyroRel.WF.API.Api
{

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class WorkflowAdminApi : IWorkflowAdminApi, IWorkflowAdminApiSync, IApiAccessor, IWorkflowAdminApiAsync
    {
        /// <summary>
        /// The default factory returns null for every response, so no call throws from the response
        /// check until a constructor sets a real factory.
        /// </summary>
        private cyroRel.WF.API.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowAdminApi"/> class
        /// using GlobalConfiguration.Instance
        /// </summary>
        public WorkflowAdminApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowAdminApi"/> class
        /// using GlobalConfiguration.Instance
        /// </summary>
        /// <param name="basePath">The base path.</param>
        public WorkflowAdminApi(String basePath)
        {
            // Builds the configuration from the global instance combined with one holding only
            // this base path, so a null path here means the default constructor passes null as the
            // path.
            this.Configuration = cyroRel.WF.API.Client.Configuration.MergeConfigurations(
                GlobalConfiguration.Instance,
                new cyroRel.WF.API.Client.Configuration { BasePath = basePath }
            );
            // Both clients are built from the merged base path, so sync and async calls target the
            // same server.
            Client = new ApiClient(this.Configuration.BasePath);
            AsynchronousClient = new ApiClient(this.Configuration.BasePath);
            // Each constructor replaces the do-nothing default with the shared default factory, so
            // responses are checked from the first call.
            ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowAdminApi"/> class
        /// </summary>
        /// <param name="configuration">A Configuration object.</param>
        public WorkflowAdminApi(cyroRel.WF.API.Client.Configuration configuration)
        {
            // Checked before the merge so a null argument fails here rather than inside it.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The given configuration is combined with the global instance instead of being used
            // directly.
            this.Configuration = cyroRel.WF.API.Client.Configuration.MergeConfigurations(
                GlobalConfiguration.Instance,
                configuration
            );
            // Both clients are built from the merged base path, so sync and async calls target the
            // same server.
            Client = new ApiClient(this.Configuration.BasePath);
            AsynchronousClient = new ApiClient(this.Configuration.BasePath);
            // Replaces the do-nothing default factory so responses are checked from the first
            // call.
            ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowAdminApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">A Configuration object.</param>
        public WorkflowAdminApi(ISynchronousClient client, IAsynchronousClient asyncClient, IReadableConfiguration configuration)
        {
            // ensure dependencies are not null
            if (client == null) throw new ArgumentNullException((nameof(client)));
            // All three dependencies are required; each null is rejected with its own parameter
            // name.
            if (asyncClient == null) throw new ArgumentNullException((nameof(asyncClient)));
            if (configuration == null) throw new ArgumentNullException((nameof(configuration)));

            // The supplied clients and configuration are used as given, with no merge against the
            // global configuration.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
            this.Configuration = configuration;
            // Replaces the do-nothing default factory so responses are checked from the first
            // call.
            this.ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// The client for accessing this underlying API asynchronously.
        /// </summary>
        public IAsynchronousClient AsynchronousClient { get; set; }

        /// <summary>
        /// The client for accessing this underlying API synchronously.
        /// </summary>
        public ISynchronousClient Client { get; set; }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // Reads from Configuration, which may have been replaced through its setter after
            // construction, while the clients keep the base path they were built with.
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
                // A delegate holding several targets would return only the last target's
                // exception, so any multicast factory is rejected here, on every read. A null
                // factory is allowed and switches off the response check in every call.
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
        /// <param name="persistenceSearchRequestDTO">The criteria for the search request (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>FindWorkflowsResultDTO</returns>
        public FindWorkflowsResultDTO FindWorkflows(string apiVersion = default(string), PersistenceSearchRequestDTO persistenceSearchRequestDTO = default(PersistenceSearchRequestDTO), string impersonationUid = default(string))
        {
            // Returns only the body; use the WithHttpInfo form to see status and headers.
            ApiResponse<FindWorkflowsResultDTO> localVarResponse = FindWorkflowsWithHttpInfo(apiVersion, persistenceSearchRequestDTO, impersonationUid);
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="persistenceSearchRequestDTO">The criteria for the search request (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of FindWorkflowsResultDTO</returns>
        public ApiResponse<FindWorkflowsResultDTO> FindWorkflowsWithHttpInfo(string apiVersion = default(string), PersistenceSearchRequestDTO persistenceSearchRequestDTO = default(PersistenceSearchRequestDTO), string impersonationUid = default(string))
        {
            RequestOptions localVarRequestOptions = new RequestOptions();
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/*+json"
            };
            string[] _accepts = new string[] {
                "application/json"
            };
            var localVarContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            var localVarAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            // The header is added only for a non-empty UID, so both null and "" send the request
            // as the key's own user. The UID is wrapped in a WorkflowPrincipalRef and sent as
            // JSON, not as a bare string.
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationPrincipal = new WorkflowPrincipalRef()
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(impersonationPrincipal));
            }
            // Unlike the impersonation check, this tests only for null, so an empty string still
            // adds an empty api-version parameter.
            if (apiVersion != null)
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));
            }
            // The search criteria go as the POST body; a null DTO is passed through unchanged.
            localVarRequestOptions.Data = persistenceSearchRequestDTO;

            // The header is sent only when the prefixed key is non-empty; with no key configured
            // the request goes out with no X-APIKEY header at all.
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }


            // make the HTTP request
            var localVarResponse = this.Client.Post<FindWorkflowsResultDTO>("/api/WorkflowAdmin/search", localVarRequestOptions, this.Configuration);
            // The factory decides whether this response is an error; a null result means success
            // and the response is returned as is. The name passed lets the factory say which
            // operation failed.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("FindWorkflows", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="persistenceSearchRequestDTO">The criteria for the search request (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of FindWorkflowsResultDTO</returns>
        public System.Threading.Tasks.Task<FindWorkflowsResultDTO> FindWorkflowsAsync(string apiVersion = default(string), PersistenceSearchRequestDTO persistenceSearchRequestDTO = default(PersistenceSearchRequestDTO), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // Passes a null action, so the call uses this instance's configuration without
            // cloning.
            return FindWorkflowsWithConfigAsync(apiVersion, persistenceSearchRequestDTO, null, impersonationUid, cancellationToken);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="persistenceSearchRequestDTO">The criteria for the search request (optional)</param>
        /// <param name="configuration">Action adjusting a copy of the configuration for this call (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of FindWorkflowsResultDTO</returns>
        public async System.Threading.Tasks.Task<FindWorkflowsResultDTO> FindWorkflowsWithConfigAsync(string apiVersion = default(string), PersistenceSearchRequestDTO persistenceSearchRequestDTO = default(PersistenceSearchRequestDTO), Action<cyroRel.WF.API.Client.Configuration> configuration = null, string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // The response check and any exception happen in the awaited call; only the body is
            // returned.
            ApiResponse<FindWorkflowsResultDTO> localVarResponse = await FindWorkflowsWithHttpInfoWithConfigAsync(apiVersion, persistenceSearchRequestDTO, configuration, impersonationUid, cancellationToken);
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="persistenceSearchRequestDTO">The criteria for the search request (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (FindWorkflowsResultDTO)</returns>
        public System.Threading.Tasks.Task<ApiResponse<FindWorkflowsResultDTO>> FindWorkflowsWithHttpInfoAsync(string apiVersion = default(string), PersistenceSearchRequestDTO persistenceSearchRequestDTO = default(PersistenceSearchRequestDTO), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // Passes a null action, so the call uses this instance's configuration without
            // cloning.
            return FindWorkflowsWithHttpInfoWithConfigAsync(apiVersion, persistenceSearchRequestDTO, null, impersonationUid, cancellationToken);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="persistenceSearchRequestDTO">The criteria for the search request (optional)</param>
        /// <param name="configuration">Action adjusting a copy of the configuration for this call (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (FindWorkflowsResultDTO)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<FindWorkflowsResultDTO>> FindWorkflowsWithHttpInfoWithConfigAsync(string apiVersion = default(string), PersistenceSearchRequestDTO persistenceSearchRequestDTO = default(PersistenceSearchRequestDTO), Action<cyroRel.WF.API.Client.Configuration> configuration = null, string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            cyroRel.WF.API.Client.Configuration config = this.Configuration as cyroRel.WF.API.Client.Configuration;
            // The per-call action runs only on a clone, so changes it makes to headers, keys or
            // base path affect this request alone and never leak into this.Configuration or into
            // other calls sharing this instance. The clone happens only when an action is given
            // and the configuration is the concrete Configuration type; otherwise config is used
            // unchanged.
            if (configuration != null && config != null)
            {
                config = ConfigurationExtensions.Clone(config);
                configuration(config);
            }
            RequestOptions localVarRequestOptions = new RequestOptions();
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/*+json"
            };
            string[] _accepts = new string[] {
                "application/json"
            };
            var localVarContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            var localVarAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            // Null or empty UIDs send no impersonation header; any other value goes out as a
            // JSON-serialized WorkflowPrincipalRef.
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationPrincipal = new WorkflowPrincipalRef()
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(impersonationPrincipal));
            }
            if (apiVersion != null)
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));
            }
            // The search criteria go as the POST body; a null DTO is passed through unchanged.
            localVarRequestOptions.Data = persistenceSearchRequestDTO;

            // The API key is read from config, which may be the per-call clone, so a key set by
            // the configuration action replaces the instance key for this request only.
            if (!string.IsNullOrEmpty((config ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", (config ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY"));
            }


            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<FindWorkflowsResultDTO>("/api/WorkflowAdmin/search", localVarRequestOptions, config ?? this.Configuration, cancellationToken).ConfigureAwait(false);
            // Runs after the await, so a failed response reaches the caller as a thrown exception
            // instead of a completed task carrying bad data.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("FindWorkflows", localVarResponse);
                if (exception != null) throw exception;
            }
            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="wfId">The identifier of the workflow</param>
        /// <param name="stepId">The identifier of the current workflow step (optional)</param>
        /// <param name="lang">The language code for actions localization (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>List&lt;IWorkflowAction&gt;</returns>
        public List<IWorkflowAction> GetWorkflowAdminActions(string wfId, string stepId = default(string), string lang = default(string), string apiVersion = default(string), string impersonationUid = default(string))
        {
            // Returns only the body; use the WithHttpInfo form to see status and headers.
            ApiResponse<List<IWorkflowAction>> localVarResponse = GetWorkflowAdminActionsWithHttpInfo(wfId, stepId, lang, apiVersion, impersonationUid);
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="wfId">The identifier of the workflow</param>
        /// <param name="stepId">The identifier of the current workflow step (optional)</param>
        /// <param name="lang">The language code for actions localization (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of List&lt;IWorkflowAction&gt;</returns>
        public ApiResponse<List<IWorkflowAction>> GetWorkflowAdminActionsWithHttpInfo(string wfId, string stepId = default(string), string lang = default(string), string apiVersion = default(string), string impersonationUid = default(string))
        {
            // verify the required parameter 'wfId' is set
            if (wfId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'wfId' when calling WorkflowAdminApi->GetWorkflowAdminActions");

            RequestOptions localVarRequestOptions = new RequestOptions();
            // This GET sends no body, so no content types are listed.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };
            var localVarContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            var localVarAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            // Null or empty UIDs send no impersonation header; any other value goes out as a
            // JSON-serialized WorkflowPrincipalRef.
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationPrincipal = new WorkflowPrincipalRef()
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(impersonationPrincipal));
            }
            // wfId is checked for null above, so it is always added; an empty string is still sent
            // as an empty value.
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "wfId", wfId));
            // stepId, lang and apiVersion are optional; only null omits them, empty strings are
            // sent.
            if (stepId != null)
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "stepId", stepId));
            }
            if (lang != null)
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "lang", lang));
            }
            // Only null leaves the parameter out; an empty string is still sent.
            if (apiVersion != null)
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));
            }

            // The header is sent only when the prefixed key is non-empty, so a missing key means
            // no X-APIKEY header.
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }


            // make the HTTP request
            var localVarResponse = this.Client.Get<List<IWorkflowAction>>("/api/WorkflowAdmin/actions", localVarRequestOptions, this.Configuration);
            // A null result from the factory means the response is accepted and returned.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetWorkflowAdminActions", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="wfId">The identifier of the workflow</param>
        /// <param name="stepId">The identifier of the current workflow step (optional)</param>
        /// <param name="lang">The language code for actions localization (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;IWorkflowAction&gt;</returns>
        public System.Threading.Tasks.Task<List<IWorkflowAction>> GetWorkflowAdminActionsAsync(string wfId, string stepId = default(string), string lang = default(string), string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // Passes a null action, so the call uses this instance's configuration without
            // cloning.
            return GetWorkflowAdminActionsWithConfigAsync(wfId, stepId, lang, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="wfId">The identifier of the workflow</param>
        /// <param name="stepId">The identifier of the current workflow step (optional)</param>
        /// <param name="lang">The language code for actions localization (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="configuration">Action adjusting a copy of the configuration for this call (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;IWorkflowAction&gt;</returns>
        public async System.Threading.Tasks.Task<List<IWorkflowAction>> GetWorkflowAdminActionsWithConfigAsync(string wfId, string stepId = default(string), string lang = default(string), string apiVersion = default(string), Action<cyroRel.WF.API.Client.Configuration> configuration = null, string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // The response check and any exception happen in the awaited call; only the body is
            // returned.
            ApiResponse<List<IWorkflowAction>> localVarResponse = await GetWorkflowAdminActionsWithHttpInfoWithConfigAsync(wfId, stepId, lang, apiVersion, configuration, impersonationUid, cancellationToken);
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="wfId">The identifier of the workflow</param>
        /// <param name="stepId">The identifier of the current workflow step (optional)</param>
        /// <param name="lang">The language code for actions localization (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;IWorkflowAction&gt;)</returns>
        public System.Threading.Tasks.Task<ApiResponse<List<IWorkflowAction>>> GetWorkflowAdminActionsWithHttpInfoAsync(string wfId, string stepId = default(string), string lang = default(string), string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // Passes a null action, so the call uses this instance's configuration without
            // cloning.
            return GetWorkflowAdminActionsWithHttpInfoWithConfigAsync(wfId, stepId, lang, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="wfId">The identifier of the workflow</param>
        /// <param name="stepId">The identifier of the current workflow step (optional)</param>
        /// <param name="lang">The language code for actions localization (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="configuration">Action adjusting a copy of the configuration for this call (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;IWorkflowAction&gt;)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<List<IWorkflowAction>>> GetWorkflowAdminActionsWithHttpInfoWithConfigAsync(string wfId, string stepId = default(string), string lang = default(string), string apiVersion = default(string), Action<cyroRel.WF.API.Client.Configuration> configuration = null, string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'wfId' is set
            if (wfId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'wfId' when calling WorkflowAdminApi->GetWorkflowAdminActions");

            cyroRel.WF.API.Client.Configuration config = this.Configuration as cyroRel.WF.API.Client.Configuration;
            // The per-call action runs only on a clone, so adjustments stay local to this request
            // and the shared configuration of this instance is never changed.
            if (configuration != null && config != null)
            {
                config = ConfigurationExtensions.Clone(config);
                configuration(config);
            }
            RequestOptions localVarRequestOptions = new RequestOptions();
            // This GET sends no body, so no content types are listed.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };
            var localVarContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            var localVarAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            // Null or empty UIDs send no impersonation header; any other value goes out as a
            // JSON-serialized WorkflowPrincipalRef.
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationPrincipal = new WorkflowPrincipalRef()
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(impersonationPrincipal));
            }
            // wfId is checked for null above, so it is always added; an empty string is still sent
            // as an empty value.
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "wfId", wfId));
            // stepId, lang and apiVersion are optional; only null omits them, empty strings are
            // sent.
            if (stepId != null)
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "stepId", stepId));
            }
            if (lang != null)
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "lang", lang));
            }
            if (apiVersion != null)
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));
            }

            // The API key comes from config, which may be the per-call clone, so a key set by the
            // action applies only to this request.
            if (!string.IsNullOrEmpty((config ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", (config ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY"));
            }


            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<IWorkflowAction>>("/api/WorkflowAdmin/actions", localVarRequestOptions, config ?? this.Configuration, cancellationToken).ConfigureAwait(false);
            // A null result from the factory means the response is accepted and returned.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetWorkflowAdminActions", localVarResponse);
                if (exception != null) throw exception;
            }
            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="lang"> (optional)</param>
        /// <param name="isSystem">Indicates whether the returned definitions should be only system or only non sytem definitions. If null, includes also nonexpliclit. (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>List&lt;WorkflowDefinitionDTO&gt;</returns>
        public List<WorkflowDefinitionDTO> GetWorkflowDefinitions(string lang = default(string), bool? isSystem = default(bool?), string apiVersion = default(string), string impersonationUid = default(string))
        {
            // Returns only the body; use the WithHttpInfo form to see status and headers.
            ApiResponse<List<WorkflowDefinitionDTO>> localVarResponse = GetWorkflowDefinitionsWithHttpInfo(lang, isSystem, apiVersion, impersonationUid);
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="lang"> (optional)</param>
        /// <param name="isSystem">Indicates whether the returned definitions should be only system or only non sytem definitions. If null, includes also nonexpliclit. (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of List&lt;WorkflowDefinitionDTO&gt;</returns>
        public ApiResponse<List<WorkflowDefinitionDTO>> GetWorkflowDefinitionsWithHttpInfo(string lang = default(string), bool? isSystem = default(bool?), string apiVersion = default(string), string impersonationUid = default(string))
        {
            RequestOptions localVarRequestOptions = new RequestOptions();
            // This GET sends no body, so no content types are listed.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };
            var localVarContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            var localVarAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            // Null or empty UIDs send no impersonation header; any other value goes out as a
            // JSON-serialized WorkflowPrincipalRef.
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationPrincipal = new WorkflowPrincipalRef()
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(impersonationPrincipal));
            }
            if (lang != null)
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "lang", lang));
            }
            // A null isSystem leaves the filter off entirely; true or false is sent as the
            // parameter value.
            if (isSystem != null)
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "isSystem", isSystem));
            }
            if (apiVersion != null)
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));
            }

            // The header is sent only when the prefixed key is non-empty, so a missing key means
            // no X-APIKEY header.
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }


            // make the HTTP request
            var localVarResponse = this.Client.Get<List<WorkflowDefinitionDTO>>("/api/WorkflowAdmin/definitions", localVarRequestOptions, this.Configuration);
            // A null result from the factory means the response is accepted and returned.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetWorkflowDefinitions", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="lang"> (optional)</param>
        /// <param name="isSystem">Indicates whether the returned definitions should be only system or only non sytem definitions. If null, includes also nonexpliclit. (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;WorkflowDefinitionDTO&gt;</returns>
        public System.Threading.Tasks.Task<List<WorkflowDefinitionDTO>> GetWorkflowDefinitionsAsync(string lang = default(string), bool? isSystem = default(bool?), string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // Passes a null action, so the call uses this instance's configuration without
            // cloning.
            return GetWorkflowDefinitionsWithConfigAsync(lang, isSystem, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="lang"> (optional)</param>
        /// <param name="isSystem">Indicates whether the returned definitions should be only system or only non sytem definitions. If null, includes also nonexpliclit. (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="configuration">Action adjusting a copy of the configuration for this call (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;WorkflowDefinitionDTO&gt;</returns>
        public async System.Threading.Tasks.Task<List<WorkflowDefinitionDTO>> GetWorkflowDefinitionsWithConfigAsync(string lang = default(string), bool? isSystem = default(bool?), string apiVersion = default(string), Action<cyroRel.WF.API.Client.Configuration> configuration = null, string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // The response check and any exception happen in the awaited call; only the body is
            // returned.
            ApiResponse<List<WorkflowDefinitionDTO>> localVarResponse = await GetWorkflowDefinitionsWithHttpInfoWithConfigAsync(lang, isSystem, apiVersion, configuration, impersonationUid, cancellationToken);
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="lang"> (optional)</param>
        /// <param name="isSystem">Indicates whether the returned definitions should be only system or only non sytem definitions. If null, includes also nonexpliclit. (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;WorkflowDefinitionDTO&gt;)</returns>
        public System.Threading.Tasks.Task<ApiResponse<List<WorkflowDefinitionDTO>>> GetWorkflowDefinitionsWithHttpInfoAsync(string lang = default(string), bool? isSystem = default(bool?), string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // Passes a null action, so the call uses this instance's configuration without
            // cloning.
            return GetWorkflowDefinitionsWithHttpInfoWithConfigAsync(lang, isSystem, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="lang"> (optional)</param>
        /// <param name="isSystem">Indicates whether the returned definitions should be only system or only non sytem definitions. If null, includes also nonexpliclit. (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="configuration">Action adjusting a copy of the configuration for this call (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;WorkflowDefinitionDTO&gt;)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<List<WorkflowDefinitionDTO>>> GetWorkflowDefinitionsWithHttpInfoWithConfigAsync(string lang = default(string), bool? isSystem = default(bool?), string apiVersion = default(string), Action<cyroRel.WF.API.Client.Configuration> configuration = null, string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            cyroRel.WF.API.Client.Configuration config = this.Configuration as cyroRel.WF.API.Client.Configuration;
            // The per-call action runs only on a clone, so adjustments stay local to this request
            // and the shared configuration of this instance is never changed.
            if (configuration != null && config != null)
            {
                config = ConfigurationExtensions.Clone(config);
                configuration(config);
            }
            RequestOptions localVarRequestOptions = new RequestOptions();
            // This GET sends no body, so no content types are listed.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };
            var localVarContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            var localVarAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            // Null or empty UIDs send no impersonation header; any other value goes out as a
            // JSON-serialized WorkflowPrincipalRef.
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationPrincipal = new WorkflowPrincipalRef()
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(impersonationPrincipal));
            }
            if (lang != null)
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "lang", lang));
            }
            // A null isSystem leaves the filter off entirely; true or false is sent as the
            // parameter value.
            if (isSystem != null)
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "isSystem", isSystem));
            }
            if (apiVersion != null)
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));
            }

            // The API key comes from config, which may be the per-call clone, so a key set by the
            // action applies only to this request.
            if (!string.IsNullOrEmpty((config ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", (config ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY"));
            }


            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<WorkflowDefinitionDTO>>("/api/WorkflowAdmin/definitions", localVarRequestOptions, config ?? this.Configuration, cancellationToken).ConfigureAwait(false);
            // A null result from the factory means the response is accepted and returned.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetWorkflowDefinitions", localVarResponse);
                if (exception != null) throw exception;
            }
            return localVarResponse;
        }

    }
}

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.WF.API.Client;
using cyroRel.WF.API.ClientProvider;
using cyroRel.WF.Abstractions.Models;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class RawWorkflowApi : IRawWorkflowApi, IRawWorkflowApiSync, cyroRel.WF.API.Client.IApiAccessor, IRawWorkflowApiAsync
    {
        /// <summary>
        /// Default hook returns null for every response, so no exception is raised; each
        /// constructor replaces it with the default factory.
        /// </summary>
        private cyroRel.WF.API.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="RawWorkflowApi"/> class
        /// using Configuration.Default.BasePath for the base path.
        /// 
        /// </summary>
        public RawWorkflowApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RawWorkflowApi"/> class
        /// with default configuration.
        /// 
        /// </summary>
        /// <param name="basePath">The base path</param>
        public RawWorkflowApi(String basePath)
        {
            // Values from the global configuration are combined with one that carries only the
            // base path, so a null base path defers to the global setting.
            this.Configuration = cyroRel.WF.API.Client.Configuration.MergeConfigurations(
                cyroRel.WF.API.Client.GlobalConfiguration.Instance,
                new cyroRel.WF.API.Client.Configuration { BasePath = basePath }
            );
            // The synchronous and asynchronous clients are separate instances built from the same
            // merged base path.
            this.Client = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RawWorkflowApi"/> class
        /// using the supplied configuration
        /// </summary>
        /// <param name="configuration">An optional configuration instance</param>
        /// <exception cref="ArgumentNullException"></exception>
        public RawWorkflowApi(cyroRel.WF.API.Client.Configuration configuration)
        {
            // A null configuration is rejected here rather than letting it fall through to the
            // global settings.
            if (configuration == null)
                throw new ArgumentNullException("configuration");

            // The supplied configuration is merged with the global one, not used alone.
            this.Configuration = cyroRel.WF.API.Client.Configuration.MergeConfigurations(
                cyroRel.WF.API.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RawWorkflowApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public RawWorkflowApi(cyroRel.WF.API.Client.ISynchronousClient client, cyroRel.WF.API.Client.IAsynchronousClient asyncClient, cyroRel.WF.API.Client.IReadableConfiguration configuration)
        {
            // Injected clients and configuration are used as given and are not merged with the
            // global configuration.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            this.Client = client;
            this.AsynchronousClient = asyncClient;
            this.Configuration = configuration;
            // The exception hook is still set here, so even injected clients have failed responses
            // checked.
            this.ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// The client for accessing this underlying API asynchronously.
        /// </summary>
        public cyroRel.WF.API.Client.IAsynchronousClient AsynchronousClient { get; set; }

        /// <summary>
        /// The client for accessing this underlying API synchronously.
        /// </summary>
        public cyroRel.WF.API.Client.ISynchronousClient Client { get; set; }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // This reads from Configuration, so changing the property later also changes the
            // reported base path, even though the clients were built with the earlier one.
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
                // The hook must return a single exception. With several delegates only the last
                // result would be seen, so multicast delegates are refused on every read.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Gets the workflow's current state.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <returns></returns>
        public void GetWorkflow(string id, string apiVersion = null, string impersonationUid = null)
        {
            // The response is discarded. Failures surface only as exceptions from the exception
            // hook.
            GetWorkflowWithHttpInfo(id, apiVersion, impersonationUid);
        }

        /// <summary>
        /// Gets the workflow's current state.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public cyroRel.WF.API.Client.ApiResponse<object> GetWorkflowWithHttpInfo(string id, string apiVersion = null, string impersonationUid = null)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'id' when calling RawWorkflowApi->GetWorkflow");

            // A fresh options object per call keeps headers and parameters from leaking between
            // requests.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // Both lists are empty, so header selection may return null; each header is added only
            // when a value comes back.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // x-impersonation-principal header
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                // The impersonated user travels as a JSON-serialized principal reference in one
                // header. A null or empty uid sends no header, so the call runs as the configured
                // caller.
                var impersonationPrincipal = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(impersonationPrincipal));
            }

            // The id fills the {id} placeholder in the route. An empty string passes the null
            // check above and is still sent.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.WF.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            // Only a null version is left out; an empty string is still added as an api-version
            // query value.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion)); // query parameter
            // The key header is sent only when the configured key, with any prefix, is non-empty;
            // otherwise the request goes without it.
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));

            // make the HTTP request
            cyroRel.WF.API.Client.ApiResponse<Object> localVarResponse = this.Client.Get<Object>("/api/RawWorkflow/{id}", localVarRequestOptions, this.Configuration);

            // The hook runs after the response arrives and turns it into an exception. The
            // operation name passed in identifies which call failed.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetWorkflow", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets the workflow's current state.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task GetWorkflowAsync(string id, string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // Null means no per-call configuration change; the instance configuration is used as
            // is.
            await GetWorkflowWithConfigAsync(id, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Gets the workflow&#39;s current state.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task GetWorkflowWithConfigAsync(string id, string apiVersion = null, System.Action<cyroRel.WF.API.Client.Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            await GetWorkflowWithHttpInfoWithConfigAsync(id, apiVersion, configuration, impersonationUid, cancellationToken);
        }
        /// <summary>
        /// Gets the workflow&#39;s current state.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> GetWorkflowWithHttpInfoAsync(string id, string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        { 
            // Same as the void form but hands back the raw response for status and headers.
            return await GetWorkflowWithHttpInfoWithConfigAsync(id, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Gets the workflow&#39;s current state.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> GetWorkflowWithHttpInfoWithConfigAsync(string id, string apiVersion = null, System.Action<cyroRel.WF.API.Client.Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'id' when calling RawWorkflowApi->GetWorkflow");

            // Per-call changes apply only when the instance configuration is the concrete
            // Configuration type; otherwise the override callback is never run.
            cyroRel.WF.API.Client.IReadableConfiguration localVarConfiguration = this.Configuration;
            if (configuration != null && this.Configuration is cyroRel.WF.API.Client.Configuration localVarBaseConfiguration)
            {
                // The callback edits a clone, so one call's changes never reach the shared
                // configuration or later calls.
                cyroRel.WF.API.Client.Configuration localVarClone = localVarBaseConfiguration.Clone();
                configuration(localVarClone);
                localVarConfiguration = localVarClone;
            }

            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // x-impersonation-principal header
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationPrincipal = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(impersonationPrincipal));
            }

            localVarRequestOptions.PathParameters.Add("id", cyroRel.WF.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion)); // query parameter
            // Unlike the synchronous path, the key is read from the per-call configuration, so an
            // override can change or clear it.
            if (!String.IsNullOrEmpty(localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY"));

            // make the HTTP request
            cyroRel.WF.API.Client.ApiResponse<Object> localVarResponse = await this.AsynchronousClient.GetAsync<Object>("/api/RawWorkflow/{id}", localVarRequestOptions, localVarConfiguration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetWorkflow", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Resumes a workflow execution.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <returns></returns>
        public void ResumeWorkflow(string id, string apiVersion = null, string impersonationUid = null)
        {
            ResumeWorkflowWithHttpInfo(id, apiVersion, impersonationUid);
        }

        /// <summary>
        /// Resumes a workflow execution.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public cyroRel.WF.API.Client.ApiResponse<Object> ResumeWorkflowWithHttpInfo(string id, string apiVersion = null, string impersonationUid = null)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'id' when calling RawWorkflowApi->ResumeWorkflow");

            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // x-impersonation-principal header
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationPrincipal = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(impersonationPrincipal));
            }

            localVarRequestOptions.PathParameters.Add("id", cyroRel.WF.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion)); // query parameter
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));

            // make the HTTP request
            cyroRel.WF.API.Client.ApiResponse<Object> localVarResponse = this.Client.Put<Object>("/api/RawWorkflow/{id}/resume", localVarRequestOptions, this.Configuration);

            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("ResumeWorkflow", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Resumes a workflow execution.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task ResumeWorkflowAsync(string id, string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            await ResumeWorkflowWithConfigAsync(id, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Resumes a workflow execution.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task ResumeWorkflowWithConfigAsync(string id, string apiVersion = null, System.Action<cyroRel.WF.API.Client.Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            await ResumeWorkflowWithHttpInfoWithConfigAsync(id, apiVersion, configuration, impersonationUid, cancellationToken);
        }
        /// <summary>
        /// Resumes a workflow execution.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> ResumeWorkflowWithHttpInfoAsync(string id, string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        { 
            return await ResumeWorkflowWithHttpInfoWithConfigAsync(id, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Resumes a workflow execution.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> ResumeWorkflowWithHttpInfoWithConfigAsync(string id, string apiVersion = null, System.Action<cyroRel.WF.API.Client.Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'id' when calling RawWorkflowApi->ResumeWorkflow");

            // Same clone-then-apply rule as the other override methods; shared configuration stays
            // untouched.
            cyroRel.WF.API.Client.IReadableConfiguration localVarConfiguration = this.Configuration;
            if (configuration != null && this.Configuration is cyroRel.WF.API.Client.Configuration localVarBaseConfiguration)
            {
                cyroRel.WF.API.Client.Configuration localVarClone = localVarBaseConfiguration.Clone();
                configuration(localVarClone);
                localVarConfiguration = localVarClone;
            }

            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // x-impersonation-principal header
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationPrincipal = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(impersonationPrincipal));
            }

            localVarRequestOptions.PathParameters.Add("id", cyroRel.WF.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion)); // query parameter
            if (!String.IsNullOrEmpty(localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY"));

            // make the HTTP request
            cyroRel.WF.API.Client.ApiResponse<Object> localVarResponse = await this.AsynchronousClient.PutAsync<Object>("/api/RawWorkflow/{id}/resume", localVarRequestOptions, localVarConfiguration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("ResumeWorkflow", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Begins a new workflow execution.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <param name="requestBody">A dictionary containing the input of the workflow business process flow. The type of data for each key must be the same as specified in the Input Argument Properties of the workflow business process flow. (optional)</param>
        /// <returns></returns>
        public void StartNewWorkflow(string id, string apiVersion = null, Dictionary<String, Object> requestBody = null, string impersonationUid = null)
        {
            StartNewWorkflowWithHttpInfo(id, apiVersion, requestBody, impersonationUid);
        }

        /// <summary>
        /// Begins a new workflow execution.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <param name="requestBody">A dictionary containing the input of the workflow business process flow. The type of data for each key must be the same as specified in the Input Argument Properties of the workflow business process flow. (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public cyroRel.WF.API.Client.ApiResponse<Object> StartNewWorkflowWithHttpInfo(string id, string apiVersion = null, Dictionary<String, Object> requestBody = null, string impersonationUid = null)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'id' when calling RawWorkflowApi->StartNewWorkflow");

            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // Starting a workflow sends a JSON body; the helper picks the Content-Type from these
            // candidates.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/*+json"
            };
            string[] _accepts = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // x-impersonation-principal header
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationPrincipal = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(impersonationPrincipal));
            }

            localVarRequestOptions.PathParameters.Add("id", cyroRel.WF.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion)); // query parameter
            // The body may be null; the dictionary values must match the workflow's declared input
            // types.
            localVarRequestOptions.Data = requestBody;
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));

            // make the HTTP request
            cyroRel.WF.API.Client.ApiResponse<Object> localVarResponse = this.Client.Post<Object>("/api/RawWorkflow/{id}", localVarRequestOptions, this.Configuration);

            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("StartNewWorkflow", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Begins a new workflow execution.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <param name="requestBody">A dictionary containing the input of the workflow business process flow. The type of data for each key must be the same as specified in the Input Argument Properties of the workflow business process flow. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task StartNewWorkflowAsync(string id, string apiVersion = null, Dictionary<String, Object> requestBody = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            await StartNewWorkflowWithConfigAsync(id, apiVersion, requestBody, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Begins a new workflow execution.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <param name="requestBody">A dictionary containing the input of the workflow business process flow. The type of data for each key must be the same as specified in the Input Argument Properties of the workflow business process flow. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task StartNewWorkflowWithConfigAsync(string id, string apiVersion = null, Dictionary<String, Object> requestBody = null, System.Action<cyroRel.WF.API.Client.Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            await StartNewWorkflowWithHttpInfoWithConfigAsync(id, apiVersion, requestBody, configuration, impersonationUid, cancellationToken);
        }
        /// <summary>
        /// Begins a new workflow execution.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <param name="requestBody">A dictionary containing the input of the workflow business process flow. The type of data for each key must be the same as specified in the Input Argument Properties of the workflow business process flow. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> StartNewWorkflowWithHttpInfoAsync(string id, string apiVersion = null, Dictionary<String, Object> requestBody = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        { 
            return await StartNewWorkflowWithHttpInfoWithConfigAsync(id, apiVersion, requestBody, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Begins a new workflow execution.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <param name="requestBody">A dictionary containing the input of the workflow business process flow. The type of data for each key must be the same as specified in the Input Argument Properties of the workflow business process flow. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> StartNewWorkflowWithHttpInfoWithConfigAsync(string id, string apiVersion = null, Dictionary<String, Object> requestBody = null, System.Action<cyroRel.WF.API.Client.Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'id' when calling RawWorkflowApi->StartNewWorkflow");

            // Per-call overrides apply to a clone only, as in the other operations.
            cyroRel.WF.API.Client.IReadableConfiguration localVarConfiguration = this.Configuration;
            if (configuration != null && this.Configuration is cyroRel.WF.API.Client.Configuration localVarBaseConfiguration)
            {
                cyroRel.WF.API.Client.Configuration localVarClone = localVarBaseConfiguration.Clone();
                configuration(localVarClone);
                localVarConfiguration = localVarClone;
            }

            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/*+json"
            };
            string[] _accepts = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // x-impersonation-principal header
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationPrincipal = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(impersonationPrincipal));
            }

            localVarRequestOptions.PathParameters.Add("id", cyroRel.WF.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion)); // query parameter
            // The body is set before the key header, but the order does not matter since they are
            // separate parts of the request.
            localVarRequestOptions.Data = requestBody;
            if (!String.IsNullOrEmpty(localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY"));

            // make the HTTP request
            cyroRel.WF.API.Client.ApiResponse<Object> localVarResponse = await this.AsynchronousClient.PostAsync<Object>("/api/RawWorkflow/{id}", localVarRequestOptions, localVarConfiguration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("StartNewWorkflow", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Suspends a workflow execution.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <returns></returns>
        public void SuspendWorkflow(string id, string apiVersion = null, string impersonationUid = null)
        {
            SuspendWorkflowWithHttpInfo(id, apiVersion, impersonationUid);
        }

        /// <summary>
        /// Suspends a workflow execution.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public cyroRel.WF.API.Client.ApiResponse<Object> SuspendWorkflowWithHttpInfo(string id, string apiVersion = null, string impersonationUid = null)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'id' when calling RawWorkflowApi->SuspendWorkflow");

            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // x-impersonation-principal header
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationPrincipal = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(impersonationPrincipal));
            }

            localVarRequestOptions.PathParameters.Add("id", cyroRel.WF.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion)); // query parameter
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));

            // make the HTTP request
            cyroRel.WF.API.Client.ApiResponse<Object> localVarResponse = this.Client.Put<Object>("/api/RawWorkflow/{id}/suspend", localVarRequestOptions, this.Configuration);

            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("SuspendWorkflow", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Suspends a workflow execution.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task SuspendWorkflowAsync(string id, string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            await SuspendWorkflowWithConfigAsync(id, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Suspends a workflow execution.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task SuspendWorkflowWithConfigAsync(string id, string apiVersion = null, System.Action<cyroRel.WF.API.Client.Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            await SuspendWorkflowWithHttpInfoWithConfigAsync(id, apiVersion, configuration, impersonationUid, cancellationToken);
        }
        /// <summary>
        /// Suspends a workflow execution.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> SuspendWorkflowWithHttpInfoAsync(string id, string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        { 
            return await SuspendWorkflowWithHttpInfoWithConfigAsync(id, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Suspends a workflow execution.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> SuspendWorkflowWithHttpInfoWithConfigAsync(string id, string apiVersion = null, System.Action<cyroRel.WF.API.Client.Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'id' when calling RawWorkflowApi->SuspendWorkflow");

            cyroRel.WF.API.Client.IReadableConfiguration localVarConfiguration = this.Configuration;
            if (configuration != null && this.Configuration is cyroRel.WF.API.Client.Configuration localVarBaseConfiguration)
            {
                cyroRel.WF.API.Client.Configuration localVarClone = localVarBaseConfiguration.Clone();
                configuration(localVarClone);
                localVarConfiguration = localVarClone;
            }

            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // x-impersonation-principal header
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationPrincipal = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(impersonationPrincipal));
            }

            localVarRequestOptions.PathParameters.Add("id", cyroRel.WF.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion)); // query parameter
            if (!String.IsNullOrEmpty(localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY"));

            // make the HTTP request
            cyroRel.WF.API.Client.ApiResponse<Object> localVarResponse = await this.AsynchronousClient.PutAsync<Object>("/api/RawWorkflow/{id}/suspend", localVarRequestOptions, localVarConfiguration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("SuspendWorkflow", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Terminates a workflow execution.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <returns></returns>
        public void TerminateWorkflow(string id, string apiVersion = null, string impersonationUid = null)
        {
            TerminateWorkflowWithHttpInfo(id, apiVersion, impersonationUid);
        }

        /// <summary>
        /// Terminates a workflow execution.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public cyroRel.WF.API.Client.ApiResponse<Object> TerminateWorkflowWithHttpInfo(string id, string apiVersion = null, string impersonationUid = null)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'id' when calling RawWorkflowApi->TerminateWorkflow");

            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // x-impersonation-principal header
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationPrincipal = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(impersonationPrincipal));
            }

            localVarRequestOptions.PathParameters.Add("id", cyroRel.WF.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion)); // query parameter
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));

            // make the HTTP request
            cyroRel.WF.API.Client.ApiResponse<Object> localVarResponse = this.Client.Delete<Object>("/api/RawWorkflow/{id}", localVarRequestOptions, this.Configuration);

            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("TerminateWorkflow", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Terminates a workflow execution.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task TerminateWorkflowAsync(string id, string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            await TerminateWorkflowWithConfigAsync(id, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Terminates a workflow execution.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task TerminateWorkflowWithConfigAsync(string id, string apiVersion = null, System.Action<cyroRel.WF.API.Client.Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            await TerminateWorkflowWithHttpInfoWithConfigAsync(id, apiVersion, configuration, impersonationUid, cancellationToken);
        }
        /// <summary>
        /// Terminates a workflow execution.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> TerminateWorkflowWithHttpInfoAsync(string id, string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        { 
            return await TerminateWorkflowWithHttpInfoWithConfigAsync(id, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Terminates a workflow execution.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">The unique identifier of the workflow instance.</param>
        /// <param name="apiVersion">The api-version parameter is required and specifies the version requested by the client and is in the format {Year}-{Month}-{Version pattern}. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> TerminateWorkflowWithHttpInfoWithConfigAsync(string id, string apiVersion = null, System.Action<cyroRel.WF.API.Client.Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'id' when calling RawWorkflowApi->TerminateWorkflow");

            // Same override rule: the callback runs only on a clone of a concrete Configuration.
            cyroRel.WF.API.Client.IReadableConfiguration localVarConfiguration = this.Configuration;
            if (configuration != null && this.Configuration is cyroRel.WF.API.Client.Configuration localVarBaseConfiguration)
            {
                cyroRel.WF.API.Client.Configuration localVarClone = localVarBaseConfiguration.Clone();
                configuration(localVarClone);
                localVarConfiguration = localVarClone;
            }

            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // x-impersonation-principal header
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationPrincipal = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(impersonationPrincipal));
            }

            localVarRequestOptions.PathParameters.Add("id", cyroRel.WF.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion)); // query parameter
            if (!String.IsNullOrEmpty(localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY"));

            // make the HTTP request
            cyroRel.WF.API.Client.ApiResponse<Object> localVarResponse = await this.AsynchronousClient.DeleteAsync<Object>("/api/RawWorkflow/{id}", localVarRequestOptions, localVarConfiguration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("TerminateWorkflow", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

    }
}

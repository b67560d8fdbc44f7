using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.API.Client;
using cyroRel.WF.API.ClientProvider;
using cyroRel.WF.BusinessProcessFlow.Abstractions.Config;
using cyroRel.WF.BusinessProcessFlow.Abstractions.DTO;

namespace cyroRel.WF.API.Api
{
    public class BusinessProcessFlowApi : IBusinessProcessFlowApi, IBusinessProcessFlowApiSync, cyroRel.WF.API.Client.IApiAccessor, IBusinessProcessFlowApiAsync
    {
        /// <summary>
        /// Delegates to the base-path constructor with null. The cast picks the string overload
        /// over the Configuration overload.
        /// </summary>
        public BusinessProcessFlowApi() : this((string)null)
        {
        }
        
        /// <summary>
        /// This placeholder factory returns null for every response, so nothing is thrown. It only
        /// matters until a constructor replaces it, and all three constructors do replace it with
        /// DefaultExceptionFactory.
        /// </summary>
        private ExceptionFactory _exceptionFactory = (name, response) => null;
        
        public BusinessProcessFlowApi(string basePath)
        {
            // The result of the merge with GlobalConfiguration.Instance is stored, not the base
            // path argument. Both HTTP clients below are built from the merged BasePath, so a null
            // argument still yields whatever base path the merge produces.
            this.Configuration = cyroRel.WF.API.Client.Configuration.MergeConfigurations(
                cyroRel.WF.API.Client.GlobalConfiguration.Instance,
                new cyroRel.WF.API.Client.Configuration { BasePath = basePath }
            );
            // The synchronous and asynchronous paths each get their own ApiClient instance.
            // Replacing one through its public property does not affect the other.
            this.Client = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            // This is built from the same merged base path as Client. Changing
            // Configuration.BasePath later does not rebuild either client.
            this.AsynchronousClient = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }
        
        public BusinessProcessFlowApi(cyroRel.WF.API.Client.Configuration configuration)
        {
            // A null configuration would otherwise reach MergeConfigurations, so it is rejected
            // here with the parameter name.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The caller's configuration is layered with the global instance. The caller's object
            // is not stored directly, so later edits to it are not guaranteed to reach this API.
            this.Configuration = cyroRel.WF.API.Client.Configuration.MergeConfigurations(
                cyroRel.WF.API.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        
        /// <summary>
        /// This constructor uses the supplied clients and configuration exactly as given, with no
        /// merge with GlobalConfiguration. Whatever the caller passes is what every request reads.
        /// </summary>
        public BusinessProcessFlowApi(cyroRel.WF.API.Client.ISynchronousClient client,cyroRel.WF.API.Client.IAsynchronousClient asyncClient, cyroRel.WF.API.Client.IReadableConfiguration configuration)
        {
            // All three dependencies are required. A null here would only surface later as a
            // NullReferenceException on the first request.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            this.Client = client;
            this.AsynchronousClient = asyncClient;
            // The configuration is stored only as IReadableConfiguration. The WithConfig methods
            // can apply their per-request callback only when this object is a concrete
            // Configuration.
            this.Configuration = configuration;
            this.ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }
        
        public cyroRel.WF.API.Client.IAsynchronousClient AsynchronousClient { get; set; }

        public cyroRel.WF.API.Client.ISynchronousClient Client { get; set; }

        
        public string GetBasePath()
        {
            // The value is read from the merged configuration on each call, so it reflects any
            // later replacement of the Configuration property.
            return this.Configuration.BasePath;
        }

        
        /// <summary>
        /// Every request reads this property when it runs, so swapping it affects later calls on
        /// this instance but not calls already under way.
        /// </summary>
        public cyroRel.WF.API.Client.IReadableConfiguration Configuration { get; set; }

        public ExceptionFactory ExceptionFactory
        {
            get
            {
                // A multicast delegate would run every handler but keep only the last result,
                // which could silently drop an exception. The getter therefore refuses such a
                // delegate. Because every request reads this property, assigning a combined
                // delegate makes every later call on this instance throw
                // InvalidOperationException.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // The setter accepts null or a multicast delegate without checking. Null turns off
            // response-to-exception mapping. A multicast delegate is only rejected later, when the
            // getter is read.
            set { _exceptionFactory = value; }
        }
        
        public List<WorkflowAction> GetActions(string flowId, string taskId, string userId, bool? embedded = default(bool?), string apiVersion = default(string), string impersonationUid = default(string))
        {
            ApiResponse<List<WorkflowAction>> localVarResponse = GetActionsWithHttpInfo(flowId, taskId, userId, embedded, apiVersion, impersonationUid);
            // Only the deserialized body is returned. Status code and headers are dropped, so
            // callers who need them must use GetActionsWithHttpInfo.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets the available actions associated with a specific workflow task
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="flowId">The unique identifier of the workflow/flow instance</param>
        /// <param name="taskId">The unique identifier of the task within the workflow</param>
        /// <param name="userId">The unique identifier of the user requesting the actions</param>
        /// <param name="embedded">(optional)</param>
        /// <param name="apiVersion">The requested API version for compatibility (optional)</param>
        /// <param name="impersonationUid">Optional workflow principal UID to impersonate (optional)</param>
        /// <returns>ApiResponse of List&lt;WorkflowAction&gt;</returns>
        public ApiResponse<List<WorkflowAction>> GetActionsWithHttpInfo(string flowId, string taskId, string userId, bool? embedded = default(bool?), string apiVersion = default(string), string impersonationUid = default(string))
        {
            // verify the required parameter 'flowId' is set
            if (flowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'flowId' when calling BusinessProcessFlowApi->GetActions");
            // verify the required parameter 'taskId' is set
            if (taskId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'taskId' when calling BusinessProcessFlowApi->GetActions");
            // verify the required parameter 'userId' is set
            if (userId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'userId' when calling BusinessProcessFlowApi->GetActions");

            // A fresh options object per call keeps headers and parameters from one request out of
            // the next.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // The list is empty because this GET sends no body, so the selector is given nothing
            // to choose from.
            string[] _contentTypes = new string[] {
            };
            // Only JSON is accepted, matching the List of WorkflowAction the client deserializes.
            string[] _accepts = new string[] {
                "application/json"
            };

                // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // The header is added only when the selector returns a value. With an empty list no
            // Content-Type is sent.
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Accept is set from the JSON list above.
            if (localVarHttpHeaderAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Optional workflow impersonation header

            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationRef = new WorkflowPrincipalRef { UID = impersonationUid };
                // The header carries the JSON form of a WorkflowPrincipalRef, not the bare UID, so
                // the server receives an object with the UID inside. An empty string is treated
                // like null and no impersonation header is sent.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(impersonationRef));
            }

            // path parameters
            if (flowId != null) localVarRequestOptions.PathParameters.Add("flowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(flowId)); // path parameter
            // Both IDs fill placeholders in the route template. Their null checks here can never
            // fail, because nulls were rejected above with a 400 ApiException.
            if (taskId != null) localVarRequestOptions.PathParameters.Add("taskId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(taskId)); // path parameter
            // query parameters
            if (userId != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "userId", userId)); // query parameter
            // Embedded is nullable so that "not given" is left off the query entirely, rather than
            // sent as false.
            if (embedded != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "embedded", embedded)); // query parameter
            // The server expects the hyphenated name api-version, so keep this key as written. A
            // null version is omitted.
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion)); // query parameter

            // The key is looked up with any configured prefix. If the result is null or empty the
            // header is omitted, and the request goes out unauthenticated rather than with an
            // empty key.
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The key is fetched a second time here instead of reusing the checked value. Both
                // lookups read the same configuration.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }
            // make the HTTP request


            var localVarResponse = this.Client.Get<List<WorkflowAction>>("/api/BusinessProcessFlow/{flowId}/{taskId}/actions", localVarRequestOptions, this.Configuration);
            // The factory is given the operation name and the raw response. If it returns an
            // exception, that exception is thrown instead of handing back a failed response.
            if (ExceptionFactory != null)
            {
                // The name passed here identifies the operation in the factory's output. Keep it
                // in step with the operation if the method is renamed.
                Exception _exception = ExceptionFactory("GetActions", localVarResponse);
                // A null result means the response is accepted and returned unchanged, including
                // any non-success status the factory chose not to map.
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets the available actions associated with a specific workflow task
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="flowId">The unique identifier of the workflow/flow instance</param>
        /// <param name="taskId">The unique identifier of the task within the workflow</param>
        /// <param name="userId">The unique identifier of the user requesting the actions</param>
        /// <param name="embedded">(optional)</param>
        /// <param name="apiVersion">The requested API version for compatibility (optional)</param>
        /// <param name="impersonationUid">Optional workflow principal UID to impersonate (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of List&lt;WorkflowAction&gt;</returns>
        public async System.Threading.Tasks.Task<List<WorkflowAction>> GetActionsAsync(string flowId, string taskId, string userId, bool? embedded = default(bool?), string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // Unwraps Data and discards status and headers, like the synchronous GetActions.
            ApiResponse<List<WorkflowAction>> localVarResponse = await GetActionsWithHttpInfoAsync(flowId, taskId, userId, embedded, apiVersion, impersonationUid, cancellationToken);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Gets the available actions associated with a specific workflow task
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="flowId">The unique identifier of the workflow/flow instance</param>
        /// <param name="taskId">The unique identifier of the task within the workflow</param>
        /// <param name="userId">The unique identifier of the user requesting the actions</param>
        /// <param name="embedded">(optional)</param>
        /// <param name="apiVersion">The requested API version for compatibility (optional)</param>
        /// <param name="impersonationUid">Optional workflow principal UID to impersonate (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of List&lt;WorkflowAction&gt;</returns>
        public async System.Threading.Tasks.Task<List<WorkflowAction>> GetActionsWithConfigAsync(string flowId, string taskId, string userId, bool? embedded = default(bool?), string apiVersion = default(string), Action<cyroRel.WF.API.Client.Configuration> configuration = default(Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // The per-request configuration callback is passed through. Its position in the
            // argument list differs from the non-config overload, so arguments must stay in this
            // order.
            ApiResponse<List<WorkflowAction>> localVarResponse = await GetActionsWithHttpInfoWithConfigAsync(flowId, taskId, userId, embedded, apiVersion, configuration, impersonationUid, cancellationToken);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Gets the available actions associated with a specific workflow task
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="flowId">The unique identifier of the workflow/flow instance</param>
        /// <param name="taskId">The unique identifier of the task within the workflow</param>
        /// <param name="userId">The unique identifier of the user requesting the actions</param>
        /// <param name="embedded">(optional)</param>
        /// <param name="apiVersion">The requested API version for compatibility (optional)</param>
        /// <param name="impersonationUid">Optional workflow principal UID to impersonate (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;WorkflowAction&gt;)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<List<WorkflowAction>>> GetActionsWithHttpInfoAsync(string flowId, string taskId, string userId, bool? embedded = default(bool?), string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // A null callback means the shared configuration is used unchanged and no clone is
            // made.
            return await GetActionsWithHttpInfoWithConfigAsync(flowId, taskId, userId, embedded, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Gets the available actions associated with a specific workflow task
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="flowId">The unique identifier of the workflow/flow instance</param>
        /// <param name="taskId">The unique identifier of the task within the workflow</param>
        /// <param name="userId">The unique identifier of the user requesting the actions</param>
        /// <param name="embedded">(optional)</param>
        /// <param name="apiVersion">The requested API version for compatibility (optional)</param>
        /// <param name="impersonationUid">Optional workflow principal UID to impersonate (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;WorkflowAction&gt;)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<List<WorkflowAction>>> GetActionsWithHttpInfoWithConfigAsync(string flowId, string taskId, string userId, bool? embedded = default(bool?), string apiVersion = default(string), Action<cyroRel.WF.API.Client.Configuration> configuration = default(Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'flowId' is set
            if (flowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'flowId' when calling BusinessProcessFlowApi->GetActions");
            // verify the required parameter 'taskId' is set
            if (taskId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'taskId' when calling BusinessProcessFlowApi->GetActions");
            // verify the required parameter 'userId' is set
            if (userId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'userId' when calling BusinessProcessFlowApi->GetActions");

            // The per-request callback only ever runs against a clone. Without the clone, a change
            // made for one call, such as a different API key, would persist on the shared
            // configuration and leak into every later and concurrent request.
            cyroRel.WF.API.Client.Configuration localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;
            // When no callback is given, the shared configuration is used as-is and nothing is
            // cloned. When Configuration is not the concrete type, the callback is not applied.
            if (configuration != null && localVarConfiguration != null)
            {
                // clone the global configuration
                localVarConfiguration = localVarConfiguration.Clone();
                // The callback runs after cloning and before any header is built, so an API key it
                // sets is the one read below.
                configuration(localVarConfiguration);
            }
            cyroRel.WF.API.Client.IReadableConfiguration localVarReadableConfiguration = (cyroRel.WF.API.Client.IReadableConfiguration)localVarConfiguration ?? this.Configuration;

            // New options per call, as on the synchronous path.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // No body is sent on this GET, so there are no content types.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

                // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // With no content types, no Content-Type header results.
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Optional workflow impersonation header

            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationRef = new WorkflowPrincipalRef { UID = impersonationUid };
                // Same rule as the synchronous version: the UID goes out wrapped in a serialized
                // WorkflowPrincipalRef. A null or empty UID means the request runs as the key's
                // own principal.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(impersonationRef));
            }

            // path parameters
            if (flowId != null) localVarRequestOptions.PathParameters.Add("flowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(flowId)); // path parameter
            // The path placeholders are filled from IDs that the checks above guarantee are
            // non-null.
            if (taskId != null) localVarRequestOptions.PathParameters.Add("taskId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(taskId)); // path parameter
            // query parameters
            if (userId != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "userId", userId)); // query parameter
            // Omitted when null, so the server applies its own default.
            if (embedded != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "embedded", embedded)); // query parameter
            // The same hyphenated api-version key as the synchronous path.
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion)); // query parameter

            // On the WithConfig path the key comes from the possibly cloned and customised
            // configuration, so a callback can supply or replace the key for this call only.
            if (!String.IsNullOrEmpty(localVarReadableConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The value sent is the one from localVarReadableConfiguration, which matches what
                // was just checked.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarReadableConfiguration.GetApiKeyWithPrefix("X-APIKEY"));
            }
            // make the HTTP request


            var localVarResponse = await this.AsynchronousClient.GetAsync<List<WorkflowAction>>("/api/BusinessProcessFlow/{flowId}/{taskId}/actions", localVarRequestOptions, localVarReadableConfiguration, cancellationToken).ConfigureAwait(false);

            // The async path maps responses with the same factory and the same operation name, so
            // errors surface identically to the synchronous call.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetActions", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full ApiResponse is returned, so status and headers stay available to the
            // caller.
            return localVarResponse;
        }

        public FlowDTO GetBusinessProcessFlow(string flowId, string apiVersion = default(string), string impersonationUid = default(string))
        {
            ApiResponse<FlowDTO> localVarResponse = GetBusinessProcessFlowWithHttpInfo(flowId, apiVersion, impersonationUid);
            // Only the FlowDTO is returned. Use the WithHttpInfo variant to see status or headers.
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The requested API version (optional)</param>
        /// <returns>ApiResponse of FlowDTO</returns>
        public cyroRel.WF.API.Client.ApiResponse<FlowDTO> GetBusinessProcessFlowWithHttpInfo(string flowId, string apiVersion = default(string), string impersonationUid = default(string))
        {
            // verify the required parameter 'flowId' is set
            if (flowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'flowId' when calling BusinessProcessFlowApi->GetBusinessProcessFlow");

            // Per-call options keep this flow read independent of other requests.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // A GET carries no body, so no content type is offered.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

                // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // No Content-Type is sent when the list is empty.
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // JSON is requested to match FlowDTO deserialization.
            if (localVarHttpHeaderAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationRef = new WorkflowPrincipalRef { UID = impersonationUid };
                // Reading a flow on behalf of another user also sends the principal as JSON in
                // this header. An empty UID leaves it out.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(impersonationRef));
            }

            // path parameters
            if (flowId != null) localVarRequestOptions.PathParameters.Add("flowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(flowId)); // path parameter
            // query parameters
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion)); // query parameter

            // An empty or missing key means no X-APIKEY header is sent.
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }
            // make the HTTP request


            var localVarResponse = this.Client.Get<FlowDTO>("/api/BusinessProcessFlow/{flowId}", localVarRequestOptions, this.Configuration);
            // A failed read of a flow becomes an exception here when the factory produces one.
            // Otherwise the response, with possibly null Data, is returned.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetBusinessProcessFlow", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The requested API version (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of FlowDTO</returns>
        public async System.Threading.Tasks.Task<FlowDTO> GetBusinessProcessFlowAsync(string flowId, string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // Forwards the cancellation token so the caller can abort the read.
            ApiResponse<FlowDTO> localVarResponse = await GetBusinessProcessFlowWithHttpInfoAsync(flowId, apiVersion, impersonationUid, cancellationToken);
            return localVarResponse.Data;

        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The requested API version (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of FlowDTO</returns>
        public async System.Threading.Tasks.Task<FlowDTO> GetBusinessProcessFlowWithConfigAsync(string flowId, string apiVersion = default(string), System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // The callback is placed before impersonationUid here, unlike the non-config overload.
            // Keep the argument order in step.
            ApiResponse<FlowDTO> localVarResponse = await GetBusinessProcessFlowWithHttpInfoWithConfigAsync(flowId, apiVersion, configuration, impersonationUid, cancellationToken);
            return localVarResponse.Data;

        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The requested API version (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ApiResponse (FlowDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<FlowDTO>> GetBusinessProcessFlowWithHttpInfoAsync(string flowId, string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // Passes null for the callback, so the shared configuration is read as-is.
            return await GetBusinessProcessFlowWithHttpInfoWithConfigAsync(flowId, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The requested API version (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ApiResponse (FlowDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<FlowDTO>> GetBusinessProcessFlowWithHttpInfoWithConfigAsync(string flowId, string apiVersion = default(string), System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'flowId' is set
            if (flowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'flowId' when calling BusinessProcessFlowApi->GetBusinessProcessFlow");

            // Same clone-then-customise rule as the other WithConfig methods. The shared
            // Configuration must stay untouched by per-call callbacks.
            cyroRel.WF.API.Client.Configuration localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;
            if (configuration != null && localVarConfiguration != null)
            {
                // clone the global configuration
                localVarConfiguration = localVarConfiguration.Clone();
                // Changes made here are visible only to this request, because
                // localVarConfiguration now points at the clone.
                configuration(localVarConfiguration);
            }
            cyroRel.WF.API.Client.IReadableConfiguration localVarReadableConfiguration = (cyroRel.WF.API.Client.IReadableConfiguration)localVarConfiguration ?? this.Configuration;

            // Fresh options for this request.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

                // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Empty content types mean no Content-Type header.
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationRef = new WorkflowPrincipalRef { UID = impersonationUid };
                // The impersonation header is built identically on the async path, so sync and
                // async reads of a flow act as the same principal.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(impersonationRef));
            }

            // path parameters
            if (flowId != null) localVarRequestOptions.PathParameters.Add("flowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(flowId)); // path parameter
            // query parameters
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion)); // query parameter

            // The key is taken from the per-request configuration, so a callback override applies
            // here.
            if (!String.IsNullOrEmpty(localVarReadableConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarReadableConfiguration.GetApiKeyWithPrefix("X-APIKEY"));
            }
            // make the HTTP request


            var localVarResponse = await this.AsynchronousClient.GetAsync<FlowDTO>("/api/BusinessProcessFlow/{flowId}", localVarRequestOptions, localVarReadableConfiguration, cancellationToken).ConfigureAwait(false);

            // The same mapping rule applies to the async flow read.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetBusinessProcessFlow", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Returned unwrapped-free, so the caller keeps status and headers.
            return localVarResponse;
        }

        /// <summary>
        /// Inserts a new task to be defined at certain position/index (0 being the first) in the workflow
        /// </summary>
        public FlowDTO InsertTask(string flowId, int index, string userId, FlowTaskConfig flowTaskConfig, string apiVersion = default(string), string impersonationUid = default(string))
        {
            ApiResponse<FlowDTO> localVarResponse = InsertTaskWithHttpInfo(flowId, index, userId, flowTaskConfig, apiVersion, impersonationUid);
            // Index 0 places the new task first. Only the updated FlowDTO is returned.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Inserts a new task to be defined at certain position/index (0 being the first) in the workflow
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The requested API version (optional)</param>
        /// <returns>ApiResponse of FlowDTO</returns>
        public cyroRel.WF.API.Client.ApiResponse<FlowDTO> InsertTaskWithHttpInfo(string flowId, int index, string userId, FlowTaskConfig flowTaskConfig, string apiVersion = default(string), string impersonationUid = default(string))
        {
            // verify the required parameter 'flowId' is set
            if (flowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'flowId' when calling BusinessProcessFlowApi->InsertTask");
            // verify the required parameter 'userId' is set
            if (userId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'userId' when calling BusinessProcessFlowApi->InsertTask");
            // verify the required parameter 'flowTaskConfig' is set
            if (flowTaskConfig == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'flowTaskConfig' when calling BusinessProcessFlowApi->InsertTask");

            // Per-call options so the body and query from this insert never carry into another
            // call.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // Several JSON media types are offered. The selector decides which one labels the
            // FlowTaskConfig body.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/*+json"
            };
            // The response is read as JSON into FlowDTO.
            string[] _accepts = new string[] {
                "application/json"
            };

                // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // The chosen JSON type labels the request body.
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Accept is set so the server answers with the JSON flow.
            if (localVarHttpHeaderAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationRef = new WorkflowPrincipalRef { UID = impersonationUid };
                // The insert is made on behalf of the given principal when a UID is present. The
                // header value is the serialized reference, never the raw string.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(impersonationRef));
            }

            // path parameters
            if (flowId != null) localVarRequestOptions.PathParameters.Add("flowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(flowId)); // path parameter
            // query parameters
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "index", index)); // query parameter
            // The userId null check never fails here, because a null was already rejected.
            if (userId != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "userId", userId)); // query parameter
            // A null version is left off the query.
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion)); // query parameter
            // The task configuration is the request body. It was checked for null above, so an
            // empty body is never sent for an insert.
            localVarRequestOptions.Data = flowTaskConfig;

            // The insert is authenticated only when a non-empty key is configured.
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }
            // make the HTTP request


            var localVarResponse = this.Client.Put<FlowDTO>("/api/BusinessProcessFlow/{flowId}", localVarRequestOptions, this.Configuration);
            // An insert failure is raised here when the factory maps it.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("InsertTask", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Inserts a new task to be defined at certain position/index (0 being the first) in the workflow
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The requested API version (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of FlowDTO</returns>
        public async System.Threading.Tasks.Task<FlowDTO> InsertTaskAsync(string flowId, int index, string userId, FlowTaskConfig flowTaskConfig, string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // Forwards the token so a pending insert can be cancelled.
            ApiResponse<FlowDTO> localVarResponse = await InsertTaskWithHttpInfoAsync(flowId, index, userId, flowTaskConfig, apiVersion, impersonationUid, cancellationToken);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Inserts a new task to be defined at certain position/index (0 being the first) in the workflow
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The requested API version (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of FlowDTO</returns>
        public async System.Threading.Tasks.Task<FlowDTO> InsertTaskWithConfigAsync(string flowId, int index, string userId, FlowTaskConfig flowTaskConfig, string apiVersion = default(string), System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // The callback is passed in the position the config overload expects.
            ApiResponse<FlowDTO> localVarResponse = await InsertTaskWithHttpInfoWithConfigAsync(flowId, index, userId, flowTaskConfig, apiVersion, configuration, impersonationUid, cancellationToken);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Inserts a new task to be defined at certain position/index (0 being the first) in the workflow
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The requested API version (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ApiResponse (FlowDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<FlowDTO>> InsertTaskWithHttpInfoAsync(string flowId, int index, string userId, FlowTaskConfig flowTaskConfig, string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // Passes null for the callback, so the insert uses the shared configuration.
            return await InsertTaskWithHttpInfoWithConfigAsync(flowId, index, userId, flowTaskConfig, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Inserts a new task to be defined at certain position/index (0 being the first) in the workflow
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The requested API version (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ApiResponse (FlowDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<FlowDTO>> InsertTaskWithHttpInfoWithConfigAsync(string flowId, int index, string userId, FlowTaskConfig flowTaskConfig, string apiVersion = default(string), System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'flowId' is set
            if (flowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'flowId' when calling BusinessProcessFlowApi->InsertTask");
            // verify the required parameter 'userId' is set
            if (userId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'userId' when calling BusinessProcessFlowApi->InsertTask");
            // verify the required parameter 'flowTaskConfig' is set
            if (flowTaskConfig == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'flowTaskConfig' when calling BusinessProcessFlowApi->InsertTask");

            // Per-request overrides for an insert are applied to a clone, so the shared
            // configuration used by other calls keeps its original key and base settings.
            cyroRel.WF.API.Client.Configuration localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;
            if (configuration != null && localVarConfiguration != null)
            {
                // clone the global configuration
                localVarConfiguration = localVarConfiguration.Clone();
                // The callback must run before the X-APIKEY header is read further down. Moving it
                // later would send the unmodified key.
                configuration(localVarConfiguration);
            }
            cyroRel.WF.API.Client.IReadableConfiguration localVarReadableConfiguration = (cyroRel.WF.API.Client.IReadableConfiguration)localVarConfiguration ?? this.Configuration;

            // New options per insert.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // The same JSON media types as the synchronous insert, so both paths label the body
            // alike.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/*+json"
            };
            // The response is expected as JSON.
            string[] _accepts = new string[] {
                "application/json"
            };

                // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // The body is labelled with the selected JSON type.
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Accept is JSON, matching FlowDTO.
            if (localVarHttpHeaderAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationRef = new WorkflowPrincipalRef { UID = impersonationUid };
                // An empty or null UID skips the header entirely. No empty principal object is
                // ever sent.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(impersonationRef));
            }

            // path parameters
            if (flowId != null) localVarRequestOptions.PathParameters.Add("flowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(flowId)); // path parameter
            // query parameters
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "index", index)); // query parameter
            // The userId is guaranteed non-null by the earlier check.
            if (userId != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "userId", userId)); // query parameter
            // Omitted when null.
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion)); // query parameter
            // The body is the checked FlowTaskConfig.
            localVarRequestOptions.Data = flowTaskConfig;

            // The per-call key, if a callback set one, is what authenticates this insert.
            if (!String.IsNullOrEmpty(localVarReadableConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarReadableConfiguration.GetApiKeyWithPrefix("X-APIKEY"));
            }
            // make the HTTP request


            var localVarResponse = await this.AsynchronousClient.PutAsync<FlowDTO>("/api/BusinessProcessFlow/{flowId}", localVarRequestOptions, localVarReadableConfiguration, cancellationToken).ConfigureAwait(false);

            // The async insert is mapped with the same operation name as the synchronous one.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("InsertTask", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The caller gets status and headers along with the updated flow.
            return localVarResponse;
        }

        /// <summary>
        /// The task answer is optional. A null taskResponseDTO is still posted as the request body.
        /// The ApiResponse is discarded.
        /// </summary>
        public void RespondToTask(string flowId, string taskId, string apiVersion = default(string), TaskResponseDTO taskResponseDTO = default(TaskResponseDTO), string impersonationUid = default(string))
        {
            RespondToTaskWithHttpInfo(flowId, taskId, apiVersion, taskResponseDTO, impersonationUid);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The requested API version (optional)</param>
        /// <param name="taskResponseDTO">The response to the task (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public cyroRel.WF.API.Client.ApiResponse<Object> RespondToTaskWithHttpInfo(string flowId, string taskId, string apiVersion = default(string), TaskResponseDTO taskResponseDTO = default(TaskResponseDTO), string impersonationUid = default(string))
        {
            // verify the required parameter 'flowId' is set
            if (flowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'flowId' when calling BusinessProcessFlowApi->RespondToTask");
            // verify the required parameter 'taskId' is set
            if (taskId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'taskId' when calling BusinessProcessFlowApi->RespondToTask");

            // Fresh options per answer.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // JSON media types for the optional answer body.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/*+json"
            };
            // Accepts is empty because the response body is typed as Object and not used, so no
            // Accept header is sent.
            string[] _accepts = new string[] {
            };

                // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // The Content-Type is still set even when the answer DTO is null.
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // With an empty list no Accept header is added.
            if (localVarHttpHeaderAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationRef = new WorkflowPrincipalRef { UID = impersonationUid };
                // A task answer can be given as another user. The principal is sent as a JSON
                // object in x-impersonation-principal.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(impersonationRef));
            }

            // path parameters
            if (flowId != null) localVarRequestOptions.PathParameters.Add("flowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(flowId)); // path parameter
            // Both IDs are non-null by the checks above and fill the route.
            if (taskId != null) localVarRequestOptions.PathParameters.Add("taskId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(taskId)); // path parameter
            // query parameters
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion)); // query parameter
            // This may be null, because the answer is optional. The request is then posted without
            // a DTO.
            localVarRequestOptions.Data = taskResponseDTO;

            // No header is added when the key is empty. The answer is then sent without
            // credentials.
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }
            // make the HTTP request


            var localVarResponse = this.Client.Post<Object>("/api/BusinessProcessFlow/{flowId}/{taskId}", localVarRequestOptions, this.Configuration);
            // RespondToTask returns no data, so this check is the only way a failed answer reaches
            // the caller as an exception.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("RespondToTask", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The requested API version (optional)</param>
        /// <param name="taskResponseDTO">The response to the task (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task RespondToTaskAsync(string flowId, string taskId, string apiVersion = default(string), TaskResponseDTO taskResponseDTO = default(TaskResponseDTO), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // Awaited only for completion and errors. The response object is dropped.
            await RespondToTaskWithHttpInfoAsync(flowId, taskId, apiVersion, taskResponseDTO, impersonationUid, cancellationToken);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The requested API version (optional)</param>
        /// <param name="taskResponseDTO">The response to the task (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task RespondToTaskWithConfigAsync(string flowId, string taskId, string apiVersion = default(string), TaskResponseDTO taskResponseDTO = default(TaskResponseDTO), System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // Forwards the callback and token. Nothing is returned.
            await RespondToTaskWithHttpInfoWithConfigAsync(flowId, taskId, apiVersion, taskResponseDTO, configuration, impersonationUid, cancellationToken);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The requested API version (optional)</param>
        /// <param name="taskResponseDTO">The response to the task (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> RespondToTaskWithHttpInfoAsync(string flowId, string taskId, string apiVersion = default(string), TaskResponseDTO taskResponseDTO = default(TaskResponseDTO), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // A null callback means the shared configuration is used.
            return await RespondToTaskWithHttpInfoWithConfigAsync(flowId, taskId, apiVersion, taskResponseDTO, null, impersonationUid, cancellationToken);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The requested API version (optional)</param>
        /// <param name="taskResponseDTO">The response to the task (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> RespondToTaskWithHttpInfoWithConfigAsync(string flowId, string taskId, string apiVersion = default(string), TaskResponseDTO taskResponseDTO = default(TaskResponseDTO), System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'flowId' is set
            if (flowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'flowId' when calling BusinessProcessFlowApi->RespondToTask");
            // verify the required parameter 'taskId' is set
            if (taskId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'taskId' when calling BusinessProcessFlowApi->RespondToTask");

            // Cloning keeps a per-call override local to this task response. Other requests
            // sharing this API instance are unaffected.
            cyroRel.WF.API.Client.Configuration localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;
            if (configuration != null && localVarConfiguration != null)
            {
                // clone the global configuration
                localVarConfiguration = localVarConfiguration.Clone();
                // The customised clone, not the shared configuration, is passed to PostAsync below
                // along with the headers.
                configuration(localVarConfiguration);
            }
            cyroRel.WF.API.Client.IReadableConfiguration localVarReadableConfiguration = (cyroRel.WF.API.Client.IReadableConfiguration)localVarConfiguration ?? this.Configuration;

            // New options per async answer.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // The same body media types as the synchronous answer.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/*+json"
            };
            // No Accept header, as on the synchronous path.
            string[] _accepts = new string[] {
            };

                // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Content-Type labels the possibly null answer body.
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Nothing is added for the empty accepts list.
            if (localVarHttpHeaderAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationRef = new WorkflowPrincipalRef { UID = impersonationUid };
                // This matches the synchronous RespondToTask. Both paths serialize the same
                // WorkflowPrincipalRef shape.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(impersonationRef));
            }

            // path parameters
            if (flowId != null) localVarRequestOptions.PathParameters.Add("flowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(flowId)); // path parameter
            // The route IDs were checked non-null above.
            if (taskId != null) localVarRequestOptions.PathParameters.Add("taskId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(taskId)); // path parameter
            // query parameters
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion)); // query parameter
            // The optional answer, possibly null, becomes the body.
            localVarRequestOptions.Data = taskResponseDTO;

            // The key is read from the per-request configuration.
            if (!String.IsNullOrEmpty(localVarReadableConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarReadableConfiguration.GetApiKeyWithPrefix("X-APIKEY"));
            }
            // make the HTTP request


            var localVarResponse = await this.AsynchronousClient.PostAsync<Object>("/api/BusinessProcessFlow/{flowId}/{taskId}", localVarRequestOptions, localVarReadableConfiguration, cancellationToken).ConfigureAwait(false);

            // Same as the synchronous answer: without a mapped exception the caller only sees the
            // ApiResponse.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("RespondToTask", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Returned so callers using WithHttpInfo can inspect the status of the answer.
            return localVarResponse;
        }

        /// <summary>
        /// Starting a flow returns the created FlowDTO only. Status and headers are dropped.
        /// </summary>
        public FlowDTO StartBusinessProcessFlow(StartBusinessProcessFlowDTO startBusinessProcessFlowDTO, string apiVersion = default(string), string impersonationUid = default(string))
        {
            ApiResponse<FlowDTO> localVarResponse = StartBusinessProcessFlowWithHttpInfo(startBusinessProcessFlowDTO, apiVersion, impersonationUid);
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The requested API version (optional)</param>
        /// <returns>ApiResponse of FlowDTO</returns>
        public cyroRel.WF.API.Client.ApiResponse<FlowDTO> StartBusinessProcessFlowWithHttpInfo(StartBusinessProcessFlowDTO startBusinessProcessFlowDTO, string apiVersion = default(string), string impersonationUid = default(string))
        {
            // verify the required parameter 'startBusinessProcessFlowDTO' is set
            if (startBusinessProcessFlowDTO == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'startBusinessProcessFlowDTO' when calling BusinessProcessFlowApi->StartBusinessProcessFlow");

            // Fresh options for each start.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // JSON media types for the start DTO body.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/*+json"
            };
            // JSON is accepted for the returned flow.
            string[] _accepts = new string[] {
                "application/json"
            };

                // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // The body is labelled with the selected JSON type.
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Accept is JSON.
            if (localVarHttpHeaderAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationRef = new WorkflowPrincipalRef { UID = impersonationUid };
                // A flow can be started on behalf of another user. The JSON principal is added
                // only for a non-empty UID.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(impersonationRef));
            }

            // query parameters
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion)); // query parameter
            // The start DTO is the body and is never null here, because of the check above.
            localVarRequestOptions.Data = startBusinessProcessFlowDTO;

            // The start request is authenticated by the key only when one is present.
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }
            // make the HTTP request


            var localVarResponse = this.Client.Post<FlowDTO>("/api/BusinessProcessFlow", localVarRequestOptions, this.Configuration);
            // A failed start is raised here when the factory maps it.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("StartBusinessProcessFlow", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The requested API version (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of FlowDTO</returns>
        public async System.Threading.Tasks.Task<FlowDTO> StartBusinessProcessFlowAsync(StartBusinessProcessFlowDTO startBusinessProcessFlowDTO, string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // Forwards the token so a start can be cancelled.
            ApiResponse<FlowDTO> localVarResponse = await StartBusinessProcessFlowWithHttpInfoAsync(startBusinessProcessFlowDTO, apiVersion, impersonationUid, cancellationToken);
            return localVarResponse.Data;

        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The requested API version (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of FlowDTO</returns>
        public async System.Threading.Tasks.Task<FlowDTO> StartBusinessProcessFlowWithConfigAsync(StartBusinessProcessFlowDTO startBusinessProcessFlowDTO, string apiVersion = default(string), System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // Passes the callback through for a per-call configuration.
            ApiResponse<FlowDTO> localVarResponse = await StartBusinessProcessFlowWithHttpInfoWithConfigAsync(startBusinessProcessFlowDTO, apiVersion, configuration, impersonationUid, cancellationToken);
            return localVarResponse.Data;

        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The requested API version (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ApiResponse (FlowDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<FlowDTO>> StartBusinessProcessFlowWithHttpInfoAsync(StartBusinessProcessFlowDTO startBusinessProcessFlowDTO, string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // A null callback means the shared configuration is used.
            return await StartBusinessProcessFlowWithHttpInfoWithConfigAsync(startBusinessProcessFlowDTO, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The requested API version (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ApiResponse (FlowDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<FlowDTO>> StartBusinessProcessFlowWithHttpInfoWithConfigAsync(StartBusinessProcessFlowDTO startBusinessProcessFlowDTO, string apiVersion = default(string), System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'startBusinessProcessFlowDTO' is set
            if (startBusinessProcessFlowDTO == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'startBusinessProcessFlowDTO' when calling BusinessProcessFlowApi->StartBusinessProcessFlow");

            // Starting a flow with a per-call configuration follows the same rule: clone first,
            // then let the callback edit only the clone.
            cyroRel.WF.API.Client.Configuration localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;
            if (configuration != null && localVarConfiguration != null)
            {
                // clone the global configuration
                localVarConfiguration = localVarConfiguration.Clone();
                // Any change to the API key made here is picked up when the X-APIKEY header is
                // built.
                configuration(localVarConfiguration);
            }
            cyroRel.WF.API.Client.IReadableConfiguration localVarReadableConfiguration = (cyroRel.WF.API.Client.IReadableConfiguration)localVarConfiguration ?? this.Configuration;

            // New options per async start.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // The same body media types as the synchronous start.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/*+json"
            };
            // JSON response expected.
            string[] _accepts = new string[] {
                "application/json"
            };

                // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Labels the start body.
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Accept is JSON for the returned flow.
            if (localVarHttpHeaderAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationRef = new WorkflowPrincipalRef { UID = impersonationUid };
                // The async start sends the same serialized principal header as the synchronous
                // start.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(impersonationRef));
            }

            // query parameters
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion)); // query parameter
            // The checked start DTO becomes the body.
            localVarRequestOptions.Data = startBusinessProcessFlowDTO;

            // The per-call override of the key applies to this start.
            if (!String.IsNullOrEmpty(localVarReadableConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarReadableConfiguration.GetApiKeyWithPrefix("X-APIKEY"));
            }
            // make the HTTP request


            var localVarResponse = await this.AsynchronousClient.PostAsync<FlowDTO>("/api/BusinessProcessFlow", localVarRequestOptions, localVarReadableConfiguration, cancellationToken).ConfigureAwait(false);

            // The async start uses the same mapping and operation name.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("StartBusinessProcessFlow", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Status and headers are kept for the caller.
            return localVarResponse;
        }

        /// <summary>
        /// Ends a flow. The optional comment travels as the DELETE body, and the response is
        /// discarded.
        /// </summary>
        public void TerminateBusinessProcessFlow(string flowId, string apiVersion = default(string), String body = default(String), string impersonationUid = default(string))
        {
            TerminateBusinessProcessFlowWithHttpInfo(flowId, apiVersion, body, impersonationUid);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The requested API version (optional)</param>
        /// <param name="body">User comment (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public cyroRel.WF.API.Client.ApiResponse<Object> TerminateBusinessProcessFlowWithHttpInfo(string flowId, string apiVersion = default(string), String body = default(String), string impersonationUid = default(string))
        {
            // verify the required parameter 'flowId' is set
            if (flowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'flowId' when calling BusinessProcessFlowApi->TerminateBusinessProcessFlow");

            // New options per termination.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // JSON media types describe the comment body, even though it is a plain string.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/*+json"
            };
            // No Accept is sent because no response data is used.
            string[] _accepts = new string[] {
            };

                // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // The Content-Type is set even when the comment is null.
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // The empty accepts list adds no header.
            if (localVarHttpHeaderAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationRef = new WorkflowPrincipalRef { UID = impersonationUid };
                // Termination on behalf of another user uses the same JSON principal header. An
                // empty UID sends none.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(impersonationRef));
            }

            // path parameters
            if (flowId != null) localVarRequestOptions.PathParameters.Add("flowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(flowId)); // path parameter
            // query parameters
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion)); // query parameter
            // The user comment is sent as the body of the DELETE. A null comment sends no comment.
            localVarRequestOptions.Data = body;

            // Termination carries the key only when it is non-empty.
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }
            // make the HTTP request


            var localVarResponse = this.Client.Delete<Object>("/api/BusinessProcessFlow/{flowId}", localVarRequestOptions, this.Configuration);
            // Termination returns no data. An error is only reported to the caller through this
            // factory check.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("TerminateBusinessProcessFlow", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The requested API version (optional)</param>
        /// <param name="body">User comment (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task TerminateBusinessProcessFlowAsync(string flowId, string apiVersion = default(string), String body = default(String), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // Awaited only for completion and errors.
            await TerminateBusinessProcessFlowWithHttpInfoAsync(flowId, apiVersion, body, impersonationUid, cancellationToken);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The requested API version (optional)</param>
        /// <param name="body">User comment (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task TerminateBusinessProcessFlowWithConfigAsync(string flowId, string apiVersion = default(string), String body = default(String), System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // Forwards the callback so a per-call configuration applies to the termination.
            await TerminateBusinessProcessFlowWithHttpInfoWithConfigAsync(flowId, apiVersion, body, configuration, impersonationUid, cancellationToken);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The requested API version (optional)</param>
        /// <param name="body">User comment (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> TerminateBusinessProcessFlowWithHttpInfoAsync(string flowId, string apiVersion = default(string), String body = default(String), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // A null callback uses the shared configuration.
            return await TerminateBusinessProcessFlowWithHttpInfoWithConfigAsync(flowId, apiVersion, body, null, impersonationUid, cancellationToken);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The requested API version (optional)</param>
        /// <param name="body">User comment (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> TerminateBusinessProcessFlowWithHttpInfoWithConfigAsync(string flowId, string apiVersion = default(string), String body = default(String), System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'flowId' is set
            if (flowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'flowId' when calling BusinessProcessFlowApi->TerminateBusinessProcessFlow");

            // Termination may be sent with per-request overrides. Those overrides go to a clone so
            // they never alter the instance-wide configuration.
            cyroRel.WF.API.Client.Configuration localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;
            if (configuration != null && localVarConfiguration != null)
            {
                // clone the global configuration
                localVarConfiguration = localVarConfiguration.Clone();
                // The callback edits only the clone that DeleteAsync receives below.
                configuration(localVarConfiguration);
            }
            cyroRel.WF.API.Client.IReadableConfiguration localVarReadableConfiguration = (cyroRel.WF.API.Client.IReadableConfiguration)localVarConfiguration ?? this.Configuration;

            // Fresh options per async termination.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // The same body media types as the synchronous termination.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/*+json"
            };
            // No Accept header, because no response body is read.
            string[] _accepts = new string[] {
            };

                // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Labels the comment body.
            if (localVarHttpContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Nothing is added for the empty accepts list.
            if (localVarHttpHeaderAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationRef = new WorkflowPrincipalRef { UID = impersonationUid };
                // Same impersonation rule for the async termination path.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(impersonationRef));
            }

            // path parameters
            if (flowId != null) localVarRequestOptions.PathParameters.Add("flowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(flowId)); // path parameter
            // query parameters
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion)); // query parameter
            // The optional comment is the DELETE body, as on the synchronous path.
            localVarRequestOptions.Data = body;

            // The key comes from the possibly customised clone.
            if (!String.IsNullOrEmpty(localVarReadableConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarReadableConfiguration.GetApiKeyWithPrefix("X-APIKEY"));
            }
            // make the HTTP request


            var localVarResponse = await this.AsynchronousClient.DeleteAsync<Object>("/api/BusinessProcessFlow/{flowId}", localVarRequestOptions, localVarReadableConfiguration, cancellationToken).ConfigureAwait(false);

            // The async termination is mapped the same way.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("TerminateBusinessProcessFlow", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Returned so callers can inspect the termination status.
            return localVarResponse;
        }

    }
}

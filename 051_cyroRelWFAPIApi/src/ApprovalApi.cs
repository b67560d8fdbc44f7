using cyroRel.WF.API.Client;
using cyroRel.WF.API.ClientProvider;
using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.ApprovalWorkflow.Abstractions.DTO;
using cyroRel.WF.ApprovalWorkflow.Abstractions.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class ApprovalApi : IApprovalApi
    {
        /// <summary>
        /// This placeholder never produces an exception. Every constructor overwrites it with
        /// Configuration.DefaultExceptionFactory, so a constructed instance never runs it.
        /// </summary>
        private cyroRel.WF.API.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApprovalApi"/> class
        /// using Configuration.Default
        /// </summary>
        public ApprovalApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApprovalApi"/> class
        /// using Configuration.Default
        /// </summary>
        /// <param name="basePath">The base path</param>
        public ApprovalApi(string basePath)
        {
            // Values given here are merged with GlobalConfiguration.Instance, so settings made on
            // the global instance also reach this API object. A null basePath leaves the base path
            // to whatever that merge produces.
            this.Configuration = cyroRel.WF.API.Client.Configuration.MergeConfigurations(
                cyroRel.WF.API.Client.GlobalConfiguration.Instance,
                new cyroRel.WF.API.Client.Configuration { BasePath = basePath }
            );
            // Synchronous and asynchronous calls go through two separate ApiClient instances. Both
            // are built from the merged base path at construction time.
            this.Client = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            // This is a second, independent client. Replacing Client later does not affect async
            // calls, and replacing AsynchronousClient later does not affect sync calls.
            this.AsynchronousClient = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            // This replaces the field's never-throwing default. Responses are then passed to
            // Configuration.DefaultExceptionFactory unless a caller assigns another factory.
            this.ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApprovalApi"/> class
        /// </summary>
        public ApprovalApi(cyroRel.WF.API.Client.Configuration configuration)
        {
            // Only this overload rejects a null argument. The string overload accepts a null base
            // path and hands it to the merge.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The caller's configuration is merged rather than used directly, so global settings
            // fill in what it leaves unset.
            this.Configuration = cyroRel.WF.API.Client.Configuration.MergeConfigurations(
                cyroRel.WF.API.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            // As in the other constructors, the default factory is installed after the clients, so
            // the instance is fully set up before any request can run.
            ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApprovalApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public ApprovalApi(cyroRel.WF.API.Client.ISynchronousClient client, cyroRel.WF.API.Client.IAsynchronousClient asyncClient, cyroRel.WF.API.Client.IReadableConfiguration configuration)
        {
            // All three collaborators are required. A null one fails here instead of at the first
            // request.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // Unlike the other constructors, this one neither merges with
            // GlobalConfiguration.Instance nor creates clients. The given instances are used
            // exactly as passed, which allows substitute clients.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
            // This configuration is stored unmerged. Any merge with the global instance is the
            // caller's job.
            this.Configuration = configuration;
            // The factory is set even when the clients are caller-supplied, so failed responses
            // are still handled the same way.
            this.ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // This returns the base path of the stored configuration. For the first two
            // constructors that is the merged value, and for the third it is whatever the caller's
            // configuration reports.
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
                // Every operation reads this getter only after its HTTP request has completed. A
                // factory built by combining two delegates with += therefore makes each call throw
                // InvalidOperationException after the request was already sent, for example after
                // a DELETE has already gone out. Assign one delegate that does all the work
                // instead.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    // This check runs on every read, not in the setter. A second handler attached
                    // with += is accepted silently and only fails at the next request.
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // Null is accepted and turns off the post-response check in every operation. Each call
            // then returns whatever response came back, unchanged.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Sets the HTTP client.
        /// </summary>
        /// <value>An instance of the Client</value>
        public cyroRel.WF.API.Client.ISynchronousClient Client { get; set; }

        /// <summary>
        /// Sets the HTTP client for asynchronous operations.
        /// </summary>
        /// <value>An instance of the Client</value>
        public cyroRel.WF.API.Client.IAsynchronousClient AsynchronousClient { get; set; }

        /// <summary>
        /// Kill the approval workflow. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The ID of the WF to be killed.</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <returns>bool</returns>
        public bool CancelApproval(string workflowId, string apiVersion = default, string body = default, string impersonationUid = default)
        {
            // This is a thin wrapper. Any exception comes from the factory inside
            // CancelApprovalWithHttpInfo, and only Data reaches the caller.
            cyroRel.WF.API.Client.ApiResponse<bool> localVarResponse = CancelApprovalWithHttpInfo(workflowId, apiVersion, body, impersonationUid);
            // Data is the bool the server sent back for the cancellation.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Kill the approval workflow. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The ID of the WF to be killed.</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <returns>ApiResponse of Object(bool)</returns>
        public cyroRel.WF.API.Client.ApiResponse<bool> CancelApprovalWithHttpInfo(string workflowId, string apiVersion = default, string body = default, string impersonationUid = default)
        {
            // verify the required parameter 'workflowId' is set
            if (workflowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'workflowId' when calling ApprovalApi->CancelApproval");

            // Only null fails the check above, and an empty workflowId passes into the path. That
            // 400 ApiException is raised locally, so no request is sent. A fresh RequestOptions
            // per call keeps headers and query values from leaking between requests.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // These are the body types the endpoint accepts. SelectHeaderContentType picks the one
            // sent in Content-Type.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/*+json"
            };
            // The bool result is requested as JSON only.
            string[] _accepts = new string[] {
                "application/json"
            };

            // The content type is chosen once per call from the list above.
            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // When selection yields null, no Content-Type header is added.
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // The Accept value is chosen from the single JSON entry.
            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // When selection yields null, no Accept header is added.
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Add impersonation header if UID is provided
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                // This branch is reached only for a non-empty UID. Null and an empty string both
                // mean no impersonation header, so the request runs as the API-key identity. Only
                // UID is filled in the reference.
                var impersonationPrincipal = new WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                // The header carries the JSON form of WorkflowPrincipalRef as Newtonsoft.Json
                // serializes it, not the bare UID string.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(impersonationPrincipal));
            }

            // to determine the Path parameter
            localVarRequestOptions.PathParameters.Add("workflowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(workflowId, null)); // path parameter
            // to determine the query parameter
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));
            // The optional body is attached to the DELETE exactly as given, including null. The
            // api-version query above is added only for a non-null value, so an empty string is
            // still passed on.
            localVarRequestOptions.Data = body;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                // GetApiKeyWithPrefix is called a second time here. When the key is null or empty,
                // the header is skipped and the request goes out without this credential.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Delete<bool>("/api/Approval/wf/{workflowId}", localVarRequestOptions, this.Configuration);

            // The getter is read twice here, and each read repeats the multicast check. The
            // factory sees the response only after the server has handled the DELETE, so a thrown
            // exception cannot undo a cancellation that already happened. This DELETE uses the
            // same route that GetApprovalRequest reads with GET, and only the verb tells them
            // apart.
            if (ExceptionFactory != null)
            {
                // The operation name passed here identifies the call to the factory. It must stay
                // "CancelApproval" if a factory switches on it.
                Exception _exception = ExceptionFactory("CancelApproval", localVarResponse);
                // A null result means the factory accepts the response, and it is returned as is.
                if (_exception != null) throw _exception;
            }

            // The full ApiResponse is returned instead of only Data, for callers that need more
            // than the bool.
            return localVarResponse;
        }

        /// <summary>
        /// Kill the approval workflow. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The ID of the WF to be killed.</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of bool</returns>
        public async System.Threading.Tasks.Task<bool> CancelApprovalAsync(string workflowId, string apiVersion = default, string body = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // This passes a null configuration action, so the shared Configuration is used without
            // cloning. ConfigureAwait(false) keeps the continuation off the caller's
            // synchronization context, so code that blocks on this task does not wait on that
            // context.
            return await CancelApprovalWithConfigAsync(workflowId, apiVersion, body, null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Kill the approval workflow. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The ID of the WF to be killed.</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with <see cref="GlobalConfiguration.Instance"/> has been done before calling this method.</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of bool</returns>
        public async System.Threading.Tasks.Task<bool> CancelApprovalWithConfigAsync(string workflowId, string apiVersion = default, string body = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Argument checks, header building and the factory all happen in the
            // WithHttpInfoWithConfig variant. This method only unwraps Data.
            cyroRel.WF.API.Client.ApiResponse<bool> localVarResponse = await CancelApprovalWithHttpInfoWithConfigAsync(workflowId, apiVersion, body, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            // Data is the server's bool for the cancellation.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Kill the approval workflow. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The ID of the WF to be killed.</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> CancelApprovalWithHttpInfoAsync(string workflowId, string apiVersion = default, string body = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // This is the same request as CancelApprovalWithHttpInfo except that it runs on
            // AsynchronousClient and honours the cancellation token.
            return await CancelApprovalWithHttpInfoWithConfigAsync(workflowId, apiVersion, body, null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Kill the approval workflow. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The ID of the WF to be killed.</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with <see cref="GlobalConfiguration.Instance"/> has been done before calling this method.</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> CancelApprovalWithHttpInfoWithConfigAsync(string workflowId, string apiVersion = default, string body = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'workflowId' is set
            if (workflowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'workflowId' when calling ApprovalApi->CancelApproval");

            // The null checks above run before this, so a missing workflowId fails without
            // invoking the caller's action. The cast succeeds only for the concrete Configuration
            // type. For any other IReadableConfiguration, the per-request action is skipped.
            cyroRel.WF.API.Client.Configuration localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;
            // A null action leaves localVarConfiguration as the shared instance with no copy made,
            // which is the path the plain Async overloads take.
            if (configuration != null && localVarConfiguration != null)
            {
                // The action gets a clone so the shared Configuration stays untouched. Its changes
                // then affect only this call, not concurrent or later requests on the same
                // ApprovalApi.
                localVarConfiguration = localVarConfiguration.Clone();
                // The action runs before any header is built, so an API key it sets or clears is
                // the one read further down for this request.
                configuration(localVarConfiguration);
            }

            // The options object is created after the configuration is settled, but it does not
            // read it. Its order relative to the clone does not matter.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // These are the same body types as the synchronous path, so both paths send the same
            // Content-Type.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/*+json"
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            // Content-Type is chosen the same way as in the synchronous call.
            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Add impersonation header if UID is provided
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                // As in the synchronous call, this runs only for a non-empty UID.
                var impersonationPrincipal = new WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                // Impersonation travels as a header, so it is independent of the API key and of
                // the per-request configuration action.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(impersonationPrincipal));
            }

            // to determine the Path parameter
            localVarRequestOptions.PathParameters.Add("workflowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(workflowId, null)); // path parameter
            // to determine the query parameter
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));
            // The body, including null, goes out with the DELETE.
            localVarRequestOptions.Data = body;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty((localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The key comes from the possibly cloned configuration, unlike the synchronous
                // path, which always uses this.Configuration. A per-request action can therefore
                // change or drop the key for this call only.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", (localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.DeleteAsync<bool>("/api/Approval/wf/{workflowId}", localVarRequestOptions, (localVarConfiguration ?? this.Configuration), cancellationToken).ConfigureAwait(false);

            // The factory check happens after the awaited DELETE, so a thrown exception arrives
            // after the server has acted.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("CancelApproval", localVarResponse);
                // A non-null exception replaces the return value, and the response is not
                // returned.
                if (_exception != null) throw _exception;
            }

            // The full response goes back to the async callers that asked for HTTP info.
            return localVarResponse;
        }

        /// <summary>
        /// Get available actions the user can take on an approval workflow. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">Approval workflow ID.</param>
        /// <param name="userId">User account login name (UID recommended).</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <returns>ApprovalActionsDTO</returns>
        public cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalActionsDTO GetApprovalActions(string workflowId, string userId, string lang = default, string apiVersion = default, string impersonationUid = default)
        {
            // Both required arguments are checked in the WithHttpInfo call, which throws before
            // any request when either is null.
            cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalActionsDTO> localVarResponse = GetApprovalActionsWithHttpInfo(workflowId, userId, lang, apiVersion, impersonationUid);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get available actions the user can take on an approval workflow. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">Approval workflow ID.</param>
        /// <param name="userId">User account login name (UID recommended).</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <returns>ApiResponse of ApprovalActionsDTO</returns>
        public cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalActionsDTO> GetApprovalActionsWithHttpInfo(string workflowId, string userId, string lang = default, string apiVersion = default, string impersonationUid = default)
        {
            // verify the required parameter 'workflowId' is set
            if (workflowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'workflowId' when calling ApprovalApi->GetApprovalActions");
            // verify the required parameter 'userId' is set
            if (userId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'userId' when calling ApprovalApi->GetApprovalActions");

            // workflowId and userId are both checked only for null. An empty userId is still sent
            // as the query value. The failing check throws a local 400 without contacting the
            // server.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // This GET carries no body, so no content types are listed.
            string[] _contentTypes = new string[] {
            };
            // The DTO is requested as JSON only.
            string[] _accepts = new string[] {
                "application/json"
            };

            // An empty list is passed to the selection, and the null check below covers the case
            // where it returns no type.
            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept is still sent, since the response body is a DTO.
            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Add impersonation header if UID is provided
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                // Impersonation applies only for a non-empty UID. The actions returned then belong
                // to whoever the server resolves from that principal.
                var impersonationPrincipal = new WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                // As in the other operations, the header value is the serialized reference, not
                // the plain UID.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(impersonationPrincipal));
            }

            // to determine the Path parameter
            localVarRequestOptions.PathParameters.Add("workflowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(workflowId, null)); // path parameter
            // to determine the query parameter
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "userId", userId));
            // userId, added just above, is always sent. lang and api-version are added only when
            // non-null, and an empty string is not filtered out.
            if (lang != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "lang", lang));
            // When api-version is omitted, the choice of API version is left to the server.
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The header is added only when the configured key is non-empty.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalActionsDTO>("/api/Approval/wf/{workflowId}/approvalActions", localVarRequestOptions, this.Configuration);

            // This read the approvalActions route. GetApproverActions reads approverActions with
            // the same parameters and differs only in that suffix and the DTO type.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetApprovalActions", localVarResponse);
                // The factory is checked after the GET; a null result keeps the response.
                if (_exception != null) throw _exception;
            }

            // The full response goes to callers that need more than the DTO.
            return localVarResponse;
        }

        /// <summary>
        /// Get available actions the user can take on an approval workflow. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">Approval workflow ID.</param>
        /// <param name="userId">User account login name (UID recommended).</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApprovalActionsDTO</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalActionsDTO> GetApprovalActionsAsync(string workflowId, string userId, string lang = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // A null configuration action means the shared configuration is used without a clone.
            return await GetApprovalActionsWithConfigAsync(workflowId, userId, lang, apiVersion, null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Get available actions the user can take on an approval workflow. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">Approval workflow ID.</param>
        /// <param name="userId">User account login name (UID recommended).</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with <see cref="GlobalConfiguration.Instance"/> has been done before calling this method.</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApprovalActionsDTO</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalActionsDTO> GetApprovalActionsWithConfigAsync(string workflowId, string userId, string lang = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Data is the ApprovalActionsDTO as deserialized by the async client.
            cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalActionsDTO> localVarResponse = await GetApprovalActionsWithHttpInfoWithConfigAsync(workflowId, userId, lang, apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get available actions the user can take on an approval workflow. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">Approval workflow ID.</param>
        /// <param name="userId">User account login name (UID recommended).</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ApprovalActionsDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalActionsDTO>> GetApprovalActionsWithHttpInfoAsync(string workflowId, string userId, string lang = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // The HTTP-info variant differs from the async one only in not unwrapping Data.
            return await GetApprovalActionsWithHttpInfoWithConfigAsync(workflowId, userId, lang, apiVersion, null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Get available actions the user can take on an approval workflow. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">Approval workflow ID.</param>
        /// <param name="userId">User account login name (UID recommended).</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with <see cref="GlobalConfiguration.Instance"/> has been done before calling this method.</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ApprovalActionsDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalActionsDTO>> GetApprovalActionsWithHttpInfoWithConfigAsync(string workflowId, string userId, string lang = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'workflowId' is set
            if (workflowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'workflowId' when calling ApprovalApi->GetApprovalActions");
            // verify the required parameter 'userId' is set
            if (userId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'userId' when calling ApprovalApi->GetApprovalActions");

            cyroRel.WF.API.Client.Configuration localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;
            if (configuration != null && localVarConfiguration != null)
            {
                localVarConfiguration = localVarConfiguration.Clone();
                configuration(localVarConfiguration);
            }

            // Both null checks above run before the configuration action, so a bad call never
            // invokes the caller's action.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // No body goes with this GET, so no content type is needed.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            // The empty list gives the selection nothing to choose from, and the null check skips
            // the header.
            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Only JSON is accepted back.
            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Add impersonation header if UID is provided
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                // Impersonation is independent of the cloned configuration and applies only for a
                // non-empty UID.
                var impersonationPrincipal = new WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                // The header value is the JSON-serialized principal reference.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(impersonationPrincipal));
            }

            // to determine the Path parameter
            localVarRequestOptions.PathParameters.Add("workflowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(workflowId, null)); // path parameter
            // to determine the query parameter
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "userId", userId));
            // userId, added above, is mandatory in the query, while lang stays optional.
            if (lang != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "lang", lang));
            // When api-version is omitted, no version parameter is sent.
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty((localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The key comes from the per-request clone when an action was given.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", (localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalActionsDTO>("/api/Approval/wf/{workflowId}/approvalActions", localVarRequestOptions, (localVarConfiguration ?? this.Configuration), cancellationToken).ConfigureAwait(false);

            // The factory runs after the awaited GET completes.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetApprovalActions", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full response is handed to the async HTTP-info callers.
            return localVarResponse;
        }

        /// <summary>
        /// Get approval request by workflow ID. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The approval workflow ID.</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <returns>ApprovalResultDTO</returns>
        public cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO GetApprovalRequest(string workflowId, string apiVersion = default, string impersonationUid = default)
        {
            // The check in GetApprovalRequestWithHttpInfo throws a local 400 for a null workflowId
            // before any request.
            cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO> localVarResponse = GetApprovalRequestWithHttpInfo(workflowId, apiVersion, impersonationUid);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get approval request by workflow ID. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The approval workflow ID.</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <returns>ApiResponse of ApprovalResultDTO</returns>
        public cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO> GetApprovalRequestWithHttpInfo(string workflowId, string apiVersion = default, string impersonationUid = default)
        {
            // verify the required parameter 'workflowId' is set
            if (workflowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'workflowId' when calling ApprovalApi->GetApprovalRequest");

            // workflowId is checked only for null, and empty passes through into the path. This is
            // a GET on the same route that CancelApproval sends a DELETE to.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // This GET sends no body.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            // No Content-Type is expected from the empty list.
            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Add impersonation header if UID is provided
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                // This branch runs only for a non-empty UID.
                var impersonationPrincipal = new WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                // The serialized principal reference becomes the header value.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(impersonationPrincipal));
            }

            // to determine the Path parameter
            localVarRequestOptions.PathParameters.Add("workflowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(workflowId, null)); // path parameter
            // to determine the query parameter
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                // With no key configured, the request is sent without the X-APIKEY header.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO>("/api/Approval/wf/{workflowId}", localVarRequestOptions, this.Configuration);

            // The factory gets the response under the name "GetApprovalRequest".
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetApprovalRequest", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full response, not just the ApprovalResultDTO, is returned.
            return localVarResponse;
        }

        /// <summary>
        /// Get approval request by workflow ID. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The approval workflow ID.</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApprovalResultDTO</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO> GetApprovalRequestAsync(string workflowId, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // The shared configuration is used, since no action is passed.
            return await GetApprovalRequestWithConfigAsync(workflowId, apiVersion, null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Get approval request by workflow ID. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The approval workflow ID.</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with <see cref="GlobalConfiguration.Instance"/> has been done before calling this method.</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApprovalResultDTO</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO> GetApprovalRequestWithConfigAsync(string workflowId, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // This unwraps Data from the HTTP-info call.
            cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO> localVarResponse = await GetApprovalRequestWithHttpInfoWithConfigAsync(workflowId, apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get approval request by workflow ID. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The approval workflow ID.</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ApprovalResultDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO>> GetApprovalRequestWithHttpInfoAsync(string workflowId, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // This is the async counterpart with no per-request configuration.
            return await GetApprovalRequestWithHttpInfoWithConfigAsync(workflowId, apiVersion, null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Get approval request by workflow ID. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The approval workflow ID.</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with <see cref="GlobalConfiguration.Instance"/> has been done before calling this method.</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ApprovalResultDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO>> GetApprovalRequestWithHttpInfoWithConfigAsync(string workflowId, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'workflowId' is set
            if (workflowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'workflowId' when calling ApprovalApi->GetApprovalRequest");

            // The cast succeeds only for the concrete Configuration type. Otherwise the action is
            // skipped.
            cyroRel.WF.API.Client.Configuration localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;
            if (configuration != null && localVarConfiguration != null)
            {
                // The shared configuration is cloned so this call's changes stay local.
                localVarConfiguration = localVarConfiguration.Clone();
                configuration(localVarConfiguration);
            }

            // Fresh options are created for this request alone.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // No body goes with this GET.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            // The empty list normally leaves no Content-Type.
            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Add impersonation header if UID is provided
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationPrincipal = new WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                // The impersonation header carries the serialized reference for a non-empty UID.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(impersonationPrincipal));
            }

            // to determine the Path parameter
            localVarRequestOptions.PathParameters.Add("workflowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(workflowId, null)); // path parameter
            // to determine the query parameter
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty((localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The key is read from the per-request configuration.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", (localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO>("/api/Approval/wf/{workflowId}", localVarRequestOptions, (localVarConfiguration ?? this.Configuration), cancellationToken).ConfigureAwait(false);

            // The factory runs after the awaited GET.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetApprovalRequest", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get available actions the user can take on an approval as an approver of an an approval workflow. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">Approval workflow ID.</param>
        /// <param name="userId">User account login name (UID recommended).</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <returns>ApproverActionsDTO</returns>
        public cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverActionsDTO GetApproverActions(string workflowId, string userId, string lang = default, string apiVersion = default, string impersonationUid = default)
        {
            // The required-argument checks live in GetApproverActionsWithHttpInfo.
            cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverActionsDTO> localVarResponse = GetApproverActionsWithHttpInfo(workflowId, userId, lang, apiVersion, impersonationUid);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get available actions the user can take on an approval as an approver of an an approval workflow. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">Approval workflow ID.</param>
        /// <param name="userId">User account login name (UID recommended).</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <returns>ApiResponse of ApproverActionsDTO</returns>
        public cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverActionsDTO> GetApproverActionsWithHttpInfo(string workflowId, string userId, string lang = default, string apiVersion = default, string impersonationUid = default)
        {
            // verify the required parameter 'workflowId' is set
            if (workflowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'workflowId' when calling ApprovalApi->GetApproverActions");
            // verify the required parameter 'userId' is set
            if (userId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'userId' when calling ApprovalApi->GetApproverActions");

            // Both IDs must be non-null. Failing either check throws a local 400 with nothing
            // sent.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Add impersonation header if UID is provided
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationPrincipal = new WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(impersonationPrincipal));
            }

            // to determine the Path parameter
            localVarRequestOptions.PathParameters.Add("workflowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(workflowId, null)); // path parameter
            // to determine the query parameter
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "userId", userId));
            // lang is added only when non-null, so the server chooses the language when it is left
            // out.
            if (lang != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "lang", lang));
            // api-version is optional and sent only when non-null.
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The credential header is present only for a non-empty key.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverActionsDTO>("/api/Approval/wf/{workflowId}/approverActions", localVarRequestOptions, this.Configuration);

            // This read the approverActions route; the approvalActions route belongs to
            // GetApprovalActions.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetApproverActions", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get available actions the user can take on an approval as an approver of an an approval workflow. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">Approval workflow ID.</param>
        /// <param name="userId">User account login name (UID recommended).</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApproverActionsDTO</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverActionsDTO> GetApproverActionsAsync(string workflowId, string userId, string lang = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // The shared configuration is used unmodified.
            return await GetApproverActionsWithConfigAsync(workflowId, userId, lang, apiVersion, null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Get available actions the user can take on an approval as an approver of an an approval workflow. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">Approval workflow ID.</param>
        /// <param name="userId">User account login name (UID recommended).</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with <see cref="GlobalConfiguration.Instance"/> has been done before calling this method.</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApproverActionsDTO</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverActionsDTO> GetApproverActionsWithConfigAsync(string workflowId, string userId, string lang = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Data is the ApproverActionsDTO.
            cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverActionsDTO> localVarResponse = await GetApproverActionsWithHttpInfoWithConfigAsync(workflowId, userId, lang, apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get available actions the user can take on an approval as an approver of an an approval workflow. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">Approval workflow ID.</param>
        /// <param name="userId">User account login name (UID recommended).</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ApproverActionsDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverActionsDTO>> GetApproverActionsWithHttpInfoAsync(string workflowId, string userId, string lang = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // The full response is returned for async callers, with no configuration action.
            return await GetApproverActionsWithHttpInfoWithConfigAsync(workflowId, userId, lang, apiVersion, null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Get available actions the user can take on an approval as an approver of an an approval workflow. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">Approval workflow ID.</param>
        /// <param name="userId">User account login name (UID recommended).</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with <see cref="GlobalConfiguration.Instance"/> has been done before calling this method.</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ApproverActionsDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverActionsDTO>> GetApproverActionsWithHttpInfoWithConfigAsync(string workflowId, string userId, string lang = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'workflowId' is set
            if (workflowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'workflowId' when calling ApprovalApi->GetApproverActions");
            // verify the required parameter 'userId' is set
            if (userId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'userId' when calling ApprovalApi->GetApproverActions");

            cyroRel.WF.API.Client.Configuration localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;
            if (configuration != null && localVarConfiguration != null)
            {
                localVarConfiguration = localVarConfiguration.Clone();
                configuration(localVarConfiguration);
            }

            // The options are built after the null checks and the optional clone.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Add impersonation header if UID is provided
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationPrincipal = new WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(impersonationPrincipal));
            }

            // to determine the Path parameter
            localVarRequestOptions.PathParameters.Add("workflowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(workflowId, null)); // path parameter
            // to determine the query parameter
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "userId", userId));
            // lang stays optional. The userId added above is always present.
            if (lang != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "lang", lang));
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty((localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", (localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverActionsDTO>("/api/Approval/wf/{workflowId}/approverActions", localVarRequestOptions, (localVarConfiguration ?? this.Configuration), cancellationToken).ConfigureAwait(false);

            // The factory runs after the awaited GET has returned.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetApproverActions", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get an approval request. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="requestId">ID (Hashed value)  of the approval request (Approval task item).</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <returns>ApproverResultDTO</returns>
        public cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverResultDTO GetApproverRequest(string requestId, string apiVersion = default, string impersonationUid = default)
        {
            // The null check on requestId happens in the WithHttpInfo call.
            cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverResultDTO> localVarResponse = GetApproverRequestWithHttpInfo(requestId, apiVersion, impersonationUid);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get an approval request. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="requestId">ID (Hashed value)  of the approval request (Approval task item).</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <returns>ApiResponse of ApproverResultDTO</returns>
        public cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverResultDTO> GetApproverRequestWithHttpInfo(string requestId, string apiVersion = default, string impersonationUid = default)
        {
            // verify the required parameter 'requestId' is set
            if (requestId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'requestId' when calling ApprovalApi->GetApproverRequest");

            // requestId must match the {requestId} placeholder key added below. For example,
            // requestId r1 gives /api/Approval/req/r1. Only null is rejected, and that rejection
            // is a local 400.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // This GET has no body, so no content types are listed.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Add impersonation header if UID is provided
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                // Impersonation is applied only for a non-empty UID.
                var impersonationPrincipal = new WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(impersonationPrincipal));
            }

            // to determine the Path parameter
            localVarRequestOptions.PathParameters.Add("requestId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(requestId, null)); // path parameter
            // to determine the query parameter
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The key header is sent only when a non-empty key is configured.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverResultDTO>("/api/Approval/req/{requestId}", localVarRequestOptions, this.Configuration);

            // The factory is consulted after the GET; this is the same route SetApproverResponse
            // writes with PUT.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetApproverRequest", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get an approval request. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="requestId">ID (Hashed value)  of the approval request (Approval task item).</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApproverResultDTO</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverResultDTO> GetApproverRequestAsync(string requestId, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // No configuration action is given, so no clone is made.
            return await GetApproverRequestWithConfigAsync(requestId, apiVersion, null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Get an approval request. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="requestId">ID (Hashed value)  of the approval request (Approval task item).</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with <see cref="GlobalConfiguration.Instance"/> has been done before calling this method.</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApproverResultDTO</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverResultDTO> GetApproverRequestWithConfigAsync(string requestId, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Data is the ApproverResultDTO.
            cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverResultDTO> localVarResponse = await GetApproverRequestWithHttpInfoWithConfigAsync(requestId, apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get an approval request. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="requestId">ID (Hashed value)  of the approval request (Approval task item).</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ApproverResultDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverResultDTO>> GetApproverRequestWithHttpInfoAsync(string requestId, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // The HTTP-info async variant runs without per-request configuration.
            return await GetApproverRequestWithHttpInfoWithConfigAsync(requestId, apiVersion, null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Get an approval request. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="requestId">ID (Hashed value)  of the approval request (Approval task item).</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with <see cref="GlobalConfiguration.Instance"/> has been done before calling this method.</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ApproverResultDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverResultDTO>> GetApproverRequestWithHttpInfoWithConfigAsync(string requestId, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'requestId' is set
            if (requestId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'requestId' when calling ApprovalApi->GetApproverRequest");

            cyroRel.WF.API.Client.Configuration localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;
            if (configuration != null && localVarConfiguration != null)
            {
                localVarConfiguration = localVarConfiguration.Clone();
                configuration(localVarConfiguration);
            }

            // A fresh options object is created per call.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Add impersonation header if UID is provided
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationPrincipal = new WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                // The principal reference is serialized into the header.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(impersonationPrincipal));
            }

            // to determine the Path parameter
            localVarRequestOptions.PathParameters.Add("requestId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(requestId, null)); // path parameter
            // to determine the query parameter
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty((localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", (localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverResultDTO>("/api/Approval/req/{requestId}", localVarRequestOptions, (localVarConfiguration ?? this.Configuration), cancellationToken).ConfigureAwait(false);

            // The factory check runs after the awaited GET.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetApproverRequest", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get pending (unfinished) approvals. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userId">User account login name (Optional). If this parameter is not specified or <c>null</c>, the current authenticated user will be used. (optional)</param>
        /// <param name="itemUri"> (optional)</param>
        /// <param name="skip">Number of elements to skip (optional, default to 0)</param>
        /// <param name="take">Number of elements to retrieve. If this parameter is not specified or &#x3D;&lt;0, all elements after &lt;c&gt;skip&lt;/c&gt; will be retrieved. Current maximum is 2000. (optional, default to 0)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <returns>List&lt;ApprovalResultDTO&gt;</returns>
        public List<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO> GetPendingApprovals(string userId = default, string itemUri = default, int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default)
        {
            // No argument is required here, so this call never throws the local 400.
            cyroRel.WF.API.Client.ApiResponse<List<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO>> localVarResponse = GetPendingApprovalsWithHttpInfo(userId, itemUri, skip, take, apiVersion, impersonationUid);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get pending (unfinished) approvals. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userId">User account login name (Optional). If this parameter is not specified or <c>null</c>, the current authenticated user will be used. (optional)</param>
        /// <param name="itemUri"> (optional)</param>
        /// <param name="skip">Number of elements to skip (optional, default to 0)</param>
        /// <param name="take">Number of elements to retrieve. If this parameter is not specified or &#x3D;&lt;0, all elements after &lt;c&gt;skip&lt;/c&gt; will be retrieved. Current maximum is 2000. (optional, default to 0)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <returns>ApiResponse of List&lt;ApprovalResultDTO&gt;</returns>
        public cyroRel.WF.API.Client.ApiResponse<List<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO>> GetPendingApprovalsWithHttpInfo(string userId = default, string itemUri = default, int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default)
        {
            // There are no required-parameter checks, since every filter is optional. Leaving
            // userId null omits it, and by the method's contract the server then uses the
            // authenticated user.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // This GET has no body.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Add impersonation header if UID is provided
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationPrincipal = new WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(impersonationPrincipal));
            }

            // to determine the query parameter
            if (userId != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "userId", userId));
            // itemUri is sent only when non-null, which narrows the list to approvals for that
            // item.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // skip and take are nullable so that "not given" can be told apart from 0. For
            // example, skip 20 with take 10 asks for elements 21 to 30.
            if (skip != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "skip", skip));
            // By the documented contract, a take of 0 or less asks for all elements after skip,
            // and the stated maximum is 2000.
            if (take != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "take", take));
            // api-version is optional, like every other parameter here.
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The key header is added only when a non-empty key is configured.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO>>("/api/Approval/req/pending", localVarRequestOptions, this.Configuration);

            // The factory sees the list response under the name "GetPendingApprovals".
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetPendingApprovals", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get pending (unfinished) approvals. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userId">User account login name (Optional). If this parameter is not specified or <c>null</c>, the current authenticated user will be used. (optional)</param>
        /// <param name="itemUri"> (optional)</param>
        /// <param name="skip">Number of elements to skip (optional, default to 0)</param>
        /// <param name="take">Number of elements to retrieve. If this parameter is not specified or &#x3D;&lt;0, all elements after &lt;c&gt;skip&lt;/c&gt; will be retrieved. Current maximum is 2000. (optional, default to 0)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;ApprovalResultDTO&gt;</returns>
        public async System.Threading.Tasks.Task<List<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO>> GetPendingApprovalsAsync(string userId = default, string itemUri = default, int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // All filters are passed on unchanged, with no configuration action.
            return await GetPendingApprovalsWithConfigAsync(userId, itemUri, skip, take, apiVersion, null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Get pending (unfinished) approvals. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userId">User account login name (Optional). If this parameter is not specified or <c>null</c>, the current authenticated user will be used. (optional)</param>
        /// <param name="itemUri"> (optional)</param>
        /// <param name="skip">Number of elements to skip (optional, default to 0)</param>
        /// <param name="take">Number of elements to retrieve. If this parameter is not specified or &#x3D;&lt;0, all elements after &lt;c&gt;skip&lt;/c&gt; will be retrieved. Current maximum is 2000. (optional, default to 0)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with <see cref="GlobalConfiguration.Instance"/> has been done before calling this method.</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;ApprovalResultDTO&gt;</returns>
        public async System.Threading.Tasks.Task<List<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO>> GetPendingApprovalsWithConfigAsync(string userId = default, string itemUri = default, int? skip = default, int? take = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Data is the deserialized list.
            cyroRel.WF.API.Client.ApiResponse<List<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO>> localVarResponse = await GetPendingApprovalsWithHttpInfoWithConfigAsync(userId, itemUri, skip, take, apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get pending (unfinished) approvals. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userId">User account login name (Optional). If this parameter is not specified or <c>null</c>, the current authenticated user will be used. (optional)</param>
        /// <param name="itemUri"> (optional)</param>
        /// <param name="skip">Number of elements to skip (optional, default to 0)</param>
        /// <param name="take">Number of elements to retrieve. If this parameter is not specified or &#x3D;&lt;0, all elements after &lt;c&gt;skip&lt;/c&gt; will be retrieved. Current maximum is 2000. (optional, default to 0)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;ApprovalResultDTO&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO>>> GetPendingApprovalsWithHttpInfoAsync(string userId = default, string itemUri = default, int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // This returns the full response with the list inside.
            return await GetPendingApprovalsWithHttpInfoWithConfigAsync(userId, itemUri, skip, take, apiVersion, null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Get pending (unfinished) approvals. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userId">User account login name (Optional). If this parameter is not specified or <c>null</c>, the current authenticated user will be used. (optional)</param>
        /// <param name="itemUri"> (optional)</param>
        /// <param name="skip">Number of elements to skip (optional, default to 0)</param>
        /// <param name="take">Number of elements to retrieve. If this parameter is not specified or &#x3D;&lt;0, all elements after &lt;c&gt;skip&lt;/c&gt; will be retrieved. Current maximum is 2000. (optional, default to 0)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with <see cref="GlobalConfiguration.Instance"/> has been done before calling this method.</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;ApprovalResultDTO&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO>>> GetPendingApprovalsWithHttpInfoWithConfigAsync(string userId = default, string itemUri = default, int? skip = default, int? take = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            cyroRel.WF.API.Client.Configuration localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;
            if (configuration != null && localVarConfiguration != null)
            {
                localVarConfiguration = localVarConfiguration.Clone();
                configuration(localVarConfiguration);
            }

            // Nothing is checked before the options are built, since nothing is required.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Add impersonation header if UID is provided
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationPrincipal = new WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(impersonationPrincipal));
            }

            // to determine the query parameter
            if (userId != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "userId", userId));
            // itemUri is optional here too and sent only when non-null.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // skip is sent only when a value is given.
            if (skip != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "skip", skip));
            // take is sent only when a value is given; 0 or less means no limit under the
            // documented contract.
            if (take != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "take", take));
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty((localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", (localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO>>("/api/Approval/req/pending", localVarRequestOptions, (localVarConfiguration ?? this.Configuration), cancellationToken).ConfigureAwait(false);

            // The factory runs after the awaited GET.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetPendingApprovals", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Sets approver response
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="requestId">ID (Hashed value)  of the approval request (Approval task item).</param>
        /// <param name="approverResponseRequestDTO">Approval Response Request</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <returns>bool</returns>
        public bool SetApproverResponse(string requestId, ApproverResponseRequestDTO approverResponseRequestDTO, string apiVersion = default, string impersonationUid = default)
        {
            // The WithHttpInfo call checks both requestId and the DTO for null before sending
            // anything.
            cyroRel.WF.API.Client.ApiResponse<bool> localVarResponse = SetApproverResponseWithHttpInfo(requestId, approverResponseRequestDTO, apiVersion, impersonationUid);
            // Data is the server's bool for the response.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Sets approver response
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="requestId">ID (Hashed value)  of the approval request (Approval task item).</param>
        /// <param name="approverResponseRequestDTO">Approval Response Request</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <returns>ApiResponse of Object(bool)</returns>
        public cyroRel.WF.API.Client.ApiResponse<bool> SetApproverResponseWithHttpInfo(string requestId, ApproverResponseRequestDTO approverResponseRequestDTO, string apiVersion = default, string impersonationUid = default)
        {
            // verify the required parameter 'requestId' is set
            if (requestId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'requestId' when calling ApprovalApi->SetApproverResponse");
            // verify the required parameter 'approverResponseRequestDTO' is set
            if (approverResponseRequestDTO == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'approverResponseRequestDTO' when calling ApprovalApi->SetApproverResponse");

            // Both the ID and the DTO are required. Either one being null throws a local 400, and
            // the PUT is never sent.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // These are the same JSON body types as the other write operations.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/*+json"
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Add impersonation header if UID is provided
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationPrincipal = new WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                // Impersonation lets the response be recorded for the principal named by a
                // non-empty UID.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(impersonationPrincipal));
            }

            // to determine the Path parameter
            localVarRequestOptions.PathParameters.Add("requestId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(requestId, null)); // path parameter
            // to determine the query parameter
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));
            // The DTO becomes the PUT body on the same route that GetApproverRequest reads with
            // GET.
            localVarRequestOptions.Data = approverResponseRequestDTO;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The key header is sent only when a non-empty key is configured.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Put<bool>("/api/Approval/req/{requestId}", localVarRequestOptions, this.Configuration);

            // The factory runs after the PUT, so the response may already be stored on the server
            // when an exception is thrown.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("SetApproverResponse", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Sets approver response
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="requestId">ID (Hashed value)  of the approval request (Approval task item).</param>
        /// <param name="approverResponseRequestDTO">Approval Response Request</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of bool</returns>
        public async System.Threading.Tasks.Task<bool> SetApproverResponseAsync(string requestId, ApproverResponseRequestDTO approverResponseRequestDTO, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // No configuration action is passed, so the shared configuration is used.
            return await SetApproverResponseWithConfigAsync(requestId, approverResponseRequestDTO, apiVersion, null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Sets approver response
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="requestId">ID (Hashed value)  of the approval request (Approval task item).</param>
        /// <param name="approverResponseRequestDTO">Approval Response Request</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with <see cref="GlobalConfiguration.Instance"/> has been done before calling this method.</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of bool</returns>
        public async System.Threading.Tasks.Task<bool> SetApproverResponseWithConfigAsync(string requestId, ApproverResponseRequestDTO approverResponseRequestDTO, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // This unwraps the bool from the full response.
            cyroRel.WF.API.Client.ApiResponse<bool> localVarResponse = await SetApproverResponseWithHttpInfoWithConfigAsync(requestId, approverResponseRequestDTO, apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Sets approver response
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="requestId">ID (Hashed value)  of the approval request (Approval task item).</param>
        /// <param name="approverResponseRequestDTO">Approval Response Request</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> SetApproverResponseWithHttpInfoAsync(string requestId, ApproverResponseRequestDTO approverResponseRequestDTO, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // This is the async HTTP-info variant with no per-request configuration.
            return await SetApproverResponseWithHttpInfoWithConfigAsync(requestId, approverResponseRequestDTO, apiVersion, null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Sets approver response
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="requestId">ID (Hashed value)  of the approval request (Approval task item).</param>
        /// <param name="approverResponseRequestDTO">Approval Response Request</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with <see cref="GlobalConfiguration.Instance"/> has been done before calling this method.</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> SetApproverResponseWithHttpInfoWithConfigAsync(string requestId, ApproverResponseRequestDTO approverResponseRequestDTO, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'requestId' is set
            if (requestId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'requestId' when calling ApprovalApi->SetApproverResponse");
            // verify the required parameter 'approverResponseRequestDTO' is set
            if (approverResponseRequestDTO == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'approverResponseRequestDTO' when calling ApprovalApi->SetApproverResponse");

            cyroRel.WF.API.Client.Configuration localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;
            if (configuration != null && localVarConfiguration != null)
            {
                localVarConfiguration = localVarConfiguration.Clone();
                configuration(localVarConfiguration);
            }

            // The null checks and the optional clone come before any request state is built.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/*+json"
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Add impersonation header if UID is provided
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationPrincipal = new WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(impersonationPrincipal));
            }

            // to determine the Path parameter
            localVarRequestOptions.PathParameters.Add("requestId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(requestId, null)); // path parameter
            // to determine the query parameter
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));
            // The DTO is sent as the PUT body.
            localVarRequestOptions.Data = approverResponseRequestDTO;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty((localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", (localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PutAsync<bool>("/api/Approval/req/{requestId}", localVarRequestOptions, (localVarConfiguration ?? this.Configuration), cancellationToken).ConfigureAwait(false);

            // The factory check runs after the awaited PUT has completed.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("SetApproverResponse", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Start a new Approval workflow. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="newApprovalRequestDTO">DTO for starting a new approval workflow.</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <returns>ApprovalResultDTO</returns>
        public cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO StartNewApproval(NewApprovalRequestDTO newApprovalRequestDTO, string apiVersion = default, string impersonationUid = default)
        {
            // The DTO null check happens in StartNewApprovalWithHttpInfo.
            cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO> localVarResponse = StartNewApprovalWithHttpInfo(newApprovalRequestDTO, apiVersion, impersonationUid);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Start a new Approval workflow. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="newApprovalRequestDTO">DTO for starting a new approval workflow.</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <returns>ApiResponse of ApprovalResultDTO</returns>
        public cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO> StartNewApprovalWithHttpInfo(NewApprovalRequestDTO newApprovalRequestDTO, string apiVersion = default, string impersonationUid = default)
        {
            // verify the required parameter 'newApprovalRequestDTO' is set
            if (newApprovalRequestDTO == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'newApprovalRequestDTO' when calling ApprovalApi->StartNewApproval");

            // Only a null DTO is rejected, with a local 400. There is no path parameter, because
            // the POST goes to the collection route /api/Approval/wf.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // These are the JSON body types the POST accepts.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/*+json"
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Add impersonation header if UID is provided
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationPrincipal = new WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                // A non-empty UID starts the workflow on behalf of that principal.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(impersonationPrincipal));
            }

            // to determine the query parameter
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));
            // The DTO is the POST body. The created workflow comes back as an ApprovalResultDTO.
            localVarRequestOptions.Data = newApprovalRequestDTO;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The key header is sent only when a non-empty key is configured.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO>("/api/Approval/wf", localVarRequestOptions, this.Configuration);

            // The factory runs after the POST, so a thrown exception does not mean the workflow
            // was not created.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("StartNewApproval", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Start a new Approval workflow. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="newApprovalRequestDTO">DTO for starting a new approval workflow.</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApprovalResultDTO</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO> StartNewApprovalAsync(NewApprovalRequestDTO newApprovalRequestDTO, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // The shared configuration is used without a clone.
            return await StartNewApprovalWithConfigAsync(newApprovalRequestDTO, apiVersion, null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Start a new Approval workflow. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="newApprovalRequestDTO">DTO for starting a new approval workflow.</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with <see cref="GlobalConfiguration.Instance"/> has been done before calling this method.</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApprovalResultDTO</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO> StartNewApprovalWithConfigAsync(NewApprovalRequestDTO newApprovalRequestDTO, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Data is the ApprovalResultDTO of the new workflow.
            cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO> localVarResponse = await StartNewApprovalWithHttpInfoWithConfigAsync(newApprovalRequestDTO, apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Start a new Approval workflow. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="newApprovalRequestDTO">DTO for starting a new approval workflow.</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ApprovalResultDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO>> StartNewApprovalWithHttpInfoAsync(NewApprovalRequestDTO newApprovalRequestDTO, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // This is the async HTTP-info call with no configuration action.
            return await StartNewApprovalWithHttpInfoWithConfigAsync(newApprovalRequestDTO, apiVersion, null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Start a new Approval workflow. 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="newApprovalRequestDTO">DTO for starting a new approval workflow.</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with <see cref="GlobalConfiguration.Instance"/> has been done before calling this method.</param>
        /// <param name="impersonationUid">Optional UID of the WorkflowPrincipal to impersonate during WF operations (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ApprovalResultDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO>> StartNewApprovalWithHttpInfoWithConfigAsync(NewApprovalRequestDTO newApprovalRequestDTO, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'newApprovalRequestDTO' is set
            if (newApprovalRequestDTO == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'newApprovalRequestDTO' when calling ApprovalApi->StartNewApproval");

            cyroRel.WF.API.Client.Configuration localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;
            if (configuration != null && localVarConfiguration != null)
            {
                localVarConfiguration = localVarConfiguration.Clone();
                configuration(localVarConfiguration);
            }

            // The options are built after the DTO check and the optional clone.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/*+json"
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Add impersonation header if UID is provided
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationPrincipal = new WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(impersonationPrincipal));
            }

            // to determine the query parameter
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));
            // The DTO is attached as the POST body.
            localVarRequestOptions.Data = newApprovalRequestDTO;

            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty((localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", (localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO>("/api/Approval/wf", localVarRequestOptions, (localVarConfiguration ?? this.Configuration), cancellationToken).ConfigureAwait(false);

            // The factory is consulted only after the awaited POST.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("StartNewApproval", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }
    }
}

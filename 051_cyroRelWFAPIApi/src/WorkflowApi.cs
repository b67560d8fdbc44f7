using cyroRel.WF.Abstractions.DTO;
using cyroRel.WF.Abstractions.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Web;

using System.ComponentModel.DataAnnotations;

using cyroRel.WF.API.Client;
using cyroRel.WF.API.ClientProvider;

namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class WorkflowApi : IWorkflowApi, IWorkflowApiSync, cyroRel.WF.API.Client.IApiAccessor, IWorkflowApiAsync
    {
        /// <summary>
        /// Every constructor overwrites this with Configuration.DefaultExceptionFactory. This
        /// lambda returns null for every call and is only the value the field holds before a
        /// constructor body runs.
        /// </summary>
        private cyroRel.WF.API.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowApi"/> class
        /// using the global configuration
        /// </summary>
        public WorkflowApi() : this((string)null)
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowApi"/> class
        /// </summary>
        public WorkflowApi(String basePath)
        {
            // The parameterless constructor arrives here with basePath null. Its (string) cast
            // selects this overload, because a bare null would match both this and the
            // Configuration overload and would not compile. GlobalConfiguration.Instance is
            // combined with a Configuration that holds only BasePath. How a null BasePath is
            // resolved is left to MergeConfigurations.
            this.Configuration = cyroRel.WF.API.Client.Configuration.MergeConfigurations(
                cyroRel.WF.API.Client.GlobalConfiguration.Instance,
                new cyroRel.WF.API.Client.Configuration { BasePath = basePath }
            );
            // The blocking and async calls get separate ApiClient instances. Both are built from
            // the BasePath read after merging, so a base path set only on GlobalConfiguration
            // still reaches them.
            this.Client = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            // Blocking methods only ever use Client and async methods only use AsynchronousClient.
            // Replacing one property later leaves the other client in place.
            this.AsynchronousClient = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            // This assignment goes through the property setter, so no multicast check runs here.
            this.ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        public WorkflowApi(cyroRel.WF.API.Client.Configuration configuration)
        {
            // The check comes before merging, so null never reaches MergeConfigurations. The
            // parameter name is a string literal and must be kept in step if the parameter is
            // renamed.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // As with the string constructor, the caller's object is combined with
            // GlobalConfiguration.Instance. Configuration then holds whatever MergeConfigurations
            // returns, which need not be the instance passed in.
            this.Configuration = cyroRel.WF.API.Client.Configuration.MergeConfigurations(
                cyroRel.WF.API.Client.GlobalConfiguration.Instance,
                configuration
            );
            // Each ApiClient receives the BasePath string as read at this moment.
            this.Client = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            // Injected or not, each constructor ends with the same default factory. A caller who
            // wants another one assigns ExceptionFactory after construction.
            ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public WorkflowApi(cyroRel.WF.API.Client.ISynchronousClient client, cyroRel.WF.API.Client.IAsynchronousClient asyncClient, cyroRel.WF.API.Client.IReadableConfiguration configuration)
        {
            // All three arguments are required on this path because nothing is built from
            // defaults. The clients and the configuration are stored exactly as given.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // No merge with GlobalConfiguration happens here. The supplied configuration is used
            // on its own, so global settings such as a default API key do not apply unless they
            // are already in it.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
            this.Configuration = configuration;
            // Injected clients still get the default exception factory, the same as the other
            // constructors.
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
            // This reads the current Configuration property. After Configuration is replaced, it
            // can differ from the path the clients were constructed with.
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public cyroRel.WF.API.Client.IReadableConfiguration Configuration { get; set; }

        /// <summary>
        /// Provides a factory method hook for the creation of exceptions.
        /// </summary>
        public cyroRel.WF.API.Client.ExceptionFactory ExceptionFactory
        {
            get
            {
                // A multicast delegate would run every target but return only the last target's
                // result, so an exception built by an earlier target would be lost. The check runs
                // when the property is read, not when it is set. The setter accepts a combined
                // delegate, and the InvalidOperationException appears only the next time an API
                // method reads ExceptionFactory.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // The setter does no validation. Null is allowed, and it makes every API method skip
            // the factory step and return the raw response.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Cancel the pending workflow 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="body">Cancellation reason (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>bool</returns>
        public bool CancelWorkflow(string workflowId, string apiVersion = default, string body = default, string impersonationUid = default)
        {
            // Only the deserialized payload is returned, and status code and headers are dropped.
            // Callers who need them use CancelWorkflowWithHttpInfo.
            var localVarResponse = CancelWorkflowWithHttpInfo(workflowId, apiVersion, body, impersonationUid);
            // On the blocking path, a null workflowId becomes an ApiException with status 400
            // thrown directly from this call, before any request exists.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Cancel the pending workflow 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="body">Cancellation reason (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of bool</returns>
        public cyroRel.WF.API.Client.ApiResponse<bool> CancelWorkflowWithHttpInfo(string workflowId, string apiVersion = default, string body = default, string impersonationUid = default)
        {
            // verify the required parameter 'workflowId' is set
            if (workflowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'workflowId' when calling WorkflowApi->CancelWorkflow");

            // A new RequestOptions per call keeps headers and parameters from leaking between
            // requests. The null check above throws ApiException 400 without anything being sent.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // Cancel sends a body, so a list of accepted body media types is supplied.
            // SelectHeaderContentType chooses from it, and Content-Type is set only when that
            // returns a value.
            String[] _contentTypes = new String[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/*+json"
            };
            // JSON is the only response type requested, for both the bool payload and any error
            // body.
            String[] _accepts = new String[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A null result from the selector means no Content-Type header at all, rather than an
            // empty one.
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);



            // IsNullOrEmpty is used here rather than a null test. Null and an empty uid both send
            // no impersonation header, and the request then goes out under whatever identity the
            // API key and client carry.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var principalRef = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                // The header value is a WorkflowPrincipalRef serialized to JSON, not the bare uid.
                // Newtonsoft takes its JSON property names from that type, so renaming or
                // attributing its UID member changes what the server receives in this header.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(principalRef));
            }

            // The key must match the {workflowId} placeholder in the route template passed to
            // Delete below. The null check above does not reject an empty string, so an empty id
            // still reaches the path.
            localVarRequestOptions.PathParameters.Add("workflowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(workflowId)); // path parameter

            // Only null leaves out api-version. An empty string is still added as a query
            // parameter.
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // The cancellation reason is sent as the body of the DELETE. DisableItemUri and
            // EnableItemUri take their reason as a query parameter instead. A null reason leaves
            // Data null.
            localVarRequestOptions.Data = body;

            // The key is looked up twice, once for the emptiness test and once for the value. A
            // null or empty result sends no X-APIKEY header. This blocking path reads
            // this.Configuration only, so there is no per-call override here.
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Delete<bool>("/api/Workflow/{workflowId}", localVarRequestOptions, this.Configuration);

            // This read of ExceptionFactory runs the multicast check in the getter. If the factory
            // is null, or it returns null, the response is returned unchanged whatever its status,
            // so only the factory decides whether a failed call becomes an exception. The name
            // passed is the operation name, so the WithHttpInfo and async variants all report
            // "CancelWorkflow".
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("CancelWorkflow", localVarResponse);
                // The factory returns an exception object rather than throwing, and this method
                // throws it. Any exception the factory itself throws would pass straight up as
                // well.
                if (_exception != null) throw _exception;
            }

            // The whole response is returned so WithHttpInfo callers can inspect status and
            // headers. CancelWorkflow keeps only Data.
            return localVarResponse;
        }

        /// <summary>
        /// Cancel the pending workflow 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="body">Cancellation reason (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of bool</returns>
        public System.Threading.Tasks.Task<bool> CancelWorkflowAsync(string workflowId, string apiVersion = default, string body = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Null is passed as the configuration callback, so the shared Configuration is used
            // unmodified. The callback sits before impersonationUid in the callee's parameter
            // list, which is why the argument order differs from this method's own.
            return CancelWorkflowWithConfigAsync(workflowId, apiVersion, body, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Cancel the pending workflow 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="body">Cancellation reason (optional)</param>
        /// <param name="configuration">Adjusts a copy of the configuration for this call (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of bool</returns>
        public async System.Threading.Tasks.Task<bool> CancelWorkflowWithConfigAsync(string workflowId, string apiVersion = default, string body = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context. A caller that blocks on this task from such a context therefore does not
            // wait on itself.
            cyroRel.WF.API.Client.ApiResponse<bool> localVarResponse = await CancelWorkflowWithHttpInfoWithConfigAsync(workflowId, apiVersion, body, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            // Only Data is kept. Status and headers are available through
            // CancelWorkflowWithHttpInfoWithConfigAsync.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Cancel the pending workflow 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="body">Cancellation reason (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        public System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> CancelWorkflowWithHttpInfoAsync(string workflowId, string apiVersion = default, string body = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // The task is returned without awaiting. The callee is async, so argument errors still
            // arrive through the task and not as a synchronous throw.
            return CancelWorkflowWithHttpInfoWithConfigAsync(workflowId, apiVersion, body, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Cancel the pending workflow 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="body">Cancellation reason (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> CancelWorkflowWithHttpInfoWithConfigAsync(string workflowId, string apiVersion = default, string body = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'workflowId' is set
            if (workflowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'workflowId' when calling WorkflowApi->CancelWorkflow");

            // This method is async, so the missing-workflowId ApiException above goes into the
            // returned task and surfaces on await, not at the call site. Without a callback, the
            // shared Configuration object is used as it is.
            cyroRel.WF.API.Client.IReadableConfiguration localVarConfiguration = this.Configuration;
            if (configuration != null && localVarConfiguration is cyroRel.WF.API.Client.Configuration localVarBaseConfiguration)
            {
                // The callback receives the object returned by Clone rather than the shared
                // Configuration. What it sets is read below for this request's API key and is
                // passed to the async client, instead of being applied to this.Configuration
                // directly.
                localVarConfiguration = localVarBaseConfiguration = localVarBaseConfiguration.Clone();
                configuration(localVarBaseConfiguration);
            }

            // Options are built only after the configuration is settled, so the callback has
            // already run when headers are added.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // This is the same body media type list as the blocking CancelWorkflow. The two paths
            // must stay alike, or sync and async requests would differ.
            String[] _contentTypes = new String[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/*+json"
            };
            String[] _accepts = new String[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);



            // This is the same empty-string rule as the blocking path. No header is sent unless
            // impersonationUid has at least one character.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var principalRef = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(principalRef));
            }

            // The key matches the {workflowId} placeholder in the route passed to DeleteAsync
            // below.
            localVarRequestOptions.PathParameters.Add("workflowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(workflowId)); // path parameter

            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // The reason again travels as the DELETE body. Null leaves the request without a body
            // value.
            localVarRequestOptions.Data = body;

            // The key is read from the per-call configuration. A callback can therefore supply or
            // replace X-APIKEY for this one request without touching the shared settings.
            if (!string.IsNullOrEmpty(localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.DeleteAsync<bool>("/api/Workflow/{workflowId}", localVarRequestOptions, localVarConfiguration, cancellationToken).ConfigureAwait(false);

            // The factory receives the same operation name as on the blocking path, so it cannot
            // tell sync and async calls apart by name.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("CancelWorkflow", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Callers of CancelWorkflowWithConfigAsync take Data from this response. Status and
            // headers stay only with the WithHttpInfo forms.
            return localVarResponse;
        }

        /// <summary>
        /// Disable specific itemUri, to make the hook not producing new workflows 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="itemUri">Item blueprint identifier (optional)</param>
        /// <param name="reason">Reason text (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>bool</returns>
        public bool DisableItemUri(string workflowId, string itemUri = default, string reason = default, string apiVersion = default, string impersonationUid = default)
        {
            // workflowId is required. itemUri and reason are optional and are forwarded as null
            // when left out.
            var localVarResponse = DisableItemUriWithHttpInfo(workflowId, itemUri, reason, apiVersion, impersonationUid);
            // Only the bool payload is returned, so a caller cannot tell an HTTP status from this
            // value alone.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Disable specific itemUri, to make the hook not producing new workflows 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="itemUri">Item blueprint identifier (optional)</param>
        /// <param name="reason">Reason text (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of bool</returns>
        public cyroRel.WF.API.Client.ApiResponse<bool> DisableItemUriWithHttpInfo(string workflowId, string itemUri = default, string reason = default, string apiVersion = default, string impersonationUid = default)
        {
            // verify the required parameter 'workflowId' is set
            if (workflowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'workflowId' when calling WorkflowApi->DisableItemUri");

            // Unlike CancelWorkflow, this call sends no body. itemUri and reason both go in the
            // query string.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // The list is empty because there is no body to describe, so there is nothing for
            // SelectHeaderContentType to choose from.
            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);



            // The impersonation rule matches every other operation. Null and empty both send no
            // header.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var principalRef = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(principalRef));
            }

            // The workflowId path value is checked for null above but not for empty.
            localVarRequestOptions.PathParameters.Add("workflowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(workflowId)); // path parameter

            // Each optional value is added only when non-null. With itemUri null, the request
            // names no item and carries only workflowId in the path.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // The reason text travels in the URL rather than a body, so long text lengthens the
            // query string.
            if (reason != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "reason", reason));
            // Like every optional value here, api-version is omitted only when null. An empty
            // string is still sent.
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // The blocking path reads the key from this.Configuration, the same as the other
            // blocking operations.
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Patch<bool>("/api/Workflow/{workflowId}/itemUri/disable", localVarRequestOptions, this.Configuration);

            // "DisableItemUri" is the operation name the factory receives from both the blocking
            // and async disable paths.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("DisableItemUri", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // This is the full response with status and headers. DisableItemUri keeps only Data.
            return localVarResponse;
        }

        /// <summary>
        /// Disable specific itemUri, to make the hook not producing new workflows 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="itemUri">Item blueprint identifier (optional)</param>
        /// <param name="reason">Reason text (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of bool</returns>
        public System.Threading.Tasks.Task<bool> DisableItemUriAsync(string workflowId, string itemUri = default, string reason = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // A null configuration callback means the shared Configuration is used as is.
            return DisableItemUriWithConfigAsync(workflowId, itemUri, reason, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Disable specific itemUri, to make the hook not producing new workflows 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="itemUri">Item blueprint identifier (optional)</param>
        /// <param name="reason">Reason text (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of bool</returns>
        public async System.Threading.Tasks.Task<bool> DisableItemUriWithConfigAsync(string workflowId, string itemUri = default, string reason = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) applies here as in the other async wrappers.
            cyroRel.WF.API.Client.ApiResponse<bool> localVarResponse = await DisableItemUriWithHttpInfoWithConfigAsync(workflowId, itemUri, reason, apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Disable specific itemUri, to make the hook not producing new workflows 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="itemUri">Item blueprint identifier (optional)</param>
        /// <param name="reason">Reason text (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        public System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> DisableItemUriWithHttpInfoAsync(string workflowId, string itemUri = default, string reason = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // The task is returned unawaited. Argument errors from the async callee arrive through
            // it.
            return DisableItemUriWithHttpInfoWithConfigAsync(workflowId, itemUri, reason, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Disable specific itemUri, to make the hook not producing new workflows 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="itemUri">Item blueprint identifier (optional)</param>
        /// <param name="reason">Reason text (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> DisableItemUriWithHttpInfoWithConfigAsync(string workflowId, string itemUri = default, string reason = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'workflowId' is set
            if (workflowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'workflowId' when calling WorkflowApi->DisableItemUri");

            // Without a callback this is the shared Configuration object itself. The
            // missing-workflowId exception above goes into the task, not to the caller directly.
            cyroRel.WF.API.Client.IReadableConfiguration localVarConfiguration = this.Configuration;
            if (configuration != null && localVarConfiguration is cyroRel.WF.API.Client.Configuration localVarBaseConfiguration)
            {
                // The callback gets the cloned object, so its changes are read for this request
                // instead of being applied to this.Configuration directly.
                localVarConfiguration = localVarBaseConfiguration = localVarBaseConfiguration.Clone();
                configuration(localVarBaseConfiguration);
            }

            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // The list is empty because no body is sent, matching the blocking disable path.
            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);



            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var principalRef = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(principalRef));
            }

            // The key must match {workflowId} in the route given to PatchAsync below.
            localVarRequestOptions.PathParameters.Add("workflowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(workflowId)); // path parameter

            // This is the same null-only filtering as the blocking path, so sync and async produce
            // the same query for the same arguments.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (reason != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "reason", reason));
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // The per-call configuration supplies the key, so a callback can change X-APIKEY for
            // this request.
            if (!string.IsNullOrEmpty(localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PatchAsync<bool>("/api/Workflow/{workflowId}/itemUri/disable", localVarRequestOptions, localVarConfiguration, cancellationToken).ConfigureAwait(false);

            // The factory decides whether a non-success status becomes an exception. A null result
            // returns the response as it is.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("DisableItemUri", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Enable back specific itemUri 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="itemUri">Item blueprint identifier (optional)</param>
        /// <param name="reason">Reason text (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>bool</returns>
        public bool EnableItemUri(string workflowId, string itemUri = default, string reason = default, string apiVersion = default, string impersonationUid = default)
        {
            // Parameters and query shape mirror DisableItemUri, and only the route's last segment
            // differs. A change to one parameter list needs the same change in the other to keep
            // the pair in step.
            var localVarResponse = EnableItemUriWithHttpInfo(workflowId, itemUri, reason, apiVersion, impersonationUid);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Enable back specific itemUri 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="itemUri">Item blueprint identifier (optional)</param>
        /// <param name="reason">Reason text (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of bool</returns>
        public cyroRel.WF.API.Client.ApiResponse<bool> EnableItemUriWithHttpInfo(string workflowId, string itemUri = default, string reason = default, string apiVersion = default, string impersonationUid = default)
        {
            // verify the required parameter 'workflowId' is set
            if (workflowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'workflowId' when calling WorkflowApi->EnableItemUri");

            // This call has no body. itemUri, reason and api-version are all query parameters.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // The list is empty for the same reason as in DisableItemUri: there is nothing to send
            // as content.
            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);



            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var principalRef = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(principalRef));
            }

            // The workflowId path value is null-checked above. An empty string is not rejected.
            localVarRequestOptions.PathParameters.Add("workflowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(workflowId)); // path parameter

            // When itemUri is null, the query names no item. Only non-null values are added.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (reason != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "reason", reason));
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // The blocking path uses this.Configuration for the key, with no per-call override.
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Patch<bool>("/api/Workflow/{workflowId}/itemUri/enable", localVarRequestOptions, this.Configuration);

            // "EnableItemUri" is passed so the factory can tell this operation from its disable
            // counterpart, which shares the same query shape.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("EnableItemUri", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Enable back specific itemUri 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="itemUri">Item blueprint identifier (optional)</param>
        /// <param name="reason">Reason text (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of bool</returns>
        public System.Threading.Tasks.Task<bool> EnableItemUriAsync(string workflowId, string itemUri = default, string reason = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Null is passed for the configuration callback, so the shared Configuration is used.
            return EnableItemUriWithConfigAsync(workflowId, itemUri, reason, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Enable back specific itemUri 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="itemUri">Item blueprint identifier (optional)</param>
        /// <param name="reason">Reason text (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of bool</returns>
        public async System.Threading.Tasks.Task<bool> EnableItemUriWithConfigAsync(string workflowId, string itemUri = default, string reason = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) applies here as elsewhere. Only Data is returned.
            cyroRel.WF.API.Client.ApiResponse<bool> localVarResponse = await EnableItemUriWithHttpInfoWithConfigAsync(workflowId, itemUri, reason, apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Enable back specific itemUri 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="itemUri">Item blueprint identifier (optional)</param>
        /// <param name="reason">Reason text (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        public System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> EnableItemUriWithHttpInfoAsync(string workflowId, string itemUri = default, string reason = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // The task is returned directly, and argument errors surface from it on await.
            return EnableItemUriWithHttpInfoWithConfigAsync(workflowId, itemUri, reason, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Enable back specific itemUri 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="itemUri">Item blueprint identifier (optional)</param>
        /// <param name="reason">Reason text (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> EnableItemUriWithHttpInfoWithConfigAsync(string workflowId, string itemUri = default, string reason = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'workflowId' is set
            if (workflowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'workflowId' when calling WorkflowApi->EnableItemUri");

            // With no callback, the shared object is used unchanged. A null workflowId has already
            // faulted the task above.
            cyroRel.WF.API.Client.IReadableConfiguration localVarConfiguration = this.Configuration;
            if (configuration != null && localVarConfiguration is cyroRel.WF.API.Client.Configuration localVarBaseConfiguration)
            {
                // The callback works on the clone, and only this request reads from it.
                localVarConfiguration = localVarBaseConfiguration = localVarBaseConfiguration.Clone();
                configuration(localVarBaseConfiguration);
            }

            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // The list is empty because enable takes no body.
            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);



            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var principalRef = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(principalRef));
            }

            // The key matches {workflowId} in the route given to PatchAsync below.
            localVarRequestOptions.PathParameters.Add("workflowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(workflowId)); // path parameter

            // The query values are the same as on the blocking path and are added only when
            // non-null.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (reason != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "reason", reason));
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // The key comes from the per-call configuration when a callback was given.
            if (!string.IsNullOrEmpty(localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PatchAsync<bool>("/api/Workflow/{workflowId}/itemUri/enable", localVarRequestOptions, localVarConfiguration, cancellationToken).ConfigureAwait(false);

            // The same "EnableItemUri" name is given to the factory as on the blocking path.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("EnableItemUri", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Returns list of available workflows 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="lang"> (optional)</param>
        /// <param name="requiresParameters"> (optional)</param>
        /// <param name="itemUri"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>List&lt;AvailableWorkflowResultDTO&gt;</returns>
        public List<AvailableWorkflowResultDTO> GetAvailableWorkflows(string lang = default, bool? requiresParameters = default, string itemUri = default, string apiVersion = default, string impersonationUid = default)
        {
            // There are no required parameters, so every argument may be left out. Only the list
            // payload is returned.
            var localVarResponse = GetAvailableWorkflowsWithHttpInfo(lang, requiresParameters, itemUri, apiVersion, impersonationUid);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Returns list of available workflows 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="lang"> (optional)</param>
        /// <param name="requiresParameters"> (optional)</param>
        /// <param name="itemUri"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of List&lt;AvailableWorkflowResultDTO&gt;</returns>
        public cyroRel.WF.API.Client.ApiResponse<List<AvailableWorkflowResultDTO>> GetAvailableWorkflowsWithHttpInfo(string lang = default, bool? requiresParameters = default, string itemUri = default, string apiVersion = default, string impersonationUid = default)
        {
            // Nothing is validated before building the request. With all arguments null, no query
            // parameters are added at all.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // The list is empty because a GET sends no body here.
            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);



            // The impersonation header is set only for a non-empty uid, as in every operation.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var principalRef = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(principalRef));
            }
            // lang is added only when given. Without it, the server's own default applies.
            if (lang != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "lang", lang));
            // requiresParameters is a bool? that is compared to null. Null leaves out the filter,
            // while false is sent as an explicit value, so false and unset are different requests.
            if (requiresParameters != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "requiresParameters", requiresParameters));
            // itemUri is an optional filter here, unlike the path-bound workflowId of other calls.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // The key is read from this.Configuration on the blocking path.
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<AvailableWorkflowResultDTO>>("/api/Workflow/list", localVarRequestOptions, this.Configuration);

            // The factory is consulted after the GET returns, with the name
            // "GetAvailableWorkflows".
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetAvailableWorkflows", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full response is returned. GetAvailableWorkflows keeps only the list.
            return localVarResponse;
        }

        /// <summary>
        /// Returns list of available workflows 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="lang"> (optional)</param>
        /// <param name="requiresParameters"> (optional)</param>
        /// <param name="itemUri"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;AvailableWorkflowResultDTO&gt;</returns>
        public System.Threading.Tasks.Task<List<AvailableWorkflowResultDTO>> GetAvailableWorkflowsAsync(string lang = default, bool? requiresParameters = default, string itemUri = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Null is passed for the configuration callback, so the shared settings are used.
            return GetAvailableWorkflowsWithConfigAsync(lang, requiresParameters, itemUri, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Returns list of available workflows 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="lang"> (optional)</param>
        /// <param name="requiresParameters"> (optional)</param>
        /// <param name="itemUri"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;AvailableWorkflowResultDTO&gt;</returns>
        public async System.Threading.Tasks.Task<List<AvailableWorkflowResultDTO>> GetAvailableWorkflowsWithConfigAsync(string lang = default, bool? requiresParameters = default, string itemUri = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) keeps the continuation off the caller's context.
            cyroRel.WF.API.Client.ApiResponse<List<AvailableWorkflowResultDTO>> localVarResponse = await GetAvailableWorkflowsWithHttpInfoWithConfigAsync(lang, requiresParameters, itemUri, apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Returns list of available workflows 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="lang"> (optional)</param>
        /// <param name="requiresParameters"> (optional)</param>
        /// <param name="itemUri"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;AvailableWorkflowResultDTO&gt;)</returns>
        public System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<AvailableWorkflowResultDTO>>> GetAvailableWorkflowsWithHttpInfoAsync(string lang = default, bool? requiresParameters = default, string itemUri = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // The task is returned unawaited. This operation has no argument checks, so nothing
            // fails before the request.
            return GetAvailableWorkflowsWithHttpInfoWithConfigAsync(lang, requiresParameters, itemUri, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Returns list of available workflows 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="lang"> (optional)</param>
        /// <param name="requiresParameters"> (optional)</param>
        /// <param name="itemUri"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;AvailableWorkflowResultDTO&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<AvailableWorkflowResultDTO>>> GetAvailableWorkflowsWithHttpInfoWithConfigAsync(string lang = default, bool? requiresParameters = default, string itemUri = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // There is no required-parameter check in this operation, so the configuration step is
            // the first thing that runs.
            cyroRel.WF.API.Client.IReadableConfiguration localVarConfiguration = this.Configuration;
            if (configuration != null && localVarConfiguration is cyroRel.WF.API.Client.Configuration localVarBaseConfiguration)
            {
                // The callback edits the clone, and this request reads its settings from it.
                localVarConfiguration = localVarBaseConfiguration = localVarBaseConfiguration.Clone();
                configuration(localVarBaseConfiguration);
            }

            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // The list is empty because a GET sends no body.
            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);



            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var principalRef = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(principalRef));
            }

            // The query values and their null rule are the same as on the blocking path.
            if (lang != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "lang", lang));
            // Null leaves out requiresParameters, while true and false are both sent.
            if (requiresParameters != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "requiresParameters", requiresParameters));
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // The key comes from the per-call configuration.
            if (!string.IsNullOrEmpty(localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<AvailableWorkflowResultDTO>>("/api/Workflow/list", localVarRequestOptions, localVarConfiguration, cancellationToken).ConfigureAwait(false);

            // "GetAvailableWorkflows" is given to the factory from the async path too.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetAvailableWorkflows", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get the information about single pending workflow 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>PendingUserWorkflowResultDTO</returns>
        public PendingUserWorkflowResultDTO GetPendingWorkflow(string workflowId, string lang = default, string apiVersion = default, string impersonationUid = default)
        {
            // workflowId is required. lang and apiVersion are optional.
            var localVarResponse = GetPendingWorkflowWithHttpInfo(workflowId, lang, apiVersion, impersonationUid);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get the information about single pending workflow 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of PendingUserWorkflowResultDTO</returns>
        public cyroRel.WF.API.Client.ApiResponse<PendingUserWorkflowResultDTO> GetPendingWorkflowWithHttpInfo(string workflowId, string lang = default, string apiVersion = default, string impersonationUid = default)
        {
            // verify the required parameter 'workflowId' is set
            if (workflowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'workflowId' when calling WorkflowApi->GetPendingWorkflow");

            // The route is the same one CancelWorkflow uses, and the HTTP verb is all that
            // separates reading a pending workflow (GET) from cancelling it (DELETE).
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // The list is empty because a GET sends no body.
            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);



            // The impersonation header follows the non-empty rule.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var principalRef = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(principalRef));
            }

            // The key must match {workflowId} in the route given to Get below. An empty id passes
            // the null check.
            localVarRequestOptions.PathParameters.Add("workflowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(workflowId)); // path parameter

            // lang is added only when non-null.
            if (lang != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "lang", lang));
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // The key is read from this.Configuration on the blocking path.
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<PendingUserWorkflowResultDTO>("/api/Workflow/{workflowId}", localVarRequestOptions, this.Configuration);

            // The factory receives "GetPendingWorkflow", singular, which is distinct from the list
            // operation "GetPendingWorkflows".
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetPendingWorkflow", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full response is returned. GetPendingWorkflow keeps only the DTO.
            return localVarResponse;
        }

        /// <summary>
        /// Get the information about single pending workflow 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of PendingUserWorkflowResultDTO</returns>
        public System.Threading.Tasks.Task<PendingUserWorkflowResultDTO> GetPendingWorkflowAsync(string workflowId, string lang = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Null is passed for the configuration callback, so the shared Configuration is used.
            return GetPendingWorkflowWithConfigAsync(workflowId, lang, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Get the information about single pending workflow 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of PendingUserWorkflowResultDTO</returns>
        public async System.Threading.Tasks.Task<PendingUserWorkflowResultDTO> GetPendingWorkflowWithConfigAsync(string workflowId, string lang = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) applies. Only Data is kept.
            cyroRel.WF.API.Client.ApiResponse<PendingUserWorkflowResultDTO> localVarResponse = await GetPendingWorkflowWithHttpInfoWithConfigAsync(workflowId, lang, apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get the information about single pending workflow 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (PendingUserWorkflowResultDTO)</returns>
        public System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<PendingUserWorkflowResultDTO>> GetPendingWorkflowWithHttpInfoAsync(string workflowId, string lang = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // The task is returned directly, so a null workflowId surfaces when it is awaited.
            return GetPendingWorkflowWithHttpInfoWithConfigAsync(workflowId, lang, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Get the information about single pending workflow 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (PendingUserWorkflowResultDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<PendingUserWorkflowResultDTO>> GetPendingWorkflowWithHttpInfoWithConfigAsync(string workflowId, string lang = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'workflowId' is set
            if (workflowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'workflowId' when calling WorkflowApi->GetPendingWorkflow");

            // With no callback, this is the shared object. The null check above has already
            // faulted the task if workflowId was missing.
            cyroRel.WF.API.Client.IReadableConfiguration localVarConfiguration = this.Configuration;
            if (configuration != null && localVarConfiguration is cyroRel.WF.API.Client.Configuration localVarBaseConfiguration)
            {
                // The callback's changes land on the clone, and this request reads from it.
                localVarConfiguration = localVarBaseConfiguration = localVarBaseConfiguration.Clone();
                configuration(localVarBaseConfiguration);
            }

            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // The list is empty because no body is sent.
            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);



            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var principalRef = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(principalRef));
            }

            // The key matches {workflowId} in the route given to GetAsync below.
            localVarRequestOptions.PathParameters.Add("workflowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(workflowId)); // path parameter

            // lang and api-version are each added only when non-null.
            if (lang != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "lang", lang));
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // The key comes from the per-call configuration.
            if (!string.IsNullOrEmpty(localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<PendingUserWorkflowResultDTO>("/api/Workflow/{workflowId}", localVarRequestOptions, localVarConfiguration, cancellationToken).ConfigureAwait(false);

            // The same operation name is used as on the blocking path.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetPendingWorkflow", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get the information about the pending workflows 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="lang"> (optional)</param>
        /// <param name="userId"> (optional)</param>
        /// <param name="itemUri">Filter for specific itemUri (optional)</param>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>List&lt;PendingUserWorkflowResultDTO&gt;</returns>
        public List<PendingUserWorkflowResultDTO> GetPendingWorkflows(string lang = default, string userId = default, string itemUri = default, int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default)
        {
            // All filters are optional. skip and take are forwarded as given, including zero.
            var localVarResponse = GetPendingWorkflowsWithHttpInfo(lang, userId, itemUri, skip, take, apiVersion, impersonationUid);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get the information about the pending workflows 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="lang"> (optional)</param>
        /// <param name="userId"> (optional)</param>
        /// <param name="itemUri">Filter for specific itemUri (optional)</param>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of List&lt;PendingUserWorkflowResultDTO&gt;</returns>
        public cyroRel.WF.API.Client.ApiResponse<List<PendingUserWorkflowResultDTO>> GetPendingWorkflowsWithHttpInfo(string lang = default, string userId = default, string itemUri = default, int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default)
        {
            // Nothing is required, so no checks run. With every argument null, the request carries
            // no query parameters.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // The list is empty because a GET sends no body.
            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);



            // The impersonation header is added only for a non-empty uid.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var principalRef = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(principalRef));
            }
            // lang is added only when non-null.
            if (lang != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "lang", lang));
            // userId is optional here, unlike GetWorkflowActions, where it is required and always
            // sent.
            if (userId != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "userId", userId));
            // itemUri narrows the list only when given.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // skip and take are compared with null, not zero, so skip 0 and take 0 are both sent.
            // For example, skip 20 and take 10 add skip=20 and take=10 to the query, which under
            // Skip/Take semantics means items 21 to 30.
            if (skip != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "skip", skip));
            // take is sent only when non-null. Left null, the page size is the server's choice.
            if (take != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "take", take));
            // api-version is added last, and only when non-null.
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // The key is read from this.Configuration on the blocking path.
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<PendingUserWorkflowResultDTO>>("/api/Workflow/pending", localVarRequestOptions, this.Configuration);

            // The factory receives "GetPendingWorkflows" for the list call.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetPendingWorkflows", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full response is returned. GetPendingWorkflows keeps only the list.
            return localVarResponse;
        }

        /// <summary>
        /// Get the information about the pending workflows 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="lang"> (optional)</param>
        /// <param name="userId"> (optional)</param>
        /// <param name="itemUri">Filter for specific itemUri (optional)</param>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;PendingUserWorkflowResultDTO&gt;</returns>
        public System.Threading.Tasks.Task<List<PendingUserWorkflowResultDTO>> GetPendingWorkflowsAsync(string lang = default, string userId = default, string itemUri = default, int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Null is passed for the configuration callback, and the argument order places it
            // before impersonationUid.
            return GetPendingWorkflowsWithConfigAsync(lang, userId, itemUri, skip, take, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Get the information about the pending workflows 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="lang"> (optional)</param>
        /// <param name="userId"> (optional)</param>
        /// <param name="itemUri">Filter for specific itemUri (optional)</param>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;PendingUserWorkflowResultDTO&gt;</returns>
        public async System.Threading.Tasks.Task<List<PendingUserWorkflowResultDTO>> GetPendingWorkflowsWithConfigAsync(string lang = default, string userId = default, string itemUri = default, int? skip = default, int? take = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) applies. Only Data is returned.
            cyroRel.WF.API.Client.ApiResponse<List<PendingUserWorkflowResultDTO>> localVarResponse = await GetPendingWorkflowsWithHttpInfoWithConfigAsync(lang, userId, itemUri, skip, take, apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get the information about the pending workflows 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="lang"> (optional)</param>
        /// <param name="userId"> (optional)</param>
        /// <param name="itemUri">Filter for specific itemUri (optional)</param>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;PendingUserWorkflowResultDTO&gt;)</returns>
        public System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<PendingUserWorkflowResultDTO>>> GetPendingWorkflowsWithHttpInfoAsync(string lang = default, string userId = default, string itemUri = default, int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // The task is returned directly. No argument checks exist in this operation.
            return GetPendingWorkflowsWithHttpInfoWithConfigAsync(lang, userId, itemUri, skip, take, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Get the information about the pending workflows 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="lang"> (optional)</param>
        /// <param name="userId"> (optional)</param>
        /// <param name="itemUri">Filter for specific itemUri (optional)</param>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;PendingUserWorkflowResultDTO&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<PendingUserWorkflowResultDTO>>> GetPendingWorkflowsWithHttpInfoWithConfigAsync(string lang = default, string userId = default, string itemUri = default, int? skip = default, int? take = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Nothing is validated first. The configuration is settled before any options are
            // built.
            cyroRel.WF.API.Client.IReadableConfiguration localVarConfiguration = this.Configuration;
            if (configuration != null && localVarConfiguration is cyroRel.WF.API.Client.Configuration localVarBaseConfiguration)
            {
                // The callback works on the clone, which this request alone reads.
                localVarConfiguration = localVarBaseConfiguration = localVarBaseConfiguration.Clone();
                configuration(localVarBaseConfiguration);
            }

            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // The list is empty because the GET sends no body.
            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);



            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var principalRef = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(principalRef));
            }
            // The query values and null rules are the same as on the blocking path, so both
            // produce the same URL for the same arguments.
            if (lang != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "lang", lang));
            if (userId != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "userId", userId));
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Zero is still sent, because only null is skipped.
            if (skip != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "skip", skip));
            if (take != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "take", take));
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // The key comes from the per-call configuration.
            if (!string.IsNullOrEmpty(localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<PendingUserWorkflowResultDTO>>("/api/Workflow/pending", localVarRequestOptions, localVarConfiguration, cancellationToken).ConfigureAwait(false);

            // The factory receives the same name as the blocking path.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetPendingWorkflows", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get the information about the specific workflow action 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="userId">User identifier</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>List&lt;WorkflowAction&gt;</returns>
        public List<WorkflowAction> GetWorkflowActions(string workflowId, string userId, string lang = default, string apiVersion = default, string impersonationUid = default)
        {
            // workflowId and userId are both required here. lang and apiVersion are optional.
            var localVarResponse = GetWorkflowActionsWithHttpInfo(workflowId, userId, lang, apiVersion, impersonationUid);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get the information about the specific workflow action 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="userId">User identifier</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of List&lt;WorkflowAction&gt;</returns>
        public cyroRel.WF.API.Client.ApiResponse<List<WorkflowAction>> GetWorkflowActionsWithHttpInfo(string workflowId, string userId, string lang = default, string apiVersion = default, string impersonationUid = default)
        {
            // verify the required parameter 'workflowId' is set
            if (workflowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'workflowId' when calling WorkflowApi->GetWorkflowActions");
            // verify the required parameter 'userId' is set
            if (userId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'userId' when calling WorkflowApi->GetWorkflowActions");

            // Both required values are checked before anything is built. If both are missing, the
            // workflowId message is the one reported, because that check comes first.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // The list is empty because a GET sends no body.
            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);



            // The impersonation header follows the non-empty rule.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var principalRef = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(principalRef));
            }

            // The key must match {workflowId} in the route given to Get below.
            localVarRequestOptions.PathParameters.Add("workflowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(workflowId)); // path parameter
            // There is no null guard, because userId was rejected above when null, so userId
            // always appears in the query. An empty string is still sent.
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "userId", userId));
            // lang is added only when non-null.
            if (lang != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "lang", lang));
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // The key is read from this.Configuration on the blocking path.
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<WorkflowAction>>("/api/Workflow/{workflowId}/actions", localVarRequestOptions, this.Configuration);

            // The factory receives "GetWorkflowActions".
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetWorkflowActions", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full response is returned. GetWorkflowActions keeps only the list.
            return localVarResponse;
        }

        /// <summary>
        /// Get the information about the specific workflow action 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="userId">User identifier</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;WorkflowAction&gt;</returns>
        public System.Threading.Tasks.Task<List<WorkflowAction>> GetWorkflowActionsAsync(string workflowId, string userId, string lang = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Null is passed for the configuration callback.
            return GetWorkflowActionsWithConfigAsync(workflowId, userId, lang, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Get the information about the specific workflow action 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="userId">User identifier</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;WorkflowAction&gt;</returns>
        public async System.Threading.Tasks.Task<List<WorkflowAction>> GetWorkflowActionsWithConfigAsync(string workflowId, string userId, string lang = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) applies. Only Data is kept.
            cyroRel.WF.API.Client.ApiResponse<List<WorkflowAction>> localVarResponse = await GetWorkflowActionsWithHttpInfoWithConfigAsync(workflowId, userId, lang, apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get the information about the specific workflow action 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="userId">User identifier</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;WorkflowAction&gt;)</returns>
        public System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<WorkflowAction>>> GetWorkflowActionsWithHttpInfoAsync(string workflowId, string userId, string lang = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // The task is returned unawaited, so either missing-argument ApiException surfaces
            // from it.
            return GetWorkflowActionsWithHttpInfoWithConfigAsync(workflowId, userId, lang, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Get the information about the specific workflow action 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="userId">User identifier</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;WorkflowAction&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<WorkflowAction>>> GetWorkflowActionsWithHttpInfoWithConfigAsync(string workflowId, string userId, string lang = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'workflowId' is set
            if (workflowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'workflowId' when calling WorkflowApi->GetWorkflowActions");
            // verify the required parameter 'userId' is set
            if (userId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'userId' when calling WorkflowApi->GetWorkflowActions");

            // Both null checks above have already run, and their exceptions go into the returned
            // task.
            cyroRel.WF.API.Client.IReadableConfiguration localVarConfiguration = this.Configuration;
            if (configuration != null && localVarConfiguration is cyroRel.WF.API.Client.Configuration localVarBaseConfiguration)
            {
                // The callback changes the clone only for this request.
                localVarConfiguration = localVarBaseConfiguration = localVarBaseConfiguration.Clone();
                configuration(localVarBaseConfiguration);
            }

            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // The list is empty because no body is sent.
            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);



            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var principalRef = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(principalRef));
            }

            // The key matches {workflowId} in the route given to GetAsync below.
            localVarRequestOptions.PathParameters.Add("workflowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(workflowId)); // path parameter
            // userId is sent unconditionally, as on the blocking path, since null was rejected
            // above.
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "userId", userId));
            if (lang != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "lang", lang));
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // The key comes from the per-call configuration.
            if (!string.IsNullOrEmpty(localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<WorkflowAction>>("/api/Workflow/{workflowId}/actions", localVarRequestOptions, localVarConfiguration, cancellationToken).ConfigureAwait(false);

            // The same operation name is used as on the blocking path.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetWorkflowActions", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get the information about the workflow strings 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>Dictionary&lt;string, WorkflowString&gt;</returns>
        public Dictionary<string, WorkflowString> GetWorkflowStrings(string workflowId, string lang = default, string apiVersion = default, string impersonationUid = default)
        {
            // The result maps string keys to WorkflowString values, as deserialized from the
            // response.
            var localVarResponse = GetWorkflowStringsWithHttpInfo(workflowId, lang, apiVersion, impersonationUid);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get the information about the workflow strings 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, WorkflowString&gt;</returns>
        public cyroRel.WF.API.Client.ApiResponse<Dictionary<string, WorkflowString>> GetWorkflowStringsWithHttpInfo(string workflowId, string lang = default, string apiVersion = default, string impersonationUid = default)
        {
            // verify the required parameter 'workflowId' is set
            if (workflowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'workflowId' when calling WorkflowApi->GetWorkflowStrings");

            // Only workflowId is required. The null check above throws before this point.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // The list is empty because a GET sends no body.
            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);



            // The impersonation header is added only for a non-empty uid.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var principalRef = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(principalRef));
            }

            // The key must match {workflowId} in the route given to Get below.
            localVarRequestOptions.PathParameters.Add("workflowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(workflowId)); // path parameter

            // lang is added only when non-null.
            if (lang != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "lang", lang));
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // The key is read from this.Configuration on the blocking path.
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<Dictionary<string, WorkflowString>>("/api/Workflow/{workflowId}/strings", localVarRequestOptions, this.Configuration);

            // The factory receives "GetWorkflowStrings".
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetWorkflowStrings", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full response is returned. GetWorkflowStrings keeps only the dictionary.
            return localVarResponse;
        }

        /// <summary>
        /// Get the information about the workflow strings 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Dictionary&lt;string, WorkflowString&gt;</returns>
        public System.Threading.Tasks.Task<Dictionary<string, WorkflowString>> GetWorkflowStringsAsync(string workflowId, string lang = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Null is passed for the configuration callback.
            return GetWorkflowStringsWithConfigAsync(workflowId, lang, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Get the information about the workflow strings 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Dictionary&lt;string, WorkflowString&gt;</returns>
        public async System.Threading.Tasks.Task<Dictionary<string, WorkflowString>> GetWorkflowStringsWithConfigAsync(string workflowId, string lang = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) applies. Only Data is kept.
            cyroRel.WF.API.Client.ApiResponse<Dictionary<string, WorkflowString>> localVarResponse = await GetWorkflowStringsWithHttpInfoWithConfigAsync(workflowId, lang, apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get the information about the workflow strings 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (Dictionary&lt;string, WorkflowString&gt;)</returns>
        public System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Dictionary<string, WorkflowString>>> GetWorkflowStringsWithHttpInfoAsync(string workflowId, string lang = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // The task is returned directly, and a null workflowId surfaces from it.
            return GetWorkflowStringsWithHttpInfoWithConfigAsync(workflowId, lang, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Get the information about the workflow strings 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="workflowId">The pending workflow identifier</param>
        /// <param name="lang"> (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="configuration">Adjusts a copy of the configuration for this call (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (Dictionary&lt;string, WorkflowString&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Dictionary<string, WorkflowString>>> GetWorkflowStringsWithHttpInfoWithConfigAsync(string workflowId, string lang = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'workflowId' is set
            if (workflowId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'workflowId' when calling WorkflowApi->GetWorkflowStrings");

            // Without a callback the shared object is used. The null check has already run.
            cyroRel.WF.API.Client.IReadableConfiguration localVarConfiguration = this.Configuration;
            if (configuration != null && localVarConfiguration is cyroRel.WF.API.Client.Configuration localVarBaseConfiguration)
            {
                // The callback's changes go to the clone for this request.
                localVarConfiguration = localVarBaseConfiguration = localVarBaseConfiguration.Clone();
                configuration(localVarBaseConfiguration);
            }

            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // The list is empty because no body is sent.
            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);



            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var principalRef = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(principalRef));
            }

            // The key matches {workflowId} in the route given to GetAsync below.
            localVarRequestOptions.PathParameters.Add("workflowId", cyroRel.WF.API.Client.ClientUtils.ParameterToString(workflowId)); // path parameter

            if (lang != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "lang", lang));
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // The key comes from the per-call configuration.
            if (!string.IsNullOrEmpty(localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<Dictionary<string, WorkflowString>>("/api/Workflow/{workflowId}/strings", localVarRequestOptions, localVarConfiguration, cancellationToken).ConfigureAwait(false);

            // The same operation name is used as on the blocking path.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetWorkflowStrings", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get true/false on does any pending workflow exists 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Filter for specific itemUri (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>bool</returns>
        public bool HasAnyPendingWorkflows(string itemUri = default, string apiVersion = default, string impersonationUid = default)
        {
            // Only the bool is returned. Whether a failed request reaches the caller as an
            // exception depends on ExceptionFactory.
            var localVarResponse = HasAnyPendingWorkflowsWithHttpInfo(itemUri, apiVersion, impersonationUid);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get true/false on does any pending workflow exists 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Filter for specific itemUri (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of bool</returns>
        public cyroRel.WF.API.Client.ApiResponse<bool> HasAnyPendingWorkflowsWithHttpInfo(string itemUri = default, string apiVersion = default, string impersonationUid = default)
        {
            // There are no required parameters. With itemUri null, the query is not narrowed to
            // any item.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // The list is empty because the GET sends no body.
            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);



            // The impersonation header follows the non-empty rule.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var principalRef = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(principalRef));
            }
            // itemUri is added only when non-null.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // The key is read from this.Configuration on the blocking path.
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<bool>("/api/Workflow/any", localVarRequestOptions, this.Configuration);

            // The factory receives "HasAnyPendingWorkflows".
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("HasAnyPendingWorkflows", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full response is returned. HasAnyPendingWorkflows keeps only Data.
            return localVarResponse;
        }

        /// <summary>
        /// Get true/false on does any pending workflow exists 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Filter for specific itemUri (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of bool</returns>
        public System.Threading.Tasks.Task<bool> HasAnyPendingWorkflowsAsync(string itemUri = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Null is passed for the configuration callback.
            return HasAnyPendingWorkflowsWithConfigAsync(itemUri, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Get true/false on does any pending workflow exists 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Filter for specific itemUri (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of bool</returns>
        public async System.Threading.Tasks.Task<bool> HasAnyPendingWorkflowsWithConfigAsync(string itemUri = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) applies. Only the bool is returned.
            cyroRel.WF.API.Client.ApiResponse<bool> localVarResponse = await HasAnyPendingWorkflowsWithHttpInfoWithConfigAsync(itemUri, apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get true/false on does any pending workflow exists 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Filter for specific itemUri (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        public System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> HasAnyPendingWorkflowsWithHttpInfoAsync(string itemUri = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // The task is returned directly. There are no argument checks here.
            return HasAnyPendingWorkflowsWithHttpInfoWithConfigAsync(itemUri, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Get true/false on does any pending workflow exists 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Filter for specific itemUri (optional)</param>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> HasAnyPendingWorkflowsWithHttpInfoWithConfigAsync(string itemUri = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // There are no checks in this operation. The configuration is settled first.
            cyroRel.WF.API.Client.IReadableConfiguration localVarConfiguration = this.Configuration;
            if (configuration != null && localVarConfiguration is cyroRel.WF.API.Client.Configuration localVarBaseConfiguration)
            {
                // The callback changes the clone only.
                localVarConfiguration = localVarBaseConfiguration = localVarBaseConfiguration.Clone();
                configuration(localVarBaseConfiguration);
            }

            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // The list is empty because no body is sent.
            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);



            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var principalRef = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(principalRef));
            }

            // The itemUri filter is added only when given, as on the blocking path.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // The key comes from the per-call configuration.
            if (!string.IsNullOrEmpty(localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<bool>("/api/Workflow/any", localVarRequestOptions, localVarConfiguration, cancellationToken).ConfigureAwait(false);

            // The same operation name is used as on the blocking path.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("HasAnyPendingWorkflows", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Manually start a new workflow 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="startWorkflowRequestDTO">Start workflow request structure (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>bool</returns>
        public bool StartWorkflow(string apiVersion = default, StartWorkflowRequestDTO startWorkflowRequestDTO = default, string impersonationUid = default)
        {
            // The request DTO is optional and is passed along as given, including null.
            var localVarResponse = StartWorkflowWithHttpInfo(apiVersion, startWorkflowRequestDTO, impersonationUid);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Manually start a new workflow 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="startWorkflowRequestDTO">Start workflow request structure (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of bool</returns>
        public cyroRel.WF.API.Client.ApiResponse<bool> StartWorkflowWithHttpInfo(string apiVersion = default, StartWorkflowRequestDTO startWorkflowRequestDTO = default, string impersonationUid = default)
        {
            // Nothing is validated here. Even the request DTO may be null.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // StartWorkflow posts a body, so it offers the same JSON media type list as
            // CancelWorkflow.
            String[] _contentTypes = new String[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/*+json"
            };
            String[] _accepts = new String[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);



            // The impersonation header is added only for a non-empty uid.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var principalRef = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(principalRef));
            }

            // api-version is the only query parameter. Everything else travels in the body.
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // The DTO becomes the POST body. When it is null, Data stays null and the outcome is
            // up to the server's response.
            localVarRequestOptions.Data = startWorkflowRequestDTO;

            // The key is read from this.Configuration on the blocking path.
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<bool>("/api/Workflow/start", localVarRequestOptions, this.Configuration);

            // The factory receives "StartWorkflow".
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("StartWorkflow", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full response is returned. StartWorkflow keeps only the bool.
            return localVarResponse;
        }

        /// <summary>
        /// Manually start a new workflow 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="startWorkflowRequestDTO">Start workflow request structure (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of bool</returns>
        public System.Threading.Tasks.Task<bool> StartWorkflowAsync(string apiVersion = default, StartWorkflowRequestDTO startWorkflowRequestDTO = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Null is passed for the configuration callback.
            return StartWorkflowWithConfigAsync(apiVersion, startWorkflowRequestDTO, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Manually start a new workflow 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="startWorkflowRequestDTO">Start workflow request structure (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of bool</returns>
        public async System.Threading.Tasks.Task<bool> StartWorkflowWithConfigAsync(string apiVersion = default, StartWorkflowRequestDTO startWorkflowRequestDTO = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) applies. Only the bool is kept.
            cyroRel.WF.API.Client.ApiResponse<bool> localVarResponse = await StartWorkflowWithHttpInfoWithConfigAsync(apiVersion, startWorkflowRequestDTO, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Manually start a new workflow 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="startWorkflowRequestDTO">Start workflow request structure (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        public System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> StartWorkflowWithHttpInfoAsync(string apiVersion = default, StartWorkflowRequestDTO startWorkflowRequestDTO = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // The task is returned directly. This operation has no argument checks.
            return StartWorkflowWithHttpInfoWithConfigAsync(apiVersion, startWorkflowRequestDTO, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Manually start a new workflow 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The api version (optional)</param>
        /// <param name="startWorkflowRequestDTO">Start workflow request structure (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> StartWorkflowWithHttpInfoWithConfigAsync(string apiVersion = default, StartWorkflowRequestDTO startWorkflowRequestDTO = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // There are no checks before the configuration step here.
            cyroRel.WF.API.Client.IReadableConfiguration localVarConfiguration = this.Configuration;
            if (configuration != null && localVarConfiguration is cyroRel.WF.API.Client.Configuration localVarBaseConfiguration)
            {
                // The callback changes the clone, which this request alone reads.
                localVarConfiguration = localVarBaseConfiguration = localVarBaseConfiguration.Clone();
                configuration(localVarBaseConfiguration);
            }

            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // This is the same body media type list as the blocking StartWorkflow, so both paths
            // describe the POST body alike.
            String[] _contentTypes = new String[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/*+json"
            };
            String[] _accepts = new String[] {
                "application/json"
            };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);



            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var principalRef = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal",
                    Newtonsoft.Json.JsonConvert.SerializeObject(principalRef));
            }

            // api-version is added only when non-null.
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // The DTO is the POST body. Null is passed on unchanged.
            localVarRequestOptions.Data = startWorkflowRequestDTO;

            // The key comes from the per-call configuration.
            if (!string.IsNullOrEmpty(localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<bool>("/api/Workflow/start", localVarRequestOptions, localVarConfiguration, cancellationToken).ConfigureAwait(false);

            // The same operation name is used as on the blocking path.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("StartWorkflow", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }
    }
}

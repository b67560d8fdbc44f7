using System;
using System.Net.Http;
using System.Threading.Tasks;
using Polly;
using Flurl.Http;
using cyroRel.WF.API.Client;
using cyroRel.WF.API.ClientProvider;
using System.Threading;

namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class RawEventApi : IRawEventApi, IRawEventApiSync, IApiAccessor, IRawEventApiAsync
    {
        /// <summary>
        /// The default returns null, so no exception is raised until a constructor installs
        /// Configuration.DefaultExceptionFactory.
        /// </summary>
        private cyroRel.WF.API.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="RawEventApi"/> class
        /// using Configuration object
        /// </summary>
        public RawEventApi() : this((string) null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RawEventApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="basePath">The base path.</param>
        public RawEventApi(String basePath)
        {
            // The instance settings are merged over GlobalConfiguration.Instance, so global
            // settings still apply when only a base path is supplied.
            this.Configuration = cyroRel.WF.API.Client.Configuration.MergeConfigurations(
                GlobalConfiguration.Instance,
                new cyroRel.WF.API.Client.Configuration {BasePath = basePath}
            );
            // Separate ApiClient instances serve synchronous and asynchronous calls. Both start
            // from the same merged base path.
            this.Client = new ApiClient(Configuration.BasePath);
            this.AsynchronousClient = new ApiClient(Configuration.BasePath);
            this.ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RawEventApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        public RawEventApi(cyroRel.WF.API.Client.Configuration configuration)
        {
            // This is rejected before merging, so MergeConfigurations never receives null.
            if (configuration == null) throw new ArgumentNullException("configuration");

            Configuration = cyroRel.WF.API.Client.Configuration.MergeConfigurations(
                GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new ApiClient(Configuration.BasePath);
            this.AsynchronousClient = new ApiClient(Configuration.BasePath);
            ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RawEventApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public RawEventApi(ISynchronousClient client, IAsynchronousClient asyncClient, IReadableConfiguration configuration)
        {
            // Every dependency is required. A missing one fails here, not at the first request.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // Injected objects are used as given. This constructor does not merge with
            // GlobalConfiguration.Instance.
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
                // Multicast factories are refused because each call site needs exactly one
                // exception result. The check runs on read, so a bad assignment fails at the next
                // request.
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
        public cyroRel.WF.API.Client.IAsynchronousClient AsynchronousClient { get; set; }

        /// <summary>
        /// Gets or sets an instance of an ApiClient for making HTTP requests
        /// </summary>
        /// <value>An instance of an ApiClient used for making HTTP requests</value>
        public cyroRel.WF.API.Client.ISynchronousClient Client { get; set; }

        /// <summary>
        /// Publishes a raw event
        /// </summary>
        /// <param name="eventName2"></param>
        /// <param name="eventKey2"></param>
        /// <param name="eventName"> (optional)</param>
        /// <param name="eventKey"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        public void PublishEvent(string eventName2, string eventKey2, string eventName = null, string eventKey = null, string apiVersion = null, Object body = null, string impersonationUid = null)
        {
            // The response is discarded. Failures show up only as exceptions from the called
            // method.
            PublishEventWithHttpInfo(eventName2, eventKey2, eventName, eventKey, apiVersion, body, impersonationUid);
        }

        /// <summary>
        /// Publishes a raw event
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="eventName2"></param>
        /// <param name="eventKey2"></param>
        /// <param name="eventName"> (optional)</param>
        /// <param name="eventKey"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public cyroRel.WF.API.Client.ApiResponse<Object> PublishEventWithHttpInfo(string eventName2, string eventKey2, string eventName = null, string eventKey = null, string apiVersion = null, Object body = null, string impersonationUid = null)
        {
            // verify the required parameter 'eventName2' is set
            if (eventName2 == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'eventName2' when calling RawEventApi->PublishEvent");
            // verify the required parameter 'eventKey2' is set
            if (eventKey2 == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'eventKey2' when calling RawEventApi->PublishEvent");

            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // Any of these JSON media types is acceptable for the body. The selector picks the
            // header value from this list.
            String[] _contentTypes = new String[] {
                    "application/json-patch+json",
                    "application/json",
                    "text/json",
                    "application/*+json"
                };

            // to determine the Accept header
            String[] _accepts = new String[] {
                };
            var localVarContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            // Null or empty skips impersonation. Otherwise the header holds the JSON of a
            // WorkflowPrincipalRef with only the UID.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var actorRef = new Abstractions.Models.WorkflowPrincipalRef()
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(actorRef));
            }
            // The keys eventName and eventKey must match the placeholders in the route template
            // below, or the segments are not filled.
            localVarRequestOptions.PathParameters.Add("eventName", ClientUtils.ParameterToString(eventName2, null)); // path parameter
            localVarRequestOptions.PathParameters.Add("eventKey", ClientUtils.ParameterToString(eventKey2, null)); // path parameter
            // The optional eventName and eventKey are separate query parameters with the same
            // names as the path placeholders. They are sent only when non-null, and empty strings
            // are still sent.
            if (eventName != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "eventName", eventName));
            if (eventKey != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "eventKey", eventKey));
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));
            // The body is assigned even when null. The whole object is handed to the client for
            // serialization.
            localVarRequestOptions.Data = body;
            // An empty or missing prefixed key means no X-APIKEY header is sent.
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            { 
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }
            // make the HTTP request
            var localVarResponse = this.Client.Post<Object>("/api/RawEvent/{eventName}/{eventKey}", localVarRequestOptions, this.Configuration);
            // If the factory returns null, the response is returned whatever its status.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("PublishEvent", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Publishes a raw event
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="eventName2"></param>
        /// <param name="eventKey2"></param>
        /// <param name="eventName"> (optional)</param>
        /// <param name="eventKey"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task PublishEventAsync(string eventName2, string eventKey2, string eventName = null, string eventKey = null, string apiVersion = null, Object body = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // The configuration action is null, so the instance configuration is used as is.
            await PublishEventWithConfigAsync(eventName2, eventKey2, eventName, eventKey, apiVersion, body, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Publishes a raw event
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="eventName2"></param>
        /// <param name="eventKey2"></param>
        /// <param name="eventName"> (optional)</param>
        /// <param name="eventKey"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task PublishEventWithConfigAsync(string eventName2, string eventKey2, string eventName = null, string eventKey = null, string apiVersion = null, Object body = null, Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // The ApiResponse is awaited and then dropped. Only exceptions reach the caller.
            await PublishEventWithHttpInfoWithConfigAsync(eventName2, eventKey2, eventName, eventKey, apiVersion, body, configuration, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Publishes a raw event
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="eventName2"></param>
        /// <param name="eventKey2"></param>
        /// <param name="eventName"> (optional)</param>
        /// <param name="eventKey"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> PublishEventWithHttpInfoAsync(string eventName2, string eventKey2, string eventName = null, string eventKey = null, string apiVersion = null, Object body = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // This is the same request with no per-call configuration changes.
            return await PublishEventWithHttpInfoWithConfigAsync(eventName2, eventKey2, eventName, eventKey, apiVersion, body, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Publishes a raw event
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="eventName2"></param>
        /// <param name="eventKey2"></param>
        /// <param name="eventName"> (optional)</param>
        /// <param name="eventKey"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> PublishEventWithHttpInfoWithConfigAsync(string eventName2, string eventKey2, string eventName = null, string eventKey = null, string apiVersion = null, Object body = null, Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'eventName2' is set
            if (eventName2 == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'eventName2' when calling RawEventApi->PublishEvent");
            // verify the required parameter 'eventKey2' is set
            if (eventKey2 == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'eventKey2' when calling RawEventApi->PublishEvent");

            // A per-call change is possible only when the configuration is the concrete
            // Configuration type, which provides Clone.
            cyroRel.WF.API.Client.Configuration clientConfig = this.Configuration as cyroRel.WF.API.Client.Configuration;
            if (configuration != null && clientConfig != null)
            {
                // Changes are made on a clone so they affect only this request, not the shared
                // configuration.
                clientConfig = clientConfig.Clone();
                configuration(clientConfig);
            }
            IReadableConfiguration requestConfig = clientConfig != null ? clientConfig : this.Configuration;

            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            String[] _contentTypes = new String[] {
                    "application/json-patch+json",
                    "application/json",
                    "text/json",
                    "application/*+json"
                };

            // to determine the Accept header
            String[] _accepts = new String[] {
                };
            var localVarContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            // The impersonation header is skipped for null or empty. Otherwise it carries the
            // JSON-serialized WorkflowPrincipalRef.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                var actorRef = new Abstractions.Models.WorkflowPrincipalRef()
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(actorRef));
            }
            // The path parameter names must match the {eventName} and {eventKey} placeholders in
            // the route.
            localVarRequestOptions.PathParameters.Add("eventName", cyroRel.WF.API.Client.ClientUtils.ParameterToString(eventName2, null)); // path parameter
            localVarRequestOptions.PathParameters.Add("eventKey", ClientUtils.ParameterToString(eventKey2, null)); // path parameter
            // The optional query values are independent of the path values and are omitted only
            // when null.
            if (eventName != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "eventName", eventName));
            if (eventKey != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "eventKey", eventKey));
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));
            localVarRequestOptions.Data = body;
            // The key is read from the per-call configuration, so a configuration action can
            // replace it for this request.
            if (!String.IsNullOrEmpty(requestConfig.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", requestConfig.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = (await this.AsynchronousClient.PostAsync<Object>("/api/RawEvent/{eventName}/{eventKey}", localVarRequestOptions, requestConfig, cancellationToken).ConfigureAwait(false));

            // The factory decides from the full response whether to throw. A null result returns
            // the response unchanged.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("PublishEvent", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }
    }
}

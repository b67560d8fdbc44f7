using System;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.WF.API.Client;
using cyroRel.WF.Abstractions.DTO;
using cyroRel.WF.Abstractions.Models;
using Newtonsoft.Json;

namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class RawSearchApi : IRawSearchApi
    {
        /// <summary>
        /// The initial factory returns null for every response, meaning "do not throw"; the
        /// constructors then replace it with the default factory, so this value is only seen if a
        /// constructor is bypassed.
        /// </summary>
        private cyroRel.WF.API.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="RawSearchApi"/> class
        /// using Configuration object
        /// </summary>
        /// <returns></returns>
        public RawSearchApi() : this((string) null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RawSearchApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="basePath">The base path.</param>
        /// <returns></returns>
        public RawSearchApi(string basePath)
        {
            // Values set on the passed configuration are combined with
            // GlobalConfiguration.Instance into a new object, so later edits to the global
            // instance do not affect this API object.
            this.Configuration = cyroRel.WF.API.Client.Configuration.MergeConfigurations(
                cyroRel.WF.API.Client.GlobalConfiguration.Instance,
                new cyroRel.WF.API.Client.Configuration { BasePath = basePath }
            );
            // Both clients are built from the merged base path, so a null basePath falls back to
            // whatever base path the global configuration holds.
            this.Client = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            // Separate client instances are created for blocking and asynchronous calls even
            // though they share one base path.
            this.AsynchronousClient = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RawSearchApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        /// <returns></returns>
        public RawSearchApi(cyroRel.WF.API.Client.Configuration configuration)
        {
            // Rejected before merging so a missing configuration fails here rather than inside the
            // merge.
            if (configuration == null) throw new ArgumentNullException("configuration");

            this.Configuration = cyroRel.WF.API.Client.Configuration.MergeConfigurations(
                cyroRel.WF.API.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RawSearchApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public RawSearchApi(cyroRel.WF.API.Client.ISynchronousClient client, cyroRel.WF.API.Client.IAsynchronousClient asyncClient, cyroRel.WF.API.Client.IReadableConfiguration configuration)
        {
            // All three dependencies are required because both call styles and the configuration
            // are used without further null checks.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            this.Client = client;
            this.AsynchronousClient = asyncClient;
            // This configuration is used as given, without merging with GlobalConfiguration;
            // callers must supply a fully populated one.
            this.Configuration = configuration;
            // Only the exception factory is defaulted here; the injected clients and configuration
            // are kept exactly as passed.
            this.ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // Reflects the current Configuration property, so replacing Configuration later
            // changes the reported path while the clients keep the base path they were built with.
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
                // A multicast delegate would run every handler but return only the last result, so
                // an exception chosen by an earlier handler could be lost; the getter refuses such
                // delegates instead of picking one.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    // The throw happens on read, not on assignment, so a combined delegate is
                    // accepted by the setter and only fails at the next call that consults
                    // ExceptionFactory.
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Gets the client instance for synchronous API access.
        /// </summary>
        public cyroRel.WF.API.Client.ISynchronousClient Client { get; set; }

        /// <summary>
        /// Gets the client instance for asynchronous API access.
        /// </summary>
        /// <value>The client interface for asynchronous API access.</value>
        public cyroRel.WF.API.Client.IAsynchronousClient AsynchronousClient { get; set; }

        /// <summary>
        /// Search for workflows from legacy/core databases. Requires admin permissions.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="terms">Legacy search terms (e.g., &quot;state:Error type:MyType&quot;) (optional)</param>
        /// <param name="status">Filter by core status (optional)</param>
        /// <param name="type">Filter by workflow type (optional)</param>
        /// <param name="createdFrom">Filter by created from date (optional)</param>
        /// <param name="createdTo">Filter by created to date (optional)</param>
        /// <param name="skip">Number of results to skip (optional)</param>
        /// <param name="take">Number of results to take (optional)</param>
        /// <param name="apiVersion">Specify the version we want to use (optional)</param>
        /// <param name="impersonationUid">The principal to execute this operation as (optional)</param>
        /// <returns>WorkflowSearchResultPageDTO</returns>
        public WorkflowSearchResultPageDTO SearchWorkflows(string terms = default(string), WorkflowCoreStatusDTO? status = default(WorkflowCoreStatusDTO?), string type = default(string), DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), int? skip = default(int?), int? take = default(int?), string apiVersion = default(string), string impersonationUid = default(string))
        {
            // Returns only the body; status code and headers are dropped, and error handling is
            // left to SearchWorkflowsWithHttpInfo.
            cyroRel.WF.API.Client.ApiResponse<WorkflowSearchResultPageDTO> localVarResponse = SearchWorkflowsWithHttpInfo(terms, status, type, createdFrom, createdTo, skip, take, apiVersion, impersonationUid);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Search for workflows from legacy/core databases. Requires admin permissions.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="terms">Legacy search terms (e.g., &quot;state:Error type:MyType&quot;) (optional)</param>
        /// <param name="status">Filter by core status (optional)</param>
        /// <param name="type">Filter by workflow type (optional)</param>
        /// <param name="createdFrom">Filter by created from date (optional)</param>
        /// <param name="createdTo">Filter by created to date (optional)</param>
        /// <param name="skip">Number of results to skip (optional)</param>
        /// <param name="take">Number of results to take (optional)</param>
        /// <param name="apiVersion">Specify the version we want to use (optional)</param>
        /// <param name="impersonationUid">The principal to execute this operation as (optional)</param>
        /// <returns>ApiResponse of WorkflowSearchResultPageDTO</returns>
        public cyroRel.WF.API.Client.ApiResponse<WorkflowSearchResultPageDTO> SearchWorkflowsWithHttpInfo(string terms = default(string), WorkflowCoreStatusDTO? status = default(WorkflowCoreStatusDTO?), string type = default(string), DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), int? skip = default(int?), int? take = default(int?), string apiVersion = default(string), string impersonationUid = default(string))
        {
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // The request is a GET with no body, so no content types are listed.
            string[] _contentTypes = new string[] {
        };

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/json"
                };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Content-Type is added only when a type was selected; with an empty list nothing is
            // expected to be sent.
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            // Both null and an empty string skip impersonation, so the call runs as the configured
            // caller.
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationPrincipal = new WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                // The header carries the principal as a JSON object with a UID property, not the
                // bare identifier.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(impersonationPrincipal));
            }

            // Null filters are left out of the query entirely so the service applies its own
            // defaults instead of receiving empty values.
            if (terms != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "terms", terms));
            if (status != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "status", status));
            if (type != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "type", type));
            if (createdFrom != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            if (createdTo != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            // Skip and take are forwarded as given; with skip 40 and take 20 the service is asked
            // for the third page of 20 results.
            if (skip != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "skip", skip));
            if (take != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "take", take));
            // The version travels as the "api-version" query parameter, not as a header.
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // The key is read twice; the header is added only when the prefixed key is non-empty,
            // so an unset key sends no X-APIKEY header at all.
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<WorkflowSearchResultPageDTO>("/api/RawSearch", localVarRequestOptions, this.Configuration);
            // Errors are reported by the exception factory rather than by the HTTP client; with a
            // null factory, a failed response is returned to the caller unchanged.
            if (ExceptionFactory != null)
            {
                // The operation name passed is "SearchWorkflows" for every variant, so a factory
                // cannot distinguish sync from async or plain from HttpInfo calls.
                Exception exception = ExceptionFactory("SearchWorkflows", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response, including status code and headers, is returned for callers that
            // need more than the body.
            return localVarResponse;
        }

        /// <summary>
        /// Search for workflows from legacy/core databases. Requires admin permissions.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="terms">Legacy search terms (e.g., &quot;state:Error type:MyType&quot;) (optional)</param>
        /// <param name="status">Filter by core status (optional)</param>
        /// <param name="type">Filter by workflow type (optional)</param>
        /// <param name="createdFrom">Filter by created from date (optional)</param>
        /// <param name="createdTo">Filter by created to date (optional)</param>
        /// <param name="skip">Number of results to skip (optional)</param>
        /// <param name="take">Number of results to take (optional)</param>
        /// <param name="apiVersion">Specify the version we want to use (optional)</param>
        /// <param name="impersonationUid">The principal to execute this operation as (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of WorkflowSearchResultPageDTO</returns>
        public System.Threading.Tasks.Task<WorkflowSearchResultPageDTO> SearchWorkflowsAsync(string terms = default(string), WorkflowCoreStatusDTO? status = default(WorkflowCoreStatusDTO?), string type = default(string), DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), int? skip = default(int?), int? take = default(int?), string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // Passes null for the configuration action, so the shared configuration is used
            // without cloning.
            return SearchWorkflowsWithConfigAsync(terms, status, type, createdFrom, createdTo, skip, take, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Search for workflows from legacy/core databases. Requires admin permissions.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="terms">Legacy search terms (e.g., &quot;state:Error type:MyType&quot;) (optional)</param>
        /// <param name="status">Filter by core status (optional)</param>
        /// <param name="type">Filter by workflow type (optional)</param>
        /// <param name="createdFrom">Filter by created from date (optional)</param>
        /// <param name="createdTo">Filter by created to date (optional)</param>
        /// <param name="skip">Number of results to skip (optional)</param>
        /// <param name="take">Number of results to take (optional)</param>
        /// <param name="apiVersion">Specify the version we want to use (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="impersonationUid">The principal to execute this operation as (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of WorkflowSearchResultPageDTO</returns>
        public async System.Threading.Tasks.Task<WorkflowSearchResultPageDTO> SearchWorkflowsWithConfigAsync(string terms = default(string), WorkflowCoreStatusDTO? status = default(WorkflowCoreStatusDTO?), string type = default(string), DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), int? skip = default(int?), int? take = default(int?), string apiVersion = default(string), System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {

            // ConfigureAwait(false) avoids resuming on the caller's synchronization context, which
            // prevents deadlocks when callers block on the task.
            cyroRel.WF.API.Client.ApiResponse<WorkflowSearchResultPageDTO> localVarResponse = await SearchWorkflowsWithHttpInfoWithConfigAsync(terms, status, type, createdFrom, createdTo, skip, take, apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }


        /// <summary>
        /// Search for workflows from legacy/core databases. Requires admin permissions.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="terms">Legacy search terms (e.g., &quot;state:Error type:MyType&quot;) (optional)</param>
        /// <param name="status">Filter by core status (optional)</param>
        /// <param name="type">Filter by workflow type (optional)</param>
        /// <param name="createdFrom">Filter by created from date (optional)</param>
        /// <param name="createdTo">Filter by created to date (optional)</param>
        /// <param name="skip">Number of results to skip (optional)</param>
        /// <param name="take">Number of results to take (optional)</param>
        /// <param name="apiVersion">Specify the version we want to use (optional)</param>
        /// <param name="impersonationUid">The principal to execute this operation as (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (WorkflowSearchResultPageDTO)</returns>
        public System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<WorkflowSearchResultPageDTO>> SearchWorkflowsWithHttpInfoAsync(string terms = default(string), WorkflowCoreStatusDTO? status = default(WorkflowCoreStatusDTO?), string type = default(string), DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), int? skip = default(int?), int? take = default(int?), string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // Same as the plain async call but keeps the whole ApiResponse.
            return SearchWorkflowsWithHttpInfoWithConfigAsync(terms, status, type, createdFrom, createdTo, skip, take, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Search for workflows from legacy/core databases. Requires admin permissions.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="terms">Legacy search terms (e.g., &quot;state:Error type:MyType&quot;) (optional)</param>
        /// <param name="status">Filter by core status (optional)</param>
        /// <param name="type">Filter by workflow type (optional)</param>
        /// <param name="createdFrom">Filter by created from date (optional)</param>
        /// <param name="createdTo">Filter by created to date (optional)</param>
        /// <param name="skip">Number of results to skip (optional)</param>
        /// <param name="take">Number of results to take (optional)</param>
        /// <param name="apiVersion">Specify the version we want to use (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="impersonationUid">The principal to execute this operation as (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (WorkflowSearchResultPageDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<WorkflowSearchResultPageDTO>> SearchWorkflowsWithHttpInfoWithConfigAsync(string terms = default(string), WorkflowCoreStatusDTO? status = default(WorkflowCoreStatusDTO?), string type = default(string), DateTime? createdFrom = default(DateTime?), DateTime? createdTo = default(DateTime?), int? skip = default(int?), int? take = default(int?), string apiVersion = default(string), System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // A per-call configuration action is applied only when Configuration is the concrete
            // Configuration class; otherwise the action is ignored and the shared settings are
            // used unchanged.
            var localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;
            if (configuration != null && localVarConfiguration != null)
            {
                // Clone to avoid modifying global configuration
                localVarConfiguration = cyroRel.WF.API.ClientProvider.ConfigurationExtensions.Clone(localVarConfiguration);
                // The action runs against the clone, so changes it makes (base path, API key,
                // timeout) affect this request only and never leak into this.Configuration or
                // GlobalConfiguration.
                configuration(localVarConfiguration);
            }
            cyroRel.WF.API.Client.IReadableConfiguration localVarReadableConfiguration = (cyroRel.WF.API.Client.IReadableConfiguration)localVarConfiguration ?? this.Configuration;

            // From here the request is built exactly as in the blocking
            // SearchWorkflowsWithHttpInfo; changes to parameters or headers must be made in both
            // places to keep the two paths consistent.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            string[] _contentTypes = new string[] {
        };

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/json"
                };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            // Empty and null impersonation values are treated alike, as in the blocking path.
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                var impersonationPrincipal = new WorkflowPrincipalRef
                {
                    UID = impersonationUid
                };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(impersonationPrincipal));
            }


            if (terms != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "terms", terms));
            if (status != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "status", status));
            if (type != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "type", type));
            if (createdFrom != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "createdFrom", createdFrom));
            if (createdTo != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "createdTo", createdTo));
            if (skip != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "skip", skip));
            if (take != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "take", take));
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // If Configuration is not the concrete Configuration class, the shared configuration
            // is used as given for the key lookup and the request.
            if (!String.IsNullOrEmpty(localVarReadableConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarReadableConfiguration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<WorkflowSearchResultPageDTO>("/api/RawSearch", localVarRequestOptions, localVarReadableConfiguration, cancellationToken).ConfigureAwait(false);
            // The factory is checked after the awaited call; a cancellation surfaces from GetAsync
            // before this point and bypasses the factory.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("SearchWorkflows", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

    }
}

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.API.Client;
using cyroRel.WF.API.ClientProvider;
using Newtonsoft.Json;

namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class SearchApi : ISearchApi
    {
        /// <summary>
        /// Placeholder that never produces an exception; every constructor replaces it with the
        /// default exception factory.
        /// </summary>
        private ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchApi"/> class
        /// using the default base path
        /// </summary>
        public SearchApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="basePath"></param>
        public SearchApi(string basePath)
        {
            // Combines the global configuration with one carrying only the base path, so other
            // settings come from GlobalConfiguration.
            this.Configuration = cyroRel.WF.API.Client.Configuration.MergeConfigurations(
                cyroRel.WF.API.Client.GlobalConfiguration.Instance,
                new cyroRel.WF.API.Client.Configuration { BasePath = basePath }
            );
            // Separate sync and async clients are built against the same merged base path.
            this.Client = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="configuration">An instance of Configuration.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public SearchApi(cyroRel.WF.API.Client.Configuration configuration)
        {
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The given configuration is combined with the global one rather than used alone.
            this.Configuration = cyroRel.WF.API.Client.Configuration.MergeConfigurations(
                cyroRel.WF.API.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchApi"/> class
        /// using a client instance.
        /// </summary>
        /// <param name="client">An instance of IApiClientSync.</param>
        /// <param name="asyncClient">An instance of IApiClientAsync.</param>
        /// <param name="configuration">An instance of IReadableConfiguration.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public SearchApi(cyroRel.WF.API.Client.ISynchronousClient client, cyroRel.WF.API.Client.IAsynchronousClient asyncClient, cyroRel.WF.API.Client.IReadableConfiguration configuration)
        {
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The supplied clients and configuration are used as given, with no merge with
            // GlobalConfiguration.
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
            // Reads from the current Configuration, so replacing that property changes the
            // reported path.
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
                // A multicast delegate is rejected because only one exception could be thrown per
                // response, and the result of the other handlers would be lost.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Gets or sets the Async Client.
        /// </summary>
        /// <value>An instance of the IApiClientAsync</value>
        public IAsynchronousClient AsynchronousClient { get; set; }

        /// <summary>
        /// Gets or sets the Sync Client.
        /// </summary>
        /// <value>An instance of the IApiClientSync</value>
        public ISynchronousClient Client { get; set; }

        /// <summary>
        /// Search for one or more records to assist with a picker control on a form
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">api version. (optional)</param>
        /// <param name="impersonationUid">Identifier for impersonation (optional)</param>
        /// <returns></returns>
        public void GetSearchFields(string apiVersion = default, string impersonationUid = default)
        {
            // The response is discarded; errors still surface through the exception factory.
            GetSearchFieldsWithHttpInfo(apiVersion, impersonationUid);
        }

        /// <summary>
        /// Search for one or more records to assist with a picker control on a form
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">api version. (optional)</param>
        /// <param name="impersonationUid">Identifier for impersonation (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public cyroRel.WF.API.Client.ApiResponse<object> GetSearchFieldsWithHttpInfo(string apiVersion = default, string impersonationUid = default)
        {

            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // A GET sends no body, so no content types are offered.
            string[] _contentTypes = new string[] {
                };
            string[] _accepts = new string[] {
                    "application/json"
                };

            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Add x-impersonation-principal header for impersonation if provided
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                // The header value is the principal serialized as JSON, not the bare identifier. A
                // null or empty identifier adds no header, and the call runs as the key's own
                // identity.
                var impersonationPrincipal = new WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(impersonationPrincipal));
            }

            // Only null omits api-version; an empty string is still added as a query parameter.
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));
            // The synchronous path has no per-call configuration action, so the key always comes
            // from this.Configuration. The header is sent only when the prefixed key is non-empty.
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }


            // make the HTTP request

            var localVarResponse = this.Client.Get<Object>("/api/Search/fields", localVarRequestOptions, this.Configuration);
            // The factory sees every response, including successful ones; only a non-null result
            // is thrown, otherwise the response is returned as is.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetSearchFields", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Search for one or more records to assist with a picker control on a form
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">api version. (optional)</param>
        /// <param name="impersonationUid">Identifier for impersonation (optional)</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task GetSearchFieldsAsync(string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Passes no configuration action, so the shared configuration is used without cloning.
            await GetSearchFieldsWithConfigAsync(apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Search for one or more records to assist with a picker control on a form
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">api version. (optional)</param>
        /// <param name="impersonationUid">Identifier for impersonation (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> GetSearchFieldsWithHttpInfoAsync(string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            return await GetSearchFieldsWithHttpInfoWithConfigAsync(apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Search for one or more records to assist with a picker control on a form
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">api version. (optional)</param>
        /// <param name="impersonationUid">Identifier for impersonation (optional)</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task GetSearchFieldsWithConfigAsync(string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            await GetSearchFieldsWithHttpInfoWithConfigAsync(apiVersion, configuration, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Search for one or more records to assist with a picker control on a form
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">api version. (optional)</param>
        /// <param name="impersonationUid">Identifier for impersonation (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> GetSearchFieldsWithHttpInfoWithConfigAsync(string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Clone before applying the per-call action so that overrides for one request never
            // change the shared Configuration used by later calls on this instance.
            cyroRel.WF.API.Client.Configuration localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;
            if (configuration != null && localVarConfiguration != null)
            {
                localVarConfiguration = localVarConfiguration.Clone();
                configuration(localVarConfiguration);
            }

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

            // Add x-impersonation-principal header for impersonation if provided
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                // The header value is the principal serialized as JSON, not the bare identifier. A
                // null or empty identifier adds no header, and the call runs as the key's own
                // identity.
                var impersonationPrincipal = new WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(impersonationPrincipal));
            }

            // Only null omits api-version; an empty string is still added as a query parameter.
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));
            // The API key comes from the per-call configuration, so a key set by the configuration
            // action applies to this request only.
            cyroRel.WF.API.Client.IReadableConfiguration localVarReadableConfiguration = (cyroRel.WF.API.Client.IReadableConfiguration)localVarConfiguration ?? this.Configuration;
            if (!string.IsNullOrEmpty(localVarReadableConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarReadableConfiguration.GetApiKeyWithPrefix("X-APIKEY"));
            }


            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<Object>("/api/Search/fields", localVarRequestOptions, localVarReadableConfiguration, cancellationToken).ConfigureAwait(false);

            // The factory sees every response, including successful ones; only a non-null result
            // is thrown, otherwise the response is returned as is.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetSearchFields", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Execute a saved query
        /// </summary>
        /// <remarks>
        /// Defined saved searches can be found under Settings &gt; Customize &gt; Saved Searches in the Dynamics 365 web interface.  Saved searches are applied against a specific object type (e.g. Accounts) and would typically be located under the same entity in SmartWF.
        /// </remarks>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="queryName">A unique name that identifies a saved query</param>
        /// <param name="uid">Resource identifier</param>
        /// <param name="skip">Number of rows to skip in the result (optional)</param>
        /// <param name="take">Number of rows to take in the result (optional)</param>
        /// <param name="apiVersion">api version. (optional)</param>
        /// <param name="requestBody">Query parameters (optional)</param>
        /// <param name="impersonationUid">Identifier for impersonation (optional)</param>
        /// <returns></returns>
        public void SavedSearch(string queryName, string uid, int? skip = default, int? take = default, string apiVersion = default, Dictionary<string, string> requestBody = default, string impersonationUid = default)
        {
            // The response is discarded; errors still surface through the exception factory.
            SavedSearchWithHttpInfo(queryName, uid, skip, take, apiVersion, requestBody, impersonationUid);
        }

        /// <summary>
        /// Execute a saved query
        /// </summary>
        /// <remarks>
        /// Defined saved searches can be found under Settings &gt; Customize &gt; Saved Searches in the Dynamics 365 web interface.  Saved searches are applied against a specific object type (e.g. Accounts) and would typically be located under the same entity in SmartWF.
        /// </remarks>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="queryName">A unique name that identifies a saved query</param>
        /// <param name="uid">Resource identifier</param>
        /// <param name="skip">Number of rows to skip in the result (optional)</param>
        /// <param name="take">Number of rows to take in the result (optional)</param>
        /// <param name="apiVersion">api version. (optional)</param>
        /// <param name="requestBody">Query parameters (optional)</param>
        /// <param name="impersonationUid">Identifier for impersonation (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public cyroRel.WF.API.Client.ApiResponse<object> SavedSearchWithHttpInfo(string queryName, string uid, int? skip = default, int? take = default, string apiVersion = default, Dictionary<string, string> requestBody = default, string impersonationUid = default)
        {
            // verify the required parameter 'queryName' is set
            if (queryName == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'queryName' when calling SearchApi->SavedSearch");
            // verify the required parameter 'uid' is set
            if (uid == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'uid' when calling SearchApi->SavedSearch");

            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // The saved search posts a JSON body, so JSON media types are offered for
            // Content-Type, unlike the GET endpoints.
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

            // Add x-impersonation-principal header for impersonation if provided
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                // The header value is the principal serialized as JSON, not the bare identifier. A
                // null or empty identifier adds no header, and the call runs as the key's own
                // identity.
                var impersonationPrincipal = new WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(impersonationPrincipal));
            }

            // queryName and uid are always sent. The null checks above throw before any request is
            // built, but an empty string passes them and is sent as is.
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "queryName", queryName));
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "uid", uid));
            // Paging values are sent only when given, so the service's own defaults apply
            // otherwise; zero is a value and is sent.
            if (skip != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "skip", skip));
            if (take != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "take", take));
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));
            // The dictionary becomes the POST body; a null dictionary leaves Data null.
            localVarRequestOptions.Data = requestBody;
            // The synchronous path has no per-call configuration action, so the key always comes
            // from this.Configuration. The header is sent only when the prefixed key is non-empty.
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }


            // make the HTTP request

            var localVarResponse = this.Client.Post<Object>("/api/Search/saved", localVarRequestOptions, this.Configuration);
            // The factory sees every response, including successful ones; only a non-null result
            // is thrown, otherwise the response is returned as is.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("SavedSearch", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Execute a saved query
        /// </summary>
        /// <remarks>
        /// Defined saved searches can be found under Settings &gt; Customize &gt; Saved Searches in the Dynamics 365 web interface.  Saved searches are applied against a specific object type (e.g. Accounts) and would typically be located under the same entity in SmartWF.
        /// </remarks>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="queryName">A unique name that identifies a saved query</param>
        /// <param name="uid">Resource identifier</param>
        /// <param name="skip">Number of rows to skip in the result (optional)</param>
        /// <param name="take">Number of rows to take in the result (optional)</param>
        /// <param name="apiVersion">api version. (optional)</param>
        /// <param name="requestBody">Query parameters (optional)</param>
        /// <param name="impersonationUid">Identifier for impersonation (optional)</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task SavedSearchAsync(string queryName, string uid, int? skip = default, int? take = default, string apiVersion = default, Dictionary<string, string> requestBody = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Passes no configuration action, so the shared configuration is used without cloning.
            await SavedSearchWithConfigAsync(queryName, uid, skip, take, apiVersion, requestBody, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Execute a saved query
        /// </summary>
        /// <remarks>
        /// Defined saved searches can be found under Settings &gt; Customize &gt; Saved Searches in the Dynamics 365 web interface.  Saved searches are applied against a specific object type (e.g. Accounts) and would typically be located under the same entity in SmartWF.
        /// </remarks>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="queryName">A unique name that identifies a saved query</param>
        /// <param name="uid">Resource identifier</param>
        /// <param name="skip">Number of rows to skip in the result (optional)</param>
        /// <param name="take">Number of rows to take in the result (optional)</param>
        /// <param name="apiVersion">api version. (optional)</param>
        /// <param name="requestBody">Query parameters (optional)</param>
        /// <param name="impersonationUid">Identifier for impersonation (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> SavedSearchWithHttpInfoAsync(string queryName, string uid, int? skip = default, int? take = default, string apiVersion = default, Dictionary<string, string> requestBody = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            return await SavedSearchWithHttpInfoWithConfigAsync(queryName, uid, skip, take, apiVersion, requestBody, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Execute a saved query
        /// </summary>
        /// <remarks>
        /// Defined saved searches can be found under Settings &gt; Customize &gt; Saved Searches in the Dynamics 365 web interface.  Saved searches are applied against a specific object type (e.g. Accounts) and would typically be located under the same entity in SmartWF.
        /// </remarks>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="queryName">A unique name that identifies a saved query</param>
        /// <param name="uid">Resource identifier</param>
        /// <param name="skip">Number of rows to skip in the result (optional)</param>
        /// <param name="take">Number of rows to take in the result (optional)</param>
        /// <param name="apiVersion">api version. (optional)</param>
        /// <param name="requestBody">Query parameters (optional)</param>
        /// <param name="impersonationUid">Identifier for impersonation (optional)</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task SavedSearchWithConfigAsync(string queryName, string uid, int? skip = default, int? take = default, string apiVersion = default, Dictionary<string, string> requestBody = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            await SavedSearchWithHttpInfoWithConfigAsync(queryName, uid, skip, take, apiVersion, requestBody, configuration, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Execute a saved query
        /// </summary>
        /// <remarks>
        /// Defined saved searches can be found under Settings &gt; Customize &gt; Saved Searches in the Dynamics 365 web interface.  Saved searches are applied against a specific object type (e.g. Accounts) and would typically be located under the same entity in SmartWF.
        /// </remarks>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="queryName">A unique name that identifies a saved query</param>
        /// <param name="uid">Resource identifier</param>
        /// <param name="skip">Number of rows to skip in the result (optional)</param>
        /// <param name="take">Number of rows to take in the result (optional)</param>
        /// <param name="apiVersion">api version. (optional)</param>
        /// <param name="requestBody">Query parameters (optional)</param>
        /// <param name="impersonationUid">Identifier for impersonation (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> SavedSearchWithHttpInfoWithConfigAsync(string queryName, string uid, int? skip = default, int? take = default, string apiVersion = default, Dictionary<string, string> requestBody = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'queryName' is set
            if (queryName == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'queryName' when calling SearchApi->SavedSearch");
            // verify the required parameter 'uid' is set
            if (uid == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'uid' when calling SearchApi->SavedSearch");

            // Clone before applying the per-call action so that overrides for one request never
            // change the shared Configuration used by later calls on this instance.
            cyroRel.WF.API.Client.Configuration localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;
            if (configuration != null && localVarConfiguration != null)
            {
                localVarConfiguration = localVarConfiguration.Clone();
                configuration(localVarConfiguration);
            }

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

            // Add x-impersonation-principal header for impersonation if provided
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                // The header value is the principal serialized as JSON, not the bare identifier. A
                // null or empty identifier adds no header, and the call runs as the key's own
                // identity.
                var impersonationPrincipal = new WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(impersonationPrincipal));
            }

            // queryName and uid are always sent. The null checks above throw before any request is
            // built, but an empty string passes them and is sent as is.
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "queryName", queryName));
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "uid", uid));
            // Paging values are sent only when given, so the service's own defaults apply
            // otherwise; zero is a value and is sent.
            if (skip != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "skip", skip));
            if (take != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "take", take));
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));
            // The dictionary becomes the POST body; a null dictionary leaves Data null.
            localVarRequestOptions.Data = requestBody;
            // The API key comes from the per-call configuration, so a key set by the configuration
            // action applies to this request only.
            cyroRel.WF.API.Client.IReadableConfiguration localVarReadableConfiguration = (cyroRel.WF.API.Client.IReadableConfiguration)localVarConfiguration ?? this.Configuration;
            if (!string.IsNullOrEmpty(localVarReadableConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarReadableConfiguration.GetApiKeyWithPrefix("X-APIKEY"));
            }


            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.PostAsync<Object>("/api/Search/saved", localVarRequestOptions, localVarReadableConfiguration, cancellationToken).ConfigureAwait(false);

            // The factory sees every response, including successful ones; only a non-null result
            // is thrown, otherwise the response is returned as is.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("SavedSearch", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Search for one or more records to assist with a picker control on a page
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="query">A free text query input to search against</param>
        /// <param name="uid">Resource identifier</param>
        /// <param name="advanced">Set to true to use advanced search which will consider results across all label fields (optional, default to false)</param>
        /// <param name="sortField">Field name to apply sort to (optional)</param>
        /// <param name="sortDirection">Sort direction as Ascending (0) or Descending (1). (optional)</param>
        /// <param name="skip">Number of rows to skip in the result (optional)</param>
        /// <param name="take">Number of rows to take in the result (optional)</param>
        /// <param name="apiVersion">api version. (optional)</param>
        /// <param name="impersonationUid">Identifier for impersonation (optional)</param>
        /// <returns></returns>
        public void Search(string query, string uid, bool? advanced = default, string sortField = default, SortOrder sortDirection = default, int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default)
        {
            // The response is discarded; errors still surface through the exception factory.
            SearchWithHttpInfo(query, uid, advanced, sortField, sortDirection, skip, take, apiVersion, impersonationUid);
        }

        /// <summary>
        /// Search for one or more records to assist with a picker control on a page
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="query">A free text query input to search against</param>
        /// <param name="uid">Resource identifier</param>
        /// <param name="advanced">Set to true to use advanced search which will consider results across all label fields (optional, default to false)</param>
        /// <param name="sortField">Field name to apply sort to (optional)</param>
        /// <param name="sortDirection">Sort direction as Ascending (0) or Descending (1). (optional)</param>
        /// <param name="skip">Number of rows to skip in the result (optional)</param>
        /// <param name="take">Number of rows to take in the result (optional)</param>
        /// <param name="apiVersion">api version. (optional)</param>
        /// <param name="impersonationUid">Identifier for impersonation (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public cyroRel.WF.API.Client.ApiResponse<object> SearchWithHttpInfo(string query, string uid, bool? advanced = default, string sortField = default, SortOrder sortDirection = default, int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default)
        {
            // verify the required parameter 'query' is set
            if (query == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'query' when calling SearchApi->Search");
            // verify the required parameter 'uid' is set
            if (uid == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'uid' when calling SearchApi->Search");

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

            // Add x-impersonation-principal header for impersonation if provided
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                // The header value is the principal serialized as JSON, not the bare identifier. A
                // null or empty identifier adds no header, and the call runs as the key's own
                // identity.
                var impersonationPrincipal = new WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(impersonationPrincipal));
            }

            // query is always sent. It was checked only for null, so an empty query string still
            // reaches the service.
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "query", query));
            if (advanced != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "advanced", advanced));
            if (sortField != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "sortField", sortField));
            // sortDirection is added unconditionally, so even the enum's default value is always
            // sent, unlike the nullable parameters around it.
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "sortDirection", sortDirection));
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "uid", uid));
            // Paging values are sent only when given, so the service's own defaults apply
            // otherwise; zero is a value and is sent.
            if (skip != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "skip", skip));
            if (take != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "take", take));
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));
            // The synchronous path has no per-call configuration action, so the key always comes
            // from this.Configuration. The header is sent only when the prefixed key is non-empty.
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }


            // make the HTTP request

            var localVarResponse = this.Client.Get<Object>("/api/Search", localVarRequestOptions, this.Configuration);
            // The factory sees every response, including successful ones; only a non-null result
            // is thrown, otherwise the response is returned as is.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("Search", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Search for one or more records to assist with a picker control on a page
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="query">A free text query input to search against</param>
        /// <param name="uid">Resource identifier</param>
        /// <param name="advanced">Set to true to use advanced search which will consider results across all label fields (optional, default to false)</param>
        /// <param name="sortField">Field name to apply sort to (optional)</param>
        /// <param name="sortDirection">Sort direction as Ascending (0) or Descending (1). (optional)</param>
        /// <param name="skip">Number of rows to skip in the result (optional)</param>
        /// <param name="take">Number of rows to take in the result (optional)</param>
        /// <param name="apiVersion">api version. (optional)</param>
        /// <param name="impersonationUid">Identifier for impersonation (optional)</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task SearchAsync(string query, string uid, bool? advanced = default, string sortField = default, SortOrder sortDirection = default, int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Passes no configuration action, so the shared configuration is used without cloning.
            await SearchWithConfigAsync(query, uid, advanced, sortField, sortDirection, skip, take, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Search for one or more records to assist with a picker control on a page
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="query">A free text query input to search against</param>
        /// <param name="uid">Resource identifier</param>
        /// <param name="advanced">Set to true to use advanced search which will consider results across all label fields (optional, default to false)</param>
        /// <param name="sortField">Field name to apply sort to (optional)</param>
        /// <param name="sortDirection">Sort direction as Ascending (0) or Descending (1). (optional)</param>
        /// <param name="skip">Number of rows to skip in the result (optional)</param>
        /// <param name="take">Number of rows to take in the result (optional)</param>
        /// <param name="apiVersion">api version. (optional)</param>
        /// <param name="impersonationUid">Identifier for impersonation (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> SearchWithHttpInfoAsync(string query, string uid, bool? advanced = default, string sortField = default, SortOrder sortDirection = default, int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            return await SearchWithHttpInfoWithConfigAsync(query, uid, advanced, sortField, sortDirection, skip, take, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Search for one or more records to assist with a picker control on a page
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="query">A free text query input to search against</param>
        /// <param name="uid">Resource identifier</param>
        /// <param name="advanced">Set to true to use advanced search which will consider results across all label fields (optional, default to false)</param>
        /// <param name="sortField">Field name to apply sort to (optional)</param>
        /// <param name="sortDirection">Sort direction as Ascending (0) or Descending (1). (optional)</param>
        /// <param name="skip">Number of rows to skip in the result (optional)</param>
        /// <param name="take">Number of rows to take in the result (optional)</param>
        /// <param name="apiVersion">api version. (optional)</param>
        /// <param name="impersonationUid">Identifier for impersonation (optional)</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task SearchWithConfigAsync(string query, string uid, bool? advanced = default, string sortField = default, SortOrder sortDirection = default, int? skip = default, int? take = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            await SearchWithHttpInfoWithConfigAsync(query, uid, advanced, sortField, sortDirection, skip, take, apiVersion, configuration, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Search for one or more records to assist with a picker control on a page
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="query">A free text query input to search against</param>
        /// <param name="uid">Resource identifier</param>
        /// <param name="advanced">Set to true to use advanced search which will consider results across all label fields (optional, default to false)</param>
        /// <param name="sortField">Field name to apply sort to (optional)</param>
        /// <param name="sortDirection">Sort direction as Ascending (0) or Descending (1). (optional)</param>
        /// <param name="skip">Number of rows to skip in the result (optional)</param>
        /// <param name="take">Number of rows to take in the result (optional)</param>
        /// <param name="apiVersion">api version. (optional)</param>
        /// <param name="impersonationUid">Identifier for impersonation (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> SearchWithHttpInfoWithConfigAsync(string query, string uid, bool? advanced = default, string sortField = default, SortOrder sortDirection = default, int? skip = default, int? take = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'query' is set
            if (query == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'query' when calling SearchApi->Search");
            // verify the required parameter 'uid' is set
            if (uid == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'uid' when calling SearchApi->Search");

            // Clone before applying the per-call action so that overrides for one request never
            // change the shared Configuration used by later calls on this instance.
            cyroRel.WF.API.Client.Configuration localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;
            if (configuration != null && localVarConfiguration != null)
            {
                localVarConfiguration = localVarConfiguration.Clone();
                configuration(localVarConfiguration);
            }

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

            // Add x-impersonation-principal header for impersonation if provided
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                // The header value is the principal serialized as JSON, not the bare identifier. A
                // null or empty identifier adds no header, and the call runs as the key's own
                // identity.
                var impersonationPrincipal = new WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(impersonationPrincipal));
            }

            // query is always sent. It was checked only for null, so an empty query string still
            // reaches the service.
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "query", query));
            if (advanced != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "advanced", advanced));
            if (sortField != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "sortField", sortField));
            // sortDirection is added unconditionally, so even the enum's default value is always
            // sent, unlike the nullable parameters around it.
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "sortDirection", sortDirection));
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "uid", uid));
            // Paging values are sent only when given, so the service's own defaults apply
            // otherwise; zero is a value and is sent.
            if (skip != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "skip", skip));
            if (take != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "take", take));
            if (apiVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));
            // The API key comes from the per-call configuration, so a key set by the configuration
            // action applies to this request only.
            cyroRel.WF.API.Client.IReadableConfiguration localVarReadableConfiguration = (cyroRel.WF.API.Client.IReadableConfiguration)localVarConfiguration ?? this.Configuration;
            if (!string.IsNullOrEmpty(localVarReadableConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarReadableConfiguration.GetApiKeyWithPrefix("X-APIKEY"));
            }


            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<Object>("/api/Search", localVarRequestOptions, localVarReadableConfiguration, cancellationToken).ConfigureAwait(false);

            // The factory sees every response, including successful ones; only a non-null result
            // is thrown, otherwise the response is returned as is.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("Search", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

    }
}

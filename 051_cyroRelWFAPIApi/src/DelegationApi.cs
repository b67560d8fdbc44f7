using System;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.WF.Abstractions.Models;

using cyroRel.WF.API.Client;

namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class DelegationApi : IDelegationApi
    {
        /// <summary>
        /// This starting value never lasts, because every constructor replaces it with
        /// Configuration.DefaultExceptionFactory. It only matters if a caller later sets
        /// ExceptionFactory back to this lambda. In that case no response is ever turned into an
        /// exception.
        /// </summary>
        private cyroRel.WF.API.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="DelegationApi"/> class
        /// using Configuration.Default
        /// </summary>
        /// <returns></returns>
        public DelegationApi() : this((string) null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DelegationApi"/> class
        /// </summary>
        /// <returns></returns>
        public DelegationApi(String basePath)
        {
            // The global configuration is merged with one that carries only basePath. With the
            // parameterless constructor, basePath is null. The resulting base path then depends on
            // how MergeConfigurations treats a null value.
            this.Configuration = cyroRel.WF.API.Client.Configuration.MergeConfigurations(
                cyroRel.WF.API.Client.GlobalConfiguration.Instance,
                new cyroRel.WF.API.Client.Configuration { BasePath = basePath }
            );
            // The blocking client and the asynchronous client are separate instances built from
            // the same merged base path. Replacing one through its property does not affect the
            // other.
            this.Client = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DelegationApi"/> class using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        /// <returns></returns>
        public DelegationApi(cyroRel.WF.API.Client.Configuration configuration)
        {
            // A null configuration is rejected here, before the global merge.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The caller's configuration is merged with the global instance rather than used
            // directly. Later changes to the passed object are therefore not guaranteed to reach
            // this API.
            this.Configuration = cyroRel.WF.API.Client.Configuration.MergeConfigurations(
                cyroRel.WF.API.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DelegationApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public DelegationApi(cyroRel.WF.API.Client.ISynchronousClient client, cyroRel.WF.API.Client.IAsynchronousClient asyncClient, cyroRel.WF.API.Client.IReadableConfiguration configuration)
        {
            // All three dependencies are required. A null in any one throws before any field is
            // assigned.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The injected clients and configuration are used exactly as given, with no merge with
            // the global configuration. This is the only constructor that skips that merge.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
            this.Configuration = configuration;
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
        public string GetBasePath()
        {
            // The value is read from the configuration each time, so replacing Configuration
            // changes the path reported here.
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
                // Only a single-target delegate is allowed. Each call uses the one exception the
                // factory returns, and a combined delegate would return only the last handler's
                // result. Adding a handler with += therefore makes every later read of this
                // property throw, which causes every API call on this instance to fail.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // The setter accepts null or a multicast delegate without complaint. A multicast value
            // is only rejected later, on the next read by the getter.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Deletes user delegation for the specifed user 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userId">The user UID</param>
        /// <param name="apiVersion">Api version (optional)</param>
        /// <param name="impersonationUid">Impersonated principal UID (optional)</param>
        /// <returns></returns>
        public void DeleteUserDelegation(string userId, string apiVersion = default(string), string impersonationUid = default(string))
        {
             // The response is discarded. Failures still surface, because the called method either
             // throws or has the exception factory throw.
             DeleteUserDelegationWithHttpInfo(userId, apiVersion, impersonationUid);
        }

        /// <summary>
        /// Deletes user delegation for the specifed user 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userId">The user UID</param>
        /// <param name="apiVersion">Api version (optional)</param>
        /// <param name="impersonationUid">Impersonated principal UID (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public cyroRel.WF.API.Client.ApiResponse<object> DeleteUserDelegationWithHttpInfo(string userId, string apiVersion = default(string), string impersonationUid = default(string))
        {
            // verify the required parameter 'userId' is set
            if (userId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'userId' when calling DelegationApi->DeleteUserDelegation");

            // A new options object is built on each call, so headers and query values never carry
            // over between requests.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // No request body type is declared for this operation. A Content-Type header is added
            // only when the selection returns a value.
            string[] _contentTypes = new string[] {
            };
            // A null result means the Content-Type header is left out entirely rather than sent
            // empty.
            string _contentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (_contentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
            };
            // No response type is declared for delete. The Accept header is sent only if the
            // selection yields a value for the empty list.
            string _accept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (_accept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", _accept);

            // impersonation header
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                // The impersonation header carries the principal reference serialized as JSON, not
                // the bare UID. An empty UID counts as no impersonation and sends no header.
                WorkflowPrincipalRef workflowPrincipalRef = new WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(workflowPrincipalRef));
            }

            // query parameters
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "userId", userId));
            // Only null omits api-version. An empty string is still sent as a query value, unlike
            // impersonationUid, where empty is treated as absent.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // authentication (APIKEY) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Delete<Object>("/api/Delegation", localVarRequestOptions, this.Configuration);

            // The ExceptionFactory property runs its multicast check on every read, here and on
            // the call below.
            if (ExceptionFactory != null)
            {
                // The operation name passed to the factory lets it name the failing call. A null
                // result means the response is accepted and returned.
                Exception exception = ExceptionFactory("DeleteUserDelegation", localVarResponse);
                if (exception != null) throw exception;
            }

            // A successful delete carries no typed payload, so callers get only the status and
            // header data in the response.
            return localVarResponse;
        }

        /// <summary>
        /// Deletes user delegation for the specifed user 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userId">The user UID</param>
        /// <param name="apiVersion">Api version (optional)</param>
        /// <param name="impersonationUid">Impersonated principal UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task DeleteUserDelegationAsync(string userId, string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
             // A null configuration action means the shared configuration is used unchanged.
             await DeleteUserDelegationWithConfigAsync(userId, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Deletes user delegation for the specifed user 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userId">The user UID</param>
        /// <param name="apiVersion">Api version (optional)</param>
        /// <param name="configuration">a function to transform the configuration.</param>
        /// <param name="impersonationUid">Impersonated principal UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task DeleteUserDelegationWithConfigAsync(string userId, string apiVersion = default(string), System.Action<cyroRel.WF.API.Client.Configuration> configuration = null, string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
             // The response returned by the inner call is dropped. Errors still propagate as
             // exceptions.
             await DeleteUserDelegationWithHttpInfoWithConfigAsync(userId, apiVersion, configuration, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Deletes user delegation for the specifed user 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userId">The user UID</param>
        /// <param name="apiVersion">Api version (optional)</param>
        /// <param name="impersonationUid">Impersonated principal UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> DeleteUserDelegationWithHttpInfoAsync(string userId, string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null configuration action means no clone is made and the instance configuration is
            // used directly.
            return await DeleteUserDelegationWithHttpInfoWithConfigAsync(userId, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Deletes user delegation for the specifed user 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userId">The user UID</param>
        /// <param name="apiVersion">Api version (optional)</param>
        /// <param name="configuration">a function to transform the configuration.</param>
        /// <param name="impersonationUid">Impersonated principal UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> DeleteUserDelegationWithHttpInfoWithConfigAsync(string userId, string apiVersion = default(string), System.Action<cyroRel.WF.API.Client.Configuration> configuration = null, string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'userId' is set
            if (userId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'userId' when calling DelegationApi->DeleteUserDelegation");

            // The per-call action applies only when the shared Configuration is the concrete
            // Configuration type. With any other IReadableConfiguration, the action is ignored and
            // the shared object is used unchanged.
            cyroRel.WF.API.Client.IReadableConfiguration localVarConfiguration = this.Configuration;
            var localVarConcreteConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;
            if (configuration != null && localVarConcreteConfiguration != null)
            {
                // The configuration is cloned before the action runs. This keeps the change
                // confined to this request and leaves this.Configuration, which other calls share,
                // untouched.
                cyroRel.WF.API.Client.Configuration localVarClonedConfiguration = cyroRel.WF.API.ClientProvider.ConfigurationExtensions.Clone(localVarConcreteConfiguration);
                // The action runs after cloning and before any header is built. That lets it
                // change the API key used further down for this call only.
                configuration(localVarClonedConfiguration);
                localVarConfiguration = localVarClonedConfiguration;
            }

            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
            // A Content-Type header is added only when the selection over the empty list returns a
            // value.
            string _contentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (_contentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
            };
            // An empty accept list leaves it to the selection whether an Accept header is sent at
            // all.
            string _accept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (_accept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", _accept);

            // impersonation header
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                // The impersonated principal is sent as a JSON-serialized reference. Null or empty
                // means no header.
                WorkflowPrincipalRef workflowPrincipalRef = new WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(workflowPrincipalRef));
            }

            // query parameters
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "userId", userId));
            // Only null leaves out api-version. An empty string is sent as a query value.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // authentication (APIKEY) required
            if (!String.IsNullOrEmpty(localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.DeleteAsync<Object>("/api/Delegation", localVarRequestOptions, localVarConfiguration, cancellationToken).ConfigureAwait(false);

            // Each read of ExceptionFactory repeats the multicast check, so a combined delegate
            // throws here after the request has already been sent.
            if (ExceptionFactory != null)
            {
                // The factory sees the raw response. A non-null exception it returns replaces the
                // normal return.
                Exception exception = ExceptionFactory("DeleteUserDelegation", localVarResponse);
                if (exception != null) throw exception;
            }

            // The delete response has no typed body and only status and headers are meaningful.
            return localVarResponse;
        }

        /// <summary>
        /// Gets user delegation 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userId">The user UID</param>
        /// <param name="apiVersion">Api version (optional)</param>
        /// <param name="impersonationUid">Impersonated principal UID (optional)</param>
        /// <returns>IUserDelegation</returns>
        public cyroRel.WF.Abstractions.Models.IUserDelegation GetUserDelegation(string userId, string apiVersion = default(string), string impersonationUid = default(string))
        {
            // Errors are raised by the inner call. Here only the payload is unwrapped, and headers
            // and status are dropped.
            cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.Abstractions.Models.IUserDelegation> localVarResponse = GetUserDelegationWithHttpInfo(userId, apiVersion, impersonationUid);
            // Data is whatever the client produced for the response. This method does not check it
            // for null.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets user delegation 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userId">The user UID</param>
        /// <param name="apiVersion">Api version (optional)</param>
        /// <param name="impersonationUid">Impersonated principal UID (optional)</param>
        /// <returns>ApiResponse of IUserDelegation</returns>
        public cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.Abstractions.Models.IUserDelegation> GetUserDelegationWithHttpInfo(string userId, string apiVersion = default(string), string impersonationUid = default(string))
        {
            // verify the required parameter 'userId' is set
            if (userId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'userId' when calling DelegationApi->GetUserDelegation");

            // Options are created per request, so nothing leaks between calls.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
            string _contentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (_contentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/json"
                };
            string _accept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (_accept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", _accept);

            // impersonation header
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                // The impersonation reference is JSON-serialized into the header. An empty UID
                // counts as none.
                WorkflowPrincipalRef workflowPrincipalRef = new WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(workflowPrincipalRef));
            }

            // query parameters
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "userId", userId));
            // Only null leaves out api-version. An empty string is sent.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // authentication (APIKEY) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The header is added only when the prefixed key is non-empty.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Get<cyroRel.WF.Abstractions.Models.IUserDelegation>("/api/Delegation", localVarRequestOptions, this.Configuration);

            // Each read of ExceptionFactory re-runs the multicast check.
            if (ExceptionFactory != null)
            {
                // The name "GetUserDelegation" is passed so the factory can name the failing call.
                Exception exception = ExceptionFactory("GetUserDelegation", localVarResponse);
                if (exception != null) throw exception;
            }

            // The typed response is returned together with its status and headers.
            return localVarResponse;
        }

        /// <summary>
        /// Gets user delegation 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userId">The user UID</param>
        /// <param name="apiVersion">Api version (optional)</param>
        /// <param name="impersonationUid">Impersonated principal UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IUserDelegation</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.Abstractions.Models.IUserDelegation> GetUserDelegationAsync(string userId, string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null action means the shared configuration is used as is.
            return await GetUserDelegationWithConfigAsync(userId, apiVersion, null, impersonationUid, cancellationToken);

        }

        /// <summary>
        /// Gets user delegation 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userId">The user UID</param>
        /// <param name="apiVersion">Api version (optional)</param>
        /// <param name="configuration">a function to transform the configuration.</param>
        /// <param name="impersonationUid">Impersonated principal UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of IUserDelegation</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.Abstractions.Models.IUserDelegation> GetUserDelegationWithConfigAsync(string userId, string apiVersion = default(string), System.Action<cyroRel.WF.API.Client.Configuration> configuration = null, string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // The payload is unwrapped only after the factory has had a chance to throw.
            cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.Abstractions.Models.IUserDelegation> localVarResponse = await GetUserDelegationWithHttpInfoWithConfigAsync(userId, apiVersion, configuration, impersonationUid, cancellationToken);
            // The status and headers are dropped here. Use the WithHttpInfo forms to keep them.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Gets user delegation 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userId">The user UID</param>
        /// <param name="apiVersion">Api version (optional)</param>
        /// <param name="impersonationUid">Impersonated principal UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (IUserDelegation)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.Abstractions.Models.IUserDelegation>> GetUserDelegationWithHttpInfoAsync(string userId, string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null action means no clone is made.
            return await GetUserDelegationWithHttpInfoWithConfigAsync(userId, apiVersion, null, impersonationUid, cancellationToken);

        }

        /// <summary>
        /// Gets user delegation 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userId">The user UID</param>
        /// <param name="apiVersion">Api version (optional)</param>
        /// <param name="configuration">a function to transform the configuration.</param>
        /// <param name="impersonationUid">Impersonated principal UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (IUserDelegation)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.Abstractions.Models.IUserDelegation>> GetUserDelegationWithHttpInfoWithConfigAsync(string userId, string apiVersion = default(string), System.Action<cyroRel.WF.API.Client.Configuration> configuration = null, string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'userId' is set
            if (userId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'userId' when calling DelegationApi->GetUserDelegation");

            // The per-call action applies only when the shared Configuration is the concrete
            // Configuration type. Otherwise the action is skipped and the shared object is used as
            // it is.
            cyroRel.WF.API.Client.IReadableConfiguration localVarConfiguration = this.Configuration;
            var localVarConcreteConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;
            if (configuration != null && localVarConcreteConfiguration != null)
            {
                // This clone keeps the per-call change off this.Configuration, which all calls on
                // this instance share.
                cyroRel.WF.API.Client.Configuration localVarClonedConfiguration = cyroRel.WF.API.ClientProvider.ConfigurationExtensions.Clone(localVarConcreteConfiguration);
                configuration(localVarClonedConfiguration);
                localVarConfiguration = localVarClonedConfiguration;
            }

            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
            string _contentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (_contentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/json"
                };
            // The JSON accept list makes this selection yield an Accept header, assuming the
            // selection returns one for a non-empty list.
            string _accept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (_accept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", _accept);

            // impersonation header
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                // The impersonation reference is sent as JSON. Null or empty means no header.
                WorkflowPrincipalRef workflowPrincipalRef = new WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(workflowPrincipalRef));
            }

            // query parameters
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "userId", userId));
            // Only null leaves out api-version.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // authentication (APIKEY) required
            if (!String.IsNullOrEmpty(localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The key comes from the per-call configuration.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<cyroRel.WF.Abstractions.Models.IUserDelegation>("/api/Delegation", localVarRequestOptions, localVarConfiguration, cancellationToken).ConfigureAwait(false);

            // Each read of ExceptionFactory re-runs the multicast check.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetUserDelegation", localVarResponse);
                if (exception != null) throw exception;
            }

            // The typed response is returned with its status and headers.
            return localVarResponse;
        }

        /// <summary>
        /// Sets user delegation for the specifed user 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userId">The user UID</param>
        /// <param name="delegateUserId">The delegate user UID</param>
        /// <param name="start">The start date in the UTC format</param>
        /// <param name="end">The end date in the UTC format. Can be DateTime.MaxValue, if the delegation period is unlimited</param>
        /// <param name="apiVersion">Api version (optional)</param>
        /// <param name="impersonationUid">Impersonated principal UID (optional)</param>
        /// <returns></returns>
        public void SetUserDelegation(string userId, string delegateUserId, DateTime start, DateTime end, string apiVersion = default(string), string impersonationUid = default(string))
        {
             // The response is discarded, and errors surface as exceptions.
             SetUserDelegationWithHttpInfo(userId, delegateUserId, start, end, apiVersion, impersonationUid);
        }

        /// <summary>
        /// Sets user delegation for the specifed user 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userId">The user UID</param>
        /// <param name="delegateUserId">The delegate user UID</param>
        /// <param name="start">The start date in the UTC format</param>
        /// <param name="end">The end date in the UTC format. Can be DateTime.MaxValue, if the delegation period is unlimited</param>
        /// <param name="apiVersion">Api version (optional)</param>
        /// <param name="impersonationUid">Impersonated principal UID (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public cyroRel.WF.API.Client.ApiResponse<object> SetUserDelegationWithHttpInfo(string userId, string delegateUserId, DateTime start, DateTime end, string apiVersion = default(string), string impersonationUid = default(string))
        {
            // verify the required parameter 'userId' is set
            if (userId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'userId' when calling DelegationApi->SetUserDelegation");
            // verify the required parameter 'delegateUserId' is set
            if (delegateUserId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'delegateUserId' when calling DelegationApi->SetUserDelegation");

            // Options are created per request.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
            // No body is declared, so every value for this operation travels in the query string.
            string _contentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (_contentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
            };
            string _accept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (_accept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", _accept);

            // impersonation header
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                // The impersonation reference is serialized as JSON. An empty UID sends no header.
                WorkflowPrincipalRef workflowPrincipalRef = new WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(workflowPrincipalRef));
            }

            // query parameters
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "userId", userId));
            // The delegate is given as a required query value, and null was rejected above. Get,
            // set and delete share one path and differ only by HTTP verb.
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "delegateUserId", delegateUserId));
            // start and end are formatted by ParameterToMultiMap. Their Kind is not checked here,
            // although the documentation expects UTC.
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "start", start));
            // The documentation says DateTime.MaxValue stands for an unlimited period. No check
            // here compares end with start.
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "end", end));
            // Only null leaves out api-version. An empty string is sent.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // authentication (APIKEY) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The header is added only when the prefixed key is non-empty.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Put<Object>("/api/Delegation", localVarRequestOptions, this.Configuration);

            // Each read of ExceptionFactory re-runs the multicast check.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("SetUserDelegation", localVarResponse);
                if (exception != null) throw exception;
            }

            // A set returns no typed payload.
            return localVarResponse;
        }

        /// <summary>
        /// Sets user delegation for the specifed user 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userId">The user UID</param>
        /// <param name="delegateUserId">The delegate user UID</param>
        /// <param name="start">The start date in the UTC format</param>
        /// <param name="end">The end date in the UTC format. Can be DateTime.MaxValue, if the delegation period is unlimited</param>
        /// <param name="apiVersion">Api version (optional)</param>
        /// <param name="impersonationUid">Impersonated principal UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task SetUserDelegationAsync(string userId, string delegateUserId, DateTime start, DateTime end, string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
             // A null action means the shared configuration is used.
             await SetUserDelegationWithConfigAsync(userId, delegateUserId, start, end, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Sets user delegation for the specifed user 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userId">The user UID</param>
        /// <param name="delegateUserId">The delegate user UID</param>
        /// <param name="start">The start date in the UTC format</param>
        /// <param name="end">The end date in the UTC format. Can be DateTime.MaxValue, if the delegation period is unlimited</param>
        /// <param name="apiVersion">Api version (optional)</param>
        /// <param name="configuration">a function to transform the configuration.</param>
        /// <param name="impersonationUid">Impersonated principal UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task SetUserDelegationWithConfigAsync(string userId, string delegateUserId, DateTime start, DateTime end, string apiVersion = default(string), System.Action<cyroRel.WF.API.Client.Configuration> configuration = null, string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
             // The inner response is dropped, and errors propagate as exceptions.
             await SetUserDelegationWithHttpInfoWithConfigAsync(userId, delegateUserId, start, end, apiVersion, configuration, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Sets user delegation for the specifed user 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userId">The user UID</param>
        /// <param name="delegateUserId">The delegate user UID</param>
        /// <param name="start">The start date in the UTC format</param>
        /// <param name="end">The end date in the UTC format. Can be DateTime.MaxValue, if the delegation period is unlimited</param>
        /// <param name="apiVersion">Api version (optional)</param>
        /// <param name="impersonationUid">Impersonated principal UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> SetUserDelegationWithHttpInfoAsync(string userId, string delegateUserId, DateTime start, DateTime end, string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null action means no clone is made.
            return await SetUserDelegationWithHttpInfoWithConfigAsync(userId, delegateUserId, start, end, apiVersion, null, impersonationUid, cancellationToken);
        }

        /// <summary>
        /// Sets user delegation for the specifed user 
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="userId">The user UID</param>
        /// <param name="delegateUserId">The delegate user UID</param>
        /// <param name="start">The start date in the UTC format</param>
        /// <param name="end">The end date in the UTC format. Can be DateTime.MaxValue, if the delegation period is unlimited</param>
        /// <param name="apiVersion">Api version (optional)</param>
        /// <param name="configuration">a function to transform the configuration.</param>
        /// <param name="impersonationUid">Impersonated principal UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> SetUserDelegationWithHttpInfoWithConfigAsync(string userId, string delegateUserId, DateTime start, DateTime end, string apiVersion = default(string), System.Action<cyroRel.WF.API.Client.Configuration> configuration = null, string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'userId' is set
            if (userId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'userId' when calling DelegationApi->SetUserDelegation");
            // verify the required parameter 'delegateUserId' is set
            if (delegateUserId == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'delegateUserId' when calling DelegationApi->SetUserDelegation");

            // The per-call action applies only when the shared Configuration is the concrete
            // Configuration type. Otherwise the action is skipped.
            cyroRel.WF.API.Client.IReadableConfiguration localVarConfiguration = this.Configuration;
            var localVarConcreteConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;
            if (configuration != null && localVarConcreteConfiguration != null)
            {
                // The configuration is cloned first so the action changes only this request and
                // not the instance's shared configuration.
                cyroRel.WF.API.Client.Configuration localVarClonedConfiguration = cyroRel.WF.API.ClientProvider.ConfigurationExtensions.Clone(localVarConcreteConfiguration);
                configuration(localVarClonedConfiguration);
                localVarConfiguration = localVarClonedConfiguration;
            }

            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            string[] _contentTypes = new string[] {
            };
            // No body is declared, so every value goes in the query string.
            string _contentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (_contentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
            };
            string _accept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (_accept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", _accept);

            // impersonation header
            if (!string.IsNullOrEmpty(impersonationUid))
            {
                // The impersonation reference is serialized as JSON. An empty UID counts as none.
                WorkflowPrincipalRef workflowPrincipalRef = new WorkflowPrincipalRef { UID = impersonationUid };
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", Newtonsoft.Json.JsonConvert.SerializeObject(workflowPrincipalRef));
            }

            // query parameters
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "userId", userId));
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "delegateUserId", delegateUserId));
            // start and end are formatted by ParameterToMultiMap, and their Kind is not checked
            // here.
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "start", start));
            // end may be DateTime.MaxValue to mean unlimited. Ordering against start is not
            // checked here.
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "end", end));
            // Only null leaves out api-version.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // authentication (APIKEY) required
            if (!String.IsNullOrEmpty(localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The key comes from the per-call configuration, possibly the modified clone.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", localVarConfiguration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.PutAsync<Object>("/api/Delegation", localVarRequestOptions, localVarConfiguration, cancellationToken).ConfigureAwait(false);

            // Each read of ExceptionFactory re-runs the multicast check.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("SetUserDelegation", localVarResponse);
                if (exception != null) throw exception;
            }

            // The response carries only status and headers.
            return localVarResponse;
        }

    }
}

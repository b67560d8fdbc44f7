using System;
using System.Threading;
using System.Threading.Tasks;
using RestSharp;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class SettingsApi : ISettingsApi, ISettingsApiSync, cyroRel.Core.API.Client.IApiAccessor, ISettingsApiAsync
    {

        /// <summary>
        /// The field's default returns null for every response, which would mean no exception is
        /// ever raised. Every constructor replaces it with Configuration.DefaultExceptionFactory.
        /// </summary>
        private cyroRel.Core.API.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsApi"/> class
        /// using Configuration.Default
        /// </summary>
        /// <returns></returns>
        public SettingsApi() : this((string) null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsApi"/> class
        /// </summary>
        /// <param name="basePath">The target service's base path in URL format.</param>
        /// <returns></returns>
        public SettingsApi(String basePath)
        {
            // The instance configuration is built by merging the global instance with a new
            // Configuration that holds only the base path. The result is fixed at construction, so
            // later changes to the global instance need a new SettingsApi to take effect here.
            Configuration =
            cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                new cyroRel.Core.API.Client.Configuration {BasePath = basePath}
            );
            // The synchronous and asynchronous clients are two separate ApiClient objects built
            // from the same merged base path.
            Client = new cyroRel.Core.API.Client.ApiClient(Configuration.BasePath);
            AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(Configuration.BasePath);
            ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsApi"/> class using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        /// <returns></returns>
        public SettingsApi(cyroRel.Core.API.Client.Configuration configuration)
        {
            if (configuration == null) throw new ArgumentNullException("configuration");

            // This merges with the global instance in the same way as the basePath constructor, so
            // the caller's object is an input to the merge, not the stored configuration.
            Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                configuration
            );
            Client = new cyroRel.Core.API.Client.ApiClient(Configuration.BasePath);
            AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(Configuration.BasePath);
            ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public SettingsApi(cyroRel.Core.API.Client.ISynchronousClient client, cyroRel.Core.API.Client.IAsynchronousClient asyncClient, cyroRel.Core.API.Client.IReadableConfiguration configuration)
        {
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // Unlike the other constructors, this one stores the given clients and configuration
            // as they are, without merging in the global instance. Base path and credentials come
            // only from what the caller passes.
            Client = client;
            AsynchronousClient = asyncClient;
            Configuration = configuration;
            // Even with injected clients, error responses still go through the default factory
            // unless ExceptionFactory is reassigned.
            ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// The client for accessing this underlying API asynchronously.
        /// </summary>
        public cyroRel.Core.API.Client.IAsynchronousClient AsynchronousClient { get; set; }

        /// <summary>
        /// The client for accessing this underlying API synchronously.
        /// </summary>
        public cyroRel.Core.API.Client.ISynchronousClient Client { get; set; } 

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // The base path is read from Configuration, not from Client. After Client or
            // Configuration is reassigned, the two may disagree.
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public IReadableConfiguration Configuration { get; set;}

        /// <summary>
        /// Provides a factory method hook for the creation of exceptions.
        /// </summary>
        public cyroRel.Core.API.Client.ExceptionFactory ExceptionFactory
        {
            get
            {
                // A multicast delegate returns only the last handler's result, so an earlier
                // handler's exception would be silently lost. The getter therefore rejects any
                // invocation list longer than one instead of picking a result.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    // This is raised on every read of the property, including the reads inside
                    // each API call. Assigning a combined delegate therefore makes every later
                    // call on this instance fail here.
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Returns the url by service name
        /// </summary> 
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="serviceName">The service name</param>
        /// <param name="xImpersonation">The email of the user to impersonate (optional) (default to null)</param>
        /// <returns>string</returns>
        public String GetServiceUrl(cyroRel.Core.API.Model.Service serviceName, string xImpersonation = null)
        {
           // Only Data is returned; status code and headers are dropped. Use the WithHttpInfo
           // variant when those are needed.
           ApiResponse<string> localVarResponse = GetServiceUrlWithHttpInfo(serviceName, xImpersonation);
           return localVarResponse.Data;
        }

        /// <summary>
        /// Returns the url by service name
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="serviceName">The service name</param>
        /// <param name="xImpersonation">The email of the user to impersonate (optional) (default to null)</param>
        /// <returns>ApiResponse of string</returns>
        public cyroRel.Core.API.Client.ApiResponse<string> GetServiceUrlWithHttpInfo(cyroRel.Core.API.Model.Service serviceName, string xImpersonation = null)
        {

            // Each request starts from Configuration.DefaultHeaders, and auth values are read from
            // Configuration per call. Changing the Configuration property therefore affects later
            // calls without rebuilding the clients.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(
                Configuration.DefaultHeaders
                );

            // to determine the Content-Type header
            String[] localVarHttpHeaderContentTypes = new String[] {
                    
                };
            String localVarHttpHeaderContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            // The content-type list is empty because this GET sends no body. A header is added
            // only when the selector returns a value and the default headers do not already set
            // Content-Type.
            if (localVarHttpHeaderContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpHeaderContentType);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                  "application/json"
              };
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            // An Accept value already present in the default headers takes precedence over
            // application/json.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The Service value is turned into text and fills the {serviceName} placeholder in the
            // route template.
            localVarRequestOptions.PathParameters.Add("serviceName", cyroRel.Core.API.Client.ClientUtils.ParameterToString(serviceName)); // path parameter
            // The impersonation header is left out only for null. An empty string is still sent as
            // an empty X-Impersonation header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // A null or empty token adds no bearer header. Bearer, API-key and basic credentials
            // are each checked on their own, so several can go out on one request.
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key goes into the query string under the name "key", not into a header.
                // Its value is read through GetApiKeyWithPrefix, so any configured prefix is part
                // of what is sent.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }

            // authentication (LoginApi) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are sent when either the user name or the password is
                // non-empty. A null part joins as an empty string, so user name "u" with a null
                // password encodes "u:".
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<string>("/api/v1/settings/url/{serviceName}", localVarRequestOptions, this.Configuration);
            // If ExceptionFactory is set to null, the response is returned without any status
            // check in this method.
            if (ExceptionFactory != null)
            {
                // The operation name is passed so the factory can say which call failed.
                Exception exception = ExceptionFactory("GetServiceUrl", localVarResponse);
                // Whether an error status throws depends only on the factory. A factory that
                // returns null for a response passes it through to the caller.
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Returns the url by service name
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="serviceName">The service name</param>
        /// <param name="xImpersonation">The email of the user to impersonate (optional) (default to null)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        public async System.Threading.Tasks.Task<String> GetServiceUrlAsync(cyroRel.Core.API.Model.Service serviceName, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken))
        {
             // ConfigureAwait(false) keeps the continuation off the caller's synchronization
             // context, so blocking callers on such a context do not deadlock on this await.
             ApiResponse<string> localVarResponse = await GetServiceUrlWithHttpInfoAsync(serviceName, xImpersonation, cancellationToken).ConfigureAwait(false);
             return localVarResponse.Data;

        }

        /// <summary>
        /// Returns the url by service name
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="serviceName">The service name</param>
        /// <param name="xImpersonation">The email of the user to impersonate (optional) (default to null)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (string)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<string>> GetServiceUrlWithHttpInfoAsync(cyroRel.Core.API.Model.Service serviceName, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken))
        {

            // This builds the same request as the synchronous variant. Keep the header, path and
            // auth steps in both methods identical when changing either.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(
                Configuration.DefaultHeaders
                );

            // to determine the Content-Type header
            String[] localVarHttpHeaderContentTypes = new String[] {
                    
                };
            String localVarHttpHeaderContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpHeaderContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpHeaderContentType);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                  "application/json"
              };
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            localVarRequestOptions.PathParameters.Add("serviceName", cyroRel.Core.API.Client.ClientUtils.ParameterToString(serviceName)); // path parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }

            // authentication (LoginApi) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<string>("/api/v1/settings/url/{serviceName}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                // The operation name matches the synchronous variant, so the factory cannot tell
                // sync from async calls.
                Exception exception = ExceptionFactory("GetServiceUrl", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Returns all the urls of all registered services
        /// </summary> 
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">The email of the user to impersonate (optional) (default to null)</param>
        /// <returns>InlineResponse2001</returns>
        public cyroRel.Core.API.Model.InlineResponse2001 ListServiceUrl(string xImpersonation = null)
        {
           // Only the deserialized body is returned; status code and headers are dropped.
           ApiResponse<cyroRel.Core.API.Model.InlineResponse2001> localVarResponse = ListServiceUrlWithHttpInfo(xImpersonation);
           return localVarResponse.Data;
        }

        /// <summary>
        /// Returns all the urls of all registered services
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">The email of the user to impersonate (optional) (default to null)</param>
        /// <returns>ApiResponse of InlineResponse2001</returns>
        public cyroRel.Core.API.Client.ApiResponse<cyroRel.Core.API.Model.InlineResponse2001> ListServiceUrlWithHttpInfo(string xImpersonation = null)
        {

            // This builds the same request as GetServiceUrlWithHttpInfo, minus the path parameter,
            // because this route has no placeholder.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(
                Configuration.DefaultHeaders
                );

            // to determine the Content-Type header
            String[] localVarHttpHeaderContentTypes = new String[] {
                    
                };
            String localVarHttpHeaderContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpHeaderContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpHeaderContentType);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                  "application/json"
              };
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // As with the single-service call, only null omits the impersonation header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }

            // authentication (LoginApi) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<cyroRel.Core.API.Model.InlineResponse2001>("/api/v1/settings/url", localVarRequestOptions, this.Configuration);
            if (ExceptionFactory != null)
            {
                // The operation name passed here is the one the factory sees for both list
                // variants.
                Exception exception = ExceptionFactory("ListServiceUrl", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Returns all the urls of all registered services
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">The email of the user to impersonate (optional) (default to null)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of InlineResponse2001</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Model.InlineResponse2001> ListServiceUrlAsync(string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken))
        {
             // ConfigureAwait(false) avoids resuming on the caller's context, as in
             // GetServiceUrlAsync.
             ApiResponse<cyroRel.Core.API.Model.InlineResponse2001> localVarResponse = await ListServiceUrlWithHttpInfoAsync(xImpersonation, cancellationToken).ConfigureAwait(false);
             return localVarResponse.Data;

        }

        /// <summary>
        /// Returns all the urls of all registered services
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">The email of the user to impersonate (optional) (default to null)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (InlineResponse2001)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<cyroRel.Core.API.Model.InlineResponse2001>> ListServiceUrlWithHttpInfoAsync(string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken))
        {

            // This mirrors ListServiceUrlWithHttpInfo. The two must stay in step so sync and async
            // calls send the same request.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(
                Configuration.DefaultHeaders
                );

            // to determine the Content-Type header
            String[] localVarHttpHeaderContentTypes = new String[] {
                    
                };
            String localVarHttpHeaderContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(localVarHttpHeaderContentTypes);
            if (localVarHttpHeaderContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpHeaderContentType);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                  "application/json"
              };
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }

            // authentication (LoginApi) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<cyroRel.Core.API.Model.InlineResponse2001>("/api/v1/settings/url", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                // The same factory check applies here, so error handling for the async list call
                // matches the synchronous one.
                Exception exception = ExceptionFactory("ListServiceUrl", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

    }
}

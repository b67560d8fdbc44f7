using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using RestSharp;
using cyroRel.Core.AdminAPI.Client;

namespace cyroRel.Core.AdminAPI.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class DocsApi : IDocsApi, IDocsApiSync, IApiAccessor, IDocsApiAsync
    {
        /// <summary>
        /// The initial factory never produces an exception. Every constructor replaces it with
        /// Configuration.DefaultExceptionFactory, so this value applies only if the property is set
        /// back to it.
        /// </summary>
        private ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocsApi"/> class
        /// using Configuration object
        /// </summary>
        /// <returns></returns>
        public DocsApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocsApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="basePath">The base path.</param>
        /// <returns></returns>
        public DocsApi(String basePath)
        {
            // The given base path, which is null from the parameterless constructor, is merged
            // with the global settings, and the merged result decides the path the clients use.
            this.Configuration = cyroRel.Core.AdminAPI.Client.Configuration.MergeConfigurations(
                GlobalConfiguration.Instance,
                new cyroRel.Core.AdminAPI.Client.Configuration { BasePath = basePath }
            );
            // Both clients capture the base path once, here. Replacing Configuration later does
            // not rebuild them, so requests keep going to this path.
            this.Client = new ApiClient(this.Configuration.BasePath);
            // A separate instance backs the async calls, so the sync and async paths can be
            // swapped independently through the properties.
            this.AsynchronousClient = new ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = cyroRel.Core.AdminAPI.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocsApi"/> class
        /// using a Configuration object.
        /// </summary>
        /// <param name="configuration">An instance of Configuration.</param>
        /// <returns></returns>
        public DocsApi(cyroRel.Core.AdminAPI.Client.Configuration configuration)
        {
            // The argument is checked before merging.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The caller's configuration is layered over GlobalConfiguration.Instance rather than
            // used alone.
            this.Configuration = cyroRel.Core.AdminAPI.Client.Configuration.MergeConfigurations(
                GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = cyroRel.Core.AdminAPI.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocsApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public DocsApi(ISynchronousClient client, IAsynchronousClient asyncClient, IReadableConfiguration configuration)
        {
            // All three dependencies are required, and none is created as a fallback.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // Injected clients and configuration are used as given, with no merge with
            // GlobalConfiguration, unlike the other constructors.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
            this.Configuration = configuration;
            this.ExceptionFactory = cyroRel.Core.AdminAPI.Client.Configuration.DefaultExceptionFactory;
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
            // This reads the current Configuration, which may differ from the path the clients
            // captured at construction.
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
        public cyroRel.Core.AdminAPI.Client.ExceptionFactory ExceptionFactory
        {
            get
            {
                // A delegate combined with += has more than one target, and calling it would
                // return only the last target's result, so such a factory is rejected. The check
                // runs on every read, not in the setter, so a combined delegate can be stored and
                // only fails when a request uses it.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // Setting null is allowed and turns off error translation: the response is then
            // returned to the caller whatever its status.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Downloads a document using the provided SQL query parameters.
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="searchField">Document query search field/entity.</param>
        /// <param name="searchValue">Document query search value.</param>
        /// <param name="conSearchField">Document query condition search field/entity. (optional)</param>
        /// <param name="conSearchValue">Document query condition search value. (optional)</param>
        /// <param name="docVersion">Document version limitation to only download the top version (optional)</param>
        /// <param name="xImpersonation">Uid of a user to impersonate if using an admin API token. (optional)</param>
        /// <returns>Stream</returns>
        public System.IO.Stream DownloadMail(string searchField, string searchValue, string conSearchField = null, string conSearchValue = null, int? docVersion = null, string xImpersonation = null)
        {
            ApiResponse<System.IO.Stream> localVarResponse = DownloadMailWithHttpInfo(searchField, searchValue, conSearchField, conSearchValue, docVersion, xImpersonation);
            // Only the body stream is returned, and status and headers are dropped. Use
            // DownloadMailWithHttpInfo when they are needed.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Downloads a document using the provided SQL query parameters.
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="searchField">Document query search field/entity.</param>
        /// <param name="searchValue">Document query search value.</param>
        /// <param name="conSearchField">Document query condition search field/entity. (optional)</param>
        /// <param name="conSearchValue">Document query condition search value. (optional)</param>
        /// <param name="docVersion">Document version limitation to only download the top version (optional)</param>
        /// <param name="xImpersonation">Uid of a user to impersonate if using an admin API token. (optional)</param>
        /// <returns>ApiResponse of Stream</returns>
        public ApiResponse<System.IO.Stream> DownloadMailWithHttpInfo(string searchField, string searchValue, string conSearchField = null, string conSearchValue = null, int? docVersion = null, string xImpersonation = null)
        {
            // verify the required parameter 'searchField' is set
            if (searchField == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'searchField' when calling DocsApi->DownloadMail");
            // verify the required parameter 'searchValue' is set
            if (searchValue == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'searchValue' when calling DocsApi->DownloadMail");

            // The required-parameter checks above reject only null, and before any network call.
            // An empty string passes and is sent as an empty query value. Options are built fresh
            // for each call, starting from the configured default headers.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // A GET carries no body, so no content type is offered. The null check below means no
            // Content-Type header is added when nothing is selected.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = _contentTypes;
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);
            // A Content-Type already present in the default headers takes precedence over the
            // selected one.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                "application/octet-stream"
            };


            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = _accepts;
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            // Likewise, an Accept header set in the defaults wins over application/octet-stream.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // query parameters
            if (searchField != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "searchField", searchField)); // query parameter
            if (searchValue != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "searchValue", searchValue)); // query parameter
            // Optional values are sent only when non-null. An empty string is still sent as a
            // parameter.
            if (conSearchField != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "conSearchField", conSearchField)); // query parameter
            if (conSearchValue != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "conSearchValue", conSearchValue)); // query parameter
            // A null version omits the parameter, while 0 is sent as docVersion=0.
            if (docVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "docVersion", docVersion)); // query parameter
            // Impersonation travels as a header, not a query value, and is added only when
            // supplied.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation, null)); // header parameter

            // authentication (bearer token) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // The bearer token is sent whenever it is non-empty, independently of the other
                // credential kinds below.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key goes in the query string under "key", with any configured prefix
                // attached by GetApiKeyWithPrefix.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (BasicAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // A username or a password alone is enough to send Basic credentials, and a null
                // part joins as empty text. For example, user "a" with no password encodes "a:".
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<System.IO.Stream>("/admin/v1/docs/downloadMail", localVarRequestOptions, this.Configuration);
            // Reading the property re-runs the multicast check, so a combined delegate fails here,
            // after the request was made.
            if (ExceptionFactory != null)
            {
                // The operation name lets the factory label the error. A null result means the
                // response is handed back unchanged.
                Exception exception = ExceptionFactory("DownloadMail", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned, including status and headers, not just the stream.
            return localVarResponse;
        }

        /// <summary>
        /// Downloads a document using the provided SQL query parameters.
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="searchField">Document query search field/entity.</param>
        /// <param name="searchValue">Document query search value.</param>
        /// <param name="conSearchField">Document query condition search field/entity. (optional)</param>
        /// <param name="conSearchValue">Document query condition search value. (optional)</param>
        /// <param name="docVersion">Document version limitation to only download the top version (optional)</param>
        /// <param name="xImpersonation">Uid of a user to impersonate if using an admin API token. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Stream</returns>
        public async System.Threading.Tasks.Task<System.IO.Stream> DownloadMailAsync(string searchField, string searchValue, string conSearchField = null, string conSearchValue = null, int? docVersion = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(false) avoids resuming on the caller's synchronization context.
            // Cancellation is passed through to the HTTP call.
            ApiResponse<System.IO.Stream> localVarResponse = await DownloadMailWithHttpInfoAsync(searchField, searchValue, conSearchField, conSearchValue, docVersion, xImpersonation, cancellationToken).ConfigureAwait(false);
            // As in the sync overload, only the stream is returned.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Downloads a document using the provided SQL query parameters.
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="searchField">Document query search field/entity.</param>
        /// <param name="searchValue">Document query search value.</param>
        /// <param name="conSearchField">Document query condition search field/entity. (optional)</param>
        /// <param name="conSearchValue">Document query condition search value. (optional)</param>
        /// <param name="docVersion">Document version limitation to only download the top version (optional)</param>
        /// <param name="xImpersonation">Uid of a user to impersonate if using an admin API token. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (Stream)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<System.IO.Stream>> DownloadMailWithHttpInfoAsync(string searchField, string searchValue, string conSearchField = null, string conSearchValue = null, int? docVersion = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'searchField' is set
            if (searchField == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'searchField' when calling DocsApi->DownloadMail");
            // verify the required parameter 'searchValue' is set
            if (searchValue == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'searchValue' when calling DocsApi->DownloadMail");

            // Same construction as the synchronous path: null required values are rejected, while
            // empty strings are sent.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = _contentTypes;
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);
            // A default-header Content-Type wins over the selected one.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                "application/octet-stream"
            };


            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = _accepts;
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            // A default-header Accept wins over application/octet-stream.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // query parameters
            if (searchField != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "searchField", searchField)); // query parameter
            if (searchValue != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "searchValue", searchValue)); // query parameter
            if (conSearchField != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "conSearchField", conSearchField)); // query parameter
            if (conSearchValue != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "conSearchValue", conSearchValue)); // query parameter
            // A null version is omitted, while 0 is sent.
            if (docVersion != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "docVersion", docVersion)); // query parameter
            // Impersonation is sent as a header only when supplied.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation, null)); // header parameter

            // authentication (bearer token) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key is placed in the query string with its configured prefix.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (BasicAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Either a username or a password triggers Basic credentials, and a null part
                // becomes empty text, so user "a" with no password encodes "a:".
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<System.IO.Stream>("/admin/v1/docs/downloadMail", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The multicast check runs here, after the request has completed.
            if (ExceptionFactory != null)
            {
                // A null from the factory means the response is returned as is, whatever its
                // status.
                Exception exception = ExceptionFactory("DownloadMail", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

    }
}

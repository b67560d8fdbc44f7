using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mime;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class FeedsApi : IFeedsApi, IFeedsApiSync, cyroRel.Core.API.Client.IApiAccessor, IFeedsApiAsync
    {
        /// <summary>
        /// The default factory returns null for every response, so errors pass unreported until a
        /// constructor replaces it with DefaultExceptionFactory.
        /// </summary>
        private cyroRel.Core.API.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="FeedsApi"/> class
        /// using Configuration object
        /// </summary>
        public FeedsApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FeedsApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="basePath"></param>
        public FeedsApi(String basePath)
        {
            // A null basePath is passed into the merge as is; the per-instance settings are
            // layered over GlobalConfiguration.Instance, and the merged result is read below.
            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                new cyroRel.Core.API.Client.Configuration { BasePath = basePath }
            );
            // The synchronous and asynchronous clients are separate instances built from the same
            // merged base path; changing Configuration later does not rebuild them.
            this.Client = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FeedsApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        public FeedsApi(cyroRel.Core.API.Client.Configuration configuration)
        {
            // Unlike the basePath overload, this one rejects null, because the caller's object is
            // the source merged over the global settings.
            if (configuration == null) throw new ArgumentNullException("configuration");

            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                configuration
            );
            // The clients are built from the merged base path, so a null BasePath in the argument
            // leaves whatever the global configuration supplies.
            this.Client = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FeedsApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public FeedsApi(cyroRel.Core.API.Client.ISynchronousClient client, cyroRel.Core.API.Client.IAsynchronousClient asyncClient, cyroRel.Core.API.Client.IReadableConfiguration configuration)
        {
            // All three arguments are required; none is merged with GlobalConfiguration, so the
            // given configuration is used exactly as supplied.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            this.Client = client;
            this.AsynchronousClient = asyncClient;
            // Because no merge happens here, global defaults such as headers or credentials apply
            // only if the supplied configuration already carries them.
            this.Configuration = configuration;
            this.ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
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
            // This reads the current Configuration, which may differ from the path the clients
            // were built with if Configuration was reassigned.
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public cyroRel.Core.API.Client.IReadableConfiguration Configuration { get; set; }

        /// <summary>
        /// Provides a factory method hook for the creation of exceptions.
        /// </summary>
        public cyroRel.Core.API.Client.ExceptionFactory ExceptionFactory
        {
            get
            {
                // Reading the property throws when several handlers are combined, because only one
                // exception could be returned per response.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // Null is accepted and turns off error translation in the request methods, since they
            // skip the factory when it is null.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Gets feeds The response is in the RSS standard with the set of &lt;item&gt; elements representing a series of events on the Veeam Backup &amp; Replication server. &lt;item&gt; elements are formatted according to the RSS specification.&lt;/p&gt; if &#x60;Accept&#x60; header is not specified, both RSS (&lt;b&gt;application/xml&lt;/b&gt;) and Atom (&lt;b&gt;application/atom+xml&lt;/b&gt;) formats are supported. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="days">Defines how long the restore points that relate to the events must be stored in the database. (optional)</param>
        /// <param name="from">Defines the beginning of the time interval for search.&lt;br&gt;All events will be returned if this parameter is not specified. (optional)</param>
        /// <param name="to">Defines the end of the time interval for search.&lt;br&gt;All events will be returned if this parameter is not specified. (optional)</param>
        /// <param name="format">Defines the format of the output. (optional)</param>
        /// <param name="xImpersonation">Account  that must be used to authorize a request. If it is not specified, the permissions of the user account that has been used for logon to the Veeam Backup &amp; Replication will be checked. (optional)</param>
        /// <returns>List&lt;UserNote&gt;</returns>
        public List<UserNote> GetFeed(int? days = default(int?), string from = default(string), string to = default(string), string format = default(string), string xImpersonation = default(string))
        {
            // Only the payload is returned; the status code and headers are dropped, and any error
            // surfaces only through ExceptionFactory.
            cyroRel.Core.API.Client.ApiResponse<List<UserNote>> localVarResponse = GetFeedWithHttpInfo(days, from, to, format, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets feeds The response is in the RSS standard with the set of &lt;item&gt; elements representing a series of events on the Veeam Backup &amp; Replication server. &lt;item&gt; elements are formatted according to the RSS specification.&lt;/p&gt; if &#x60;Accept&#x60; header is not specified, both RSS (&lt;b&gt;application/xml&lt;/b&gt;) and Atom (&lt;b&gt;application/atom+xml&lt;/b&gt;) formats are supported. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="days">Defines how long the restore points that relate to the events must be stored in the database. (optional)</param>
        /// <param name="from">Defines the beginning of the time interval for search.&lt;br&gt;All events will be returned if this parameter is not specified. (optional)</param>
        /// <param name="to">Defines the end of the time interval for search.&lt;br&gt;All events will be returned if this parameter is not specified. (optional)</param>
        /// <param name="format">Defines the format of the output. (optional)</param>
        /// <param name="xImpersonation">Account  that must be used to authorize a request. If it is not specified, the permissions of the user account that has been used for logon to the Veeam Backup &amp; Replication will be checked. (optional)</param>
        /// <returns>ApiResponse of List&lt;UserNote&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse<List<UserNote>> GetFeedWithHttpInfo(int? days = default(int?), string from = default(string), string to = default(string), string format = default(string), string xImpersonation = default(string))
        {
            // Request options are built fresh on each call, so headers and query values never leak
            // between calls.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // A GET with no body, so no content types are offered.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/xml"
                };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A Content-Type already present in the default headers is kept rather than replaced.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Accept is fixed to XML, but the response is read as List<UserNote>, so
            // deserialization depends on the client handling an XML body.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Each filter is sent only when non-null, so an omitted filter drops out of the query
            // instead of being sent empty; from and to are passed through as strings without any
            // check.
            if (days != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "days", days)); // query parameter
            if (from != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "from", from)); // query parameter
            if (to != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "to", to)); // query parameter
            if (format != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "format", format)); // query parameter
            // The acting user is sent only when given; otherwise the request runs under the
            // authenticating credentials.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer and Basic both add an "Authorization" header, so configuring both makes
                // the two Adds collide on the same key.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key value includes any configured prefix, so a prefix set for "key" ends up
                // in the query string along with the key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Username and password are joined with ":" before encoding, so a username
                // containing ":" cannot be told apart on the server side.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<UserNote>>("/api/v1/feeds", localVarRequestOptions, this.Configuration);

            // The property getter runs here, so a multicast factory fails at this point, after the
            // request has already been sent.
            if (ExceptionFactory != null)
            {
                // The operation name "GetFeed" is shared by the sync and async paths, so a factory
                // sees both under the same name.
                Exception exception = ExceptionFactory("GetFeed", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets feeds The response is in the RSS standard with the set of &lt;item&gt; elements representing a series of events on the Veeam Backup &amp; Replication server. &lt;item&gt; elements are formatted according to the RSS specification.&lt;/p&gt; if &#x60;Accept&#x60; header is not specified, both RSS (&lt;b&gt;application/xml&lt;/b&gt;) and Atom (&lt;b&gt;application/atom+xml&lt;/b&gt;) formats are supported. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="days">Defines how long the restore points that relate to the events must be stored in the database. (optional)</param>
        /// <param name="from">Defines the beginning of the time interval for search.&lt;br&gt;All events will be returned if this parameter is not specified. (optional)</param>
        /// <param name="to">Defines the end of the time interval for search.&lt;br&gt;All events will be returned if this parameter is not specified. (optional)</param>
        /// <param name="format">Defines the format of the output. (optional)</param>
        /// <param name="xImpersonation">Account  that must be used to authorize a request. If it is not specified, the permissions of the user account that has been used for logon to the Veeam Backup &amp; Replication will be checked. (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional, default to default)</param>
        /// <returns>Task of List&lt;UserNote&gt;</returns>
        public async System.Threading.Tasks.Task<List<UserNote>> GetFeedAsync(int? days = default(int?), string from = default(string), string to = default(string), string format = default(string), string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // ConfigureAwait(false) means the code after the await does not return to the caller's
            // synchronization context.
            cyroRel.Core.API.Client.ApiResponse<List<UserNote>> localVarResponse = await GetFeedWithHttpInfoAsync(days, from, to, format, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Gets feeds The response is in the RSS standard with the set of &lt;item&gt; elements representing a series of events on the Veeam Backup &amp; Replication server. &lt;item&gt; elements are formatted according to the RSS specification.&lt;/p&gt; if &#x60;Accept&#x60; header is not specified, both RSS (&lt;b&gt;application/xml&lt;/b&gt;) and Atom (&lt;b&gt;application/atom+xml&lt;/b&gt;) formats are supported. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="days">Defines how long the restore points that relate to the events must be stored in the database. (optional)</param>
        /// <param name="from">Defines the beginning of the time interval for search.&lt;br&gt;All events will be returned if this parameter is not specified. (optional)</param>
        /// <param name="to">Defines the end of the time interval for search.&lt;br&gt;All events will be returned if this parameter is not specified. (optional)</param>
        /// <param name="format">Defines the format of the output. (optional)</param>
        /// <param name="xImpersonation">Account  that must be used to authorize a request. If it is not specified, the permissions of the user account that has been used for logon to the Veeam Backup &amp; Replication will be checked. (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional, default to default)</param>
        /// <returns>Task of ApiResponse (List&lt;UserNote&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<List<UserNote>>> GetFeedWithHttpInfoAsync(int? days = default(int?), string from = default(string), string to = default(string), string format = default(string), string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // This mirrors GetFeedWithHttpInfo step for step; any change to headers, query or auth
            // must be made in both.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/xml"
                };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            if (days != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "days", days)); // query parameter
            if (from != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "from", from)); // query parameter
            if (to != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "to", to)); // query parameter
            if (format != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "format", format)); // query parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<UserNote>>("/api/v1/feeds", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                // The name matches the sync path so one factory handles both alike.
                Exception exception = ExceptionFactory("GetFeed", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

    }
}

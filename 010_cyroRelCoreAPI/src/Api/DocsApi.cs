using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Mime;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;



namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class DocsApi : IDocsApi
    {
        /// <summary>
        /// This default returns null for every response, so no exception would ever be raised. Each
        /// constructor replaces it with Configuration.DefaultExceptionFactory before any call can
        /// run.
        /// </summary>
        private cyroRel.Core.API.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocsApi"/> class
        /// using the global configuration
        /// </summary>
        public DocsApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocsApi"/> class
        /// using the global configuration
        /// </summary>
        /// <param name="basePath">Base path of API</param>
        public DocsApi(String basePath)
        {
			// The global instance is passed first and the per-instance configuration second. A
			// null basePath from the parameterless constructor reaches this merge unchanged.
			this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                new cyroRel.Core.API.Client.Configuration { BasePath = basePath }
            );
            // The client is built from the merged BasePath, not from the raw basePath argument, so
            // later changes to Configuration.BasePath do not reach this client.
            this.Client = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            // Synchronous and asynchronous calls use separate ApiClient instances created with the
            // same base path. Replacing one through its property does not affect the other.
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
    		this.ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocsApi"/> class
        /// </summary>
        public DocsApi(cyroRel.Core.API.Client.Configuration configuration)
        {
            // A null configuration is rejected with ArgumentNullException, a client-side error.
            // Missing required request parameters are reported differently, as ApiException with
            // status 400.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The supplied configuration is merged with GlobalConfiguration.Instance, so it does
            // not have to carry every setting itself.
            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new cyroRel.Core.API.Client.ApiClient(Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(Configuration.BasePath);
            ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocsApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public DocsApi(cyroRel.Core.API.Client.ISynchronousClient client, cyroRel.Core.API.Client.IAsynchronousClient asyncClient, cyroRel.Core.API.Client.IReadableConfiguration configuration)
        {
            // All three injected dependencies are required. A null in any of them would otherwise
            // fail only on the first request.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            this.Client = client;
            this.AsynchronousClient = asyncClient;
            // Unlike the other constructors, this one stores the configuration as given, without
            // merging GlobalConfiguration.Instance into it.
            this.Configuration = configuration;
            // The exception factory is always reset to the default here, whatever the injected
            // clients do. Callers who want different handling must set ExceptionFactory after
            // construction.
            this.ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // Reads the current Configuration, which may differ from the base path the clients
            // were built with if Configuration was reassigned later.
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
        public cyroRel.Core.API.Client.ExceptionFactory ExceptionFactory
        {
            get
            {
                // A multicast delegate returns only the last handler's result, so exceptions built
                // by earlier handlers would be silently dropped. The getter therefore refuses
                // multicast rather than return a delegate whose result is ambiguous. Every call
                // site reads this getter, so a multicast assignment surfaces as
                // InvalidOperationException at request time, not when the value is set.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // The setter accepts null and multicast delegates without checking. Null disables
            // response checking in every call below; a multicast value only fails later, when the
            // getter runs.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Gets the synchronous client.
        /// </summary>
        /// <value>Returns the synchronous client.</value>
        public cyroRel.Core.API.Client.ISynchronousClient Client { get; set; }

        /// <summary>
        /// Gets the asynchronous client.
        /// </summary>
        /// <value>Returns the asynchronous client.</value>
        public cyroRel.Core.API.Client.IAsynchronousClient AsynchronousClient { get; set; }


        /// <summary>
        /// Copies a document to another folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI to this cyroRel resource instance. </param>
        /// <param name="targetItemUri">The URI to the folder the document will be added to.</param>
        /// <param name="ifMatch">The concurrency token. (optional)</param>
        /// <param name="xImpersonation">Credentials of a user that the operation will be executed with, instead of the current user. (optional)</param>
        /// <param name="summary">Optional parameter to return system properties, Default is False. (optional)</param>
        /// <param name="operation">The add operation.  Must be of type &#x27;/Javascript/Add Document/Copy Document/jsModify&#x27; (optional)</param>
        /// <returns>Dictionary&lt;string, object&gt;</returns>
        public Dictionary<string, object> CopyDocument(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null)
        {
            ApiResponse<Dictionary<string, object>> localVarResponse = CopyDocumentWithHttpInfo(itemUri, targetItemUri, ifMatch, xImpersonation, summary, operation);
            // Data comes back without further checks. If ExceptionFactory is null, or returns null
            // for an error response, this can be null or a partial result rather than an
            // exception.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Copies a document to another folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI to this cyroRel resource instance. </param>
        /// <param name="targetItemUri">The URI to the folder the document will be added to.</param>
        /// <param name="ifMatch">The concurrency token. (optional)</param>
        /// <param name="xImpersonation">Credentials of a user that the operation will be executed with, instead of the current user. (optional)</param>
        /// <param name="summary">Optional parameter to return system properties, Default is False. (optional)</param>
        /// <param name="operation">The add operation.  Must be of type &#x27;/Javascript/Add Document/Copy Document/jsModify&#x27; (optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, object&gt;</returns>
        public ApiResponse<Dictionary<string, object>> CopyDocumentWithHttpInfo(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->CopyDocument");
            // verify the required parameter 'targetItemUri' is set
            if (targetItemUri == null)
                throw new ApiException(400, "Missing required parameter 'targetItemUri' when calling DocsApi->CopyDocument");

            var localVarPath = "/api/v1/docs/copy";
            // Request options start from the configuration's default headers. The Content-Type and
            // Accept steps below check for existing entries so that a default header is not
            // overwritten.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            // The content types are listed in order of preference; the helper picks one of them.
            // If it returns null, no Content-Type is added.
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);
            // The header is set only when the default headers do not already contain Content-Type,
            // so a configured default takes precedence over the selected type.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            // A configured default Accept header likewise wins over the negotiated value.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // itemUri and targetItemUri were null-checked above, so both query parameters are
            // always present. An empty string still passes that check and is sent as is.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "targetItemUri", targetItemUri)); // query parameter
            // $summary is added only when a value is given, so the server's own default (False,
            // per the parameter docs) applies when it is omitted.
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary)); // query parameter
            // If-Match carries the caller's concurrency token. Without it the server receives no
            // precondition for the copy.
            if (ifMatch != null) localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            // X-Impersonation makes the server run the operation as another user. It is sent only
            // when a value is supplied.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The operation list becomes the JSON request body. When it is null, the body is null
            // as well.
            localVarRequestOptions.Data = operation;

            // authentication (apikeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer authentication is used only when an access token is configured; an empty
                // token counts as absent.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (apikeyQuery) required
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key travels as the query parameter "key", so it becomes part of the
                // request URL. GetApiKeyWithPrefix is evaluated twice, once for the check and once
                // for the value.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic authentication is added when either the username or the password is
                // non-empty. The credentials are joined as "username:password" before Base64
                // encoding; a missing part contributes an empty string. For example, "u" and "p"
                // give "u:p", which encodes to "dTpw".
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> localVarResponse = (cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>>)this.Client.Post<Dictionary<string, object>>(localVarPath, localVarRequestOptions, this.Configuration);

            // The getter can throw InvalidOperationException here if a multicast factory was
            // assigned. When the factory is null, the response is returned whatever its status.
            if (ExceptionFactory != null)
            {
                // The operation name given to the factory lets it report which call failed; the v1
                // and v2 variants use different names.
                Exception exception = ExceptionFactory("CopyDocument", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Copies a document to another folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI to this cyroRel resource instance. </param>
        /// <param name="targetItemUri">The URI to the folder the document will be added to.</param>
        /// <param name="ifMatch">The concurrency token. (optional)</param>
        /// <param name="xImpersonation">Credentials of a user that the operation will be executed with, instead of the current user. (optional)</param>
        /// <param name="summary">Optional parameter to return system properties, Default is False. (optional)</param>
        /// <param name="operation">The add operation.  Must be of type &#x27;/Javascript/Add Document/Copy Document/jsModify&#x27; (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Dictionary&lt;string, object&gt;</returns>
        public async System.Threading.Tasks.Task<Dictionary<string, object>> CopyDocumentAsync(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context, so callers that block on the task do not deadlock on a UI or request
            // context.
            cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> localVarResponse = await CopyDocumentWithHttpInfoAsync(itemUri, targetItemUri, ifMatch, xImpersonation, summary, operation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Copies a document to another folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI to this cyroRel resource instance. </param>
        /// <param name="targetItemUri">The URI to the folder the document will be added to.</param>
        /// <param name="ifMatch">The concurrency token. (optional)</param>
        /// <param name="xImpersonation">Credentials of a user that the operation will be executed with, instead of the current user. (optional)</param>
        /// <param name="summary">Optional parameter to return system properties, Default is False. (optional)</param>
        /// <param name="operation">The add operation.  Must be of type &#x27;/Javascript/Add Document/Copy Document/jsModify&#x27; (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (Dictionary&lt;string, object&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>>> CopyDocumentWithHttpInfoAsync(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->CopyDocument");
            // verify the required parameter 'targetItemUri' is set
            if (targetItemUri == null)
                throw new ApiException(400, "Missing required parameter 'targetItemUri' when calling DocsApi->CopyDocument");

            // Same endpoint and request construction as the synchronous version. Keep the two in
            // step when changing headers, parameters or authentication.
            var localVarPath = "/api/v1/docs/copy";
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "targetItemUri", targetItemUri)); // query parameter
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary)); // query parameter
            if (ifMatch != null) localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            localVarRequestOptions.Data = operation;

            // authentication (apikeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (apikeyQuery) required
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> localVarResponse = (cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>>) await this.AsynchronousClient.PostAsync<Dictionary<string, object>>(localVarPath, localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The same response check as the synchronous path, applied after the awaited call
            // completes.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("CopyDocument", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Copies a document to another folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI to this cyroRel resource instance. </param>
        /// <param name="targetItemUri">The URI to the folder the document will be added to.</param>
        /// <param name="ifMatch">The concurrency token. (optional)</param>
        /// <param name="xImpersonation">Credentials of a user that the operation will be executed with, instead of the current user. (optional)</param>
        /// <param name="summary">Optional parameter to return system properties, Default is False. (optional)</param>
        /// <param name="operation">The add operation.  Must be of type &#x27;/Javascript/Add Document/Copy Document/jsModify&#x27; (optional)</param>
        /// <returns>Dictionary&lt;string, object&gt;</returns>
        public Dictionary<string, object> CopyDocument_0(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null)
        {
            ApiResponse<Dictionary<string, object>> localVarResponse = CopyDocument_0WithHttpInfo(itemUri, targetItemUri, ifMatch, xImpersonation, summary, operation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Copies a document to another folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI to this cyroRel resource instance. </param>
        /// <param name="targetItemUri">The URI to the folder the document will be added to.</param>
        /// <param name="ifMatch">The concurrency token. (optional)</param>
        /// <param name="xImpersonation">Credentials of a user that the operation will be executed with, instead of the current user. (optional)</param>
        /// <param name="summary">Optional parameter to return system properties, Default is False. (optional)</param>
        /// <param name="operation">The add operation.  Must be of type &#x27;/Javascript/Add Document/Copy Document/jsModify&#x27; (optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, object&gt;</returns>
        public ApiResponse<Dictionary<string, object>> CopyDocument_0WithHttpInfo(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->CopyDocument_0");
            // verify the required parameter 'targetItemUri' is set
            if (targetItemUri == null)
                throw new ApiException(400, "Missing required parameter 'targetItemUri' when calling DocsApi->CopyDocument_0");

            // Same request as CopyDocument except that the endpoint is the v2 copy path. The
            // operation name reported to the exception factory is "CopyDocument_0".
            var localVarPath = "/api/v2/docs/copy";
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "targetItemUri", targetItemUri)); // query parameter
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary)); // query parameter
            if (ifMatch != null) localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            localVarRequestOptions.Data = operation;

            // authentication (apikeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (apikeyQuery) required
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> localVarResponse = (cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>>)this.Client.Post<Dictionary<string, object>>(localVarPath, localVarRequestOptions, this.Configuration);

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("CopyDocument_0", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Copies a document to another folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI to this cyroRel resource instance. </param>
        /// <param name="targetItemUri">The URI to the folder the document will be added to.</param>
        /// <param name="ifMatch">The concurrency token. (optional)</param>
        /// <param name="xImpersonation">Credentials of a user that the operation will be executed with, instead of the current user. (optional)</param>
        /// <param name="summary">Optional parameter to return system properties, Default is False. (optional)</param>
        /// <param name="operation">The add operation.  Must be of type &#x27;/Javascript/Add Document/Copy Document/jsModify&#x27; (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Dictionary&lt;string, object&gt;</returns>
        public async System.Threading.Tasks.Task<Dictionary<string, object>> CopyDocument_0Async(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> localVarResponse = await CopyDocument_0WithHttpInfoAsync(itemUri, targetItemUri, ifMatch, xImpersonation, summary, operation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Copies a document to another folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The URI to this cyroRel resource instance. </param>
        /// <param name="targetItemUri">The URI to the folder the document will be added to.</param>
        /// <param name="ifMatch">The concurrency token. (optional)</param>
        /// <param name="xImpersonation">Credentials of a user that the operation will be executed with, instead of the current user. (optional)</param>
        /// <param name="summary">Optional parameter to return system properties, Default is False. (optional)</param>
        /// <param name="operation">The add operation.  Must be of type &#x27;/Javascript/Add Document/Copy Document/jsModify&#x27; (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (Dictionary&lt;string, object&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>>> CopyDocument_0WithHttpInfoAsync(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->CopyDocument_0");
            // verify the required parameter 'targetItemUri' is set
            if (targetItemUri == null)
                throw new ApiException(400, "Missing required parameter 'targetItemUri' when calling DocsApi->CopyDocument_0");

            // The v2 copy endpoint, asynchronous. It must match CopyDocument_0WithHttpInfo apart
            // from using the asynchronous client.
            var localVarPath = "/api/v2/docs/copy";
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "targetItemUri", targetItemUri)); // query parameter
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary)); // query parameter
            if (ifMatch != null) localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            localVarRequestOptions.Data = operation;

            // authentication (apikeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (apikeyQuery) required
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> localVarResponse = (cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>>) await this.AsynchronousClient.PostAsync<Dictionary<string, object>>(localVarPath, localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("CopyDocument_0", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Creates a new document and return its properties.       If filename is supplied and has a file extension or if filename was not supplied        at all but name has a file extension then this information determines        the type of the document. ALDADEX cyroRel also tries to guess the ContentType        and the FileExtension properties. If the type of the document supports        indexing, its contents are indexed for full text search.  Parameters can          be (case sensitive):    - nameUniqueCheckMode: NameUniqueCheckMode.Strict, Default is - NameUniqueCheckMode.Relaxed     - conflicting files will be     renamed by adding a suffix (eg. &#x27;MyFile_1.txt&#x27;). Valid values        - NameUniqueCheckMode.Disabled     - Checking is disabled and it is        up to you to ensure that the uniqueness of name constraint is          satisfied. If this is not the case then calling document will be lost.       - disableFulltext: bool, Default is - false - Indicate whether to disable document            fulltext.       - filename: (Form Data) Optional parameter is the filename        with extension. Since documents can be associated with multiple files          this parameter is optional. If omitted Name property is used instead.       - contentType: (Form Data) optional parameter. If filename is supplied this          parameter is ignored because the ContentType property will be guessed.        If this is the case then this parameter is required. Eg. ‘text/plain’.        Conveys the meaning of the actual byte stream of the uploaded file.       - fileExtension: (Form Data) optional parameter. If filename was supplied,           this value is ignored because the value is looked up in the extension._                mapping. If filename was not supplied, then this value is used to set          the FileExtension property and to determine the Type of the document.          Eg, ‘.txt’                            It is required because Melmeria can't set the FileExtension property       - itemUri: inForm Controlled document has been selected in project table properties          - Specify URI of table of inForm controlled document.       - content: (Form Data) Optional parameter of the Base64 content. Can be omitted              if document is meant to be empty or external link.      - xContentMD5 - Optional header containing the MD5 digest of the file contents          uploaded.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The destination URI to create document at. </param>
        /// <param name="xContentMD5">The Content MD5 value if multipart body. (optional)</param>
        /// <param name="nameUniqueCheckMode">isplay name unique check mode. A document with the same displayName in the same folder is deny, allowed, or become an extra generation of the existing one. (optional)</param>
        /// <param name="disableFulltext">Indicate whether to disable document&#x27;s fulltext if document type supports fulltext content. (optional, default to false)</param>
        /// <param name="xImpersonation">Credentials of a user that the operation will be executed with, instead of the current user. (optional)</param>
        /// <param name="summary">Optional parameter to return system properties, Default is False. (optional)</param>
        /// <param name="select">Comma separated list of fields to return, select specific columns to return. (optional)</param>
        /// <param name="content">The document contents. Should only include the base64 encoded content. An empty stream can be provided if you are not adding content to the document. (optional)</param>
        /// <returns>Dictionary&lt;string, object&gt;</returns>
        public Dictionary<string, object> CreateDoc(string itemUri, string xContentMD5 = null, NameUniqueCheckMode? nameUniqueCheckMode = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null, string select = null, System.IO.Stream content = null)
        {
            // Returns only the deserialized body; use CreateDocWithHttpInfo when status or headers
            // are needed.
            ApiResponse<Dictionary<string, object>> localVarResponse = CreateDocWithHttpInfo(itemUri, xContentMD5, nameUniqueCheckMode, disableFulltext, xImpersonation, summary, select, content);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Creates a new document and return its properties.       If filename is supplied and has a file extension or if filename was not supplied        at all but name has a file extension then this information determines        the type of the document. ALDADEX cyroRel also tries to guess the ContentType        and the FileExtension properties. If the type of the document supports        indexing, its contents are indexed for full text search.  Parameters can          be (case sensitive):    - nameUniqueCheckMode: NameUniqueCheckMode.Strict, Default is - NameUniqueCheckMode.Relaxed     - conflicting files will be     renamed by adding a suffix (eg. &#x27;MyFile_1.txt&#x27;). Valid values        - NameUniqueCheckMode.Disabled     - Checking is disabled and it is        up to you to ensure that the uniqueness of name constraint is          satisfied. If this is not the case then calling document will be lost.       - disableFulltext: bool, Default is - false - Indicate whether to disable document            fulltext.       - filename: (Form Data) Optional parameter is the filename        with extension. Since documents can be associated with multiple files          this parameter is optional. If omitted Name property is used instead.       - contentType: (Form Data) optional parameter. If filename is supplied this          parameter is ignored because the ContentType property will be guessed.        If this is the case then this parameter is required. Eg. ‘text/plain’.        Conveys the meaning of the actual byte stream of the uploaded file.       - fileExtension: (Form Data) optional parameter. If filename was supplied,           this value is ignored because the value is looked up in the extension._                mapping. If filename was not supplied, then this value is used to set          the FileExtension property and to determine the Type of the document.          Eg, ‘.txt’                            It is required because Melmeria can't set the FileExtension property       - itemUri: inForm Controlled document has been selected in project table properties          - Specify URI of table of inForm controlled document.       - content: (Form Data) Optional parameter of the Base64 content. Can be omitted              if document is meant to be empty or external link.      - xContentMD5 - Optional header containing the MD5 digest of the file contents          uploaded.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The destination URI to create document at. </param>
        /// <param name="xContentMD5">The Content MD5 value if multipart body. (optional)</param>
        /// <param name="nameUniqueCheckMode">isplay name unique check mode. A document with the same displayName in the same folder is deny, allowed, or become an extra generation of the existing one. (optional)</param>
        /// <param name="disableFulltext">Indicate whether to disable document&#x27;s fulltext if document type supports fulltext content. (optional, default to false)</param>
        /// <param name="xImpersonation">Credentials of a user that the operation will be executed with, instead of the current user. (optional)</param>
        /// <param name="summary">Optional parameter to return system properties, Default is False. (optional)</param>
        /// <param name="select">Comma separated list of fields to return, select specific columns to return. (optional)</param>
        /// <param name="content">The document contents. Should only include the base64 encoded content. An empty stream can be provided if you are not adding content to the document. (optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, object&gt;</returns>
        public ApiResponse<Dictionary<string, object>> CreateDocWithHttpInfo(string itemUri, string xContentMD5 = null, NameUniqueCheckMode? nameUniqueCheckMode = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null, string select = null, System.IO.Stream content = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->CreateDoc");

            // Document creation uses multipart form data instead of a JSON body.
            var localVarPath = "/api/v2/docs";
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "multipart/form-data"
            };
            // multipart/form-data is the only candidate, so unless a default Content-Type header
            // exists, this value is always selected.
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            // nameUniqueCheckMode is an enum and is converted to its query-string form by
            // ParameterToMultiMap. When it is omitted, the server default applies.
            if (nameUniqueCheckMode != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "nameUniqueCheckMode", nameUniqueCheckMode)); // query parameter
            if (disableFulltext != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "disableFulltext", disableFulltext)); // query parameter
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary)); // query parameter
            // $select restricts the fields returned. It is passed through unchanged as a
            // comma-separated list.
            if (select != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$select", select)); // query parameter
            // X-Content-MD5 is forwarded as given; this method does not compute or verify it
            // against the content.
            if (xContentMD5 != null) localVarRequestOptions.HeaderParameters.Add("X-Content-MD5", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xContentMD5)); // header parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The stream is added as the multipart file part "content" and is neither read nor
            // disposed here; the caller keeps ownership. With a null stream, no file part is sent
            // at all.
            if (content != null) localVarRequestOptions.FileParameters.Add("content", content);

            // authentication (apikeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (apikeyQuery) required
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> localVarResponse = (cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>>)this.Client.Post<Dictionary<string, object>>(localVarPath, localVarRequestOptions, this.Configuration);

            // The same response check as the other calls; the name reported to the factory is
            // "CreateDoc".
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("CreateDoc", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Creates a new document and return its properties.       If filename is supplied and has a file extension or if filename was not supplied        at all but name has a file extension then this information determines        the type of the document. ALDADEX cyroRel also tries to guess the ContentType        and the FileExtension properties. If the type of the document supports        indexing, its contents are indexed for full text search.  Parameters can          be (case sensitive):    - nameUniqueCheckMode: NameUniqueCheckMode.Strict, Default is - NameUniqueCheckMode.Relaxed     - conflicting files will be     renamed by adding a suffix (eg. &#x27;MyFile_1.txt&#x27;). Valid values        - NameUniqueCheckMode.Disabled     - Checking is disabled and it is        up to you to ensure that the uniqueness of name constraint is          satisfied. If this is not the case then calling document will be lost.       - disableFulltext: bool, Default is - false - Indicate whether to disable document            fulltext.       - filename: (Form Data) Optional parameter is the filename        with extension. Since documents can be associated with multiple files          this parameter is optional. If omitted Name property is used instead.       - contentType: (Form Data) optional parameter. If filename is supplied this          parameter is ignored because the ContentType property will be guessed.        If this is the case then this parameter is required. Eg. ‘text/plain’.        Conveys the meaning of the actual byte stream of the uploaded file.       - fileExtension: (Form Data) optional parameter. If filename was supplied,           this value is ignored because the value is looked up in the extension._                mapping. If filename was not supplied, then this value is used to set          the FileExtension property and to determine the Type of the document.          Eg, ‘.txt’                            It is required because Melmeria can't set the FileExtension property       - itemUri: inForm Controlled document has been selected in project table properties          - Specify URI of table of inForm controlled document.       - content: (Form Data) Optional parameter of the Base64 content. Can be omitted              if document is meant to be empty or external link.      - xContentMD5 - Optional header containing the MD5 digest of the file contents          uploaded.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The destination URI to create document at. </param>
        /// <param name="xContentMD5">The Content MD5 value if multipart body. (optional)</param>
        /// <param name="nameUniqueCheckMode">isplay name unique check mode. A document with the same displayName in the same folder is deny, allowed, or become an extra generation of the existing one. (optional)</param>
        /// <param name="disableFulltext">Indicate whether to disable document&#x27;s fulltext if document type supports fulltext content. (optional, default to false)</param>
        /// <param name="xImpersonation">Credentials of a user that the operation will be executed with, instead of the current user. (optional)</param>
        /// <param name="summary">Optional parameter to return system properties, Default is False. (optional)</param>
        /// <param name="select">Comma separated list of fields to return, select specific columns to return. (optional)</param>
        /// <param name="content">The document contents. Should only include the base64 encoded content. An empty stream can be provided if you are not adding content to the document. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Dictionary&lt;string, object&gt;</returns>
        public async System.Threading.Tasks.Task<Dictionary<string, object>> CreateDocAsync(string itemUri, string xContentMD5 = null, NameUniqueCheckMode? nameUniqueCheckMode = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null, string select = null, System.IO.Stream content = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> localVarResponse = await CreateDocWithHttpInfoAsync(itemUri, xContentMD5, nameUniqueCheckMode, disableFulltext, xImpersonation, summary, select, content, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Creates a new document and return its properties.       If filename is supplied and has a file extension or if filename was not supplied        at all but name has a file extension then this information determines        the type of the document. ALDADEX cyroRel also tries to guess the ContentType        and the FileExtension properties. If the type of the document supports        indexing, its contents are indexed for full text search.  Parameters can          be (case sensitive):    - nameUniqueCheckMode: NameUniqueCheckMode.Strict, Default is - NameUniqueCheckMode.Relaxed     - conflicting files will be     renamed by adding a suffix (eg. &#x27;MyFile_1.txt&#x27;). Valid values        - NameUniqueCheckMode.Disabled     - Checking is disabled and it is        up to you to ensure that the uniqueness of name constraint is          satisfied. If this is not the case then calling document will be lost.       - disableFulltext: bool, Default is - false - Indicate whether to disable document            fulltext.       - filename: (Form Data) Optional parameter is the filename        with extension. Since documents can be associated with multiple files          this parameter is optional. If omitted Name property is used instead.       - contentType: (Form Data) optional parameter. If filename is supplied this          parameter is ignored because the ContentType property will be guessed.        If this is the case then this parameter is required. Eg. ‘text/plain’.        Conveys the meaning of the actual byte stream of the uploaded file.       - fileExtension: (Form Data) optional parameter. If filename was supplied,           this value is ignored because the value is looked up in the extension._                mapping. If filename was not supplied, then this value is used to set          the FileExtension property and to determine the Type of the document.          Eg, ‘.txt’                            It is required because Melmeria can't set the FileExtension property       - itemUri: inForm Controlled document has been selected in project table properties          - Specify URI of table of inForm controlled document.       - content: (Form Data) Optional parameter of the Base64 content. Can be omitted              if document is meant to be empty or external link.      - xContentMD5 - Optional header containing the MD5 digest of the file contents          uploaded.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The destination URI to create document at. </param>
        /// <param name="xContentMD5">The Content MD5 value if multipart body. (optional)</param>
        /// <param name="nameUniqueCheckMode">isplay name unique check mode. A document with the same displayName in the same folder is deny, allowed, or become an extra generation of the existing one. (optional)</param>
        /// <param name="disableFulltext">Indicate whether to disable document&#x27;s fulltext if document type supports fulltext content. (optional, default to false)</param>
        /// <param name="xImpersonation">Credentials of a user that the operation will be executed with, instead of the current user. (optional)</param>
        /// <param name="summary">Optional parameter to return system properties, Default is False. (optional)</param>
        /// <param name="select">Comma separated list of fields to return, select specific columns to return. (optional)</param>
        /// <param name="content">The document contents. Should only include the base64 encoded content. An empty stream can be provided if you are not adding content to the document. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (Dictionary&lt;string, object&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>>> CreateDocWithHttpInfoAsync(string itemUri, string xContentMD5 = null, NameUniqueCheckMode? nameUniqueCheckMode = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null, string select = null, System.IO.Stream content = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->CreateDoc");

            // Same endpoint and multipart construction as CreateDocWithHttpInfo, but sent through
            // the asynchronous client.
            var localVarPath = "/api/v2/docs";
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = new String[] {
                "multipart/form-data"
            };
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            if (nameUniqueCheckMode != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "nameUniqueCheckMode", nameUniqueCheckMode)); // query parameter
            if (disableFulltext != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "disableFulltext", disableFulltext)); // query parameter
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary)); // query parameter
            if (select != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$select", select)); // query parameter
            if (xContentMD5 != null) localVarRequestOptions.HeaderParameters.Add("X-Content-MD5", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xContentMD5)); // header parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The stream must remain open until the awaited request finishes, because it is only
            // read when the request is sent.
            if (content != null) localVarRequestOptions.FileParameters.Add("content", content);

            // authentication (apikeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (apikeyQuery) required
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> localVarResponse = (cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>>) await this.AsynchronousClient.PostAsync<Dictionary<string, object>>(localVarPath, localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("CreateDoc", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Creates multiple documents and return containing document properties.       Started from inFormation version 6.1, this API is called instead of         **CreateDoc()** API for clients to use the latest fulltext indexing mechanism.        It is recommended `CreateDocs()` API should be used especially if the plan is       to index multiple documents.   If filename is supplied and has a file extension or if filename was not supplied        at all but name has a file extension then this information determines        the type of the document. ALDADEX cyroRel also tries to guess the ContentType        and the FileExtension properties. If the type of the document supports        indexing, its contents are indexed for full text search.  Parameters can          be (case sensitive):    - nameUniqueCheckMode: NameUniqueCheckMode.Strict, Default is - NameUniqueCheckMode.Relaxed     - conflicting files will be     renamed by adding a suffix (eg. &#x27;MyFile_1.txt&#x27;). Valid values        - NameUniqueCheckMode.Disabled     - Checking is disabled and it is        up to you to ensure that the uniqueness of name constraint is          satisfied. If this is not the case then calling document will be lost.       - disableFulltext: bool, Default is - false - Indicate whether to disable document            fulltext.       - filename: (Form Data) Optional parameter is the filename        with extension. Since documents can be associated with multiple files          this parameter is optional. If omitted Name property is used instead.       - contentType: (Form Data) optional parameter. If filename is supplied this          parameter is ignored because the ContentType property will be guessed.        If this is the case then this parameter is required. Eg. ‘text/plain’.        Conveys the meaning of the actual byte stream of the uploaded file.       - fileExtension: (Form Data) optional parameter. If filename was supplied,           this value is ignored because the value is looked up in the extension._                mapping. If filename was not supplied, then this value is used to set          the FileExtension property and to determine the Type of the document.          Eg, ‘.txt’                            It is required because Melmeria can't set the FileExtension property       - itemUri: inForm Controlled document has been selected in project table properties          - Specify URI of table of inForm controlled document.       - content: (Form Data) Optional parameter of the Base64 content. Can be omitted              if document is meant to be empty or external link.      - MD5 of the file content. Identical with **CkecksumData** of the inFormation SDK.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The destination URI to create document at. </param>
        /// <param name="nameUniqueCheckMode">isplay name unique check mode. A document with the same displayName in the same folder is deny, allowed, or become an extra generation of the existing one. (optional)</param>
        /// <param name="disableFulltext">Indicate whether to disable document&#x27;s fulltext if document type supports fulltext content. (optional, default to false)</param>
        /// <param name="continueOnError">Optional parameter to indicate whether to continue adding remaining files to inForm even after failing to add x files to inForm. (optional)</param>
        /// <param name="xContentMD5">The MD5 of the file content. Identical with CkecksumData of the inFormation SDK. (optional)</param>
        /// <param name="xImpersonation">Credentials of a user that the operation will be executed with, instead of the current user. (optional)</param>
        /// <param name="summary">Optional parameter to return system properties, Default is False. (optional)</param>
        /// <param name="select">Comma separated list of fields to return, select specific columns to return. (optional)</param>
        /// <param name="fields"> (optional)</param>
        /// <param name="contents">file contents (optional)</param>
        /// <returns>List&lt;Dictionary&lt;string, object&gt;&gt;</returns>
        public List<Dictionary<string, object>> CreateDocs(string itemUri, NameUniqueCheckMode? nameUniqueCheckMode = null, bool? disableFulltext = null, bool? continueOnError = null, List<string> xContentMD5 = null, string xImpersonation = null, bool? summary = null, string select = null, List<Dictionary<string, object>> fields = null, List<System.IO.Stream> contents = null)
        {
            // Only the deserialized list is returned. A null result is possible when the exception
            // factory lets an error response through.
            ApiResponse<List<Dictionary<string, object>>> localVarResponse = CreateDocsWithHttpInfo(itemUri, nameUniqueCheckMode, disableFulltext, continueOnError, xContentMD5, xImpersonation, summary, select, fields, contents);
            return localVarResponse.Data;
        }
    }
}

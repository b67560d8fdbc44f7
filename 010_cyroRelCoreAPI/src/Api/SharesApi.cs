/*
 * Wraps the share endpoints of an HTTP API: creating document and folder shares, reading one share
 * by numeric id, listing shares for an item URI, and deleting all shares of an item. Each
 * operation comes in four forms. A sync method and an async method return only the deserialized
 * body, and each delegates to a WithHttpInfo variant that builds the request and returns the full
 * ApiResponse. Every WithHttpInfo variant creates a fresh RequestOptions, adds content negotiation
 * headers, operation parameters and whatever credentials Configuration holds, sends it through
 * Client or AsynchronousClient, and then lets ExceptionFactory turn the response into an
 * exception. Configuration, both clients and ExceptionFactory are instance state shared by all
 * calls, and a constructor sets them before any operation runs.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class SharesApi : ISharesApi
    {
        /// <summary>
        /// Starts as a delegate that returns null for any operation name and response, which means
        /// no exception is raised. All three constructors overwrite it with
        /// Configuration.DefaultExceptionFactory, so this initializer only matters until
        /// construction finishes.
        /// </summary>
        private cyroRel.Core.API.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="SharesApi"/> class.
        /// </summary>
        public SharesApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SharesApi"/> class
        /// using a base path, merged over the global configuration.
        /// </summary>
        public SharesApi(String basePath)
        {
            // The base path is wrapped in a new Configuration and combined with the process-wide
            // GlobalConfiguration.Instance by MergeConfigurations. The parameterless constructor
            // also arrives here, through a (string)null cast. A bare null would match both this
            // overload and the Configuration one, so without the cast the call would be ambiguous
            // and would not compile.
            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                new cyroRel.Core.API.Client.Configuration { BasePath = basePath }
            );
            // The client gets its base URL from the merged configuration, not from the raw
            // argument, so a null basePath still yields whatever BasePath the merge produced.
            this.Client = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            // A second, separate ApiClient serves the async methods; the sync methods only use
            // Client and the async ones only use AsynchronousClient.
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            // Replaces the null-returning initializer. Code can later swap the factory through the
            // property setter, and a null factory turns off the post-response check in every
            // operation.
            this.ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SharesApi"/> class
        /// using Configuration object, merged over the global configuration.
        /// </summary>
        public SharesApi(cyroRel.Core.API.Client.Configuration configuration)
        {
            // A null Configuration is rejected at once with ArgumentNullException, unlike the
            // string constructor, which accepts a null base path.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The caller's configuration is combined with GlobalConfiguration.Instance, and the
            // merged result, not necessarily the object passed in, becomes this.Configuration and
            // supplies headers, credentials and base path for every call.
            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                configuration
            );
            // As in the string constructor, both clients take their base URL from the merged
            // configuration.
            this.Client = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SharesApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        public SharesApi(cyroRel.Core.API.Client.ISynchronousClient client, cyroRel.Core.API.Client.IAsynchronousClient asyncClient, cyroRel.Core.API.Client.IReadableConfiguration configuration)
        {
            // All three dependencies are required. Each check throws ArgumentNullException naming
            // the missing parameter, before any property is assigned, so a failed construction
            // leaves nothing half set.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The injected clients and configuration are used as given, with no merge against
            // GlobalConfiguration.Instance. Base path, default headers and credentials therefore
            // come only from the object passed here, and the transport can be any
            // ISynchronousClient or IAsynchronousClient implementation.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
            this.Configuration = configuration;
            // Exception handling is still defaulted here; a caller who wants different error
            // mapping must assign ExceptionFactory after construction.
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
        public String GetBasePath()
        {
            // Reads the live Configuration property, so the result reflects any configuration
            // assigned through the setter after construction, not only the value chosen by a
            // constructor.
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        public cyroRel.Core.API.Client.IReadableConfiguration Configuration { get; set; }

        /// <summary>
        /// Provides a factory method hook for the creation of exceptions.
        /// </summary>
        public cyroRel.Core.API.Client.ExceptionFactory ExceptionFactory
        {
            // The check runs on every read, not on assignment.
            get
            {
                // A delegate combined from several targets, for example with +=, would invoke each
                // factory and keep only the last exception, so the getter refuses any invocation
                // list longer than one. Every operation reads this property after its request is
                // sent, so a multicast value makes each call throw InvalidOperationException after
                // the request has already gone out.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                // Null passes the check and is returned as is; the operations treat a null factory
                // as meaning that no response is turned into an exception.
                return _exceptionFactory;
            }
            // The setter accepts any value, including null or a multicast delegate; validation
            // happens only later in the getter.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// POST /api/v1/shares/docs
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public string CreateDocumentShare(string itemUri, DocumentShareCreationDto documentShareCreationDto, string xImpersonation = null)
        {
            // Delegates to the WithHttpInfo variant and returns only the deserialized string body,
            // dropping status code and headers. Any exception raised there reaches the caller
            // unchanged.
            cyroRel.Core.API.Client.ApiResponse<string> localVarResponse = CreateDocumentShareWithHttpInfo(itemUri, documentShareCreationDto, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /api/v1/shares/docs
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.API.Client.ApiResponse<string> CreateDocumentShareWithHttpInfo(string itemUri, DocumentShareCreationDto documentShareCreationDto, string xImpersonation = null)
        {
            // Each call builds its own RequestOptions from Configuration.DefaultHeaders.
            // Content-Type and Accept are added below only when HeaderParameters lacks them, so an
            // entry already placed there under either name is kept.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // JSON is the only media type offered for this POST body.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // SelectHeaderContentType chooses from the list above; a null result leaves
            // Content-Type unset.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Guarded by ContainsKey, so an existing Content-Type entry is never replaced and Add
            // never meets that key twice here.
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // The Accept header is chosen the same way, from the single JSON entry.
            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // itemUri goes into the query string under the name itemUri. When it is null the
            // parameter is omitted and the request is still sent; an empty string is not null and
            // is still added.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            // The DTO becomes the request body with no null check; converting it into the JSON
            // text on the wire is left to the client.
            localVarRequestOptions.Data = documentShareCreationDto;
            // The impersonation header is attached only for a non-null value. An empty string
            // passes this test and is still handed to ParameterToString and added.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer auth applies whenever AccessToken is neither null nor empty; the header
                // value is the token prefixed by "Bearer " with one space.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // When GetApiKeyWithPrefix("key") gives a non-empty value, it is sent as a query
                // parameter named key, so it travels in the URL rather than in a header. The
                // lookup runs twice, once for the test and once for the value.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic auth applies if either Username or Password is non-empty. The two are
                // joined with a colon and Base64-encoded; for example Username "a" with a null
                // Password becomes "a:", because C# concatenation treats null as empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<string>("/api/v1/shares/docs", localVarRequestOptions, this.Configuration);

            // The factory receives the operation name and the raw response and decides whether it
            // counts as an error. With a null factory every response is returned to the caller,
            // whatever its status.
            if (this.ExceptionFactory != null)
            {
                // The name passed is the public operation name, so one factory can tell the
                // operations apart.
                Exception _exception = this.ExceptionFactory("CreateDocumentShare", localVarResponse);
                // Only a non-null result is thrown. By this point the POST has already been sent,
                // so a caller that retries after catching it sends the create request again.
                if (_exception != null) throw _exception;
            }

            // Returning the whole ApiResponse lets callers read the status code and headers that
            // CreateDocumentShare drops.
            return localVarResponse;
        }

        /// <summary>
        /// POST /api/v1/shares/docs
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<string> CreateDocumentShareAsync(string itemUri, DocumentShareCreationDto documentShareCreationDto, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits with ConfigureAwait(false), so the rest of the method need not resume on the
            // caller's synchronization context. The cancellation token is forwarded down to the
            // transport call.
            cyroRel.Core.API.Client.ApiResponse<string> localVarResponse = await CreateDocumentShareWithHttpInfoAsync(itemUri, documentShareCreationDto, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /api/v1/shares/docs
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<string>> CreateDocumentShareWithHttpInfoAsync(string itemUri, DocumentShareCreationDto documentShareCreationDto, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // The request-building steps repeat those of the sync variant. The two bodies are
            // separate, so a change to headers, parameters or authentication must be made in both
            // to keep the sync and async calls alike.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // The JSON body type matches the sync create call.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // A null choice from SelectHeaderContentType leaves Content-Type unset, as in the sync
            // path.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // The Accept header is chosen from the single JSON entry.
            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // itemUri is omitted only when null; an empty string still produces an itemUri query
            // parameter.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            // The body DTO is attached unchanged; the async client is responsible for turning it
            // into JSON.
            localVarRequestOptions.Data = documentShareCreationDto;
            // Set only for a non-null value, matching CreateDocumentShareWithHttpInfo.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // The Bearer header is built exactly as in the sync variant.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key credential is sent in the query string here too.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Same "user:password" Base64 form as the sync variant; a null part becomes an
                // empty string.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<string>("/api/v1/shares/docs", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The factory check runs only after the awaited request completes, so a cancellation
            // or transport exception thrown during the await skips it entirely.
            if (this.ExceptionFactory != null)
            {
                // The same operation name is used as in the sync path, so a factory treats both
                // forms alike.
                Exception _exception = this.ExceptionFactory("CreateDocumentShare", localVarResponse);
                // A non-null exception surfaces through the returned Task when it is awaited.
                if (_exception != null) throw _exception;
            }

            // The awaited ApiResponse is returned whole, so callers can inspect status and
            // headers.
            return localVarResponse;
        }

        /// <summary>
        /// POST /api/v1/shares/folders
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public string CreateFolderShare(string itemUri, ElementShareCreationDto elementShareCreationDto, string xImpersonation = null)
        {
            // Wraps the folder variant: the body type is ElementShareCreationDto and the endpoint
            // is /shares/folders, but the result is again a plain string body.
            cyroRel.Core.API.Client.ApiResponse<string> localVarResponse = CreateFolderShareWithHttpInfo(itemUri, elementShareCreationDto, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /api/v1/shares/folders
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.API.Client.ApiResponse<string> CreateFolderShareWithHttpInfo(string itemUri, ElementShareCreationDto elementShareCreationDto, string xImpersonation = null)
        {
            // A fresh RequestOptions per call, seeded from Configuration.DefaultHeaders, exactly
            // as for document shares.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // The folder share body is also sent as JSON.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // Content-Type is added only if a type is selected and none is present yet.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept follows the same two conditions.
            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The query parameter name is itemUri, the same as for document shares; a null value
            // drops it.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            // The element DTO is the request body; nothing here checks it for null.
            localVarRequestOptions.Data = elementShareCreationDto;
            // X-Impersonation is attached only for a non-null argument.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token from Configuration, used whenever it is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key credential travels in the query string under the name key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials go in whenever either Username or Password is set.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<string>("/api/v1/shares/folders", localVarRequestOptions, this.Configuration);

            // A null factory leaves every response to reach the caller without inspection.
            if (this.ExceptionFactory != null)
            {
                // The name passed is "CreateFolderShare", which lets a factory give folder shares
                // their own error handling.
                Exception _exception = this.ExceptionFactory("CreateFolderShare", localVarResponse);
                // The POST has already gone out when this throws.
                if (_exception != null) throw _exception;
            }

            // Returns status, headers and the string body together.
            return localVarResponse;
        }

        /// <summary>
        /// POST /api/v1/shares/folders
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<string> CreateFolderShareAsync(string itemUri, ElementShareCreationDto elementShareCreationDto, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async wrapper that returns only Data, forwarding the cancellation token unchanged.
            cyroRel.Core.API.Client.ApiResponse<string> localVarResponse = await CreateFolderShareWithHttpInfoAsync(itemUri, elementShareCreationDto, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /api/v1/shares/folders
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<string>> CreateFolderShareWithHttpInfoAsync(string itemUri, ElementShareCreationDto elementShareCreationDto, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Same steps as CreateFolderShareWithHttpInfo; keep the two in step when editing
            // either.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // The JSON body type matches the sync folder create call.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // Content-Type is chosen and added as in the sync folder path.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept is chosen and added as in the sync folder path.
            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // itemUri is dropped only when null.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            // The element DTO is passed as the body unchanged.
            localVarRequestOptions.Data = elementShareCreationDto;
            // The impersonation header is optional, as everywhere in this class.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // The Bearer header is built from AccessToken when it is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key is appended to the query string when non-empty.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // The Basic header is built from Username and Password.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<string>("/api/v1/shares/folders", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The check runs after PostAsync completes and its response is available.
            if (this.ExceptionFactory != null)
            {
                // The operation name is shared with the sync folder create call.
                Exception _exception = this.ExceptionFactory("CreateFolderShare", localVarResponse);
                // A non-null exception is thrown from inside the async method and faults the
                // returned Task.
                if (_exception != null) throw _exception;
            }

            // Hands back the whole response to the awaiting caller.
            return localVarResponse;
        }

        /// <summary>
        /// GET /api/v1/shares/docs/{shareId}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public DocumentShareInfoDto GetDocumentShareInfo(int shareId, string xImpersonation = null)
        {
            // Returns only the deserialized DocumentShareInfoDto for one share id.
            cyroRel.Core.API.Client.ApiResponse<DocumentShareInfoDto> localVarResponse = GetDocumentShareInfoWithHttpInfo(shareId, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /api/v1/shares/docs/{shareId}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.API.Client.ApiResponse<DocumentShareInfoDto> GetDocumentShareInfoWithHttpInfo(int shareId, string xImpersonation = null)
        {
            // The GET request starts from the default headers like every other operation here.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // The list is empty because this GET sends no body; whether a Content-Type is still
            // produced is left to SelectHeaderContentType, and the guard below skips a null
            // result.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // With an empty list to choose from, a null result simply leaves Content-Type unset.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A JSON response is still requested through Accept.
            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The int id is turned into text by ParameterToString and stored under the key
            // shareId, matching the {shareId} placeholder in the path passed to Get below; for
            // example id 42 is stored as "42" for the template /api/v1/shares/docs/{shareId}.
            // There is no range check, so zero or negative ids are sent as they are.
            localVarRequestOptions.PathParameters.Add("shareId", cyroRel.Core.API.Client.ClientUtils.ParameterToString(shareId)); // path parameter
            // Optional impersonation, attached only when the argument is not null.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token added when AccessToken is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key credential is sent in the query string even on this path-parameter GET.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic auth is added whenever either credential part is set.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<DocumentShareInfoDto>("/api/v1/shares/docs/{shareId}", localVarRequestOptions, this.Configuration);

            // The factory decides whether, for example, a missing share becomes an exception.
            // Without a factory, Data may hold whatever the client produced for an error body.
            if (this.ExceptionFactory != null)
            {
                // The operation name tells the factory this was a single document share lookup.
                Exception _exception = this.ExceptionFactory("GetDocumentShareInfo", localVarResponse);
                // Only a non-null exception is thrown.
                if (_exception != null) throw _exception;
            }

            // The full ApiResponse wraps the DocumentShareInfoDto.
            return localVarResponse;
        }

        /// <summary>
        /// GET /api/v1/shares/docs/{shareId}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<DocumentShareInfoDto> GetDocumentShareInfoAsync(int shareId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async single-share read; the cancellation token flows through to GetAsync.
            cyroRel.Core.API.Client.ApiResponse<DocumentShareInfoDto> localVarResponse = await GetDocumentShareInfoWithHttpInfoAsync(shareId, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /api/v1/shares/docs/{shareId}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<DocumentShareInfoDto>> GetDocumentShareInfoWithHttpInfoAsync(int shareId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // The async lookup builds its request with the same steps as the sync one, kept as a
            // separate copy.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body on this GET, so no content types are offered.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // A null selection skips the Content-Type header.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept still asks for JSON.
            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // shareId fills the {shareId} placeholder, as in the sync variant.
            localVarRequestOptions.PathParameters.Add("shareId", cyroRel.Core.API.Client.ClientUtils.ParameterToString(shareId)); // path parameter
            // The X-Impersonation header is attached only when supplied.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token added when non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key is added as the key query parameter.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are joined with a colon and Base64-encoded.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<DocumentShareInfoDto>("/api/v1/shares/docs/{shareId}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The factory check happens after the awaited response is back.
            if (this.ExceptionFactory != null)
            {
                // The same name as the sync lookup.
                Exception _exception = this.ExceptionFactory("GetDocumentShareInfo", localVarResponse);
                // The exception faults the Task that the caller awaits.
                if (_exception != null) throw _exception;
            }

            // The full response is returned to the caller.
            return localVarResponse;
        }

        /// <summary>
        /// GET /api/v1/shares/folders/{shareId}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public ElementShareInfoDto GetElementShareInfo(int shareId, string xImpersonation = null)
        {
            // Same shape as GetDocumentShareInfo, but it reads /shares/folders/{shareId} and
            // deserializes into ElementShareInfoDto.
            cyroRel.Core.API.Client.ApiResponse<ElementShareInfoDto> localVarResponse = GetElementShareInfoWithHttpInfo(shareId, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /api/v1/shares/folders/{shareId}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.API.Client.ApiResponse<ElementShareInfoDto> GetElementShareInfoWithHttpInfo(int shareId, string xImpersonation = null)
        {
            // A new request, seeded from Configuration.DefaultHeaders.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Empty because this GET carries no body.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // No Content-Type is set unless SelectHeaderContentType returns one for the empty
            // list.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A JSON response is requested.
            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // shareId is the only path parameter and replaces {shareId} in the folders path.
            localVarRequestOptions.PathParameters.Add("shareId", cyroRel.Core.API.Client.ClientUtils.ParameterToString(shareId)); // path parameter
            // Impersonation is optional.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token added when AccessToken is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key in the query string.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic auth from Username and Password.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<ElementShareInfoDto>("/api/v1/shares/folders/{shareId}", localVarRequestOptions, this.Configuration);

            // A null factory leaves failed lookups to return whatever Data the client produced.
            if (this.ExceptionFactory != null)
            {
                // The factory sees "GetElementShareInfo", which differs from the document lookup
                // name although both take a share id.
                Exception _exception = this.ExceptionFactory("GetElementShareInfo", localVarResponse);
                // Thrown only when the factory produced an exception.
                if (_exception != null) throw _exception;
            }

            // The response carries the ElementShareInfoDto together with status and headers.
            return localVarResponse;
        }

        /// <summary>
        /// GET /api/v1/shares/folders/{shareId}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<ElementShareInfoDto> GetElementShareInfoAsync(int shareId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async folder-share read, returning only Data.
            cyroRel.Core.API.Client.ApiResponse<ElementShareInfoDto> localVarResponse = await GetElementShareInfoWithHttpInfoAsync(shareId, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /api/v1/shares/folders/{shareId}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<ElementShareInfoDto>> GetElementShareInfoWithHttpInfoAsync(int shareId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // A separate copy of the sync request-building steps.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // The GET has no body, so no content types are listed.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // Content-Type is guarded as in every operation here.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept asks for JSON.
            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Fills {shareId} from the int argument.
            localVarRequestOptions.PathParameters.Add("shareId", cyroRel.Core.API.Client.ClientUtils.ParameterToString(shareId)); // path parameter
            // The X-Impersonation header is attached when non-null.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token added when AccessToken is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key credential goes in the query string.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials when either part is set.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<ElementShareInfoDto>("/api/v1/shares/folders/{shareId}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The response is checked after GetAsync completes.
            if (this.ExceptionFactory != null)
            {
                // Same operation name as the sync folder lookup.
                Exception _exception = this.ExceptionFactory("GetElementShareInfo", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Returns the full response.
            return localVarResponse;
        }

        /// <summary>
        /// GET /api/v1/shares/docs
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public List<DocumentShareInfoDto> ListDocumentShares(string itemUri, string xImpersonation = null)
        {
            // Data is a List of DocumentShareInfoDto; what it holds when the server returns no
            // entries depends on the client's deserialization.
            cyroRel.Core.API.Client.ApiResponse<List<DocumentShareInfoDto>> localVarResponse = ListDocumentSharesWithHttpInfo(itemUri, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /api/v1/shares/docs
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.API.Client.ApiResponse<List<DocumentShareInfoDto>> ListDocumentSharesWithHttpInfo(string itemUri, string xImpersonation = null)
        {
            // Fresh options for this listing request.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // A listing GET has no body, so no content types are offered.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // Content-Type is normally absent for this request.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // JSON is requested for the list.
            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Filters the listing by itemUri. A null value sends the GET with no itemUri parameter
            // at all, leaving the server to decide what that means.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            // Impersonation is optional.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token added when non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key in the query string, next to itemUri.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials from Configuration.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<DocumentShareInfoDto>>("/api/v1/shares/docs", localVarRequestOptions, this.Configuration);

            // A null factory skips error mapping for the list call.
            if (this.ExceptionFactory != null)
            {
                // The factory receives the name "ListDocumentShares".
                Exception _exception = this.ExceptionFactory("ListDocumentShares", localVarResponse);
                // Thrown after the GET has returned.
                if (_exception != null) throw _exception;
            }

            // The full response wraps the list.
            return localVarResponse;
        }

        /// <summary>
        /// GET /api/v1/shares/docs
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<List<DocumentShareInfoDto>> ListDocumentSharesAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async listing; returns only the list.
            cyroRel.Core.API.Client.ApiResponse<List<DocumentShareInfoDto>> localVarResponse = await ListDocumentSharesWithHttpInfoAsync(itemUri, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /api/v1/shares/docs
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<List<DocumentShareInfoDto>>> ListDocumentSharesWithHttpInfoAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Mirrors ListDocumentSharesWithHttpInfo step for step.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body for this GET.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // Content-Type is added only when one is selected.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept asks for JSON.
            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // itemUri is omitted when null, as in the sync listing.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            // The X-Impersonation header is added when supplied.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token when AccessToken is set.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key as the key query parameter.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic auth when either credential part is set.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<DocumentShareInfoDto>>("/api/v1/shares/docs", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The check runs after the awaited GetAsync.
            if (this.ExceptionFactory != null)
            {
                // The same name as the sync listing.
                Exception _exception = this.ExceptionFactory("ListDocumentShares", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full list response goes back to the awaiting caller.
            return localVarResponse;
        }

        /// <summary>
        /// GET /api/v1/shares/folders
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public List<ElementShareInfoDto> ListFolderShares(string itemUri, string xImpersonation = null)
        {
            // Folder-share listing; Data is a List of ElementShareInfoDto.
            cyroRel.Core.API.Client.ApiResponse<List<ElementShareInfoDto>> localVarResponse = ListFolderSharesWithHttpInfo(itemUri, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /api/v1/shares/folders
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.API.Client.ApiResponse<List<ElementShareInfoDto>> ListFolderSharesWithHttpInfo(string itemUri, string xImpersonation = null)
        {
            // Built from the default headers like the other operations.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body for this GET.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // Content-Type is guarded against a null selection and an existing entry.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept asks for JSON.
            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The parameter name is itemUri here too, not shareItemUri as in RemoveAllShares.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            // Optional impersonation.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token added when AccessToken is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key in the query string.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic auth credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<ElementShareInfoDto>>("/api/v1/shares/folders", localVarRequestOptions, this.Configuration);

            // Without a factory the list response is returned unchecked.
            if (this.ExceptionFactory != null)
            {
                // The factory receives "ListFolderShares".
                Exception _exception = this.ExceptionFactory("ListFolderShares", localVarResponse);
                // Only a non-null exception is thrown.
                if (_exception != null) throw _exception;
            }

            // Returns the whole response.
            return localVarResponse;
        }

        /// <summary>
        /// GET /api/v1/shares/folders
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<List<ElementShareInfoDto>> ListFolderSharesAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async folder listing, returning only Data.
            cyroRel.Core.API.Client.ApiResponse<List<ElementShareInfoDto>> localVarResponse = await ListFolderSharesWithHttpInfoAsync(itemUri, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /api/v1/shares/folders
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<List<ElementShareInfoDto>>> ListFolderSharesWithHttpInfoAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // A separate copy of the sync folder-listing request steps.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // The listing GET sends no body.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // Content-Type is added only if selected and absent.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A JSON response is requested.
            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // itemUri is dropped when null.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            // X-Impersonation is attached when non-null.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token when set.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key query parameter when set.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic auth when either part is set.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<ElementShareInfoDto>>("/api/v1/shares/folders", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The factory check runs after the await completes.
            if (this.ExceptionFactory != null)
            {
                // Same name as the sync folder listing.
                Exception _exception = this.ExceptionFactory("ListFolderShares", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <summary>
        /// DELETE /api/v1/shares
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public bool RemoveAllShares(string shareItemUri, string xImpersonation = null)
        {
            // Returns the bool the server reports for removing every share of an item. A false
            // result is returned as a value, not thrown, unless ExceptionFactory decides
            // otherwise.
            cyroRel.Core.API.Client.ApiResponse<bool> localVarResponse = RemoveAllSharesWithHttpInfo(shareItemUri, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// DELETE /api/v1/shares
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.API.Client.ApiResponse<bool> RemoveAllSharesWithHttpInfo(string shareItemUri, string xImpersonation = null)
        {
            // The DELETE request starts from Configuration.DefaultHeaders.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // This DELETE sends no body, so no content types are listed.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // Content-Type is left unset when nothing is selected.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // The response is requested as JSON and read as a bool.
            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // This operation names its query parameter shareItemUri, unlike the itemUri used by
            // the create and list calls. A null value omits it and the DELETE is still sent, so
            // the server alone decides what a DELETE without an item means.
            if (shareItemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "shareItemUri", shareItemUri)); // query parameter
            // Optional impersonation header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token added when AccessToken is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key in the query string.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials when set.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Delete<bool>("/api/v1/shares", localVarRequestOptions, this.Configuration);

            // Without a factory the caller gets the bool and status back unchecked.
            if (this.ExceptionFactory != null)
            {
                // The factory receives "RemoveAllShares".
                Exception _exception = this.ExceptionFactory("RemoveAllShares", localVarResponse);
                // The DELETE has already been sent when this throws.
                if (_exception != null) throw _exception;
            }

            // The full response with the bool result.
            return localVarResponse;
        }

        /// <summary>
        /// DELETE /api/v1/shares
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<bool> RemoveAllSharesAsync(string shareItemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async removal, returning only the bool and forwarding the cancellation token.
            cyroRel.Core.API.Client.ApiResponse<bool> localVarResponse = await RemoveAllSharesWithHttpInfoAsync(shareItemUri, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// DELETE /api/v1/shares
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<bool>> RemoveAllSharesWithHttpInfoAsync(string shareItemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Same request steps as RemoveAllSharesWithHttpInfo, kept as a separate copy.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No request body for this DELETE.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // Content-Type is added only when one is selected.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept asks for JSON.
            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The query parameter is named shareItemUri, as in the sync removal, and is omitted
            // when null.
            if (shareItemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "shareItemUri", shareItemUri)); // query parameter
            // The X-Impersonation header is attached when supplied.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token when AccessToken is set.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key as the key query parameter.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic auth from Username and Password.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.DeleteAsync<bool>("/api/v1/shares", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The check runs after DeleteAsync completes.
            if (this.ExceptionFactory != null)
            {
                // Same operation name as the sync removal.
                Exception _exception = this.ExceptionFactory("RemoveAllShares", localVarResponse);
                // A non-null exception faults the returned Task.
                if (_exception != null) throw _exception;
            }

            // Returns the full response holding the bool result.
            return localVarResponse;
        }

    }
}

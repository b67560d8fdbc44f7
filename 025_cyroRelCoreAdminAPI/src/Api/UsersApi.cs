/*
 * Wraps the user administration HTTP endpoints under /admin/v1/users in typed C# methods, and
 * every endpoint comes as four methods: a plain call, a WithHttpInfo call, and async versions of
 * both. The plain and async-plain methods only forward to their WithHttpInfo counterpart and
 * unwrap Data, or drop the result when the endpoint returns nothing useful. Each WithHttpInfo
 * method builds a fresh RequestOptions from Configuration.DefaultHeaders. It then sets Accept and,
 * where a body exists, Content-Type, adds path, query, body and X-Impersonation values, and
 * attaches whichever credentials the Configuration holds. It sends the request through Client or
 * AsynchronousClient and hands the response to ExceptionFactory, which may turn it into a thrown
 * exception. The only shared state is the Configuration, the two clients and the exception
 * factory, all set by the constructors and read on every call; nothing per request is stored on
 * the instance.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Core.AdminAPI.Client;
using cyroRel.Core.AdminAPI.Model;

namespace cyroRel.Core.AdminAPI.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class UsersApi : IUsersApi
    {
        /// <summary>
        /// Backing field for ExceptionFactory, initialised to a factory that returns null for every
        /// operation, meaning no response would be turned into an exception. Every constructor
        /// shown overwrites it with Configuration.DefaultExceptionFactory, so this lambda only
        /// holds until a constructor body runs. Assigning null later through the property makes the
        /// request methods skip the exception check altogether.
        /// </summary>
        private cyroRel.Core.AdminAPI.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="UsersApi"/> class.
        /// </summary>
        public UsersApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UsersApi"/> class
        /// using a base path, merged over the global configuration.
        /// </summary>
        public UsersApi(String basePath)
            {
                // Layers a configuration carrying only the given base path over
                // GlobalConfiguration.Instance. With the parameterless constructor basePath is
                // null, and what a null BasePath does to the merged result is decided inside
                // MergeConfigurations. From here on the merged object, not the global one,
                // supplies default headers, tokens, keys and credentials to every request method.
                this.Configuration = cyroRel.Core.AdminAPI.Client.Configuration.MergeConfigurations(
                    cyroRel.Core.AdminAPI.Client.GlobalConfiguration.Instance,
                    new cyroRel.Core.AdminAPI.Client.Configuration { BasePath = basePath }
                );
                // The synchronous client is built from the merged BasePath, so a base path
                // inherited from the global configuration is used when none was passed in.
                this.Client = new cyroRel.Core.AdminAPI.Client.ApiClient(this.Configuration.BasePath);
                // A second, separate ApiClient instance serves asynchronous calls; it gets the
                // same merged base path, so sync and async methods target the same server.
                this.AsynchronousClient = new cyroRel.Core.AdminAPI.Client.ApiClient(this.Configuration.BasePath);
                // Replaces the null-returning initial factory, so from now on whether a response
                // becomes an exception is decided by DefaultExceptionFactory.
                this.ExceptionFactory = cyroRel.Core.AdminAPI.Client.Configuration.DefaultExceptionFactory;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="UsersApi"/> class
            /// using Configuration object, merged over the global configuration.
            /// </summary>
            public UsersApi(cyroRel.Core.AdminAPI.Client.Configuration configuration)
            {
                // Rejects a missing configuration up front, naming the parameter, instead of
                // letting it reach MergeConfigurations.
                if (configuration == null) throw new ArgumentNullException("configuration");

                // The caller's configuration is merged over the global instance; values the caller
                // left unset can therefore come from GlobalConfiguration.Instance, depending on
                // how MergeConfigurations combines them.
                this.Configuration = cyroRel.Core.AdminAPI.Client.Configuration.MergeConfigurations(
                    cyroRel.Core.AdminAPI.Client.GlobalConfiguration.Instance,
                    configuration
                );
                // Base path for both clients comes from the merged result, not directly from the
                // caller's configuration object.
                this.Client = new cyroRel.Core.AdminAPI.Client.ApiClient(this.Configuration.BasePath);
                this.AsynchronousClient = new cyroRel.Core.AdminAPI.Client.ApiClient(this.Configuration.BasePath);
                // Same default factory as the other constructors, assigned through the property
                // setter, which performs no validation.
                ExceptionFactory = cyroRel.Core.AdminAPI.Client.Configuration.DefaultExceptionFactory;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="UsersApi"/> class
            /// using a Configuration object and client instance.
            /// </summary>
            public UsersApi(cyroRel.Core.AdminAPI.Client.ISynchronousClient client, cyroRel.Core.AdminAPI.Client.IAsynchronousClient asyncClient, cyroRel.Core.AdminAPI.Client.IReadableConfiguration configuration)
            {
                // All three collaborators are mandatory here; this constructor builds no defaults,
                // so each missing argument is reported by its own parameter name.
                if (client == null) throw new ArgumentNullException("client");
                if (asyncClient == null) throw new ArgumentNullException("asyncClient");
                if (configuration == null) throw new ArgumentNullException("configuration");

                // Injected clients are stored exactly as given, which lets a caller supply its own
                // ISynchronousClient and IAsynchronousClient implementations.
                this.Client = client;
                this.AsynchronousClient = asyncClient;
                // Unlike the other constructors, the configuration is used as passed with no merge
                // over GlobalConfiguration.Instance, and its BasePath is not pushed into the
                // clients by this code.
                this.Configuration = configuration;
                // Even with injected clients the default exception factory is installed; callers
                // wanting different error handling must set ExceptionFactory afterwards.
                this.ExceptionFactory = cyroRel.Core.AdminAPI.Client.Configuration.DefaultExceptionFactory;
            }

            /// <summary>
            /// The client for accessing this underlying API asynchronously.
            /// </summary>
            public cyroRel.Core.AdminAPI.Client.IAsynchronousClient AsynchronousClient { get; set; }

            /// <summary>
            /// The client for accessing this underlying API synchronously.
            /// </summary>
            public cyroRel.Core.AdminAPI.Client.ISynchronousClient Client { get; set; }

            /// <summary>
            /// Gets the base path of the API client.
            /// </summary>
            public String GetBasePath()
            {
                // Reads the current Configuration property on each call, so replacing
                // Configuration after construction changes what is reported here, while the
                // clients keep the base path they were built with.
                return this.Configuration.BasePath;
            }

            /// <summary>
            /// Gets or sets the configuration object
            /// </summary>
            public cyroRel.Core.AdminAPI.Client.IReadableConfiguration Configuration { get; set; }

            /// <summary>
            /// Provides a factory method hook for the creation of exceptions.
            /// </summary>
            public cyroRel.Core.AdminAPI.Client.ExceptionFactory ExceptionFactory
            {
                // Every request method reads this getter twice after its HTTP call, once for the
                // null test and once to invoke it, so this check runs on each request.
                get
                {
                    // A delegate built with += holds several targets, and invoking it yields only
                    // the last target's return value; the getter refuses such a delegate rather
                    // than silently discarding the earlier results.
                    if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                    {
                        // Because the getter is read after the response arrives, a multicast
                        // factory makes each request method throw this exception after the request
                        // has already been sent.
                        throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                    }
                    // May return null if a caller assigned null; request methods test for null
                    // before invoking.
                    return _exceptionFactory;
                }
                // The setter accepts any value, including null or a multicast delegate; validation
                // happens only when the property is read.
                set { _exceptionFactory = value; }
            }
    
        /// <summary>
        /// GET /admin/v1/users/whoami
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public UserDetails AdminWhoAmI(string xImpersonation = null)
        {
            // Delegates to AdminWhoAmIWithHttpInfo, so headers, credentials and the exception
            // check are all applied there; this method only keeps the body.
            cyroRel.Core.AdminAPI.Client.ApiResponse<UserDetails> localVarResponse = AdminWhoAmIWithHttpInfo(xImpersonation);
            // Status code and headers are dropped; if the factory let an error response through,
            // Data is whatever the client deserialized for it.
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /admin/v1/users/whoami
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<UserDetails> AdminWhoAmIWithHttpInfo(string xImpersonation = null)
        {
            // A new RequestOptions for this call, seeded from Configuration.DefaultHeaders, so
            // headers added below do not carry over into later calls. The whoami request has no
            // path, query or body values of its own; it reports on whoever the attached
            // credentials, or the impersonation header, identify.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Empty because this GET sends no body, so there is no content type to offer.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // With an empty candidate list the selected value may be null, and the null test on
            // the next line then leaves Content-Type unset.
            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // The ContainsKey guard keeps any Content-Type already present in HeaderParameters, so
            // a value there takes precedence over the selected one.
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Picks the Accept value from the single JSON entry above.
            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // As with Content-Type, an Accept header already in HeaderParameters is kept rather
            // than replaced.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Added only when the argument is non-null; an empty string still produces an
            // X-Impersonation header because the test is for null, not emptiness.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer credentials are added whenever AccessToken is non-empty; the token is
                // appended after the Bearer prefix exactly as stored in the configuration.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key registered under the name key travels as a query parameter called
                // key, not as a header. GetApiKeyWithPrefix is called twice, once to test and once
                // to add, and the second call's result is what is sent.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Example: Username "admin" with a null Password concatenates to "admin:", since
                // C# treats a null string operand as empty, and that text is Base64-encoded after
                // the Basic prefix. The condition uses OR, so a password alone is enough to add
                // this header.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<UserDetails>("/admin/v1/users/whoami", localVarRequestOptions, this.Configuration);

            // Runs only after the response has arrived; a null factory means every response, error
            // or not, is returned to the caller.
            if (this.ExceptionFactory != null)
            {
                // The operation name passed is the method name, not the URL, so the factory can
                // word its exception per operation.
                Exception _exception = this.ExceptionFactory("AdminWhoAmI", localVarResponse);
                // A null result means the factory accepted the response; a non-null one is thrown
                // here and the response is not returned.
                if (_exception != null) throw _exception;
            }

            // Full response with status, headers and Data; AdminWhoAmI unwraps only Data from it.
            return localVarResponse;
        }

        /// <summary>
        /// GET /admin/v1/users/whoami
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<UserDetails> AdminWhoAmIAsync(string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // ConfigureAwait(false) lets the continuation resume without the captured
            // synchronization context; the token is forwarded unchanged to the HTTP call.
            cyroRel.Core.AdminAPI.Client.ApiResponse<UserDetails> localVarResponse = await AdminWhoAmIWithHttpInfoAsync(xImpersonation, cancellationToken).ConfigureAwait(false);
            // Only the deserialized UserDetails is handed back, mirroring the synchronous
            // AdminWhoAmI.
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /admin/v1/users/whoami
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<UserDetails>> AdminWhoAmIWithHttpInfoAsync(string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Request assembly repeats the synchronous variant line for line; the two methods do
            // not call each other, so a change to one must be made to the other by hand.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No request body, hence no content types, exactly as in the synchronous whoami.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Accept is still guarded by ContainsKey, so a default header supplied through
            // Configuration.DefaultHeaders wins if RequestOptions placed it in HeaderParameters.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Non-null impersonation values, including empty strings, become the X-Impersonation
            // header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer, API key and Basic checks are independent; with both an access token and
                // a username configured, both Authorization additions are attempted, Bearer first.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key lookup again happens twice per request, as in the synchronous path.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are encoded fresh on every call, so changing Username or
                // Password on the configuration takes effect on the next request.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<UserDetails>("/admin/v1/users/whoami", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The async path applies the same ExceptionFactory under the same operation name, so
            // sync and async failures are reported alike.
            if (this.ExceptionFactory != null)
            {
                // AdminWhoAmI is passed even though this is the async method, so a factory cannot
                // tell the two variants apart by name.
                Exception _exception = this.ExceptionFactory("AdminWhoAmI", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The awaited task completes with the full response; exceptions from the factory
            // surface when the task is awaited.
            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/users
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public UserDetails AdminCreateUser(string xImpersonation = null, UserDetails userDetails = null)
        {
            // Forwards both optional arguments to AdminCreateUserWithHttpInfo; note the parameter
            // order puts xImpersonation before the body here, unlike some other endpoints in this
            // class.
            cyroRel.Core.AdminAPI.Client.ApiResponse<UserDetails> localVarResponse = AdminCreateUserWithHttpInfo(xImpersonation, userDetails);
            // Returns the UserDetails the server sent back in response to the POST.
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/users
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<UserDetails> AdminCreateUserWithHttpInfo(string xImpersonation = null, UserDetails userDetails = null)
        {
            // Fresh options per call; creation sends a JSON body, unlike the read-only endpoints
            // above.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // JSON is the only content type offered, so the serialized UserDetails body is
            // declared as JSON.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // With a single candidate, the selected Content-Type is expected to be that JSON
            // value.
            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // An existing Content-Type in HeaderParameters is kept; only when absent is the
            // selected JSON type added.
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Accept header likewise falls back to the listed JSON value only when absent.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Impersonation header applies to the creating request exactly as to reads.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The body is assigned even when userDetails is null, since the default parameter
            // allows it; how a null body is serialized is left to the client.
            localVarRequestOptions.Data = userDetails;

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer header added whenever a token is configured, independent of the other two
                // schemes.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key appended to the query string under key, alongside any other query
                // parameters.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials join the headers whenever either Username or Password is
                // non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<UserDetails>("/admin/v1/users", localVarRequestOptions, this.Configuration);

            // Factory check follows the POST; the request has already been sent, so a thrown
            // exception does not undo a creation the server performed.
            if (this.ExceptionFactory != null)
            {
                // AdminCreateUser is the operation name the factory receives for both sync and
                // async creation.
                Exception _exception = this.ExceptionFactory("AdminCreateUser", localVarResponse);
                // A non-null exception from the factory ends the call here.
                if (_exception != null) throw _exception;
            }

            // Response carries status and headers as well as the created UserDetails.
            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/users
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<UserDetails> AdminCreateUserAsync(string xImpersonation = null, UserDetails userDetails = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the full-response variant and keeps only Data; the cancellation token reaches
            // the HTTP layer through it.
            cyroRel.Core.AdminAPI.Client.ApiResponse<UserDetails> localVarResponse = await AdminCreateUserWithHttpInfoAsync(xImpersonation, userDetails, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/users
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<UserDetails>> AdminCreateUserWithHttpInfoAsync(string xImpersonation = null, UserDetails userDetails = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async creation builds its options independently of the synchronous method, from the
            // same DefaultHeaders.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // JSON body declared here too; keep this list in step with the synchronous create.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Existing Content-Type values take precedence over the selected JSON type.
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Impersonation header is added before the body is attached; the order of these two
            // steps does not matter since they touch different parts of RequestOptions.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The UserDetails object, possibly null, becomes the request body.
            localVarRequestOptions.Data = userDetails;

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer header from the current AccessToken.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key, if any, rides in the query string.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials encoded as Username, colon, Password.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<UserDetails>("/admin/v1/users", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Same exception check as the synchronous create, run after the awaited POST
            // completes.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("AdminCreateUser", localVarResponse);
                // Exceptions from the factory fault the returned task.
                if (_exception != null) throw _exception;
            }

            // Full response returned for callers that need status or headers.
            return localVarResponse;
        }

        /// <summary>
        /// GET /admin/v1/users/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public UserDetails AdminGetUser(int id, string xImpersonation = null)
        {
            // Forwards the numeric id and optional impersonation to the full-response method.
            cyroRel.Core.AdminAPI.Client.ApiResponse<UserDetails> localVarResponse = AdminGetUserWithHttpInfo(id, xImpersonation);
            // Returns UserDetails; contrast GetUserById, which reads a different path and returns
            // NorneniaUser.
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /admin/v1/users/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<UserDetails> AdminGetUserWithHttpInfo(int id, string xImpersonation = null)
        {
            // Options for fetching one user by numeric id; no body and no query values of its own.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Empty because this GET carries no body.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // JSON is requested for the UserDetails response.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The int id is converted to text by ParameterToString and registered under the name
            // id, matching the {id} placeholder in the path handed to the client. Renaming either
            // side breaks the substitution.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // Optional X-Impersonation header, skipped only for null.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token added when configured.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key added to the query string, not to the path parameters, so it cannot
                // collide with the id value.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic header built from the configured username and password.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<UserDetails>("/admin/v1/users/{id}", localVarRequestOptions, this.Configuration);

            // Each call re-reads ExceptionFactory, so a factory replaced between calls applies to
            // the next request.
            if (this.ExceptionFactory != null)
            {
                // The factory is told this was AdminGetUser and receives the whole response,
                // including its status.
                Exception _exception = this.ExceptionFactory("AdminGetUser", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response, from which AdminGetUser takes Data.
            return localVarResponse;
        }

        /// <summary>
        /// GET /admin/v1/users/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<UserDetails> AdminGetUserAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async wrapper passes id, impersonation and token through and keeps only Data.
            cyroRel.Core.AdminAPI.Client.ApiResponse<UserDetails> localVarResponse = await AdminGetUserWithHttpInfoAsync(id, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /admin/v1/users/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<UserDetails>> AdminGetUserWithHttpInfoAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async lookup assembles its own RequestOptions from the configuration's default
            // headers.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Accept set to JSON unless already present.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // id placed under the same name as the {id} segment of the path template.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // X-Impersonation added for any non-null value.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer credentials from AccessToken.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key in the query string when GetApiKeyWithPrefix yields a non-empty value.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials when either part is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<UserDetails>("/admin/v1/users/{id}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Factory consulted after the awaited GET.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("AdminGetUser", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Task completes with the full response.
            return localVarResponse;
        }

        /// <summary>
        /// PATCH /admin/v1/users/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public UserDetails AdminUpdateUser(int id, List<Operation> operation = null, string xImpersonation = null)
        {
            // Forwards id, the optional operation list and impersonation in that order.
            cyroRel.Core.AdminAPI.Client.ApiResponse<UserDetails> localVarResponse = AdminUpdateUserWithHttpInfo(id, operation, xImpersonation);
            // Returns the UserDetails the server sends back after applying the PATCH.
            return localVarResponse.Data;
        }

        /// <summary>
        /// PATCH /admin/v1/users/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<UserDetails> AdminUpdateUserWithHttpInfo(int id, List<Operation> operation = null, string xImpersonation = null)
        {
            // Options for a partial update of one user; a JSON body carries the list of
            // operations.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // The operation list is declared as JSON.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A pre-existing Content-Type in HeaderParameters is kept over the JSON value.
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // id fills the {id} placeholder in the PATCH path.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // The List of Operation objects becomes the body; when operation is null the body is
            // null, and what the client sends for that is not decided here.
            localVarRequestOptions.Data = operation;
            // Impersonation header, if given, applies to the update.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token added when set.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key added to the query string when set.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials added when either part is set.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Patch<UserDetails>("/admin/v1/users/{id}", localVarRequestOptions, this.Configuration);

            // The exception check follows the PATCH; by then the server may already have applied
            // the operations.
            if (this.ExceptionFactory != null)
            {
                // Operation name AdminUpdateUser is shared by the sync and async update methods.
                Exception _exception = this.ExceptionFactory("AdminUpdateUser", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response including the updated UserDetails.
            return localVarResponse;
        }

        /// <summary>
        /// PATCH /admin/v1/users/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<UserDetails> AdminUpdateUserAsync(int id, List<Operation> operation = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async update wrapper; unwraps Data after the awaited call.
            cyroRel.Core.AdminAPI.Client.ApiResponse<UserDetails> localVarResponse = await AdminUpdateUserWithHttpInfoAsync(id, operation, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// PATCH /admin/v1/users/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<UserDetails>> AdminUpdateUserWithHttpInfoAsync(int id, List<Operation> operation = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async update repeats the same option assembly as the synchronous method.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // JSON body declared for the operation list.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // id registered for the {id} placeholder.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // Operation list assigned as body, null included.
            localVarRequestOptions.Data = operation;
            // X-Impersonation added only when non-null.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer header when a token is configured.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key query value when one is configured.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic header when username or password is present.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PatchAsync<UserDetails>("/admin/v1/users/{id}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Exception check after the awaited PATCH.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("AdminUpdateUser", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Task result is the full response.
            return localVarResponse;
        }

        /// <summary>
        /// GET /admin/v1/users/find
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public NorneniaUser FindUser(string fqdn = null, Guid? guid = null, string email = null, string xImpersonation = null)
        {
            // Forwards all three optional search criteria and impersonation to the full-response
            // variant.
            cyroRel.Core.AdminAPI.Client.ApiResponse<NorneniaUser> localVarResponse = FindUserWithHttpInfo(fqdn, guid, email, xImpersonation);
            // Returns a NorneniaUser, not UserDetails, so callers of this search get a different
            // model than AdminGetUser.
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /admin/v1/users/find
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<NorneniaUser> FindUserWithHttpInfo(string fqdn = null, Guid? guid = null, string email = null, string xImpersonation = null)
        {
            // Options for a search by any mix of fqdn, guid and email; all values travel in the
            // query string.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body for this GET.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // JSON Accept added unless already present.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Each criterion is optional and tested separately. With only email given, the query
            // gets just email plus any API key; with none given, no criteria are sent and the
            // result depends entirely on the server.
            if (fqdn != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "fqdn", fqdn)); // query parameter
            // guid is a Nullable Guid, so the null test means HasValue is false; Guid.Empty is a
            // value and is still sent.
            if (guid != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "guid", guid)); // query parameter
            // An empty email string is non-null and therefore still added as a query parameter.
            if (email != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "email", email)); // query parameter
            // Impersonation header added after the query criteria; header and query collections
            // are independent, so the order does not matter.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token when configured.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key, when present, is added to the same QueryParameters collection as
                // fqdn, guid and email.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials when configured.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<NorneniaUser>("/admin/v1/users/find", localVarRequestOptions, this.Configuration);

            // Factory check after the search returns.
            if (this.ExceptionFactory != null)
            {
                // FindUser is the name the factory receives, whatever criteria were used.
                Exception _exception = this.ExceptionFactory("FindUser", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response with the NorneniaUser in Data.
            return localVarResponse;
        }

        /// <summary>
        /// GET /admin/v1/users/find
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<NorneniaUser> FindUserAsync(string fqdn = null, Guid? guid = null, string email = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async search wrapper; passes every criterion and the token through.
            cyroRel.Core.AdminAPI.Client.ApiResponse<NorneniaUser> localVarResponse = await FindUserWithHttpInfoAsync(fqdn, guid, email, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /admin/v1/users/find
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<NorneniaUser>> FindUserWithHttpInfoAsync(string fqdn = null, Guid? guid = null, string email = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async search builds its own options; keep the criteria handling in step with the
            // synchronous version.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // fqdn added only when non-null.
            if (fqdn != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "fqdn", fqdn)); // query parameter
            // guid added only when it has a value.
            if (guid != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "guid", guid)); // query parameter
            // email added only when non-null.
            if (email != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "email", email)); // query parameter
            // X-Impersonation added only when non-null.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key query value.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<NorneniaUser>("/admin/v1/users/find", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Factory check after the awaited search.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("FindUser", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response returned to the awaiting caller.
            return localVarResponse;
        }

        /// <summary>
        /// GET /admin/v1/users/{id}/user
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public NorneniaUser GetUserById(int id, string xImpersonation = null)
        {
            // Forwards id and impersonation; this endpoint reads the user record under the id's
            // user subpath.
            cyroRel.Core.AdminAPI.Client.ApiResponse<NorneniaUser> localVarResponse = GetUserByIdWithHttpInfo(id, xImpersonation);
            // Returns the NorneniaUser from Data.
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /admin/v1/users/{id}/user
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<NorneniaUser> GetUserByIdWithHttpInfo(int id, string xImpersonation = null)
        {
            // Options for GET /{id}/user; no body, one path value.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body, so no content types.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // JSON Accept unless already present.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // id converted with ParameterToString and registered for the {id} segment that
            // precedes /user.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // Impersonation header only for non-null values.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer header when a token is set.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key in the query string when set.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic header when either credential is set.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<NorneniaUser>("/admin/v1/users/{id}/user", localVarRequestOptions, this.Configuration);

            // Factory consulted after the GET returns.
            if (this.ExceptionFactory != null)
            {
                // Reported to the factory as GetUserById.
                Exception _exception = this.ExceptionFactory("GetUserById", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response; GetUserById keeps only Data.
            return localVarResponse;
        }

        /// <summary>
        /// GET /admin/v1/users/{id}/user
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<NorneniaUser> GetUserByIdAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async wrapper for the /{id}/user lookup.
            cyroRel.Core.AdminAPI.Client.ApiResponse<NorneniaUser> localVarResponse = await GetUserByIdWithHttpInfoAsync(id, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /admin/v1/users/{id}/user
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<NorneniaUser>> GetUserByIdWithHttpInfoAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async options assembly mirrors the synchronous GetUserById.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // id fills {id} in the async request too.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // X-Impersonation when non-null.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<NorneniaUser>("/admin/v1/users/{id}/user", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Exception check after the awaited GET.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("GetUserById", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Task completes with the full response.
            return localVarResponse;
        }

        /// <summary>
        /// GET /admin/v1/users/{id}/clientsettings
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public ClientSettings GetUserClientSettings(int id, string xImpersonation = null)
        {
            // Forwards id and impersonation and returns the user's ClientSettings.
            cyroRel.Core.AdminAPI.Client.ApiResponse<ClientSettings> localVarResponse = GetUserClientSettingsWithHttpInfo(id, xImpersonation);
            // Only the settings object is kept.
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /admin/v1/users/{id}/clientsettings
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<ClientSettings> GetUserClientSettingsWithHttpInfo(int id, string xImpersonation = null)
        {
            // Options for reading one user's client settings by numeric id.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No request body.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // JSON Accept for the ClientSettings response.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // id fills the {id} segment before /clientsettings.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // Optional impersonation header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<ClientSettings>("/admin/v1/users/{id}/clientsettings", localVarRequestOptions, this.Configuration);

            // Factory check after the response.
            if (this.ExceptionFactory != null)
            {
                // Reported as GetUserClientSettings.
                Exception _exception = this.ExceptionFactory("GetUserClientSettings", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response with ClientSettings in Data.
            return localVarResponse;
        }

        /// <summary>
        /// GET /admin/v1/users/{id}/clientsettings
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<ClientSettings> GetUserClientSettingsAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async wrapper that unwraps the ClientSettings.
            cyroRel.Core.AdminAPI.Client.ApiResponse<ClientSettings> localVarResponse = await GetUserClientSettingsWithHttpInfoAsync(id, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /admin/v1/users/{id}/clientsettings
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<ClientSettings>> GetUserClientSettingsWithHttpInfoAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async options, same shape as the synchronous settings read.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // id registered for the path placeholder.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // X-Impersonation when non-null.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<ClientSettings>("/admin/v1/users/{id}/clientsettings", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Factory check after the awaited GET.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("GetUserClientSettings", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response as the task result.
            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/users/{id}/disable
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public bool DisableUser(int id, string xImpersonation = null)
        {
            // Forwards to the full-response variant and returns the bool the server sent back, so
            // callers get the server's answer rather than just success or failure of the call.
            cyroRel.Core.AdminAPI.Client.ApiResponse<bool> localVarResponse = DisableUserWithHttpInfo(id, xImpersonation);
            // Data is a non-nullable bool; if the body could not be read, the value here is
            // whatever the client produced, which may be false.
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/users/{id}/disable
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<bool> DisableUserWithHttpInfo(int id, string xImpersonation = null)
        {
            // Options for a body-less POST that disables one user.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Empty: the POST carries no body, so no Content-Type is chosen.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // JSON Accept for the bool response.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // id fills the {id} segment before /disable.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // Impersonation header, if any.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<bool>("/admin/v1/users/{id}/disable", localVarRequestOptions, this.Configuration);

            // Exception check after the POST; the disable has already been sent.
            if (this.ExceptionFactory != null)
            {
                // Reported as DisableUser.
                Exception _exception = this.ExceptionFactory("DisableUser", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response, including the bool in Data.
            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/users/{id}/disable
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<bool> DisableUserAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async disable wrapper; unwraps the bool.
            cyroRel.Core.AdminAPI.Client.ApiResponse<bool> localVarResponse = await DisableUserWithHttpInfoAsync(id, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/users/{id}/disable
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<bool>> DisableUserWithHttpInfoAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async disable assembles options independently of the synchronous version.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body for the async disable either.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // id for the {id} placeholder.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // X-Impersonation when non-null.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<bool>("/admin/v1/users/{id}/disable", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Exception check after the awaited POST.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("DisableUser", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Task result is the full response.
            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/users/{id}/enable
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public bool EnableUser(int id, string xImpersonation = null)
        {
            // Counterpart of DisableUser; returns the server's bool for the enable request.
            cyroRel.Core.AdminAPI.Client.ApiResponse<bool> localVarResponse = EnableUserWithHttpInfo(id, xImpersonation);
            // Only the bool is passed back.
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/users/{id}/enable
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<bool> EnableUserWithHttpInfo(int id, string xImpersonation = null)
        {
            // Options for a body-less POST that enables one user.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body, so no content types.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // JSON Accept.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // id for the {id} segment before /enable.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // Optional impersonation header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<bool>("/admin/v1/users/{id}/enable", localVarRequestOptions, this.Configuration);

            // Exception check after the POST.
            if (this.ExceptionFactory != null)
            {
                // Reported as EnableUser.
                Exception _exception = this.ExceptionFactory("EnableUser", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response with the bool.
            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/users/{id}/enable
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<bool> EnableUserAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async enable wrapper.
            cyroRel.Core.AdminAPI.Client.ApiResponse<bool> localVarResponse = await EnableUserWithHttpInfoAsync(id, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/users/{id}/enable
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<bool>> EnableUserWithHttpInfoAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async enable builds its own options.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // id for the path placeholder.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // X-Impersonation when non-null.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<bool>("/admin/v1/users/{id}/enable", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Exception check after the awaited POST.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("EnableUser", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response as the task result.
            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/users/{userId}/register
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public string AdminRegisterUser(int userId, bool sendMail, string xImpersonation = null)
        {
            // Forwards userId, the required sendMail flag and impersonation; the server's string
            // reply is returned.
            cyroRel.Core.AdminAPI.Client.ApiResponse<string> localVarResponse = AdminRegisterUserWithHttpInfo(userId, sendMail, xImpersonation);
            // Data is the string from the response body.
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/users/{userId}/register
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<string> AdminRegisterUserWithHttpInfo(int userId, bool sendMail, string xImpersonation = null)
        {
            // Options for registering a user; the path value is named userId, not id.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body; sendMail goes in the query string instead.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // JSON Accept for the string response.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Registered as userId to match the {userId} placeholder used by this path; using id
            // here would leave the placeholder unfilled.
            localVarRequestOptions.PathParameters.Add("userId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(userId)); // path parameter
            // sendMail is a plain bool and is always added, so false is sent explicitly rather
            // than omitted.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "sendMail", sendMail)); // query parameter
            // Impersonation header only for non-null values.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key, added to the same query collection as sendMail.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<string>("/admin/v1/users/{userId}/register", localVarRequestOptions, this.Configuration);

            // Exception check after the POST.
            if (this.ExceptionFactory != null)
            {
                // Reported as AdminRegisterUser.
                Exception _exception = this.ExceptionFactory("AdminRegisterUser", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response with the string in Data.
            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/users/{userId}/register
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<string> AdminRegisterUserAsync(int userId, bool sendMail, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async register wrapper; forwards userId, sendMail, impersonation and token.
            cyroRel.Core.AdminAPI.Client.ApiResponse<string> localVarResponse = await AdminRegisterUserWithHttpInfoAsync(userId, sendMail, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/users/{userId}/register
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<string>> AdminRegisterUserWithHttpInfoAsync(int userId, bool sendMail, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async register mirrors the synchronous option assembly.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // userId for the {userId} placeholder.
            localVarRequestOptions.PathParameters.Add("userId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(userId)); // path parameter
            // sendMail always added, true or false.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "sendMail", sendMail)); // query parameter
            // X-Impersonation when non-null.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<string>("/admin/v1/users/{userId}/register", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Exception check after the awaited POST.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("AdminRegisterUser", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response as the task result.
            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/users/{userId}/resetpassword
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public string AdminResetPassword(int userId, string xImpersonation = null)
        {
            // Forwards userId and impersonation; returns the string the server sends back for the
            // reset.
            cyroRel.Core.AdminAPI.Client.ApiResponse<string> localVarResponse = AdminResetPasswordWithHttpInfo(userId, xImpersonation);
            // Only the string is kept.
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/users/{userId}/resetpassword
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<string> AdminResetPasswordWithHttpInfo(int userId, string xImpersonation = null)
        {
            // Options for a body-less password reset POST on one user.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // JSON Accept.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // userId fills the {userId} placeholder of the reset path.
            localVarRequestOptions.PathParameters.Add("userId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(userId)); // path parameter
            // Optional impersonation header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<string>("/admin/v1/users/{userId}/resetpassword", localVarRequestOptions, this.Configuration);

            // Exception check after the POST; the reset request has already been sent.
            if (this.ExceptionFactory != null)
            {
                // Reported as AdminResetPassword.
                Exception _exception = this.ExceptionFactory("AdminResetPassword", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response with the string.
            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/users/{userId}/resetpassword
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<string> AdminResetPasswordAsync(int userId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async reset wrapper.
            cyroRel.Core.AdminAPI.Client.ApiResponse<string> localVarResponse = await AdminResetPasswordWithHttpInfoAsync(userId, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/users/{userId}/resetpassword
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<string>> AdminResetPasswordWithHttpInfoAsync(int userId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async reset builds its own options.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // userId for the path placeholder.
            localVarRequestOptions.PathParameters.Add("userId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(userId)); // path parameter
            // X-Impersonation when non-null.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<string>("/admin/v1/users/{userId}/resetpassword", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Exception check after the awaited POST.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("AdminResetPassword", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response as the task result.
            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/users/logininfo
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public UserLocalLoginInfo CreateLoginInfo(UserLocalLoginInfo userLocalLoginInfo = null, string xImpersonation = null)
        {
            // Forwards the login info body and impersonation; here the body comes first in the
            // parameter list.
            cyroRel.Core.AdminAPI.Client.ApiResponse<UserLocalLoginInfo> localVarResponse = CreateLoginInfoWithHttpInfo(userLocalLoginInfo, xImpersonation);
            // Returns the UserLocalLoginInfo the server sends back after creation.
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/users/logininfo
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<UserLocalLoginInfo> CreateLoginInfoWithHttpInfo(UserLocalLoginInfo userLocalLoginInfo = null, string xImpersonation = null)
        {
            // Options for creating a login info record from a JSON body; no path or query values.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // JSON body declared.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Existing Content-Type values are kept over the JSON default.
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // JSON Accept unless already present.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The login info object, possibly null, becomes the body.
            localVarRequestOptions.Data = userLocalLoginInfo;
            // Impersonation header, if any.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<UserLocalLoginInfo>("/admin/v1/users/logininfo", localVarRequestOptions, this.Configuration);

            // Exception check after the POST.
            if (this.ExceptionFactory != null)
            {
                // Reported as CreateLoginInfo.
                Exception _exception = this.ExceptionFactory("CreateLoginInfo", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response with the created record.
            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/users/logininfo
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<UserLocalLoginInfo> CreateLoginInfoAsync(UserLocalLoginInfo userLocalLoginInfo = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async create wrapper.
            cyroRel.Core.AdminAPI.Client.ApiResponse<UserLocalLoginInfo> localVarResponse = await CreateLoginInfoWithHttpInfoAsync(userLocalLoginInfo, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/users/logininfo
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<UserLocalLoginInfo>> CreateLoginInfoWithHttpInfoAsync(UserLocalLoginInfo userLocalLoginInfo = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async create builds its own options.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // JSON body declared here too.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Body assignment, null allowed.
            localVarRequestOptions.Data = userLocalLoginInfo;
            // X-Impersonation when non-null.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<UserLocalLoginInfo>("/admin/v1/users/logininfo", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Exception check after the awaited POST.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("CreateLoginInfo", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response as the task result.
            return localVarResponse;
        }

        /// <summary>
        /// GET /admin/v1/users/logininfo/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public UserLocalLoginInfo GetLoginInfo(int id, string xImpersonation = null)
        {
            // Forwards the login info id and impersonation.
            cyroRel.Core.AdminAPI.Client.ApiResponse<UserLocalLoginInfo> localVarResponse = GetLoginInfoWithHttpInfo(id, xImpersonation);
            // Returns the UserLocalLoginInfo record.
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /admin/v1/users/logininfo/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<UserLocalLoginInfo> GetLoginInfoWithHttpInfo(int id, string xImpersonation = null)
        {
            // Options for reading one login info record by numeric id.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // JSON Accept.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // id fills the {id} placeholder after logininfo.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // Optional impersonation header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<UserLocalLoginInfo>("/admin/v1/users/logininfo/{id}", localVarRequestOptions, this.Configuration);

            // Exception check after the GET.
            if (this.ExceptionFactory != null)
            {
                // Reported as GetLoginInfo.
                Exception _exception = this.ExceptionFactory("GetLoginInfo", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response with the record.
            return localVarResponse;
        }

        /// <summary>
        /// GET /admin/v1/users/logininfo/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<UserLocalLoginInfo> GetLoginInfoAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async read wrapper.
            cyroRel.Core.AdminAPI.Client.ApiResponse<UserLocalLoginInfo> localVarResponse = await GetLoginInfoWithHttpInfoAsync(id, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /admin/v1/users/logininfo/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<UserLocalLoginInfo>> GetLoginInfoWithHttpInfoAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async read builds its own options.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // id for the path placeholder.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // X-Impersonation when non-null.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<UserLocalLoginInfo>("/admin/v1/users/logininfo/{id}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Exception check after the awaited GET.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("GetLoginInfo", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response as the task result.
            return localVarResponse;
        }

        /// <summary>
        /// GET /admin/v1/users/logininfo
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public List<UserLocalLoginInfo> FindLoginInfos(int tenantId, string xImpersonation = null)
        {
            // Forwards the required tenantId and impersonation; returns every login info record
            // the server lists for it.
            cyroRel.Core.AdminAPI.Client.ApiResponse<List<UserLocalLoginInfo>> localVarResponse = FindLoginInfosWithHttpInfo(tenantId, xImpersonation);
            // Returns the list from Data.
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /admin/v1/users/logininfo
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<List<UserLocalLoginInfo>> FindLoginInfosWithHttpInfo(int tenantId, string xImpersonation = null)
        {
            // Options for listing login info records of one tenant; the only input travels in the
            // query string.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // JSON Accept for the list response.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // tenantId is a plain int and is always added, so 0 is sent as a real value rather
            // than omitted.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "tenantId", tenantId)); // query parameter
            // Optional impersonation header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key, added after tenantId to the same query collection.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<UserLocalLoginInfo>>("/admin/v1/users/logininfo", localVarRequestOptions, this.Configuration);

            // Exception check after the GET.
            if (this.ExceptionFactory != null)
            {
                // Reported as FindLoginInfos.
                Exception _exception = this.ExceptionFactory("FindLoginInfos", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response with the list.
            return localVarResponse;
        }

        /// <summary>
        /// GET /admin/v1/users/logininfo
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<List<UserLocalLoginInfo>> FindLoginInfosAsync(int tenantId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async list wrapper.
            cyroRel.Core.AdminAPI.Client.ApiResponse<List<UserLocalLoginInfo>> localVarResponse = await FindLoginInfosWithHttpInfoAsync(tenantId, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /admin/v1/users/logininfo
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<List<UserLocalLoginInfo>>> FindLoginInfosWithHttpInfoAsync(int tenantId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async list builds its own options.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // tenantId always added.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "tenantId", tenantId)); // query parameter
            // X-Impersonation when non-null.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<UserLocalLoginInfo>>("/admin/v1/users/logininfo", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Exception check after the awaited GET.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("FindLoginInfos", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response as the task result.
            return localVarResponse;
        }

        /// <summary>
        /// PATCH /admin/v1/users/logininfo/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public UserLocalLoginInfo UpdateLoginInfo(int id, List<Operation> operation = null, string xImpersonation = null)
        {
            // Forwards id, the operation list and impersonation, the same parameter shape as
            // AdminUpdateUser but for login info records.
            cyroRel.Core.AdminAPI.Client.ApiResponse<UserLocalLoginInfo> localVarResponse = UpdateLoginInfoWithHttpInfo(id, operation, xImpersonation);
            // Returns the updated UserLocalLoginInfo.
            return localVarResponse.Data;
        }

        /// <summary>
        /// PATCH /admin/v1/users/logininfo/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<UserLocalLoginInfo> UpdateLoginInfoWithHttpInfo(int id, List<Operation> operation = null, string xImpersonation = null)
        {
            // Options for a partial update of one login info record.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // JSON body declared for the operation list.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Existing Content-Type is kept.
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // id fills {id} after logininfo.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // Operation list becomes the body, null included.
            localVarRequestOptions.Data = operation;
            // Impersonation header, if any.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Patch<UserLocalLoginInfo>("/admin/v1/users/logininfo/{id}", localVarRequestOptions, this.Configuration);

            // Exception check after the PATCH.
            if (this.ExceptionFactory != null)
            {
                // Reported as UpdateLoginInfo.
                Exception _exception = this.ExceptionFactory("UpdateLoginInfo", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response with the updated record.
            return localVarResponse;
        }

        /// <summary>
        /// PATCH /admin/v1/users/logininfo/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<UserLocalLoginInfo> UpdateLoginInfoAsync(int id, List<Operation> operation = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async update wrapper.
            cyroRel.Core.AdminAPI.Client.ApiResponse<UserLocalLoginInfo> localVarResponse = await UpdateLoginInfoWithHttpInfoAsync(id, operation, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// PATCH /admin/v1/users/logininfo/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<UserLocalLoginInfo>> UpdateLoginInfoWithHttpInfoAsync(int id, List<Operation> operation = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async update builds its own options.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // JSON body declared.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // id for the path placeholder.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // Operation list assigned as body.
            localVarRequestOptions.Data = operation;
            // X-Impersonation when non-null.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PatchAsync<UserLocalLoginInfo>("/admin/v1/users/logininfo/{id}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Exception check after the awaited PATCH.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("UpdateLoginInfo", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response as the task result.
            return localVarResponse;
        }

        /// <summary>
        /// DELETE /admin/v1/users/logininfo/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public bool DeleteLoginInfo(int id, string xImpersonation = null)
        {
            // Forwards id and impersonation; the server's bool reply to the delete is returned.
            cyroRel.Core.AdminAPI.Client.ApiResponse<bool> localVarResponse = DeleteLoginInfoWithHttpInfo(id, xImpersonation);
            // Only the bool is kept.
            return localVarResponse.Data;
        }

        /// <summary>
        /// DELETE /admin/v1/users/logininfo/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<bool> DeleteLoginInfoWithHttpInfo(int id, string xImpersonation = null)
        {
            // Options for deleting one login info record by id.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body for this DELETE.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // JSON Accept for the bool reply.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // id fills {id} after logininfo.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // Optional impersonation header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Delete<bool>("/admin/v1/users/logininfo/{id}", localVarRequestOptions, this.Configuration);

            // Exception check after the DELETE; the deletion has already been requested.
            if (this.ExceptionFactory != null)
            {
                // Reported as DeleteLoginInfo.
                Exception _exception = this.ExceptionFactory("DeleteLoginInfo", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response with the bool.
            return localVarResponse;
        }

        /// <summary>
        /// DELETE /admin/v1/users/logininfo/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<bool> DeleteLoginInfoAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async delete wrapper.
            cyroRel.Core.AdminAPI.Client.ApiResponse<bool> localVarResponse = await DeleteLoginInfoWithHttpInfoAsync(id, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// DELETE /admin/v1/users/logininfo/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<bool>> DeleteLoginInfoWithHttpInfoAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async delete builds its own options.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // id for the path placeholder.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // X-Impersonation when non-null.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.DeleteAsync<bool>("/admin/v1/users/logininfo/{id}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Exception check after the awaited DELETE.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("DeleteLoginInfo", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response as the task result.
            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/users/principals
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public PrincipalSearchResult FindPrincipals(PrincipalSearchOptions principalSearchOptions = null, int? tenantId = null, string xImpersonation = null)
        {
            // Forwards the search options body, the optional tenantId and impersonation; a search
            // sent as POST so the criteria can travel in a body.
            cyroRel.Core.AdminAPI.Client.ApiResponse<PrincipalSearchResult> localVarResponse = FindPrincipalsWithHttpInfo(principalSearchOptions, tenantId, xImpersonation);
            // Returns the PrincipalSearchResult from Data.
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/users/principals
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<PrincipalSearchResult> FindPrincipalsWithHttpInfo(PrincipalSearchOptions principalSearchOptions = null, int? tenantId = null, string xImpersonation = null)
        {
            // Options for a principal search, combining a JSON body with an optional query value.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // JSON body declared for the search options.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Existing Content-Type is kept.
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Search options become the body, null allowed.
            localVarRequestOptions.Data = principalSearchOptions;
            // tenantId here is a nullable int and is added only when it has a value, unlike
            // FindLoginInfos where it is always sent.
            if (tenantId != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "tenantId", tenantId)); // query parameter
            // Impersonation header, if any.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key, sharing the query collection with tenantId.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<PrincipalSearchResult>("/admin/v1/users/principals", localVarRequestOptions, this.Configuration);

            // Exception check after the POST.
            if (this.ExceptionFactory != null)
            {
                // Reported as FindPrincipals.
                Exception _exception = this.ExceptionFactory("FindPrincipals", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response with the search result.
            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/users/principals
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<PrincipalSearchResult> FindPrincipalsAsync(PrincipalSearchOptions principalSearchOptions = null, int? tenantId = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async search wrapper.
            cyroRel.Core.AdminAPI.Client.ApiResponse<PrincipalSearchResult> localVarResponse = await FindPrincipalsWithHttpInfoAsync(principalSearchOptions, tenantId, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/users/principals
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<PrincipalSearchResult>> FindPrincipalsWithHttpInfoAsync(PrincipalSearchOptions principalSearchOptions = null, int? tenantId = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async principal search builds its own options.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // JSON body declared.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Search options as body.
            localVarRequestOptions.Data = principalSearchOptions;
            // tenantId added only when it has a value.
            if (tenantId != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "tenantId", tenantId)); // query parameter
            // X-Impersonation when non-null.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<PrincipalSearchResult>("/admin/v1/users/principals", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Exception check after the awaited POST.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("FindPrincipals", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response as the task result.
            return localVarResponse;
        }

        /// <summary>
        /// GET /admin/v1/users/upns
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public List<string> AdminFetchUserUPNs(int tenantId, string xImpersonation = null)
        {
            // Forwards the required tenantId and impersonation; returns the list of strings the
            // server sends.
            cyroRel.Core.AdminAPI.Client.ApiResponse<List<string>> localVarResponse = AdminFetchUserUPNsWithHttpInfo(tenantId, xImpersonation);
            // Returns the list from Data.
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /admin/v1/users/upns
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<List<string>> AdminFetchUserUPNsWithHttpInfo(int tenantId, string xImpersonation = null)
        {
            // Options for fetching the UPN list of one tenant.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // JSON Accept for the list.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // tenantId always added, 0 included.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "tenantId", tenantId)); // query parameter
            // Optional impersonation header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<string>>("/admin/v1/users/upns", localVarRequestOptions, this.Configuration);

            // Exception check after the GET.
            if (this.ExceptionFactory != null)
            {
                // Reported as AdminFetchUserUPNs.
                Exception _exception = this.ExceptionFactory("AdminFetchUserUPNs", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response with the list.
            return localVarResponse;
        }

        /// <summary>
        /// GET /admin/v1/users/upns
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<List<string>> AdminFetchUserUPNsAsync(int tenantId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async wrapper for the UPN list.
            cyroRel.Core.AdminAPI.Client.ApiResponse<List<string>> localVarResponse = await AdminFetchUserUPNsWithHttpInfoAsync(tenantId, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /admin/v1/users/upns
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<List<string>>> AdminFetchUserUPNsWithHttpInfoAsync(int tenantId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async UPN fetch builds its own options.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // tenantId always added.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "tenantId", tenantId)); // query parameter
            // X-Impersonation when non-null.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<string>>("/admin/v1/users/upns", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Exception check after the awaited GET.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("AdminFetchUserUPNs", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response as the task result.
            return localVarResponse;
        }

        /// <summary>
        /// PUT /admin/v1/users/data/private/{key}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public void SetPrivateUserData(string key, byte[] data = null, string xImpersonation = null)
        {
            // Returns nothing: the response is discarded, so success is signalled only by the
            // absence of an exception.
            SetPrivateUserDataWithHttpInfo(key, data, xImpersonation);
        }

        /// <summary>
        /// PUT /admin/v1/users/data/private/{key}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<Object> SetPrivateUserDataWithHttpInfo(string key, byte[] data = null, string xImpersonation = null)
        {
            // Options for storing a private data entry under a caller-chosen key.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // The byte array body is declared as JSON; how the client serializes a byte array
            // under that type is decided there.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Existing Content-Type is kept.
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The data key goes into PathParameters under key, while a configured API key goes
            // into QueryParameters under the same name; the two collections are separate, so they
            // do not overwrite each other.
            localVarRequestOptions.PathParameters.Add("key", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(key)); // path parameter
            // Raw bytes become the body; a null array is assigned as is.
            localVarRequestOptions.Data = data;
            // Impersonation header, if any.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key, in the query string, distinct from the path key above.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Put<Object>("/admin/v1/users/data/private/{key}", localVarRequestOptions, this.Configuration);

            // Exception check after the PUT.
            if (this.ExceptionFactory != null)
            {
                // Reported as SetPrivateUserData.
                Exception _exception = this.ExceptionFactory("SetPrivateUserData", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Response typed as Object because the endpoint's reply is not modelled; the plain
            // method drops it.
            return localVarResponse;
        }

        /// <summary>
        /// PUT /admin/v1/users/data/private/{key}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task SetPrivateUserDataAsync(string key, byte[] data = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the full-response variant and discards its result; faults from the factory
            // still surface to the awaiting caller.
            await SetPrivateUserDataWithHttpInfoAsync(key, data, xImpersonation, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// PUT /admin/v1/users/data/private/{key}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<Object>> SetPrivateUserDataWithHttpInfoAsync(string key, byte[] data = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async store builds its own options.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // JSON body declared.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Data key for the {key} placeholder.
            localVarRequestOptions.PathParameters.Add("key", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(key)); // path parameter
            // Bytes as body.
            localVarRequestOptions.Data = data;
            // X-Impersonation when non-null.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key, query side.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PutAsync<Object>("/admin/v1/users/data/private/{key}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Exception check after the awaited PUT.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("SetPrivateUserData", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response as the task result.
            return localVarResponse;
        }

        /// <summary>
        /// GET /admin/v1/users/data/private/{key}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public UserDataDTO GetPrivateUserData(string key, string xImpersonation = null)
        {
            // Forwards the data key and impersonation and returns the stored entry as UserDataDTO.
            cyroRel.Core.AdminAPI.Client.ApiResponse<UserDataDTO> localVarResponse = GetPrivateUserDataWithHttpInfo(key, xImpersonation);
            // Only the DTO is kept.
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /admin/v1/users/data/private/{key}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<UserDataDTO> GetPrivateUserDataWithHttpInfo(string key, string xImpersonation = null)
        {
            // Options for reading one private data entry.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // JSON Accept for the DTO.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Data key goes in PathParameters; ParameterToString handles the conversion.
            localVarRequestOptions.PathParameters.Add("key", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(key)); // path parameter
            // Optional impersonation header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key in the query string, separate from the path key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<UserDataDTO>("/admin/v1/users/data/private/{key}", localVarRequestOptions, this.Configuration);

            // Exception check after the GET.
            if (this.ExceptionFactory != null)
            {
                // Reported as GetPrivateUserData.
                Exception _exception = this.ExceptionFactory("GetPrivateUserData", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response with the DTO.
            return localVarResponse;
        }

        /// <summary>
        /// GET /admin/v1/users/data/private/{key}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<UserDataDTO> GetPrivateUserDataAsync(string key, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async read wrapper for private data.
            cyroRel.Core.AdminAPI.Client.ApiResponse<UserDataDTO> localVarResponse = await GetPrivateUserDataWithHttpInfoAsync(key, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /admin/v1/users/data/private/{key}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<UserDataDTO>> GetPrivateUserDataWithHttpInfoAsync(string key, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async private read builds its own options.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Data key for the path placeholder.
            localVarRequestOptions.PathParameters.Add("key", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(key)); // path parameter
            // X-Impersonation when non-null.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<UserDataDTO>("/admin/v1/users/data/private/{key}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Exception check after the awaited GET.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("GetPrivateUserData", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response as the task result.
            return localVarResponse;
        }

        /// <summary>
        /// DELETE /admin/v1/users/data/private/{key}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public void DeletePrivateUserData(string key, string xImpersonation = null)
        {
            // Returns nothing; the Object response is discarded, so only an exception signals
            // failure.
            DeletePrivateUserDataWithHttpInfo(key, xImpersonation);
        }

        /// <summary>
        /// DELETE /admin/v1/users/data/private/{key}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<Object> DeletePrivateUserDataWithHttpInfo(string key, string xImpersonation = null)
        {
            // Options for deleting one private data entry.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // JSON Accept even though the reply is typed as Object.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Data key for the path.
            localVarRequestOptions.PathParameters.Add("key", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(key)); // path parameter
            // Optional impersonation header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Delete<Object>("/admin/v1/users/data/private/{key}", localVarRequestOptions, this.Configuration);

            // Exception check after the DELETE.
            if (this.ExceptionFactory != null)
            {
                // Reported as DeletePrivateUserData.
                Exception _exception = this.ExceptionFactory("DeletePrivateUserData", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response, typed as Object.
            return localVarResponse;
        }

        /// <summary>
        /// DELETE /admin/v1/users/data/private/{key}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task DeletePrivateUserDataAsync(string key, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the full-response delete and discards its result.
            await DeletePrivateUserDataWithHttpInfoAsync(key, xImpersonation, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// DELETE /admin/v1/users/data/private/{key}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<Object>> DeletePrivateUserDataWithHttpInfoAsync(string key, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async private delete builds its own options.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Data key for the path placeholder.
            localVarRequestOptions.PathParameters.Add("key", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(key)); // path parameter
            // X-Impersonation when non-null.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.DeleteAsync<Object>("/admin/v1/users/data/private/{key}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Exception check after the awaited DELETE.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("DeletePrivateUserData", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response as the task result.
            return localVarResponse;
        }

        /// <summary>
        /// PUT /admin/v1/users/data/public/{key}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public void SetPublicUserData(string key, byte[] data = null, string xImpersonation = null)
        {
            // Public counterpart of SetPrivateUserData; identical request shape, only the path
            // segment differs.
            SetPublicUserDataWithHttpInfo(key, data, xImpersonation);
        }

        /// <summary>
        /// PUT /admin/v1/users/data/public/{key}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<Object> SetPublicUserDataWithHttpInfo(string key, byte[] data = null, string xImpersonation = null)
        {
            // Options for storing a public data entry.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // JSON body declared for the byte array.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Existing Content-Type is kept.
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Data key into PathParameters; an API key, if configured, goes into QueryParameters
            // instead.
            localVarRequestOptions.PathParameters.Add("key", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(key)); // path parameter
            // Bytes as body, null allowed.
            localVarRequestOptions.Data = data;
            // Impersonation header, if any.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Put<Object>("/admin/v1/users/data/public/{key}", localVarRequestOptions, this.Configuration);

            // Exception check after the PUT.
            if (this.ExceptionFactory != null)
            {
                // Reported as SetPublicUserData.
                Exception _exception = this.ExceptionFactory("SetPublicUserData", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Response typed as Object; the plain method drops it.
            return localVarResponse;
        }

        /// <summary>
        /// PUT /admin/v1/users/data/public/{key}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task SetPublicUserDataAsync(string key, byte[] data = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits and discards the full response.
            await SetPublicUserDataWithHttpInfoAsync(key, data, xImpersonation, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// PUT /admin/v1/users/data/public/{key}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<Object>> SetPublicUserDataWithHttpInfoAsync(string key, byte[] data = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async public store builds its own options.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // JSON body declared.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Data key for the path.
            localVarRequestOptions.PathParameters.Add("key", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(key)); // path parameter
            // Bytes as body.
            localVarRequestOptions.Data = data;
            // X-Impersonation when non-null.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PutAsync<Object>("/admin/v1/users/data/public/{key}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Exception check after the awaited PUT.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("SetPublicUserData", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response as the task result.
            return localVarResponse;
        }

        /// <summary>
        /// GET /admin/v1/users/data/public/{key}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public UserDataDTO GetPublicUserData(string key, string xImpersonation = null)
        {
            // Forwards the data key and returns the public entry as UserDataDTO.
            cyroRel.Core.AdminAPI.Client.ApiResponse<UserDataDTO> localVarResponse = GetPublicUserDataWithHttpInfo(key, xImpersonation);
            // Only the DTO is kept.
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /admin/v1/users/data/public/{key}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<UserDataDTO> GetPublicUserDataWithHttpInfo(string key, string xImpersonation = null)
        {
            // Options for reading one public data entry.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // JSON Accept.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Data key for the path.
            localVarRequestOptions.PathParameters.Add("key", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(key)); // path parameter
            // Optional impersonation header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<UserDataDTO>("/admin/v1/users/data/public/{key}", localVarRequestOptions, this.Configuration);

            // Exception check after the GET.
            if (this.ExceptionFactory != null)
            {
                // Reported as GetPublicUserData.
                Exception _exception = this.ExceptionFactory("GetPublicUserData", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response with the DTO.
            return localVarResponse;
        }

        /// <summary>
        /// GET /admin/v1/users/data/public/{key}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<UserDataDTO> GetPublicUserDataAsync(string key, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async public read wrapper.
            cyroRel.Core.AdminAPI.Client.ApiResponse<UserDataDTO> localVarResponse = await GetPublicUserDataWithHttpInfoAsync(key, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /admin/v1/users/data/public/{key}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<UserDataDTO>> GetPublicUserDataWithHttpInfoAsync(string key, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async public read builds its own options.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Data key for the path.
            localVarRequestOptions.PathParameters.Add("key", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(key)); // path parameter
            // X-Impersonation when non-null.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<UserDataDTO>("/admin/v1/users/data/public/{key}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Exception check after the awaited GET.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("GetPublicUserData", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response as the task result.
            return localVarResponse;
        }

        /// <summary>
        /// DELETE /admin/v1/users/data/public/{key}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public void DeletePublicUserData(string key, string xImpersonation = null)
        {
            // Returns nothing; only an exception signals that the public delete failed.
            DeletePublicUserDataWithHttpInfo(key, xImpersonation);
        }

        /// <summary>
        /// DELETE /admin/v1/users/data/public/{key}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<Object> DeletePublicUserDataWithHttpInfo(string key, string xImpersonation = null)
        {
            // Options for deleting one public data entry.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // JSON Accept.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Data key for the path.
            localVarRequestOptions.PathParameters.Add("key", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(key)); // path parameter
            // Optional impersonation header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Delete<Object>("/admin/v1/users/data/public/{key}", localVarRequestOptions, this.Configuration);

            // Exception check after the DELETE.
            if (this.ExceptionFactory != null)
            {
                // Reported as DeletePublicUserData.
                Exception _exception = this.ExceptionFactory("DeletePublicUserData", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response, typed as Object.
            return localVarResponse;
        }

        /// <summary>
        /// DELETE /admin/v1/users/data/public/{key}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task DeletePublicUserDataAsync(string key, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits and discards the full response.
            await DeletePublicUserDataWithHttpInfoAsync(key, xImpersonation, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// DELETE /admin/v1/users/data/public/{key}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<Object>> DeletePublicUserDataWithHttpInfoAsync(string key, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async public delete builds its own options.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Data key for the path placeholder.
            localVarRequestOptions.PathParameters.Add("key", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(key)); // path parameter
            // X-Impersonation when non-null.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.DeleteAsync<Object>("/admin/v1/users/data/public/{key}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Exception check after the awaited DELETE.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("DeletePublicUserData", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response as the task result.
            return localVarResponse;
        }

    }
}

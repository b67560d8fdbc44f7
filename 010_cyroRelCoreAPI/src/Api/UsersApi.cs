/*
 * Wraps the user endpoints under /api/v1/users (create, delete, look up by name or id, fetch an
 * avatar, start a directory sync job, update, and ask who the caller is) as typed C# calls, each
 * in four forms. The plain and Async methods return only the decoded body; each delegates to its
 * WithHttpInfo twin, which builds a fresh RequestOptions, fills in headers, query, path and body
 * values, attaches whatever credentials the Configuration holds, and sends the request through
 * Client or AsynchronousClient. Every response then goes to the ExceptionFactory hook, which can
 * turn it into a thrown exception before the caller sees it. Configuration, the two clients and
 * the hook are instance state shared by all calls, and they are read again on every request. The
 * constructors must run first so that these members are set before any request is built.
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
    public partial class UsersApi : IUsersApi
    {
        /// <summary>
        /// Backing field for the ExceptionFactory property. Its initial lambda returns null for
        /// every response, so by itself it would never throw. Every constructor below replaces it
        /// with Configuration.DefaultExceptionFactory, so this lambda only matters if that
        /// assignment is taken out.
        /// </summary>
        private cyroRel.Core.API.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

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
            // The global instance is passed first and the caller's settings second, so the
            // settings given here are combined with the global ones. A null basePath, which the
            // parameterless constructor passes, still produces a Configuration object with
            // BasePath left null before the merge.
            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                new cyroRel.Core.API.Client.Configuration { BasePath = basePath }
            );
            // The client is built once, from the merged base path. Assigning a new Configuration
            // later does not recreate it, so it keeps the base path that was in effect at
            // construction.
            this.Client = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            // A second, separate ApiClient is built for the async methods. The two share no
            // instance, so replacing one property leaves the other client in place.
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            // Swaps out the null-returning field initializer. From here on, the response of every
            // call is checked by the default factory unless a caller assigns a different one.
            this.ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UsersApi"/> class
        /// using Configuration object, merged over the global configuration.
        /// </summary>
        public UsersApi(cyroRel.Core.API.Client.Configuration configuration)
        {
            // The check runs before the merge, so a null argument fails at once and never falls
            // back silently to the global configuration alone.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The caller's configuration is merged over the global instance. Because the result is
            // a new object, the instance the caller passed in is not stored as Configuration.
            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            // Same default hook as the other constructors. It is assigned through the property,
            // which simply writes the backing field.
            ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UsersApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        public UsersApi(cyroRel.Core.API.Client.ISynchronousClient client, cyroRel.Core.API.Client.IAsynchronousClient asyncClient, cyroRel.Core.API.Client.IReadableConfiguration configuration)
        {
            // All three arguments are checked up front, so the object never exists with a null
            // client or configuration. The per-call code dereferences these members without any
            // further check.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The injected clients and configuration are stored as given. Nothing is merged with
            // the global configuration here, and the clients are not rebuilt from the
            // configuration's base path.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
            this.Configuration = configuration;
            // Even with injected clients the default exception factory is installed, so failures
            // are still turned into exceptions unless the property is reassigned.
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
            // Reads the base path from the current Configuration. With the injecting constructor,
            // or after Configuration is replaced, this value need not match the base address the
            // stored clients were built with.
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
            // The getter is read twice per request (once for the null check, once to invoke), so
            // this check runs on both reads.
            get
            {
                // A delegate built by combining several handlers would run them all, and only the
                // last one's return value would be kept. To avoid that, any invocation list longer
                // than one is rejected. A null field skips the check and is returned as null.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    // The exception is raised when the property is read, not when it is set. A
                    // combined delegate can therefore be stored without error and only fails at
                    // the next API call.
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                // A null hook is a valid value: every call site tests for null and then returns
                // the raw response without checking it.
                return _exceptionFactory;
            }
            // The setter accepts anything, null included; validation is left to the getter.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// POST /api/v1/users
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public CreateExternalUserResultDTO CreateUser(UserRequestDTO userRequestDTO, string userLanguage = default(string), bool? createExternal = default(bool?), bool? sendEmail = default(bool?), string xImpersonation = default(string))
        {
            // Runs the full request, so any exception from the hook propagates from here
            // unchanged.
            cyroRel.Core.API.Client.ApiResponse<CreateExternalUserResultDTO> localVarResponse = CreateUserWithHttpInfo(userRequestDTO, userLanguage, createExternal, sendEmail, xImpersonation);
            // Only the body is returned. The status code and headers held by the ApiResponse are
            // dropped, so callers that need them should use CreateUserWithHttpInfo.
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /api/v1/users
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.API.Client.ApiResponse<CreateExternalUserResultDTO> CreateUserWithHttpInfo(UserRequestDTO userRequestDTO, string userLanguage = default(string), bool? createExternal = default(bool?), bool? sendEmail = default(bool?), string xImpersonation = default(string))
        {
            // A new RequestOptions is built per call, seeded with the configuration's default
            // headers. This is why the Content-Type and Accept steps below test ContainsKey before
            // adding their values.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // The one media type this POST body can be sent as. SelectHeaderContentType below
            // picks the header value from this list.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // If the helper returns null, no Content-Type header is added.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A Content-Type already present from DefaultHeaders takes precedence over the
            // selected one, because the add happens only when the key is absent.
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Same rule for Accept: the value comes from _accepts and is only added when no
            // default header already supplies it.
            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The DTO becomes the request body as is; null is not rejected here and is passed on
            // to the client as the body.
            localVarRequestOptions.Data = userRequestDTO;
            // Optional query values are sent only when non-null. An empty userLanguage string is
            // non-null, so it is still sent as an empty query value.
            if (userLanguage != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "userLanguage", userLanguage)); // query parameter
            // Because the parameter is a nullable bool, false and "not given" are different cases:
            // createExternal = false adds a createExternal entry with false, while null adds
            // nothing and the server's own default applies.
            if (createExternal != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "createExternal", createExternal)); // query parameter
            if (sendEmail != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "sendEmail", sendEmail)); // query parameter
            // The null test does not exclude an empty string, so xImpersonation = "" still
            // produces an X-Impersonation header with an empty value. Unlike Content-Type and
            // Accept, no ContainsKey check comes first.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // A Bearer header is added only when AccessToken is neither null nor empty. The
                // token is read from Configuration at call time, so changing Configuration affects
                // later calls.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key goes into the query string under the name "key", not into a header.
                // GetApiKeyWithPrefix is called twice, once for the test and once for the value.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are attached when either the username or the password is
                // non-empty. In C#, concatenating null gives an empty string, so Username "a" with
                // Password null encodes the string "a:". This step runs regardless of whether the
                // Bearer step above ran, so each scheme is applied independently of the others.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<CreateExternalUserResultDTO>("/api/v1/users", localVarRequestOptions, this.Configuration);

            // The getter can itself throw InvalidOperationException here if a combined delegate
            // has been assigned.
            if (this.ExceptionFactory != null)
            {
                // The operation name passed to the hook is the same for the sync and async
                // variants, so a factory can tell endpoints apart but not the two call styles.
                Exception _exception = this.ExceptionFactory("CreateUser", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The response reaches the caller only if the hook returned null for it.
            return localVarResponse;
        }

        /// <summary>
        /// POST /api/v1/users
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<CreateExternalUserResultDTO> CreateUserAsync(UserRequestDTO userRequestDTO, string userLanguage = default(string), bool? createExternal = default(bool?), bool? sendEmail = default(bool?), string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // ConfigureAwait(false) lets the continuation run without returning to the caller's
            // synchronization context. The cancellation token is passed down unchanged.
            cyroRel.Core.API.Client.ApiResponse<CreateExternalUserResultDTO> localVarResponse = await CreateUserWithHttpInfoAsync(userRequestDTO, userLanguage, createExternal, sendEmail, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /api/v1/users
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<CreateExternalUserResultDTO>> CreateUserWithHttpInfoAsync(UserRequestDTO userRequestDTO, string userLanguage = default(string), bool? createExternal = default(bool?), bool? sendEmail = default(bool?), string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Builds the same request as CreateUserWithHttpInfo. Keep the two in step when
            // changing parameters, headers or authentication, since nothing shared enforces this.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // The same Content-Type selection from _contentTypes as in the synchronous method.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The body is set before the query and header values. The order of these assignments
            // does not matter, since nothing is sent until PostAsync.
            localVarRequestOptions.Data = userRequestDTO;
            if (userLanguage != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "userLanguage", userLanguage)); // query parameter
            if (createExternal != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "createExternal", createExternal)); // query parameter
            if (sendEmail != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "sendEmail", sendEmail)); // query parameter
            // This method has the same empty-string behaviour for the impersonation header as the
            // synchronous variant.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Credentials come from the Configuration as it stands when this line runs, not
                // when the task was created. That timing only differs if Configuration is replaced
                // concurrently.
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
            var localVarResponse = await this.AsynchronousClient.PostAsync<CreateExternalUserResultDTO>("/api/v1/users", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The hook is checked only after the awaited call finishes. A cancelled or faulted
            // task throws at the await and never reaches this check.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("CreateUser", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The awaited response, passed through after the hook check and unchanged.
            return localVarResponse;
        }

        /// <summary>
        /// DELETE /api/v1/users/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public bool DeleteUser(int id, string xImpersonation = default(string))
        {
            // This thin wrapper discards the response metadata and returns only the deserialized
            // boolean.
            cyroRel.Core.API.Client.ApiResponse<bool> localVarResponse = DeleteUserWithHttpInfo(id, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// DELETE /api/v1/users/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.API.Client.ApiResponse<bool> DeleteUserWithHttpInfo(int id, string xImpersonation = default(string))
        {
            // A DELETE has no body, so the request holds only headers, the path value and
            // authentication entries.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // This list is empty, so whether a Content-Type header is set depends on what
            // SelectHeaderContentType returns for an empty array; the null check below skips the
            // header when it returns null.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // With no candidates in _contentTypes, this call is expected to yield nothing to send
            // for a bodyless request.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The id is always added, with no range check. Zero or a negative number is turned
            // into a string and sent as given. The key "id" must match the {id} placeholder in the
            // path template handed to the client.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            // The impersonation header is the only optional input here; when it is null the
            // request carries only defaults and authentication.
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
            var localVarResponse = this.Client.Delete<bool>("/api/v1/users/{id}", localVarRequestOptions, this.Configuration);

            // Deletion failures surface as exceptions only through the hook. If the hook is null,
            // the raw response comes back and the caller must inspect it.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("DeleteUser", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The response is returned as is; DeleteUser then reads its Data flag.
            return localVarResponse;
        }

        /// <summary>
        /// DELETE /api/v1/users/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<bool> DeleteUserAsync(int id, string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the HttpInfo variant and unwraps its boolean body.
            cyroRel.Core.API.Client.ApiResponse<bool> localVarResponse = await DeleteUserWithHttpInfoAsync(id, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// DELETE /api/v1/users/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<bool>> DeleteUserWithHttpInfoAsync(int id, string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Fresh options per call, so no header or parameter state leaks between concurrent
            // async requests on the same instance.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Same path value as the synchronous delete. The string form of the int is produced by
            // ParameterToString.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.API.Client.ClientUtils.ParameterToString(id)); // path parameter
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
            var localVarResponse = await this.AsynchronousClient.DeleteAsync<bool>("/api/v1/users/{id}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The operation name matches the synchronous delete, so a custom factory treats both
            // the same way.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("DeleteUser", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// GET /api/v1/users/find
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public UserResultDTO FindUserByName(string name, bool? checkExternal = default(bool?), string xImpersonation = default(string))
        {
            // Returns the UserResultDTO from the body of the find request.
            cyroRel.Core.API.Client.ApiResponse<UserResultDTO> localVarResponse = FindUserByNameWithHttpInfo(name, checkExternal, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /api/v1/users/find
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.API.Client.ApiResponse<UserResultDTO> FindUserByNameWithHttpInfo(string name, bool? checkExternal = default(bool?), string xImpersonation = default(string))
        {
            // A GET with no body, so only headers and the query string carry the inputs.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The name is optional at this layer: a null name is simply left out of the query, and
            // the request still goes out without it.
            if (name != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "name", name)); // query parameter
            // checkExternal follows the nullable-bool rule: only an explicit true or false is
            // sent.
            if (checkExternal != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "checkExternal", checkExternal)); // query parameter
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
            var localVarResponse = this.Client.Get<UserResultDTO>("/api/v1/users/find", localVarRequestOptions, this.Configuration);

            // The hook sees the response before any caller code. A not-found reply becomes an
            // exception only if the factory maps it to one.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("FindUserByName", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full response is returned, so WithHttpInfo callers can read the status and
            // headers along with the DTO.
            return localVarResponse;
        }

        /// <summary>
        /// GET /api/v1/users/find
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<UserResultDTO> FindUserByNameAsync(string name, bool? checkExternal = default(bool?), string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async lookup by name; the token and impersonation value are passed through
            // unchanged.
            cyroRel.Core.API.Client.ApiResponse<UserResultDTO> localVarResponse = await FindUserByNameWithHttpInfoAsync(name, checkExternal, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /api/v1/users/find
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<UserResultDTO>> FindUserByNameWithHttpInfoAsync(string name, bool? checkExternal = default(bool?), string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Request assembly here mirrors FindUserByNameWithHttpInfo step for step.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // An empty name string is non-null and is therefore sent as an empty query value.
            if (name != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "name", name)); // query parameter
            if (checkExternal != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "checkExternal", checkExternal)); // query parameter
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
            var localVarResponse = await this.AsynchronousClient.GetAsync<UserResultDTO>("/api/v1/users/find", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Checked after the await, exactly as in the synchronous version.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("FindUserByName", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// GET /api/v1/users/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public UserResultDTO GetUser(int id, bool? checkExternal = default(bool?), string xImpersonation = default(string))
        {
            // Fetches one user by numeric id and returns the decoded DTO.
            cyroRel.Core.API.Client.ApiResponse<UserResultDTO> localVarResponse = GetUserWithHttpInfo(id, checkExternal, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /api/v1/users/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.API.Client.ApiResponse<UserResultDTO> GetUserWithHttpInfo(int id, bool? checkExternal = default(bool?), string xImpersonation = default(string))
        {
            // Options start from the default headers, so a default Accept header overrides the one
            // chosen below.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The path value is required by the signature, since an int cannot be null, so the
            // {id} segment always has something to replace it.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            // The optional flag goes into the query string alongside the id in the path.
            if (checkExternal != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "checkExternal", checkExternal)); // query parameter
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
            var localVarResponse = this.Client.Get<UserResultDTO>("/api/v1/users/{id}", localVarRequestOptions, this.Configuration);

            // The factory is given "GetUser" together with the response, so a custom factory can
            // react to this endpoint specifically.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("GetUser", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The response is passed on only after the hook has returned null for it.
            return localVarResponse;
        }

        /// <summary>
        /// GET /api/v1/users/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<UserResultDTO> GetUserAsync(int id, bool? checkExternal = default(bool?), string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the detailed variant and keeps only the DTO.
            cyroRel.Core.API.Client.ApiResponse<UserResultDTO> localVarResponse = await GetUserWithHttpInfoAsync(id, checkExternal, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /api/v1/users/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<UserResultDTO>> GetUserWithHttpInfoAsync(int id, bool? checkExternal = default(bool?), string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Built fresh per call, like every request in this class.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The same required id path value as in the synchronous GetUser.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            if (checkExternal != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "checkExternal", checkExternal)); // query parameter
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
            var localVarResponse = await this.AsynchronousClient.GetAsync<UserResultDTO>("/api/v1/users/{id}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Error mapping happens after the asynchronous GET completes.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("GetUser", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// GET /api/v1/users/{id}/avatar
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public System.IO.Stream GetUserAvatar(int id, string xImpersonation = default(string))
        {
            // Returns the avatar as the Stream taken from the response body.
            cyroRel.Core.API.Client.ApiResponse<System.IO.Stream> localVarResponse = GetUserAvatarWithHttpInfo(id, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /api/v1/users/{id}/avatar
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.API.Client.ApiResponse<System.IO.Stream> GetUserAvatarWithHttpInfo(int id, string xImpersonation = default(string))
        {
            // The response type is a Stream, but the request is built the same way as the JSON
            // endpoints.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Empty list: this GET sends no body, so no content type is offered.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The id selects which user's avatar is requested and fills the {id} segment before
            // /avatar.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.API.Client.ClientUtils.ParameterToString(id)); // path parameter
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
            var localVarResponse = this.Client.Get<System.IO.Stream>("/api/v1/users/{id}/avatar", localVarRequestOptions, this.Configuration);

            // An error reply is checked here before any stream reaches the caller.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("GetUserAvatar", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The returned response holds the stream in Data; GetUserAvatar hands out just that.
            return localVarResponse;
        }

        /// <summary>
        /// GET /api/v1/users/{id}/avatar
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<System.IO.Stream> GetUserAvatarAsync(int id, string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the detailed variant and returns only the stream.
            cyroRel.Core.API.Client.ApiResponse<System.IO.Stream> localVarResponse = await GetUserAvatarWithHttpInfoAsync(id, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /api/v1/users/{id}/avatar
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<System.IO.Stream>> GetUserAvatarWithHttpInfoAsync(int id, string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Same setup as the synchronous avatar request.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The id is converted with ParameterToString, as at every other path parameter in this
            // class.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.API.Client.ClientUtils.ParameterToString(id)); // path parameter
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
            var localVarResponse = await this.AsynchronousClient.GetAsync<System.IO.Stream>("/api/v1/users/{id}/avatar", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Checked once the asynchronous GET has completed.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("GetUserAvatar", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// POST /api/v1/users/adsync
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public string RunAdSyncJob(string adSyncJobId = default(string), bool? recursive = default(bool?), string xImpersonation = default(string), List<Guid> requestBody = default(List<Guid>))
        {
            // Starts the sync job and returns the string body of the reply.
            cyroRel.Core.API.Client.ApiResponse<string> localVarResponse = RunAdSyncJobWithHttpInfo(adSyncJobId, recursive, xImpersonation, requestBody);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /api/v1/users/adsync
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.API.Client.ApiResponse<string> RunAdSyncJobWithHttpInfo(string adSyncJobId = default(string), bool? recursive = default(bool?), string xImpersonation = default(string), List<Guid> requestBody = default(List<Guid>))
        {
            // A POST whose body, if any, is the list of GUIDs. Every input to this endpoint is
            // optional.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // JSON is the only body format offered for the GUID list.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The job id is optional and goes into the query; null leaves it out entirely.
            if (adSyncJobId != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "adSyncJobId", adSyncJobId)); // query parameter
            // recursive = false is sent explicitly, while null omits the key.
            if (recursive != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "recursive", recursive)); // query parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // A null list leaves Data null; what the client then sends as the body is up to the
            // client. An empty list is a non-null body with no elements.
            localVarRequestOptions.Data = requestBody;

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
            var localVarResponse = this.Client.Post<string>("/api/v1/users/adsync", localVarRequestOptions, this.Configuration);

            // The hook name is "RunAdSyncJob" for both the sync and async variants.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("RunAdSyncJob", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The response comes back with its string body and HTTP metadata intact.
            return localVarResponse;
        }

        /// <summary>
        /// POST /api/v1/users/adsync
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<string> RunAdSyncJobAsync(string adSyncJobId = default(string), bool? recursive = default(bool?), string xImpersonation = default(string), List<Guid> requestBody = default(List<Guid>), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async wrapper returning only the string body.
            cyroRel.Core.API.Client.ApiResponse<string> localVarResponse = await RunAdSyncJobWithHttpInfoAsync(adSyncJobId, recursive, xImpersonation, requestBody, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /api/v1/users/adsync
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<string>> RunAdSyncJobWithHttpInfoAsync(string adSyncJobId = default(string), bool? recursive = default(bool?), string xImpersonation = default(string), List<Guid> requestBody = default(List<Guid>), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Identical request assembly to RunAdSyncJobWithHttpInfo.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Same optional job id handling as the synchronous method.
            if (adSyncJobId != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "adSyncJobId", adSyncJobId)); // query parameter
            if (recursive != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "recursive", recursive)); // query parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The GUID list becomes the body, unchanged and unvalidated, including duplicates.
            localVarRequestOptions.Data = requestBody;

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
            var localVarResponse = await this.AsynchronousClient.PostAsync<string>("/api/v1/users/adsync", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // A failed sync request becomes an exception here, if the factory maps it.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("RunAdSyncJob", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Returned unchanged after the hook check.
            return localVarResponse;
        }

        /// <summary>
        /// PUT /api/v1/users/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public bool UpdateUser(int id, UserRequestDTO userRequestDTO, string xImpersonation = default(string))
        {
            // Sends the replacement data and returns the boolean body of the PUT reply.
            cyroRel.Core.API.Client.ApiResponse<bool> localVarResponse = UpdateUserWithHttpInfo(id, userRequestDTO, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// PUT /api/v1/users/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.API.Client.ApiResponse<bool> UpdateUserWithHttpInfo(int id, UserRequestDTO userRequestDTO, string xImpersonation = default(string))
        {
            // The PUT carries both a path id and a JSON body.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // The body is sent as JSON, the only format offered.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The id selects the user to update. It is not compared with any id inside the DTO, so
            // the two can differ.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            // The DTO is passed as the body as given; a null DTO is not rejected at this layer.
            localVarRequestOptions.Data = userRequestDTO;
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
            var localVarResponse = this.Client.Put<bool>("/api/v1/users/{id}", localVarRequestOptions, this.Configuration);

            // The hook decides whether a rejected update throws or comes back as a plain response.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("UpdateUser", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // UpdateUser reads the boolean from this response.
            return localVarResponse;
        }

        /// <summary>
        /// PUT /api/v1/users/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<bool> UpdateUserAsync(int id, UserRequestDTO userRequestDTO, string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async update; only the boolean body reaches the caller.
            cyroRel.Core.API.Client.ApiResponse<bool> localVarResponse = await UpdateUserWithHttpInfoAsync(id, userRequestDTO, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// PUT /api/v1/users/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<bool>> UpdateUserWithHttpInfoAsync(int id, UserRequestDTO userRequestDTO, string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Same options setup as the synchronous update.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The path id is always present, as in UpdateUserWithHttpInfo.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            // The body is set in the same position as in the synchronous method, so the requests
            // match.
            localVarRequestOptions.Data = userRequestDTO;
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
            var localVarResponse = await this.AsynchronousClient.PutAsync<bool>("/api/v1/users/{id}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Checked after PutAsync completes.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("UpdateUser", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The awaited response, returned without changes.
            return localVarResponse;
        }

        /// <summary>
        /// GET /api/v1/users/whoami
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public UserResultDTO WhoAmI(string xImpersonation = default(string))
        {
            // Asks the server which user the current credentials resolve to and returns that
            // user's DTO.
            cyroRel.Core.API.Client.ApiResponse<UserResultDTO> localVarResponse = WhoAmIWithHttpInfo(xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /api/v1/users/whoami
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.API.Client.ApiResponse<UserResultDTO> WhoAmIWithHttpInfo(string xImpersonation = default(string))
        {
            // WhoAmI takes no path or query inputs; the answer depends on the authentication
            // entries and the optional impersonation header.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // An empty list, since the GET has no body.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // With impersonation set, the server receives the X-Impersonation header with this
            // value in addition to the credentials below. What the server does with it is up to
            // the server.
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
            var localVarResponse = this.Client.Get<UserResultDTO>("/api/v1/users/whoami", localVarRequestOptions, this.Configuration);

            // Unauthenticated or failed calls become exceptions only when the factory maps them.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("WhoAmI", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The returned DTO is in Data; status and headers stay available to WithHttpInfo
            // callers.
            return localVarResponse;
        }

        /// <summary>
        /// GET /api/v1/users/whoami
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<UserResultDTO> WhoAmIAsync(string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async form; the result depends on credentials read at request time.
            cyroRel.Core.API.Client.ApiResponse<UserResultDTO> localVarResponse = await WhoAmIWithHttpInfoAsync(xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /api/v1/users/whoami
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<UserResultDTO>> WhoAmIWithHttpInfoAsync(string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Fresh options seeded with the default headers, as in every method here.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // An empty string still adds the header, just as in the synchronous WhoAmI.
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
            var localVarResponse = await this.AsynchronousClient.GetAsync<UserResultDTO>("/api/v1/users/whoami", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The last hook check in the class follows the same rule: a null factory means no
            // check at all.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("WhoAmI", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The response reaches the caller only after the factory has let it pass.
            return localVarResponse;
        }

    }
}

/*
 * Wraps the admin API's group endpoints (create, patch, read, membership query, UPN list, add,
 * remove and check members) as blocking and task-based calls. Each endpoint has four methods: the
 * plain and Async ones only unwrap Data from their WithHttpInfo counterparts, which assemble a
 * RequestOptions with content headers, parameters, body and whatever credentials Configuration
 * holds, send it through Client or AsynchronousClient, then let ExceptionFactory turn the response
 * into an exception. Configuration, the two clients and ExceptionFactory are mutable instance
 * state read on every request, so changing them affects all later calls.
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
    public partial class GroupsApi : IGroupsApi
    {
        /// <summary>
        /// Initial value returns null for any response, so nothing would ever be thrown through it;
        /// every constructor overwrites it through the property before a request can run.
        /// </summary>
        private cyroRel.Core.AdminAPI.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupsApi"/> class.
        /// </summary>
        public GroupsApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupsApi"/> class
        /// using a base path, merged over the global configuration.
        /// </summary>
        public GroupsApi(String basePath)
            {
                // A null basePath from the parameterless constructor goes into the merge as is;
                // the clients below take BasePath from the merge result, not from the argument.
                this.Configuration = cyroRel.Core.AdminAPI.Client.Configuration.MergeConfigurations(
                    cyroRel.Core.AdminAPI.Client.GlobalConfiguration.Instance,
                    new cyroRel.Core.AdminAPI.Client.Configuration { BasePath = basePath }
                );
                // Two separate ApiClient instances serve the blocking and async paths; replacing
                // one through its property leaves the other as it was.
                this.Client = new cyroRel.Core.AdminAPI.Client.ApiClient(this.Configuration.BasePath);
                this.AsynchronousClient = new cyroRel.Core.AdminAPI.Client.ApiClient(this.Configuration.BasePath);
                // Replaces the field's initial null-returning lambda, so from here on
                // DefaultExceptionFactory decides which responses raise exceptions.
                this.ExceptionFactory = cyroRel.Core.AdminAPI.Client.Configuration.DefaultExceptionFactory;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="GroupsApi"/> class
            /// using Configuration object, merged over the global configuration.
            /// </summary>
            public GroupsApi(cyroRel.Core.AdminAPI.Client.Configuration configuration)
            {
                // Only the argument itself is tested; properties inside it are not validated here.
                if (configuration == null) throw new ArgumentNullException("configuration");

                // Combines the argument with GlobalConfiguration.Instance; the clients then take
                // their base path from the combined result.
                this.Configuration = cyroRel.Core.AdminAPI.Client.Configuration.MergeConfigurations(
                    cyroRel.Core.AdminAPI.Client.GlobalConfiguration.Instance,
                    configuration
                );
                this.Client = new cyroRel.Core.AdminAPI.Client.ApiClient(this.Configuration.BasePath);
                this.AsynchronousClient = new cyroRel.Core.AdminAPI.Client.ApiClient(this.Configuration.BasePath);
                // Same default factory as the other constructors; set ExceptionFactory afterwards
                // to change how responses become exceptions.
                ExceptionFactory = cyroRel.Core.AdminAPI.Client.Configuration.DefaultExceptionFactory;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="GroupsApi"/> class
            /// using a Configuration object and client instance.
            /// </summary>
            public GroupsApi(cyroRel.Core.AdminAPI.Client.ISynchronousClient client, cyroRel.Core.AdminAPI.Client.IAsynchronousClient asyncClient, cyroRel.Core.AdminAPI.Client.IReadableConfiguration configuration)
            {
                // All three are required, since each request reads Configuration and sends through
                // one of the two clients.
                if (client == null) throw new ArgumentNullException("client");
                if (asyncClient == null) throw new ArgumentNullException("asyncClient");
                if (configuration == null) throw new ArgumentNullException("configuration");

                // The passed clients are kept as they are, for example stubs or instances shared
                // with other API classes; their base path is not checked against the
                // configuration.
                this.Client = client;
                this.AsynchronousClient = asyncClient;
                // Stored without the merge with GlobalConfiguration.Instance that the other two
                // constructors perform.
                this.Configuration = configuration;
                // Even with injected clients the factory is reset to the default; a different one
                // has to be assigned after construction.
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
                // Read from Configuration at call time; after the three-argument constructor it
                // can differ from the base path the injected clients send to.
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
                get
                {
                    // A multicast delegate is refused only when read: the setter accepts it, and
                    // the next request then fails with InvalidOperationException at its
                    // ExceptionFactory check.
                    if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                    {
                        throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                    }
                    // Returns the stored delegate once it passes the multicast test; a null field
                    // is returned as null.
                    return _exceptionFactory;
                }
                // Null is accepted and turns the check off: each request then returns its response
                // whatever the status code.
                set { _exceptionFactory = value; }
            }
    
        /// <summary>
        /// POST /admin/v1/groups
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public GroupDetails AdminCreateGroup(string xImpersonation = null, GroupDetails groupDetails = null)
        {
            // Returns only the deserialized GroupDetails; status code and headers are available
            // through AdminCreateGroupWithHttpInfo.
            cyroRel.Core.AdminAPI.Client.ApiResponse<GroupDetails> localVarResponse = AdminCreateGroupWithHttpInfo(xImpersonation, groupDetails);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/groups
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<GroupDetails> AdminCreateGroupWithHttpInfo(string xImpersonation = null, GroupDetails groupDetails = null)
        {
            // Options start from Configuration.DefaultHeaders; because the Content-Type and Accept
            // steps below test ContainsKey first, a default header with either name keeps its
            // value.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // GroupDetails is the request body, so JSON is the one content type offered.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // Computed from _contentTypes on each call rather than stored, so the header reflects
            // this request's own list.
            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // No Content-Type header is added when the selection returns null or a default header
            // already supplies one.
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept is chosen from _accepts the same way; every request in this class offers only
            // JSON for Accept.
            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Accept follows the same rule: a default Accept header is never overridden.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The header is skipped only for null; an empty string still adds it.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The body is not checked: a null groupDetails, the parameter's default, is passed on
            // to the client like any other value.
            localVarRequestOptions.Data = groupDetails;

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // The token is sent verbatim after "Bearer "; a null or empty AccessToken adds no
                // header.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key goes into the query string under the name "key", not into a header, and
                // GetApiKeyWithPrefix is called once for the test and once for the value.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Either credential alone is enough: Username "u1" with Password "p" encodes
                // "u1:p", and a password with no username encodes ":p".
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<GroupDetails>("/admin/v1/groups", localVarRequestOptions, this.Configuration);

            // The getter runs here and again on the next line, so a multicast factory set through
            // the setter throws InvalidOperationException at this test, after the request has
            // already been sent.
            if (this.ExceptionFactory != null)
            {
                // The factory sees the operation name and the whole response and decides whether
                // that status is an error, returning the exception to throw or null.
                Exception _exception = this.ExceptionFactory("AdminCreateGroup", localVarResponse);
                // A null result passes the response back unchanged, whatever its status code.
                if (_exception != null) throw _exception;
            }

            // Callers get status, headers and Data together; the plain AdminCreateGroup keeps only
            // Data.
            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/groups
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<GroupDetails> AdminCreateGroupAsync(string xImpersonation = null, GroupDetails groupDetails = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the HTTP-info variant and keeps only Data; the token is forwarded unchanged
            // to AsynchronousClient.
            cyroRel.Core.AdminAPI.Client.ApiResponse<GroupDetails> localVarResponse = await AdminCreateGroupWithHttpInfoAsync(xImpersonation, groupDetails, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/groups
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<GroupDetails>> AdminCreateGroupWithHttpInfoAsync(string xImpersonation = null, GroupDetails groupDetails = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Repeats AdminCreateGroupWithHttpInfo step for step; the two paths share no code, so
            // a change to one request must be copied into the other.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Identical to the blocking variant's list; the body type is again GroupDetails.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Defaults win over the computed value here as well, through the ContainsKey test.
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Same null-only test as the blocking variant: an empty string still produces the
            // header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The GroupDetails body is assigned unchanged; a null value is not rejected.
            localVarRequestOptions.Data = groupDetails;

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // The access token is read from Configuration at request time, so a token replaced
                // between calls is picked up by the next request.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // Uses the same "key" query parameter as the other requests, sent exactly as
                // GetApiKeyWithPrefix returns it.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // With both Username and Password null or empty this block is skipped; otherwise
                // null parts concatenate as empty text, so a null Username with Password "p" gives
                // ":p".
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<GroupDetails>("/admin/v1/groups", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Reached only once PostAsync has completed; any exception it throws bypasses the
            // factory.
            if (this.ExceptionFactory != null)
            {
                // The name passed is "AdminCreateGroup" here too, so a factory cannot tell the
                // async call from the blocking one.
                Exception _exception = this.ExceptionFactory("AdminCreateGroup", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // An error status reaches the caller here whenever the factory returned null.
            return localVarResponse;
        }

        /// <summary>
        /// PATCH /admin/v1/groups/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public GroupDetails AdminUpdateGroup(int id, List<Operation> operation = null, string xImpersonation = null)
        {
            // The operation list is passed through unchanged; the plain call returns only the
            // GroupDetails from the response.
            cyroRel.Core.AdminAPI.Client.ApiResponse<GroupDetails> localVarResponse = AdminUpdateGroupWithHttpInfo(id, operation, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// PATCH /admin/v1/groups/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<GroupDetails> AdminUpdateGroupWithHttpInfo(int id, List<Operation> operation = null, string xImpersonation = null)
        {
            // A fresh RequestOptions per call, starting from the default headers of the
            // configuration.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // The body is a list of Operation objects and is offered only as JSON.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // Content-Type is chosen from _contentTypes at each call; a null result adds no
            // header.
            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The "id" key fills the "{id}" placeholder of the path given to Client.Patch; the int
            // is converted by ParameterToString.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // The whole list becomes the PATCH body; a null list, the default, is sent on like any
            // other value without being checked.
            localVarRequestOptions.Data = operation;
            // Unlike the create request, the impersonation header is set after the body, which
            // changes nothing, since headers and body are kept apart in the options.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Added whenever AccessToken is non-empty, regardless of the API key and Basic
                // settings checked next.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Username and Password are read at call time; changing the configuration between
                // calls changes the credentials sent.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Patch<GroupDetails>("/admin/v1/groups/{id}", localVarRequestOptions, this.Configuration);

            // Runs after Client.Patch returns; an exception thrown by the client itself never
            // reaches the factory.
            if (this.ExceptionFactory != null)
            {
                // The operation name "AdminUpdateGroup" lets a shared factory tell this endpoint
                // from the others.
                Exception _exception = this.ExceptionFactory("AdminUpdateGroup", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Returned even for an error status when the factory declined to throw.
            return localVarResponse;
        }

        /// <summary>
        /// PATCH /admin/v1/groups/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<GroupDetails> AdminUpdateGroupAsync(int id, List<Operation> operation = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Passes id, operation list and token through; only Data is returned.
            cyroRel.Core.AdminAPI.Client.ApiResponse<GroupDetails> localVarResponse = await AdminUpdateGroupWithHttpInfoAsync(id, operation, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// PATCH /admin/v1/groups/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<GroupDetails>> AdminUpdateGroupWithHttpInfoAsync(int id, List<Operation> operation = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Mirrors AdminUpdateGroupWithHttpInfo; the id path parameter, body and headers must
            // stay in step with it.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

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

            // Same "id" key as the blocking variant, matching the "{id}" placeholder of the path
            // given to PatchAsync.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // A null operation list is not rejected here.
            localVarRequestOptions.Data = operation;
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer is added whenever AccessToken is non-empty, independent of the other two
                // credential kinds.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key is read twice, once for the test and once for the value.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PatchAsync<GroupDetails>("/admin/v1/groups/{id}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Only reached when PatchAsync completed without throwing.
            if (this.ExceptionFactory != null)
            {
                // Uses the operation name "AdminUpdateGroup", identical to the blocking call.
                Exception _exception = this.ExceptionFactory("AdminUpdateGroup", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// GET /admin/v1/groups/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public GroupDetails AdminGetGroup(int id, string xImpersonation = null)
        {
            // Reads one group by its int id; only Data is returned.
            cyroRel.Core.AdminAPI.Client.ApiResponse<GroupDetails> localVarResponse = AdminGetGroupWithHttpInfo(id, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /admin/v1/groups/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<GroupDetails> AdminGetGroupWithHttpInfo(int id, string xImpersonation = null)
        {
            // Options begin from the default headers; a GET sends no body, so Data is never set on
            // them.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Empty because the request has no body; whatever SelectHeaderContentType returns for
            // an empty list decides whether a Content-Type header appears.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // With no content types offered, only a non-null selection result would add a
            // Content-Type header, and a default header of that name still takes precedence.
            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Accept is JSON unless Configuration.DefaultHeaders already supplies one.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Fills the "{id}" placeholder; the int is turned into text by ParameterToString
            // before the client sees it.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // Added after the path parameter; the two go to separate collections of the options.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // Even on this GET with no other query parameters, an API key adds a "key" entry
                // to the query string.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // The credential pair is encoded on every request; nothing is cached between
                // calls.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<GroupDetails>("/admin/v1/groups/{id}", localVarRequestOptions, this.Configuration);

            // The getter runs twice per request, here and when invoking, so assigning
            // ExceptionFactory from another thread between the two reads can switch factories
            // mid-request.
            if (this.ExceptionFactory != null)
            {
                // Given "AdminGetGroup" and the response; a non-null result is thrown, a null
                // result lets the response return.
                Exception _exception = this.ExceptionFactory("AdminGetGroup", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The caller of this variant can inspect the status itself when the factory chose not
            // to throw.
            return localVarResponse;
        }

        /// <summary>
        /// GET /admin/v1/groups/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<GroupDetails> AdminGetGroupAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Forwards id, impersonation and token; returns Data only.
            cyroRel.Core.AdminAPI.Client.ApiResponse<GroupDetails> localVarResponse = await AdminGetGroupWithHttpInfoAsync(id, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /admin/v1/groups/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<GroupDetails>> AdminGetGroupWithHttpInfoAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Same request as AdminGetGroupWithHttpInfo, sent through AsynchronousClient instead
            // of Client.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body, so no content type is offered.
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

            // Path parameter keyed "id" to match the "{id}" placeholder of the path given to
            // GetAsync.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // X-Impersonation is sent only for a non-null argument.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer header, present only for a non-empty AccessToken.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key is looked up under "key" and sent under the same name.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic pair read from Configuration at call time, joined with a colon before
                // encoding.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<GroupDetails>("/admin/v1/groups/{id}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Consulted only after the awaited GetAsync has completed.
            if (this.ExceptionFactory != null)
            {
                // Uses the same operation name as the blocking call.
                Exception _exception = this.ExceptionFactory("AdminGetGroup", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Returned whole; AdminGetGroupAsync then keeps only Data.
            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/groups/membership
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public Memberships AdminGetMembership(bool? getParents = null, bool? getChildren = null, bool? getUsers = null, string xImpersonation = null, AdminGetMembershipBody adminGetMembershipBody = null)
        {
            // The three flags and the body are forwarded as given; Memberships is returned without
            // status or headers.
            cyroRel.Core.AdminAPI.Client.ApiResponse<Memberships> localVarResponse = AdminGetMembershipWithHttpInfo(getParents, getChildren, getUsers, xImpersonation, adminGetMembershipBody);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/groups/membership
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<Memberships> AdminGetMembershipWithHttpInfo(bool? getParents = null, bool? getChildren = null, bool? getUsers = null, string xImpersonation = null, AdminGetMembershipBody adminGetMembershipBody = null)
        {
            // Fresh options per call, starting from the configuration's default headers.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // This POST carries an AdminGetMembershipBody, so a JSON content type is offered,
            // unlike the AddMembers POST.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // A JSON Content-Type is offered for the membership body unless a default Content-Type
            // exists.
            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Each flag is sent only when it has a value; with getParents true and the other two
            // null, the query holds getParents alone, and false is sent as an explicit value
            // rather than omitted.
            if (getParents != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "getParents", getParents)); // query parameter
            // getChildren is added under its own name only when it has a value.
            if (getChildren != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "getChildren", getChildren)); // query parameter
            // getUsers follows the same rule; all three null leaves these flags out of the query
            // entirely.
            if (getUsers != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "getUsers", getUsers)); // query parameter
            // The impersonation header follows the query flags; the order is irrelevant, as
            // headers and query are separate collections.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The body is not checked for null, the parameter's default.
            localVarRequestOptions.Data = adminGetMembershipBody;

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token sent as is, after "Bearer ", for a non-empty AccessToken.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key is appended to the same query collection as the three flags.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<Memberships>("/admin/v1/groups/membership", localVarRequestOptions, this.Configuration);

            // The factory check follows the send; an exception thrown by Client.Post skips it.
            if (this.ExceptionFactory != null)
            {
                // A factory can recognise this call by the name "AdminGetMembership".
                Exception _exception = this.ExceptionFactory("AdminGetMembership", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Returned with its status and headers intact when no exception was produced.
            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/groups/membership
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<Memberships> AdminGetMembershipAsync(bool? getParents = null, bool? getChildren = null, bool? getUsers = null, string xImpersonation = null, AdminGetMembershipBody adminGetMembershipBody = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the HTTP-info variant and returns Data; the token reaches PostAsync
            // unchanged.
            cyroRel.Core.AdminAPI.Client.ApiResponse<Memberships> localVarResponse = await AdminGetMembershipWithHttpInfoAsync(getParents, getChildren, getUsers, xImpersonation, adminGetMembershipBody, cancellationToken).ConfigureAwait(false);
            // Only Data leaves the method; the response's status and headers are dropped.
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/groups/membership
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<Memberships>> AdminGetMembershipWithHttpInfoAsync(bool? getParents = null, bool? getChildren = null, bool? getUsers = null, string xImpersonation = null, AdminGetMembershipBody adminGetMembershipBody = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Mirrors AdminGetMembershipWithHttpInfo; the query flags and body must stay in step
            // with it.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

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

            // As in the blocking variant, a null flag is left out while false is sent as a value.
            if (getParents != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "getParents", getParents)); // query parameter
            // getChildren: omitted when null, sent when true or false.
            if (getChildren != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "getChildren", getChildren)); // query parameter
            if (getUsers != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "getUsers", getUsers)); // query parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The body is assigned after the query flags; each goes to its own part of the
            // options, so the order has no effect.
            localVarRequestOptions.Data = adminGetMembershipBody;

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Token read from Configuration when the request is built, not when the class was
                // constructed.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Null credential parts concatenate as empty text, so Username "u1" with no
                // password encodes "u1:".
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<Memberships>("/admin/v1/groups/membership", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Checked once PostAsync has completed; an exception it throws bypasses the factory.
            if (this.ExceptionFactory != null)
            {
                // Same "AdminGetMembership" name as the blocking call.
                Exception _exception = this.ExceptionFactory("AdminGetMembership", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// GET /admin/v1/groups/upns
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public List<string> AdminFetchGroupUPNs(int tenantId, string xImpersonation = null)
        {
            // Returns the List<string> from Data; status and headers are dropped.
            cyroRel.Core.AdminAPI.Client.ApiResponse<List<string>> localVarResponse = AdminFetchGroupUPNsWithHttpInfo(tenantId, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /admin/v1/groups/upns
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<List<string>> AdminFetchGroupUPNsWithHttpInfo(int tenantId, string xImpersonation = null)
        {
            // Starts from the default headers; this GET has no body.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No content type is offered, since no body is sent.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // Content-Type is only added if the selection over the empty list returns a value.
            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // tenantId is an int, not nullable, so it is always added to the query; a value of 0
            // is sent like any other.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "tenantId", tenantId)); // query parameter
            // Optional header, sent only for a non-null value.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // With an API key configured, the query then holds both tenantId and key.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Username and Password are combined per request; none of the credentials is
                // cached in this class.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<string>>("/admin/v1/groups/upns", localVarRequestOptions, this.Configuration);

            // The factory check follows Client.Get; it is skipped entirely when ExceptionFactory
            // is null.
            if (this.ExceptionFactory != null)
            {
                // Named "AdminFetchGroupUPNs" for the factory.
                Exception _exception = this.ExceptionFactory("AdminFetchGroupUPNs", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// GET /admin/v1/groups/upns
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<List<string>> AdminFetchGroupUPNsAsync(int tenantId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Forwards tenantId, impersonation and token; only Data is returned.
            cyroRel.Core.AdminAPI.Client.ApiResponse<List<string>> localVarResponse = await AdminFetchGroupUPNsWithHttpInfoAsync(tenantId, xImpersonation, cancellationToken).ConfigureAwait(false);
            // Returns the list from Data only.
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /admin/v1/groups/upns
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<List<string>>> AdminFetchGroupUPNsWithHttpInfoAsync(int tenantId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Mirrors AdminFetchGroupUPNsWithHttpInfo, sending through AsynchronousClient.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No content types for this bodyless GET.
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

            // tenantId is always sent, as in the blocking variant; there is no null case to skip.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "tenantId", tenantId)); // query parameter
            // The impersonation header, if any, comes after the required tenantId.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key shares the query string with the always-present tenantId.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Either a non-empty Username or a non-empty Password triggers the Basic header.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<string>>("/admin/v1/groups/upns", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Reached after GetAsync completes; a failure thrown by GetAsync never reaches the
            // factory.
            if (this.ExceptionFactory != null)
            {
                // Same name as the blocking variant.
                Exception _exception = this.ExceptionFactory("AdminFetchGroupUPNs", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response returned; the Async wrapper keeps only Data.
            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/groups/{groupId}/members
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public int AddMembers(int groupId, int? tenantId = null, List<int> userIds = null, List<int> groupIds = null, string xImpersonation = null)
        {
            // Returns the int from the response body; its meaning is set by the server.
            cyroRel.Core.AdminAPI.Client.ApiResponse<int> localVarResponse = AddMembersWithHttpInfo(groupId, tenantId, userIds, groupIds, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/groups/{groupId}/members
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<int> AddMembersWithHttpInfo(int groupId, int? tenantId = null, List<int> userIds = null, List<int> groupIds = null, string xImpersonation = null)
        {
            // This POST has no body; everything is sent in the path, query and headers, so Data
            // stays unset.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Empty even though this is a POST, because nothing is placed in the body.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Whether a Content-Type header appears depends only on the selection over the empty
            // list and on the default headers.
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // groupId fills the "{groupId}" placeholder; it is required, unlike the other
            // parameters.
            localVarRequestOptions.PathParameters.Add("groupId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(groupId)); // path parameter
            // tenantId is optional here, unlike in AdminFetchGroupUPNs; null leaves it out of the
            // query.
            if (tenantId != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "tenantId", tenantId)); // query parameter
            // Each list is handed whole to ParameterToMultiMap; a null list is omitted, while an
            // empty list is still passed.
            if (userIds != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "userIds", userIds)); // query parameter
            // Nothing requires at least one of userIds or groupIds; with both null the request
            // carries only groupId and the optional tenantId.
            if (groupIds != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "groupIds", groupIds)); // query parameter
            // The impersonation header is independent of the query parameters above.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key name "key" shares the query with tenantId, userIds and groupIds.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<int>("/admin/v1/groups/{groupId}/members", localVarRequestOptions, this.Configuration);

            // Checked after Client.Post returns; with no factory, the int response is returned for
            // any status.
            if (this.ExceptionFactory != null)
            {
                // Operation name "AddMembers" is what a factory sees for this call.
                Exception _exception = this.ExceptionFactory("AddMembers", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/groups/{groupId}/members
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<int> AddMembersAsync(int groupId, int? tenantId = null, List<int> userIds = null, List<int> groupIds = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Forwards all five values and the token, then unwraps Data.
            cyroRel.Core.AdminAPI.Client.ApiResponse<int> localVarResponse = await AddMembersWithHttpInfoAsync(groupId, tenantId, userIds, groupIds, xImpersonation, cancellationToken).ConfigureAwait(false);
            // Only the int from Data is returned.
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/groups/{groupId}/members
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<int>> AddMembersWithHttpInfoAsync(int groupId, int? tenantId = null, List<int> userIds = null, List<int> groupIds = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Mirrors AddMembersWithHttpInfo: same path, same query-only parameters, no body.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Empty, as this POST sends no body.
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

            // Same "groupId" key as the blocking variant, matching the placeholder in the path
            // passed to PostAsync.
            localVarRequestOptions.PathParameters.Add("groupId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(groupId)); // path parameter
            // tenantId is optional and left out when null.
            if (tenantId != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "tenantId", tenantId)); // query parameter
            // A null userIds or groupIds is omitted; the method does not check that either is
            // present.
            if (userIds != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "userIds", userIds)); // query parameter
            if (groupIds != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "groupIds", groupIds)); // query parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer header for a non-empty AccessToken, read at call time.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<int>("/admin/v1/groups/{groupId}/members", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Reached only once PostAsync has completed without throwing.
            if (this.ExceptionFactory != null)
            {
                // Same name as the blocking call, so a factory treats both alike.
                Exception _exception = this.ExceptionFactory("AddMembers", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Returned whole, even for an error status when the factory declined to throw.
            return localVarResponse;
        }

        /// <summary>
        /// DELETE /admin/v1/groups/{groupId}/members
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public int RemoveMembers(int groupId, int? tenantId = null, List<int> userIds = null, List<int> groupIds = null, string xImpersonation = null)
        {
            // Same parameters as AddMembers, sent with DELETE; only Data is returned.
            cyroRel.Core.AdminAPI.Client.ApiResponse<int> localVarResponse = RemoveMembersWithHttpInfo(groupId, tenantId, userIds, groupIds, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// DELETE /admin/v1/groups/{groupId}/members
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<int> RemoveMembersWithHttpInfo(int groupId, int? tenantId = null, List<int> userIds = null, List<int> groupIds = null, string xImpersonation = null)
        {
            // No body is attached; groupId goes in the path and everything else in the query or
            // headers.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Empty, as no body is sent with this DELETE.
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

            // Fills "{groupId}" in the path given to Client.Delete.
            localVarRequestOptions.PathParameters.Add("groupId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(groupId)); // path parameter
            // tenantId, userIds and groupIds follow the same null-means-omit rule as in
            // AddMembers.
            if (tenantId != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "tenantId", tenantId)); // query parameter
            // An empty list is not null and is still passed to ParameterToMultiMap.
            if (userIds != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "userIds", userIds)); // query parameter
            // Left out when null; nothing requires one of the two lists.
            if (groupIds != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "groupIds", groupIds)); // query parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials built per request from Username and Password.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Delete<int>("/admin/v1/groups/{groupId}/members", localVarRequestOptions, this.Configuration);

            // The factory is consulted after Client.Delete returns, with the name "RemoveMembers".
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("RemoveMembers", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // A non-success status is returned here unless the factory produced an exception.
            return localVarResponse;
        }

        /// <summary>
        /// DELETE /admin/v1/groups/{groupId}/members
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<int> RemoveMembersAsync(int groupId, int? tenantId = null, List<int> userIds = null, List<int> groupIds = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the HTTP-info variant with the same parameters and returns Data.
            cyroRel.Core.AdminAPI.Client.ApiResponse<int> localVarResponse = await RemoveMembersWithHttpInfoAsync(groupId, tenantId, userIds, groupIds, xImpersonation, cancellationToken).ConfigureAwait(false);
            // Data only; status and headers are dropped.
            return localVarResponse.Data;
        }

        /// <summary>
        /// DELETE /admin/v1/groups/{groupId}/members
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<int>> RemoveMembersWithHttpInfoAsync(int groupId, int? tenantId = null, List<int> userIds = null, List<int> groupIds = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Mirrors RemoveMembersWithHttpInfo; the path and query parameters must stay in step
            // with it.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Empty: this DELETE never carries a body.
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

            // Keyed "groupId" to fill the placeholder in the path passed to DeleteAsync.
            localVarRequestOptions.PathParameters.Add("groupId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(groupId)); // path parameter
            // tenantId left out of the query when null.
            if (tenantId != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "tenantId", tenantId)); // query parameter
            // userIds left out when null; an empty list still reaches ParameterToMultiMap.
            if (userIds != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "userIds", userIds)); // query parameter
            // groupIds is omitted when null, like userIds above.
            if (groupIds != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "groupIds", groupIds)); // query parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.DeleteAsync<int>("/admin/v1/groups/{groupId}/members", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Reached after the awaited DeleteAsync; an exception it throws skips the factory.
            if (this.ExceptionFactory != null)
            {
                // The factory sees "RemoveMembers", the same name as for the blocking call.
                Exception _exception = this.ExceptionFactory("RemoveMembers", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response, status and headers included, goes back to RemoveMembersAsync.
            return localVarResponse;
        }

        /// <summary>
        /// GET /admin/v1/groups/{groupId}/members/{userId}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public bool IsUserMemberOfGroup(int groupId, int userId, string xImpersonation = null)
        {
            // Returns the bool from Data; status and headers are dropped.
            cyroRel.Core.AdminAPI.Client.ApiResponse<bool> localVarResponse = IsUserMemberOfGroupWithHttpInfo(groupId, userId, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /admin/v1/groups/{groupId}/members/{userId}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<bool> IsUserMemberOfGroupWithHttpInfo(int groupId, int userId, string xImpersonation = null)
        {
            // A GET with two path parameters and no body.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No content types, as the request has no body.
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

            // groupId and userId fill the two placeholders; each key matches its placeholder name
            // in the path, so keys and placeholder names must be changed together.
            localVarRequestOptions.PathParameters.Add("groupId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(groupId)); // path parameter
            localVarRequestOptions.PathParameters.Add("userId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(userId)); // path parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer header added only for a non-empty AccessToken.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key is the only query parameter this request can carry.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Username and Password are joined with a colon before encoding, as in the other
                // requests.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<bool>("/admin/v1/groups/{groupId}/members/{userId}", localVarRequestOptions, this.Configuration);

            // Checked after Client.Get returns; with a null factory the response is returned for
            // any status.
            if (this.ExceptionFactory != null)
            {
                // Given "IsUserMemberOfGroup"; a non-null result is thrown.
                Exception _exception = this.ExceptionFactory("IsUserMemberOfGroup", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Returned whole, so a caller of this variant can inspect more than the bool in Data
            // when the factory did not throw.
            return localVarResponse;
        }

        /// <summary>
        /// GET /admin/v1/groups/{groupId}/members/{userId}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<bool> IsUserMemberOfGroupAsync(int groupId, int userId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Forwards both ids, the impersonation value and the token; returns Data.
            cyroRel.Core.AdminAPI.Client.ApiResponse<bool> localVarResponse = await IsUserMemberOfGroupWithHttpInfoAsync(groupId, userId, xImpersonation, cancellationToken).ConfigureAwait(false);
            // Returns the bool from Data; a caller needing the status uses the HTTP-info variant.
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /admin/v1/groups/{groupId}/members/{userId}
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<bool>> IsUserMemberOfGroupWithHttpInfoAsync(int groupId, int userId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Mirrors IsUserMemberOfGroupWithHttpInfo, sending through AsynchronousClient.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Empty, as this GET sends no body.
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

            // The keys "groupId" and "userId" here and on the next line must keep matching the
            // placeholders of the path given to GetAsync.
            localVarRequestOptions.PathParameters.Add("groupId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(groupId)); // path parameter
            localVarRequestOptions.PathParameters.Add("userId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(userId)); // path parameter
            // X-Impersonation added only when the argument is non-null.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer for a non-empty AccessToken, read at call time.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // Only the API key can add to the query string of this request.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Encoded from Username and Password at each call; with only Username "u1" set the
                // text is "u1:".
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<bool>("/admin/v1/groups/{groupId}/members/{userId}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Consulted after GetAsync completes; the factory never sees a call that threw.
            if (this.ExceptionFactory != null)
            {
                // Same operation name as the blocking variant.
                Exception _exception = this.ExceptionFactory("IsUserMemberOfGroup", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full response, including status and headers, returns when the factory produced
            // no exception.
            return localVarResponse;
        }

    }
}

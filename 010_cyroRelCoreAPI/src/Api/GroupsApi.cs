using System;
using System.Collections.Generic;
using RestSharp;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class GroupsApi : IGroupsApi
    {
        /// <summary>
        /// Every constructor overwrites this with Configuration.DefaultExceptionFactory. This
        /// lambda, which turns no response into an exception, is only the value held before a
        /// constructor body runs.
        /// </summary>
        private cyroRel.Core.API.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupsApi"/> class
        /// using Configuration.Default.BasePath for the base path.
        /// </summary>
        /// <returns></returns>
        public GroupsApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupsApi"/> class
        /// </summary>
        /// <param name="basePath">The target service's base path in URL format.</param>
        /// <returns></returns>
        public GroupsApi(string basePath)
        {
            // GlobalConfiguration.Instance is combined with a configuration that carries only
            // basePath. Everything later read from Configuration (default headers, token, API key,
            // credentials) comes from this merged object. A null basePath is passed to the merge
            // as-is, so the merge decides the effective base path.
            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                new cyroRel.Core.API.Client.Configuration { BasePath = basePath }
            );
            // Both clients are built from the merged BasePath, not from the raw argument. They are
            // two distinct instances: sync and async calls never go through the same client
            // object.
            this.Client = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            // Without this assignment the null-returning field initializer would stay in place,
            // and no response would ever be turned into an exception.
            this.ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupsApi"/> class
        /// using a Configuration object.
        /// </summary>
        /// <param name="configuration">An instance of Configuration.</param>
        /// <returns></returns>
        public GroupsApi(cyroRel.Core.API.Client.Configuration configuration)
        {
            // A null configuration is rejected here rather than treated as "global settings only";
            // the merge below never sees null.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The caller's configuration is combined with GlobalConfiguration.Instance. What
            // reaches the requests is the merged object, not the instance passed in.
            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                configuration
            );
            // The clients take the merged base path, so a base path coming only from the global
            // configuration still applies.
            this.Client = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            // Replaces the null-returning initializer, exactly as in the other constructors, so
            // error responses throw by default.
            this.ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupsApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public GroupsApi(cyroRel.Core.API.Client.ISynchronousClient client, cyroRel.Core.API.Client.IAsynchronousClient asyncClient, cyroRel.Core.API.Client.IReadableConfiguration configuration)
        {
            // All three arguments are required. There is no fallback to building a client from the
            // configuration when one is missing.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            this.Client = client;
            this.AsynchronousClient = asyncClient;
            // This configuration is used exactly as given. Unlike the other constructors, it is
            // not merged with GlobalConfiguration.Instance, so global defaults do not apply.
            this.Configuration = configuration;
            // The default factory is installed even when the caller supplies their own clients.
            // Replace it through the ExceptionFactory property afterwards.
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
            // Reads Configuration only. Clients assigned later through Client or
            // AsynchronousClient are not consulted here.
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
            // Request methods read this property only after the HTTP call has returned. A
            // multicast delegate assigned here therefore surfaces as an InvalidOperationException
            // after the server has already received and processed the request.
            get
            {
                // A multicast delegate runs every target, but only the last target's return value
                // reaches the caller. An exception built by an earlier target would be dropped, so
                // the getter refuses any delegate with more than one target instead of picking
                // one.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // The setter accepts any value, including null and multicast delegates; validation
            // happens only in the getter. Assigning null turns off error mapping: every request
            // method then returns the response whatever its status code.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="groupId"></param>
        /// <param name="userId"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <returns></returns>
        public void AssignUserToGroup(int groupId, int userId, string xImpersonation = null)
        {
            // The response is discarded. A failure reaches the caller only as the exception
            // produced by ExceptionFactory.
            AssignUserToGroupWithHttpInfo(groupId, userId, xImpersonation);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="groupId"></param>
        /// <param name="userId"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public cyroRel.Core.API.Client.ApiResponse<Object> AssignUserToGroupWithHttpInfo(int groupId, int userId, string xImpersonation = null)
        {
            // Each call starts a new options object seeded from Configuration.DefaultHeaders.
            // Configuration is read at call time, so replacing it affects every later call.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // This PUT carries no body, so no body media types are listed. A Content-Type header
            // is added below only if SelectHeaderContentType returns non-null for this empty list.
            string[] _contentTypes = new string[] {
            };
            // Both JSON variants are offered; SelectHeaderAccept decides how they are combined
            // into the single Accept value.
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };


            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // The ContainsKey guard lets a Content-Type in DefaultHeaders win over the
            // per-operation choice and keeps Add from meeting an existing key.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            }

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // As with Content-Type, an Accept header from DefaultHeaders takes precedence over the
            // list above.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);
            }

            // The key "groupId" must match the {groupId} placeholder in the path template passed
            // to Put. Renaming only one side leaves the placeholder unreplaced in the URL.
            localVarRequestOptions.PathParameters.Add("groupId", cyroRel.Core.API.Client.ClientUtils.ParameterToString(groupId)); // path parameter
            // userId fills the "user={userId}" segment. "user=" is literal path text, not a query
            // string, and the same template serves the PUT here, the GET in IsUserInGroup and the
            // DELETE in RemoveUserFromGroup; only the HTTP verb tells them apart.
            localVarRequestOptions.PathParameters.Add("userId", cyroRel.Core.API.Client.ClientUtils.ParameterToString(userId)); // path parameter
            // Only null skips the header. An empty string still sends X-Impersonation with an
            // empty value.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (BearerAuth) required
            // http bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // The token is appended after "Bearer " exactly as stored. A null or empty token
                // sends no Authorization header from this branch.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKey2L1sg0) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key is added to the query string under the name "key", not to a header, so
                // it becomes part of the request URL. Both reads use the identifier "key", and an
                // empty result sends nothing.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (BasicAuth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Either a username or a password is enough to send Basic credentials. A missing
                // half becomes an empty string, because C# concatenation treats null as "".
                // Example: Username "u" and Password "p" give "u:p", sent as "Basic dTpw";
                // Username null and Password "p" give ":p".
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Put<Object>("/api/v1/groups/{groupId}/user={userId}", localVarRequestOptions, this.Configuration);
            // The factory is read after the request has been sent. With a null factory the
            // response is returned whatever its status code.
            if (ExceptionFactory != null)
            {
                // The operation name passed is the same in the sync and async variants, so
                // exceptions built from it do not say which variant made the call.
                Exception _exception = ExceptionFactory("AssignUserToGroup", localVarResponse);
                // A null result means the factory accepted the response, and it is returned to the
                // caller.
                if (_exception != null) throw _exception;
            }

            // The full response is returned, including status code and headers, for callers that
            // need more than the void wrapper gives.
            return localVarResponse;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="groupId"></param>
        /// <param name="userId"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task AssignUserToGroupAsync(int groupId, int userId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // ConfigureAwait(false) lets the continuation run without the captured synchronization
            // context, so a caller blocking on this task from such a context does not deadlock.
            // The response itself is discarded.
            await AssignUserToGroupWithHttpInfoAsync(groupId, userId, xImpersonation, cancellationToken).ConfigureAwait(false);

        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="groupId"></param>
        /// <param name="userId"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<Object>> AssignUserToGroupWithHttpInfoAsync(int groupId, int userId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Same request as the synchronous variant, built afresh for this call from the current
            // Configuration.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            }

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);
            }

            // Must match {groupId} in the PutAsync path template; the sync variant uses the same
            // key and template.
            localVarRequestOptions.PathParameters.Add("groupId", cyroRel.Core.API.Client.ClientUtils.ParameterToString(groupId)); // path parameter
            localVarRequestOptions.PathParameters.Add("userId", cyroRel.Core.API.Client.ClientUtils.ParameterToString(userId)); // path parameter
            if (xImpersonation != null)
            {
                // Sent only when xImpersonation is not null; an empty string still produces the
                // header.
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (BearerAuth) required
            // http bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // As in the sync path, a null or empty AccessToken sends no Bearer header.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKey2L1sg0) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key travels in the query string under "key", the same as the sync path.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (BasicAuth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Credentials are sent when either half is non-empty; a null half becomes "" in
                // the concatenated "user:password" text.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.PutAsync<Object>("/api/v1/groups/{groupId}/user={userId}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Checked only after PutAsync completes. Cancellation or transport failures surface
            // from the await above, not from the factory.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("AssignUserToGroup", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Returned in full so callers can inspect status and headers of the PUT.
            return localVarResponse;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="groupRequestDTO"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <returns>int</returns>
        public int CreateGroup(GroupRequestDTO groupRequestDTO, string xImpersonation = null)
        {
            // Data is the int read from the response body. Use the WithHttpInfo variant when the
            // status code or headers are also needed.
            cyroRel.Core.API.Client.ApiResponse<int> localVarResponse = CreateGroupWithHttpInfo(groupRequestDTO, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="groupRequestDTO"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <returns>ApiResponse of int</returns>
        public cyroRel.Core.API.Client.ApiResponse<int> CreateGroupWithHttpInfo(GroupRequestDTO groupRequestDTO, string xImpersonation = null)
        {
            // verify the required parameter 'groupRequestDTO' is set
            if (groupRequestDTO == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'groupRequestDTO' when calling GroupsApi->CreateGroup");

            // Reached only with a non-null groupRequestDTO. Null is rejected above with a locally
            // built ApiException(400), and no request is sent.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Four body media types are listed; SelectHeaderContentType chooses what is sent
            // unless DefaultHeaders already set Content-Type.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };


            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // DefaultHeaders can override the JSON content type chosen above.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            }

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);
            }

            // Impersonation applies only to this call. The header is added when the argument is
            // non-null, even if it is empty.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }
            // The DTO is attached as the request body. This POST has no path placeholders, so the
            // body is its only input besides headers.
            localVarRequestOptions.Data = groupRequestDTO; // body parameter

            // authentication (BearerAuth) required
            // http bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token taken from Configuration at call time; skipped when null or empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKey2L1sg0) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key appended to the query string of "/api/v1/groups".
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (BasicAuth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials from Configuration. Either half alone triggers the header.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Post<int>("/api/v1/groups", localVarRequestOptions, this.Configuration);
            // Evaluated after Post returns. An exception from the factory means the POST already
            // reached the server.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("CreateGroup", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The int body and the HTTP metadata are both available on the returned response.
            return localVarResponse;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="groupRequestDTO"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of int</returns>
        public async System.Threading.Tasks.Task<int> CreateGroupAsync(GroupRequestDTO groupRequestDTO, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // The awaited response supplies Data; the sync variant does the same without a
            // cancellation token.
            cyroRel.Core.API.Client.ApiResponse<int> localVarResponse = await CreateGroupWithHttpInfoAsync(groupRequestDTO, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="groupRequestDTO"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (int)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<int>> CreateGroupWithHttpInfoAsync(GroupRequestDTO groupRequestDTO, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'groupRequestDTO' is set
            if (groupRequestDTO == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'groupRequestDTO' when calling GroupsApi->CreateGroup");

            // groupRequestDTO is non-null here; the null case threw ApiException(400) before any
            // request.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Same body media types as the synchronous CreateGroup.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            }

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);
            }

            // Null skips the header; any other string, including "", is sent.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }
            // Body is the DTO. The cancellation token is passed only to PostAsync below.
            localVarRequestOptions.Data = groupRequestDTO; // body parameter

            // authentication (BearerAuth) required
            // http bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKey2L1sg0) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (BasicAuth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.PostAsync<int>("/api/v1/groups", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Runs after PostAsync completes. A cancelled token surfaces as an exception from the
            // await, not from here.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("CreateGroup", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Carries the int body together with status and headers.
            return localVarResponse;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <returns>bool</returns>
        public bool DeleteGroup(int id, string xImpersonation = null)
        {
            // Data is the bool from the response body. Its meaning is defined by the server, not
            // by this client.
            cyroRel.Core.API.Client.ApiResponse<bool> localVarResponse = DeleteGroupWithHttpInfo(id, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <returns>ApiResponse of bool</returns>
        public cyroRel.Core.API.Client.ApiResponse<bool> DeleteGroupWithHttpInfo(int id, string xImpersonation = null)
        {
            // No null check here: id is an int, and any value, including 0 or negative, is sent
            // as-is.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // DELETE without a body, so no content types are listed.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };


            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            }

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);
            }

            // Fills {id} in "/api/v1/groups/{id}", the same template GetGroup and UpdateGroup use
            // with GET and PUT.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            // The header is present only for non-null values.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (BearerAuth) required
            // http bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer header only for a non-empty AccessToken.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKey2L1sg0) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key goes into the query string of the DELETE URL.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (BasicAuth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic header built from "user:password", with a null half treated as "".
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Delete<bool>("/api/v1/groups/{id}", localVarRequestOptions, this.Configuration);
            // Read after the DELETE has been sent, so an exception here does not mean the delete
            // was withheld.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("DeleteGroup", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Returned with status and headers besides the bool body.
            return localVarResponse;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of bool</returns>
        public async System.Threading.Tasks.Task<bool> DeleteGroupAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Data is the bool body of the DELETE response.
            cyroRel.Core.API.Client.ApiResponse<bool> localVarResponse = await DeleteGroupWithHttpInfoAsync(id, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<bool>> DeleteGroupWithHttpInfoAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async DELETE built the same way as DeleteGroupWithHttpInfo.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            }

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);
            }

            // The key "id" must match {id} in the DeleteAsync path template.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            if (xImpersonation != null)
            {
                // Impersonation header added only when the argument is non-null.
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (BearerAuth) required
            // http bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKey2L1sg0) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (BasicAuth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.DeleteAsync<bool>("/api/v1/groups/{id}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Checked after DeleteAsync completes; cancellation surfaces from the await instead.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("DeleteGroup", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response including the bool body.
            return localVarResponse;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <returns>GroupResultDTO</returns>
        public GroupResultDTO GetGroup(int id, string xImpersonation = null)
        {
            // Data is the deserialized GroupResultDTO. Whether it can be null depends on the
            // response, since the factory may accept it.
            cyroRel.Core.API.Client.ApiResponse<GroupResultDTO> localVarResponse = GetGroupWithHttpInfo(id, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <returns>ApiResponse of GroupResultDTO</returns>
        public cyroRel.Core.API.Client.ApiResponse<GroupResultDTO> GetGroupWithHttpInfo(int id, string xImpersonation = null)
        {
            // Plain GET: no body, only the path id and optional headers.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };


            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            }

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);
            }

            // Fills {id}; GET, DELETE and PUT share this template.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            if (xImpersonation != null)
            {
                // Null skips the header; the empty string does not.
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (BearerAuth) required
            // http bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer header only when AccessToken is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKey2L1sg0) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key in the query string of the GET URL.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (BasicAuth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials when either username or password is set.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Get<GroupResultDTO>("/api/v1/groups/{id}", localVarRequestOptions, this.Configuration);
            // Read after the GET has returned.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetGroup", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Response with the GroupResultDTO body and HTTP metadata.
            return localVarResponse;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of GroupResultDTO</returns>
        public async System.Threading.Tasks.Task<GroupResultDTO> GetGroupAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Returns Data of the awaited response.
            cyroRel.Core.API.Client.ApiResponse<GroupResultDTO> localVarResponse = await GetGroupWithHttpInfoAsync(id, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (GroupResultDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<GroupResultDTO>> GetGroupWithHttpInfoAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async counterpart of GetGroupWithHttpInfo, built from the current Configuration.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            }

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);
            }

            // Key must match {id} in the GetAsync template.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (BearerAuth) required
            // http bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKey2L1sg0) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (BasicAuth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<GroupResultDTO>("/api/v1/groups/{id}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Runs after GetAsync completes; a cancelled token ends the call at the await instead.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetGroup", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Response including the GroupResultDTO.
            return localVarResponse;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="fqdn"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <returns>GroupResultDTO</returns>
        public GroupResultDTO GetGroupByFQDN(string fqdn, string xImpersonation = null)
        {
            // Data is the GroupResultDTO found for the given fqdn.
            cyroRel.Core.API.Client.ApiResponse<GroupResultDTO> localVarResponse = GetGroupByFQDNWithHttpInfo(fqdn, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="fqdn"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <returns>ApiResponse of GroupResultDTO</returns>
        public cyroRel.Core.API.Client.ApiResponse<GroupResultDTO> GetGroupByFQDNWithHttpInfo(string fqdn, string xImpersonation = null)
        {
            // verify the required parameter 'fqdn' is set
            if (fqdn == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'fqdn' when calling GroupsApi->GetGroupByFQDN");

            // fqdn is non-null here; null was rejected above with ApiException(400) and no
            // request. An empty string is not rejected and is sent.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };


            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // No body for this GET. Content-Type comes only from SelectHeaderContentType on the
            // empty list or from DefaultHeaders.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            }

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);
            }

            // The string fills the "fqdn={fqdn}" path segment. This code does no escaping, so
            // characters such as "/" are handled only by whatever the client does when
            // substituting path parameters.
            localVarRequestOptions.PathParameters.Add("fqdn", cyroRel.Core.API.Client.ClientUtils.ParameterToString(fqdn)); // path parameter
            if (xImpersonation != null)
            {
                // Header added only for a non-null argument.
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (BearerAuth) required
            // http bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token from Configuration, skipped when empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKey2L1sg0) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key appended as query parameter "key".
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (BasicAuth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic header built when either credential half is set.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Get<GroupResultDTO>("/api/v1/groups/fqdn={fqdn}", localVarRequestOptions, this.Configuration);
            // Evaluated after the GET completes.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetGroupByFQDN", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Response with the GroupResultDTO and HTTP metadata.
            return localVarResponse;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="fqdn"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of GroupResultDTO</returns>
        public async System.Threading.Tasks.Task<GroupResultDTO> GetGroupByFQDNAsync(string fqdn, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Returns the awaited response's Data.
            cyroRel.Core.API.Client.ApiResponse<GroupResultDTO> localVarResponse = await GetGroupByFQDNWithHttpInfoAsync(fqdn, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="fqdn"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (GroupResultDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<GroupResultDTO>> GetGroupByFQDNWithHttpInfoAsync(string fqdn, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'fqdn' is set
            if (fqdn == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'fqdn' when calling GroupsApi->GetGroupByFQDN");

            // Null fqdn has already thrown ApiException(400); empty strings continue.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            }

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);
            }

            // Same "fqdn={fqdn}" segment as the sync variant; no escaping is applied here.
            localVarRequestOptions.PathParameters.Add("fqdn", cyroRel.Core.API.Client.ClientUtils.ParameterToString(fqdn)); // path parameter
            if (xImpersonation != null)
            {
                // Only null suppresses the header.
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (BearerAuth) required
            // http bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKey2L1sg0) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (BasicAuth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<GroupResultDTO>("/api/v1/groups/fqdn={fqdn}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Checked after GetAsync returns.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetGroupByFQDN", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Response including the GroupResultDTO.
            return localVarResponse;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="importGroupFromAdDTO"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <returns>int</returns>
        public int ImportGroupFromAD(ImportGroupFromAdDTO importGroupFromAdDTO, string xImpersonation = null)
        {
            // Data is the int read from the import response body.
            cyroRel.Core.API.Client.ApiResponse<int> localVarResponse = ImportGroupFromADWithHttpInfo(importGroupFromAdDTO, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="importGroupFromAdDTO"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <returns>ApiResponse of int</returns>
        public cyroRel.Core.API.Client.ApiResponse<int> ImportGroupFromADWithHttpInfo(ImportGroupFromAdDTO importGroupFromAdDTO, string xImpersonation = null)
        {
            // verify the required parameter 'importGroupFromAdDTO' is set
            if (importGroupFromAdDTO == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'importGroupFromAdDTO' when calling GroupsApi->ImportGroupFromAD");

            // importGroupFromAdDTO is non-null here; null threw ApiException(400) above without a
            // request.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Same four body media types as CreateGroup and UpdateGroup.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };


            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A Content-Type in DefaultHeaders takes precedence over the choice from the list.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            }

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);
            }

            // Header sent for any non-null value, including "".
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }
            // The DTO is the whole request body; "/api/v1/groups/import/ad" has no path
            // placeholders.
            localVarRequestOptions.Data = importGroupFromAdDTO; // body parameter

            // authentication (BearerAuth) required
            // http bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer header only for a non-empty token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKey2L1sg0) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key goes into the query string of the import URL.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (BasicAuth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials when either username or password is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Post<int>("/api/v1/groups/import/ad", localVarRequestOptions, this.Configuration);
            // Read after the POST has been sent, so a thrown exception does not mean the import
            // was skipped.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("ImportGroupFromAD", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Response with the int body and HTTP metadata.
            return localVarResponse;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="importGroupFromAdDTO"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of int</returns>
        public async System.Threading.Tasks.Task<int> ImportGroupFromADAsync(ImportGroupFromAdDTO importGroupFromAdDTO, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Data of the awaited import response.
            cyroRel.Core.API.Client.ApiResponse<int> localVarResponse = await ImportGroupFromADWithHttpInfoAsync(importGroupFromAdDTO, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="importGroupFromAdDTO"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (int)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<int>> ImportGroupFromADWithHttpInfoAsync(ImportGroupFromAdDTO importGroupFromAdDTO, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'importGroupFromAdDTO' is set
            if (importGroupFromAdDTO == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'importGroupFromAdDTO' when calling GroupsApi->ImportGroupFromAD");

            // The non-null DTO check above ran before this point; null never reaches the request.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Body media types identical to the synchronous import.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            }

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);
            }

            // Null skips the header; the empty string sends it.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }
            // DTO attached as body; the cancellation token is passed only to PostAsync.
            localVarRequestOptions.Data = importGroupFromAdDTO; // body parameter

            // authentication (BearerAuth) required
            // http bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKey2L1sg0) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (BasicAuth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.PostAsync<int>("/api/v1/groups/import/ad", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Runs after PostAsync completes.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("ImportGroupFromAD", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Response with the int body.
            return localVarResponse;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="groupId"></param>
        /// <param name="childGroupId"></param>
        /// <param name="includeNames"> (optional)</param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <returns>List&lt;GroupInGroupResultDTO&gt;</returns>
        public List<GroupInGroupResultDTO> IsGroupInGroup(int groupId, int childGroupId, bool? includeNames = default(bool?), string xImpersonation = null)
        {
            // Data is the list from the response body; an empty list is passed through as
            // returned.
            cyroRel.Core.API.Client.ApiResponse<List<GroupInGroupResultDTO>> localVarResponse = IsGroupInGroupWithHttpInfo(groupId, childGroupId, includeNames, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="groupId"></param>
        /// <param name="childGroupId"></param>
        /// <param name="includeNames"> (optional)</param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <returns>ApiResponse of List&lt;GroupInGroupResultDTO&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse<List<GroupInGroupResultDTO>> IsGroupInGroupWithHttpInfo(int groupId, int childGroupId, bool? includeNames = default(bool?), string xImpersonation = null)
        {
            // No required-argument checks: both ids are ints, and any value is sent.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };


            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            }

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);
            }

            // Fills {groupId} in "/api/v1/groups/{groupId}/group={childGroupId}".
            localVarRequestOptions.PathParameters.Add("groupId", cyroRel.Core.API.Client.ClientUtils.ParameterToString(groupId)); // path parameter
            // childGroupId goes into the literal "group=" path segment, not the query string.
            localVarRequestOptions.PathParameters.Add("childGroupId", cyroRel.Core.API.Client.ClientUtils.ParameterToString(childGroupId)); // path parameter
            // When includeNames is null the query parameter is omitted entirely rather than sent
            // as false.
            if (includeNames != null)
            {
                // The empty collection format "" is passed because this is a single bool, not a
                // collection. It shares the query string with the API key added below.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "includeNames", includeNames)); // query parameter
            }
            if (xImpersonation != null)
            {
                // Impersonation header only for non-null values.
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (BearerAuth) required
            // http bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer header only when AccessToken is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKey2L1sg0) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key is added to the same query parameters as includeNames.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (BasicAuth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic header when either credential half is present.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Get<List<GroupInGroupResultDTO>>("/api/v1/groups/{groupId}/group={childGroupId}", localVarRequestOptions, this.Configuration);
            // Checked after the GET returns.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("IsGroupInGroup", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Response with the list body and HTTP metadata.
            return localVarResponse;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="groupId"></param>
        /// <param name="childGroupId"></param>
        /// <param name="includeNames"> (optional)</param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;GroupInGroupResultDTO&gt;</returns>
        public async System.Threading.Tasks.Task<List<GroupInGroupResultDTO>> IsGroupInGroupAsync(int groupId, int childGroupId, bool? includeNames = default(bool?), string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Returns the awaited list.
            cyroRel.Core.API.Client.ApiResponse<List<GroupInGroupResultDTO>> localVarResponse = await IsGroupInGroupWithHttpInfoAsync(groupId, childGroupId, includeNames, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="groupId"></param>
        /// <param name="childGroupId"></param>
        /// <param name="includeNames"> (optional)</param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;GroupInGroupResultDTO&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<List<GroupInGroupResultDTO>>> IsGroupInGroupWithHttpInfoAsync(int groupId, int childGroupId, bool? includeNames = default(bool?), string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async counterpart of IsGroupInGroupWithHttpInfo.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            }

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);
            }

            // Key must match {groupId} in the GetAsync template.
            localVarRequestOptions.PathParameters.Add("groupId", cyroRel.Core.API.Client.ClientUtils.ParameterToString(groupId)); // path parameter
            // Fills the "group={childGroupId}" segment.
            localVarRequestOptions.PathParameters.Add("childGroupId", cyroRel.Core.API.Client.ClientUtils.ParameterToString(childGroupId)); // path parameter
            // Null omits includeNames from the query string.
            if (includeNames != null)
            {
                // Single bool value, so the collection format is "".
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "includeNames", includeNames)); // query parameter
            }
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (BearerAuth) required
            // http bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKey2L1sg0) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (BasicAuth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<List<GroupInGroupResultDTO>>("/api/v1/groups/{groupId}/group={childGroupId}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Evaluated after GetAsync completes.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("IsGroupInGroup", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Response carrying the list.
            return localVarResponse;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="groupId"></param>
        /// <param name="userId"></param>
        /// <param name="includeNames"> (optional)</param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <returns>List&lt;UserInGroupResultDTO&gt;</returns>
        public List<UserInGroupResultDTO> IsUserInGroup(int groupId, int userId, bool? includeNames = default(bool?), string xImpersonation = null)
        {
            // Data is the list from the response body.
            cyroRel.Core.API.Client.ApiResponse<List<UserInGroupResultDTO>> localVarResponse = IsUserInGroupWithHttpInfo(groupId, userId, includeNames, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="groupId"></param>
        /// <param name="userId"></param>
        /// <param name="includeNames"> (optional)</param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <returns>ApiResponse of List&lt;UserInGroupResultDTO&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse<List<UserInGroupResultDTO>> IsUserInGroupWithHttpInfo(int groupId, int userId, bool? includeNames = default(bool?), string xImpersonation = null)
        {
            // Both ids are sent unchecked; only their string forms reach the path.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };


            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            }

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);
            }

            // Same template as AssignUserToGroup and RemoveUserFromGroup; here it is used with
            // GET.
            localVarRequestOptions.PathParameters.Add("groupId", cyroRel.Core.API.Client.ClientUtils.ParameterToString(groupId)); // path parameter
            // Fills the literal "user={userId}" segment.
            localVarRequestOptions.PathParameters.Add("userId", cyroRel.Core.API.Client.ClientUtils.ParameterToString(userId)); // path parameter
            // includeNames is sent only when it has a value.
            if (includeNames != null)
            {
                // Collection format "" for a single bool query value.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "includeNames", includeNames)); // query parameter
            }
            if (xImpersonation != null)
            {
                // Header only for a non-null argument.
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (BearerAuth) required
            // http bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer header only for a non-empty token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKey2L1sg0) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key shares the query string with includeNames.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (BasicAuth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials when either half is set.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Get<List<UserInGroupResultDTO>>("/api/v1/groups/{groupId}/user={userId}", localVarRequestOptions, this.Configuration);
            // Read after the GET has returned.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("IsUserInGroup", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Response with the list and HTTP metadata.
            return localVarResponse;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="groupId"></param>
        /// <param name="userId"></param>
        /// <param name="includeNames"> (optional)</param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;UserInGroupResultDTO&gt;</returns>
        public async System.Threading.Tasks.Task<List<UserInGroupResultDTO>> IsUserInGroupAsync(int groupId, int userId, bool? includeNames = default(bool?), string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Returns Data of the awaited response.
            cyroRel.Core.API.Client.ApiResponse<List<UserInGroupResultDTO>> localVarResponse = await IsUserInGroupWithHttpInfoAsync(groupId, userId, includeNames, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="groupId"></param>
        /// <param name="userId"></param>
        /// <param name="includeNames"> (optional)</param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;UserInGroupResultDTO&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<List<UserInGroupResultDTO>>> IsUserInGroupWithHttpInfoAsync(int groupId, int userId, bool? includeNames = default(bool?), string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async counterpart of IsUserInGroupWithHttpInfo.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            }

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);
            }

            // Must match {groupId} in the GetAsync path.
            localVarRequestOptions.PathParameters.Add("groupId", cyroRel.Core.API.Client.ClientUtils.ParameterToString(groupId)); // path parameter
            // Fills "user={userId}"; the same template is used for PUT and DELETE elsewhere in
            // this class.
            localVarRequestOptions.PathParameters.Add("userId", cyroRel.Core.API.Client.ClientUtils.ParameterToString(userId)); // path parameter
            // Null leaves includeNames out of the URL.
            if (includeNames != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "includeNames", includeNames)); // query parameter
            }
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (BearerAuth) required
            // http bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKey2L1sg0) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (BasicAuth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<List<UserInGroupResultDTO>>("/api/v1/groups/{groupId}/user={userId}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Checked after GetAsync completes.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("IsUserInGroup", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Response with the list.
            return localVarResponse;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="groupId"></param>
        /// <param name="userId"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <returns></returns>
        public void RemoveUserFromGroup(int groupId, int userId, string xImpersonation = null)
        {
            // The response is discarded; only an exception from ExceptionFactory signals failure.
            RemoveUserFromGroupWithHttpInfo(groupId, userId, xImpersonation);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="groupId"></param>
        /// <param name="userId"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public cyroRel.Core.API.Client.ApiResponse<Object> RemoveUserFromGroupWithHttpInfo(int groupId, int userId, string xImpersonation = null)
        {
            // DELETE with no body and no argument checks.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body, so no content types are listed.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };


            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            }

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);
            }

            // Key must match {groupId} in the DELETE template.
            localVarRequestOptions.PathParameters.Add("groupId", cyroRel.Core.API.Client.ClientUtils.ParameterToString(groupId)); // path parameter
            // Fills "user={userId}"; the verb, not the path, separates this from
            // AssignUserToGroup.
            localVarRequestOptions.PathParameters.Add("userId", cyroRel.Core.API.Client.ClientUtils.ParameterToString(userId)); // path parameter
            if (xImpersonation != null)
            {
                // Sent only for a non-null argument.
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (BearerAuth) required
            // http bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer header only when AccessToken is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKey2L1sg0) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key appended to the DELETE URL's query string.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (BasicAuth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic header when either username or password is present.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Delete<Object>("/api/v1/groups/{groupId}/user={userId}", localVarRequestOptions, this.Configuration);
            // Read after the DELETE has been sent.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("RemoveUserFromGroup", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response, for callers that need the status the void wrapper hides.
            return localVarResponse;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="groupId"></param>
        /// <param name="userId"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task RemoveUserFromGroupAsync(int groupId, int userId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // ConfigureAwait(false) as in the other async wrappers; the response is discarded.
            await RemoveUserFromGroupWithHttpInfoAsync(groupId, userId, xImpersonation, cancellationToken).ConfigureAwait(false);

        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="groupId"></param>
        /// <param name="userId"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<Object>> RemoveUserFromGroupWithHttpInfoAsync(int groupId, int userId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async counterpart of RemoveUserFromGroupWithHttpInfo.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            }

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);
            }

            // Matches {groupId} in the DeleteAsync template.
            localVarRequestOptions.PathParameters.Add("groupId", cyroRel.Core.API.Client.ClientUtils.ParameterToString(groupId)); // path parameter
            // Fills "user={userId}".
            localVarRequestOptions.PathParameters.Add("userId", cyroRel.Core.API.Client.ClientUtils.ParameterToString(userId)); // path parameter
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (BearerAuth) required
            // http bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKey2L1sg0) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (BasicAuth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.DeleteAsync<Object>("/api/v1/groups/{groupId}/user={userId}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Checked after DeleteAsync completes.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("RemoveUserFromGroup", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response of the DELETE.
            return localVarResponse;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="groupRequestDTO"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <returns>bool</returns>
        public bool UpdateGroup(int id, GroupRequestDTO groupRequestDTO, string xImpersonation = null)
        {
            // Data is the bool from the PUT response body.
            cyroRel.Core.API.Client.ApiResponse<bool> localVarResponse = UpdateGroupWithHttpInfo(id, groupRequestDTO, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="groupRequestDTO"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <returns>ApiResponse of bool</returns>
        public cyroRel.Core.API.Client.ApiResponse<bool> UpdateGroupWithHttpInfo(int id, GroupRequestDTO groupRequestDTO, string xImpersonation = null)
        {
            // verify the required parameter 'groupRequestDTO' is set
            if (groupRequestDTO == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'groupRequestDTO' when calling GroupsApi->UpdateGroup");

            // groupRequestDTO is non-null here. id is not checked, and any int is sent.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Same body media types as CreateGroup.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };


            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            }

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);
            }

            // Fills {id}; the same template is shared with GetGroup and DeleteGroup.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            if (xImpersonation != null)
            {
                // Header only for non-null values.
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }
            // The DTO becomes the PUT body; the group is identified by the path id, not by the
            // body.
            localVarRequestOptions.Data = groupRequestDTO; // body parameter

            // authentication (BearerAuth) required
            // http bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer header only for a non-empty token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKey2L1sg0) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key added to the PUT URL's query string.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (BasicAuth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic header when either credential half is set.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Put<bool>("/api/v1/groups/{id}", localVarRequestOptions, this.Configuration);
            // Read after the PUT has reached the server.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("UpdateGroup", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Response with the bool body and HTTP metadata.
            return localVarResponse;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="groupRequestDTO"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of bool</returns>
        public async System.Threading.Tasks.Task<bool> UpdateGroupAsync(int id, GroupRequestDTO groupRequestDTO, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Returns the awaited bool.
            cyroRel.Core.API.Client.ApiResponse<bool> localVarResponse = await UpdateGroupWithHttpInfoAsync(id, groupRequestDTO, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="groupRequestDTO"></param>
        /// <param name="xImpersonation">If you have impersonation rights, you can impersonate another user for this call by adding this X-Impersonation header with either the user's internal ID or email. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<bool>> UpdateGroupWithHttpInfoAsync(int id, GroupRequestDTO groupRequestDTO, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'groupRequestDTO' is set
            if (groupRequestDTO == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'groupRequestDTO' when calling GroupsApi->UpdateGroup");

            // Null body already rejected with ApiException(400); id passes unchecked.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Body media types identical to the synchronous update.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);
            }

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);
            }

            // Must match {id} in the PutAsync template.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            if (xImpersonation != null)
            {
                // Only null suppresses the header.
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }
            // Body is the DTO; the cancellation token goes only to PutAsync.
            localVarRequestOptions.Data = groupRequestDTO; // body parameter

            // authentication (BearerAuth) required
            // http bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (ApiKey2L1sg0) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (BasicAuth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.PutAsync<bool>("/api/v1/groups/{id}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Evaluated after PutAsync completes.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("UpdateGroup", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Response with the bool body.
            return localVarResponse;
        }

    }
}

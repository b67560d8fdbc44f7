using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mime;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class NotesApi : INotesApi
    {
        /// <summary>
        /// This placeholder factory returns null, so it never raises anything. Every constructor
        /// replaces it with Configuration.DefaultExceptionFactory, so it only applies if a caller
        /// later sets ExceptionFactory back to something similar.
        /// </summary>
        private ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="NotesApi"/> class
        /// using Configuration.Default
        /// </summary>
        public NotesApi() : this((string) null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotesApi"/> class
        /// </summary>
        /// <param name="basePath"></param>
        public NotesApi(string basePath)
        {
            // The per-instance configuration carries only BasePath and is combined with
            // GlobalConfiguration.Instance. Headers, tokens, keys and credentials therefore come
            // from the global instance. A null basePath passed by the parameterless constructor is
            // handed to MergeConfigurations as it is.
            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                GlobalConfiguration.Instance,
                new Client.Configuration { BasePath = basePath }
            );
            // Blocking and asynchronous calls get separate ApiClient instances, both built from
            // the merged base path. Replacing one of them does not affect the other.
            this.Client = new ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new ApiClient(this.Configuration.BasePath);
            // This replaces the null-returning default in the field, so failed responses can raise
            // exceptions from here on.
            this.ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotesApi"/> class
        /// using a Configuration object
        /// </summary>
        /// <param name="configuration"></param>
        public NotesApi(Client.Configuration configuration)
        {
            // Fails fast, because MergeConfigurations below is handed this object.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The caller's configuration is combined with GlobalConfiguration.Instance rather than
            // used alone.
            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotesApi"/> class
        /// using a Configuration object
        /// </summary>
        /// <param name="client">An instance of ApiClient</param>
        /// <param name="asyncClient">An instance of ApiClient</param>
        /// <param name="configuration">A Configuration object.</param>
        public NotesApi(ISynchronousClient client, IAsynchronousClient asyncClient, IReadableConfiguration configuration)
        {
            // All three dependencies are required. Each request method dereferences Client or
            // AsynchronousClient and Configuration without further checks.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // Injected clients and configuration are stored as given. Unlike the other
            // constructors, GlobalConfiguration.Instance is not merged in here.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
            this.Configuration = configuration;
            this.ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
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
            // Reads the current Configuration, so it reflects any later assignment to the
            // Configuration property.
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
        public Client.ExceptionFactory ExceptionFactory
        {
            get
            {
                // A multicast delegate would run every target but give back only the last result.
                // Any exception built by an earlier target would be lost, so reading the property
                // fails instead. Every request method reads this property after its HTTP call, so
                // such an assignment surfaces there and not when it is set.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // Any delegate, multicast included, is accepted here. The single-target rule is
            // enforced only in the getter.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Creates and saves the userNote, adding it as a comment to any supported item.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">item URI</param>
        /// <param name="userNote"></param>
        /// <param name="xImpersonation">Impersonate User the allow user to enable another user to log into another users session.  Format:  UserName  Domain: optional if the the user that is being impersonated is in the same Domain.  UserName:Domain  username - under what username to impersonate  domain - under which domain is the username - optional. use the * - default for default (because of homogenous connectivity across printing hub this is sufficient) and also as domain is optional so OK for optional</param>
        /// <returns>UserNote</returns>
        public UserNote CreateNote(string itemUri, UserNote userNote, string xImpersonation = null)
        {
            // Only the deserialized body is returned. Status code and headers are available only
            // through CreateNoteWithHttpInfo.
            ApiResponse<UserNote> localVarResponse = CreateNoteWithHttpInfo(itemUri, userNote, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Creates and saves the userNote, adding it as a comment to any supported item.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">item URI</param>
        /// <param name="userNote"></param>
        /// <param name="xImpersonation">Impersonate User the allow user to enable another user to log into another users session.  Format:  UserName  Domain: optional if the the user that is being impersonated is in the same Domain.  UserName:Domain  username - under what username to impersonate  domain - under which domain is the username - optional. use the * - default for default (because of homogenous connectivity across printing hub this is sufficient) and also as domain is optional so OK for optional</param>
        /// <returns>ApiResponse of UserNote</returns>
        public ApiResponse<UserNote> CreateNoteWithHttpInfo(string itemUri, UserNote userNote, string xImpersonation = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling NotesApi->CreateNote");
            // verify the required parameter 'userNote' is set
            if (userNote == null)
                throw new ApiException(400, "Missing required parameter 'userNote' when calling NotesApi->CreateNote");

            // Create, delete, get and modify all target this same path. The HTTP verb chosen
            // further down tells them apart.
            var localVarPath = "/api/v1/notes";

            // Configuration.DefaultHeaders seed the request, so the Content-Type and Accept checks
            // below leave a default header of the same name in place.
            var localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = {
                "application/json"
            };
            // Only one candidate type is offered, so that type or null is the outcome.
            String localVarHttpContentType = ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);

            // Content-Type is set only when the default headers did not already supply one.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = {
                "application/json"
            };
            String localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add query parameter, if any
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            // header parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation, null)); // header parameter

            // add form parameter, if any
            localVarRequestOptions.Data = userNote;

            // authentication (HTTPBearer) required
            // bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key is sent as the query parameter "key", not as a header.
                // GetApiKeyWithPrefix is called twice, once for the check and once for the value.
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // This runs when either the user name or the password is non-empty. For example,
                // user name "u" with a null password encodes "u:". It adds a second Authorization
                // entry if a bearer token was also set above.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Post<UserNote>(localVarPath, localVarRequestOptions, this.Configuration);

            // Reading ExceptionFactory throws InvalidOperationException here, after the request
            // has already been sent, if a multicast delegate was assigned.
            if (ExceptionFactory != null)
            {
                // The operation name lets one shared factory word its exception per call. A null
                // result means the response is treated as success.
                Exception exception = ExceptionFactory("CreateNote", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full ApiResponse is returned, so callers can inspect status and headers.
            return localVarResponse;
        }

        /// <summary>
        /// Creates and saves the userNote, adding it as a comment to any supported item.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">item URI</param>
        /// <param name="userNote"></param>
        /// <param name="xImpersonation">Impersonate User the allow user to enable another user to log into another users session.  Format:  UserName  Domain: optional if the the user that is being impersonated is in the same Domain.  UserName:Domain  username - under what username to impersonate  domain - under which domain is the username - optional. use the * - default for default (because of homogenous connectivity across printing hub this is sufficient) and also as domain is optional so OK for optional</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of UserNote</returns>
        public async System.Threading.Tasks.Task<UserNote> CreateNoteAsync(string itemUri, UserNote userNote, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context, so a caller that blocks on this task does not deadlock on that context.
            ApiResponse<UserNote> localVarResponse = await CreateNoteWithHttpInfoAsync(itemUri, userNote, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Creates and saves the userNote, adding it as a comment to any supported item.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">item URI</param>
        /// <param name="userNote"></param>
        /// <param name="xImpersonation">Impersonate User the allow user to enable another user to log into another users session.  Format:  UserName  Domain: optional if the the user that is being impersonated is in the same Domain.  UserName:Domain  username - under what username to impersonate  domain - under which domain is the username - optional. use the * - default for default (because of homogenous connectivity across printing hub this is sufficient) and also as domain is optional so OK for optional</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ApiResponse (UserNote)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<UserNote>> CreateNoteWithHttpInfoAsync(string itemUri, UserNote userNote, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling NotesApi->CreateNote");
            // verify the required parameter 'userNote' is set
            if (userNote == null)
                throw new ApiException(400, "Missing required parameter 'userNote' when calling NotesApi->CreateNote");

            // This path is identical to the blocking form. The two methods must be kept in step by
            // hand.
            var localVarPath = "/api/v1/notes";

            // Default headers are applied first, as in the blocking form.
            var localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = {
                "application/json"
            };
            String localVarHttpContentType = ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);

            // A Content-Type already in the default headers takes precedence.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = {
                "application/json"
            };
            String localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add query parameter, if any
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            // header parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation, null)); // header parameter

            // add form parameter, if any
            localVarRequestOptions.Data = userNote;

            // authentication (HTTPBearer) required
            // bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // As in the blocking form, the key travels in the query string.
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Either a user name or a password alone is enough to trigger basic
                // authentication.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.PostAsync<UserNote>(localVarPath, localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The factory is consulted only after the awaited call completes. A cancelled token
            // therefore surfaces from PostAsync, not from here.
            if (ExceptionFactory != null)
            {
                // This uses the same operation name as the blocking form, so the factory cannot
                // tell the two apart.
                Exception exception = ExceptionFactory("CreateNote", localVarResponse);
                if (exception != null) throw exception;
            }

            // Status and headers are kept in the returned ApiResponse.
            return localVarResponse;
        }

        /// <summary>
        /// Delete a user note
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">item URI</param>
        /// <param name="commentId">Comment Id</param>
        /// <param name="xImpersonation">Impersonate User the allow user to enable another user to log into another users session.  Format:  UserName  Domain: optional if the the user that is being impersonated is in the same Domain.  UserName:Domain  username - under what username to impersonate  domain - under which domain is the username - optional. use the * - default for default (because of homogenous connectivity across printing hub this is sufficient) and also as domain is optional so OK for optional</param>
        /// <returns>bool</returns>
        public bool DeleteNote(string itemUri, long commentId, string xImpersonation = null)
        {
            // Only the bool body is returned. The HTTP status is dropped.
            ApiResponse<bool> localVarResponse = DeleteNoteWithHttpInfo(itemUri, commentId, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Delete a user note
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">item URI</param>
        /// <param name="commentId">Comment Id</param>
        /// <param name="xImpersonation">Impersonate User the allow user to enable another user to log into another users session.  Format:  UserName  Domain: optional if the the user that is being impersonated is in the same Domain.  UserName:Domain  username - under what username to impersonate  domain - under which domain is the username - optional. use the * - default for default (because of homogenous connectivity across printing hub this is sufficient) and also as domain is optional so OK for optional</param>
        /// <returns>ApiResponse of bool</returns>
        public ApiResponse<bool> DeleteNoteWithHttpInfo(string itemUri, long commentId, string xImpersonation = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling NotesApi->DeleteNote");

            // This is the same path as create. The DELETE verb and the query parameters identify
            // the note.
            var localVarPath = "/api/v1/notes";

            var localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = {
            };
            // No candidate content types are given because DELETE sends no body. The null check
            // below covers whatever SelectHeaderContentType yields for an empty list.
            String localVarHttpContentType = ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);

            // Content-Type is added only if selection produced one and the defaults lack it.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = {
                "application/json"
            };
            // The response is still negotiated as JSON, since a bool is deserialized from it.
            String localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add query parameter, if any
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            // commentId is a non-nullable long, so it is always sent, including a value of 0.
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "commentId", commentId)); // query parameter
            // header parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation, null)); // header parameter

            // authentication (HTTPBearer) required
            // bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key is sent as a query parameter here, as in the other calls.
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // User name and password are joined with a colon before encoding.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Delete<bool>(localVarPath, localVarRequestOptions, this.Configuration);

            // The ExceptionFactory getter can throw here if a multicast delegate was assigned.
            if (ExceptionFactory != null)
            {
                // "DeleteNote" identifies the operation to the factory.
                Exception exception = ExceptionFactory("DeleteNote", localVarResponse);
                if (exception != null) throw exception;
            }

            // The raw response keeps the status code for callers that need more than the bool.
            return localVarResponse;
        }

        /// <summary>
        /// Delete a user note
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">item URI</param>
        /// <param name="commentId">Comment Id</param>
        /// <param name="xImpersonation">Impersonate User the allow user to enable another user to log into another users session.  Format:  UserName  Domain: optional if the the user that is being impersonated is in the same Domain.  UserName:Domain  username - under what username to impersonate  domain - under which domain is the username - optional. use the * - default for default (because of homogenous connectivity across printing hub this is sufficient) and also as domain is optional so OK for optional</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of bool</returns>
        public async System.Threading.Tasks.Task<bool> DeleteNoteAsync(string itemUri, long commentId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // The asynchronous wrapper unwraps Data exactly as the blocking one does.
            ApiResponse<bool> localVarResponse = await DeleteNoteWithHttpInfoAsync(itemUri, commentId, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Delete a user note
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">item URI</param>
        /// <param name="commentId">Comment Id</param>
        /// <param name="xImpersonation">Impersonate User the allow user to enable another user to log into another users session.  Format:  UserName  Domain: optional if the the user that is being impersonated is in the same Domain.  UserName:Domain  username - under what username to impersonate  domain - under which domain is the username - optional. use the * - default for default (because of homogenous connectivity across printing hub this is sufficient) and also as domain is optional so OK for optional</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<bool>> DeleteNoteWithHttpInfoAsync(string itemUri, long commentId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling NotesApi->DeleteNote");

            // This path matches the blocking delete.
            var localVarPath = "/api/v1/notes";

            // Default headers seed the request.
            var localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = {
            };
            // The empty candidate list matches the blocking form, since no body is sent.
            String localVarHttpContentType = ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);

            // This is skipped whenever selection returned null.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = {
                "application/json"
            };
            // Accept is JSON so the bool result can be deserialized.
            String localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add query parameter, if any
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            // commentId is always present in the query string.
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "commentId", commentId)); // query parameter
            // header parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation, null)); // header parameter

            // authentication (HTTPBearer) required
            // bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key goes into the query string.
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are added when either part is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.DeleteAsync<bool>(localVarPath, localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The factory check runs only after the awaited delete finishes.
            if (ExceptionFactory != null)
            {
                // The operation name matches the blocking delete.
                Exception exception = ExceptionFactory("DeleteNote", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response, including status, is returned.
            return localVarResponse;
        }

        /// <summary>
        /// Returns an user note for a given comment id.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">item URI</param>
        /// <param name="commentId">Comment Id (optional)</param>
        /// <param name="xImpersonation">Impersonate User the allow user to enable another user to log into another users session.  Format:  UserName  Domain: optional if the the user that is being impersonated is in the same Domain.  UserName:Domain  username - under what username to impersonate  domain - under which domain is the username - optional. use the * - default for default (because of homogenous connectivity across printing hub this is sufficient) and also as domain is optional so OK for optional</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <returns>List<UserNote></returns>
        public List<UserNote> GetNotes(string itemUri, long? commentId = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null)
        {
            // Only the list is returned. Use the WithHttpInfo form for status and headers.
            ApiResponse<List<UserNote>> localVarResponse = GetNotesWithHttpInfo(itemUri, commentId, xImpersonation, summary, pagesize, pagenum);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Returns an user note for a given comment id.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">item URI</param>
        /// <param name="commentId">Comment Id (optional)</param>
        /// <param name="xImpersonation">Impersonate User the allow user to enable another user to log into another users session.  Format:  UserName  Domain: optional if the the user that is being impersonated is in the same Domain.  UserName:Domain  username - under what username to impersonate  domain - under which domain is the username - optional. use the * - default for default (because of homogenous connectivity across printing hub this is sufficient) and also as domain is optional so OK for optional</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <returns>ApiResponse of List<UserNote></returns>
        public ApiResponse<List<UserNote>> GetNotesWithHttpInfo(string itemUri, long? commentId = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling NotesApi->GetNotes");

            // GET on the shared notes path. Notes are selected by query parameters only.
            var localVarPath = "/api/v1/notes";

            // Default headers seed the request.
            var localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = {
            };
            // The empty list reflects a GET with no body.
            String localVarHttpContentType = ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);

            // Content-Type is added only when one was selected and none was supplied by default.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = {
                "application/json"
            };
            // Accept is JSON for the list result.
            String localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add query parameter, if any
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            // Each optional filter is sent only when non-null. Omitting a value and passing null
            // produce the same request.
            if (commentId != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "commentId", commentId)); // query parameter
            // The paging and summary names carry a "$" prefix on the wire, unlike itemUri and
            // commentId.
            if (summary != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$summary", summary)); // query parameter
            // pagesize is passed through unchecked, so zero or negative values reach the server as
            // they are.
            if (pagesize != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$pagesize", pagesize)); // query parameter
            // pagenum is also unchecked on the client side.
            if (pagenum != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$pagenum", pagenum)); // query parameter
            // header parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation, null)); // header parameter

            // authentication (HTTPBearer) required
            // bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key is sent as a query parameter alongside the filters.
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are built as "user:password" before encoding.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Get<List<UserNote>>(localVarPath, localVarRequestOptions, this.Configuration);

            // Factory errors are raised only after the GET completes.
            if (ExceptionFactory != null)
            {
                // "GetNotes" names the operation for the factory.
                Exception exception = ExceptionFactory("GetNotes", localVarResponse);
                if (exception != null) throw exception;
            }

            // The raw response is returned with status and headers.
            return localVarResponse;
        }

        /// <summary>
        /// Returns an user note for a given comment id.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">item URI</param>
        /// <param name="commentId">Comment Id (optional)</param>
        /// <param name="xImpersonation">Impersonate User the allow user to enable another user to log into another users session.  Format:  UserName  Domain: optional if the the user that is being impersonated is in the same Domain.  UserName:Domain  username - under what username to impersonate  domain - under which domain is the username - optional. use the * - default for default (because of homogenous connectivity across printing hub this is sufficient) and also as domain is optional so OK for optional</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of List<UserNote></returns>
        public async System.Threading.Tasks.Task<List<UserNote>> GetNotesAsync(string itemUri, long? commentId = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // The asynchronous wrapper forwards all filters and the token unchanged.
            ApiResponse<List<UserNote>> localVarResponse = await GetNotesWithHttpInfoAsync(itemUri, commentId, xImpersonation, summary, pagesize, pagenum, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Returns an user note for a given comment id.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">item URI</param>
        /// <param name="commentId">Comment Id (optional)</param>
        /// <param name="xImpersonation">Impersonate User the allow user to enable another user to log into another users session.  Format:  UserName  Domain: optional if the the user that is being impersonated is in the same Domain.  UserName:Domain  username - under what username to impersonate  domain - under which domain is the username - optional. use the * - default for default (because of homogenous connectivity across printing hub this is sufficient) and also as domain is optional so OK for optional</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ApiResponse (List<UserNote>)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<List<UserNote>>> GetNotesWithHttpInfoAsync(string itemUri, long? commentId = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling NotesApi->GetNotes");

            // This path matches the blocking GetNotes.
            var localVarPath = "/api/v1/notes";

            // Default headers seed the request.
            var localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = {
            };
            // No body is sent, so there are no candidate content types.
            String localVarHttpContentType = ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);

            // The null check covers the empty candidate list.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = {
                "application/json"
            };
            // Accept is JSON.
            String localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add query parameter, if any
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            // Optional filters are added only when set, mirroring the blocking form.
            if (commentId != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "commentId", commentId)); // query parameter
            // The "$summary" name keeps its prefix here too.
            if (summary != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$summary", summary)); // query parameter
            // "$pagesize" is sent unchecked.
            if (pagesize != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$pagesize", pagesize)); // query parameter
            // "$pagenum" is sent unchecked.
            if (pagenum != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$pagenum", pagenum)); // query parameter
            // header parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation, null)); // header parameter

            // authentication (HTTPBearer) required
            // bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key is sent in the query string.
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are used when either part is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<List<UserNote>>(localVarPath, localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The check runs after the awaited GET.
            if (ExceptionFactory != null)
            {
                // The same operation name as the blocking form is used.
                Exception exception = ExceptionFactory("GetNotes", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <summary>
        /// Returns a filtered, sorted and optionally paginated list of notes for a given item uri.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="listItemNotesRequest">list search request</param>
        /// <param name="xImpersonation">Impersonate User the allow user to enable another user to log into another users session.  Format:  UserName  Domain: optional if the the user that is being impersonated is in the same Domain.  UserName:Domain  username - under what username to impersonate  domain - under which domain is the username - optional. use the * - default for default (because of homogenous connectivity across printing hub this is sufficient) and also as domain is optional so OK for optional</param>
        /// <param name="pagesize"> (optional)</param>
        /// <returns>ListItemNotesResult</returns>
        public ListItemNotesResult ListNotes(ListItemNotesRequest listItemNotesRequest, string xImpersonation = null, int? pagesize = null)
        {
            // Only the result body is returned.
            ApiResponse<ListItemNotesResult> localVarResponse = ListNotesWithHttpInfo(listItemNotesRequest, xImpersonation, pagesize);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Returns a filtered, sorted and optionally paginated list of notes for a given item uri.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="listItemNotesRequest">list search request</param>
        /// <param name="xImpersonation">Impersonate User the allow user to enable another user to log into another users session.  Format:  UserName  Domain: optional if the the user that is being impersonated is in the same Domain.  UserName:Domain  username - under what username to impersonate  domain - under which domain is the username - optional. use the * - default for default (because of homogenous connectivity across printing hub this is sufficient) and also as domain is optional so OK for optional</param>
        /// <param name="pagesize"> (optional)</param>
        /// <returns>ApiResponse of ListItemNotesResult</returns>
        public ApiResponse<ListItemNotesResult> ListNotesWithHttpInfo(ListItemNotesRequest listItemNotesRequest, string xImpersonation = null, int? pagesize = null)
        {
            // verify the required parameter 'listItemNotesRequest' is set
            if (listItemNotesRequest == null)
                throw new ApiException(400, "Missing required parameter 'listItemNotesRequest' when calling NotesApi->ListNotes");

            // Listing uses its own path and sends the filter in a POST body instead of a query
            // string. Unlike the other calls, it has no itemUri query parameter.
            var localVarPath = "/api/v1/notes/list";

            // Default headers seed the request.
            var localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            // Several JSON variants are offered, and SelectHeaderContentType picks the one used.
            String localVarHttpContentType = ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);

            // A default Content-Type overrides the selection.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = {
                "application/json"
            };
            // The response is negotiated as JSON.
            String localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add query parameter, if any
            if (pagesize != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$pagesize", pagesize)); // query parameter
            // header parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation, null)); // header parameter

            // add form parameter, if any
            localVarRequestOptions.Data = listItemNotesRequest;

            // authentication (HTTPBearer) required
            // bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key is appended to the query string next to "$pagesize".
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are used when either part is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Post<ListItemNotesResult>(localVarPath, localVarRequestOptions, this.Configuration);

            // Factory errors are raised only after the POST completes.
            if (ExceptionFactory != null)
            {
                // "ListNotes" names the operation for the factory.
                Exception exception = ExceptionFactory("ListNotes", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <summary>
        /// Returns a filtered, sorted and optionally paginated list of notes for a given item uri.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="listItemNotesRequest">list search request</param>
        /// <param name="xImpersonation">Impersonate User the allow user to enable another user to log into another users session.  Format:  UserName  Domain: optional if the the user that is being impersonated is in the same Domain.  UserName:Domain  username - under what username to impersonate  domain - under which domain is the username - optional. use the * - default for default (because of homogenous connectivity across printing hub this is sufficient) and also as domain is optional so OK for optional</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ListItemNotesResult</returns>
        public async System.Threading.Tasks.Task<ListItemNotesResult> ListNotesAsync(ListItemNotesRequest listItemNotesRequest, string xImpersonation = null, int? pagesize = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // The asynchronous wrapper unwraps Data.
            ApiResponse<ListItemNotesResult> localVarResponse = await ListNotesWithHttpInfoAsync(listItemNotesRequest, xImpersonation, pagesize, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Returns a filtered, sorted and optionally paginated list of notes for a given item uri.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="listItemNotesRequest">list search request</param>
        /// <param name="xImpersonation">Impersonate User the allow user to enable another user to log into another users session.  Format:  UserName  Domain: optional if the the user that is being impersonated is in the same Domain.  UserName:Domain  username - under what username to impersonate  domain - under which domain is the username - optional. use the * - default for default (because of homogenous connectivity across printing hub this is sufficient) and also as domain is optional so OK for optional</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ApiResponse (ListItemNotesResult)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<ListItemNotesResult>> ListNotesWithHttpInfoAsync(ListItemNotesRequest listItemNotesRequest, string xImpersonation = null, int? pagesize = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // verify the required parameter 'listItemNotesRequest' is set
            if (listItemNotesRequest == null)
                throw new ApiException(400, "Missing required parameter 'listItemNotesRequest' when calling NotesApi->ListNotes");

            // This path matches the blocking ListNotes.
            var localVarPath = "/api/v1/notes/list";

            // Default headers seed the request.
            var localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            // The same four candidates as the blocking form are offered.
            String localVarHttpContentType = ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);

            // A default Content-Type wins over the selection.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = {
                "application/json"
            };
            // Accept is JSON.
            String localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add query parameter, if any
            if (pagesize != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$pagesize", pagesize)); // query parameter
            // header parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation, null)); // header parameter

            // add form parameter, if any
            localVarRequestOptions.Data = listItemNotesRequest;

            // authentication (HTTPBearer) required
            // bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key is sent in the query string.
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are used when either part is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.PostAsync<ListItemNotesResult>(localVarPath, localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The check runs after the awaited POST.
            if (ExceptionFactory != null)
            {
                // The same operation name as the blocking form is used.
                Exception exception = ExceptionFactory("ListNotes", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <summary>
        /// Edits the user note, modifies an existing note on a print item
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">item URI</param>
        /// <param name="userNote"></param>
        /// <param name="xImpersonation">Impersonate User the allow user to enable another user to log into another users session.  Format:  UserName  Domain: optional if the the user that is being impersonated is in the same Domain.  UserName:Domain  username - under what username to impersonate  domain - under which domain is the username - optional. use the * - default for default (because of homogenous connectivity across printing hub this is sufficient) and also as domain is optional so OK for optional</param>
        /// <returns>UserNote</returns>
        public UserNote ModifyNote(string itemUri, UserNote userNote, string xImpersonation = null)
        {
            // Only the updated note is returned.
            ApiResponse<UserNote> localVarResponse = ModifyNoteWithHttpInfo(itemUri, userNote, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Edits the user note, modifies an existing note on a print item
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">item URI</param>
        /// <param name="userNote"></param>
        /// <param name="xImpersonation">Impersonate User the allow user to enable another user to log into another users session.  Format:  UserName  Domain: optional if the the user that is being impersonated is in the same Domain.  UserName:Domain  username - under what username to impersonate  domain - under which domain is the username - optional. use the * - default for default (because of homogenous connectivity across printing hub this is sufficient) and also as domain is optional so OK for optional</param>
        /// <returns>ApiResponse of UserNote</returns>
        public ApiResponse<UserNote> ModifyNoteWithHttpInfo(string itemUri, UserNote userNote, string xImpersonation = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling NotesApi->ModifyNote");
            // verify the required parameter 'userNote' is set
            if (userNote == null)
                throw new ApiException(400, "Missing required parameter 'userNote' when calling NotesApi->ModifyNote");

            // This is the same path as create. PATCH with the note in the body and itemUri in the
            // query distinguishes an edit.
            var localVarPath = "/api/v1/notes";

            // Default headers seed the request.
            var localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = {
                "application/json"
            };
            // Only JSON is offered for the note body.
            String localVarHttpContentType = ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);

            // A default Content-Type takes precedence.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = {
                "application/json"
            };
            // Accept is JSON.
            String localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add query parameter, if any
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            // header parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation, null)); // header parameter

            // add form parameter, if any
            localVarRequestOptions.Data = userNote;

            // authentication (HTTPBearer) required
            // bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key is sent in the query string.
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are used when either part is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Patch<UserNote>(localVarPath, localVarRequestOptions, this.Configuration);

            // Factory errors are raised only after the PATCH completes.
            if (ExceptionFactory != null)
            {
                // "ModifyNote" names the operation for the factory.
                Exception exception = ExceptionFactory("ModifyNote", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <summary>
        /// Edits the user note, modifies an existing note on a print item
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">item URI</param>
        /// <param name="userNote"></param>
        /// <param name="xImpersonation">Impersonate User the allow user to enable another user to log into another users session.  Format:  UserName  Domain: optional if the the user that is being impersonated is in the same Domain.  UserName:Domain  username - under what username to impersonate  domain - under which domain is the username - optional. use the * - default for default (because of homogenous connectivity across printing hub this is sufficient) and also as domain is optional so OK for optional</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of UserNote</returns>
        public async System.Threading.Tasks.Task<UserNote> ModifyNoteAsync(string itemUri, UserNote userNote, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // The asynchronous wrapper unwraps Data.
            ApiResponse<UserNote> localVarResponse = await ModifyNoteWithHttpInfoAsync(itemUri, userNote, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Edits the user note, modifies an existing note on a print item
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">item URI</param>
        /// <param name="userNote"></param>
        /// <param name="xImpersonation">Impersonate User the allow user to enable another user to log into another users session.  Format:  UserName  Domain: optional if the the user that is being impersonated is in the same Domain.  UserName:Domain  username - under what username to impersonate  domain - under which domain is the username - optional. use the * - default for default (because of homogenous connectivity across printing hub this is sufficient) and also as domain is optional so OK for optional</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ApiResponse (UserNote)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<UserNote>> ModifyNoteWithHttpInfoAsync(string itemUri, UserNote userNote, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling NotesApi->ModifyNote");
            // verify the required parameter 'userNote' is set
            if (userNote == null)
                throw new ApiException(400, "Missing required parameter 'userNote' when calling NotesApi->ModifyNote");

            // This path matches the blocking ModifyNote.
            var localVarPath = "/api/v1/notes";

            // Default headers seed the request.
            var localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            // to determine the Content-Type header
            String[] localVarHttpContentTypes = {
                "application/json"
            };
            // Only JSON is offered.
            String localVarHttpContentType = ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);

            // A default Content-Type takes precedence.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = {
                "application/json"
            };
            // Accept is JSON.
            String localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add query parameter, if any
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            // header parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation, null)); // header parameter

            // add form parameter, if any
            localVarRequestOptions.Data = userNote;

            // authentication (HTTPBearer) required
            // bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (ApiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key is sent in the query string.
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are used when either part is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.PatchAsync<UserNote>(localVarPath, localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The check runs after the awaited PATCH.
            if (ExceptionFactory != null)
            {
                // The same operation name as the blocking form is used.
                Exception exception = ExceptionFactory("ModifyNote", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

    }
}

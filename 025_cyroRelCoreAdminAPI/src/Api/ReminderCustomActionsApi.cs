using System;
using System.Collections.Generic;
using RestSharp;
using cyroRel.Core.AdminAPI.Client;
using cyroRel.Core.AdminAPI.Model;

namespace cyroRel.Core.AdminAPI.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class ReminderCustomActionsApi : IReminderCustomActionsApi
    {
        /// <summary>
        /// The default factory returns null for every response, so a bare instance never throws on
        /// its own. Every constructor below replaces it with Configuration.DefaultExceptionFactory.
        /// Setting the property back to null skips the error check in every call.
        /// </summary>
        private cyroRel.Core.AdminAPI.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReminderCustomActionsApi"/> class
        /// without an explicit base path.
        /// </summary>
        /// <returns></returns>
        public ReminderCustomActionsApi() : this((string)null)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReminderCustomActionsApi"/> class
        /// using the given base path.
        /// </summary>
        /// <param name="basePath">The target service's base path in URL format.</param>
        ///
        /// <returns></returns>
        public ReminderCustomActionsApi(string basePath)
        {
            // The global instance and a configuration holding only the given base path are merged.
            // A null basePath, as passed by the parameterless constructor, leaves the base path to
            // what the merge takes from the global instance.
            this.Configuration = cyroRel.Core.AdminAPI.Client.Configuration.MergeConfigurations(
                cyroRel.Core.AdminAPI.Client.GlobalConfiguration.Instance,
                new Client.Configuration { BasePath = basePath }
            );
            // Both clients are built once from the merged base path. Later changes to
            // Configuration.BasePath do not reach clients that already exist.
            this.Client = new Client.ApiClient(Configuration.BasePath);
            // The asynchronous calls use this second, separate client instance. Replacing Client
            // alone leaves the asynchronous methods on the old one.
            this.AsynchronousClient = new Client.ApiClient(Configuration.BasePath);
            this.ExceptionFactory = cyroRel.Core.AdminAPI.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReminderCustomActionsApi"/> class using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        /// <returns></returns>
        public ReminderCustomActionsApi(Client.Configuration configuration)
        {
            // The check runs before the merge, so a null configuration fails here with the
            // parameter name rather than inside the merge.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The caller's configuration is merged with the global instance instead of being used
            // alone. The result is a new object, so later edits to the passed instance are not
            // seen by this API.
            this.Configuration = cyroRel.Core.AdminAPI.Client.Configuration.MergeConfigurations(
                cyroRel.Core.AdminAPI.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new Client.ApiClient(Configuration.BasePath);
            this.AsynchronousClient = new Client.ApiClient(Configuration.BasePath);
            ExceptionFactory = cyroRel.Core.AdminAPI.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReminderCustomActionsApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public ReminderCustomActionsApi(cyroRel.Core.AdminAPI.Client.ISynchronousClient client, cyroRel.Core.AdminAPI.Client.IAsynchronousClient asyncClient, cyroRel.Core.AdminAPI.Client.IReadableConfiguration configuration)
        {
            // All three arguments are checked before any field is set, so a failed call leaves no
            // half-built instance.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            this.Client = client;
            this.AsynchronousClient = asyncClient;
            // Unlike the other constructors, this configuration is used as given, with no merge
            // against the global instance. The clients' own base paths may therefore differ from
            // GetBasePath().
            this.Configuration = configuration;
            // The default factory is installed even when the clients are injected, so error
            // responses still raise exceptions.
            this.ExceptionFactory = cyroRel.Core.AdminAPI.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// The client for accessing this underlying API asynchronously.
        /// </summary>
        public Client.IAsynchronousClient AsynchronousClient { get; set; }

        /// <summary>
        /// The client for accessing this underlying API synchronously.
        /// </summary>
        public Client.ISynchronousClient Client { get; set; }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // The base path is read from Configuration, not from the clients. After Configuration
            // is swapped, this value and the path the clients actually call can differ.
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public Client.IReadableConfiguration Configuration { get; set; }

        /// <summary>
        /// Provides a factory method hook for the creation of exceptions.
        /// </summary>
        public cyroRel.Core.AdminAPI.Client.ExceptionFactory ExceptionFactory
        {
            get
            {
                // A multicast delegate returns only the last handler's result, so an exception
                // built by an earlier handler would be lost without notice. The getter refuses
                // such a delegate, and it does so on every read, which includes each API call.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // The setter accepts any delegate, multicast included. The error for a multicast value
            // only appears on the next read, which is the next API call.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Customactions
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>int</returns>
        public int CountReminderCustomActions(string xImpersonation = null)
        {
            // This wrapper adds nothing but unwrapping. Any exception comes from
            // CountReminderCustomActionsWithHttpInfo.
            cyroRel.Core.AdminAPI.Client.ApiResponse<int> localVarResponse = CountReminderCustomActionsWithHttpInfo(xImpersonation);
            // Only the deserialized count is returned; the status and headers are dropped.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Customactions
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of int</returns>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<int> CountReminderCustomActionsWithHttpInfo(string xImpersonation = null)
        {
            // Request options start from the configured default headers. The ContainsKey checks
            // below therefore let a default Content-Type or Accept header win over the value
            // chosen here.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // There are no content types because a count request carries no body.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Content-Type is only added when a type was selected and no default header already
            // set it.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // Only JSON is accepted; the response is read as an int.
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // An Accept header from the defaults is kept as is.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // A null impersonation value sends no header. An empty string still sends the header
            // with an empty value.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (oauth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // The bearer token is only attached when the access token is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            
            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key travels in the query string under the name "key", with any
                // configured prefix already applied. It therefore appears in the request URL.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are sent when either the username or the password is
                // non-empty. For example, username "admin" with no password encodes "admin:" as
                // "YWRtaW46".
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }
            
            // make the HTTP request
            var localVarResponse = this.Client.Get<int>("/admin/v1/remindercustomactions/count", localVarRequestOptions, this.Configuration);
            // The factory inspects the finished response. An exception it returns is thrown here,
            // so callers never receive an error response as data.
            if (ExceptionFactory != null)
            {
                // The operation name passed here identifies the call in the exception. The
                // asynchronous variant passes the same name.
                Exception exception = ExceptionFactory("CountReminderCustomActions", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned, including status and headers, for callers who need
            // more than Data.
            return localVarResponse;
        }

        /// <summary>
        /// Customactions
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of int</returns>
        public async System.Threading.Tasks.Task<int> CountReminderCustomActionsAsync(string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // ConfigureAwait(false) avoids resuming on the caller's synchronization context.
            // Without it, callers that block on the task from such a context could deadlock.
            cyroRel.Core.AdminAPI.Client.ApiResponse<int> localVarResponse = await CountReminderCustomActionsWithHttpInfoAsync(xImpersonation, cancellationToken).ConfigureAwait(false);
            // Only the payload is returned; the status and headers stay in the discarded response.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Customactions
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (int)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<int>> CountReminderCustomActionsWithHttpInfoAsync(string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // The header setup is the same as the synchronous count, so changes must be made in
            // both.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // As in the synchronous path, a Content-Type from the default headers takes
            // precedence.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // A null impersonation value sends no header. The header is added after the default
            // headers, so defaults are not checked for it.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (oauth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // The bearer token is only sent when non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            
            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key goes into the query string, as in every other method of this class.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are sent if either part is non-empty. A missing part becomes
                // an empty string around the colon.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }
            
            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<int>("/admin/v1/remindercustomactions/count", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The check follows the await, so cancellation or transport faults surface from the
            // client call before any status-based exception.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("CountReminderCustomActions", localVarResponse);
                if (exception != null) throw exception;
            }

            // The whole response is handed back without unwrapping.
            return localVarResponse;
        }

        /// <summary>
        /// Customactions
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="reminderCustomActionRequestDTO"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>ReminderCustomActionResultDTO</returns>
        public ReminderCustomActionResultDTO CreateReminderCustomAction(string id, ReminderCustomActionRequestDTO reminderCustomActionRequestDTO, string xImpersonation = null, bool? summary = null)
        {
            // A null id or body fails inside the called method with an ApiException of status 400
            // before any request is made.
            cyroRel.Core.AdminAPI.Client.ApiResponse<ReminderCustomActionResultDTO> localVarResponse = CreateReminderCustomActionWithHttpInfo(id, reminderCustomActionRequestDTO, xImpersonation, summary);
            // Only the created item is returned.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Customactions
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="reminderCustomActionRequestDTO"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>ApiResponse of ReminderCustomActionResultDTO</returns>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<ReminderCustomActionResultDTO> CreateReminderCustomActionWithHttpInfo(string id, ReminderCustomActionRequestDTO reminderCustomActionRequestDTO, string xImpersonation = null, bool? summary = null)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'id' when calling ReminderCustomActionsApi->CreateReminderCustomAction");
            // verify the required parameter 'reminderCustomActionRequestDTO' is set
            if (reminderCustomActionRequestDTO == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'reminderCustomActionRequestDTO' when calling ReminderCustomActionsApi->CreateReminderCustomAction");

            // Validation above happens first, so no options are built for rejected input.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Several JSON media types are offered. SelectHeaderContentType picks one of them for
            // the serialized body.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A default Content-Type header overrides the selected one, and the body is then sent
            // under that type.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Only JSON is accepted for the created item.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The id fills the {id} segment of the path. A null id was rejected above, but an
            // empty id is accepted and passed through.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // $summary is only added to the query when a value is given; otherwise the choice is
            // left to the service.
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary)); // query parameter
            // A null impersonation value sends no header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The request object becomes the body. Only null is rejected above, not empty content.
            localVarRequestOptions.Data = reminderCustomActionRequestDTO;

            // authentication (oauth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // The bearer token is added only when set.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            
            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key is appended to the query parameters after $summary.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are added when either the username or the password is present.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }
            
            // make the HTTP request
            var localVarResponse = this.Client.Post<ReminderCustomActionResultDTO>("/admin/v1/remindercustomactions/{id}", localVarRequestOptions, this.Configuration);
            // A non-null exception from the factory stops the call before any data is returned.
            if (ExceptionFactory != null)
            {
                // The operation name must match the public method name that callers see.
                Exception exception = ExceptionFactory("CreateReminderCustomAction", localVarResponse);
                if (exception != null) throw exception;
            }

            // The response is returned for both success and, when the factory returns null,
            // non-success statuses.
            return localVarResponse;
        }

        /// <summary>
        /// Customactions
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="reminderCustomActionRequestDTO"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ReminderCustomActionResultDTO</returns>
        public async System.Threading.Tasks.Task<ReminderCustomActionResultDTO> CreateReminderCustomActionAsync(string id, ReminderCustomActionRequestDTO reminderCustomActionRequestDTO, string xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaited without the captured context, for the same reason as the other asynchronous
            // wrappers.
            cyroRel.Core.AdminAPI.Client.ApiResponse<ReminderCustomActionResultDTO> localVarResponse = await CreateReminderCustomActionWithHttpInfoAsync(id, reminderCustomActionRequestDTO, xImpersonation, summary, cancellationToken).ConfigureAwait(false);
            // Only the created item is returned.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Customactions
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="reminderCustomActionRequestDTO"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ReminderCustomActionResultDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<ReminderCustomActionResultDTO>> CreateReminderCustomActionWithHttpInfoAsync(string id, ReminderCustomActionRequestDTO reminderCustomActionRequestDTO, string xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'id' when calling ReminderCustomActionsApi->CreateReminderCustomAction");
            // verify the required parameter 'reminderCustomActionRequestDTO' is set
            if (reminderCustomActionRequestDTO == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'reminderCustomActionRequestDTO' when calling ReminderCustomActionsApi->CreateReminderCustomAction");

            // Null checks above run synchronously, so a missing parameter throws before any await.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // The same four media types as the synchronous create; keep both lists aligned.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A default Content-Type header takes precedence over the selected type.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // An Accept header already present in the defaults is left untouched.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The id replaces {id} in the path; an empty id is passed through unchanged.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // A null summary means no $summary parameter is sent.
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary)); // query parameter
            // The header is only present when an impersonation value is given.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The request object is serialized as the body of the POST.
            localVarRequestOptions.Data = reminderCustomActionRequestDTO;

            // authentication (oauth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer authentication is used only with a non-empty token.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            
            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key is sent in the query string.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are encoded from both parts, with missing parts as empty
                // strings.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }
            
            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<ReminderCustomActionResultDTO>("/admin/v1/remindercustomactions/{id}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Status-based errors are raised only after the awaited call completes.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("CreateReminderCustomAction", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned to the caller.
            return localVarResponse;
        }

        /// <summary>
        /// Customactions
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>bool</returns>
        public bool DeleteReminderCustomAction(string id, string xImpersonation = null)
        {
            // A null id throws an ApiException with status 400 from the called method before any
            // request is made.
            cyroRel.Core.AdminAPI.Client.ApiResponse<bool> localVarResponse = DeleteReminderCustomActionWithHttpInfo(id, xImpersonation);
            // The deserialized boolean is returned as the service sent it.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Customactions
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of bool</returns>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<bool> DeleteReminderCustomActionWithHttpInfo(string id, string xImpersonation = null)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'id' when calling ReminderCustomActionsApi->DeleteReminderCustomAction");

            // The options start from the default headers, like every other call.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // There are no content types because a delete sends no body.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Content-Type is set only if one was selected and none is present.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // The result is read as JSON into a bool.
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // An existing Accept header is kept.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The id fills {id}; empty strings are not rejected.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // A null impersonation value omits the header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (oauth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // A bearer token is sent when configured.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            
            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key is placed in the query string.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are sent when either part is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }
            
            // make the HTTP request
            var localVarResponse = this.Client.Delete<bool>("/admin/v1/remindercustomactions/{id}", localVarRequestOptions, this.Configuration);
            // Errors reported by the factory are thrown before the boolean reaches the caller.
            if (ExceptionFactory != null)
            {
                // The name matches the public delete operation.
                Exception exception = ExceptionFactory("DeleteReminderCustomAction", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <summary>
        /// Customactions
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of bool</returns>
        public async System.Threading.Tasks.Task<bool> DeleteReminderCustomActionAsync(string id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaited without the captured context to avoid deadlocks in callers that block.
            cyroRel.Core.AdminAPI.Client.ApiResponse<bool> localVarResponse = await DeleteReminderCustomActionWithHttpInfoAsync(id, xImpersonation, cancellationToken).ConfigureAwait(false);
            // Only the boolean payload is returned.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Customactions
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<bool>> DeleteReminderCustomActionWithHttpInfoAsync(string id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'id' when calling ReminderCustomActionsApi->DeleteReminderCustomAction");

            // The id check above throws synchronously before this line.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // A delete carries no body.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A default Content-Type header is preserved.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // A default Accept header is preserved.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The id fills the {id} path segment.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // The header is only sent for a non-null value.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (oauth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // The bearer token is sent only when set.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            
            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key is sent in the query string.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are used when either part is configured.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }
            
            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.DeleteAsync<bool>("/admin/v1/remindercustomactions/{id}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The factory check runs after the awaited delete completes.
            if (ExceptionFactory != null)
            {
                // The same operation name as the synchronous delete.
                Exception exception = ExceptionFactory("DeleteReminderCustomAction", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <summary>
        /// Customactions
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>ReminderCustomActionResultDTO</returns>
        public ReminderCustomActionResultDTO GetReminderCustomAction(string id, string xImpersonation = null, bool? summary = null)
        {
            // A null id fails with a 400 ApiException before any request is made.
            cyroRel.Core.AdminAPI.Client.ApiResponse<ReminderCustomActionResultDTO> localVarResponse = GetReminderCustomActionWithHttpInfo(id, xImpersonation, summary);
            // Only the fetched item is returned.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Customactions
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>ApiResponse of ReminderCustomActionResultDTO</returns>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<ReminderCustomActionResultDTO> GetReminderCustomActionWithHttpInfo(string id, string xImpersonation = null, bool? summary = null)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'id' when calling ReminderCustomActionsApi->GetReminderCustomAction");

            // The options are seeded from the default headers.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // A GET request sends no body.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Content-Type is only added when one was selected and none exists.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // A default Accept header takes precedence.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The id fills {id}; empty values pass through.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // $summary is sent only when the caller gives a value.
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary)); // query parameter
            // A null impersonation value omits the header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (oauth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // The bearer token is used when non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            
            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key is placed in the query string.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are sent if either part is present.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }
            
            // make the HTTP request
            var localVarResponse = this.Client.Get<ReminderCustomActionResultDTO>("/admin/v1/remindercustomactions/{id}", localVarRequestOptions, this.Configuration);
            // Error responses are converted to exceptions here.
            if (ExceptionFactory != null)
            {
                // The name matches the public get operation.
                Exception exception = ExceptionFactory("GetReminderCustomAction", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <summary>
        /// Customactions
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ReminderCustomActionResultDTO</returns>
        public async System.Threading.Tasks.Task<ReminderCustomActionResultDTO> GetReminderCustomActionAsync(string id, string xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaited without the captured context.
            cyroRel.Core.AdminAPI.Client.ApiResponse<ReminderCustomActionResultDTO> localVarResponse = await GetReminderCustomActionWithHttpInfoAsync(id, xImpersonation, summary, cancellationToken).ConfigureAwait(false);
            // Only the item is returned.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Customactions
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ReminderCustomActionResultDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<ReminderCustomActionResultDTO>> GetReminderCustomActionWithHttpInfoAsync(string id, string xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'id' when calling ReminderCustomActionsApi->GetReminderCustomAction");

            // The id check above throws before any await.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // A GET request has no body.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A default Content-Type header is kept.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // A default Accept header is kept.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The id fills the {id} segment.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // $summary is only sent when set.
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary)); // query parameter
            // The header is only present for a non-null value.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (oauth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // The bearer token is sent when configured.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            
            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key goes in the query string.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are sent when configured.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }
            
            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<ReminderCustomActionResultDTO>("/admin/v1/remindercustomactions/{id}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The factory runs after the await completes.
            if (ExceptionFactory != null)
            {
                // The same name as the synchronous get.
                Exception exception = ExceptionFactory("GetReminderCustomAction", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <summary>
        /// Customactions
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <returns>List&lt;ReminderCustomActionResultDTO&gt;</returns>
        public List<ReminderCustomActionResultDTO> ListReminderCustomActions(string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null)
        {
            // No arguments are required; every filter and paging value is optional.
            cyroRel.Core.AdminAPI.Client.ApiResponse<List<ReminderCustomActionResultDTO>> localVarResponse = ListReminderCustomActionsWithHttpInfo(xImpersonation, summary, pagesize, pagenum);
            // Only the list payload is returned.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Customactions
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <returns>ApiResponse of List&lt;ReminderCustomActionResultDTO&gt;</returns>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<List<ReminderCustomActionResultDTO>> ListReminderCustomActionsWithHttpInfo(string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null)
        {
            // The options start from the default headers.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // A list request sends no body.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Content-Type is only set when absent.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // A default Accept header takes precedence.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Each query parameter is only added when non-null, so an all-null call sends no
            // $summary, $pagesize or $pagenum.
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary)); // query parameter
            // The page size is passed unchecked. Zero or negative values go to the service as
            // given.
            if (pagesize != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "$pagesize", pagesize)); // query parameter
            // The page number is passed as given. Whether numbering starts at 0 or 1 is decided by
            // the service.
            if (pagenum != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "$pagenum", pagenum)); // query parameter
            // A null impersonation value sends no header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (oauth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // The bearer token is sent when non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            
            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key is added after the paging parameters in the query string.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are sent when either part is set.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }
            
            // make the HTTP request
            var localVarResponse = this.Client.Get<List<ReminderCustomActionResultDTO>>("/admin/v1/remindercustomactions/list", localVarRequestOptions, this.Configuration);
            // Error statuses become exceptions before the list is returned.
            if (ExceptionFactory != null)
            {
                // The name matches the public list operation.
                Exception exception = ExceptionFactory("ListReminderCustomActions", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <summary>
        /// Customactions
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;ReminderCustomActionResultDTO&gt;</returns>
        public async System.Threading.Tasks.Task<List<ReminderCustomActionResultDTO>> ListReminderCustomActionsAsync(string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaited without the captured context.
            cyroRel.Core.AdminAPI.Client.ApiResponse<List<ReminderCustomActionResultDTO>> localVarResponse = await ListReminderCustomActionsWithHttpInfoAsync(xImpersonation, summary, pagesize, pagenum, cancellationToken).ConfigureAwait(false);
            // Only the list payload is returned.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Customactions
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;ReminderCustomActionResultDTO&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<List<ReminderCustomActionResultDTO>>> ListReminderCustomActionsWithHttpInfoAsync(string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // The options are seeded from the default headers.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // A list request sends no body.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // An existing Content-Type header is kept.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // An existing Accept header is kept.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Filter and paging values are only sent when non-null, the same as in the synchronous
            // list.
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary)); // query parameter
            // The page size is forwarded without range checks.
            if (pagesize != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "$pagesize", pagesize)); // query parameter
            // The page number is forwarded without range checks.
            if (pagenum != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "$pagenum", pagenum)); // query parameter
            // The header is only present for a non-null value.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (oauth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // The bearer token is sent when set.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            
            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key is placed in the query string.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are sent when configured.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }
            
            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<ReminderCustomActionResultDTO>>("/admin/v1/remindercustomactions/list", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The factory runs after the awaited call completes.
            if (ExceptionFactory != null)
            {
                // The same name as the synchronous list.
                Exception exception = ExceptionFactory("ListReminderCustomActions", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <summary>
        /// Customactions
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="reminderCustomActionRequestDTO"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>ReminderCustomActionResultDTO</returns>
        public ReminderCustomActionResultDTO ModifyReminderCustomAction(string id, ReminderCustomActionRequestDTO reminderCustomActionRequestDTO, string xImpersonation = null, bool? summary = null)
        {
            // A null id or body throws a 400 ApiException before any request is made.
            cyroRel.Core.AdminAPI.Client.ApiResponse<ReminderCustomActionResultDTO> localVarResponse = ModifyReminderCustomActionWithHttpInfo(id, reminderCustomActionRequestDTO, xImpersonation, summary);
            // Only the updated item is returned.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Customactions
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="reminderCustomActionRequestDTO"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>ApiResponse of ReminderCustomActionResultDTO</returns>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<ReminderCustomActionResultDTO> ModifyReminderCustomActionWithHttpInfo(string id, ReminderCustomActionRequestDTO reminderCustomActionRequestDTO, string xImpersonation = null, bool? summary = null)
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'id' when calling ReminderCustomActionsApi->ModifyReminderCustomAction");
            // verify the required parameter 'reminderCustomActionRequestDTO' is set
            if (reminderCustomActionRequestDTO == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'reminderCustomActionRequestDTO' when calling ReminderCustomActionsApi->ModifyReminderCustomAction");

            // Validation runs before any options are built.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Unlike create, modify offers only application/json for the body.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A default Content-Type header takes precedence over the selected type.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // A default Accept header is kept.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The id fills {id}. Modify uses PUT on the same path that create reaches with POST.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // $summary is only sent when given.
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary)); // query parameter
            // A null impersonation value omits the header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The whole request object is sent as the PUT body.
            localVarRequestOptions.Data = reminderCustomActionRequestDTO;

            // authentication (oauth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // The bearer token is sent when non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            
            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key is placed in the query string.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are sent if either part is set.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }
            
            // make the HTTP request
            var localVarResponse = this.Client.Put<ReminderCustomActionResultDTO>("/admin/v1/remindercustomactions/{id}", localVarRequestOptions, this.Configuration);
            // Error responses become exceptions here.
            if (ExceptionFactory != null)
            {
                // The name matches the public modify operation.
                Exception exception = ExceptionFactory("ModifyReminderCustomAction", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <summary>
        /// Customactions
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="reminderCustomActionRequestDTO"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ReminderCustomActionResultDTO</returns>
        public async System.Threading.Tasks.Task<ReminderCustomActionResultDTO> ModifyReminderCustomActionAsync(string id, ReminderCustomActionRequestDTO reminderCustomActionRequestDTO, string xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaited without the captured context.
            cyroRel.Core.AdminAPI.Client.ApiResponse<ReminderCustomActionResultDTO> localVarResponse = await ModifyReminderCustomActionWithHttpInfoAsync(id, reminderCustomActionRequestDTO, xImpersonation, summary, cancellationToken).ConfigureAwait(false);
            // Only the updated item is returned.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Customactions
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="reminderCustomActionRequestDTO"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ReminderCustomActionResultDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<ReminderCustomActionResultDTO>> ModifyReminderCustomActionWithHttpInfoAsync(string id, ReminderCustomActionRequestDTO reminderCustomActionRequestDTO, string xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'id' is set
            if (id == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'id' when calling ReminderCustomActionsApi->ModifyReminderCustomAction");
            // verify the required parameter 'reminderCustomActionRequestDTO' is set
            if (reminderCustomActionRequestDTO == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'reminderCustomActionRequestDTO' when calling ReminderCustomActionsApi->ModifyReminderCustomAction");

            // The null checks above throw synchronously, before any await.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Only application/json is offered, matching the synchronous modify.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A default Content-Type header is preserved.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // A default Accept header is preserved.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The id fills the {id} path segment.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(id)); // path parameter
            // $summary is only sent when set.
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary)); // query parameter
            // The header is only present for a non-null value.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The request object is serialized as the PUT body.
            localVarRequestOptions.Data = reminderCustomActionRequestDTO;

            // authentication (oauth) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // The bearer token is sent when configured.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            
            // authentication (apiKey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key goes in the query string.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are sent when configured.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }
            
            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PutAsync<ReminderCustomActionResultDTO>("/admin/v1/remindercustomactions/{id}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The factory check follows the awaited PUT.
            if (ExceptionFactory != null)
            {
                // The same name as the synchronous modify.
                Exception exception = ExceptionFactory("ModifyReminderCustomAction", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

    }
}

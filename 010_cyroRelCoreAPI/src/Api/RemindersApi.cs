/*
 * Wraps the reminder endpoints of the REST API in typed C# calls: create a reminder, read one by
 * numeric id or a list by item URI, and delete one by id or all of them for an item URI. Each
 * operation has four forms; the plain and Async methods only unwrap Data from their WithHttpInfo
 * counterparts, which build and send the request. Every WithHttpInfo method starts a fresh
 * RequestOptions from Configuration.DefaultHeaders, adds content negotiation headers, the
 * operation's parameters and whichever credentials Configuration holds, then sends through Client
 * or AsynchronousClient. The response then goes to ExceptionFactory, which may turn it into a
 * thrown exception. Configuration, both clients and the factory are set by the constructors and
 * shared by every call on the instance.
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
    public partial class RemindersApi : IRemindersApi
    {
        /// <summary>
        /// Initial value only: each constructor assigns Configuration.DefaultExceptionFactory
        /// through the ExceptionFactory property before any operation can run, so this delegate,
        /// which returns null for every name and response, is replaced at once.
        /// </summary>
        private cyroRel.Core.API.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="RemindersApi"/> class.
        /// </summary>
        public RemindersApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RemindersApi"/> class
        /// using a base path, merged over the global configuration.
        /// </summary>
        public RemindersApi(String basePath)
        {
            // The merge combines GlobalConfiguration.Instance with a new configuration whose only
            // set value is basePath. The parameterless constructor passes null here, so
            // MergeConfigurations alone decides which address that instance ends up with.
            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                new cyroRel.Core.API.Client.Configuration { BasePath = basePath }
            );
            // Synchronous and asynchronous traffic use two separate ApiClient objects. Both are
            // built from the merged BasePath rather than the raw basePath argument, so they agree
            // with what GetBasePath reports.
            this.Client = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            // Assigned through the property, so the setter stores the default factory in
            // _exceptionFactory; assign a different delegate after construction to change how
            // responses are turned into exceptions.
            this.ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RemindersApi"/> class
        /// using Configuration object, merged over the global configuration.
        /// </summary>
        public RemindersApi(cyroRel.Core.API.Client.Configuration configuration)
        {
            // Only null is rejected; any non-null Configuration, even one with no values set, is
            // accepted and merged.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // Unlike the base-path constructor, every setting of the caller's object takes part in
            // the merge, not just BasePath, and the result is a new object assigned to
            // Configuration.
            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                configuration
            );
            // As in the base-path constructor, two new ApiClient instances are pointed at the
            // merged BasePath. Each operation also passes this.Configuration to the client on
            // every call, so the configuration is consulted per request as well.
            this.Client = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            // Written without the this prefix, but it reaches the same ExceptionFactory property
            // and setter as the other constructors.
            ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RemindersApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        public RemindersApi(cyroRel.Core.API.Client.ISynchronousClient client, cyroRel.Core.API.Client.IAsynchronousClient asyncClient, cyroRel.Core.API.Client.IReadableConfiguration configuration)
        {
            // All three arguments are required, and the checks run before any member is assigned,
            // so a null argument stops construction with ArgumentNullException naming the missing
            // parameter.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The supplied clients are stored exactly as given; any implementations of
            // ISynchronousClient and IAsynchronousClient are accepted, and one object implementing
            // both may be passed for both arguments.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
            // The configuration is used directly, with no merge against
            // GlobalConfiguration.Instance, so global defaults have no effect on an instance built
            // this way.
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
        public String GetBasePath()
        {
            // Reads BasePath from the current Configuration, so assigning a new Configuration
            // through its setter changes the value reported here, while Client and
            // AsynchronousClient are not rebuilt.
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
            // The multicast check runs on every read, and each WithHttpInfo method reads this
            // property only after its request has completed. A combined delegate therefore makes
            // every operation throw InvalidOperationException after the server has already
            // received and acted on the request.
            get
            {
                // Example: assigning a + b, where both are ExceptionFactory delegates, gives an
                // invocation list of length 2 and trips this check; a single delegate has length 1
                // and passes; a null field skips the test and null is returned.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // The setter does no validation. Storing null turns off the response check in every
            // operation, and a multicast delegate is accepted here and only rejected later when
            // read.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// POST /api/v1/reminders
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public ReminderResultDTO CreateReminder(ReminderRequestDTO reminderRequestDTO, string xImpersonation = null, bool? summary = null)
        {
            // Blocks on the synchronous client and drops status code and headers, returning only
            // the deserialized body; call CreateReminderWithHttpInfo when those details are
            // needed.
            cyroRel.Core.API.Client.ApiResponse<ReminderResultDTO> localVarResponse = CreateReminderWithHttpInfo(reminderRequestDTO, xImpersonation, summary);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /api/v1/reminders
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.API.Client.ApiResponse<ReminderResultDTO> CreateReminderWithHttpInfo(ReminderRequestDTO reminderRequestDTO, string xImpersonation = null, bool? summary = null)
        {
            // A new RequestOptions per call keeps header, query and path values from carrying over
            // between requests; it is seeded with Configuration.DefaultHeaders.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // The POST carries reminderRequestDTO as a JSON body, so JSON is the only content type
            // offered to the selector.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // A null result from SelectHeaderContentType adds nothing, and a Content-Type already
            // present in HeaderParameters, for instance one carried in from the defaults, is kept
            // instead of being added a second time.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept follows the same rule: JSON is requested unless HeaderParameters already
            // holds an Accept value.
            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The DTO is attached unchanged as the request body; serialization is left to the
            // client, and a null DTO is not checked here.
            localVarRequestOptions.Data = reminderRequestDTO;
            // The impersonation header is added only for a non-null value; an empty string still
            // passes this test and is added.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // summary has three states: null leaves it out of the query string, while true or
            // false is added under the name summary.
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "summary", summary)); // query parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Each credential kind is tested on its own, in the order bearer token, API key,
                // basic login. A null or empty AccessToken skips this header; otherwise the token
                // is appended verbatim after the Bearer prefix.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key stored under the name key is sent in the query string rather than a
                // header, so it becomes part of the request URL; a missing or empty key adds
                // nothing.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are joined as Username:Password and Base64 encoded, so
                // Username u and Password p give the value Basic dTpw. Either part alone enters
                // this branch, and a null part concatenates as empty text, so a password of p with
                // no user name encodes :p.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<ReminderResultDTO>("/api/v1/reminders", localVarRequestOptions, this.Configuration);

            // With a null factory the method passes back whatever the client returned, with no
            // exception raised here whatever the status.
            if (this.ExceptionFactory != null)
            {
                // The operation name lets one factory tell operations apart; the async variant
                // reports the same name, so a factory cannot separate synchronous from
                // asynchronous calls by name.
                Exception _exception = this.ExceptionFactory("CreateReminder", localVarResponse);
                // A null result accepts the response; any other result is thrown and the response
                // object is not returned to the caller.
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// POST /api/v1/reminders
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<ReminderResultDTO> CreateReminderAsync(ReminderRequestDTO reminderRequestDTO, string xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // ConfigureAwait(false) lets the continuation run on any thread instead of the
            // captured synchronization context, which avoids a deadlock when a caller blocks on
            // this task from such a context.
            cyroRel.Core.API.Client.ApiResponse<ReminderResultDTO> localVarResponse = await CreateReminderWithHttpInfoAsync(reminderRequestDTO, xImpersonation, summary, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /api/v1/reminders
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<ReminderResultDTO>> CreateReminderWithHttpInfoAsync(ReminderRequestDTO reminderRequestDTO, string xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Request assembly matches CreateReminderWithHttpInfo step for step; a change to
            // headers, parameters or authentication has to be made in both methods for the two
            // forms to keep sending identical requests.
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

            // The body is the caller's DTO as passed; nothing here copies or validates it before
            // sending.
            localVarRequestOptions.Data = reminderRequestDTO;
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // As in the synchronous form, a null summary is left out of the query string entirely.
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "summary", summary)); // query parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Credentials are read from Configuration at call time, so a configuration change
                // between calls affects the next request.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key goes into the query string here as well, exactly as in the blocking
                // form.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Same Username:Password encoding as the synchronous form; if both are null or
                // empty, no basic header is added.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<ReminderResultDTO>("/api/v1/reminders", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The cancellation token reaches only the HTTP send; once the response has arrived,
            // this check runs regardless of cancellation.
            if (this.ExceptionFactory != null)
            {
                // Reported under the same name as the synchronous call.
                Exception _exception = this.ExceptionFactory("CreateReminder", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// DELETE /api/v1/reminders/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public bool DeleteReminderById(int id, string xImpersonation = null)
        {
            // The returned bool is the response body deserialized from JSON, not the HTTP status;
            // its meaning is set by the server.
            cyroRel.Core.API.Client.ApiResponse<bool> localVarResponse = DeleteReminderByIdWithHttpInfo(id, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// DELETE /api/v1/reminders/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.API.Client.ApiResponse<bool> DeleteReminderByIdWithHttpInfo(int id, string xImpersonation = null)
        {
            // A fresh options object per call, seeded with the default headers, as in every
            // operation of this class.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // The list is empty because this DELETE sends no body; Content-Type is then only added
            // if SelectHeaderContentType returns a value for an empty list.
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

            // The int id is converted to text and stored under the key id, matching the {id}
            // placeholder of the path template passed to Client.Delete. Zero and negative ids are
            // not rejected here and are sent as given.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            // Impersonation is optional and added only when non-null, the same as in the create
            // operation.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key authentication applies to deletes exactly as to reads and creates.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Delete<bool>("/api/v1/reminders/{id}", localVarRequestOptions, this.Configuration);

            // Skipped when ExceptionFactory is null; otherwise, since the getter runs here, a
            // multicast factory throws at this point after the DELETE has already been sent.
            if (this.ExceptionFactory != null)
            {
                // The name passed is DeleteReminderById, which the factory can use to describe
                // which operation failed.
                Exception _exception = this.ExceptionFactory("DeleteReminderById", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// DELETE /api/v1/reminders/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<bool> DeleteReminderByIdAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the WithHttpInfo form with the caller's token and returns only Data, the bool
            // from the response body.
            cyroRel.Core.API.Client.ApiResponse<bool> localVarResponse = await DeleteReminderByIdWithHttpInfoAsync(id, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// DELETE /api/v1/reminders/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<bool>> DeleteReminderByIdWithHttpInfoAsync(int id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Built the same way as the blocking DELETE; keep both in step when changing either.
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

            // The id placeholder is filled the same way as in the blocking delete.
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
            var localVarResponse = await this.AsynchronousClient.DeleteAsync<bool>("/api/v1/reminders/{id}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The response check matches the synchronous delete and reports the same operation
            // name.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("DeleteReminderById", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// DELETE /api/v1/reminders
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public bool DeleteRemindersByItemUri(string itemUri, string xImpersonation = null)
        {
            // Returns only the body's bool; the request is a DELETE on the collection path,
            // narrowed by the itemUri query value.
            cyroRel.Core.API.Client.ApiResponse<bool> localVarResponse = DeleteRemindersByItemUriWithHttpInfo(itemUri, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// DELETE /api/v1/reminders
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.API.Client.ApiResponse<bool> DeleteRemindersByItemUriWithHttpInfo(string itemUri, string xImpersonation = null)
        {
            // Options again start from the default headers; no body is attached, since this DELETE
            // has no Data.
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

            // itemUri is the only selector for this DELETE and travels as a query parameter. It is
            // not checked, so a null itemUri sends the DELETE to the collection path with no
            // itemUri at all, and the server alone decides what that removes.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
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
                // Same basic credential rule as every other operation here: either a user name or
                // a password is enough to add the header.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Delete<bool>("/api/v1/reminders", localVarRequestOptions, this.Configuration);

            // Without a factory, the response is passed back unchecked.
            if (this.ExceptionFactory != null)
            {
                // Named DeleteRemindersByItemUri in both the blocking and the async form.
                Exception _exception = this.ExceptionFactory("DeleteRemindersByItemUri", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// DELETE /api/v1/reminders
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<bool> DeleteRemindersByItemUriAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Returns Data from the awaited call; cancellation is passed through to the client.
            cyroRel.Core.API.Client.ApiResponse<bool> localVarResponse = await DeleteRemindersByItemUriWithHttpInfoAsync(itemUri, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// DELETE /api/v1/reminders
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<bool>> DeleteRemindersByItemUriWithHttpInfoAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Assembly matches DeleteRemindersByItemUriWithHttpInfo line for line, including the
            // empty content-type list.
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

            // A null itemUri is likewise dropped from the query string rather than rejected.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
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
            var localVarResponse = await this.AsynchronousClient.DeleteAsync<bool>("/api/v1/reminders", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The check runs after the awaited send, on the same thread pool continuation chosen
            // by ConfigureAwait(false).
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("DeleteRemindersByItemUri", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// GET /api/v1/reminders/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public ReminderResultDTO GetReminderById(int id, string xImpersonation = null, bool? summary = null)
        {
            // Returns only the reminder object; summary is forwarded untouched, so null leaves it
            // out of the request.
            cyroRel.Core.API.Client.ApiResponse<ReminderResultDTO> localVarResponse = GetReminderByIdWithHttpInfo(id, xImpersonation, summary);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /api/v1/reminders/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.API.Client.ApiResponse<ReminderResultDTO> GetReminderByIdWithHttpInfo(int id, string xImpersonation = null, bool? summary = null)
        {
            // A GET sends no body, so only Accept negotiation matters below; the content-type list
            // stays empty.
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

            // Two kinds of parameter meet here: id fills the path placeholder, while summary, if
            // given, goes into the query string.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // Only a non-null summary is added; with summary true the query carries summary set to
            // the formatted true value.
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "summary", summary)); // query parameter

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
            var localVarResponse = this.Client.Get<ReminderResultDTO>("/api/v1/reminders/{id}", localVarRequestOptions, this.Configuration);

            // When present, the factory sees the response before the caller does and may throw
            // instead of returning it.
            if (this.ExceptionFactory != null)
            {
                // Named GetReminderById, matching the method the caller invoked.
                Exception _exception = this.ExceptionFactory("GetReminderById", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// GET /api/v1/reminders/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<ReminderResultDTO> GetReminderByIdAsync(int id, string xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Unwraps Data from the awaited response; status and headers are discarded.
            cyroRel.Core.API.Client.ApiResponse<ReminderResultDTO> localVarResponse = await GetReminderByIdWithHttpInfoAsync(id, xImpersonation, summary, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /api/v1/reminders/{id}
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<ReminderResultDTO>> GetReminderByIdWithHttpInfoAsync(int id, string xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Same request shape as the blocking GetReminderByIdWithHttpInfo, sent through
            // AsynchronousClient.GetAsync with the caller's token.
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

            // The id is converted with ParameterToString before being stored, the same as in the
            // blocking read.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // Optional summary flag, omitted from the query when null.
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "summary", summary)); // query parameter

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
            var localVarResponse = await this.AsynchronousClient.GetAsync<ReminderResultDTO>("/api/v1/reminders/{id}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Reported as GetReminderById by both forms, so the factory's behaviour is identical
            // for blocking and awaited reads.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("GetReminderById", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// GET /api/v1/reminders
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public List<ReminderResultDTO> GetRemindersByItemUri(string itemUri, string xImpersonation = null, bool? summary = null)
        {
            // Returns the body deserialized as a list of reminders; whether an item without
            // reminders gives an empty list or null depends on what the server sends.
            cyroRel.Core.API.Client.ApiResponse<List<ReminderResultDTO>> localVarResponse = GetRemindersByItemUriWithHttpInfo(itemUri, xImpersonation, summary);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /api/v1/reminders
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.API.Client.ApiResponse<List<ReminderResultDTO>> GetRemindersByItemUriWithHttpInfo(string itemUri, string xImpersonation = null, bool? summary = null)
        {
            // Options are built fresh and seeded with the default headers, like every other
            // operation.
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

            // itemUri and summary both go into the query string, each added only when non-null;
            // itemUri is not required by this method, so omitting it sends an unfiltered GET to
            // the collection path.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "summary", summary)); // query parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // Up to two query values come from the caller and one more from the API key, all
                // held in the same QueryParameters collection.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<ReminderResultDTO>>("/api/v1/reminders", localVarRequestOptions, this.Configuration);

            // A null factory leaves the list response unchecked.
            if (this.ExceptionFactory != null)
            {
                // Named GetRemindersByItemUri for the factory.
                Exception _exception = this.ExceptionFactory("GetRemindersByItemUri", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// GET /api/v1/reminders
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<List<ReminderResultDTO>> GetRemindersByItemUriAsync(string itemUri, string xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Returns only the list from the awaited response.
            cyroRel.Core.API.Client.ApiResponse<List<ReminderResultDTO>> localVarResponse = await GetRemindersByItemUriWithHttpInfoAsync(itemUri, xImpersonation, summary, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// GET /api/v1/reminders
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<List<ReminderResultDTO>>> GetRemindersByItemUriWithHttpInfoAsync(string itemUri, string xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Identical in request shape to GetRemindersByItemUriWithHttpInfo; only the send step
            // differs.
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

            // Same null handling for itemUri as in the blocking form: left out, not rejected.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "summary", summary)); // query parameter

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
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<ReminderResultDTO>>("/api/v1/reminders", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The response reaches this check only after the awaited GET finishes; cancelling the
            // token before then ends the call before any check runs.
            if (this.ExceptionFactory != null)
            {
                // Reported under the same name as the synchronous list call.
                Exception _exception = this.ExceptionFactory("GetRemindersByItemUri", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full ApiResponse is returned, so callers of this form can read status code and
            // headers as well as the list.
            return localVarResponse;
        }

    }
}

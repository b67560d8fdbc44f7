/*
 * Wraps five admin reminder endpoints, each a POST, in four forms: a blocking call returning only
 * the data, a blocking call returning the full ApiResponse, and awaitable versions of both. The
 * data-only methods call their WithHttpInfo counterparts, which do all the work. Those methods
 * build RequestOptions from Configuration.DefaultHeaders, choose Content-Type and Accept, and
 * place each argument as a path, query, header or body value. They attach credentials from
 * Configuration, send through Client or AsynchronousClient, and pass the response to
 * ExceptionFactory, which can replace it with a thrown exception. Constructors fix where
 * Configuration and the two clients come from; every request reads those properties at call time.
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
    public partial class RemindersApi : IRemindersApi
    {
        /// <summary>
        /// Initial no-op factory that returns null, meaning no exception, for any operation; each
        /// constructor overwrites it with Configuration.DefaultExceptionFactory before a request
        /// can run.
        /// </summary>
        private cyroRel.Core.AdminAPI.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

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
                // Only BasePath is filled on the new Configuration; the rest of the resulting
                // settings come from how MergeConfigurations combines it with
                // GlobalConfiguration.Instance. A null basePath, as the parameterless constructor
                // passes, goes into the merge unchanged.
                this.Configuration = cyroRel.Core.AdminAPI.Client.Configuration.MergeConfigurations(
                    cyroRel.Core.AdminAPI.Client.GlobalConfiguration.Instance,
                    new cyroRel.Core.AdminAPI.Client.Configuration { BasePath = basePath }
                );
                // The clients take the merged BasePath once, here; assigning a different
                // Configuration later leaves them holding this value.
                this.Client = new cyroRel.Core.AdminAPI.Client.ApiClient(this.Configuration.BasePath);
                // ApiClient is assignable to both ISynchronousClient and IAsynchronousClient, yet
                // two separate instances are created, one for each property.
                this.AsynchronousClient = new cyroRel.Core.AdminAPI.Client.ApiClient(this.Configuration.BasePath);
                // Replaces the no-op field initializer, so responses are judged by
                // DefaultExceptionFactory unless the property is reassigned.
                this.ExceptionFactory = cyroRel.Core.AdminAPI.Client.Configuration.DefaultExceptionFactory;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="RemindersApi"/> class
            /// using Configuration object, merged over the global configuration.
            /// </summary>
            public RemindersApi(cyroRel.Core.AdminAPI.Client.Configuration configuration)
            {
                // Checked before merging, so a missing configuration fails with an
                // ArgumentNullException naming the parameter.
                if (configuration == null) throw new ArgumentNullException("configuration");

                // The caller's configuration is combined with the global instance rather than used
                // alone; the three-argument constructor below skips this merge.
                this.Configuration = cyroRel.Core.AdminAPI.Client.Configuration.MergeConfigurations(
                    cyroRel.Core.AdminAPI.Client.GlobalConfiguration.Instance,
                    configuration
                );
                this.Client = new cyroRel.Core.AdminAPI.Client.ApiClient(this.Configuration.BasePath);
                this.AsynchronousClient = new cyroRel.Core.AdminAPI.Client.ApiClient(this.Configuration.BasePath);
                ExceptionFactory = cyroRel.Core.AdminAPI.Client.Configuration.DefaultExceptionFactory;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="RemindersApi"/> class
            /// using a Configuration object and client instance.
            /// </summary>
            public RemindersApi(cyroRel.Core.AdminAPI.Client.ISynchronousClient client, cyroRel.Core.AdminAPI.Client.IAsynchronousClient asyncClient, cyroRel.Core.AdminAPI.Client.IReadableConfiguration configuration)
            {
                // The checks run in the order client, asyncClient, configuration; the first null
                // found decides which parameter name the exception carries.
                if (client == null) throw new ArgumentNullException("client");
                if (asyncClient == null) throw new ArgumentNullException("asyncClient");
                if (configuration == null) throw new ArgumentNullException("configuration");

                // Injected objects are stored as given, so a caller may pass one object for both
                // client roles, and this configuration bypasses GlobalConfiguration entirely.
                this.Client = client;
                this.AsynchronousClient = asyncClient;
                this.Configuration = configuration;
                // Even with injected clients the exception hook is reset to the default; assign
                // ExceptionFactory after construction to use another one.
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
                // Reads the current Configuration, which the setter can replace; after such a
                // replacement this value may differ from the base path the constructors gave the
                // clients.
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
                    // A delegate with more than one invocation target is refused, because calling
                    // it would return only the last target's exception; since the check runs on
                    // read, a combined delegate is stored without complaint and fails when a
                    // request next reads the property.
                    if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                    {
                        throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                    }
                    return _exceptionFactory;
                }
                // No validation on assignment; a null value is stored and turns off the
                // post-response check in all ten request methods.
                set { _exceptionFactory = value; }
            }
    
        /// <summary>
        /// POST /admin/v1/reminders/customaction/filtervalues
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public ReminderFilterValues AdminRemindersWithCustomActionFilterValues(string xImpersonation = null, ReminderFilter reminderFilter = null)
        {
            // Returns only the deserialized ReminderFilterValues; the WithHttpInfo variant is the
            // one to call when status code or headers matter.
            cyroRel.Core.AdminAPI.Client.ApiResponse<ReminderFilterValues> localVarResponse = AdminRemindersWithCustomActionFilterValuesWithHttpInfo(xImpersonation, reminderFilter);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/reminders/customaction/filtervalues
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<ReminderFilterValues> AdminRemindersWithCustomActionFilterValuesWithHttpInfo(string xImpersonation = null, ReminderFilter reminderFilter = null)
        {
            // A new RequestOptions for this request, started from Configuration.DefaultHeaders;
            // the steps below only add to it.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Both lists hold only JSON: the ReminderFilter is sent as a JSON body and JSON is
            // what the client asks for in return.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            // A null selection, or a Content-Type already in HeaderParameters, leaves the header
            // as it is; the selected type is added only to fill a gap.
            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The impersonation header is optional; a null argument adds nothing, while an empty
            // string is still sent as a header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The filter is the request body; the count and list endpoints below take the same
            // ReminderFilter type as their body.
            localVarRequestOptions.Data = reminderFilter;

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // The bearer token is attached whenever AccessToken is non-empty, whatever the
                // API-key and Basic checks below decide.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // GetApiKeyWithPrefix is called twice, once to test and once to add; the value
                // goes into the query string under the name key, so it becomes part of the request
                // URL.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Username and Password are joined with a colon before encoding; for Username
                // "ops" and Password null the encoded text is "ops:", since C# concatenates null
                // as empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<ReminderFilterValues>("/admin/v1/reminders/customaction/filtervalues", localVarRequestOptions, this.Configuration);

            // The hook sees the response before the caller does; a non-null return is thrown in
            // place of returning the response, and a null hook skips the check.
            if (this.ExceptionFactory != null)
            {
                // The first argument is the data-only method's name, which lets one shared factory
                // tell the endpoints apart.
                Exception _exception = this.ExceptionFactory("AdminRemindersWithCustomActionFilterValues", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Reaching this line means no exception was produced, so the whole ApiResponse, with
            // status, headers and Data, goes back to the caller.
            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/reminders/customaction/filtervalues
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<ReminderFilterValues> AdminRemindersWithCustomActionFilterValuesAsync(string xImpersonation = null, ReminderFilter reminderFilter = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // ConfigureAwait(false) avoids resuming on the caller's synchronization context;
            // cancellationToken is forwarded to the HTTP call.
            cyroRel.Core.AdminAPI.Client.ApiResponse<ReminderFilterValues> localVarResponse = await AdminRemindersWithCustomActionFilterValuesWithHttpInfoAsync(xImpersonation, reminderFilter, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/reminders/customaction/filtervalues
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<ReminderFilterValues>> AdminRemindersWithCustomActionFilterValuesWithHttpInfoAsync(string xImpersonation = null, ReminderFilter reminderFilter = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Mirrors the blocking variant step for step; only the awaited transport call and the
            // cancellation token differ.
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

            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // Same body as the blocking variant: the filter object, or null when none is given.
            localVarRequestOptions.Data = reminderFilter;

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
            var localVarResponse = await this.AsynchronousClient.PostAsync<ReminderFilterValues>("/admin/v1/reminders/customaction/filtervalues", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The operation name matches the blocking variant's, so a factory cannot tell sync and
            // async calls apart by this argument.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("AdminRemindersWithCustomActionFilterValues", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The completed task carries the full ApiResponse once the factory has produced no
            // exception.
            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/reminders/customaction/count
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public int AdminCountRemindersWithCustomAction(string xImpersonation = null, ReminderFilter reminderFilter = null)
        {
            // Only the int from Data is returned; the status code and headers are dropped.
            cyroRel.Core.AdminAPI.Client.ApiResponse<int> localVarResponse = AdminCountRemindersWithCustomActionWithHttpInfo(xImpersonation, reminderFilter);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/reminders/customaction/count
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<int> AdminCountRemindersWithCustomActionWithHttpInfo(string xImpersonation = null, ReminderFilter reminderFilter = null)
        {
            // Built like the filter-values request; only the path and the expected result type int
            // differ.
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

            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The same ReminderFilter shape as the filter-values and list endpoints is sent as the
            // body; a null argument leaves Data null.
            localVarRequestOptions.Data = reminderFilter;

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer, API key and Basic credentials are each tested on their own, so any
                // combination configured in Configuration is applied to the same request.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key joins QueryParameters, the same collection that carries ordinary query
                // arguments elsewhere in this class.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<int>("/admin/v1/reminders/customaction/count", localVarRequestOptions, this.Configuration);

            // Reaching the factory means the HTTP call returned a response object; whether that
            // response becomes an exception is left entirely to the factory.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("AdminCountRemindersWithCustomAction", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full ApiResponse<int> goes back, letting the caller read status and headers
            // beside the count.
            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/reminders/customaction/count
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<int> AdminCountRemindersWithCustomActionAsync(string xImpersonation = null, ReminderFilter reminderFilter = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the WithHttpInfo variant with the token and unwraps the int from Data.
            cyroRel.Core.AdminAPI.Client.ApiResponse<int> localVarResponse = await AdminCountRemindersWithCustomActionWithHttpInfoAsync(xImpersonation, reminderFilter, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/reminders/customaction/count
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<int>> AdminCountRemindersWithCustomActionWithHttpInfoAsync(string xImpersonation = null, ReminderFilter reminderFilter = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Same request shape as AdminCountRemindersWithCustomActionWithHttpInfo, sent through
            // AsynchronousClient.PostAsync.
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

            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The body is the filter, exactly as in the blocking variant.
            localVarRequestOptions.Data = reminderFilter;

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
            var localVarResponse = await this.AsynchronousClient.PostAsync<int>("/admin/v1/reminders/customaction/count", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // With a null ExceptionFactory this check is skipped and any response, whatever its
            // status, is returned.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("AdminCountRemindersWithCustomAction", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Handed back once no exception was produced.
            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/reminders/customaction/list
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public List<ReminderResultDTO> AdminListRemindersWithCustomAction(string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, ReminderFilter reminderFilter = null)
        {
            // Forwards all five arguments unchanged and returns the list from Data.
            cyroRel.Core.AdminAPI.Client.ApiResponse<List<ReminderResultDTO>> localVarResponse = AdminListRemindersWithCustomActionWithHttpInfo(xImpersonation, summary, pagesize, pagenum, reminderFilter);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/reminders/customaction/list
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<List<ReminderResultDTO>> AdminListRemindersWithCustomActionWithHttpInfo(string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, ReminderFilter reminderFilter = null)
        {
            // Starts this request's options from Configuration.DefaultHeaders, like every other
            // request here.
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

            // Impersonation is a header while the three paging values below are query entries;
            // each is added only when given.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // summary, pagesize and pagenum are nullable so each can be left out of the query
            // string; only non-null values are added.
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "summary", summary)); // query parameter
            // Example: pagesize 50 and pagenum 2 with summary null add two query entries, pagesize
            // and pagenum, and none for summary.
            if (pagesize != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "pagesize", pagesize)); // query parameter
            // No range check happens here; zero or negative page values are sent as given and left
            // to the server.
            if (pagenum != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "pagenum", pagenum)); // query parameter
            // Unlike the paging values, the filter goes in the body, so one request carries both.
            localVarRequestOptions.Data = reminderFilter;

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key lands in the same QueryParameters collection as pagesize and
                // pagenum.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // The Basic header is added for a non-empty Username or Password, as in every
                // request here.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<List<ReminderResultDTO>>("/admin/v1/reminders/customaction/list", localVarRequestOptions, this.Configuration);

            // The factory is asked about "AdminListRemindersWithCustomAction" before any of the
            // list reaches the caller.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("AdminListRemindersWithCustomAction", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The response's Data holds the List<ReminderResultDTO> the data-only method unwraps.
            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/reminders/customaction/list
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<List<ReminderResultDTO>> AdminListRemindersWithCustomActionAsync(string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, ReminderFilter reminderFilter = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // cancellationToken is the last parameter, after the filter, and is forwarded to
            // PostAsync.
            cyroRel.Core.AdminAPI.Client.ApiResponse<List<ReminderResultDTO>> localVarResponse = await AdminListRemindersWithCustomActionWithHttpInfoAsync(xImpersonation, summary, pagesize, pagenum, reminderFilter, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/reminders/customaction/list
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<List<ReminderResultDTO>>> AdminListRemindersWithCustomActionWithHttpInfoAsync(string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, ReminderFilter reminderFilter = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Same request shape as the blocking list call, including the optional paging query
            // entries.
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

            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // As in the blocking variant, a null summary, pagesize or pagenum adds no query entry.
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "summary", summary)); // query parameter
            if (pagesize != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "pagesize", pagesize)); // query parameter
            if (pagenum != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "pagenum", pagenum)); // query parameter
            // The filter becomes the body alongside the query values.
            localVarRequestOptions.Data = reminderFilter;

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
            var localVarResponse = await this.AsynchronousClient.PostAsync<List<ReminderResultDTO>>("/admin/v1/reminders/customaction/list", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Same operation name as the blocking variant is passed to the factory.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("AdminListRemindersWithCustomAction", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Returned once the factory has produced no exception.
            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/reminders/customaction/{actionId}/reset
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public int ResetReminderActionStateByActionId(string actionId, CustomActionStateDTO? actionStateOld = null, CustomActionStateDTO? actionStateNew = null, string xImpersonation = null)
        {
            // actionId is required and comes first; the two optional states and the impersonation
            // value follow it.
            cyroRel.Core.AdminAPI.Client.ApiResponse<int> localVarResponse = ResetReminderActionStateByActionIdWithHttpInfo(actionId, actionStateOld, actionStateNew, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/reminders/customaction/{actionId}/reset
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<int> ResetReminderActionStateByActionIdWithHttpInfo(string actionId, CustomActionStateDTO? actionStateOld = null, CustomActionStateDTO? actionStateNew = null, string xImpersonation = null)
        {
            // New options for this request; only path, query and header values are added, never a
            // body.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Empty because this request sets no body; the Content-Type step below then depends on
            // what SelectHeaderContentType returns for an empty array, and a null result adds no
            // header.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Accept is still set to JSON because the int result is read from the response.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // actionId fills the {actionId} placeholder in the path template and is added
            // unconditionally, since the path cannot be formed without it.
            localVarRequestOptions.PathParameters.Add("actionId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(actionId)); // path parameter
            // Both states are nullable enums and each is added only when it holds a value; passing
            // only actionStateOld sends one query entry.
            if (actionStateOld != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "actionStateOld", actionStateOld)); // query parameter
            if (actionStateNew != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "actionStateNew", actionStateNew)); // query parameter
            // The header comes after the path and query values; the order does not change the
            // request, since each addition goes to a different collection.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Same credential handling as the other reminder requests; the bearer token goes
                // into the Authorization header.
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
            var localVarResponse = this.Client.Post<int>("/admin/v1/reminders/customaction/{actionId}/reset", localVarRequestOptions, this.Configuration);

            // The template path with {actionId} is what the clients receive; PathParameters
            // carries the value that fills it.
            if (this.ExceptionFactory != null)
            {
                // Operation name "ResetReminderActionStateByActionId" identifies this endpoint to
                // the factory.
                Exception _exception = this.ExceptionFactory("ResetReminderActionStateByActionId", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The ApiResponse<int> is returned with its status and headers once no exception was
            // produced.
            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/reminders/customaction/{actionId}/reset
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<int> ResetReminderActionStateByActionIdAsync(string actionId, CustomActionStateDTO? actionStateOld = null, CustomActionStateDTO? actionStateNew = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the WithHttpInfo variant and unwraps the int from Data.
            cyroRel.Core.AdminAPI.Client.ApiResponse<int> localVarResponse = await ResetReminderActionStateByActionIdWithHttpInfoAsync(actionId, actionStateOld, actionStateNew, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/reminders/customaction/{actionId}/reset
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<int>> ResetReminderActionStateByActionIdWithHttpInfoAsync(string actionId, CustomActionStateDTO? actionStateOld = null, CustomActionStateDTO? actionStateNew = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Same request construction as the blocking reset-by-id call.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Empty for the same reason as in the blocking variant: no body is sent.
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

            // The path value is added unconditionally here too.
            localVarRequestOptions.PathParameters.Add("actionId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(actionId)); // path parameter
            if (actionStateOld != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "actionStateOld", actionStateOld)); // query parameter
            if (actionStateNew != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "actionStateNew", actionStateNew)); // query parameter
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
            var localVarResponse = await this.AsynchronousClient.PostAsync<int>("/admin/v1/reminders/customaction/{actionId}/reset", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Checked after the await, so exceptions from the factory surface when the returned
            // task completes.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("ResetReminderActionStateByActionId", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Returned once the factory has produced no exception.
            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/reminders/customaction/reset
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public int ResetReminderActionStateList(CustomActionStateDTO? actionState = null, List<int> reminderIDs = null, string xImpersonation = null)
        {
            // All three arguments are optional; with none given, the request has no actionState
            // query entry, no impersonation header and a null body.
            cyroRel.Core.AdminAPI.Client.ApiResponse<int> localVarResponse = ResetReminderActionStateListWithHttpInfo(actionState, reminderIDs, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/reminders/customaction/reset
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<int> ResetReminderActionStateListWithHttpInfo(CustomActionStateDTO? actionState = null, List<int> reminderIDs = null, string xImpersonation = null)
        {
            // New options for this request from Configuration.DefaultHeaders.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // JSON is listed as content type because the id list is sent as a JSON body.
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

            // The single actionState value goes in the query, added only when it holds a value.
            if (actionState != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "actionState", actionState)); // query parameter
            // The ids go into the body as given, including duplicates or an empty list; no check
            // is made here.
            localVarRequestOptions.Data = reminderIDs;
            // Impersonation is added after the body; the order does not matter because header and
            // body are separate parts of RequestOptions.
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
            var localVarResponse = this.Client.Post<int>("/admin/v1/reminders/customaction/reset", localVarRequestOptions, this.Configuration);

            // The factory receives this response under the name "ResetReminderActionStateList".
            if (this.ExceptionFactory != null)
            {
                // A non-null exception from the factory is thrown and the int result is never
                // returned.
                Exception _exception = this.ExceptionFactory("ResetReminderActionStateList", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full ApiResponse<int> goes back to the caller.
            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/reminders/customaction/reset
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<int> ResetReminderActionStateListAsync(CustomActionStateDTO? actionState = null, List<int> reminderIDs = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Awaits the WithHttpInfo variant with the token and returns the int from Data.
            cyroRel.Core.AdminAPI.Client.ApiResponse<int> localVarResponse = await ResetReminderActionStateListWithHttpInfoAsync(actionState, reminderIDs, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/reminders/customaction/reset
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<int>> ResetReminderActionStateListWithHttpInfoAsync(CustomActionStateDTO? actionState = null, List<int> reminderIDs = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Built like the blocking reset-list request, then sent through AsynchronousClient.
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

            if (actionState != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "actionState", actionState)); // query parameter
            // The id list is the body here as well.
            localVarRequestOptions.Data = reminderIDs;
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
            var localVarResponse = await this.AsynchronousClient.PostAsync<int>("/admin/v1/reminders/customaction/reset", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Same operation name as the blocking variant is passed to the factory.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("ResetReminderActionStateList", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Returned once the factory has produced no exception.
            return localVarResponse;
        }

    }
}

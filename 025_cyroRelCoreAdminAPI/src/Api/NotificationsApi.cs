/*
 * Sends an email request to the admin notifications endpoint and returns the Guid the server
 * answers with, in a blocking and an awaitable form. Each data-only method calls a WithHttpInfo
 * method that does the work. That method builds a RequestOptions from the configuration's default
 * headers and adds JSON content negotiation, the optional impersonation header, the body and
 * whatever credentials Configuration holds. It then posts through Client or AsynchronousClient.
 * ExceptionFactory inspects the response and may turn it into a thrown exception; otherwise the
 * wrapper unwraps Data. Constructors decide where Configuration and both clients come from, and
 * the request methods read those properties on every call.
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
    public partial class NotificationsApi : INotificationsApi
    {
        /// <summary>
        /// Starts as a delegate that returns null for any call, meaning no exception, so the field
        /// holds a callable value from the start; each of the constructors below replaces it with
        /// Configuration.DefaultExceptionFactory.
        /// </summary>
        private cyroRel.Core.AdminAPI.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationsApi"/> class.
        /// </summary>
        public NotificationsApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationsApi"/> class
        /// using a base path, merged over the global configuration.
        /// </summary>
        public NotificationsApi(String basePath)
            {
                // Only BasePath is set on the new Configuration; every other setting of the result
                // depends on how MergeConfigurations combines it with
                // GlobalConfiguration.Instance.
                this.Configuration = cyroRel.Core.AdminAPI.Client.Configuration.MergeConfigurations(
                    cyroRel.Core.AdminAPI.Client.GlobalConfiguration.Instance,
                    new cyroRel.Core.AdminAPI.Client.Configuration { BasePath = basePath }
                );
                // Two separate ApiClient objects are built from the merged base path, one per
                // client property; replacing Configuration later does not rebuild them.
                this.Client = new cyroRel.Core.AdminAPI.Client.ApiClient(this.Configuration.BasePath);
                this.AsynchronousClient = new cyroRel.Core.AdminAPI.Client.ApiClient(this.Configuration.BasePath);
                this.ExceptionFactory = cyroRel.Core.AdminAPI.Client.Configuration.DefaultExceptionFactory;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="NotificationsApi"/> class
            /// using Configuration object, merged over the global configuration.
            /// </summary>
            public NotificationsApi(cyroRel.Core.AdminAPI.Client.Configuration configuration)
            {
                // A null configuration is rejected here, before it could reach
                // MergeConfigurations.
                if (configuration == null) throw new ArgumentNullException("configuration");

                this.Configuration = cyroRel.Core.AdminAPI.Client.Configuration.MergeConfigurations(
                    cyroRel.Core.AdminAPI.Client.GlobalConfiguration.Instance,
                    configuration
                );
                this.Client = new cyroRel.Core.AdminAPI.Client.ApiClient(this.Configuration.BasePath);
                this.AsynchronousClient = new cyroRel.Core.AdminAPI.Client.ApiClient(this.Configuration.BasePath);
                ExceptionFactory = cyroRel.Core.AdminAPI.Client.Configuration.DefaultExceptionFactory;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="NotificationsApi"/> class
            /// using a Configuration object and client instance.
            /// </summary>
            public NotificationsApi(cyroRel.Core.AdminAPI.Client.ISynchronousClient client, cyroRel.Core.AdminAPI.Client.IAsynchronousClient asyncClient, cyroRel.Core.AdminAPI.Client.IReadableConfiguration configuration)
            {
                // All three dependencies are required, and unlike the other constructors no merge
                // with the global configuration happens, so the caller's configuration is used as
                // given.
                if (client == null) throw new ArgumentNullException("client");
                if (asyncClient == null) throw new ArgumentNullException("asyncClient");
                if (configuration == null) throw new ArgumentNullException("configuration");

                this.Client = client;
                this.AsynchronousClient = asyncClient;
                this.Configuration = configuration;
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
                    // Invoking a multicast delegate returns only the last target's result, so a
                    // combined factory would lose the earlier targets' exceptions; the getter
                    // throws InvalidOperationException instead, and since every request reads this
                    // property, a bad assignment fails on the next call.
                    if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                    {
                        throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                    }
                    return _exceptionFactory;
                }
                // Null is accepted and makes every request method skip the exception check.
                set { _exceptionFactory = value; }
            }
    
        /// <summary>
        /// POST /admin/v1/notifications/email
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public Guid SendEmail(string xImpersonation = null, SendEmailRequestDTO sendEmailRequestDTO = null)
        {
            // Only Data is returned; status code and headers stay inside the ApiResponse that
            // SendEmailWithHttpInfo gives back.
            cyroRel.Core.AdminAPI.Client.ApiResponse<Guid> localVarResponse = SendEmailWithHttpInfo(xImpersonation, sendEmailRequestDTO);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/notifications/email
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<Guid> SendEmailWithHttpInfo(string xImpersonation = null, SendEmailRequestDTO sendEmailRequestDTO = null)
        {
            // A new RequestOptions is built for each call from Configuration.DefaultHeaders; every
            // step below adds to this one object.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A Content-Type already present in HeaderParameters is kept; the selected value is
            // added only when there is none and the selection is not null.
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The impersonation header is sent only for a non-null argument; an empty string is
            // not null and is still sent.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The DTO becomes the request body; a null argument leaves Data null.
            localVarRequestOptions.Data = sendEmailRequestDTO;

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Attached as "Bearer " followed by the token whenever AccessToken is non-empty,
                // whatever the API-key and Basic checks below decide.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key, with any prefix GetApiKeyWithPrefix adds, goes into the query string as
                // parameter key, not into a header.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Username and Password are joined with a colon and Base64-encoded; C#
                // concatenates null as empty, so Username null with Password "pw" encodes ":pw".
                // The check passes when either part is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<Guid>("/admin/v1/notifications/email", localVarRequestOptions, this.Configuration);

            // The factory receives the operation name "SendEmail" and the raw response; a non-null
            // result is thrown, a null result lets the response return unchanged.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("SendEmail", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// POST /admin/v1/notifications/email
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<Guid> SendEmailAsync(string xImpersonation = null, SendEmailRequestDTO sendEmailRequestDTO = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // ConfigureAwait(false) lets the continuation run without returning to the caller's
            // synchronization context; cancellationToken is passed on to the HTTP call.
            cyroRel.Core.AdminAPI.Client.ApiResponse<Guid> localVarResponse = await SendEmailWithHttpInfoAsync(xImpersonation, sendEmailRequestDTO, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// POST /admin/v1/notifications/email
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<Guid>> SendEmailWithHttpInfoAsync(string xImpersonation = null, SendEmailRequestDTO sendEmailRequestDTO = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Builds the same request as SendEmailWithHttpInfo; the only difference is the awaited
            // PostAsync call, which also receives cancellationToken.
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
            localVarRequestOptions.Data = sendEmailRequestDTO;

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
            var localVarResponse = await this.AsynchronousClient.PostAsync<Guid>("/admin/v1/notifications/email", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("SendEmail", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

    }
}

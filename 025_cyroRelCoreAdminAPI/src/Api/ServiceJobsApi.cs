using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net;
using System.Net.Mime;
using System.ComponentModel.DataAnnotations;
using cyroRel.Core.AdminAPI.Client;
using cyroRel.Core.AdminAPI.Model;

namespace cyroRel.Core.AdminAPI.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class ServiceJobsApi : IServiceJobsApi
    {
        /// <summary>
        /// This starts as a factory that always returns null, meaning "never throw". Every
        /// constructor replaces it with Configuration.DefaultExceptionFactory, so this initial
        /// value is never in effect once construction finishes.
        /// </summary>
        private cyroRel.Core.AdminAPI.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceJobsApi"/> class
        /// using Configuration object
        /// </summary>
        public ServiceJobsApi() : this((string) null)
        {
        }



        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceJobsApi"/> class
        /// using Configuration object
        /// </summary>
        public ServiceJobsApi(String basePath)
        {
            // Only BasePath is set on the local configuration. Every other setting this instance
            // uses comes from the merge with GlobalConfiguration.Instance, which is passed first.
            this.Configuration = cyroRel.Core.AdminAPI.Client.Configuration.MergeConfigurations(
                cyroRel.Core.AdminAPI.Client.GlobalConfiguration.Instance,
                new cyroRel.Core.AdminAPI.Client.Configuration { BasePath = basePath }
            );
            // Blocking and asynchronous calls use two separate client objects. Both are built from
            // the merged base path, not from the raw argument.
            this.Client = new cyroRel.Core.AdminAPI.Client.ApiClient(this.Configuration.BasePath);
            // Same base path as the blocking client, so both forms of each call reach the same
            // server.
            this.AsynchronousClient = new cyroRel.Core.AdminAPI.Client.ApiClient(this.Configuration.BasePath);
            // This replaces the always-null field default, so each call consults the default
            // factory once its response arrives.
            this.ExceptionFactory = cyroRel.Core.AdminAPI.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceJobsApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public ServiceJobsApi(cyroRel.Core.AdminAPI.Client.ISynchronousClient client, cyroRel.Core.AdminAPI.Client.IAsynchronousClient asyncClient, cyroRel.Core.AdminAPI.Client.IReadableConfiguration configuration)
        {
            // All three arguments are required. A null fails here instead of at the first request.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The injected clients and configuration are used as given. Unlike the other
            // constructors, this one does no merge with GlobalConfiguration.Instance and does not
            // build clients from the base path.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
            this.Configuration = configuration;
            this.ExceptionFactory = cyroRel.Core.AdminAPI.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceJobsApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        public ServiceJobsApi(cyroRel.Core.AdminAPI.Client.Configuration configuration)
        {
            // A null configuration fails here, before the merge.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The caller's configuration is passed second in the merge, after the global instance.
            this.Configuration = cyroRel.Core.AdminAPI.Client.Configuration.MergeConfigurations(
                cyroRel.Core.AdminAPI.Client.GlobalConfiguration.Instance,
                configuration
            );
            // The clients are built from the merged base path, so a base path that only the global
            // instance supplies is still used.
            this.Client = new cyroRel.Core.AdminAPI.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.Core.AdminAPI.Client.ApiClient(this.Configuration.BasePath);
            // Same factory as the other constructors, so exception behaviour does not depend on
            // which constructor was used.
            this.ExceptionFactory = cyroRel.Core.AdminAPI.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets or sets the client for asynchronous API access.
        /// </summary>
        public cyroRel.Core.AdminAPI.Client.IAsynchronousClient AsynchronousClient { get; set; }
        /// <summary>
        /// Gets or sets the client for synchronous API access.
        /// </summary>
        public cyroRel.Core.AdminAPI.Client.ISynchronousClient Client { get; set; }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // This reads the current Configuration, which is settable. The clients keep the base
            // path they were built with, and each request also passes this.Configuration to the
            // client.
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public cyroRel.Core.AdminAPI.Client.IReadableConfiguration Configuration { get; set; }

        /// <summary>
        /// Provides a factory method hook for the creation of exceptions.
        /// </summary>
        public cyroRel.Core.AdminAPI.Client.ExceptionFactory ExceptionFactory
        {
            // Both the null test and the invocation in each call go through this getter, so the
            // multicast check applies at both points.
            get
            {
                // Invoking a multicast delegate returns only the last target's result, so
                // exceptions built by the earlier targets would be dropped. The getter refuses
                // such a delegate instead of picking one. The check runs on every read of the
                // property, and each call reads it twice after its response arrives.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    // InvalidOperationException, not ApiException, so callers can tell a setup
                    // error from a failed request.
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // Null is accepted, and each call then skips the exception step and returns the
            // response whatever its status code. A combined delegate is also accepted here, but
            // the next read of the property throws, and by then the request has already been sent.
            set { _exceptionFactory = value; }
        }



        /// <summary>
        /// Changes the status of a service job 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Impersonate the task with specified user </param>
        /// <returns>ServiceJobAction</returns>
        public ServiceJobAction AdminServiceJobsChangeStatus(string jobId, ServiceJobAction status, string xImpersonation = null)
        {
            // Only the body is returned; the status code and headers are dropped. Use the
            // WithHttpInfo form when they are needed.
            ApiResponse<ServiceJobAction> localVarResponse = AdminServiceJobsChangeStatusWithHttpInfo(jobId, status, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Changes the status of a service job 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Impersonate the task with specified user </param>
        /// <returns>ApiResponse (ServiceJobAction)</returns>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<ServiceJobAction> AdminServiceJobsChangeStatusWithHttpInfo(string jobId, ServiceJobAction status, string xImpersonation = null)
        {
            // verify the required parameter 'jobId' is set
            if (jobId == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'jobId' when calling ServiceJobsApi->AdminServiceJobsChangeStatus");

            // A new options object is built for each call and seeded from
            // Configuration.DefaultHeaders. The per-call headers and parameters below are added to
            // it afterwards.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // This call has no body, so no content types are listed. When the selector returns
            // null, no Content-Type header is added.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A Content-Type already present among the default headers is kept, not replaced by
            // the selected one.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // An Accept header from the default headers is likewise kept.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // jobId fills the {jobId} segment of the path. The null check above lets an empty
            // string through.
            localVarRequestOptions.PathParameters.Add("jobId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(jobId)); // path parameter
            // Unlike the optional filters on other calls, status has no null check and is always
            // added as a query parameter. This call changes state, yet it is sent as a GET.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "status", status));
            // Only null leaves the header out; an empty string is still sent as X-Impersonation.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (oauth2Authentication) required
            // oauth required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                // Only a non-empty token is sent. The bearer and basic branches are independent
                // and both add under the name "Authorization"; this one is added first.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }
            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key goes into the query string under the name "key", not into a header, so
                // it becomes part of the request URL. GetApiKeyWithPrefix is called twice: once
                // for the test and once for the value.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthentication) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are sent when either half is non-empty. A null half joins as
                // an empty string, so Username "u" with Password null encodes "u:", and Password
                // "p" with Username null encodes ":p". Both halves are read from Configuration on
                // every call, so a change there applies to the next request.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<ServiceJobAction>("/admin/v1/serviceJobs/status/{jobId}", localVarRequestOptions, this.Configuration);
            // ExceptionFactory is read through the property, so a multicast delegate assigned
            // after construction throws InvalidOperationException here, after the server has
            // already acted on the request.
            if (ExceptionFactory != null)
            {
                // The operation name lets one factory tell calls apart. It must stay in step with
                // the public method name.
                Exception exception = ExceptionFactory("AdminServiceJobsChangeStatus", localVarResponse);
                // A null result means the response is accepted, and it is returned as it is
                // whatever its status code.
                if (exception != null) throw exception;
            }

            // The whole ApiResponse is returned, so the WithHttpInfo caller sees the status code
            // and headers as well as Data.
            return localVarResponse;
        }

        /// <summary>
        /// Changes the status of a service job 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Impersonate the task with specified user  (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ServiceJobAction</returns>
        public async System.Threading.Tasks.Task<ServiceJobAction> AdminServiceJobsChangeStatusAsync(string jobId, ServiceJobAction status, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) means the continuation does not need the caller's
            // synchronization context, so a caller that blocks on this task does not deadlock
            // against it.
            var localVarResponse = await AdminServiceJobsChangeStatusWithHttpInfoAsync(jobId, status, xImpersonation,  cancellationToken).ConfigureAwait(false);
            // As in the blocking form, only Data reaches the caller.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Changes the status of a service job 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Impersonate the task with specified user  (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ServiceJobAction)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<ServiceJobAction>> AdminServiceJobsChangeStatusWithHttpInfoAsync(string jobId, ServiceJobAction status, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'jobId' is set
            if (jobId == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'jobId' when calling ServiceJobsApi->AdminServiceJobsChangeStatus");

            // Because this method is async, a null jobId above faults the returned task instead of
            // throwing at the call site.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Same rule as the blocking form: a Content-Type from the default headers wins.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            localVarRequestOptions.PathParameters.Add("jobId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(jobId)); // path parameter
            // status is always sent, with no null check, as in the blocking form.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "status", status));
            // An empty string still produces the header; only null omits it.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (oauth2Authentication) required
            // oauth required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                // Bearer is added before Basic, in the same order as the blocking form, so both
                // forms build the same headers.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }
            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key goes into the query string, as in the blocking form.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthentication) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // A null username or password joins as an empty string, as in the blocking form.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<ServiceJobAction>("/admin/v1/serviceJobs/status/{jobId}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The factory runs only after the awaited request completes. Cancellation is passed to
            // the client and is not checked again here.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("AdminServiceJobsChangeStatus", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response goes back so that the Data-only wrapper can take what it needs.
            return localVarResponse;
        }

        /// <summary>
        /// Creates a new service job 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="serviceJob">Service job json file info</param>
        /// <param name="xImpersonation">Impersonate the task with specified user </param>
        /// <returns>string</returns>
        public string AdminServiceJobsCreate(ServiceJob serviceJob, string xImpersonation = null)
        {
            // Create returns the server's answer as a plain string, with no parsing into a model.
            ApiResponse<string> localVarResponse = AdminServiceJobsCreateWithHttpInfo(serviceJob, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Creates a new service job 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="serviceJob">Service job json file info</param>
        /// <param name="xImpersonation">Impersonate the task with specified user </param>
        /// <returns>ApiResponse (string)</returns>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<string> AdminServiceJobsCreateWithHttpInfo(ServiceJob serviceJob, string xImpersonation = null)
        {
            // verify the required parameter 'serviceJob' is set
            if (serviceJob == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'serviceJob' when calling ServiceJobsApi->AdminServiceJobsCreate");

            // Options are seeded from the default headers, as in every other call.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Create sends a body, so JSON content types are listed. The selector picks one of
            // them unless a Content-Type is already in the default headers.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            // Create is the only call here that also accepts text/plain, and its result is typed
            // as a string.
            string[] _accepts = new string[] {
                "text/plain",
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // X-Impersonation is sent for any non-null value, including an empty string.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The job object becomes the request body. The null check above guarantees one is
            // present.
            localVarRequestOptions.Data = serviceJob;
            // authentication (oauth2Authentication) required
            // oauth required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }
            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthentication) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // The same either-half rule applies: "u" with a null password encodes "u:".
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Put<string>("/admin/v1/serviceJobs", localVarRequestOptions, this.Configuration);
            // The request above uses PUT on the collection path, and Update uses POST on that same
            // path, so only the verb tells creating from updating. Keep the two verbs in step with
            // the server.
            if (ExceptionFactory != null)
            {
                // The name passed is "AdminServiceJobsCreate" in both the blocking and async
                // forms, so a factory can treat them alike.
                Exception exception = ExceptionFactory("AdminServiceJobsCreate", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Creates a new service job 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="serviceJob">Service job json file info</param>
        /// <param name="xImpersonation">Impersonate the task with specified user  (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        public async System.Threading.Tasks.Task<string> AdminServiceJobsCreateAsync(ServiceJob serviceJob, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // The string result is passed on without changes.
            var localVarResponse = await AdminServiceJobsCreateWithHttpInfoAsync(serviceJob, xImpersonation,  cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Creates a new service job 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="serviceJob">Service job json file info</param>
        /// <param name="xImpersonation">Impersonate the task with specified user  (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (string)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<string>> AdminServiceJobsCreateWithHttpInfoAsync(ServiceJob serviceJob, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'serviceJob' is set
            if (serviceJob == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'serviceJob' when calling ServiceJobsApi->AdminServiceJobsCreate");

            // Like the blocking form, this runs only after serviceJob has been checked. A null
            // faults the returned task.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // The same content type list as the blocking form.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            // text/plain is accepted here too, so both forms negotiate the same way.
            string[] _accepts = new string[] {
                "text/plain",
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The body is the caller's job object, handed to the client as it is.
            localVarRequestOptions.Data = serviceJob;
            // authentication (oauth2Authentication) required
            // oauth required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }
            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key goes into the query string for this PUT as well.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthentication) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic is added after Bearer, in the same order as the blocking form.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.PutAsync<string>("/admin/v1/serviceJobs", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Checked only after the PUT completes, so by the time an exception is thrown the
            // server may already have created the job.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("AdminServiceJobsCreate", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Deletes a service job 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Impersonate the task with specified user </param>
        /// <returns>bool</returns>
        public bool AdminServiceJobsDelete(string jobId, string xImpersonation = null)
        {
            // The server's bool answer is returned as Data. Failures arrive as exceptions from the
            // factory, not as false.
            ApiResponse<bool> localVarResponse = AdminServiceJobsDeleteWithHttpInfo(jobId, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Deletes a service job 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Impersonate the task with specified user </param>
        /// <returns>ApiResponse (bool)</returns>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<bool> AdminServiceJobsDeleteWithHttpInfo(string jobId, string xImpersonation = null)
        {
            // verify the required parameter 'jobId' is set
            if (jobId == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'jobId' when calling ServiceJobsApi->AdminServiceJobsDelete");

            // Delete carries no body, so no content type is listed.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // An empty jobId passes the null check and yields the path "/admin/v1/serviceJobs/".
            localVarRequestOptions.PathParameters.Add("jobId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(jobId)); // path parameter
            // The impersonation header follows the same null-only rule.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (oauth2Authentication) required
            // oauth required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                // Only a non-empty token is sent.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }
            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key goes into the query string for DELETE as well.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthentication) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Either half being non-empty is enough to send Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Delete<bool>("/admin/v1/serviceJobs/{jobId}", localVarRequestOptions, this.Configuration);
            // The DELETE above has already run when the factory is consulted, so an exception here
            // does not mean nothing was deleted.
            if (ExceptionFactory != null)
            {
                // This name is shared with the async form.
                Exception exception = ExceptionFactory("AdminServiceJobsDelete", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response, including the bool Data, goes back to the caller.
            return localVarResponse;
        }

        /// <summary>
        /// Deletes a service job 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Impersonate the task with specified user  (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of bool</returns>
        public async System.Threading.Tasks.Task<bool> AdminServiceJobsDeleteAsync(string jobId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // Continues without the caller's context, like every async wrapper here.
            var localVarResponse = await AdminServiceJobsDeleteWithHttpInfoAsync(jobId, xImpersonation,  cancellationToken).ConfigureAwait(false);
            // Only the bool is passed on.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Deletes a service job 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Impersonate the task with specified user  (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<bool>> AdminServiceJobsDeleteWithHttpInfoAsync(string jobId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'jobId' is set
            if (jobId == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'jobId' when calling ServiceJobsApi->AdminServiceJobsDelete");

            // A null jobId has already faulted the task above. Setup from here on runs before the
            // first await.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The path template matches the blocking form, "/admin/v1/serviceJobs/{jobId}".
            localVarRequestOptions.PathParameters.Add("jobId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(jobId)); // path parameter
            // Same null-only rule for impersonation.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (oauth2Authentication) required
            // oauth required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }
            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthentication) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.DeleteAsync<bool>("/admin/v1/serviceJobs/{jobId}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // This is consulted only after the awaited DELETE completes.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("AdminServiceJobsDelete", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned for the Data-only wrapper.
            return localVarResponse;
        }

        /// <summary>
        /// Deletes a service job logs 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Impersonate the task with specified user </param>
        public void AdminServiceJobsDeleteLogs(string jobId, string xImpersonation = null)
        {
            // The response is dropped, so this call reports success only by not throwing. The
            // factory in the WithHttpInfo form is where failures become exceptions.
            AdminServiceJobsDeleteLogsWithHttpInfo(jobId, xImpersonation);
        }

        /// <summary>
        /// Deletes a service job logs 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Impersonate the task with specified user </param>
        /// <returns>ApiResponse</returns>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<Object> AdminServiceJobsDeleteLogsWithHttpInfo(string jobId, string xImpersonation = null)
        {
            // verify the required parameter 'jobId' is set
            if (jobId == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'jobId' when calling ServiceJobsApi->AdminServiceJobsDeleteLogs");

            // Seeded with the default headers like every other call.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body for this DELETE.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The logs path differs from the job path only in its "/logs" segment, so deleting a
            // job's logs and deleting the job itself stay separate calls.
            localVarRequestOptions.PathParameters.Add("jobId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(jobId)); // path parameter
            // An empty impersonation string is still sent.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (oauth2Authentication) required
            // oauth required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }
            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key goes into the query string here too.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthentication) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Either half being non-empty triggers Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Delete<Object>("/admin/v1/serviceJobs/logs/{jobId}", localVarRequestOptions, this.Configuration);
            // The response is typed Object because no body is expected. The factory still sees the
            // status.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("AdminServiceJobsDeleteLogs", localVarResponse);
                if (exception != null) throw exception;
            }

            // The WithHttpInfo form returns the response even though its Data carries nothing
            // typed.
            return localVarResponse;
        }

        /// <summary>
        /// Deletes a service job logs 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Impersonate the task with specified user  (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task</returns>
        public async System.Threading.Tasks.Task AdminServiceJobsDeleteLogsAsync(string jobId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // The response is awaited only to surface failures; nothing from it is returned.
            await AdminServiceJobsDeleteLogsWithHttpInfoAsync(jobId, xImpersonation,  cancellationToken).ConfigureAwait(false);

        }

        /// <summary>
        /// Deletes a service job logs 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Impersonate the task with specified user  (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<Object>> AdminServiceJobsDeleteLogsWithHttpInfoAsync(string jobId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'jobId' is set
            if (jobId == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'jobId' when calling ServiceJobsApi->AdminServiceJobsDeleteLogs");

            // A null jobId has already faulted the returned task.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The same logs path as the blocking form.
            localVarRequestOptions.PathParameters.Add("jobId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(jobId)); // path parameter
            // The null-only rule for impersonation applies here too.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (oauth2Authentication) required
            // oauth required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }
            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthentication) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.DeleteAsync<Object>("/admin/v1/serviceJobs/logs/{jobId}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Checked only after the awaited DELETE completes.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("AdminServiceJobsDeleteLogs", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned even though Data is untyped.
            return localVarResponse;
        }

        /// <summary>
        /// Get a service job with full details
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="jobClassTypeFilter">If specified, filters jobclasstype to either import (0) or export (1) (optional)</param>
        /// <param name="fetchRunning">Get jobs that are running only (actively running state) (optional)</param>
        /// <param name="fetchNonRunning">Get jobs that are non running only (inactive state) (optional)</param>
        /// <param name="fetchDetails">Includes full job settings if set to true (optional)</param>
        /// <param name="xImpersonation">Impersonate the task with specified user </param>
        /// <returns>ServiceJob</returns>
        public ServiceJob AdminServiceJobsGet(string jobId, ServiceJobClassType? jobClassTypeFilter = default(ServiceJobClassType?), bool? fetchRunning = default(bool?), bool? fetchNonRunning = default(bool?), bool? fetchDetails = default(bool?), string xImpersonation = null)
        {
            // The optional filters are passed through unchanged, so leaving them out here also
            // leaves them out of the request.
            ApiResponse<ServiceJob> localVarResponse = AdminServiceJobsGetWithHttpInfo(jobId, jobClassTypeFilter, fetchRunning, fetchNonRunning, fetchDetails, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get a service job with full details
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="jobClassTypeFilter">If specified, filters jobclasstype to either import (0) or export (1) (optional)</param>
        /// <param name="fetchRunning">Get jobs that are running only (actively running state) (optional)</param>
        /// <param name="fetchNonRunning">Get jobs that are non running only (inactive state) (optional)</param>
        /// <param name="fetchDetails">Includes full job settings if set to true (optional)</param>
        /// <param name="xImpersonation">Impersonate the task with specified user </param>
        /// <returns>ApiResponse (ServiceJob)</returns>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<ServiceJob> AdminServiceJobsGetWithHttpInfo(string jobId, ServiceJobClassType? jobClassTypeFilter = default(ServiceJobClassType?), bool? fetchRunning = default(bool?), bool? fetchNonRunning = default(bool?), bool? fetchDetails = default(bool?), string xImpersonation = null)
        {
            // verify the required parameter 'jobId' is set
            if (jobId == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'jobId' when calling ServiceJobsApi->AdminServiceJobsGet");

            // Options are seeded from the default headers before the filters are added.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // A GET with no body, so no content type is listed.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // jobId goes into the path, while the filters below go into the query string.
            localVarRequestOptions.PathParameters.Add("jobId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(jobId)); // path parameter
            // Each filter is added only when it has a value. A null filter leaves its name out of
            // the query entirely instead of sending an empty value.
            if (jobClassTypeFilter != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "jobClassTypeFilter", jobClassTypeFilter));
            // fetchRunning and fetchNonRunning are independent: either, both or neither may be
            // sent.
            if (fetchRunning != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "fetchRunning", fetchRunning));
            if (fetchNonRunning != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "fetchNonRunning", fetchNonRunning));
            // fetchDetails false is still sent. Only null leaves it out.
            if (fetchDetails != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "fetchDetails", fetchDetails));
            // Only null omits the impersonation header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (oauth2Authentication) required
            // oauth required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                // Only a non-empty token is sent.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }
            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key is a query parameter alongside the filters above.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthentication) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Either half being non-empty sends Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<ServiceJob>("/admin/v1/serviceJobs/{jobId}", localVarRequestOptions, this.Configuration);
            // The factory sees the response for "/admin/v1/serviceJobs/{jobId}".
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("AdminServiceJobsGet", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned to the caller.
            return localVarResponse;
        }

        /// <summary>
        /// Get a service job with full details
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="jobClassTypeFilter">If specified, filters jobclasstype to either import (0) or export (1) (optional)</param>
        /// <param name="fetchRunning">Get jobs that are running only (actively running state) (optional)</param>
        /// <param name="fetchNonRunning">Get jobs that are non running only (inactive state) (optional)</param>
        /// <param name="fetchDetails">Includes full job settings if set to true (optional)</param>
        /// <param name="xImpersonation">Impersonate the task with specified user  (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ServiceJob</returns>
        public async System.Threading.Tasks.Task<ServiceJob> AdminServiceJobsGetAsync(string jobId, ServiceJobClassType? jobClassTypeFilter = default(ServiceJobClassType?), bool? fetchRunning = default(bool?), bool? fetchNonRunning = default(bool?), bool? fetchDetails = default(bool?), string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // The filters are forwarded in the same order as in the blocking form.
            var localVarResponse = await AdminServiceJobsGetWithHttpInfoAsync(jobId, jobClassTypeFilter, fetchRunning, fetchNonRunning, fetchDetails, xImpersonation,  cancellationToken).ConfigureAwait(false);
            // Only the ServiceJob body reaches the caller.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Get a service job with full details
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="jobClassTypeFilter">If specified, filters jobclasstype to either import (0) or export (1) (optional)</param>
        /// <param name="fetchRunning">Get jobs that are running only (actively running state) (optional)</param>
        /// <param name="fetchNonRunning">Get jobs that are non running only (inactive state) (optional)</param>
        /// <param name="fetchDetails">Includes full job settings if set to true (optional)</param>
        /// <param name="xImpersonation">Impersonate the task with specified user  (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ServiceJob)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<ServiceJob>> AdminServiceJobsGetWithHttpInfoAsync(string jobId, ServiceJobClassType? jobClassTypeFilter = default(ServiceJobClassType?), bool? fetchRunning = default(bool?), bool? fetchNonRunning = default(bool?), bool? fetchDetails = default(bool?), string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'jobId' is set
            if (jobId == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'jobId' when calling ServiceJobsApi->AdminServiceJobsGet");

            // A null jobId has already faulted the task at this point.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Same path template as the blocking form.
            localVarRequestOptions.PathParameters.Add("jobId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(jobId)); // path parameter
            // Null filters are left out of the query, as in the blocking form.
            if (jobClassTypeFilter != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "jobClassTypeFilter", jobClassTypeFilter));
            // fetchRunning is sent whenever it has a value, whatever fetchNonRunning holds.
            if (fetchRunning != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "fetchRunning", fetchRunning));
            if (fetchNonRunning != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "fetchNonRunning", fetchNonRunning));
            // fetchDetails false is still sent.
            if (fetchDetails != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "fetchDetails", fetchDetails));
            // Only null omits the impersonation header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (oauth2Authentication) required
            // oauth required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }
            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthentication) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<ServiceJob>("/admin/v1/serviceJobs/{jobId}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Consulted only after the awaited GET completes.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("AdminServiceJobsGet", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned for the wrapper.
            return localVarResponse;
        }

        /// <summary>
        /// Get service job default settings 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="jobId">Service job identifier</param>
        /// <param name="xImpersonation">Impersonate the task with specified user </param>
        /// <returns>ServiceJobDefaults</returns>
        public ServiceJobDefaults AdminServiceJobsGetDefaults(string jobId, string xImpersonation = null)
        {
            // Only Data is kept from the response.
            ApiResponse<ServiceJobDefaults> localVarResponse = AdminServiceJobsGetDefaultsWithHttpInfo(jobId, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get service job default settings 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="jobId">Service job identifier</param>
        /// <param name="xImpersonation">Impersonate the task with specified user </param>
        /// <returns>ApiResponse (ServiceJobDefaults)</returns>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<ServiceJobDefaults> AdminServiceJobsGetDefaultsWithHttpInfo(string jobId, string xImpersonation = null)
        {
            // verify the required parameter 'jobId' is set
            if (jobId == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'jobId' when calling ServiceJobsApi->AdminServiceJobsGetDefaults");

            // Seeded from the default headers.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The defaults path puts a "/defaults" segment before the job id.
            localVarRequestOptions.PathParameters.Add("jobId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(jobId)); // path parameter
            // Only null omits the impersonation header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (oauth2Authentication) required
            // oauth required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }
            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthentication) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<ServiceJobDefaults>("/admin/v1/serviceJobs/defaults/{jobId}", localVarRequestOptions, this.Configuration);
            // Failures become exceptions only through the factory.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("AdminServiceJobsGetDefaults", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <summary>
        /// Get service job default settings 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="jobId">Service job identifier</param>
        /// <param name="xImpersonation">Impersonate the task with specified user  (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ServiceJobDefaults</returns>
        public async System.Threading.Tasks.Task<ServiceJobDefaults> AdminServiceJobsGetDefaultsAsync(string jobId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // Continues without the caller's context.
            var localVarResponse = await AdminServiceJobsGetDefaultsWithHttpInfoAsync(jobId, xImpersonation,  cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Get service job default settings 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="jobId">Service job identifier</param>
        /// <param name="xImpersonation">Impersonate the task with specified user  (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ServiceJobDefaults)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<ServiceJobDefaults>> AdminServiceJobsGetDefaultsWithHttpInfoAsync(string jobId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'jobId' is set
            if (jobId == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'jobId' when calling ServiceJobsApi->AdminServiceJobsGetDefaults");

            // A null jobId has already faulted the task.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Same defaults path as the blocking form.
            localVarRequestOptions.PathParameters.Add("jobId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(jobId)); // path parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (oauth2Authentication) required
            // oauth required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }
            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthentication) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<ServiceJobDefaults>("/admin/v1/serviceJobs/defaults/{jobId}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Checked after the awaited GET completes.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("AdminServiceJobsGetDefaults", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets specified service job progress information for an existing service job 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="jobClassType">For services that can be started as either an export or an import (i.e. iHub&#39;s File Transfer Service)specifies which mode to use when looking up the progress info. If unspecified, a configuration with \&quot;Autostart\&quot; checked is used. (optional)</param>
        /// <param name="xImpersonation">Impersonate the task with specified user </param>
        /// <returns>ServiceJobProgress</returns>
        public ServiceJobProgress AdminServiceJobsGetProgress(string jobId, ServiceJobClassType? jobClassType = default(ServiceJobClassType?), string xImpersonation = null)
        {
            // jobClassType is forwarded as given; null leaves it out of the request.
            ApiResponse<ServiceJobProgress> localVarResponse = AdminServiceJobsGetProgressWithHttpInfo(jobId, jobClassType, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets specified service job progress information for an existing service job 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="jobClassType">For services that can be started as either an export or an import (i.e. iHub&#39;s File Transfer Service)specifies which mode to use when looking up the progress info. If unspecified, a configuration with \&quot;Autostart\&quot; checked is used. (optional)</param>
        /// <param name="xImpersonation">Impersonate the task with specified user </param>
        /// <returns>ApiResponse (ServiceJobProgress)</returns>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<ServiceJobProgress> AdminServiceJobsGetProgressWithHttpInfo(string jobId, ServiceJobClassType? jobClassType = default(ServiceJobClassType?), string xImpersonation = null)
        {
            // verify the required parameter 'jobId' is set
            if (jobId == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'jobId' when calling ServiceJobsApi->AdminServiceJobsGetProgress");

            // Seeded from the default headers.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The progress path puts a "/progress" segment before the job id.
            localVarRequestOptions.PathParameters.Add("jobId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(jobId)); // path parameter
            // This query name is "jobClassType", not "jobClassTypeFilter" as on Get and List. The
            // two names are sent exactly as written and are not interchangeable.
            if (jobClassType != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "jobClassType", jobClassType));
            // Only null omits the impersonation header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (oauth2Authentication) required
            // oauth required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }
            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthentication) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<ServiceJobProgress>("/admin/v1/serviceJobs/progress/{jobId}", localVarRequestOptions, this.Configuration);
            // The factory sees the progress response under its own operation name.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("AdminServiceJobsGetProgress", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <summary>
        /// Gets specified service job progress information for an existing service job 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="jobClassType">For services that can be started as either an export or an import (i.e. iHub&#39;s File Transfer Service)specifies which mode to use when looking up the progress info. If unspecified, a configuration with \&quot;Autostart\&quot; checked is used. (optional)</param>
        /// <param name="xImpersonation">Impersonate the task with specified user  (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ServiceJobProgress</returns>
        public async System.Threading.Tasks.Task<ServiceJobProgress> AdminServiceJobsGetProgressAsync(string jobId, ServiceJobClassType? jobClassType = default(ServiceJobClassType?), string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // jobClassType is forwarded in the same position as in the blocking form.
            var localVarResponse = await AdminServiceJobsGetProgressWithHttpInfoAsync(jobId, jobClassType, xImpersonation,  cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Gets specified service job progress information for an existing service job 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="jobClassType">For services that can be started as either an export or an import (i.e. iHub&#39;s File Transfer Service)specifies which mode to use when looking up the progress info. If unspecified, a configuration with \&quot;Autostart\&quot; checked is used. (optional)</param>
        /// <param name="xImpersonation">Impersonate the task with specified user  (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ServiceJobProgress)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<ServiceJobProgress>> AdminServiceJobsGetProgressWithHttpInfoAsync(string jobId, ServiceJobClassType? jobClassType = default(ServiceJobClassType?), string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'jobId' is set
            if (jobId == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'jobId' when calling ServiceJobsApi->AdminServiceJobsGetProgress");

            // A null jobId has already faulted the task.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            localVarRequestOptions.PathParameters.Add("jobId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(jobId)); // path parameter
            // "jobClassType" is sent under the same name as in the blocking form, only when it has
            // a value.
            if (jobClassType != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "jobClassType", jobClassType));
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (oauth2Authentication) required
            // oauth required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }
            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthentication) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<ServiceJobProgress>("/admin/v1/serviceJobs/progress/{jobId}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Checked after the awaited GET completes.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("AdminServiceJobsGetProgress", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Initializes a new service job with its default settings for a given job type 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="targetClassTypeForSettings">If specified, initializes job settings for the given class type.  Only applicable for service native jobs that support multiple job class types such as File Transfer / ISH FTP. (optional)</param>
        /// <param name="xImpersonation">Impersonate the task with specified user </param>
        /// <param name="serviceJob"> (optional)</param>
        /// <returns>ServiceJob</returns>
        public ServiceJob AdminServiceJobsInitialize(ServiceJobClassType? targetClassTypeForSettings = default(ServiceJobClassType?), string xImpersonation = null, ServiceJob serviceJob = null)
        {
            // All three parameters are optional, so this can be called with none.
            ApiResponse<ServiceJob> localVarResponse = AdminServiceJobsInitializeWithHttpInfo(targetClassTypeForSettings, xImpersonation, serviceJob);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Initializes a new service job with its default settings for a given job type 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="targetClassTypeForSettings">If specified, initializes job settings for the given class type.  Only applicable for service native jobs that support multiple job class types such as File Transfer / ISH FTP. (optional)</param>
        /// <param name="xImpersonation">Impersonate the task with specified user </param>
        /// <param name="serviceJob"> (optional)</param>
        /// <returns>ApiResponse (ServiceJob)</returns>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<ServiceJob> AdminServiceJobsInitializeWithHttpInfo(ServiceJobClassType? targetClassTypeForSettings = default(ServiceJobClassType?), string xImpersonation = null, ServiceJob serviceJob = null)
        {
            // Initialize has no required parameter, so no null check comes first.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // JSON content types are listed because a job may be sent as the body.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The class type is sent only when it has a value.
            if (targetClassTypeForSettings != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "targetClassTypeForSettings", targetClassTypeForSettings));
            // Only null omits the impersonation header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // Unlike Create and Update, serviceJob is not checked and may be null when it is
            // assigned as the body.
            localVarRequestOptions.Data = serviceJob;
            // authentication (oauth2Authentication) required
            // oauth required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }
            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthentication) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Either half being non-empty sends Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<ServiceJob>("/admin/v1/serviceJobs/init", localVarRequestOptions, this.Configuration);
            // The POST to "/admin/v1/serviceJobs/init" has already run when the factory is
            // consulted.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("AdminServiceJobsInitialize", localVarResponse);
                if (exception != null) throw exception;
            }

            // The initialised ServiceJob comes back in Data.
            return localVarResponse;
        }

        /// <summary>
        /// Initializes a new service job with its default settings for a given job type 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="targetClassTypeForSettings">If specified, initializes job settings for the given class type.  Only applicable for service native jobs that support multiple job class types such as File Transfer / ISH FTP. (optional)</param>
        /// <param name="xImpersonation">Impersonate the task with specified user  (optional)</param>
        /// <param name="serviceJob"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ServiceJob</returns>
        public async System.Threading.Tasks.Task<ServiceJob> AdminServiceJobsInitializeAsync(ServiceJobClassType? targetClassTypeForSettings = default(ServiceJobClassType?), string xImpersonation = null, ServiceJob serviceJob = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // All optional arguments are forwarded in order.
            var localVarResponse = await AdminServiceJobsInitializeWithHttpInfoAsync(targetClassTypeForSettings, xImpersonation, serviceJob,  cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Initializes a new service job with its default settings for a given job type 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="targetClassTypeForSettings">If specified, initializes job settings for the given class type.  Only applicable for service native jobs that support multiple job class types such as File Transfer / ISH FTP. (optional)</param>
        /// <param name="xImpersonation">Impersonate the task with specified user  (optional)</param>
        /// <param name="serviceJob"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ServiceJob)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<ServiceJob>> AdminServiceJobsInitializeWithHttpInfoAsync(ServiceJobClassType? targetClassTypeForSettings = default(ServiceJobClassType?), string xImpersonation = null, ServiceJob serviceJob = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // No required parameter is checked, so setup starts immediately.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The class type is added only when it has a value.
            if (targetClassTypeForSettings != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "targetClassTypeForSettings", targetClassTypeForSettings));
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // A null serviceJob is assigned as the body here too, with no check.
            localVarRequestOptions.Data = serviceJob;
            // authentication (oauth2Authentication) required
            // oauth required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }
            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthentication) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<ServiceJob>("/admin/v1/serviceJobs/init", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Checked after the awaited POST completes.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("AdminServiceJobsInitialize", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <summary>
        /// Lists all service jobs for a given product and service (optional) filtered by specific criteria 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="product">Server product for service job filter (optional)</param>
        /// <param name="jobClassTypeFilter">If specified, filters jobclasstype to either import (0) or export (1) (optional)</param>
        /// <param name="fetchRunning">Get jobs that are running only (actively running state) (optional)</param>
        /// <param name="fetchNonRunning">Get jobs that are non running only (inactive state) (optional)</param>
        /// <param name="fetchDetails">Includes full job details if set to true (optional)</param>
        /// <param name="xImpersonation">Impersonate the task with specified user </param>
        /// <returns>List&lt;ServiceJob&gt;</returns>
        public List<ServiceJob> AdminServiceJobsList(ServiceJobProduct? product = default(ServiceJobProduct?), ServiceJobClassType? jobClassTypeFilter = default(ServiceJobClassType?), bool? fetchRunning = default(bool?), bool? fetchNonRunning = default(bool?), bool? fetchDetails = default(bool?), string xImpersonation = null)
        {
            // Every filter is optional. With none set, the request carries only the authentication
            // and impersonation values.
            ApiResponse<List<ServiceJob>> localVarResponse = AdminServiceJobsListWithHttpInfo(product, jobClassTypeFilter, fetchRunning, fetchNonRunning, fetchDetails, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Lists all service jobs for a given product and service (optional) filtered by specific criteria 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="product">Server product for service job filter (optional)</param>
        /// <param name="jobClassTypeFilter">If specified, filters jobclasstype to either import (0) or export (1) (optional)</param>
        /// <param name="fetchRunning">Get jobs that are running only (actively running state) (optional)</param>
        /// <param name="fetchNonRunning">Get jobs that are non running only (inactive state) (optional)</param>
        /// <param name="fetchDetails">Includes full job details if set to true (optional)</param>
        /// <param name="xImpersonation">Impersonate the task with specified user </param>
        /// <returns>ApiResponse (List&lt;ServiceJob&gt;)</returns>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<List<ServiceJob>> AdminServiceJobsListWithHttpInfo(ServiceJobProduct? product = default(ServiceJobProduct?), ServiceJobClassType? jobClassTypeFilter = default(ServiceJobClassType?), bool? fetchRunning = default(bool?), bool? fetchNonRunning = default(bool?), bool? fetchDetails = default(bool?), string xImpersonation = null)
        {
            // List has no path parameter and no required argument, so nothing is checked first.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // A GET with no body.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // product is added only when it has a value. Null leaves the list unfiltered by
            // product on the client side of the request.
            if (product != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "product", product));
            // The filter name here is "jobClassTypeFilter", the same as on Get.
            if (jobClassTypeFilter != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "jobClassTypeFilter", jobClassTypeFilter));
            // The running and non-running flags are independent; both may be sent.
            if (fetchRunning != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "fetchRunning", fetchRunning));
            if (fetchNonRunning != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "fetchNonRunning", fetchNonRunning));
            // fetchDetails false is still sent.
            if (fetchDetails != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "fetchDetails", fetchDetails));
            // Only null omits the impersonation header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (oauth2Authentication) required
            // oauth required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }
            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key joins the filters in the query string.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthentication) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<ServiceJob>>("/admin/v1/serviceJobs", localVarRequestOptions, this.Configuration);
            // The GET on the collection path has completed when the factory is consulted.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("AdminServiceJobsList", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response, with the list in Data, is returned.
            return localVarResponse;
        }

        /// <summary>
        /// Lists all service jobs for a given product and service (optional) filtered by specific criteria 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="product">Server product for service job filter (optional)</param>
        /// <param name="jobClassTypeFilter">If specified, filters jobclasstype to either import (0) or export (1) (optional)</param>
        /// <param name="fetchRunning">Get jobs that are running only (actively running state) (optional)</param>
        /// <param name="fetchNonRunning">Get jobs that are non running only (inactive state) (optional)</param>
        /// <param name="fetchDetails">Includes full job details if set to true (optional)</param>
        /// <param name="xImpersonation">Impersonate the task with specified user  (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;ServiceJob&gt;</returns>
        public async System.Threading.Tasks.Task<List<ServiceJob>> AdminServiceJobsListAsync(ServiceJobProduct? product = default(ServiceJobProduct?), ServiceJobClassType? jobClassTypeFilter = default(ServiceJobClassType?), bool? fetchRunning = default(bool?), bool? fetchNonRunning = default(bool?), bool? fetchDetails = default(bool?), string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // The filters are forwarded in the same order as in the blocking form.
            var localVarResponse = await AdminServiceJobsListWithHttpInfoAsync(product, jobClassTypeFilter, fetchRunning, fetchNonRunning, fetchDetails, xImpersonation,  cancellationToken).ConfigureAwait(false);
            // Only the list is passed on.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Lists all service jobs for a given product and service (optional) filtered by specific criteria 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="product">Server product for service job filter (optional)</param>
        /// <param name="jobClassTypeFilter">If specified, filters jobclasstype to either import (0) or export (1) (optional)</param>
        /// <param name="fetchRunning">Get jobs that are running only (actively running state) (optional)</param>
        /// <param name="fetchNonRunning">Get jobs that are non running only (inactive state) (optional)</param>
        /// <param name="fetchDetails">Includes full job details if set to true (optional)</param>
        /// <param name="xImpersonation">Impersonate the task with specified user  (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;ServiceJob&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<List<ServiceJob>>> AdminServiceJobsListWithHttpInfoAsync(ServiceJobProduct? product = default(ServiceJobProduct?), ServiceJobClassType? jobClassTypeFilter = default(ServiceJobClassType?), bool? fetchRunning = default(bool?), bool? fetchNonRunning = default(bool?), bool? fetchDetails = default(bool?), string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // No required argument, so setup starts immediately.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Null filters are left out of the query, as in the blocking form.
            if (product != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "product", product));
            // The same filter name as the blocking form.
            if (jobClassTypeFilter != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "jobClassTypeFilter", jobClassTypeFilter));
            if (fetchRunning != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "fetchRunning", fetchRunning));
            if (fetchNonRunning != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "fetchNonRunning", fetchNonRunning));
            if (fetchDetails != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "fetchDetails", fetchDetails));
            // Only null omits the impersonation header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // authentication (oauth2Authentication) required
            // oauth required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }
            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthentication) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.GetAsync<List<ServiceJob>>("/admin/v1/serviceJobs", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Checked after the awaited GET completes.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("AdminServiceJobsList", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <summary>
        /// Lists the service job logs 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Impersonate the task with specified user </param>
        /// <param name="summary">If true, specifies that counts is level of the log entry and description should be returned as summarized by Human.Summary. Otherwise, specifies the count per log entry and and description can be the stringify version of the log entry. (optional)</param>
        /// <param name="pagesize">The number of query results per page (optional)</param>
        /// <param name="pagenum">The page index to return</param>
        /// <param name="serviceJobFilterSort"> (optional)</param>
        /// <returns>ServiceJobLogEntries</returns>
        public ServiceJobLogEntries AdminServiceJobsListLogs(string jobId, string xImpersonation = null, bool? summary = default(bool?), int? pagesize = default(int?), int? pagenum = default(int?), ServiceJobFilterSort serviceJobFilterSort = null)
        {
            // pagenum is typed nullable like the other options, and null leaves it out.
            ApiResponse<ServiceJobLogEntries> localVarResponse = AdminServiceJobsListLogsWithHttpInfo(jobId, xImpersonation, summary, pagesize, pagenum, serviceJobFilterSort);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Lists the service job logs 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Impersonate the task with specified user </param>
        /// <param name="summary">If true, specifies that counts is level of the log entry and description should be returned as summarized by Human.Summary. Otherwise, specifies the count per log entry and and description can be the stringify version of the log entry. (optional)</param>
        /// <param name="pagesize">The number of query results per page (optional)</param>
        /// <param name="pagenum">The page index to return</param>
        /// <param name="serviceJobFilterSort"> (optional)</param>
        /// <returns>ApiResponse (ServiceJobLogEntries)</returns>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<ServiceJobLogEntries> AdminServiceJobsListLogsWithHttpInfo(string jobId, string xImpersonation = null, bool? summary = default(bool?), int? pagesize = default(int?), int? pagenum = default(int?), ServiceJobFilterSort serviceJobFilterSort = null)
        {
            // verify the required parameter 'jobId' is set
            if (jobId == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'jobId' when calling ServiceJobsApi->AdminServiceJobsListLogs");

            // Seeded from the default headers.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Listing logs sends a body, the filter and sort object, so JSON content types are
            // listed even though this call only reads.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // This path is shared with DeleteLogs; the two differ only in verb, POST here and
            // DELETE there.
            localVarRequestOptions.PathParameters.Add("jobId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(jobId)); // path parameter
            // The paging and summary names carry a leading "$", unlike every other query name
            // here, and must be sent exactly as written.
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            // pagesize is sent as given, with no range check here; zero or a negative value goes
            // to the server unchanged.
            if (pagesize != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "$pagesize", pagesize));
            // pagenum is added only when it has a value, as with pagesize.
            if (pagenum != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "$pagenum", pagenum));
            // Only null omits the impersonation header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The filter and sort object is the body and may be null, since no check guards it.
            localVarRequestOptions.Data = serviceJobFilterSort;
            // authentication (oauth2Authentication) required
            // oauth required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }
            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key joins the "$" parameters in the query string.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthentication) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Either half being non-empty sends Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<ServiceJobLogEntries>("/admin/v1/serviceJobs/logs/{jobId}", localVarRequestOptions, this.Configuration);
            // The POST has completed when the factory is consulted.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("AdminServiceJobsListLogs", localVarResponse);
                if (exception != null) throw exception;
            }

            // The log entries come back in Data.
            return localVarResponse;
        }

        /// <summary>
        /// Lists the service job logs 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Impersonate the task with specified user  (optional)</param>
        /// <param name="summary">If true, specifies that counts is level of the log entry and description should be returned as summarized by Human.Summary. Otherwise, specifies the count per log entry and and description can be the stringify version of the log entry. (optional)</param>
        /// <param name="pagesize">The number of query results per page (optional)</param>
        /// <param name="pagenum">The page index to return</param>
        /// <param name="serviceJobFilterSort"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ServiceJobLogEntries</returns>
        public async System.Threading.Tasks.Task<ServiceJobLogEntries> AdminServiceJobsListLogsAsync(string jobId, string xImpersonation = null, bool? summary = default(bool?), int? pagesize = default(int?), int? pagenum = default(int?), ServiceJobFilterSort serviceJobFilterSort = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // Paging and filter arguments are forwarded in the same order as in the blocking form.
            var localVarResponse = await AdminServiceJobsListLogsWithHttpInfoAsync(jobId, xImpersonation, summary, pagesize, pagenum, serviceJobFilterSort,  cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Lists the service job logs 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Impersonate the task with specified user  (optional)</param>
        /// <param name="summary">If true, specifies that counts is level of the log entry and description should be returned as summarized by Human.Summary. Otherwise, specifies the count per log entry and and description can be the stringify version of the log entry. (optional)</param>
        /// <param name="pagesize">The number of query results per page (optional)</param>
        /// <param name="pagenum">The page index to return</param>
        /// <param name="serviceJobFilterSort"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ServiceJobLogEntries)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<ServiceJobLogEntries>> AdminServiceJobsListLogsWithHttpInfoAsync(string jobId, string xImpersonation = null, bool? summary = default(bool?), int? pagesize = default(int?), int? pagenum = default(int?), ServiceJobFilterSort serviceJobFilterSort = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'jobId' is set
            if (jobId == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'jobId' when calling ServiceJobsApi->AdminServiceJobsListLogs");

            // A null jobId has already faulted the task.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            localVarRequestOptions.PathParameters.Add("jobId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(jobId)); // path parameter
            // The "$" prefixes match the blocking form exactly.
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            if (pagesize != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "$pagesize", pagesize));
            // pagenum is left out when null.
            if (pagenum != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "$pagenum", pagenum));
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The filter and sort body may be null here too.
            localVarRequestOptions.Data = serviceJobFilterSort;
            // authentication (oauth2Authentication) required
            // oauth required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }
            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthentication) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.PostAsync<ServiceJobLogEntries>("/admin/v1/serviceJobs/logs/{jobId}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Checked after the awaited POST completes.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("AdminServiceJobsListLogs", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Updates a service job 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="serviceJob">Service job json file info</param>
        /// <param name="xImpersonation">Impersonate the task with specified user </param>
        public void AdminServiceJobsUpdate(ServiceJob serviceJob, string xImpersonation = null)
        {
            // The response is dropped; success is reported only by not throwing.
            AdminServiceJobsUpdateWithHttpInfo(serviceJob, xImpersonation);
        }

        /// <summary>
        /// Updates a service job 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="serviceJob">Service job json file info</param>
        /// <param name="xImpersonation">Impersonate the task with specified user </param>
        /// <returns>ApiResponse</returns>
        public cyroRel.Core.AdminAPI.Client.ApiResponse<Object> AdminServiceJobsUpdateWithHttpInfo(ServiceJob serviceJob, string xImpersonation = null)
        {
            // verify the required parameter 'serviceJob' is set
            if (serviceJob == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'serviceJob' when calling ServiceJobsApi->AdminServiceJobsUpdate");

            // Seeded from the default headers.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // JSON content types are listed because the job travels as the body.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Only null omits the impersonation header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The job object is the body, and the null check above guarantees it.
            localVarRequestOptions.Data = serviceJob;
            // authentication (oauth2Authentication) required
            // oauth required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }
            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthentication) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Either half being non-empty sends Basic credentials.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<Object>("/admin/v1/serviceJobs", localVarRequestOptions, this.Configuration);
            // The POST on the collection path above updates, while Create uses PUT on that same
            // path, so the verb is what keeps the two apart.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("AdminServiceJobsUpdate", localVarResponse);
                if (exception != null) throw exception;
            }

            // The response is typed Object because no body is expected.
            return localVarResponse;
        }

        /// <summary>
        /// Updates a service job 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="serviceJob">Service job json file info</param>
        /// <param name="xImpersonation">Impersonate the task with specified user  (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task</returns>
        public async System.Threading.Tasks.Task AdminServiceJobsUpdateAsync(ServiceJob serviceJob, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // Awaited only so that failures surface; nothing is returned.
            await AdminServiceJobsUpdateWithHttpInfoAsync(serviceJob, xImpersonation,  cancellationToken).ConfigureAwait(false);

        }

        /// <summary>
        /// Updates a service job 
        /// </summary>
        /// <exception cref="cyroRel.Core.AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="serviceJob">Service job json file info</param>
        /// <param name="xImpersonation">Impersonate the task with specified user  (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Client.ApiResponse<Object>> AdminServiceJobsUpdateWithHttpInfoAsync(ServiceJob serviceJob, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'serviceJob' is set
            if (serviceJob == null)
                throw new cyroRel.Core.AdminAPI.Client.ApiException(400, "Missing required parameter 'serviceJob' when calling ServiceJobsApi->AdminServiceJobsUpdate");

            // A null serviceJob has already faulted the task.
            cyroRel.Core.AdminAPI.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.AdminAPI.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            string[] _accepts = new string[] {
                "application/json"
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The job object is the body, as in the blocking form.
            localVarRequestOptions.Data = serviceJob;
            // authentication (oauth2Authentication) required
            // oauth required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + Configuration.AccessToken);
            }
            // authentication (apiKeyAuthentication) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthentication) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.PostAsync<Object>("/admin/v1/serviceJobs", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Checked after the awaited POST completes, so the update may already be applied when
            // an exception is thrown.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("AdminServiceJobsUpdate", localVarResponse);
                if (exception != null) throw exception;
            }

            // The full response is returned even though Data is untyped.
            return localVarResponse;
        }

    }
}

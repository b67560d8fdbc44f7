using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using RestSharp;
using cyroRel.Core.AdminAPI.Client;
using cyroRel.Core.AdminAPI.Model;

namespace cyroRel.Core.AdminAPI.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class SettingsApi : ISettingsApi, ISettingsApiSync, Client.IApiAccessor, ISettingsApiAsync
    {
        /// <summary>
        /// Starts as a factory that never produces an exception; every constructor then replaces it
        /// with the default factory. Setting it to null later makes the calls below skip error
        /// mapping entirely and return whatever response came back.
        /// </summary>
        private ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsApi"/> class
        /// using Configuration.Default.ApiClient
        /// </summary>
        public SettingsApi() : this((string) null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsApi"/> class
        /// </summary>
        /// <param name="basePath">The target service's base path in URL format.</param>
        public SettingsApi(string basePath)
        {
            // The global settings are merged with one holding only the base path, so a null path
            // leaves the global base path in effect and everything else comes from the global
            // configuration.
            this.Configuration = cyroRel.Core.AdminAPI.Client.Configuration.MergeConfigurations(
                cyroRel.Core.AdminAPI.Client.GlobalConfiguration.Instance,
                new Client.Configuration {BasePath = basePath}
            );
            // Two separate client instances are created for the blocking and asynchronous calls,
            // both pointing at the merged base path rather than the raw argument.
            this.Client = new Client.ApiClient(Configuration.BasePath);
            this.AsynchronousClient = new Client.ApiClient(Configuration.BasePath);
            ExceptionFactory = cyroRel.Core.AdminAPI.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        public SettingsApi(Client.Configuration configuration)
        {
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The caller's configuration is merged over the global one, so values it leaves unset
            // fall back to the global settings; the object stored here is the merged result, not
            // the instance passed in.
            Configuration = cyroRel.Core.AdminAPI.Client.Configuration.MergeConfigurations(
                cyroRel.Core.AdminAPI.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new Client.ApiClient(Configuration.BasePath);
            this.AsynchronousClient = new Client.ApiClient(Configuration.BasePath);
            ExceptionFactory = cyroRel.Core.AdminAPI.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public SettingsApi(ISynchronousClient client, IAsynchronousClient asyncClient, IReadableConfiguration configuration)
        {
            // This constructor takes the clients and configuration as given, with no merge with
            // the global configuration, so anything not set on the passed configuration stays
            // unset.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            this.Client = client;
            this.AsynchronousClient = asyncClient;
            this.Configuration = configuration;
            // Error mapping is still the default factory even when custom clients are supplied;
            // replace it through the property if different exceptions are needed.
            this.ExceptionFactory = cyroRel.Core.AdminAPI.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets or sets the Asynchronous client.
        /// </summary>
        /// <value>The Asynchronous client.</value>
        public IAsynchronousClient AsynchronousClient { get; set; }

        /// <summary>
        /// Gets or sets the Configuration.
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
                // Only a single-target delegate is allowed: with several targets, invoking the
                // delegate would keep only the last exception returned, so the getter refuses
                // rather than silently drop the earlier ones. The check runs on every read, so
                // each API call below fails here if a combined delegate was assigned.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Gets the Synchronous client.
        /// </summary>
        /// <value>The Synchronous client.</value>
        public Client.ISynchronousClient Client { get; set; }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            return this.Configuration.BasePath;
        }
        
        /// <summary>
        /// Gets the DB setting by ID. 
        /// </summary>
        /// <exception cref="Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="archiveId">Identifier of an archive</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>DBSettingDTO</returns>
        public DBSettingDTO GetDb(int archiveId, string xImpersonation = null)
        {
            ApiResponse<DBSettingDTO> localVarResponse = GetDbWithHttpInfo(archiveId, xImpersonation);
            // Returns only the body; Data may be null when the server replies without one and the
            // exception factory did not treat that as an error.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets the DB setting by ID. 
        /// </summary>
        /// <exception cref="Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="archiveId">Identifier of an archive</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of DBSettingDTO</returns>
        public Client.ApiResponse<DBSettingDTO> GetDbWithHttpInfo(int archiveId, string xImpersonation = null)
        {
            // Default headers from the configuration seed the request, so a caller-configured
            // Content-Type or Accept wins over the values chosen below.
            Client.RequestOptions localVarRequestOptions = new Client.RequestOptions(this.Configuration.DefaultHeaders);

            // GET sends no body, so the list is empty and the selected content type may be null,
            // in which case no Content-Type header is added.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // The ContainsKey check keeps a Content-Type already present from the default headers
            // instead of overriding it.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                "application/json", 
                "application/json+hateoas"
            };

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Accept is only added when the default headers did not already supply one.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The name must match the {archiveId} placeholder in the request path below, or the
            // placeholder is not substituted.
            localVarRequestOptions.PathParameters.Add("archiveId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(archiveId)); // path parameter
            // A null impersonation value sends no header at all; an empty string is still sent.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (bearer) required
            // bearer required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer, API key and basic sign-in are each checked independently; every one that
                // is configured is applied to the same request.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (apikey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key travels as the "key" query parameter, with any configured prefix
                // already attached by GetApiKeyWithPrefix.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basic) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are sent as base64 of "username:password"; either part may be
                // empty, e.g. a password only gives ":secret" before encoding.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<DBSettingDTO>("/admin/v1/settings/db/{archiveId}", localVarRequestOptions, this.Configuration);
            // The factory decides from the raw response whether the call failed; when it returns
            // null the response is handed back unchanged, including its status code.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetDb", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The response carries the status code and headers alongside the deserialized setting,
            // unlike GetDb which returns only the data.
            return localVarResponse;
        }

        /// <summary>
        /// Gets the DB setting by ID. 
        /// </summary>
        /// <exception cref="Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="archiveId">Identifier of an archive</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of DBSettingDTO</returns>
        public async System.Threading.Tasks.Task<DBSettingDTO> GetDbAsync(int archiveId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(false) avoids resuming on the caller's synchronization context, so
            // blocking on this task from a UI thread does not deadlock here.
            ApiResponse<DBSettingDTO> localVarResponse = await GetDbWithHttpInfoAsync(archiveId, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Gets the DB setting by ID. 
        /// </summary>
        /// <exception cref="Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="archiveId">Identifier of an archive</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ApiResponse (DBSettingDTO)</returns>
        public async System.Threading.Tasks.Task<Client.ApiResponse<DBSettingDTO>> GetDbWithHttpInfoAsync(int archiveId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // Builds the same request as the blocking form; the two must be kept identical so both
            // paths send the same headers and sign-in data.
            Client.RequestOptions localVarRequestOptions = new Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                "application/json", 
                "application/json+hateoas"
            };

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            localVarRequestOptions.PathParameters.Add("archiveId", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(archiveId)); // path parameter
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (bearer) required
            // bearer required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (apikey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basic) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<DBSettingDTO>("/admin/v1/settings/db/{archiveId}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);
            if (ExceptionFactory != null)
            {
                // The operation name passed to the factory is the same for the blocking and
                // asynchronous forms, so error messages do not tell them apart.
                Exception _exception = ExceptionFactory("GetDb", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets the default DB setting. 
        /// </summary>
        /// <exception cref="Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>DBSettingDTO</returns>
        public DBSettingDTO GetDbDefault(string xImpersonation = null)
        {
            ApiResponse<DBSettingDTO> localVarResponse = GetDbDefaultWithHttpInfo(xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets the default DB setting. 
        /// </summary>
        /// <exception cref="Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of DBSettingDTO</returns>
        public Client.ApiResponse<DBSettingDTO> GetDbDefaultWithHttpInfo(string xImpersonation = null)
        {
            Client.RequestOptions localVarRequestOptions = new Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                "application/json", 
                "application/json+hateoas"
            };

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The default setting needs no archive identifier, so only the optional impersonation
            // header varies between calls.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (bearer) required
            // bearer required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (apikey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basic) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<DBSettingDTO>("/admin/v1/settings/db/default", localVarRequestOptions, this.Configuration);
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetDbDefault", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets the default DB setting. 
        /// </summary>
        /// <exception cref="Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of DBSettingDTO</returns>
        public async System.Threading.Tasks.Task<DBSettingDTO> GetDbDefaultAsync(string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            ApiResponse<DBSettingDTO> localVarResponse = await GetDbDefaultWithHttpInfoAsync(xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Gets the default DB setting. 
        /// </summary>
        /// <exception cref="Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ApiResponse (DBSettingDTO)</returns>
        public async System.Threading.Tasks.Task<Client.ApiResponse<DBSettingDTO>> GetDbDefaultWithHttpInfoAsync(string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            Client.RequestOptions localVarRequestOptions = new Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                "application/json", 
                "application/json+hateoas"
            };

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (bearer) required
            // bearer required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (apikey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basic) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<DBSettingDTO>("/admin/v1/settings/db/default", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetDbDefault", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets the DB settings. 
        /// </summary>
        /// <exception cref="Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="includeAll">If set to true, all the settings, including non activated ones will be returned (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>List&lt;DBSettingDTO&gt;</returns>
        public List<DBSettingDTO> ListDb(bool? includeAll = default(bool?), string xImpersonation = null)
        {
            ApiResponse<List<DBSettingDTO>> localVarResponse = ListDbWithHttpInfo(includeAll, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets the DB settings. 
        /// </summary>
        /// <exception cref="Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="includeAll">If set to true, all the settings, including non activated ones will be returned (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of List&lt;DBSettingDTO&gt;</returns>
        public Client.ApiResponse<List<DBSettingDTO>> ListDbWithHttpInfo(bool? includeAll = default(bool?), string xImpersonation = null)
        {
            Client.RequestOptions localVarRequestOptions = new Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                "application/json", 
                "application/json+hateoas"
            };

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // includeAll is sent as a request header, not a query parameter; leaving it null omits
            // it and the server's own default applies.
            if (includeAll != null)
            {
                // ParameterToString converts the boolean to its text form for the header value.
                localVarRequestOptions.HeaderParameters.Add("includeAll", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(includeAll)); // header parameter
            }
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (bearer) required
            // bearer required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (apikey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basic) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<DBSettingDTO>>("/admin/v1/settings/db", localVarRequestOptions, this.Configuration);
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("ListDb", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets the DB settings. 
        /// </summary>
        /// <exception cref="Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="includeAll">If set to true, all the settings, including non activated ones will be returned (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of List&lt;DBSettingDTO&gt;</returns>
        public async System.Threading.Tasks.Task<List<DBSettingDTO>> ListDbAsync(bool? includeAll = default(bool?), string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            ApiResponse<List<DBSettingDTO>> localVarResponse = await ListDbWithHttpInfoAsync(includeAll, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Gets the DB settings. 
        /// </summary>
        /// <exception cref="Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="includeAll">If set to true, all the settings, including non activated ones will be returned (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;DBSettingDTO&gt;)</returns>
        public async System.Threading.Tasks.Task<Client.ApiResponse<List<DBSettingDTO>>> ListDbWithHttpInfoAsync(bool? includeAll = default(bool?), string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            Client.RequestOptions localVarRequestOptions = new Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                "application/json", 
                "application/json+hateoas"
            };

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            if (includeAll != null)
            {
                localVarRequestOptions.HeaderParameters.Add("includeAll", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(includeAll)); // header parameter
            }
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (bearer) required
            // bearer required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (apikey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basic) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<DBSettingDTO>>("/admin/v1/settings/db", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("ListDb", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Reloads the archive pool based on the database settings. 
        /// </summary>
        /// <exception cref="Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Optional - the identifier of an archive settings to reload</param>
        /// <param name="waitForReload"> (optional, default to false)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ReloadResult</returns>
        public ReloadResult ReloadArchives(Guid? id = default(Guid?), bool? waitForReload = default(bool?), string xImpersonation = null)
        {
            // Reload is issued as a GET, so the call shape matches the read operations even though
            // it asks the server to act.
            ApiResponse<ReloadResult> localVarResponse = ReloadArchivesWithHttpInfo(id, waitForReload, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Reloads the archive pool based on the database settings. 
        /// </summary>
        /// <exception cref="Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Optional - the identifier of an archive settings to reload</param>
        /// <param name="waitForReload"> (optional, default to false)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of ReloadResult</returns>
        public Client.ApiResponse<ReloadResult> ReloadArchivesWithHttpInfo(Guid? id = default(Guid?), bool? waitForReload = default(bool?), string xImpersonation = null)
        {
            Client.RequestOptions localVarRequestOptions = new Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                "application/json", 
                "application/json+hateoas"
            };

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // With no id the request omits the parameter, which per the documented parameter means
            // no single archive setting is targeted.
            if (id != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "id", id)); // query parameter
            }
            // waitForReload is only sent when given; the documented default of false then applies
            // on the server side.
            if (waitForReload != null)
            {
                // Both reload options go in the query string, unlike includeAll on the listing
                // call, which goes in a header.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "waitForReload", waitForReload)); // query parameter
            }
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (bearer) required
            // bearer required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (apikey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basic) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<ReloadResult>("/admin/v1/settings/db/reload", localVarRequestOptions, this.Configuration);
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("ReloadArchives", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Reloads the archive pool based on the database settings. 
        /// </summary>
        /// <exception cref="Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Optional - the identifier of an archive settings to reload</param>
        /// <param name="waitForReload"> (optional, default to false)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ReloadResult</returns>
        public async System.Threading.Tasks.Task<ReloadResult> ReloadArchivesAsync(Guid? id = default(Guid?), bool? waitForReload = default(bool?), string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            ApiResponse<ReloadResult> localVarResponse = await ReloadArchivesWithHttpInfoAsync(id, waitForReload, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Reloads the archive pool based on the database settings. 
        /// </summary>
        /// <exception cref="Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Optional - the identifier of an archive settings to reload</param>
        /// <param name="waitForReload"> (optional, default to false)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Token that enables callers to cancel the request.</param>
        /// <returns>Task of ApiResponse (ReloadResult)</returns>
        public async System.Threading.Tasks.Task<Client.ApiResponse<ReloadResult>> ReloadArchivesWithHttpInfoAsync(Guid? id = default(Guid?), bool? waitForReload = default(bool?), string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            Client.RequestOptions localVarRequestOptions = new Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                "application/json", 
                "application/json+hateoas"
            };

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.AdminAPI.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            if (id != null)
            {
                // Query parameters are added in the same order as the blocking form, so both forms
                // produce the same request URL.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "id", id)); // query parameter
            }
            if (waitForReload != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "waitForReload", waitForReload)); // query parameter
            }
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (bearer) required
            // bearer required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (apikey) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.AdminAPI.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basic) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.AdminAPI.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<ReloadResult>("/admin/v1/settings/db/reload", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("ReloadArchives", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

    }
}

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
    public class RightsApi : IRightsApi, IRightsApiSync, cyroRel.Core.API.Client.IApiAccessor, IRightsApiAsync
    {
        /// <summary>
        /// Until a constructor replaces it, this factory returns null for every response, so no
        /// response is ever turned into an exception.
        /// </summary>
        private cyroRel.Core.API.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="RightsApi"/> class
        /// using Configuration.Default.BasePath for the API endpoint.
        /// </summary>
        public RightsApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RightsApi"/> class
        /// using Configuration.Default.BasePath for the API endpoint and the value of the apikey (api_key_v3) header value.
        /// </summary>
        /// <param name="basePath">The target service's base path in URL format.</param>
        /// <exception cref="ApiException"></exception>
        public RightsApi(String basePath)
        {
            // The instance configuration carries only BasePath. Every other setting, such as
            // headers, token, key and credentials, can only come from GlobalConfiguration.Instance
            // through the merge.
            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                new cyroRel.Core.API.Client.Configuration { BasePath = basePath }
            );
            // The synchronous and asynchronous clients are separate objects built from the same
            // merged base path. Replacing one through its property leaves the other pointing where
            // it did.
            this.Client = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RightsApi"/> class
        /// using a Configuration object and the value of the apikey (api_key_v3) header value..
        /// </summary>
        /// <param name="configuration">An instance of Configuration.</param>
        /// <returns></returns>
        public RightsApi(cyroRel.Core.API.Client.Configuration configuration)
        {
            // This check runs before the merge, so a null configuration fails with
            // ArgumentNullException rather than somewhere inside MergeConfigurations.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The caller's configuration is merged over the global instance, unlike the
            // injected-client constructor, which uses its configuration as given.
            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(cyroRel.Core.API.Client.GlobalConfiguration.Instance, configuration);
            this.Client = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RightsApi"/> class
        /// using a Configuration object and the value of the apikey (api_key_v3) header value..
        /// </summary>
        /// <param name="client">An instance of ISynchronousClient.</param>
        /// <param name="asyncClient">An instance of IAsynchronousClient.</param>
        /// <param name="configuration">An instance of IReadableConfiguration.</param>
        /// <returns></returns>
        public RightsApi(cyroRel.Core.API.Client.ISynchronousClient client, cyroRel.Core.API.Client.IAsynchronousClient asyncClient, cyroRel.Core.API.Client.IReadableConfiguration configuration)
        {
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // Injected clients and configuration are stored as they are. No merge with
            // GlobalConfiguration.Instance happens on this path.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
            this.Configuration = configuration;
            this.ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Gets the Asynchronous Client
        /// </summary>
        /// <value>An instance of the IAsynchronousClient</value>
        public cyroRel.Core.API.Client.IAsynchronousClient AsynchronousClient { get; set; }

        /// <summary>
        /// Gets the synchronous client
        /// </summary>
        /// <value>An instance of the ISynchronousClient</value>
        public cyroRel.Core.API.Client.ISynchronousClient Client { get; set; }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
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
            get
            {
                // A multicast delegate would give only the last handler's result, so it is
                // refused. The check runs on read, not on set: assigning one succeeds, and the
                // next API call throws InvalidOperationException.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Gets the security on a given item Retrieves the rights applied on a given item. .
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The security item URI</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>List&lt;ItemRightDTO&gt;</returns>
        public List<ItemRightDTO> GetSecurityItem(string itemUri, string xImpersonation = null)
        {
            // Only Data is returned. Status code and headers are available only through the
            // WithHttpInfo variant.
            cyroRel.Core.API.Client.ApiResponse<List<ItemRightDTO>> localVarResponse = GetSecurityItemWithHttpInfo(itemUri, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets the security on a given item Retrieves the rights applied on a given item. .
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The security item URI</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of List&lt;ItemRightDTO&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse<List<ItemRightDTO>> GetSecurityItemWithHttpInfo(string itemUri, string xImpersonation = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling RightsApi->GetSecurityItem");

            // The request starts from the configured default headers. The ContainsKey checks below
            // then leave a Content-Type or Accept already set there untouched.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // A GET sends no body, so no content types are offered. Whether a Content-Type header
            // is added depends on what SelectHeaderContentType returns for an empty list.
            String[] localVarHttpContentTypes = new String[] {
                };

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "application/json"
                };

            // to determine the Content-Type header
            var localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);
            // A default Content-Type header takes precedence over the selected one.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            var localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            // An Accept header from the default headers takes precedence over application/json.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // itemUri travels in the query string, not the path. The null check above does not
            // reject an empty string, which is sent as is.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            // The header is added only for a non-null value. An empty string is still sent as an
            // empty X-Impersonation header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation, null)); // header parameter
            // authentication (oauth2_implicit) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer, API key and basic authentication are each applied whenever their
                // settings are non-empty. Nothing here picks just one, so a configuration holding
                // both a token and credentials sends more than one Authorization value.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (api_key_v3) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key is sent as the "key" query parameter, so it becomes part of the request
                // URL rather than a header.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (is_cyrorel_identity_auth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // A non-empty username or password is enough to send basic authentication. A null
                // part concatenates as empty: username "a" with a null password encodes "a:".
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<ItemRightDTO>>("/api/v1/rights/item", localVarRequestOptions, this.Configuration);
            // Every response, successful or not, passes through the factory. Errors reach the
            // caller only if the factory returns an exception; with a null factory the raw
            // response is returned whatever its status.
            if (ExceptionFactory != null)
            {
                // The operation name tells the factory which call produced the response. The async
                // variant passes the same name.
                Exception exception = ExceptionFactory("GetSecurityItem", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets the security on a given item Retrieves the rights applied on a given item. .
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The security item URI</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;ItemRightDTO&gt;</returns>
        public async System.Threading.Tasks.Task<List<ItemRightDTO>> GetSecurityItemAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) lets the continuation run without the caller's synchronization
            // context.
            cyroRel.Core.API.Client.ApiResponse<List<ItemRightDTO>> localVarResponse = await GetSecurityItemWithHttpInfoAsync(itemUri, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets the security on a given item Retrieves the rights applied on a given item. .
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The security item URI</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;ItemRightDTO&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<List<ItemRightDTO>>> GetSecurityItemWithHttpInfoAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling RightsApi->GetSecurityItem");

            // The async path builds the request exactly as the synchronous one does. Keep the two
            // in step when changing either.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            String[] localVarHttpContentTypes = new String[] {
                };

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "application/json"
                };

            // to determine the Content-Type header
            var localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            var localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation, null)); // header parameter
            // authentication (oauth2_implicit) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (api_key_v3) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (is_cyrorel_identity_auth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<ItemRightDTO>>("/api/v1/rights/item", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Same exception handling as the synchronous call, applied after the awaited response.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetSecurityItem", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Grants or revokes rights User must have ADMIN role on the item to call this method. All rights must be specified. If you don&#x27;t give all the rights, they will be removed from specified entity  .
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The security item URI</param>
        /// <param name="itemRightDTO">.</param>
        /// <param name="removeChildrenRights"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>List&lt;ItemRightDTO&gt;</returns>
        public List<ItemRightDTO> SetSecurityItem(string itemUri, List<ItemRightDTO> itemRightDTO, bool? removeChildrenRights = default, string xImpersonation = null)
        {
            // Only the returned list of rights is kept. Use the WithHttpInfo variant for status
            // and headers.
            cyroRel.Core.API.Client.ApiResponse<List<ItemRightDTO>> localVarResponse = SetSecurityItemWithHttpInfo(itemUri, itemRightDTO, removeChildrenRights, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Grants or revokes rights User must have ADMIN role on the item to call this method. All rights must be specified. If you don&#x27;t give all the rights, they will be removed from specified entity  .
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The security item URI</param>
        /// <param name="itemRightDTO">.</param>
        /// <param name="removeChildrenRights"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of List&lt;ItemRightDTO&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse<List<ItemRightDTO>> SetSecurityItemWithHttpInfo(string itemUri, List<ItemRightDTO> itemRightDTO, bool? removeChildrenRights = default, string xImpersonation = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling RightsApi->SetSecurityItem");
            // verify the required parameter 'itemRightDTO' is set
            if (itemRightDTO == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemRightDTO' when calling RightsApi->SetSecurityItem");

            // As in the GET call, default headers are copied first so that a preset Content-Type
            // or Accept wins.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // The body is JSON. SelectHeaderContentType picks the header value from these
            // candidates.
            String[] localVarHttpContentTypes = new String[] {
                        "application/json-patch+json",
                        "application/json",
                        "text/json",
                        "application/_*+json"
                    };

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "application/json"
                };

            // to determine the Content-Type header
            var localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);
            // A default Content-Type header takes precedence over the selected JSON type.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            var localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // itemUri is a query parameter here too. An empty string passes the null check.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            // When removeChildrenRights is null, the parameter is left out entirely, so the server
            // applies its own default. False is sent explicitly.
            if (removeChildrenRights != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "removeChildrenRights", removeChildrenRights)); // query parameter
            // Added only when non-null. An empty string still produces the header.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation, null)); // header parameter
            // The list is the whole body. The null check above does not reject an empty list,
            // which is sent as an empty array.
            localVarRequestOptions.Data = itemRightDTO; // http body (model) parameter

            // authentication (oauth2_implicit) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Authentication is applied after the body is set. Each scheme is added
                // independently when configured, as in the GET call.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (api_key_v3) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key goes in the query string alongside itemUri and removeChildrenRights.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (is_cyrorel_identity_auth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // A non-empty username or password alone triggers basic authentication; a null
                // part encodes as empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Patch<List<ItemRightDTO>>("/api/v1/rights/item", localVarRequestOptions, this.Configuration);
            // Same rule as the GET call: only an exception returned by the factory stops the
            // response from reaching the caller.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("SetSecurityItem", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Grants or revokes rights User must have ADMIN role on the item to call this method. All rights must be specified. If you don&#x27;t give all the rights, they will be removed from specified entity  .
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The security item URI</param>
        /// <param name="itemRightDTO">.</param>
        /// <param name="removeChildrenRights"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;ItemRightDTO&gt;</returns>
        public async System.Threading.Tasks.Task<List<ItemRightDTO>> SetSecurityItemAsync(string itemUri, List<ItemRightDTO> itemRightDTO, bool? removeChildrenRights = default, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) avoids resuming on the caller's context. Only Data is
            // returned.
            cyroRel.Core.API.Client.ApiResponse<List<ItemRightDTO>> localVarResponse = await SetSecurityItemWithHttpInfoAsync(itemUri, itemRightDTO, removeChildrenRights, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Grants or revokes rights User must have ADMIN role on the item to call this method. All rights must be specified. If you don&#x27;t give all the rights, they will be removed from specified entity  .
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The security item URI</param>
        /// <param name="itemRightDTO">.</param>
        /// <param name="removeChildrenRights"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;ItemRightDTO&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<List<ItemRightDTO>>> SetSecurityItemWithHttpInfoAsync(string itemUri, List<ItemRightDTO> itemRightDTO, bool? removeChildrenRights = default, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling RightsApi->SetSecurityItem");
            // verify the required parameter 'itemRightDTO' is set
            if (itemRightDTO == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemRightDTO' when calling RightsApi->SetSecurityItem");

            // Mirrors the synchronous request building line for line. A change to one should be
            // made in both.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            String[] localVarHttpContentTypes = new String[] {
                        "application/json-patch+json",
                        "application/json",
                        "text/json",
                        "application/_*+json"
                    };

            // to determine the Accept header
            String[] localVarHttpHeaderAccepts = new String[] {
                    "application/json"
                };

            // to determine the Content-Type header
            var localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(localVarHttpContentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            var localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(localVarHttpHeaderAccepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            // A null flag omits the parameter, the same as in the synchronous call.
            if (removeChildrenRights != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "removeChildrenRights", removeChildrenRights)); // query parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation, null)); // header parameter
            // The body is set before authentication, as in the synchronous call. An empty list is
            // sent unchanged.
            localVarRequestOptions.Data = itemRightDTO; // http body (model) parameter

            // authentication (oauth2_implicit) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (api_key_v3) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (is_cyrorel_identity_auth) required
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PatchAsync<List<ItemRightDTO>>("/api/v1/rights/item", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The factory is consulted with the name "SetSecurityItem", the same name the
            // synchronous variant passes.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("SetSecurityItem", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

    }
}

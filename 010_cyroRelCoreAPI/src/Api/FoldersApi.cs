using System;
using System.Collections.Generic;
using RestSharp;
using Polly;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api {
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class FoldersApi : IFoldersApi
    {
        /// <summary>
        /// The field starts as a factory that returns null for every response, which turns no
        /// response into an exception. All three constructors overwrite it with
        /// Configuration.DefaultExceptionFactory.
        /// </summary>
        private cyroRel.Core.API.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="FoldersApi"/> class
        /// using Configuration.Default
        /// </summary>
        /// <returns></returns>
        public FoldersApi() : this((string) null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FoldersApi"/> class
        /// </summary>
        /// <returns></returns>
        public FoldersApi(String basePath)
        {
            // Settings from GlobalConfiguration.Instance are combined with a Configuration that
            // sets only BasePath. The parameterless constructor passes null here, so the base path
            // that ends up in use is whatever MergeConfigurations yields.
            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                new cyroRel.Core.API.Client.Configuration { BasePath = basePath }
            );
            // The blocking and asynchronous calls go through two separate ApiClient instances.
            // Both receive the merged base path as a plain string when they are built.
            this.Client = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            // This instance is used only by the *Async methods; the blocking methods never touch
            // it.
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            // Replaces the null-returning field default, so responses are now checked by
            // DefaultExceptionFactory after every call.
            this.ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FoldersApi"/> class
        /// using Configuration.Default
        /// </summary>
        /// <returns></returns>
        public FoldersApi(cyroRel.Core.API.Client.Configuration configuration)
        {
            // Checked before merging, so a null argument fails here with the parameter name
            // instead of somewhere inside MergeConfigurations.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The given configuration is layered over GlobalConfiguration.Instance, the same way
            // the base-path constructor layers its one setting.
            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                configuration
            );
            // The clients take their base path from the merged result, so a base path coming only
            // from the global configuration still reaches them.
            this.Client = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            // Same default factory as the other constructors; callers replace or clear it through
            // the ExceptionFactory property.
            this.ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FoldersApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public FoldersApi(cyroRel.Core.API.Client.ISynchronousClient client, cyroRel.Core.API.Client.IAsynchronousClient asyncClient, cyroRel.Core.API.Client.IReadableConfiguration configuration)
        {
            // All three arguments are required. A null one would otherwise surface only as a
            // NullReferenceException on the first request or the first read of Configuration.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // Unlike the other two constructors, this one does not merge with
            // GlobalConfiguration.Instance. Global default headers, base path and credentials
            // apply only if the given configuration already holds them.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
            this.Configuration = configuration;
            // Injected clients still get the default exception factory, so error handling matches
            // the other constructors unless the property is set afterwards.
            this.ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Holds the ExceptionFactory
        /// </summary>
        public cyroRel.Core.API.Client.ExceptionFactory ExceptionFactory
        {
            get
            {
                // A combined delegate is refused because invoking one returns only the last
                // factory's result. Exceptions built by the earlier factories would be lost
                // without notice.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    // Every operation reads this property only after its request has completed.
                    // This exception therefore surfaces after the server has already acted on the
                    // create, move, delete, index or update.
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                // May be null. Every operation skips its error check when it is, and then returns
                // failed responses like successful ones.
                return _exceptionFactory;
            }
            // The setter accepts any value, including null or a combined delegate. A combined one
            // is rejected on the next read, not here.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // Reads the Configuration property, not the clients. After Configuration is replaced,
            // this reports the new base path even though Client and AsynchronousClient were built
            // with the earlier one.
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the Configuration</value>
        public IReadableConfiguration Configuration { get; set; }

        /// <summary>
        /// Gets or sets the synchronous client
        /// </summary>
        /// <value>An instance of the ISynchronousClient</value>
        public ISynchronousClient Client { get; set; }

        /// <summary>
        /// Gets or sets the asynchronous client
        /// </summary>
        /// <value>An instance of the IAsynchronousClient</value>
        public IAsynchronousClient AsynchronousClient { get; set; }
        /// <summary>
        /// Create folder Creates a new folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="select">By default, the server might omit parts of a file resource to improve server response times.  Through the $select query parameter, callers can request certain object properties to be returned in the response. (optional)</param>
        /// <param name="createFolderRequestDTO">(optional)</param>
        /// <returns>Dictionary&lt;string, object&gt;</returns>
        public Dictionary<string, object> CreateFolder(string? xImpersonation = null, bool? summary = null, string? select = null, CreateFolderRequestDTO? createFolderRequestDTO = null)
        {
            // Blocking form: status code and headers are dropped and only the deserialized body is
            // returned. Use CreateFolderWithHttpInfo when the status or headers are needed.
            cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> localVarResponse = CreateFolderWithHttpInfo(xImpersonation, summary, select, createFolderRequestDTO);
            // When ExceptionFactory lets an error response through, this returns whatever Data
            // that response carries instead of throwing.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Create folder Creates a new folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="select">By default, the server might omit parts of a file resource to improve server response times.  Through the $select query parameter, callers can request certain object properties to be returned in the response. (optional)</param>
        /// <param name="createFolderRequestDTO">(optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, object&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> CreateFolderWithHttpInfo(string? xImpersonation = null, bool? summary = null, string? select = null, CreateFolderRequestDTO? createFolderRequestDTO = null)
        {
            // Configured default headers are present before anything else is added. The
            // Content-Type and Accept checks below therefore let a configured default take
            // precedence over the values chosen here.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Candidate media types for the body. The one actually sent is whatever
            // SelectHeaderContentType picks from this list.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"            };
            // Both accepted response types are JSON; the second is the form the parameter docs
            // associate with HATEOAS _links.
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            // A null result means no Content-Type is chosen, and the guard below then adds
            // nothing.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Skipped when DefaultHeaders already holds Content-Type, so a configured value wins
            // and no second entry is created.
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            // Accept is chosen the same way from the list above.
            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Same rule as Content-Type: a configured Accept header is kept and not overwritten.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Left out when null, so the server falls back to its global $summary setting. True or
            // false is sent only when given explicitly.
            if (summary != null)
            {
                // The query key keeps its leading "$" exactly as written; the server reads the
                // name with that prefix.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }
            // Null sends no $select, so the server decides which properties to return.
            if (select != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$select", select));
            }
            // Impersonation is a header, not a query parameter. Null sends none, and the call runs
            // as the identity given by the credentials below.
            if (xImpersonation != null)
            {
                // This header is added without the ContainsKey check used for Content-Type and
                // Accept. A DefaultHeaders entry with the same name therefore meets a second Add.
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }
            // The body is optional for this operation. A null DTO is assigned as is, with no check
            // before the request.
            localVarRequestOptions.Data = createFolderRequestDTO;

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // This bearer block and the Basic block further down are tested independently,
                // with no else between them. With a token and a user name or password both
                // configured, each adds its own Authorization entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key travels in the query string under the name "key", not in a header.
                // GetApiKeyWithPrefix is called twice, once for the test and once for the value.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // This runs when either the user name or the password is non-empty, and a null
                // part joins as empty text. Username "u" and Password "p" give "u:p", which
                // standard Base64 turns into "dTpw". Username "u" alone gives "u:" and "dTo=".
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<Dictionary<string, object>>("/api/v1/folders", localVarRequestOptions, this.Configuration);
            // The POST has already been sent when this runs. If the factory is null, or returns
            // null for this response, the response comes back as is, whatever its status code.
            if (ExceptionFactory != null)
            {
                // The operation name passed here is the only way one shared factory can tell the
                // v1 call "CreateFolder" from the v2 call "CreateFolder_0".
                Exception _exception = ExceptionFactory("CreateFolder", localVarResponse);
                // Only a non-null result is thrown. The factory decides which status codes count
                // as errors.
                if (_exception != null) throw _exception;
            }

            // Status, headers and Data are all returned. Nothing in this method inspects the
            // status code itself.
            return localVarResponse;
        }

        /// <summary>
        /// Create folder Creates a new folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="select">By default, the server might omit parts of a file resource to improve server response times.  Through the $select query parameter, callers can request certain object properties to be returned in the response. (optional)</param>
        /// <param name="createFolderRequestDTO">(optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Dictionary&lt;string, object&gt;</returns>
        public async System.Threading.Tasks.Task<Dictionary<string, object>> CreateFolderAsync(string? xImpersonation = null, bool? summary = null, string? select = null, CreateFolderRequestDTO? createFolderRequestDTO = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context. A caller that blocks on the returned task then cannot deadlock against that
            // context.
            cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> localVarResponse = await CreateFolderWithHttpInfoAsync(xImpersonation, summary, select, createFolderRequestDTO, cancellationToken).ConfigureAwait(false);
            // As in the blocking form, only Data is returned, and an error response let through by
            // ExceptionFactory yields its Data without an exception.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Create folder Creates a new folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="select">By default, the server might omit parts of a file resource to improve server response times.  Through the $select query parameter, callers can request certain object properties to be returned in the response. (optional)</param>
        /// <param name="createFolderRequestDTO">(optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (Dictionary&lt;string, object&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>>> CreateFolderWithHttpInfoAsync(string? xImpersonation = null, bool? summary = null, string? select = null, CreateFolderRequestDTO? createFolderRequestDTO = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // Built exactly as in CreateFolderWithHttpInfo. The two methods share no helper, so
            // any change to headers or parameters must be made in both.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Same candidate body types as the blocking form.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            // A configured Content-Type in DefaultHeaders again takes precedence over this choice.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Null leaves $summary to the server's global setting.
            if (summary != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }
            if (select != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$select", select));
            }
            // Null sends no X-Impersonation header.
            if (xImpersonation != null)
            {
                // Added without a ContainsKey check, so an X-Impersonation entry already present
                // in DefaultHeaders meets a second Add.
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }
            // Null is accepted as the body here too.
            localVarRequestOptions.Data = createFolderRequestDTO;

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // As in the blocking form, this and the Basic block below can both add an
                // Authorization entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key is sent in the query string, where it becomes part of the request
                // URL.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Either a user name or a password alone is enough to send Basic credentials; the
                // missing part joins as empty text.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<Dictionary<string, object>>("/api/v1/folders", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // This check runs only after PostAsync completes. If PostAsync throws, for example
            // because the token was cancelled, the check is never reached.
            if (ExceptionFactory != null)
            {
                // Same operation name as the blocking form, so a factory treats both forms alike.
                Exception _exception = ExceptionFactory("CreateFolder", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Returned whole, so callers of the *WithHttpInfo forms can read the status code and
            // headers themselves.
            return localVarResponse;
        }

        /// <summary>
        /// Create folder Creates a new folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="select">By default, the server might omit parts of a file resource to improve server response times.  Through the $select query parameter, callers can request certain object properties to be returned in the response. (optional)</param>
        /// <param name="createFolderRequestDTO">(optional)</param>
        /// <returns>Dictionary&lt;string, object&gt;</returns>
        public Dictionary<string, object> CreateFolder_0(string? xImpersonation = null, bool? summary = null, string? select = null, CreateFolderRequestDTO? createFolderRequestDTO = null)
        {
            // Same inputs and behaviour as CreateFolder, but the request goes to /api/v2/folders.
            cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> localVarResponse = CreateFolder_0WithHttpInfo(xImpersonation, summary, select, createFolderRequestDTO);
            // Only the body is returned, as in the v1 form.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Create folder Creates a new folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="select">By default, the server might omit parts of a file resource to improve server response times.  Through the $select query parameter, callers can request certain object properties to be returned in the response. (optional)</param>
        /// <param name="createFolderRequestDTO">(optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, object&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> CreateFolder_0WithHttpInfo(string? xImpersonation = null, bool? summary = null, string? select = null, CreateFolderRequestDTO? createFolderRequestDTO = null)
        {
            // Built the same way as the v1 form; the only differences are the path and the
            // operation name passed to ExceptionFactory.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Same candidate body types as the v1 create.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            // A configured Content-Type still overrides this choice.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // $summary is sent only when explicitly set.
            if (summary != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }
            // $select is sent only when given.
            if (select != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$select", select));
            }
            // X-Impersonation is sent only when given.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }
            // The DTO may be null; it is assigned as is.
            localVarRequestOptions.Data = createFolderRequestDTO;

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Can coexist with the Basic Authorization entry added below.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // Query-string API key, as in every other operation.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Built from "user:password", with a null part treated as empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<Dictionary<string, object>>("/api/v2/folders", localVarRequestOptions, this.Configuration);
            // The v2 request has already completed; a null factory returns it unchecked.
            if (ExceptionFactory != null)
            {
                // "CreateFolder_0" marks the v2 endpoint for the factory.
                Exception _exception = ExceptionFactory("CreateFolder_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Status and headers are left for the caller to inspect.
            return localVarResponse;
        }

        /// <summary>
        /// Create folder Creates a new folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="select">By default, the server might omit parts of a file resource to improve server response times.  Through the $select query parameter, callers can request certain object properties to be returned in the response. (optional)</param>
        /// <param name="createFolderRequestDTO">(optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Dictionary&lt;string, object&gt;</returns>
        public async System.Threading.Tasks.Task<Dictionary<string, object>> CreateFolder_0Async(string? xImpersonation = null, bool? summary = null, string? select = null, CreateFolderRequestDTO? createFolderRequestDTO = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) for the same reason as the v1 async form.
            cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> localVarResponse = await CreateFolder_0WithHttpInfoAsync(xImpersonation, summary, select, createFolderRequestDTO, cancellationToken).ConfigureAwait(false);
            // The body alone is returned.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Create folder Creates a new folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="select">By default, the server might omit parts of a file resource to improve server response times.  Through the $select query parameter, callers can request certain object properties to be returned in the response. (optional)</param>
        /// <param name="createFolderRequestDTO">(optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (Dictionary&lt;string, object&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>>> CreateFolder_0WithHttpInfoAsync(string? xImpersonation = null, bool? summary = null, string? select = null, CreateFolderRequestDTO? createFolderRequestDTO = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // Must stay in step with CreateFolder_0WithHttpInfo, since the two are separate
            // copies.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            // Content-Type selection follows the same precedence as everywhere else.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Omitted when null, so the server's default for $summary applies.
            if (summary != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }
            if (select != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$select", select));
            }
            // Optional impersonation header.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }
            // Body assigned as is, including null.
            localVarRequestOptions.Data = createFolderRequestDTO;

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer and Basic may both be applied in one request.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key is added to the query under "key".
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are sent when either part is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<Dictionary<string, object>>("/api/v2/folders", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Reached only if PostAsync returns normally.
            if (ExceptionFactory != null)
            {
                // The operation name distinguishes this v2 call.
                Exception _exception = ExceptionFactory("CreateFolder_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The caller receives the full response.
            return localVarResponse;
        }

        /// <summary>
        /// Delete a folder Deletes a folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="ifMatch">to control optimistic concurrency control.  The etag must match the ETag of the latest version of the requested resource. (optional)</param>
        /// <param name="purge">If set to false (default) a given folder will be marked as deleted. &lt;br&gt;If set to true given folder will be removed irreversibly from the CPDM WEB service database. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <returns>bool</returns>
        public bool DeleteFolder(string itemUri, string? ifMatch = null, bool? purge = null, string? xImpersonation = null)
        {
            // Returns the boolean the server sends back. Whether an error status raises an
            // exception or yields a false or default value depends on ExceptionFactory.
            cyroRel.Core.API.Client.ApiResponse<bool> localVarResponse = DeleteFolderWithHttpInfo(itemUri, ifMatch, purge, xImpersonation);
            // Status and headers are dropped.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Delete a folder Deletes a folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="ifMatch">to control optimistic concurrency control.  The etag must match the ETag of the latest version of the requested resource. (optional)</param>
        /// <param name="purge">If set to false (default) a given folder will be marked as deleted. &lt;br&gt;If set to true given folder will be removed irreversibly from the CPDM WEB service database. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <returns>ApiResponse of bool</returns>
        public cyroRel.Core.API.Client.ApiResponse<bool> DeleteFolderWithHttpInfo(string itemUri, string? ifMatch = null, bool? purge = null, string? xImpersonation = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling FoldersApi->DeleteFolder");

            // Reached only with a non-null itemUri. An empty string passes the check above and is
            // sent unchanged.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Empty because DELETE here carries no body, so no request content type is offered.
            string[] _contentTypes = new string[] {
            };
            // Responses are still JSON, even though the result is a single boolean.
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            // With an empty candidate list the null check below decides whether any Content-Type
            // is added.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // The folder is named in the query string, not the path, so every delete targets the
            // same path. The parameter is added on every call because it is required.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Null sends no purge parameter and the server default applies. The parameter docs
            // describe false as marking the folder deleted and true as removing it irreversibly.
            if (purge != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "purge", purge));
            }
            // If-Match is sent only when given; without it no ETag condition goes with the delete.
            if (ifMatch != null)
            {
                // Added without a ContainsKey check, like the other optional headers.
                localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            }
            // Impersonation applies to the delete the same way as to other calls.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Token, key and Basic credentials are each applied independently.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key in the query, next to itemUri and purge.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials from "user:password", with a null part joined as empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Delete<bool>("/api/v1/folders", localVarRequestOptions, this.Configuration);
            // The delete has already been carried out by the server, if it accepted the request,
            // before this check runs.
            if (ExceptionFactory != null)
            {
                // "DeleteFolder" identifies the v1 endpoint to the factory.
                Exception _exception = ExceptionFactory("DeleteFolder", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Data holds the server's boolean; the status code is left to the caller.
            return localVarResponse;
        }

        /// <summary>
        /// Delete a folder Deletes a folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="ifMatch">to control optimistic concurrency control.  The etag must match the ETag of the latest version of the requested resource. (optional)</param>
        /// <param name="purge">If set to false (default) a given folder will be marked as deleted. &lt;br&gt;If set to true given folder will be removed irreversibly from the CPDM WEB service database. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of bool</returns>
        public async System.Threading.Tasks.Task<bool> DeleteFolderAsync(string itemUri, string? ifMatch = null, bool? purge = null, string? xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) keeps the continuation off the caller's context.
            cyroRel.Core.API.Client.ApiResponse<bool> localVarResponse = await DeleteFolderWithHttpInfoAsync(itemUri, ifMatch, purge, xImpersonation, cancellationToken).ConfigureAwait(false);
            // Returns only the boolean body.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Delete a folder Deletes a folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="ifMatch">to control optimistic concurrency control.  The etag must match the ETag of the latest version of the requested resource. (optional)</param>
        /// <param name="purge">If set to false (default) a given folder will be marked as deleted. &lt;br&gt;If set to true given folder will be removed irreversibly from the CPDM WEB service database. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<bool>> DeleteFolderWithHttpInfoAsync(string itemUri, string? ifMatch = null, bool? purge = null, string? xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling FoldersApi->DeleteFolder");

            // Same construction as DeleteFolderWithHttpInfo; an empty itemUri passes the null
            // check and is sent as is.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body for DELETE, so no content types.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Required folder URI in the query string.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Absent purge leaves the choice between marking deleted and removing to the server
            // default.
            if (purge != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "purge", purge));
            }
            // Optional ETag condition.
            if (ifMatch != null)
            {
                localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            }
            // Optional impersonation header.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // May add a second Authorization entry alongside the Basic one below.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key as a query parameter.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials when either part is set.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.DeleteAsync<bool>("/api/v1/folders", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Skipped entirely if DeleteAsync throws, including on cancellation.
            if (ExceptionFactory != null)
            {
                // Same operation name as the blocking form.
                Exception _exception = ExceptionFactory("DeleteFolder", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response returned.
            return localVarResponse;
        }

        /// <summary>
        /// Delete a folder Deletes a folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="ifMatch">to control optimistic concurrency control.  The etag must match the ETag of the latest version of the requested resource. (optional)</param>
        /// <param name="purge">If set to false (default) a given folder will be marked as deleted. &lt;br&gt;If set to true given folder will be removed irreversibly from the CPDM WEB service database. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <returns>bool</returns>
        public bool DeleteFolder_0(string itemUri, string? ifMatch = null, bool? purge = null, string? xImpersonation = null)
        {
            // Same as DeleteFolder but against /api/v2/folders.
            cyroRel.Core.API.Client.ApiResponse<bool> localVarResponse = DeleteFolder_0WithHttpInfo(itemUri, ifMatch, purge, xImpersonation);
            // The boolean body alone is returned.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Delete a folder Deletes a folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="ifMatch">to control optimistic concurrency control.  The etag must match the ETag of the latest version of the requested resource. (optional)</param>
        /// <param name="purge">If set to false (default) a given folder will be marked as deleted. &lt;br&gt;If set to true given folder will be removed irreversibly from the CPDM WEB service database. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <returns>ApiResponse of bool</returns>
        public cyroRel.Core.API.Client.ApiResponse<bool> DeleteFolder_0WithHttpInfo(string itemUri, string? ifMatch = null, bool? purge = null, string? xImpersonation = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling FoldersApi->DeleteFolder_0");

            // Built as in the v1 delete; only the path and operation name differ.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Bodiless request.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Required and always sent.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // The purge meaning is the same as in the v1 delete.
            if (purge != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "purge", purge));
            }
            // If-Match is optional.
            if (ifMatch != null)
            {
                localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            }
            // X-Impersonation is optional.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Independent of the Basic block below.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key in the query.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials as in every other call.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Delete<bool>("/api/v2/folders", localVarRequestOptions, this.Configuration);
            // The v2 delete has already run on the server.
            if (ExceptionFactory != null)
            {
                // "DeleteFolder_0" marks the v2 endpoint.
                Exception _exception = ExceptionFactory("DeleteFolder_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Status and headers are left to the caller.
            return localVarResponse;
        }

        /// <summary>
        /// Delete a folder Deletes a folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="ifMatch">to control optimistic concurrency control.  The etag must match the ETag of the latest version of the requested resource. (optional)</param>
        /// <param name="purge">If set to false (default) a given folder will be marked as deleted. &lt;br&gt;If set to true given folder will be removed irreversibly from the CPDM WEB service database. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of bool</returns>
        public async System.Threading.Tasks.Task<bool> DeleteFolder_0Async(string itemUri, string? ifMatch = null, bool? purge = null, string? xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false), as in the other async wrappers.
            cyroRel.Core.API.Client.ApiResponse<bool> localVarResponse = await DeleteFolder_0WithHttpInfoAsync(itemUri, ifMatch, purge, xImpersonation, cancellationToken).ConfigureAwait(false);
            // Only Data is returned.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Delete a folder Deletes a folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="ifMatch">to control optimistic concurrency control.  The etag must match the ETag of the latest version of the requested resource. (optional)</param>
        /// <param name="purge">If set to false (default) a given folder will be marked as deleted. &lt;br&gt;If set to true given folder will be removed irreversibly from the CPDM WEB service database. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<bool>> DeleteFolder_0WithHttpInfoAsync(string itemUri, string? ifMatch = null, bool? purge = null, string? xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling FoldersApi->DeleteFolder_0");

            // Keep in step with the blocking v2 delete.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No request body.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Folder URI in the query.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Optional purge flag.
            if (purge != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "purge", purge));
            }
            // Optional ETag condition.
            if (ifMatch != null)
            {
                localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            }
            // Optional impersonation.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer entry, independent of the others.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key as a query parameter.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic entry when either part is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.DeleteAsync<bool>("/api/v2/folders", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Runs only after DeleteAsync returns.
            if (ExceptionFactory != null)
            {
                // Operation name for the v2 async delete.
                Exception _exception = ExceptionFactory("DeleteFolder_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response returned.
            return localVarResponse;
        }

        /// <summary>
        /// Check if a folder exists Checks if a folder exists.&lt;br&gt;The existence check tests the availability of a folder item while proving further details on the current status.  The response provided in the Location header follows an URI scheme, which allows to directly locate the important item.  Moreover, the response might provide additional customized fields in the body, which are of interest to the operator.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">One of the following item properties URI/path/name/preview/currentVersion/thumbnail.&lt;br&gt;If this parameter is provided other query parameters might be viloated and no effect. (optional)</param>
        /// <param name="name">One of the following item properties URI/path/name/preview/currentVersion/thumbnail.&lt;br&gt;If this parameter is provided other query parameters might be viloated and no effect. (optional)</param>
        /// <param name="existsDeleted">A request with this parameter set to false (default) will be treated like the deleted folder does not exist.  If this parameter is set to true and the requested folder is marked as deleted, the response will contain the deleted folder. (optional)</param>
        /// <param name="parentItemUri">Direct folder parent. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <returns></returns>
        public void ExistsSubFolder(string? itemUri = null, string? name = null, bool? existsDeleted = null, string? parentItemUri = null, string? xImpersonation = null)
        {
            // The response is discarded, so the only signal is an exception from ExceptionFactory.
            // With a null factory this returns the same way whether the folder exists or not.
            ExistsSubFolderWithHttpInfo(itemUri, name, existsDeleted, parentItemUri, xImpersonation);
        }

        /// <summary>
        /// Check if a folder exists Checks if a folder exists.&lt;br&gt;The existence check tests the availability of a folder item while proving further details on the current status.  The response provided in the Location header follows an URI scheme, which allows to directly locate the important item.  Moreover, the response might provide additional customized fields in the body, which are of interest to the operator.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">One of the following item properties URI/path/name/preview/currentVersion/thumbnail.&lt;br&gt;If this parameter is provided other query parameters might be viloated and no effect. (optional)</param>
        /// <param name="name">One of the following item properties URI/path/name/preview/currentVersion/thumbnail.&lt;br&gt;If this parameter is provided other query parameters might be viloated and no effect. (optional)</param>
        /// <param name="existsDeleted">A request with this parameter set to false (default) will be treated like the deleted folder does not exist.  If this parameter is set to true and the requested folder is marked as deleted, the response will contain the deleted folder. (optional)</param>
        /// <param name="parentItemUri">Direct folder parent. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public cyroRel.Core.API.Client.ApiResponse<Object> ExistsSubFolderWithHttpInfo(string? itemUri = null, string? name = null, bool? existsDeleted = null, string? parentItemUri = null, string? xImpersonation = null)
        {
            // Every parameter is optional. With all of them null the HEAD request carries no query
            // parameters other than a configured API key.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // HEAD sends no body.
            string[] _contentTypes = new string[] {
            };
            // Accept is still sent, although a HEAD response carries no body to parse.
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Each lookup parameter is sent only when non-null. The parameter docs say itemUri can
            // make the others ineffective.
            if (itemUri != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            }
            // The folder name is sent as a plain query value; no encoding is done in this method.
            if (name != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "name", name));
            }
            // Null leaves the server default, which the docs describe as treating deleted folders
            // as absent.
            if (existsDeleted != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "existsDeleted", existsDeleted));
            }
            // parentItemUri narrows the lookup to direct children of that folder.
            if (parentItemUri != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "parentItemUri", parentItemUri));
            }
            // Existence is checked as the impersonated user when given.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Token authentication, applied independently of the key and Basic blocks.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key in the query, alongside the lookup parameters.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials from "user:password".
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Head<Object>("/api/v1/folders", localVarRequestOptions, this.Configuration);
            // This check is the only way the blocking void form can report that the folder is
            // missing.
            if (ExceptionFactory != null)
            {
                // "ExistsSubFolder" names the v1 existence check.
                Exception _exception = ExceptionFactory("ExistsSubFolder", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // A HEAD response has no body, so callers read the status code and the Location header
            // described in the docs.
            return localVarResponse;
        }

        /// <summary>
        /// Check if a folder exists Checks if a folder exists.&lt;br&gt;The existence check tests the availability of a folder item while proving further details on the current status.  The response provided in the Location header follows an URI scheme, which allows to directly locate the important item.  Moreover, the response might provide additional customized fields in the body, which are of interest to the operator.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">One of the following item properties URI/path/name/preview/currentVersion/thumbnail.&lt;br&gt;If this parameter is provided other query parameters might be viloated and no effect. (optional)</param>
        /// <param name="name">One of the following item properties URI/path/name/preview/currentVersion/thumbnail.&lt;br&gt;If this parameter is provided other query parameters might be viloated and no effect. (optional)</param>
        /// <param name="existsDeleted">A request with this parameter set to false (default) will be treated like the deleted folder does not exist.  If this parameter is set to true and the requested folder is marked as deleted, the response will contain the deleted folder. (optional)</param>
        /// <param name="parentItemUri">Direct folder parent. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task ExistsSubFolderAsync(string? itemUri = null, string? name = null, bool? existsDeleted = null, string? parentItemUri = null, string? xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // The awaited response is discarded; a missing folder shows up only as an exception
            // from ExceptionFactory.
            await ExistsSubFolderWithHttpInfoAsync(itemUri, name, existsDeleted, parentItemUri, xImpersonation, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Check if a folder exists Checks if a folder exists.&lt;br&gt;The existence check tests the availability of a folder item while proving further details on the current status.  The response provided in the Location header follows an URI scheme, which allows to directly locate the important item.  Moreover, the response might provide additional customized fields in the body, which are of interest to the operator.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">One of the following item properties URI/path/name/preview/currentVersion/thumbnail.&lt;br&gt;If this parameter is provided other query parameters might be viloated and no effect. (optional)</param>
        /// <param name="name">One of the following item properties URI/path/name/preview/currentVersion/thumbnail.&lt;br&gt;If this parameter is provided other query parameters might be viloated and no effect. (optional)</param>
        /// <param name="existsDeleted">A request with this parameter set to false (default) will be treated like the deleted folder does not exist.  If this parameter is set to true and the requested folder is marked as deleted, the response will contain the deleted folder. (optional)</param>
        /// <param name="parentItemUri">Direct folder parent. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<Object>> ExistsSubFolderWithHttpInfoAsync(string? itemUri = null, string? name = null, bool? existsDeleted = null, string? parentItemUri = null, string? xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // Same construction as the blocking existence check.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Optional; sent only when set.
            if (itemUri != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            }
            // Optional folder name.
            if (name != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "name", name));
            }
            // Optional flag for deleted folders.
            if (existsDeleted != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "existsDeleted", existsDeleted));
            }
            // Optional parent scope.
            if (parentItemUri != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "parentItemUri", parentItemUri));
            }
            // Optional impersonation.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key in the query.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.HeadAsync<Object>("/api/v1/folders", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Skipped if HeadAsync throws.
            if (ExceptionFactory != null)
            {
                // Same name as the blocking form.
                Exception _exception = ExceptionFactory("ExistsSubFolder", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The status code is the useful part of this response.
            return localVarResponse;
        }

        /// <summary>
        /// Check if a folder exists Checks if a folder exists.&lt;br&gt;The existence check tests the availability of a folder item while proving further details on the current status.  The response provided in the Location header follows an URI scheme, which allows to directly locate the important item.  Moreover, the response might provide additional customized fields in the body, which are of interest to the operator.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">One of the following item properties URI/path/name/preview/currentVersion/thumbnail.&lt;br&gt;If this parameter is provided other query parameters might be viloated and no effect. (optional)</param>
        /// <param name="name">One of the following item properties URI/path/name/preview/currentVersion/thumbnail.&lt;br&gt;If this parameter is provided other query parameters might be viloated and no effect. (optional)</param>
        /// <param name="existsDeleted">A request with this parameter set to false (default) will be treated like the deleted folder does not exist.  If this parameter is set to true and the requested folder is marked as deleted, the response will contain the deleted folder. (optional)</param>
        /// <param name="parentItemUri">Direct folder parent. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <returns></returns>
        public void ExistsSubFolder_0(string? itemUri = null, string? name = null, bool? existsDeleted = null, string? parentItemUri = null, string? xImpersonation = null)
        {
            // Same as ExistsSubFolder but against /api/v2/folders. The result is discarded the
            // same way.
            ExistsSubFolder_0WithHttpInfo(itemUri, name, existsDeleted, parentItemUri, xImpersonation);
        }

        /// <summary>
        /// Check if a folder exists Checks if a folder exists.&lt;br&gt;The existence check tests the availability of a folder item while proving further details on the current status.  The response provided in the Location header follows an URI scheme, which allows to directly locate the important item.  Moreover, the response might provide additional customized fields in the body, which are of interest to the operator.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">One of the following item properties URI/path/name/preview/currentVersion/thumbnail.&lt;br&gt;If this parameter is provided other query parameters might be viloated and no effect. (optional)</param>
        /// <param name="name">One of the following item properties URI/path/name/preview/currentVersion/thumbnail.&lt;br&gt;If this parameter is provided other query parameters might be viloated and no effect. (optional)</param>
        /// <param name="existsDeleted">A request with this parameter set to false (default) will be treated like the deleted folder does not exist.  If this parameter is set to true and the requested folder is marked as deleted, the response will contain the deleted folder. (optional)</param>
        /// <param name="parentItemUri">Direct folder parent. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public cyroRel.Core.API.Client.ApiResponse<Object> ExistsSubFolder_0WithHttpInfo(string? itemUri = null, string? name = null, bool? existsDeleted = null, string? parentItemUri = null, string? xImpersonation = null)
        {
            // Built as the v1 check; only path and operation name differ.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body for HEAD.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // All lookup parameters are optional.
            if (itemUri != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            }
            // Name lookup, sent as given.
            if (name != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "name", name));
            }
            // Deleted-folder flag, server default when null.
            if (existsDeleted != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "existsDeleted", existsDeleted));
            }
            // Parent scope, when given.
            if (parentItemUri != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "parentItemUri", parentItemUri));
            }
            // Impersonation header, when given.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Token entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // Key entry in the query.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Head<Object>("/api/v2/folders", localVarRequestOptions, this.Configuration);
            // The only error signal for the void v2 form.
            if (ExceptionFactory != null)
            {
                // "ExistsSubFolder_0" marks the v2 endpoint.
                Exception _exception = ExceptionFactory("ExistsSubFolder_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Status and Location header are left to the caller.
            return localVarResponse;
        }

        /// <summary>
        /// Check if a folder exists Checks if a folder exists.&lt;br&gt;The existence check tests the availability of a folder item while proving further details on the current status.  The response provided in the Location header follows an URI scheme, which allows to directly locate the important item.  Moreover, the response might provide additional customized fields in the body, which are of interest to the operator.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">One of the following item properties URI/path/name/preview/currentVersion/thumbnail.&lt;br&gt;If this parameter is provided other query parameters might be viloated and no effect. (optional)</param>
        /// <param name="name">One of the following item properties URI/path/name/preview/currentVersion/thumbnail.&lt;br&gt;If this parameter is provided other query parameters might be viloated and no effect. (optional)</param>
        /// <param name="existsDeleted">A request with this parameter set to false (default) will be treated like the deleted folder does not exist.  If this parameter is set to true and the requested folder is marked as deleted, the response will contain the deleted folder. (optional)</param>
        /// <param name="parentItemUri">Direct folder parent. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task ExistsSubFolder_0Async(string? itemUri = null, string? name = null, bool? existsDeleted = null, string? parentItemUri = null, string? xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false); the response is discarded.
            await ExistsSubFolder_0WithHttpInfoAsync(itemUri, name, existsDeleted, parentItemUri, xImpersonation, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Check if a folder exists Checks if a folder exists.&lt;br&gt;The existence check tests the availability of a folder item while proving further details on the current status.  The response provided in the Location header follows an URI scheme, which allows to directly locate the important item.  Moreover, the response might provide additional customized fields in the body, which are of interest to the operator.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">One of the following item properties URI/path/name/preview/currentVersion/thumbnail.&lt;br&gt;If this parameter is provided other query parameters might be viloated and no effect. (optional)</param>
        /// <param name="name">One of the following item properties URI/path/name/preview/currentVersion/thumbnail.&lt;br&gt;If this parameter is provided other query parameters might be viloated and no effect. (optional)</param>
        /// <param name="existsDeleted">A request with this parameter set to false (default) will be treated like the deleted folder does not exist.  If this parameter is set to true and the requested folder is marked as deleted, the response will contain the deleted folder. (optional)</param>
        /// <param name="parentItemUri">Direct folder parent. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<Object>> ExistsSubFolder_0WithHttpInfoAsync(string? itemUri = null, string? name = null, bool? existsDeleted = null, string? parentItemUri = null, string? xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // Keep in step with the blocking v2 check.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Optional lookup by URI.
            if (itemUri != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            }
            // Optional lookup by name.
            if (name != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "name", name));
            }
            // Optional deleted flag.
            if (existsDeleted != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "existsDeleted", existsDeleted));
            }
            // Optional parent.
            if (parentItemUri != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "parentItemUri", parentItemUri));
            }
            // Optional impersonation.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key in the query.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.HeadAsync<Object>("/api/v2/folders", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Runs only after HeadAsync returns.
            if (ExceptionFactory != null)
            {
                // v2 async operation name.
                Exception _exception = ExceptionFactory("ExistsSubFolder_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response returned.
            return localVarResponse;
        }

        /// <summary>
        /// Gets a list of folder children. Retrieves a list of folder children.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="pagesize">number of items to be shown per page. (optional)</param>
        /// <param name="pagenum">page number for requesting partial content. Defines the page number to show. The value&#39;s type is uint64. (optional)</param>
        /// <returns>List&lt;Dictionary&lt;string, object&gt;&gt;</returns>
        public List<Dictionary<string, object>> GetFolderChildren(string itemUri, string? xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null)
        {
            // Returns a single page when paging values are given. Without them the page size and
            // number are left to the server.
            cyroRel.Core.API.Client.ApiResponse<List<Dictionary<string, object>>> localVarResponse = GetFolderChildrenWithHttpInfo(itemUri, xImpersonation, summary, pagesize, pagenum);
            // Returns only the list; headers that might describe paging are dropped.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets a list of folder children. Retrieves a list of folder children.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="pagesize">number of items to be shown per page. (optional)</param>
        /// <param name="pagenum">page number for requesting partial content. Defines the page number to show. The value&#39;s type is uint64. (optional)</param>
        /// <returns>ApiResponse of List&lt;Dictionary&lt;string, object&gt;&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse<List<Dictionary<string, object>>> GetFolderChildrenWithHttpInfo(string itemUri, string? xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling FoldersApi->GetFolderChildren");

            // Reached only with a non-null itemUri; an empty string still goes out.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // GET carries no body.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // The parent folder is given in the query, so the children list shares its path with
            // create and delete.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // $summary is sent only when set.
            if (summary != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }
            // Null leaves the page size to the server. Zero or negative values are passed through
            // without checking.
            if (pagesize != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$pagesize", pagesize));
            }
            // Sent as $pagenum without validation; which number the first page has is decided by
            // the server.
            if (pagenum != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$pagenum", pagenum));
            }
            // Children are listed as the impersonated user when given.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer entry, independent of Basic.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key in the query next to the paging parameters.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<Dictionary<string, object>>>("/api/v1/folders", localVarRequestOptions, this.Configuration);
            // A null factory returns error responses unchecked.
            if (ExceptionFactory != null)
            {
                // "GetFolderChildren" names the v1 listing.
                Exception _exception = ExceptionFactory("GetFolderChildren", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response, including headers.
            return localVarResponse;
        }

        /// <summary>
        /// Gets a list of folder children. Retrieves a list of folder children.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="pagesize">number of items to be shown per page. (optional)</param>
        /// <param name="pagenum">page number for requesting partial content. Defines the page number to show. The value&#39;s type is uint64. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;Dictionary&lt;string, object&gt;&gt;</returns>
        public async System.Threading.Tasks.Task<List<Dictionary<string, object>>> GetFolderChildrenAsync(string itemUri, string? xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false), as in the other async wrappers.
            cyroRel.Core.API.Client.ApiResponse<List<Dictionary<string, object>>> localVarResponse = await GetFolderChildrenWithHttpInfoAsync(itemUri, xImpersonation, summary, pagesize, pagenum, cancellationToken).ConfigureAwait(false);
            // Only the list is returned.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Gets a list of folder children. Retrieves a list of folder children.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="pagesize">number of items to be shown per page. (optional)</param>
        /// <param name="pagenum">page number for requesting partial content. Defines the page number to show. The value&#39;s type is uint64. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;Dictionary&lt;string, object&gt;&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<List<Dictionary<string, object>>>> GetFolderChildrenWithHttpInfoAsync(string itemUri, string? xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling FoldersApi->GetFolderChildren");

            // Same construction as the blocking listing.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Required parent URI.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Optional $summary.
            if (summary != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }
            // Optional $pagesize, unchecked.
            if (pagesize != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$pagesize", pagesize));
            }
            // Optional $pagenum, unchecked.
            if (pagenum != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$pagenum", pagenum));
            }
            // Optional impersonation.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // Key entry.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<Dictionary<string, object>>>("/api/v1/folders", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Skipped if GetAsync throws.
            if (ExceptionFactory != null)
            {
                // Same operation name as the blocking form.
                Exception _exception = ExceptionFactory("GetFolderChildren", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response returned.
            return localVarResponse;
        }

        /// <summary>
        /// Gets a list of folder children. Retrieves a list of folder children.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="pagesize">number of items to be shown per page. (optional)</param>
        /// <param name="pagenum">page number for requesting partial content. Defines the page number to show. The value&#39;s type is uint64. (optional)</param>
        /// <returns>List&lt;Dictionary&lt;string, object&gt;&gt;</returns>
        public List<Dictionary<string, object>> GetFolderChildren_0(string itemUri, string? xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null)
        {
            // Same as GetFolderChildren but against /api/v2/folders.
            cyroRel.Core.API.Client.ApiResponse<List<Dictionary<string, object>>> localVarResponse = GetFolderChildren_0WithHttpInfo(itemUri, xImpersonation, summary, pagesize, pagenum);
            // Only the list is returned.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets a list of folder children. Retrieves a list of folder children.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="pagesize">number of items to be shown per page. (optional)</param>
        /// <param name="pagenum">page number for requesting partial content. Defines the page number to show. The value&#39;s type is uint64. (optional)</param>
        /// <returns>ApiResponse of List&lt;Dictionary&lt;string, object&gt;&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse<List<Dictionary<string, object>>> GetFolderChildren_0WithHttpInfo(string itemUri, string? xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling FoldersApi->GetFolderChildren_0");

            // Built as the v1 listing; only path and operation name differ.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Required parent URI.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Optional $summary.
            if (summary != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }
            // Optional page size, passed through unchecked.
            if (pagesize != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$pagesize", pagesize));
            }
            // Optional page number, passed through unchecked.
            if (pagenum != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$pagenum", pagenum));
            }
            // Optional impersonation.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // Key entry.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<Dictionary<string, object>>>("/api/v2/folders", localVarRequestOptions, this.Configuration);
            // Error check after the v2 request.
            if (ExceptionFactory != null)
            {
                // "GetFolderChildren_0" marks the v2 endpoint.
                Exception _exception = ExceptionFactory("GetFolderChildren_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response returned.
            return localVarResponse;
        }

        /// <summary>
        /// Gets a list of folder children. Retrieves a list of folder children.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="pagesize">number of items to be shown per page. (optional)</param>
        /// <param name="pagenum">page number for requesting partial content. Defines the page number to show. The value&#39;s type is uint64. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;Dictionary&lt;string, object&gt;&gt;</returns>
        public async System.Threading.Tasks.Task<List<Dictionary<string, object>>> GetFolderChildren_0Async(string itemUri, string? xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false).
            cyroRel.Core.API.Client.ApiResponse<List<Dictionary<string, object>>> localVarResponse = await GetFolderChildren_0WithHttpInfoAsync(itemUri, xImpersonation, summary, pagesize, pagenum, cancellationToken).ConfigureAwait(false);
            // Only Data is returned.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Gets a list of folder children. Retrieves a list of folder children.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="pagesize">number of items to be shown per page. (optional)</param>
        /// <param name="pagenum">page number for requesting partial content. Defines the page number to show. The value&#39;s type is uint64. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;Dictionary&lt;string, object&gt;&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<List<Dictionary<string, object>>>> GetFolderChildren_0WithHttpInfoAsync(string itemUri, string? xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling FoldersApi->GetFolderChildren_0");

            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Required parent URI.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Optional $summary.
            if (summary != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }
            // Optional page size.
            if (pagesize != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$pagesize", pagesize));
            }
            // Optional page number.
            if (pagenum != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$pagenum", pagenum));
            }
            // Optional impersonation.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // Key entry.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<Dictionary<string, object>>>("/api/v2/folders", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Runs only after GetAsync returns.
            if (ExceptionFactory != null)
            {
                // v2 async operation name.
                Exception _exception = ExceptionFactory("GetFolderChildren_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response returned.
            return localVarResponse;
        }

        /// <summary>
        /// Gets a folder Returns a folder object.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="ifMatch">to control optimistic concurrency control. The query will be answered with HTTP status 200 and a representation of the resource only if the resource does not match one of the ETags.  Otherwise the query will be answered with HTTP status 304 (not modified).   (optional)</param>
        /// <param name="returnDeleted">A request with this parameter set to false (default) will be treated like the deleted folder does not exist.  If this parameter is set to true and the requested folder is marked as deleted, the response will contain the deleted folder. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <returns>Dictionary&lt;string, object&gt;</returns>
        public Dictionary<string, object> GetFolderSummary(string itemUri, string? ifMatch = null, bool? returnDeleted = null, string? xImpersonation = null, bool? summary = null)
        {
            // Returns the folder properties as a loose dictionary; no typed model is applied.
            cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> localVarResponse = GetFolderSummaryWithHttpInfo(itemUri, ifMatch, returnDeleted, xImpersonation, summary);
            // The ETag header from the response is dropped here; the WithHttpInfo form keeps it.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets a folder Returns a folder object.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="ifMatch">to control optimistic concurrency control. The query will be answered with HTTP status 200 and a representation of the resource only if the resource does not match one of the ETags.  Otherwise the query will be answered with HTTP status 304 (not modified).   (optional)</param>
        /// <param name="returnDeleted">A request with this parameter set to false (default) will be treated like the deleted folder does not exist.  If this parameter is set to true and the requested folder is marked as deleted, the response will contain the deleted folder. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, object&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> GetFolderSummaryWithHttpInfo(string itemUri, string? ifMatch = null, bool? returnDeleted = null, string? xImpersonation = null, bool? summary = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling FoldersApi->GetFolderSummary");

            // Reached only with a non-null itemUri.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // GET without a body.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Required folder URI in the query of the /summary path.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Null leaves the server default, which the docs describe as treating a deleted folder
            // as absent.
            if (returnDeleted != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "returnDeleted", returnDeleted));
            }
            // Optional $summary.
            if (summary != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }
            // The value is sent under the header name If-Match, and only when given.
            if (ifMatch != null)
            {
                localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            }
            // Optional impersonation.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // Key entry.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<Dictionary<string, object>>("/api/v1/folders/summary", localVarRequestOptions, this.Configuration);
            // A null factory returns any status unchecked.
            if (ExceptionFactory != null)
            {
                // "GetFolderSummary" names the v1 read.
                Exception _exception = ExceptionFactory("GetFolderSummary", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Returned whole, so status and headers remain available.
            return localVarResponse;
        }

        /// <summary>
        /// Gets a folder Returns a folder object.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="ifMatch">to control optimistic concurrency control. The query will be answered with HTTP status 200 and a representation of the resource only if the resource does not match one of the ETags.  Otherwise the query will be answered with HTTP status 304 (not modified).   (optional)</param>
        /// <param name="returnDeleted">A request with this parameter set to false (default) will be treated like the deleted folder does not exist.  If this parameter is set to true and the requested folder is marked as deleted, the response will contain the deleted folder. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Dictionary&lt;string, object&gt;</returns>
        public async System.Threading.Tasks.Task<Dictionary<string, object>> GetFolderSummaryAsync(string itemUri, string? ifMatch = null, bool? returnDeleted = null, string? xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false).
            cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> localVarResponse = await GetFolderSummaryWithHttpInfoAsync(itemUri, ifMatch, returnDeleted, xImpersonation, summary, cancellationToken).ConfigureAwait(false);
            // Only the dictionary is returned.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Gets a folder Returns a folder object.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="ifMatch">to control optimistic concurrency control. The query will be answered with HTTP status 200 and a representation of the resource only if the resource does not match one of the ETags.  Otherwise the query will be answered with HTTP status 304 (not modified).   (optional)</param>
        /// <param name="returnDeleted">A request with this parameter set to false (default) will be treated like the deleted folder does not exist.  If this parameter is set to true and the requested folder is marked as deleted, the response will contain the deleted folder. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (Dictionary&lt;string, object&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>>> GetFolderSummaryWithHttpInfoAsync(string itemUri, string? ifMatch = null, bool? returnDeleted = null, string? xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling FoldersApi->GetFolderSummary");

            // Same construction as the blocking read.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Required folder URI.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Optional deleted-folder flag.
            if (returnDeleted != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "returnDeleted", returnDeleted));
            }
            // Optional $summary.
            if (summary != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }
            // Optional If-Match header.
            if (ifMatch != null)
            {
                localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            }
            // Optional impersonation.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // Key entry.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<Dictionary<string, object>>("/api/v1/folders/summary", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Skipped if GetAsync throws.
            if (ExceptionFactory != null)
            {
                // Same name as the blocking form.
                Exception _exception = ExceptionFactory("GetFolderSummary", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response returned.
            return localVarResponse;
        }

        /// <summary>
        /// Gets a folder Returns a folder object.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="ifMatch">to control optimistic concurrency control. The query will be answered with HTTP status 200 and a representation of the resource only if the resource does not match one of the ETags.  Otherwise the query will be answered with HTTP status 304 (not modified).   (optional)</param>
        /// <param name="returnDeleted">A request with this parameter set to false (default) will be treated like the deleted folder does not exist.  If this parameter is set to true and the requested folder is marked as deleted, the response will contain the deleted folder. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <returns>Dictionary&lt;string, object&gt;</returns>
        public Dictionary<string, object> GetFolderSummary_0(string itemUri, string? ifMatch = null, bool? returnDeleted = null, string? xImpersonation = null, bool? summary = null)
        {
            // Same as GetFolderSummary but against /api/v2/folders/summary.
            cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> localVarResponse = GetFolderSummary_0WithHttpInfo(itemUri, ifMatch, returnDeleted, xImpersonation, summary);
            // Only the dictionary is returned.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets a folder Returns a folder object.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="ifMatch">to control optimistic concurrency control. The query will be answered with HTTP status 200 and a representation of the resource only if the resource does not match one of the ETags.  Otherwise the query will be answered with HTTP status 304 (not modified).   (optional)</param>
        /// <param name="returnDeleted">A request with this parameter set to false (default) will be treated like the deleted folder does not exist.  If this parameter is set to true and the requested folder is marked as deleted, the response will contain the deleted folder. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, object&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> GetFolderSummary_0WithHttpInfo(string itemUri, string? ifMatch = null, bool? returnDeleted = null, string? xImpersonation = null, bool? summary = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling FoldersApi->GetFolderSummary_0");

            // Built as the v1 read; path and operation name differ.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Required folder URI.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Optional deleted-folder flag.
            if (returnDeleted != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "returnDeleted", returnDeleted));
            }
            // Optional $summary.
            if (summary != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }
            // Optional If-Match header.
            if (ifMatch != null)
            {
                localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            }
            // Optional impersonation.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // Key entry.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<Dictionary<string, object>>("/api/v2/folders/summary", localVarRequestOptions, this.Configuration);
            // Error check after the v2 read.
            if (ExceptionFactory != null)
            {
                // "GetFolderSummary_0" marks the v2 endpoint.
                Exception _exception = ExceptionFactory("GetFolderSummary_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response returned.
            return localVarResponse;
        }

        /// <summary>
        /// Gets a folder Returns a folder object.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="ifMatch">to control optimistic concurrency control. The query will be answered with HTTP status 200 and a representation of the resource only if the resource does not match one of the ETags.  Otherwise the query will be answered with HTTP status 304 (not modified).   (optional)</param>
        /// <param name="returnDeleted">A request with this parameter set to false (default) will be treated like the deleted folder does not exist.  If this parameter is set to true and the requested folder is marked as deleted, the response will contain the deleted folder. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Dictionary&lt;string, object&gt;</returns>
        public async System.Threading.Tasks.Task<Dictionary<string, object>> GetFolderSummary_0Async(string itemUri, string? ifMatch = null, bool? returnDeleted = null, string? xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false).
            cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> localVarResponse = await GetFolderSummary_0WithHttpInfoAsync(itemUri, ifMatch, returnDeleted, xImpersonation, summary, cancellationToken).ConfigureAwait(false);
            // Only Data is returned.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Gets a folder Returns a folder object.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="ifMatch">to control optimistic concurrency control. The query will be answered with HTTP status 200 and a representation of the resource only if the resource does not match one of the ETags.  Otherwise the query will be answered with HTTP status 304 (not modified).   (optional)</param>
        /// <param name="returnDeleted">A request with this parameter set to false (default) will be treated like the deleted folder does not exist.  If this parameter is set to true and the requested folder is marked as deleted, the response will contain the deleted folder. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (Dictionary&lt;string, object&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>>> GetFolderSummary_0WithHttpInfoAsync(string itemUri, string? ifMatch = null, bool? returnDeleted = null, string? xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling FoldersApi->GetFolderSummary_0");

            // Keep in step with the blocking v2 read.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Required folder URI.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Optional deleted-folder flag.
            if (returnDeleted != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "returnDeleted", returnDeleted));
            }
            // Optional $summary.
            if (summary != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }
            // Optional If-Match header.
            if (ifMatch != null)
            {
                localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            }
            // Optional impersonation.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // Key entry.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<Dictionary<string, object>>("/api/v2/folders/summary", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Runs only after GetAsync returns.
            if (ExceptionFactory != null)
            {
                // v2 async operation name.
                Exception _exception = ExceptionFactory("GetFolderSummary_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response returned.
            return localVarResponse;
        }

        /// <summary>
        /// Indexes an existing Folder Indexes an existing Folder and all its content  For complete information please refer to the &lt;a href&#x3D;\&quot;#section/Authentication\&quot;&gt;Authentication&lt;/a&gt; section.  
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <returns></returns>
        public void IndexFolder(string itemUri, string? xImpersonation = null)
        {
            // The response is discarded, so a failure shows only as an exception from
            // ExceptionFactory.
            IndexFolderWithHttpInfo(itemUri, xImpersonation);
        }

        /// <summary>
        /// Indexes an existing Folder Indexes an existing Folder and all its content  For complete information please refer to the &lt;a href&#x3D;\&quot;#section/Authentication\&quot;&gt;Authentication&lt;/a&gt; section.  
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public cyroRel.Core.API.Client.ApiResponse<Object> IndexFolderWithHttpInfo(string itemUri, string? xImpersonation = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling FoldersApi->IndexFolder");

            // Reached only with a non-null itemUri.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Empty because this POST sends no body; the folder is named only in the query.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Required folder URI.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Indexing runs as the impersonated user when given.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // Key entry.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<Object>("/api/v1/folders/index", localVarRequestOptions, this.Configuration);
            // The server may already have started indexing when this check runs.
            if (ExceptionFactory != null)
            {
                // "IndexFolder" names the v1 endpoint.
                Exception _exception = ExceptionFactory("IndexFolder", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The response carries no typed body.
            return localVarResponse;
        }

        /// <summary>
        /// Indexes an existing Folder Indexes an existing Folder and all its content  For complete information please refer to the &lt;a href&#x3D;\&quot;#section/Authentication\&quot;&gt;Authentication&lt;/a&gt; section.  
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task IndexFolderAsync(string itemUri, string? xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false); the response is discarded.
            await IndexFolderWithHttpInfoAsync(itemUri, xImpersonation, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Indexes an existing Folder Indexes an existing Folder and all its content  For complete information please refer to the &lt;a href&#x3D;\&quot;#section/Authentication\&quot;&gt;Authentication&lt;/a&gt; section.  
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<Object>> IndexFolderWithHttpInfoAsync(string itemUri, string? xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling FoldersApi->IndexFolder");

            // Same construction as the blocking index call.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Required folder URI.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Optional impersonation.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // Key entry.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<Object>("/api/v1/folders/index", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Skipped if PostAsync throws.
            if (ExceptionFactory != null)
            {
                // Same name as the blocking form.
                Exception _exception = ExceptionFactory("IndexFolder", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response returned.
            return localVarResponse;
        }

        /// <summary>
        /// Indexes an existing Folder Indexes an existing Folder and all its content  For complete information please refer to the &lt;a href&#x3D;\&quot;#section/Authentication\&quot;&gt;Authentication&lt;/a&gt; section.  
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <returns></returns>
        public void IndexFolder_0(string itemUri, string? xImpersonation = null)
        {
            // Same as IndexFolder but against /api/v2/folders/index; the response is discarded.
            IndexFolder_0WithHttpInfo(itemUri, xImpersonation);
        }

        /// <summary>
        /// Indexes an existing Folder Indexes an existing Folder and all its content  For complete information please refer to the &lt;a href&#x3D;\&quot;#section/Authentication\&quot;&gt;Authentication&lt;/a&gt; section.  
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public cyroRel.Core.API.Client.ApiResponse<Object> IndexFolder_0WithHttpInfo(string itemUri, string? xImpersonation = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling FoldersApi->IndexFolder_0");

            // Built as the v1 index call.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Required folder URI.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Optional impersonation.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // Key entry.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<Object>("/api/v2/folders/index", localVarRequestOptions, this.Configuration);
            // Error check after the v2 request.
            if (ExceptionFactory != null)
            {
                // "IndexFolder_0" marks the v2 endpoint.
                Exception _exception = ExceptionFactory("IndexFolder_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response returned.
            return localVarResponse;
        }

        /// <summary>
        /// Indexes an existing Folder Indexes an existing Folder and all its content  For complete information please refer to the &lt;a href&#x3D;\&quot;#section/Authentication\&quot;&gt;Authentication&lt;/a&gt; section.  
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task IndexFolder_0Async(string itemUri, string? xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false); the response is discarded.
            await IndexFolder_0WithHttpInfoAsync(itemUri, xImpersonation, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Indexes an existing Folder Indexes an existing Folder and all its content  For complete information please refer to the &lt;a href&#x3D;\&quot;#section/Authentication\&quot;&gt;Authentication&lt;/a&gt; section.  
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<Object>> IndexFolder_0WithHttpInfoAsync(string itemUri, string? xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling FoldersApi->IndexFolder_0");

            // Keep in step with the blocking v2 index call.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No body.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Required folder URI.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Optional impersonation.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // Key entry.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<Object>("/api/v2/folders/index", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Runs only after PostAsync returns.
            if (ExceptionFactory != null)
            {
                // v2 async operation name.
                Exception _exception = ExceptionFactory("IndexFolder_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response returned.
            return localVarResponse;
        }

        /// <summary>
        /// Move an existing folder Move an existing folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="targetItemUri">URI of the target folder.</param>
        /// <param name="ifMatch">to control optimistic concurrency control.  The etag must match the ETag of the latest version of the requested resource. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="operation">(optional)</param>
        /// <returns>Dictionary&lt;string, object&gt;</returns>
        public Dictionary<string, object> MoveFolder(string itemUri, string targetItemUri, string? ifMatch = null, string? xImpersonation = null, bool? summary = null, List<Operation>? operation = null)
        {
            // Both source and target URIs are required. The operation list is optional and goes in
            // the body.
            cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> localVarResponse = MoveFolderWithHttpInfo(itemUri, targetItemUri, ifMatch, xImpersonation, summary, operation);
            // Only the body describing the result is returned.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Move an existing folder Move an existing folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="targetItemUri">URI of the target folder.</param>
        /// <param name="ifMatch">to control optimistic concurrency control.  The etag must match the ETag of the latest version of the requested resource. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="operation">(optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, object&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> MoveFolderWithHttpInfo(string itemUri, string targetItemUri, string? ifMatch = null, string? xImpersonation = null, bool? summary = null, List<Operation>? operation = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling FoldersApi->MoveFolder");
            // verify the required parameter 'targetItemUri' is set
            if (targetItemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'targetItemUri' when calling FoldersApi->MoveFolder");

            // Reached only when both URIs are non-null; empty strings still pass.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Body types allowed for the optional operation list.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Source and target both travel in the query string; neither is part of the path.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Target folder URI, always sent.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "targetItemUri", targetItemUri));
            // Optional $summary.
            if (summary != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }
            // Optional ETag condition on the moved folder.
            if (ifMatch != null)
            {
                localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            }
            // Optional impersonation.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }
            // A null operation list is assigned as is, so the move can be sent without a body.
            localVarRequestOptions.Data = operation;

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // Key entry.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<Dictionary<string, object>>("/api/v1/folders/move", localVarRequestOptions, this.Configuration);
            // The move has already been carried out by the server, if it accepted the request,
            // before this check.
            if (ExceptionFactory != null)
            {
                // "MoveFolder" names the v1 endpoint.
                Exception _exception = ExceptionFactory("MoveFolder", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response returned.
            return localVarResponse;
        }

        /// <summary>
        /// Move an existing folder Move an existing folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="targetItemUri">URI of the target folder.</param>
        /// <param name="ifMatch">to control optimistic concurrency control.  The etag must match the ETag of the latest version of the requested resource. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="operation">(optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Dictionary&lt;string, object&gt;</returns>
        public async System.Threading.Tasks.Task<Dictionary<string, object>> MoveFolderAsync(string itemUri, string targetItemUri, string? ifMatch = null, string? xImpersonation = null, bool? summary = null, List<Operation>? operation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false).
            cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> localVarResponse = await MoveFolderWithHttpInfoAsync(itemUri, targetItemUri, ifMatch, xImpersonation, summary, operation, cancellationToken).ConfigureAwait(false);
            // Only Data is returned.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Move an existing folder Move an existing folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="targetItemUri">URI of the target folder.</param>
        /// <param name="ifMatch">to control optimistic concurrency control.  The etag must match the ETag of the latest version of the requested resource. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="operation">(optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (Dictionary&lt;string, object&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>>> MoveFolderWithHttpInfoAsync(string itemUri, string targetItemUri, string? ifMatch = null, string? xImpersonation = null, bool? summary = null, List<Operation>? operation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling FoldersApi->MoveFolder");
            // verify the required parameter 'targetItemUri' is set
            if (targetItemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'targetItemUri' when calling FoldersApi->MoveFolder");

            // Same construction as the blocking move.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Body types for the optional operation list.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Required source URI.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Required target URI.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "targetItemUri", targetItemUri));
            // Optional $summary.
            if (summary != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }
            // Optional If-Match header.
            if (ifMatch != null)
            {
                localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            }
            // Optional impersonation.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }
            // Body may be null.
            localVarRequestOptions.Data = operation;

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // Key entry.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<Dictionary<string, object>>("/api/v1/folders/move", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Skipped if PostAsync throws.
            if (ExceptionFactory != null)
            {
                // Same name as the blocking form.
                Exception _exception = ExceptionFactory("MoveFolder", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response returned.
            return localVarResponse;
        }

        /// <summary>
        /// Move an existing folder Move an existing folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="targetItemUri">URI of the target folder.</param>
        /// <param name="ifMatch">to control optimistic concurrency control.  The etag must match the ETag of the latest version of the requested resource. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="operation">(optional)</param>
        /// <returns>Dictionary&lt;string, object&gt;</returns>
        public Dictionary<string, object> MoveFolder_0(string itemUri, string targetItemUri, string? ifMatch = null, string? xImpersonation = null, bool? summary = null, List<Operation>? operation = null)
        {
            // Same as MoveFolder but against /api/v2/folders/move.
            cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> localVarResponse = MoveFolder_0WithHttpInfo(itemUri, targetItemUri, ifMatch, xImpersonation, summary, operation);
            // Only Data is returned.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Move an existing folder Move an existing folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="targetItemUri">URI of the target folder.</param>
        /// <param name="ifMatch">to control optimistic concurrency control.  The etag must match the ETag of the latest version of the requested resource. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="operation">(optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, object&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> MoveFolder_0WithHttpInfo(string itemUri, string targetItemUri, string? ifMatch = null, string? xImpersonation = null, bool? summary = null, List<Operation>? operation = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling FoldersApi->MoveFolder_0");
            // verify the required parameter 'targetItemUri' is set
            if (targetItemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'targetItemUri' when calling FoldersApi->MoveFolder_0");

            // Built as the v1 move; path and operation name differ.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Body types for the optional operation list.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Required source URI.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Required target URI.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "targetItemUri", targetItemUri));
            // Optional $summary.
            if (summary != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }
            // Optional If-Match header.
            if (ifMatch != null)
            {
                localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            }
            // Optional impersonation.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }
            // Body may be null.
            localVarRequestOptions.Data = operation;

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // Key entry.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<Dictionary<string, object>>("/api/v2/folders/move", localVarRequestOptions, this.Configuration);
            // Error check after the v2 move.
            if (ExceptionFactory != null)
            {
                // "MoveFolder_0" marks the v2 endpoint.
                Exception _exception = ExceptionFactory("MoveFolder_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response returned.
            return localVarResponse;
        }

        /// <summary>
        /// Move an existing folder Move an existing folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="targetItemUri">URI of the target folder.</param>
        /// <param name="ifMatch">to control optimistic concurrency control.  The etag must match the ETag of the latest version of the requested resource. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="operation">(optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Dictionary&lt;string, object&gt;</returns>
        public async System.Threading.Tasks.Task<Dictionary<string, object>> MoveFolder_0Async(string itemUri, string targetItemUri, string? ifMatch = null, string? xImpersonation = null, bool? summary = null, List<Operation>? operation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false).
            cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> localVarResponse = await MoveFolder_0WithHttpInfoAsync(itemUri, targetItemUri, ifMatch, xImpersonation, summary, operation, cancellationToken).ConfigureAwait(false);
            // Only Data is returned.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Move an existing folder Move an existing folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="targetItemUri">URI of the target folder.</param>
        /// <param name="ifMatch">to control optimistic concurrency control.  The etag must match the ETag of the latest version of the requested resource. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="operation">(optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (Dictionary&lt;string, object&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>>> MoveFolder_0WithHttpInfoAsync(string itemUri, string targetItemUri, string? ifMatch = null, string? xImpersonation = null, bool? summary = null, List<Operation>? operation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling FoldersApi->MoveFolder_0");
            // verify the required parameter 'targetItemUri' is set
            if (targetItemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'targetItemUri' when calling FoldersApi->MoveFolder_0");

            // Keep in step with the blocking v2 move.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Body types for the optional operation list.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Required source URI.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Required target URI.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "targetItemUri", targetItemUri));
            // Optional $summary.
            if (summary != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }
            // Optional If-Match header.
            if (ifMatch != null)
            {
                localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            }
            // Optional impersonation.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }
            // Body may be null.
            localVarRequestOptions.Data = operation;

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // Key entry.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<Dictionary<string, object>>("/api/v2/folders/move", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Runs only after PostAsync returns.
            if (ExceptionFactory != null)
            {
                // v2 async operation name.
                Exception _exception = ExceptionFactory("MoveFolder_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response returned.
            return localVarResponse;
        }

        /// <summary>
        /// Update folder partially Update folder partially.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="operation"></param>
        /// <param name="ifMatch">to control optimistic concurrency control.  The etag must match the ETag of the latest version of the requested resource. (optional)</param>
        /// <param name="disableFulltext">if set to true, the operation does not trigger full text indexing. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <returns>Dictionary&lt;string, object&gt;</returns>
        public Dictionary<string, object> PatchFolder(string itemUri, List<Operation> operation, string? ifMatch = null, bool? disableFulltext = null, string? xImpersonation = null, bool? summary = null)
        {
            // There is only a v2 form of this call. The operation list is required here, unlike in
            // MoveFolder.
            cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> localVarResponse = PatchFolderWithHttpInfo(itemUri, operation, ifMatch, disableFulltext, xImpersonation, summary);
            // Only the updated folder body is returned.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Update folder partially Update folder partially.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="operation"></param>
        /// <param name="ifMatch">to control optimistic concurrency control.  The etag must match the ETag of the latest version of the requested resource. (optional)</param>
        /// <param name="disableFulltext">if set to true, the operation does not trigger full text indexing. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, object&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> PatchFolderWithHttpInfo(string itemUri, List<Operation> operation, string? ifMatch = null, bool? disableFulltext = null, string? xImpersonation = null, bool? summary = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling FoldersApi->PatchFolder");
            // verify the required parameter 'operation' is set
            if (operation == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'operation' when calling FoldersApi->PatchFolder");

            // Reached only with non-null itemUri and operation. An empty operation list passes the
            // check and is sent.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Only the JSON Patch media type is offered, matching a body that is a list of patch
            // operations.
            string[] _contentTypes = new string[] {
                "application/json-patch+json"
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            // A Content-Type set in DefaultHeaders would still replace json-patch+json here.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Required folder URI in the query.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Null sends no disableFulltext and the server default applies; true asks the server
            // not to start full-text indexing.
            if (disableFulltext != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "disableFulltext", disableFulltext));
            }
            // Optional $summary.
            if (summary != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }
            // Optional ETag condition.
            if (ifMatch != null)
            {
                localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            }
            // Optional impersonation.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }
            // The operation list is the body and is never null at this point.
            localVarRequestOptions.Data = operation;

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // Key entry.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Patch<Dictionary<string, object>>("/api/v2/folders/patch", localVarRequestOptions, this.Configuration);
            // The patch has already been applied by the server, if it accepted the request, before
            // this check.
            if (ExceptionFactory != null)
            {
                // "PatchFolder" names this endpoint.
                Exception _exception = ExceptionFactory("PatchFolder", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response returned.
            return localVarResponse;
        }

        /// <summary>
        /// Update folder partially Update folder partially.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="operation"></param>
        /// <param name="ifMatch">to control optimistic concurrency control.  The etag must match the ETag of the latest version of the requested resource. (optional)</param>
        /// <param name="disableFulltext">if set to true, the operation does not trigger full text indexing. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Dictionary&lt;string, object&gt;</returns>
        public async System.Threading.Tasks.Task<Dictionary<string, object>> PatchFolderAsync(string itemUri, List<Operation> operation, string? ifMatch = null, bool? disableFulltext = null, string? xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false).
            cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> localVarResponse = await PatchFolderWithHttpInfoAsync(itemUri, operation, ifMatch, disableFulltext, xImpersonation, summary, cancellationToken).ConfigureAwait(false);
            // Only Data is returned.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Update folder partially Update folder partially.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="operation"></param>
        /// <param name="ifMatch">to control optimistic concurrency control.  The etag must match the ETag of the latest version of the requested resource. (optional)</param>
        /// <param name="disableFulltext">if set to true, the operation does not trigger full text indexing. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (Dictionary&lt;string, object&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>>> PatchFolderWithHttpInfoAsync(string itemUri, List<Operation> operation, string? ifMatch = null, bool? disableFulltext = null, string? xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling FoldersApi->PatchFolder");
            // verify the required parameter 'operation' is set
            if (operation == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'operation' when calling FoldersApi->PatchFolder");

            // Same construction as the blocking patch.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // JSON Patch media type only.
            string[] _contentTypes = new string[] {
                "application/json-patch+json"
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Required folder URI.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Optional full-text flag.
            if (disableFulltext != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "disableFulltext", disableFulltext));
            }
            // Optional $summary.
            if (summary != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }
            // Optional If-Match header.
            if (ifMatch != null)
            {
                localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            }
            // Optional impersonation.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }
            // Required body, already checked for null.
            localVarRequestOptions.Data = operation;

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // Key entry.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PatchAsync<Dictionary<string, object>>("/api/v2/folders/patch", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Skipped if PatchAsync throws.
            if (ExceptionFactory != null)
            {
                // Same name as the blocking form.
                Exception _exception = ExceptionFactory("PatchFolder", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response returned.
            return localVarResponse;
        }

        /// <summary>
        /// Update folder Update folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="requestBody"></param>
        /// <param name="ifMatch">to control optimistic concurrency control.  The etag must match the ETag of the latest version of the requested resource. (optional)</param>
        /// <param name="disableFulltext">if set to true, the operation does not trigger full text indexing. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <returns>Dictionary&lt;string, object&gt;</returns>
        public Dictionary<string, object> UpdateFolder(string itemUri, Dictionary<string, object> requestBody, string? ifMatch = null, bool? disableFulltext = null, string? xImpersonation = null, bool? summary = null)
        {
            // Sends a plain property dictionary as a PATCH, as opposed to PatchFolder's list of
            // patch operations.
            cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> localVarResponse = UpdateFolderWithHttpInfo(itemUri, requestBody, ifMatch, disableFulltext, xImpersonation, summary);
            // Only the updated folder body is returned.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Update folder Update folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="requestBody"></param>
        /// <param name="ifMatch">to control optimistic concurrency control.  The etag must match the ETag of the latest version of the requested resource. (optional)</param>
        /// <param name="disableFulltext">if set to true, the operation does not trigger full text indexing. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, object&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> UpdateFolderWithHttpInfo(string itemUri, Dictionary<string, object> requestBody, string? ifMatch = null, bool? disableFulltext = null, string? xImpersonation = null, bool? summary = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling FoldersApi->UpdateFolder");
            // verify the required parameter 'requestBody' is set
            if (requestBody == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'requestBody' when calling FoldersApi->UpdateFolder");

            // Reached only with non-null itemUri and requestBody. An empty dictionary passes the
            // check and is sent.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Plain JSON, since the body is a property dictionary rather than patch operations.
            string[] _contentTypes = new string[] {
                "application/json"
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Required folder URI in the query of /api/v2/folders.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Optional full-text flag, server default when null.
            if (disableFulltext != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "disableFulltext", disableFulltext));
            }
            // Optional $summary.
            if (summary != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }
            // Optional ETag condition.
            if (ifMatch != null)
            {
                localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            }
            // Optional impersonation.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }
            // Required dictionary body, already checked for null.
            localVarRequestOptions.Data = requestBody;

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // Key entry.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Patch<Dictionary<string, object>>("/api/v2/folders", localVarRequestOptions, this.Configuration);
            // The update has already been applied by the server, if it accepted the request,
            // before this check.
            if (ExceptionFactory != null)
            {
                // "UpdateFolder" names this endpoint.
                Exception _exception = ExceptionFactory("UpdateFolder", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response returned.
            return localVarResponse;
        }

        /// <summary>
        /// Update folder Update folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="requestBody"></param>
        /// <param name="ifMatch">to control optimistic concurrency control.  The etag must match the ETag of the latest version of the requested resource. (optional)</param>
        /// <param name="disableFulltext">if set to true, the operation does not trigger full text indexing. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Dictionary&lt;string, object&gt;</returns>
        public async System.Threading.Tasks.Task<Dictionary<string, object>> UpdateFolderAsync(string itemUri, Dictionary<string, object> requestBody, string? ifMatch = null, bool? disableFulltext = null, string? xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false).
            cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>> localVarResponse = await UpdateFolderWithHttpInfoAsync(itemUri, requestBody, ifMatch, disableFulltext, xImpersonation, summary, cancellationToken).ConfigureAwait(false);
            // Only Data is returned.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Update folder Update folder.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">URI of the folder.</param>
        /// <param name="requestBody"></param>
        /// <param name="ifMatch">to control optimistic concurrency control.  The etag must match the ETag of the latest version of the requested resource. (optional)</param>
        /// <param name="disableFulltext">if set to true, the operation does not trigger full text indexing. (optional)</param>
        /// <param name="xImpersonation">Acts on behalf of the given user. (optional)</param>
        /// <param name="summary">This query parameter overwrites the global GET query parameter &#39;$summary&#39; and allows to on-/disable the HATEOAS _links on a per request basis. The _links object contains references to other/related resources.  Controlling _links: _links can be controlled by supplying the $summary query parameter with value &#39;true&#39; for showing _links and &#39;false&#39; for not showing _links.  Usage example: * /projectService/organizations/10000/users?$summary&#x3D;false will not show _links references in response.  (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (Dictionary&lt;string, object&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<Dictionary<string, object>>> UpdateFolderWithHttpInfoAsync(string itemUri, Dictionary<string, object> requestBody, string? ifMatch = null, bool? disableFulltext = null, string? xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling FoldersApi->UpdateFolder");
            // verify the required parameter 'requestBody' is set
            if (requestBody == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'requestBody' when calling FoldersApi->UpdateFolder");

            // Same construction as the blocking update.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Plain JSON body type.
            string[] _contentTypes = new string[] {
                "application/json"
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            {
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);
            }

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            {
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);
            }
            // Required folder URI.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Optional full-text flag.
            if (disableFulltext != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "disableFulltext", disableFulltext));
            }
            // Optional $summary.
            if (summary != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }
            // Optional If-Match header.
            if (ifMatch != null)
            {
                localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            }
            // Optional impersonation.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }
            // Required dictionary body.
            localVarRequestOptions.Data = requestBody;

            // authentication (HTTPBasic) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }

            // authentication (ApiKeyAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // Key entry.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic entry.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PatchAsync<Dictionary<string, object>>("/api/v2/folders", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Runs only after PatchAsync returns.
            if (ExceptionFactory != null)
            {
                // Same name as the blocking form.
                Exception _exception = ExceptionFactory("UpdateFolder", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Full response returned.
            return localVarResponse;
        }

    }
}

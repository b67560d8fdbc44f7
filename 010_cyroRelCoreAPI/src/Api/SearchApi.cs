using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using RestSharp;
using Polly;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public class SearchApi : ISearchApi, ISearchApiSync, IApiAccessor, ISearchApiAsync
    {
        /// <summary>
        /// Until a constructor replaces it, this factory returns null for every response, so no
        /// call would ever throw on an error status. Every constructor shown overwrites it with
        /// DefaultExceptionFactory.
        /// </summary>
        private cyroRel.Core.API.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchApi"/> class
        /// using Configuration.Default
        /// </summary>
        public SearchApi() : this((string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchApi"/> class
        /// using Configuration.Default
        /// </summary>
        /// <param name="basePath">The target service's base path in URL format.</param>
        public SearchApi(string basePath)
        {
            // The global configuration is merged with one that carries only the base path. A null
            // basePath, as passed by the parameterless constructor, leaves the merged result to
            // decide the path.
            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                new cyroRel.Core.API.Client.Configuration { BasePath = basePath }
            );
            // The synchronous and asynchronous clients are separate instances built from the same
            // merged base path. Changing Configuration.BasePath afterwards does not rebuild either
            // client.
            this.Client = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            // Kept as its own instance so the async paths can be replaced or mocked independently
            // of Client.
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchApi"/> class
        /// </summary>
        public SearchApi(cyroRel.Core.API.Client.Configuration configuration)
        {
            // The check runs before merging so a missing configuration fails with its own
            // parameter name rather than failing inside the merge.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The caller's configuration is layered over GlobalConfiguration.Instance, so settings
            // the caller leaves unset can still come from the global instance.
            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public SearchApi(cyroRel.Core.API.Client.ISynchronousClient client, cyroRel.Core.API.Client.IAsynchronousClient asyncClient, cyroRel.Core.API.Client.IReadableConfiguration configuration)
        {
            // All three dependencies are required. Each is dereferenced on every request, so a
            // null here would otherwise surface only at the first call.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // Unlike the other constructors, the three objects here are used exactly as given. The
            // configuration is not merged with GlobalConfiguration, and the clients are not tied
            // to its base path.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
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
        /// <value>The base path</value>
        public String GetBasePath()
        {
            // This reads the current Configuration, which may differ from the base path the
            // clients were built with if Configuration was reassigned.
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
                // Invoking a multicast delegate returns only the last handler's result, so
                // exceptions built by earlier handlers would be lost. The getter rejects such a
                // chain on every read, which means each API call below throws
                // InvalidOperationException at its ExceptionFactory check if a chain was assigned.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // The setter accepts anything, including null and multicast chains. A null factory
            // turns off response checking, and a chain is rejected only later when the getter
            // runs.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Fulltext search 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="searchText">searchText (optional)</param>
        /// <param name="scope">scope (optional)</param>
        /// <param name="siteType">siteType (optional)</param>
        /// <param name="itemUri">itemUri (optional)</param>
        /// <param name="useCommonNames">useCommonNames (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary">Adds summary of query results to response (optional)</param>
        /// <param name="pagesize">Number of items per page (optional)</param>
        /// <param name="pagenum">Page index (optional)</param>
        /// <param name="select">Select properties to be returned (optional)</param>
        /// <returns>SearchResultDTO</returns>
        public cyroRel.Core.API.Model.SearchResultDTO GetByFulltext(string searchText = null, cyroRel.Core.API.Model.SearchScope? scope = null, cyroRel.Core.API.Model.HierarchySiteType? siteType = null, string itemUri = null, bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null)
        {
            ApiResponse<cyroRel.Core.API.Model.SearchResultDTO> localVarResponse = GetByFulltextWithHttpInfo(searchText, scope, siteType, itemUri, useCommonNames, xImpersonation, summary, pagesize, pagenum, select);
            // Only Data is handed back. If the factory let a non-success response through, this
            // can be null or a default object, and the status is lost.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Fulltext search 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="searchText">searchText (optional)</param>
        /// <param name="scope">scope (optional)</param>
        /// <param name="siteType">siteType (optional)</param>
        /// <param name="itemUri">itemUri (optional)</param>
        /// <param name="useCommonNames">useCommonNames (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary">Adds summary of query results to response (optional)</param>
        /// <param name="pagesize">Number of items per page (optional)</param>
        /// <param name="pagenum">Page index (optional)</param>
        /// <param name="select">Select properties to be returned (optional)</param>
        /// <returns>ApiResponse of SearchResultDTO</returns>
        public ApiResponse<cyroRel.Core.API.Model.SearchResultDTO> GetByFulltextWithHttpInfo(string searchText = null, cyroRel.Core.API.Model.SearchScope? scope = null, cyroRel.Core.API.Model.HierarchySiteType? siteType = null, string itemUri = null, bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null)
        {
            // The options start from the configuration's default headers. Everything added below
            // is merged onto those defaults, so a name already present there meets a second add.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // The fulltext search is a GET with no body, so no request content type is offered.
            String[] _contentTypes = new String[] {
            };
            // Only JSON variants are offered here, while the structured and form searches also
            // list CSV, XML and YAML.
            String[] _accepts = new String[] {
                    "application/json",
                    "application/json+hateoas"
                };


            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // The default headers from the configuration are copied into the options first. A
            // Content-Type already present there takes precedence and is not overwritten. With no
            // body content types listed, no Content-Type is added whenever the selector returns
            // null.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // A configured default Accept header also wins over the one chosen from _accepts, so a
            // global Accept setting can request a format this method's declared result type cannot
            // hold.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Each query parameter is sent only when its argument is non-null, so leaving an
            // argument out lets the server apply its own default. An empty string is still sent as
            // an empty value.
            if (searchText != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "searchText", searchText));
            if (scope != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "scope", scope));
            if (siteType != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "siteType", siteType));
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (useCommonNames != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "useCommonNames", useCommonNames));
            // The paging and projection options use $-prefixed names such as $summary, $pagesize,
            // $pagenum and $select, while search inputs like searchText have plain names. Renaming
            // either group changes what the server sees.
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            // pagesize and pagenum go to the server unchecked. Zero or negative values are passed
            // through as they are, and their meaning is left to the server.
            if (pagesize != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$pagesize", pagesize));
            if (pagenum != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$pagenum", pagenum));
            if (select != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$select", select));
            // X-Impersonation is added only for a non-null argument, which makes the request run
            // as another user. An empty string still adds the header. HeaderParameters.Add is also
            // used here, so a default header of the same name already in the configuration would
            // meet this second add.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // A bearer token is attached only when AccessToken is non-empty, and the token text is
            // appended after "Bearer " unchanged.
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // The API key travels in the query string under the name "key", not in a header, so it
            // becomes part of the request URL. GetApiKeyWithPrefix is evaluated twice: once for
            // the test and once for the value.
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthScheme) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Both the bearer branch and this branch add under the key "Authorization", so
                // configuring an access token together with a user name or password puts two adds
                // of the same header name into HeaderParameters.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<cyroRel.Core.API.Model.SearchResultDTO>("/api/v1/search", localVarRequestOptions, this.Configuration);

            // The property getter runs here, so a multicast factory throws
            // InvalidOperationException at this point, after the HTTP request has already been
            // sent.
            if (ExceptionFactory != null)
            {
                // The operation name passed to the factory is the short method name, shared by the
                // sync and async variants and by the WithHttpInfo forms. A factory that switches
                // on names has to use these strings.
                Exception exception = ExceptionFactory("GetByFulltext", localVarResponse);
                // A null result from the factory means the response is accepted and returned as it
                // is, including its status code and raw content.
                if (exception != null) throw exception;
            }

            // The full ApiResponse is returned, so callers can read the status and headers that
            // the plain GetByFulltext discards.
            return localVarResponse;
        }

        /// <summary>
        /// Fulltext search 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="searchText">searchText (optional)</param>
        /// <param name="scope">scope (optional)</param>
        /// <param name="siteType">siteType (optional)</param>
        /// <param name="itemUri">itemUri (optional)</param>
        /// <param name="useCommonNames">useCommonNames (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary">Adds summary of query results to response (optional)</param>
        /// <param name="pagesize">Number of items per page (optional)</param>
        /// <param name="pagenum">Page index (optional)</param>
        /// <param name="select">Select properties to be returned (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of SearchResultDTO</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Model.SearchResultDTO> GetByFulltextAsync(string searchText = null, cyroRel.Core.API.Model.SearchScope? scope = null, cyroRel.Core.API.Model.HierarchySiteType? siteType = null, string itemUri = null, bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context, so a caller that blocks on this task from a UI or request context does not
            // wait on its own thread.
            cyroRel.Core.API.Client.ApiResponse<cyroRel.Core.API.Model.SearchResultDTO> localVarResponse = await GetByFulltextWithHttpInfoAsync(searchText, scope, siteType, itemUri, useCommonNames, xImpersonation, summary, pagesize, pagenum, select, cancellationToken).ConfigureAwait(false);
            // As in the blocking version, only the deserialized body is returned.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Fulltext search 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="searchText">searchText (optional)</param>
        /// <param name="scope">scope (optional)</param>
        /// <param name="siteType">siteType (optional)</param>
        /// <param name="itemUri">itemUri (optional)</param>
        /// <param name="useCommonNames">useCommonNames (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary">Adds summary of query results to response (optional)</param>
        /// <param name="pagesize">Number of items per page (optional)</param>
        /// <param name="pagenum">Page index (optional)</param>
        /// <param name="select">Select properties to be returned (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (SearchResultDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<cyroRel.Core.API.Model.SearchResultDTO>> GetByFulltextWithHttpInfoAsync(string searchText = null, cyroRel.Core.API.Model.SearchScope? scope = null, cyroRel.Core.API.Model.HierarchySiteType? siteType = null, string itemUri = null, bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // The async variant builds exactly the same request as GetByFulltextWithHttpInfo. Any
            // change to parameters, headers or authentication has to be made in both.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                    "application/json",
                    "application/json+hateoas"
                };


            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            if (searchText != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "searchText", searchText));
            if (scope != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "scope", scope));
            if (siteType != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "siteType", siteType));
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (useCommonNames != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "useCommonNames", useCommonNames));
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            if (pagesize != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$pagesize", pagesize));
            if (pagenum != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$pagenum", pagenum));
            if (select != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$select", select));
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthScheme) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<cyroRel.Core.API.Model.SearchResultDTO>("/api/v1/search", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                // The async path reports the same operation name as the sync path, so a factory
                // cannot tell the two apart from the name alone.
                Exception exception = ExceptionFactory("GetByFulltext", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Structured search 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="useCommonNames">useCommonNames (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary">Adds summary of query results to response (optional)</param>
        /// <param name="pagesize">Number of items per page (optional)</param>
        /// <param name="pagenum">Page index (optional)</param>
        /// <param name="select">Select properties to be returned (optional)</param>
        /// <param name="searchQuery">Structured search (optional)</param>
        /// <returns>SearchResultDTO</returns>
        public cyroRel.Core.API.Model.SearchResultDTO GetBySearchQuery(bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null, cyroRel.Core.API.Model.SearchQuery searchQuery = null)
        {
            // The parameter order differs from GetByFulltext: searchQuery comes last, so
            // positional callers have to match this exact order.
            ApiResponse<cyroRel.Core.API.Model.SearchResultDTO> localVarResponse = GetBySearchQueryWithHttpInfo(useCommonNames, xImpersonation, summary, pagesize, pagenum, select, searchQuery);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Structured search 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="useCommonNames">useCommonNames (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary">Adds summary of query results to response (optional)</param>
        /// <param name="pagesize">Number of items per page (optional)</param>
        /// <param name="pagenum">Page index (optional)</param>
        /// <param name="select">Select properties to be returned (optional)</param>
        /// <param name="searchQuery">Structured search (optional)</param>
        /// <returns>ApiResponse of SearchResultDTO</returns>
        public ApiResponse<cyroRel.Core.API.Model.SearchResultDTO> GetBySearchQueryWithHttpInfo(bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null, cyroRel.Core.API.Model.SearchQuery searchQuery = null)
        {
            // The structured search posts to the same "/api/v1/search" path as the fulltext
            // search. Only the HTTP method tells the server which one is meant.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // These are the content types offered for the JSON body. The first acceptable one
            // chosen by SelectHeaderContentType becomes Content-Type, unless a default
            // Content-Type header is already present.
            String[] _contentTypes = new String[] {
                    "application/json-patch+json",
                    "application/json",
                    "text/json",
                    "application/_*+json"
                };
            // The geo+json types are offered only on the structured search, so the server may
            // answer in one of those formats here. The response is still deserialized as
            // SearchResultDTO.
            String[] _accepts = new String[] {
                    "application/json",
                    "application/json+hateoas",
                    "text/csv",
                    "application/xml",
                    "application/x-yaml",
                    "text/yaml",
                    "application/geo+json",
                    "application/geo+json+hateoas"
                };


            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Unlike the fulltext search, all search criteria travel in the body. Only the
            // result-shaping options stay in the query string.
            if (useCommonNames != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "useCommonNames", useCommonNames));
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            if (pagesize != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$pagesize", pagesize));
            if (pagenum != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$pagenum", pagenum));
            if (select != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$select", select));
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // searchQuery is optional, so a null body can be posted. What an empty search means is
            // left to the server.
            localVarRequestOptions.Data = searchQuery;
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthScheme) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<cyroRel.Core.API.Model.SearchResultDTO>("/api/v1/search", localVarRequestOptions, this.Configuration);

            if (ExceptionFactory != null)
            {
                // The name reported is "GetBySearchQuery" in both the sync and async forms.
                Exception exception = ExceptionFactory("GetBySearchQuery", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Structured search 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="useCommonNames">useCommonNames (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary">Adds summary of query results to response (optional)</param>
        /// <param name="pagesize">Number of items per page (optional)</param>
        /// <param name="pagenum">Page index (optional)</param>
        /// <param name="select">Select properties to be returned (optional)</param>
        /// <param name="searchQuery">Structured search (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of SearchResultDTO</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Model.SearchResultDTO> GetBySearchQueryAsync(bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null, cyroRel.Core.API.Model.SearchQuery searchQuery = null, System.Threading.CancellationToken cancellationToken = default)
        {
            cyroRel.Core.API.Client.ApiResponse<cyroRel.Core.API.Model.SearchResultDTO> localVarResponse = await GetBySearchQueryWithHttpInfoAsync(useCommonNames, xImpersonation, summary, pagesize, pagenum, select, searchQuery, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Structured search 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="useCommonNames">useCommonNames (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary">Adds summary of query results to response (optional)</param>
        /// <param name="pagesize">Number of items per page (optional)</param>
        /// <param name="pagenum">Page index (optional)</param>
        /// <param name="select">Select properties to be returned (optional)</param>
        /// <param name="searchQuery">Structured search (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (SearchResultDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<cyroRel.Core.API.Model.SearchResultDTO>> GetBySearchQueryWithHttpInfoAsync(bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null, cyroRel.Core.API.Model.SearchQuery searchQuery = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // This mirrors GetBySearchQueryWithHttpInfo line for line, and both need to change
            // together.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] {
                    "application/json-patch+json",
                    "application/json",
                    "text/json",
                    "application/_*+json"
                };
            String[] _accepts = new String[] {
                    "application/json",
                    "application/json+hateoas",
                    "text/csv",
                    "application/xml",
                    "application/x-yaml",
                    "text/yaml",
                    "application/geo+json",
                    "application/geo+json+hateoas"
                };


            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            if (useCommonNames != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "useCommonNames", useCommonNames));
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            if (pagesize != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$pagesize", pagesize));
            if (pagenum != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$pagenum", pagenum));
            if (select != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$select", select));
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The body is set before the authentication headers, but that order only matters for
            // readability. Headers and body are separate parts of the options object.
            localVarRequestOptions.Data = searchQuery;
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthScheme) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<cyroRel.Core.API.Model.SearchResultDTO>("/api/v1/search", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetBySearchQuery", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets search forms 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>List&lt;SearchFormDTO&gt;</returns>
        public List<cyroRel.Core.API.Model.SearchFormDTO> GetForms(string xImpersonation = null)
        {
            ApiResponse<List<cyroRel.Core.API.Model.SearchFormDTO>> localVarResponse = GetFormsWithHttpInfo(xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets search forms 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of List&lt;SearchFormDTO&gt;</returns>
        public ApiResponse<List<cyroRel.Core.API.Model.SearchFormDTO>> GetFormsWithHttpInfo(string xImpersonation = null)
        {
            // Listing forms takes no search or paging options, so impersonation and authentication
            // are its only inputs.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // The request is a GET without a body, so no content types are offered.
            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                    "application/json",
                    "application/json+hateoas",
                    "text/csv",
                    "application/xml",
                    "application/x-yaml",
                    "text/yaml"
                };


            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // Impersonation changes which user's forms come back, because the list is fetched on
            // behalf of that user.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthScheme) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<cyroRel.Core.API.Model.SearchFormDTO>>("/api/v1/search/forms", localVarRequestOptions, this.Configuration);

            if (ExceptionFactory != null)
            {
                // "GetForms" is the name the factory sees for both variants.
                Exception exception = ExceptionFactory("GetForms", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets search forms 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;SearchFormDTO&gt;</returns>
        public async System.Threading.Tasks.Task<List<cyroRel.Core.API.Model.SearchFormDTO>> GetFormsAsync(string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            cyroRel.Core.API.Client.ApiResponse<List<cyroRel.Core.API.Model.SearchFormDTO>> localVarResponse = await GetFormsWithHttpInfoAsync(xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Gets search forms 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;SearchFormDTO&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<List<cyroRel.Core.API.Model.SearchFormDTO>>> GetFormsWithHttpInfoAsync(string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // This is the async twin of GetFormsWithHttpInfo and builds the same request.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                    "application/json",
                    "application/json+hateoas",
                    "text/csv",
                    "application/xml",
                    "application/x-yaml",
                    "text/yaml"
                };


            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthScheme) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<cyroRel.Core.API.Model.SearchFormDTO>>("/api/v1/search/forms", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetForms", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Search 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="useCommonNames">useCommonNames (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary">Adds summary of query results to response (optional)</param>
        /// <param name="pagesize">Number of items per page (optional)</param>
        /// <param name="pagenum">Page index (optional)</param>
        /// <param name="select">Select properties to be returned (optional)</param>
        /// <returns>SearchResultDTO</returns>
        public cyroRel.Core.API.Model.SearchResultDTO Search(int id, bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null)
        {
            ApiResponse<cyroRel.Core.API.Model.SearchResultDTO> localVarResponse = SearchWithHttpInfo(id, useCommonNames, xImpersonation, summary, pagesize, pagenum, select);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Search 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="useCommonNames">useCommonNames (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary">Adds summary of query results to response (optional)</param>
        /// <param name="pagesize">Number of items per page (optional)</param>
        /// <param name="pagenum">Page index (optional)</param>
        /// <param name="select">Select properties to be returned (optional)</param>
        /// <returns>ApiResponse of SearchResultDTO</returns>
        public ApiResponse<cyroRel.Core.API.Model.SearchResultDTO> SearchWithHttpInfo(int id, bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null)
        {
            // Search runs a stored form by its id with no extra parameters, using GET on the same
            // path that SearchParam POSTs to.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] {
            };
            // Unlike the structured search, no geo formats are offered when running a form.
            String[] _accepts = new String[] {
                    "application/json",
                    "application/json+hateoas",
                    "text/csv",
                    "application/xml",
                    "application/x-yaml",
                    "text/yaml"
                };


            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // id is a non-nullable int, so it is always substituted into the {id} segment, even
            // when it is zero or negative. ParameterToString turns it into text, for example 42
            // becomes "42".
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            if (useCommonNames != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "useCommonNames", useCommonNames));
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            if (pagesize != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$pagesize", pagesize));
            if (pagenum != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$pagenum", pagenum));
            if (select != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$select", select));
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthScheme) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<cyroRel.Core.API.Model.SearchResultDTO>("/api/v1/search/forms/{id}", localVarRequestOptions, this.Configuration);

            if (ExceptionFactory != null)
            {
                // The name "Search" is reported for both the sync and async form-run calls.
                Exception exception = ExceptionFactory("Search", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Search 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="useCommonNames">useCommonNames (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary">Adds summary of query results to response (optional)</param>
        /// <param name="pagesize">Number of items per page (optional)</param>
        /// <param name="pagenum">Page index (optional)</param>
        /// <param name="select">Select properties to be returned (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of SearchResultDTO</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Model.SearchResultDTO> SearchAsync(int id, bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null, System.Threading.CancellationToken cancellationToken = default)
        {
            cyroRel.Core.API.Client.ApiResponse<cyroRel.Core.API.Model.SearchResultDTO> localVarResponse = await SearchWithHttpInfoAsync(id, useCommonNames, xImpersonation, summary, pagesize, pagenum, select, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Search 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="useCommonNames">useCommonNames (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary">Adds summary of query results to response (optional)</param>
        /// <param name="pagesize">Number of items per page (optional)</param>
        /// <param name="pagenum">Page index (optional)</param>
        /// <param name="select">Select properties to be returned (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (SearchResultDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<cyroRel.Core.API.Model.SearchResultDTO>> SearchWithHttpInfoAsync(int id, bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // This mirrors SearchWithHttpInfo. The two build identical requests apart from the
            // client used to send them.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                    "application/json",
                    "application/json+hateoas",
                    "text/csv",
                    "application/xml",
                    "application/x-yaml",
                    "text/yaml"
                };


            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // As in the sync path, id is always set, so the path never keeps an unreplaced {id}.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            if (useCommonNames != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "useCommonNames", useCommonNames));
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            if (pagesize != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$pagesize", pagesize));
            if (pagenum != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$pagenum", pagenum));
            if (select != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$select", select));
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthScheme) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<cyroRel.Core.API.Model.SearchResultDTO>("/api/v1/search/forms/{id}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("Search", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Search by form parameters 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="useCommonNames">useCommonNames (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary">Adds summary of query results to response (optional)</param>
        /// <param name="pagesize">Number of items per page (optional)</param>
        /// <param name="pagenum">Page index (optional)</param>
        /// <param name="select">Select properties to be returned (optional)</param>
        /// <param name="requestBody">Parameters (optional)</param>
        /// <returns>SearchResultDTO</returns>
        public cyroRel.Core.API.Model.SearchResultDTO SearchParam(int id, bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null, Dictionary<string, object> requestBody = null)
        {
            // requestBody comes last after the paging options, which keeps the other parameters in
            // the same order as Search.
            ApiResponse<cyroRel.Core.API.Model.SearchResultDTO> localVarResponse = SearchParamWithHttpInfo(id, useCommonNames, xImpersonation, summary, pagesize, pagenum, select, requestBody);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Search by form parameters 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="useCommonNames">useCommonNames (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary">Adds summary of query results to response (optional)</param>
        /// <param name="pagesize">Number of items per page (optional)</param>
        /// <param name="pagenum">Page index (optional)</param>
        /// <param name="select">Select properties to be returned (optional)</param>
        /// <param name="requestBody">Parameters (optional)</param>
        /// <returns>ApiResponse of SearchResultDTO</returns>
        public ApiResponse<cyroRel.Core.API.Model.SearchResultDTO> SearchParamWithHttpInfo(int id, bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null, Dictionary<string, object> requestBody = null)
        {
            // SearchParam runs the same form as Search but supplies parameter values in a JSON
            // body, so it uses POST on the same path.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] {
                    "application/json-patch+json",
                    "application/json",
                    "text/json",
                    "application/_*+json"
                };
            String[] _accepts = new String[] {
                    "application/json",
                    "application/json+hateoas",
                    "text/csv",
                    "application/xml",
                    "application/x-yaml",
                    "text/yaml"
                };


            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // The form id goes into the path, while the parameter values go into the body. Both
            // are needed to run a form with inputs.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            if (useCommonNames != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "useCommonNames", useCommonNames));
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            if (pagesize != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$pagesize", pagesize));
            if (pagenum != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$pagenum", pagenum));
            if (select != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$select", select));
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The dictionary is sent as the body. A null dictionary posts no parameters, and an
            // empty one posts an empty object, so the two can reach the server differently. Values
            // are object-typed, so how each one is serialized depends on its runtime type.
            localVarRequestOptions.Data = requestBody;
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthScheme) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<cyroRel.Core.API.Model.SearchResultDTO>("/api/v1/search/forms/{id}", localVarRequestOptions, this.Configuration);

            if (ExceptionFactory != null)
            {
                // "SearchParam" is the operation name the factory receives for this call.
                Exception exception = ExceptionFactory("SearchParam", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Search by form parameters 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="useCommonNames">useCommonNames (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary">Adds summary of query results to response (optional)</param>
        /// <param name="pagesize">Number of items per page (optional)</param>
        /// <param name="pagenum">Page index (optional)</param>
        /// <param name="select">Select properties to be returned (optional)</param>
        /// <param name="requestBody">Parameters (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of SearchResultDTO</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Model.SearchResultDTO> SearchParamAsync(int id, bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null, Dictionary<string, object> requestBody = null, System.Threading.CancellationToken cancellationToken = default)
        {
            cyroRel.Core.API.Client.ApiResponse<cyroRel.Core.API.Model.SearchResultDTO> localVarResponse = await SearchParamWithHttpInfoAsync(id, useCommonNames, xImpersonation, summary, pagesize, pagenum, select, requestBody, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Search by form parameters 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="useCommonNames">useCommonNames (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary">Adds summary of query results to response (optional)</param>
        /// <param name="pagesize">Number of items per page (optional)</param>
        /// <param name="pagenum">Page index (optional)</param>
        /// <param name="select">Select properties to be returned (optional)</param>
        /// <param name="requestBody">Parameters (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (SearchResultDTO)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<cyroRel.Core.API.Model.SearchResultDTO>> SearchParamWithHttpInfoAsync(int id, bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null, Dictionary<string, object> requestBody = null, System.Threading.CancellationToken cancellationToken = default)
        {
            // The async version repeats the request building of SearchParamWithHttpInfo exactly.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] {
                    "application/json-patch+json",
                    "application/json",
                    "text/json",
                    "application/_*+json"
                };
            String[] _accepts = new String[] {
                    "application/json",
                    "application/json+hateoas",
                    "text/csv",
                    "application/xml",
                    "application/x-yaml",
                    "text/yaml"
                };


            // to determine the Content-Type header
            String localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            // to determine the Accept header
            String localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            localVarRequestOptions.PathParameters.Add("id", cyroRel.Core.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            if (useCommonNames != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "useCommonNames", useCommonNames));
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            if (pagesize != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$pagesize", pagesize));
            if (pagenum != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$pagenum", pagenum));
            if (select != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$select", select));
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The dictionary is assigned by reference. Changing it after the call starts but
            // before serialization would affect what gets sent.
            localVarRequestOptions.Data = requestBody;
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (basicAuthScheme) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<cyroRel.Core.API.Model.SearchResultDTO>("/api/v1/search/forms/{id}", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                // A non-null exception from the factory is thrown here, which the awaiting caller
                // receives as a faulted task.
                Exception exception = ExceptionFactory("SearchParam", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

    }
}

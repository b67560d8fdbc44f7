using System;
using System.Collections.Generic;
using System.Linq;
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
    public class LinksApi : ILinksApi, ILinksApiSync, cyroRel.Core.API.Client.IApiAccessor, ILinksApiAsync
    {
        /// <summary>
        /// The default factory returns null for every response, so no exception is raised. Every
        /// constructor replaces it with Configuration.DefaultExceptionFactory.
        /// </summary>
        private cyroRel.Core.API.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="LinksApi"/> class
        /// using Configuration.Default.BasePath for the API endpoint,
        /// and Configuration.DefaultExceptionFactory for exception handling.
        /// </summary>
        /// <returns></returns>
        public LinksApi() : this((String) null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LinksApi"/> class
        /// using Configuration.Default.BasePath for the API endpoint,
        /// and Configuration.DefaultExceptionFactory for exception handling.
        /// </summary>
        /// <param name="basePath">The target service's base path in URL format.</param>
        /// <exception cref="ApiException"></exception>
        /// <returns></returns>
        public LinksApi(String basePath)
        {
            // The global instance is merged with a configuration that sets only BasePath. Every
            // other setting, such as tokens, credentials and default headers, comes from
            // GlobalConfiguration. The parameterless constructor passes a null basePath here.
            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                new cyroRel.Core.API.Client.Configuration {BasePath = basePath}
            );
            // The synchronous and asynchronous clients are two separate ApiClient instances built
            // from the same merged base path. Replacing one through its property does not affect
            // the other.
            this.Client = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LinksApi"/> class
        /// using Configuration.Default.BasePath for the API endpoint.
        /// </summary>
        /// <param name="configuration">An instance of Configuration.</param>
        /// <returns></returns>
        public LinksApi(cyroRel.Core.API.Client.Configuration configuration)
        {
            // This check rejects null before the merge, because the merge would otherwise run with
            // a missing operand.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The caller's configuration is merged over GlobalConfiguration, so values it leaves
            // unset fall back to the global ones.
            this.Configuration = cyroRel.Core.API.Client.Configuration.MergeConfigurations(
                cyroRel.Core.API.Client.GlobalConfiguration.Instance,
                configuration
            );
            this.Client = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.Core.API.Client.ApiClient(this.Configuration.BasePath);
            this.ExceptionFactory = cyroRel.Core.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LinksApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public LinksApi(cyroRel.Core.API.Client.ISynchronousClient client,
            cyroRel.Core.API.Client.IAsynchronousClient asyncClient, cyroRel.Core.API.Client.IReadableConfiguration configuration)
        {
            // All three arguments are required. Each one is checked separately so the exception
            // names the argument that is null.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // These injected clients and this configuration are used as given. Unlike the other
            // constructors, nothing is merged with GlobalConfiguration.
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
            // This reads the current Configuration, so assigning a new Configuration later changes
            // the result.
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
        public cyroRel.Core.API.Client.ExceptionFactory ExceptionFactory
        {
            get
            {
                // Every API call reads this getter after its request has returned. A combined
                // delegate makes every such call throw InvalidOperationException, even though the
                // request has already reached the server.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                return _exceptionFactory;
            }
            // A null value is accepted. The methods below check for null and then return the raw
            // response without raising any exception.
            set { _exceptionFactory = value; }
        }

        /// <summary>
        /// Create link to a document. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <param name="documentLink">New document link (optional)</param>
        /// <returns>DocumentLink</returns>
        public DocumentLink CreateDocumentLink(string xImpersonation = null, DocumentLink documentLink = null)
        {
            // Only Data is returned. Status code and headers are available through
            // CreateDocumentLinkWithHttpInfo.
            cyroRel.Core.API.Client.ApiResponse<DocumentLink> localVarResponse = CreateDocumentLinkWithHttpInfo(xImpersonation, documentLink);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Create link to a document. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <param name="documentLink">New document link (optional)</param>
        /// <returns>ApiResponse of DocumentLink</returns>
        public cyroRel.Core.API.Client.ApiResponse<DocumentLink> CreateDocumentLinkWithHttpInfo(string xImpersonation = null, DocumentLink documentLink = null)
        {
            // The request options start from Configuration.DefaultHeaders. Any header already set
            // there takes precedence over the Content-Type and Accept chosen below, because those
            // are added only when absent.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // These are the media types the create endpoint accepts for the JSON body.
            // SelectHeaderContentType picks the value sent from this list.
            String[] _contentTypes = new String[] { 
                "application/json-patch+json", 
                "application/json", 
                "text/json", 
                "application/_*+json"
            };
            // JSON responses are requested. The list is identical for every operation in this
            // class.
            String[] _accepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Adding without this key check would conflict with a Content-Type that came from the
            // default headers.
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The header is sent only for a non-null argument. An empty string still produces an
            // X-Impersonation header.
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The link object becomes the JSON body. A null argument leaves the body empty but
            // still sends the POST.
            localVarRequestOptions.Data = documentLink;
            // A bearer token is attached only when AccessToken is non-empty.
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // The prefixed API key goes into the query string under the name "key", not into a
            // header. It is looked up twice, once to test and once to send.
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // Basic credentials are built from "Username:Password" and Base64-encoded. For
            // example, user "a" with password "b" gives "YTpi". Either part alone being non-empty
            // is enough, so a missing part becomes an empty string around the colon.
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = this.Client.Post<DocumentLink>("/api/v1/links/document", localVarRequestOptions, this.Configuration);

            // The factory runs only after the request has completed. For a create, a thrown
            // exception does not mean the link was left uncreated on the server.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("CreateDocumentLink", localVarResponse);
                if (exception != null)
                {
                    throw exception;
                }
            }

            return localVarResponse;
        }

        /// <summary>
        /// Create link to a document. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <param name="documentLink">New document link (optional)</param>
        /// <returns>Task of DocumentLink</returns>
        public async System.Threading.Tasks.Task<DocumentLink> CreateDocumentLinkAsync(string xImpersonation = null, DocumentLink documentLink = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
             // ConfigureAwait(false) keeps the continuation off the caller's synchronization
             // context, so callers that block on the task do not deadlock on it.
             cyroRel.Core.API.Client.ApiResponse<DocumentLink> localVarResponse = await CreateDocumentLinkWithHttpInfoAsync(xImpersonation, documentLink, cancellationToken).ConfigureAwait(false);
             return localVarResponse.Data;
        }

        /// <summary>
        /// Create link to a document. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <param name="documentLink">New document link (optional)</param>
        /// <returns>Task of ApiResponse (DocumentLink)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<DocumentLink>> CreateDocumentLinkWithHttpInfoAsync(string xImpersonation = null, DocumentLink documentLink = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // The asynchronous variant builds exactly the same request as
            // CreateDocumentLinkWithHttpInfo. Keep the two in step when either one changes.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] { 
                "application/json-patch+json", 
                "application/json", 
                "text/json", 
                "application/_*+json"
            };
            String[] _accepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The header is sent only for a non-null argument. An empty string still produces an
            // X-Impersonation header.
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // A null link sends the POST with an empty body.
            localVarRequestOptions.Data = documentLink;
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // The API key travels as the "key" query parameter.
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // Basic credentials are "Username:Password" Base64-encoded. Either part being
            // non-empty triggers the header.
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<DocumentLink>("/api/v1/links/document", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The factory runs only after the awaited request has completed. A thrown exception
            // does not mean the link was left uncreated on the server.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("CreateDocumentLink", localVarResponse);
                if (exception != null)
                {
                    throw exception;
                }
            }

            return localVarResponse;
        }

        /// <summary>
        /// Create link to a folder. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <param name="folderLink">New folder link (optional)</param>
        /// <returns>FolderLink</returns>
        public FolderLink CreateFolderLink(string xImpersonation = null, FolderLink folderLink = null)
        {
            // Only Data is returned. Use CreateFolderLinkWithHttpInfo for the status code and
            // headers.
            cyroRel.Core.API.Client.ApiResponse<FolderLink> localVarResponse = CreateFolderLinkWithHttpInfo(xImpersonation, folderLink);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Create link to a folder. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <param name="folderLink">New folder link (optional)</param>
        /// <returns>ApiResponse of FolderLink</returns>
        public cyroRel.Core.API.Client.ApiResponse<FolderLink> CreateFolderLinkWithHttpInfo(string xImpersonation = null, FolderLink folderLink = null)
        {
            // This mirrors the document-link create and differs only in the body type and the
            // "/api/v1/links/folder" path.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] { 
                "application/json-patch+json", 
                "application/json", 
                "text/json", 
                "application/_*+json"
            };
            String[] _accepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Impersonation applies only when the argument is non-null.
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // A null folder link still sends the POST, with no body.
            localVarRequestOptions.Data = folderLink;
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = this.Client.Post<FolderLink>("/api/v1/links/folder", localVarRequestOptions, this.Configuration);

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("CreateFolderLink", localVarResponse);
                if (exception != null)
                {
                    throw exception;
                }
            }

            return localVarResponse;
        }

        /// <summary>
        /// Create link to a folder. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <param name="folderLink">New folder link (optional)</param>
        /// <returns>Task of FolderLink</returns>
        public async System.Threading.Tasks.Task<FolderLink> CreateFolderLinkAsync(string xImpersonation = null, FolderLink folderLink = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
             // ConfigureAwait(false) avoids resuming on the caller's context.
             cyroRel.Core.API.Client.ApiResponse<FolderLink> localVarResponse = await CreateFolderLinkWithHttpInfoAsync(xImpersonation, folderLink, cancellationToken).ConfigureAwait(false);
             return localVarResponse.Data;
        }

        /// <summary>
        /// Create link to a folder. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <param name="folderLink">New folder link (optional)</param>
        /// <returns>Task of ApiResponse (FolderLink)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<FolderLink>> CreateFolderLinkWithHttpInfoAsync(string xImpersonation = null, FolderLink folderLink = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // The asynchronous twin of CreateFolderLinkWithHttpInfo. Changes must be mirrored in
            // both.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] { 
                "application/json-patch+json", 
                "application/json", 
                "text/json", 
                "application/_*+json"
            };
            String[] _accepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // A null folder link still sends the POST, with no body.
            localVarRequestOptions.Data = folderLink;
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<FolderLink>("/api/v1/links/folder", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("CreateFolderLink", localVarResponse);
                if (exception != null)
                {
                    throw exception;
                }
            }

            return localVarResponse;
        }

        /// <summary>
        /// Remove link to a document. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <param name="documentLink">Document link to remove (optional)</param>
        /// <returns>bool</returns>
        public bool DeleteDocumentLink(string xImpersonation = null, DocumentLink documentLink = null)
        {
            // The bool is whatever the server returned as Data. When deserialization yields
            // nothing, it is false, the default for bool.
            cyroRel.Core.API.Client.ApiResponse<bool> localVarResponse = DeleteDocumentLinkWithHttpInfo(xImpersonation, documentLink);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Remove link to a document. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <param name="documentLink">Document link to remove (optional)</param>
        /// <returns>ApiResponse of bool</returns>
        public cyroRel.Core.API.Client.ApiResponse<bool> DeleteDocumentLinkWithHttpInfo(string xImpersonation = null, DocumentLink documentLink = null)
        {
            // The DELETE carries the link as a JSON body, which is why content types are listed
            // here, unlike the GET operations.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] { 
                "application/json-patch+json", 
                "application/json", 
                "text/json", 
                "application/_*+json"
            };
            String[] _accepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The link to remove travels in the body, and the path does not identify it. A null
            // argument sends a DELETE with no body.
            localVarRequestOptions.Data = documentLink;
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = this.Client.Delete<bool>("/api/v1/links/document", localVarRequestOptions, this.Configuration);

            // The factory runs after the DELETE was sent. An exception here does not prove the
            // link still exists.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("DeleteDocumentLink", localVarResponse);
                if (exception != null)
                {
                    throw exception;
                }
            }

            return localVarResponse;
        }

        /// <summary>
        /// Remove link to a document. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <param name="documentLink">Document link to remove (optional)</param>
        /// <returns>Task of bool</returns>
        public async System.Threading.Tasks.Task<bool>DeleteDocumentLinkAsync(string xImpersonation = null, DocumentLink documentLink = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
             // ConfigureAwait(false) avoids resuming on the caller's context.
             ApiResponse<bool> localVarResponse = await DeleteDocumentLinkWithHttpInfoAsync(xImpersonation, documentLink, cancellationToken).ConfigureAwait(false);
             return localVarResponse.Data;

        }

        /// <summary>
        /// Remove link to a document. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <param name="documentLink">Document link to remove (optional)</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<bool>> DeleteDocumentLinkWithHttpInfoAsync(string xImpersonation = null, DocumentLink documentLink = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // The asynchronous twin of DeleteDocumentLinkWithHttpInfo. It sends the same body and
            // path.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] { 
                "application/json-patch+json", 
                "application/json", 
                "text/json", 
                "application/_*+json"
            };
            String[] _accepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The link to remove is the body. A null argument sends a DELETE with no body.
            localVarRequestOptions.Data = documentLink;
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request

            var localVarResponse = await this.AsynchronousClient.DeleteAsync<bool>("/api/v1/links/document", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The factory runs after the DELETE was sent. An exception here does not prove the
            // link still exists.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("DeleteDocumentLink", localVarResponse);
                if (exception != null)
                {
                    throw exception;
                }
            }

            return localVarResponse;
        }

        /// <summary>
        /// Remove link to a folder. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <param name="folderLink">Folder link to remove (optional)</param>
        /// <returns>bool</returns>
        public bool DeleteFolderLink(string xImpersonation = null, FolderLink folderLink = null)
        {
            // The result is the server's bool Data, and false when none is deserialized.
            cyroRel.Core.API.Client.ApiResponse<bool> localVarResponse = DeleteFolderLinkWithHttpInfo(xImpersonation, folderLink);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Remove link to a folder. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <param name="folderLink">Folder link to remove (optional)</param>
        /// <returns>ApiResponse of bool</returns>
        public cyroRel.Core.API.Client.ApiResponse<bool> DeleteFolderLinkWithHttpInfo(string xImpersonation = null, FolderLink folderLink = null)
        {
            // A folder-link delete also identifies the link through a JSON body, not through the
            // path.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] { 
                "application/json-patch+json", 
                "application/json", 
                "text/json", 
                "application/_*+json"
            };
            String[] _accepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // A null argument sends a DELETE with no body.
            localVarRequestOptions.Data = folderLink;
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = this.Client.Delete<bool>("/api/v1/links/folder", localVarRequestOptions, this.Configuration);

            // The factory runs after the DELETE was sent. An exception here does not prove the
            // folder link still exists.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("DeleteFolderLink", localVarResponse);
                if (exception != null)
                {
                    throw exception;
                }
            }

            return localVarResponse;
        }

        /// <summary>
        /// Remove link to a folder. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <param name="folderLink">Folder link to remove (optional)</param>
        /// <returns>Task of bool</returns>
        public async System.Threading.Tasks.Task<bool> DeleteFolderLinkAsync(string xImpersonation = null, FolderLink folderLink = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
             // ConfigureAwait(false) avoids resuming on the caller's context.
             cyroRel.Core.API.Client.ApiResponse<bool> localVarResponse = await DeleteFolderLinkWithHttpInfoAsync(xImpersonation, folderLink, cancellationToken).ConfigureAwait(false);
             return localVarResponse.Data;
        }

        /// <summary>
        /// Remove link to a folder. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <param name="folderLink">Folder link to remove (optional)</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<bool>> DeleteFolderLinkWithHttpInfoAsync(string xImpersonation = null, FolderLink folderLink = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // The asynchronous twin of DeleteFolderLinkWithHttpInfo.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] { 
                "application/json-patch+json", 
                "application/json", 
                "text/json", 
                "application/_*+json"
            };
            String[] _accepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // A null argument sends a DELETE with no body.
            localVarRequestOptions.Data = folderLink;
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.DeleteAsync<bool>("/api/v1/links/folder", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The factory runs after the DELETE was sent. An exception here does not prove the
            // folder link still exists.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("DeleteFolderLink", localVarResponse);
                if (exception != null)
                {
                    throw exception;
                }
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get document links starting at an item. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Uri of the item</param>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <returns>List&lt;DocumentLink&gt;</returns>
        public List<DocumentLink> GetSourceDocumentLinks(string itemUri, string xImpersonation = null)
        {
            // The list comes straight from Data and can be null if the response has no body.
            cyroRel.Core.API.Client.ApiResponse<List<DocumentLink>> localVarResponse = GetSourceDocumentLinksWithHttpInfo(itemUri, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get document links starting at an item. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Uri of the item</param>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <returns>ApiResponse of List&lt;DocumentLink&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse<List<DocumentLink>> GetSourceDocumentLinksWithHttpInfo(string itemUri, string xImpersonation = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling LinksApi->GetSourceDocumentLinks");

            // The null check on itemUri above throws ApiException with code 400 before any request
            // is built, so nothing is sent. An empty string passes the check and is sent.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // The content-type list is empty because a GET has no body.
            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The item is identified only through the "itemUri" query parameter. It is added
            // before the optional "key" parameter.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<DocumentLink>>("/api/v1/links/document/from", localVarRequestOptions, this.Configuration);

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetSourceDocumentLinks", localVarResponse);
                if (exception != null)
                {
                    throw exception;
                }
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get document links starting at an item. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Uri of the item</param>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <returns>Task of List&lt;DocumentLink&gt;</returns>
        public async System.Threading.Tasks.Task<List<DocumentLink>> GetSourceDocumentLinksAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
             // ConfigureAwait(false) avoids resuming on the caller's context.
             cyroRel.Core.API.Client.ApiResponse<List<DocumentLink>> localVarResponse = await GetSourceDocumentLinksWithHttpInfoAsync(itemUri, xImpersonation, cancellationToken).ConfigureAwait(false);
             return localVarResponse.Data;
        }

        /// <summary>
        /// Get document links starting at an item. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Uri of the item</param>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <returns>Task of ApiResponse (List&lt;DocumentLink&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<List<DocumentLink>>> GetSourceDocumentLinksWithHttpInfoAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling LinksApi->GetSourceDocumentLinks");

            // The asynchronous twin. A null itemUri throws the same 400 ApiException before
            // sending.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The item is passed only as the "itemUri" query parameter.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<DocumentLink>>("/api/v1/links/document/from", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetSourceDocumentLinks", localVarResponse);
                if (exception != null)
                {
                    throw exception;
                }
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get folder links starting at an item. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Uri of the item</param>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <returns>List&lt;FolderLink&gt;</returns>
        public List<FolderLink> GetSourceFolderLinks(string itemUri, string xImpersonation = null)
        {
            // The list is taken from Data and may be null when the body is empty.
            cyroRel.Core.API.Client.ApiResponse<List<FolderLink>> localVarResponse = GetSourceFolderLinksWithHttpInfo(itemUri, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get folder links starting at an item. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Uri of the item</param>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <returns>ApiResponse of List&lt;FolderLink&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse<List<FolderLink>> GetSourceFolderLinksWithHttpInfo(string itemUri, string xImpersonation = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling LinksApi->GetSourceFolderLinks");

            // A null itemUri has already thrown ApiException 400 client-side, with no request
            // made.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The "/from" path with the itemUri query lists folder links that start at this item.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<FolderLink>>("/api/v1/links/folder/from", localVarRequestOptions, this.Configuration);

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetSourceFolderLinks", localVarResponse);
                if (exception != null)
                {
                    throw exception;
                }
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get folder links starting at an item. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Uri of the item</param>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <returns>Task of List&lt;FolderLink&gt;</returns>
        public async System.Threading.Tasks.Task<List<FolderLink>> GetSourceFolderLinksAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
             // ConfigureAwait(false) avoids resuming on the caller's context.
             cyroRel.Core.API.Client.ApiResponse<List<FolderLink>> localVarResponse = await GetSourceFolderLinksWithHttpInfoAsync(itemUri, xImpersonation, cancellationToken).ConfigureAwait(false);
             return localVarResponse.Data;
        }

        /// <summary>
        /// Get folder links starting at an item. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Uri of the item</param>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <returns>Task of ApiResponse (List&lt;FolderLink&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<List<FolderLink>>> GetSourceFolderLinksWithHttpInfoAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling LinksApi->GetSourceFolderLinks");

            // The asynchronous twin of GetSourceFolderLinksWithHttpInfo.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The item is passed only as the "itemUri" query parameter.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<FolderLink>>("/api/v1/links/folder/from", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetSourceFolderLinks", localVarResponse);
                if (exception != null)
                {
                    throw exception;
                }
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get document links pointing to an item. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Uri of the item</param>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <returns>List&lt;DocumentLink&gt;</returns>
        public List<DocumentLink> GetTargetDocumentLinks(string itemUri, string xImpersonation = null)
        {
            // The list is taken from Data and may be null when the body is empty.
            cyroRel.Core.API.Client.ApiResponse<List<DocumentLink>> localVarResponse = GetTargetDocumentLinksWithHttpInfo(itemUri, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get document links pointing to an item. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Uri of the item</param>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <returns>ApiResponse of List&lt;DocumentLink&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse<List<DocumentLink>> GetTargetDocumentLinksWithHttpInfo(string itemUri, string xImpersonation = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling LinksApi->GetTargetDocumentLinks");

            // A null itemUri has already thrown ApiException 400 without a request. This method
            // differs from the source variant only in the "/to" path.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The item is identified only through the "itemUri" query parameter.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<DocumentLink>>("/api/v1/links/document/to", localVarRequestOptions, this.Configuration);

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetTargetDocumentLinks", localVarResponse);
                if (exception != null)
                {
                    throw exception;
                }
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get document links pointing to an item. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Uri of the item</param>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <returns>Task of List&lt;DocumentLink&gt;</returns>
        public async System.Threading.Tasks.Task<List<DocumentLink>> GetTargetDocumentLinksAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
             // ConfigureAwait(false) avoids resuming on the caller's context.
             cyroRel.Core.API.Client.ApiResponse<List<DocumentLink>> localVarResponse = await GetTargetDocumentLinksWithHttpInfoAsync(itemUri, xImpersonation, cancellationToken).ConfigureAwait(false);
             return localVarResponse.Data;
        }

        /// <summary>
        /// Get document links pointing to an item. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Uri of the item</param>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <returns>Task of ApiResponse (List&lt;DocumentLink&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<List<DocumentLink>>> GetTargetDocumentLinksWithHttpInfoAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling LinksApi->GetTargetDocumentLinks");

            // The asynchronous twin of GetTargetDocumentLinksWithHttpInfo.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The item is passed only as the "itemUri" query parameter.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<DocumentLink>>("/api/v1/links/document/to", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetTargetDocumentLinks", localVarResponse);
                if (exception != null)
                {
                    throw exception;
                }
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get folder links pointing to an item. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Uri of the item</param>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <returns>List&lt;FolderLink&gt;</returns>
        public List<FolderLink> GetTargetFolderLinks(string itemUri, string xImpersonation = null)
        {
            // The list is taken from Data and may be null when the body is empty.
            cyroRel.Core.API.Client.ApiResponse<List<FolderLink>> localVarResponse = GetTargetFolderLinksWithHttpInfo(itemUri, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Get folder links pointing to an item. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Uri of the item</param>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <returns>ApiResponse of List&lt;FolderLink&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse<List<FolderLink>> GetTargetFolderLinksWithHttpInfo(string itemUri, string xImpersonation = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling LinksApi->GetTargetFolderLinks");

            // A null itemUri has already thrown ApiException 400 client-side.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The "/to" path with the itemUri query lists folder links pointing at this item.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<FolderLink>>("/api/v1/links/folder/to", localVarRequestOptions, this.Configuration);

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetTargetFolderLinks", localVarResponse);
                if (exception != null)
                {
                    throw exception;
                }
            }

            return localVarResponse;
        }

        /// <summary>
        /// Get folder links pointing to an item. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Uri of the item</param>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <returns>Task of List&lt;FolderLink&gt;</returns>
        public async System.Threading.Tasks.Task<List<FolderLink>> GetTargetFolderLinksAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
             // ConfigureAwait(false) avoids resuming on the caller's context.
             cyroRel.Core.API.Client.ApiResponse<List<FolderLink>> localVarResponse = await GetTargetFolderLinksWithHttpInfoAsync(itemUri, xImpersonation, cancellationToken).ConfigureAwait(false);
             return localVarResponse.Data;
        }

        /// <summary>
        /// Get folder links pointing to an item. 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Uri of the item</param>
        /// <param name="xImpersonation">Email address of the user being impersonated. Only available to the service principal. (optional)</param>
        /// <returns>Task of ApiResponse (List&lt;FolderLink&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<List<FolderLink>>> GetTargetFolderLinksWithHttpInfoAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling LinksApi->GetTargetFolderLinks");

            // The asynchronous twin of GetTargetFolderLinksWithHttpInfo.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            String[] _contentTypes = new String[] {
            };
            String[] _accepts = new String[] {
                "application/json",
                "application/json+hateoas"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The item is passed only as the "itemUri" query parameter.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<FolderLink>>("/api/v1/links/folder/to", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetTargetFolderLinks", localVarResponse);
                if (exception != null)
                {
                    throw exception;
                }
            }

            return localVarResponse;
        }
    }
}

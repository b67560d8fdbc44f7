using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Core.API.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;


namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class DocsApi : IDocsApi, IDocsApiSync, cyroRel.Core.API.Client.IApiAccessor, IDocsApiAsync
    {
        /// <summary>
        /// Checks the existence of a document by its ID or URL
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">A unique identifier of the documnent, which revision or file history must be obtained.</param>
        /// <param name="existsDeleted">(Optional) calculate &#x60;exists&#x60; even if the document was deleted (optional)</param>
        /// <param name="documentName">(Optional) use document name in the document path (optional)</param>
        /// <param name="xImpersonation">Allows a delegate session to wear user identity (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<Object>> ExistsDocument_0WithHttpInfoAsync(string itemUri, bool? existsDeleted = default(bool?), string documentName = default(string), string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->ExistsDocument_0");

            // Starting from the configured default headers means any Content-Type or Accept set
            // there wins, because the checks below only add those headers when the key is missing.
            cyroRel.Core.API.Client.RequestOptions requestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // No request body is sent, so the list of content types is empty and the Content-Type
            // check below has to handle a null result.
            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                    "application/json",
                    "application/json+hateoas"
                };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Guarded because an empty content-type list can give no selection; the header is then
            // left out instead of sent empty.
            if (localVarContentType != null)
                if (!requestOptions.HeaderParameters.ContainsKey("Content-Type"))
                    requestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Both the plain JSON and the hateoas JSON media types are offered, so the server may
            // answer with either one.
            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                if (!requestOptions.HeaderParameters.ContainsKey("Accept"))
                    requestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // itemUri was checked for null above, so it is always sent. An empty string is not
            // rejected here and goes to the server as is.
            requestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Only sent when the caller gives a value, so the server's own default applies when it
            // is null. An explicit false is still sent.
            if (existsDeleted != null)
            {
                requestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "existsDeleted", existsDeleted));
            }
            // Skipped when null, so the server decides how the document path is named when no name
            // is given.
            if (documentName != null)
            {
                requestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "documentName", documentName));
            }

            // Sent only when given, so calls without it run as the session's own identity.
            if (xImpersonation != null)
                requestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation, null)); // header parameter
            // An empty or null token adds no Bearer header, which lets the key or user name and
            // password settings below supply credentials instead.
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                requestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);

            // The key goes in the query string under the name "key", not in a header. Any
            // configured prefix is already joined to it by GetApiKeyWithPrefix.
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                requestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            // Either a user name or a password is enough to send Basic credentials. A null part is
            // concatenated as empty, so user name "u" with no password encodes "u:".
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                requestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request


            var response = await this.AsynchronousClient.HeadAsync<Object>("/api/v2/docs", requestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // Without a factory, every response is returned to the caller, including error status
            // codes.
            if (ExceptionFactory != null)
            {
                // The operation name is passed so the factory can name the failing call in the
                // exception it builds.
                Exception exception = ExceptionFactory("ExistsDocument_0", response);
                // A null result from the factory means the response is accepted and returned.
                if (exception != null) throw exception;
            }

            // A HEAD request carries no body. The caller reads existence from the status code and
            // headers, not from Data.
            return response;
        }

        /// <summary>
        /// Returns file history
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">A unique identifier of the documnent, which revision or file history must be obtained.</param>
        /// <param name="xImpersonation">Allows a delegate session to wear user identity (optional)</param>
        /// <param name="summary">Include properties summary (optional)</param>
        /// <returns>List&lt;Dictionary&lt;string, Object&gt;&gt;</returns>
        public List<Dictionary<string, Object>> GetDocHistory(string itemUri, string xImpersonation = default(string), bool? summary = default(bool?))
        {
            // Only Data is returned, so the status code and headers of the response are dropped.
            // Use the WithHttpInfo variant when they are needed.
            cyroRel.Core.API.Client.ApiResponse<List<Dictionary<string, Object>>> localVarResponse = GetDocHistoryWithHttpInfo(itemUri, xImpersonation, summary);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Returns file history
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">A unique identifier of the documnent, which revision or file history must be obtained.</param>
        /// <param name="xImpersonation">Allows a delegate session to wear user identity (optional)</param>
        /// <param name="summary">Include properties summary (optional)</param>
        /// <returns>ApiResponse of List&lt;Dictionary&lt;string, Object&gt;&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse<List<Dictionary<string, Object>>> GetDocHistoryWithHttpInfo(string itemUri, string xImpersonation = default(string), bool? summary = default(bool?))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->GetDocHistory");

            // Default headers are the base here too, so a preset Accept header is not replaced
            // below.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                    "application/json",
                    "application/json+hateoas"
                };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                    localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                    localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Always sent. Only a null itemUri is rejected before the request, and an empty one
            // reaches the server.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // The query name keeps its leading "$". Renaming it would change the parameter the
            // server receives.
            if (summary != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }

            // Impersonation travels as a header and is sent only when given.
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation, null)); // header parameter
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);

            // The API key is read twice from configuration, once to test and once to send. Both
            // reads use the same "key" name.
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            // Added after the Bearer check, so a configuration holding both a token and a user
            // name or password tries to add an Authorization header twice.
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request

            var localVarResponse = this.Client.Get<List<Dictionary<string, Object>>>("/api/v1/docs/history", localVarRequestOptions, this.Configuration);

            // The factory runs after the call returns, so a transport result with an error status
            // reaches the caller unless the factory turns it into an exception.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetDocHistory", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Returns file history
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">A unique identifier of the documnent, which revision or file history must be obtained.</param>
        /// <param name="xImpersonation">Allows a delegate session to wear user identity (optional)</param>
        /// <param name="summary">Include properties summary (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;Dictionary&lt;string, Object&gt;&gt;</returns>
        public async System.Threading.Tasks.Task<List<Dictionary<string, Object>>> GetDocHistoryAsync(string itemUri, string xImpersonation = default(string), bool? summary = default(bool?), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context. Only Data is passed on.
            cyroRel.Core.API.Client.ApiResponse<List<Dictionary<string, Object>>> localVarResponse = await GetDocHistoryWithHttpInfoAsync(itemUri, xImpersonation, summary, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Returns file history
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">A unique identifier of the documnent, which revision or file history must be obtained.</param>
        /// <param name="xImpersonation">Allows a delegate session to wear user identity (optional)</param>
        /// <param name="summary">Include properties summary (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;Dictionary&lt;string, Object&gt;&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<List<Dictionary<string, Object>>>> GetDocHistoryWithHttpInfoAsync(string itemUri, string xImpersonation = default(string), bool? summary = default(bool?), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->GetDocHistory");

            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                    "application/json",
                    "application/json+hateoas"
                };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                    localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                    localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // itemUri is required, and the null check above runs before any header or query work.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (summary != null)
            {
                // Sent under "$summary" only when summary has a value. A null lets the server
                // choose whether the properties summary is included.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }

            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation, null)); // header parameter
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);

            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request


            var localVarResponse = await this.AsynchronousClient.GetAsync<List<Dictionary<string, Object>>>("/api/v1/docs/history", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetDocHistory", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Returns file history
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">A unique identifier of the documnent, which revision or file history must be obtained.</param>
        /// <param name="xImpersonation">Allows a delegate session to wear user identity (optional)</param>
        /// <param name="summary">Include properties summary (optional)</param>
        /// <returns>List&lt;Dictionary&lt;string, Object&gt;&gt;</returns>
        public List<Dictionary<string, Object>> GetDocHistory_0(string itemUri, string xImpersonation = default(string), bool? summary = default(bool?))
        {
            // This is the version 2 counterpart of GetDocHistory. Only Data is returned.
            cyroRel.Core.API.Client.ApiResponse<List<Dictionary<string, Object>>> localVarResponse = GetDocHistory_0WithHttpInfo(itemUri, xImpersonation, summary);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Returns file history
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">A unique identifier of the documnent, which revision or file history must be obtained.</param>
        /// <param name="xImpersonation">Allows a delegate session to wear user identity (optional)</param>
        /// <param name="summary">Include properties summary (optional)</param>
        /// <returns>ApiResponse of List&lt;Dictionary&lt;string, Object&gt;&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse<List<Dictionary<string, Object>>> GetDocHistory_0WithHttpInfo(string itemUri, string xImpersonation = default(string), bool? summary = default(bool?))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->GetDocHistory_0");

            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                    "application/json",
                    "application/json+hateoas"
                };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                    localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                    localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Same query layout as the version 1 history call. Only the path differs.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (summary != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }

            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation, null)); // header parameter
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);

            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request

            var localVarResponse = this.Client.Get<List<Dictionary<string, Object>>>("/api/v2/docs/history", localVarRequestOptions, this.Configuration);

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetDocHistory_0", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Returns file history
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">A unique identifier of the documnent, which revision or file history must be obtained.</param>
        /// <param name="xImpersonation">Allows a delegate session to wear user identity (optional)</param>
        /// <param name="summary">Include properties summary (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;Dictionary&lt;string, Object&gt;&gt;</returns>
        public async System.Threading.Tasks.Task<List<Dictionary<string, Object>>> GetDocHistory_0Async(string itemUri, string xImpersonation = default(string), bool? summary = default(bool?), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // Returns only the deserialized list from the version 2 call.
            cyroRel.Core.API.Client.ApiResponse<List<Dictionary<string, Object>>> localVarResponse = await GetDocHistory_0WithHttpInfoAsync(itemUri, xImpersonation, summary, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Returns file history
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">A unique identifier of the documnent, which revision or file history must be obtained.</param>
        /// <param name="xImpersonation">Allows a delegate session to wear user identity (optional)</param>
        /// <param name="summary">Include properties summary (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;Dictionary&lt;string, Object&gt;&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<List<Dictionary<string, Object>>>> GetDocHistory_0WithHttpInfoAsync(string itemUri, string xImpersonation = default(string), bool? summary = default(bool?), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->GetDocHistory_0");

            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                    "application/json",
                    "application/json+hateoas"
                };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                    localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                    localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (summary != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }

            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation, null)); // header parameter
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);

            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request


            var localVarResponse = await this.AsynchronousClient.GetAsync<List<Dictionary<string, Object>>>("/api/v2/docs/history", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetDocHistory_0", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Returns document thumbnail
        /// </summary>
        /// <remarks>
        /// To obtain thumbnail image without the watermark, provide &#x60;X-Impersonation&#x60; header with administrative token and ID of any user who may access the document.
        /// </remarks>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">A unique identifier of the documnent, which revision or file history must be obtained.</param>
        /// <param name="xImpersonation">Allows a delegate session to wear user identity (optional)</param>
        /// <returns>System.IO.Stream</returns>
        public System.IO.Stream GetDocThumbnail(string itemUri, string xImpersonation = default(string))
        {
            // Returns only the image stream. The status and headers of the response are dropped.
            cyroRel.Core.API.Client.ApiResponse<System.IO.Stream> localVarResponse = GetDocThumbnailWithHttpInfo(itemUri, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Returns document thumbnail
        /// </summary>
        /// <remarks>
        /// To obtain thumbnail image without the watermark, provide &#x60;X-Impersonation&#x60; header with administrative token and ID of any user who may access the document.
        /// </remarks>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">A unique identifier of the documnent, which revision or file history must be obtained.</param>
        /// <param name="xImpersonation">Allows a delegate session to wear user identity (optional)</param>
        /// <returns>ApiResponse of System.IO.Stream</returns>
        public cyroRel.Core.API.Client.ApiResponse<System.IO.Stream> GetDocThumbnailWithHttpInfo(string itemUri, string xImpersonation = default(string))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->GetDocThumbnail");

            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            // Only JPEG is accepted, so the server is asked for an image and not JSON.
            string[] _accepts = new string[] {
                    "image/jpeg"
                };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                    localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                    localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Per the remarks, impersonating with an administrative token returns the thumbnail
            // without a watermark. Without this header the session's own view is returned.
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation, null)); // header parameter
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);

            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request

            var localVarResponse = this.Client.Get<System.IO.Stream>("/api/v1/docs/thumbnail", localVarRequestOptions, this.Configuration);

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetDocThumbnail", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Returns document thumbnail
        /// </summary>
        /// <remarks>
        /// To obtain thumbnail image without the watermark, provide &#x60;X-Impersonation&#x60; header with administrative token and ID of any user who may access the document.
        /// </remarks>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">A unique identifier of the documnent, which revision or file history must be obtained.</param>
        /// <param name="xImpersonation">Allows a delegate session to wear user identity (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of System.IO.Stream</returns>
        public async System.Threading.Tasks.Task<System.IO.Stream> GetDocThumbnailAsync(string itemUri, string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // The stream in Data is handed straight to the caller.
            cyroRel.Core.API.Client.ApiResponse<System.IO.Stream> localVarResponse = await GetDocThumbnailWithHttpInfoAsync(itemUri, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Returns document thumbnail
        /// </summary>
        /// <remarks>
        /// To obtain thumbnail image without the watermark, provide &#x60;X-Impersonation&#x60; header with administrative token and ID of any user who may access the document.
        /// </remarks>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">A unique identifier of the documnent, which revision or file history must be obtained.</param>
        /// <param name="xImpersonation">Allows a delegate session to wear user identity (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (System.IO.Stream)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<System.IO.Stream>> GetDocThumbnailWithHttpInfoAsync(string itemUri, string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->GetDocThumbnail");

            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                    "image/jpeg"
                };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                    localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                    localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation, null)); // header parameter
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);

            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request


            var localVarResponse = await this.AsynchronousClient.GetAsync<System.IO.Stream>("/api/v1/docs/thumbnail", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetDocThumbnail", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Returns document thumbnail
        /// </summary>
        /// <remarks>
        /// To obtain thumbnail image without the watermark, provide &#x60;X-Impersonation&#x60; header with administrative token and ID of any user who may access the document.
        /// </remarks>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">A unique identifier of the documnent, which revision or file history must be obtained.</param>
        /// <param name="xImpersonation">Allows a delegate session to wear user identity (optional)</param>
        /// <returns>System.IO.Stream</returns>
        public System.IO.Stream GetDocThumbnail_0(string itemUri, string xImpersonation = default(string))
        {
            // This is the version 2 counterpart of GetDocThumbnail.
            cyroRel.Core.API.Client.ApiResponse<System.IO.Stream> localVarResponse = GetDocThumbnail_0WithHttpInfo(itemUri, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Returns document thumbnail
        /// </summary>
        /// <remarks>
        /// To obtain thumbnail image without the watermark, provide &#x60;X-Impersonation&#x60; header with administrative token and ID of any user who may access the document.
        /// </remarks>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">A unique identifier of the documnent, which revision or file history must be obtained.</param>
        /// <param name="xImpersonation">Allows a delegate session to wear user identity (optional)</param>
        /// <returns>ApiResponse of System.IO.Stream</returns>
        public cyroRel.Core.API.Client.ApiResponse<System.IO.Stream> GetDocThumbnail_0WithHttpInfo(string itemUri, string xImpersonation = default(string))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->GetDocThumbnail_0");

            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                    "image/jpeg"
                };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                    localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                    localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation, null)); // header parameter
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);

            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request

            var localVarResponse = this.Client.Get<System.IO.Stream>("/api/v2/docs/thumbnail", localVarRequestOptions, this.Configuration);

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetDocThumbnail_0", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Returns document thumbnail
        /// </summary>
        /// <remarks>
        /// To obtain thumbnail image without the watermark, provide &#x60;X-Impersonation&#x60; header with administrative token and ID of any user who may access the document.
        /// </remarks>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">A unique identifier of the documnent, which revision or file history must be obtained.</param>
        /// <param name="xImpersonation">Allows a delegate session to wear user identity (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of System.IO.Stream</returns>
        public async System.Threading.Tasks.Task<System.IO.Stream> GetDocThumbnail_0Async(string itemUri, string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // Returns only the stream from the version 2 call.
            cyroRel.Core.API.Client.ApiResponse<System.IO.Stream> localVarResponse = await GetDocThumbnail_0WithHttpInfoAsync(itemUri, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// Returns document thumbnail
        /// </summary>
        /// <remarks>
        /// To obtain thumbnail image without the watermark, provide &#x60;X-Impersonation&#x60; header with administrative token and ID of any user who may access the document.
        /// </remarks>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">A unique identifier of the documnent, which revision or file history must be obtained.</param>
        /// <param name="xImpersonation">Allows a delegate session to wear user identity (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (System.IO.Stream)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<System.IO.Stream>> GetDocThumbnail_0WithHttpInfoAsync(string itemUri, string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->GetDocThumbnail_0");

            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                    "image/jpeg"
                };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                    localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                    localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation, null)); // header parameter
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);

            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request


            var localVarResponse = await this.AsynchronousClient.GetAsync<System.IO.Stream>("/api/v2/docs/thumbnail", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("GetDocThumbnail_0", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Returns document summary
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">A unique identifier of the documnent, which revision or file history must be obtained.</param>
        /// <param name="ifMatch">If-Match header (optional)</param>
        /// <param name="returnDeleted">Return summary for deleted documents (available only if &#x60;itemUri&#x60; is a GUID) (optional)</param>
        /// <param name="xImpersonation">Allows a delegate session to wear user identity (optional)</param>
        /// <param name="summary">Include properties summary (optional)</param>
        /// <returns>Dictionary&lt;string, Object&gt;</returns>
        public Dictionary<string, Object> GetDocumentSummary(string itemUri, string ifMatch = default(string), bool? returnDeleted = default(bool?), string xImpersonation = default(string), bool? summary = default(bool?))
        {
            // Only the dictionary is returned. Response headers are dropped, so an ETag for later
            // If-Match use needs the WithHttpInfo variant.
            cyroRel.Core.API.Client.ApiResponse<Dictionary<string, Object>> localVarResponse = GetDocumentSummaryWithHttpInfo(itemUri, ifMatch, returnDeleted, xImpersonation, summary);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Returns document summary
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">A unique identifier of the documnent, which revision or file history must be obtained.</param>
        /// <param name="ifMatch">If-Match header (optional)</param>
        /// <param name="returnDeleted">Return summary for deleted documents (available only if &#x60;itemUri&#x60; is a GUID) (optional)</param>
        /// <param name="xImpersonation">Allows a delegate session to wear user identity (optional)</param>
        /// <param name="summary">Include properties summary (optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, Object&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse<Dictionary<string, Object>> GetDocumentSummaryWithHttpInfo(string itemUri, string ifMatch = default(string), bool? returnDeleted = default(bool?), string xImpersonation = default(string), bool? summary = default(bool?))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->GetDocumentSummary");

            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string[] _accepts = new string[] {
                    "application/json",
                    "application/json+hateoas"
                };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                    localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                    localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Unlike the history calls, this one also takes returnDeleted and an If-Match header.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Sent only when given. Per the parameter note, the server honours it only when
            // itemUri is a GUID.
            if (returnDeleted != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "returnDeleted", returnDeleted));
            }
            // Sent only when set. The leading "$" is part of the query name the server expects.
            if (summary != null)
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }

            // If-Match goes out only when supplied, so requests without it are not conditional on
            // a version tag.
            if (ifMatch != null)
                localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch, null)); // header parameter
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation, null)); // header parameter
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);

            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request

            var localVarResponse = this.Client.Get<Dictionary<string, Object>>("/api/v1/docs/summary", localVarRequestOptions, this.Configuration);

            if (ExceptionFactory != null)
            {
                // The operation name passed to the factory matches the public method name.
                Exception exception = ExceptionFactory("GetDocumentSummary", localVarResponse);
                if (exception != null) throw exception;
            }

            return localVarResponse;
        }
    }
}

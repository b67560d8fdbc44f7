using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using RestSharp;
using Polly;
using cyroRel.Core.API.Client;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class DocsApi : IDocsApi
    {
 
        /// <summary>
        /// Returns the stated document chosen, with detailed documentation 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="returnDeleted">If true then Deleted documents are also returned on the query (optional)</param>
        /// <param name="xImpersonation">Can only be used by the DMAdmin or PortalAdmin to impersonate a specific portal user via the use of the portal users User ID (as per the DMUser table) (optional)</param>
        /// <param name="summary">If the property value is true only the header metadata properties which can be used are, created, createdBy, documentType, ID, itemGuid, itemIndex, itemUri, modified, modifiedBy, status and title. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><c>Task of Dictionary&lt;string, Object&gt;</c></returns>
        public async System.Threading.Tasks.Task<Dictionary<string, Object>> GetDocumentSummaryAsync(string itemUri, string ifMatch = default(string), bool? returnDeleted = default(bool?), string xImpersonation = default(string), bool? summary = default(bool?), CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context, which avoids deadlocks when a UI or legacy ASP.NET caller blocks on the
            // task.
            var localVarResponse = await GetDocumentSummaryWithHttpInfoAsync(itemUri, ifMatch, returnDeleted, xImpersonation, summary, cancellationToken).ConfigureAwait(false);
            // Only the deserialized body is returned here; use the WithHttpInfo overload when the
            // status or headers are needed.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Returns the stated document chosen, with detailed documentation 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="returnDeleted">If true then Deleted documents are also returned on the query (optional)</param>
        /// <param name="xImpersonation">Can only be used by the DMAdmin or PortalAdmin to impersonate a specific portal user via the use of the portal users User ID (as per the DMUser table) (optional)</param>
        /// <param name="summary">If the property value is true only the header metadata properties which can be used are, created, createdBy, documentType, ID, itemGuid, itemIndex, itemUri, modified, modifiedBy, status and title. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><c>Task of ApiResponse (Dictionary&lt;string, Object&gt;)</c></returns>
        public async System.Threading.Tasks.Task<ApiResponse<Dictionary<string, Object>>> GetDocumentSummaryWithHttpInfoAsync(string itemUri, string ifMatch = default(string), bool? returnDeleted = default(bool?), string xImpersonation = default(string), bool? summary = default(bool?), CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->GetDocumentSummary");

            // Each request starts from a copy of the configured default headers, so the
            // "ContainsKey" checks below let a default Content-Type or Accept take precedence over
            // the values chosen here.
            RequestOptions localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypesLocal = new string[] {       
            };
            // No content types are listed because these calls send no body, so a Content-Type
            // header is added only if the helper still returns a value.
            string _contentType = ClientUtils.SelectHeaderContentType(_contentTypesLocal);
            if (_contentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/json",
                    "application/json+hateoas"
                };
            // Both accepted media types are offered, and the header is set only when
            // DefaultHeaders did not already supply an Accept value.
            var localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any

            // add form parameter, if any

            // add header parameter, if any
            if (ifMatch != null)
                localVarRequestOptions.HeaderParameters.Add("If-Match", ClientUtils.ParameterToString(ifMatch));

            // add query parameter, if any
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Optional arguments left null are not sent at all, so the server applies its own
            // default rather than receiving an explicit false.
            if (returnDeleted != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "returnDeleted", returnDeleted));
            // The query name carries a leading "$", unlike "returnDeleted" and "itemUri", and must
            // keep that exact spelling.
            if (summary != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$summary", summary));

            // add header parameter, if any
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation));

            // authentication (bearerAuth) required
            // bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
              localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (apiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            { 
                // The key is taken with its configured prefix and sent as the "key" query
                // parameter, not as a header, so it appears in the request URL.
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }

            // authentication (BasicAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
              // Either a user name or a password alone is enough to enter this branch, and a null
              // part joins as empty text. For example, user "u" and password "p" give "u:p", which
              // is Base64 "dTpw", so the header becomes "Basic dTpw"; a password of "p" with no
              // user name gives ":p".
              String localVarBasicAuthenticationString =  ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password);
              localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + localVarBasicAuthenticationString);
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<Dictionary<string, Object>>("/api/v1/docs/summary", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // When ExceptionFactory is null, no status check happens here, and the response is
            // returned whatever its status code.
            if (ExceptionFactory != null)
            {
                // The operation name passed here lets the factory tell the calls apart, so it
                // matches the public method name rather than the URL.
                Exception _exception = ExceptionFactory("GetDocumentSummary", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full response is returned so callers can read the status and headers; the plain
            // overloads keep only Data.
            return localVarResponse;
        }

        /// <summary>
        /// Returns the stated document chosen, with detailed documentation 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="returnDeleted">If true then Deleted documents are also returned on the query (optional)</param>
        /// <param name="xImpersonation">Can only be used by the DMAdmin or PortalAdmin to impersonate a specific portal user via the use of the portal users User ID (as per the DMUser table) (optional)</param>
        /// <param name="summary">If the property value is true only the header metadata properties which can be used are, created, createdBy, documentType, ID, itemGuid, itemIndex, itemUri, modified, modifiedBy, status and title. (optional)</param>
        /// <returns>Dictionary&lt;string, Object&gt;</returns>
        public Dictionary<string, Object> GetDocumentSummary_0(string itemUri, string ifMatch = default(string), bool? returnDeleted = default(bool?), string xImpersonation = default(string), bool? summary = default(bool?))
        {
            // This blocking variant targets the v2 summary endpoint, while GetDocumentSummaryAsync
            // targets v1.
            ApiResponse<Dictionary<string, Object>> localVarResponse = GetDocumentSummary_0WithHttpInfo(itemUri, ifMatch, returnDeleted, xImpersonation, summary);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Returns the stated document chosen, with detailed documentation 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="returnDeleted">If true then Deleted documents are also returned on the query (optional)</param>
        /// <param name="xImpersonation">Can only be used by the DMAdmin or PortalAdmin to impersonate a specific portal user via the use of the portal users User ID (as per the DMUser table) (optional)</param>
        /// <param name="summary">If the property value is true only the header metadata properties which can be used are, created, createdBy, documentType, ID, itemGuid, itemIndex, itemUri, modified, modifiedBy, status and title. (optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, Object&gt;</returns>
        public ApiResponse<Dictionary<string, Object>> GetDocumentSummary_0WithHttpInfo(string itemUri, string ifMatch = default(string), bool? returnDeleted = default(bool?), string xImpersonation = default(string), bool? summary = default(bool?))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->GetDocumentSummary_0");

            // This starts from the default headers, as in the other calls, so defaults win over
            // the Content-Type and Accept values chosen below.
            RequestOptions localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            // The content type list is empty because a GET sends no body.
            string _contentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (_contentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };
            // Accept is left alone if the default headers already set one.
            var localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any

            // add form parameter, if any

            // add header parameter, if any
            if (ifMatch != null)
                localVarRequestOptions.HeaderParameters.Add("If-Match", ClientUtils.ParameterToString(ifMatch));

            // add query parameter, if any
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // A null returnDeleted is omitted rather than sent as false.
            if (returnDeleted != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "returnDeleted", returnDeleted));
            // The "$summary" query name needs its leading "$".
            if (summary != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$summary", summary));

            // add header parameter, if any
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation));

            // authentication (bearerAuth) required
            // bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
              localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (apiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The prefixed API key is sent in the query string under "key".
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }

            // authentication (BasicAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
              // A user name or a password on its own triggers Basic auth. For example, "u" and "p"
              // encode as "dTpw".
              String localVarBasicAuthenticationString =  ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password);
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + localVarBasicAuthenticationString);
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<Dictionary<string, Object>>("/api/v2/docs/summary", localVarRequestOptions, this.Configuration);

            // Without an ExceptionFactory, error responses are returned rather than thrown.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetDocumentSummary_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Returns the stated document chosen, with detailed documentation 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="returnDeleted">If true then Deleted documents are also returned on the query (optional)</param>
        /// <param name="xImpersonation">Can only be used by the DMAdmin or PortalAdmin to impersonate a specific portal user via the use of the portal users User ID (as per the DMUser table) (optional)</param>
        /// <param name="summary">If the property value is true only the header metadata properties which can be used are, created, createdBy, documentType, ID, itemGuid, itemIndex, itemUri, modified, modifiedBy, status and title. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><c>Task of Dictionary&lt;string, Object&gt;</c></returns>
        public async System.Threading.Tasks.Task<Dictionary<string, Object>> GetDocumentSummary_0Async(string itemUri, string ifMatch = default(string), bool? returnDeleted = default(bool?), string xImpersonation = default(string), bool? summary = default(bool?), CancellationToken cancellationToken = default(CancellationToken))
        {
            // This is the asynchronous form of the v2 summary call; only Data is kept.
            var localVarResponse = await GetDocumentSummary_0WithHttpInfoAsync(itemUri, ifMatch, returnDeleted, xImpersonation, summary, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Returns the stated document chosen, with detailed documentation 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="returnDeleted">If true then Deleted documents are also returned on the query (optional)</param>
        /// <param name="xImpersonation">Can only be used by the DMAdmin or PortalAdmin to impersonate a specific portal user via the use of the portal users User ID (as per the DMUser table) (optional)</param>
        /// <param name="summary">If the property value is true only the header metadata properties which can be used are, created, createdBy, documentType, ID, itemGuid, itemIndex, itemUri, modified, modifiedBy, status and title. (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><c>Task of ApiResponse (Dictionary&lt;string, Object&gt;)</c></returns>
        public async System.Threading.Tasks.Task<ApiResponse<Dictionary<string, Object>>> GetDocumentSummary_0WithHttpInfoAsync(string itemUri, string ifMatch = default(string), bool? returnDeleted = default(bool?), string xImpersonation = default(string), bool? summary = default(bool?), CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->GetDocumentSummary_0");

            // Defaults seed the headers, so any Accept or Content-Type already present is not
            // replaced.
            RequestOptions localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypesLocal = new string[] {
            };
            string _contentType = ClientUtils.SelectHeaderContentType(_contentTypesLocal);
            if (_contentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/json",
                    "application/json+hateoas"
                };
            var localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any

            // add form parameter, if any

            // add header parameter, if any
            if (ifMatch != null)
                localVarRequestOptions.HeaderParameters.Add("If-Match", ClientUtils.ParameterToString(ifMatch));

            // add query parameter, if any
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Null optional flags are left out of the query entirely.
            if (returnDeleted != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "returnDeleted", returnDeleted));
            if (summary != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$summary", summary));

            // add header parameter, if any
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation));

            // authentication (bearerAuth) required
            // bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
              localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (apiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            { 
                // The API key travels as a query parameter, so it becomes part of the URL.
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            
            // authentication (BasicAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
              // A null user name or password joins as empty text, so "" plus ":" plus "p" gives
              // ":p" before encoding.
              String localVarBasicAuthenticationString =  ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password);
              localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + localVarBasicAuthenticationString);
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<Dictionary<string, Object>>("/api/v2/docs/summary", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The factory decides whether a status counts as an error; if it is absent, this
            // method returns the response unchanged.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetDocumentSummary_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets the documents in a folder chosen,  
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation">Can only be used by the DMAdmin or PortalAdmin to impersonate a specific portal user via the use of the portal users User ID (as per the DMUser table) (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <returns>List&lt;Dictionary&lt;string, Object&gt;&gt;</returns>
        public List<Dictionary<string, Object>> GetFolderDocuments(string itemUri, string xImpersonation = default(string), bool? summary = default(bool?), int? pagesize = default(int?), int? pagenum = default(int?))
        {
            // This call fetches one page of the folder listing from v1; the caller chooses the
            // page with pagesize and pagenum.
            ApiResponse<List<Dictionary<string, Object>>> localVarResponse = GetFolderDocumentsWithHttpInfo(itemUri, xImpersonation, summary, pagesize, pagenum);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets the documents in a folder chosen,  
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation">Can only be used by the DMAdmin or PortalAdmin to impersonate a specific portal user via the use of the portal users User ID (as per the DMUser table) (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <returns>ApiResponse of List&lt;Dictionary&lt;string, Object&gt;&gt;</returns>
        public ApiResponse<List<Dictionary<string, Object>>> GetFolderDocumentsWithHttpInfo(string itemUri, string xImpersonation = default(string), bool? summary = default(bool?), int? pagesize = default(int?), int? pagenum = default(int?))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->GetFolderDocuments");

            // The headers start from the configured defaults.
            RequestOptions localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string _contentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (_contentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };
            var localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any

            // add form parameter, if any

            // add query parameter, if any
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Paging and summary use "$"-prefixed query names, and each is sent only when it is
            // non-null. Leaving pagesize and pagenum null lets the server choose the page.
            if (summary != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$summary", summary));
            // The page size is passed through unchecked, so zero or negative values reach the
            // server as given.
            if (pagesize != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$pagesize", pagesize));
            // The page number is passed through unchecked, and nothing here sets whether numbering
            // starts at 0 or 1.
            if (pagenum != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$pagenum", pagenum));

            // add header parameter, if any
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation));

            // authentication (bearerAuth) required
            // bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
              localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (apiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The prefixed API key is sent on the query string.
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            
            // authentication (BasicAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
              // Basic credentials are joined as "user:password" and Base64-encoded. For example,
              // "u:p" becomes "dTpw".
              String localVarBasicAuthenticationString =  ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password);
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + localVarBasicAuthenticationString);
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<Dictionary<string, Object>>>("/api/v1/docs", localVarRequestOptions, this.Configuration);

            // Errors are thrown only if an ExceptionFactory is set and returns an exception.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetFolderDocuments", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets the documents in a folder chosen,  
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation">Can only be used by the DMAdmin or PortalAdmin to impersonate a specific portal user via the use of the portal users User ID (as per the DMUser table) (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><c>Task of List&lt;Dictionary&lt;string, Object&gt;&gt;</c></returns>
        public async System.Threading.Tasks.Task<List<Dictionary<string, Object>>> GetFolderDocumentsAsync(string itemUri, string xImpersonation = default(string), bool? summary = default(bool?), int? pagesize = default(int?), int? pagenum = default(int?), CancellationToken cancellationToken = default(CancellationToken))
        {
            // This is the asynchronous v1 folder listing; the cancellation token is passed through
            // to the HTTP call.
            var localVarResponse = await GetFolderDocumentsWithHttpInfoAsync(itemUri, xImpersonation, summary, pagesize, pagenum, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets the documents in a folder chosen,  
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation">Can only be used by the DMAdmin or PortalAdmin to impersonate a specific portal user via the use of the portal users User ID (as per the DMUser table) (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><c>Task of ApiResponse (List&lt;Dictionary&lt;string, Object&gt;&gt;)</c></returns>
        public async System.Threading.Tasks.Task<ApiResponse<List<Dictionary<string, Object>>>> GetFolderDocumentsWithHttpInfoAsync(string itemUri, string xImpersonation = default(string), bool? summary = default(bool?), int? pagesize = default(int?), int? pagenum = default(int?), CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->GetFolderDocuments");

            // Default headers take precedence over the Accept value chosen below.
            RequestOptions localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypesLocal = new string[] {
            };
            string _contentType = ClientUtils.SelectHeaderContentType(_contentTypesLocal);
            if (_contentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/json",
                    "application/json+hateoas"
                };
            var localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any

            // add form parameter, if any

            // add query parameter, if any
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Each optional query value is added only when it is non-null.
            if (summary != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$summary", summary));
            if (pagesize != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$pagesize", pagesize));
            if (pagenum != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$pagenum", pagenum));

            // add header parameter, if any
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation));

            // authentication (bearerAuth) required
            // bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
              localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (apiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            { 
                // The API key goes into the URL query under "key".
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }

            // authentication (BasicAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
              // Either credential being non-empty enables Basic auth; "u" and "p" give "dTpw".
              String localVarBasicAuthenticationString =  ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password);
              localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + localVarBasicAuthenticationString);
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<Dictionary<string, Object>>>("/api/v1/docs", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // A null ExceptionFactory means failures come back as a response and are not thrown.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetFolderDocuments", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets the documents in a folder chosen,  
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation">Can only be used by the DMAdmin or PortalAdmin to impersonate a specific portal user via the use of the portal users User ID (as per the DMUser table) (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <returns>List&lt;Dictionary&lt;string, Object&gt;&gt;</returns>
        public List<Dictionary<string, Object>> GetFolderDocuments_0(string itemUri, string xImpersonation = default(string), bool? summary = default(bool?), int? pagesize = default(int?), int? pagenum = default(int?))
        {
            // This blocking variant lists the folder through the v2 endpoint.
            ApiResponse<List<Dictionary<string, Object>>> localVarResponse = GetFolderDocuments_0WithHttpInfo(itemUri, xImpersonation, summary, pagesize, pagenum);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets the documents in a folder chosen,  
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation">Can only be used by the DMAdmin or PortalAdmin to impersonate a specific portal user via the use of the portal users User ID (as per the DMUser table) (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <returns>ApiResponse of List&lt;Dictionary&lt;string, Object&gt;&gt;</returns>
        public ApiResponse<List<Dictionary<string, Object>>> GetFolderDocuments_0WithHttpInfo(string itemUri, string xImpersonation = default(string), bool? summary = default(bool?), int? pagesize = default(int?), int? pagenum = default(int?))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->GetFolderDocuments_0");

            // The headers start from the configured defaults.
            RequestOptions localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            string _contentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (_contentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };
            var localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any

            // add form parameter, if any

            // add query parameter, if any
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // The "$summary", "$pagesize" and "$pagenum" names must keep their "$" prefix.
            if (summary != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$summary", summary));
            if (pagesize != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$pagesize", pagesize));
            if (pagenum != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$pagenum", pagenum));

            // add header parameter, if any
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation));

            // authentication (bearerAuth) required
            // bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
              localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (apiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The prefixed API key is sent as a query parameter.
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }

            // authentication (BasicAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
              // Credentials are encoded as Base64 of "user:password".
              String localVarBasicAuthenticationString =  ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password);
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + localVarBasicAuthenticationString);
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<Dictionary<string, Object>>>("/api/v2/docs", localVarRequestOptions, this.Configuration);

            // The operation name passed here includes the "_0" suffix so the factory can tell this
            // call from the v1 form.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetFolderDocuments_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Gets the documents in a folder chosen,  
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation">Can only be used by the DMAdmin or PortalAdmin to impersonate a specific portal user via the use of the portal users User ID (as per the DMUser table) (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><c>Task of List&lt;Dictionary&lt;string, Object&gt;&gt;</c></returns>
        public async System.Threading.Tasks.Task<List<Dictionary<string, Object>>> GetFolderDocuments_0Async(string itemUri, string xImpersonation = default(string), bool? summary = default(bool?), int? pagesize = default(int?), int? pagenum = default(int?), CancellationToken cancellationToken = default(CancellationToken))
        {
            // This is the asynchronous v2 folder listing; only Data is returned.
            var localVarResponse = await GetFolderDocuments_0WithHttpInfoAsync(itemUri, xImpersonation, summary, pagesize, pagenum, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Gets the documents in a folder chosen,  
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation">Can only be used by the DMAdmin or PortalAdmin to impersonate a specific portal user via the use of the portal users User ID (as per the DMUser table) (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns><c>Task of ApiResponse (List&lt;Dictionary&lt;string, Object&gt;&gt;)</c></returns>
        public async System.Threading.Tasks.Task<ApiResponse<List<Dictionary<string, Object>>>> GetFolderDocuments_0WithHttpInfoAsync(string itemUri, string xImpersonation = default(string), bool? summary = default(bool?), int? pagesize = default(int?), int? pagenum = default(int?), CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->GetFolderDocuments_0");

            // Defaults seed the headers before any are chosen here.
            RequestOptions localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypesLocal = new string[] {
            };
            string _contentType = ClientUtils.SelectHeaderContentType(_contentTypesLocal);
            if (_contentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
                    "application/json",
                    "application/json+hateoas"
                };
            var localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any

            // add form parameter, if any

            // add query parameter, if any
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Null paging and summary values are omitted from the query.
            if (summary != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$summary", summary));
            if (pagesize != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$pagesize", pagesize));
            if (pagenum != null)
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$pagenum", pagenum));

            // add header parameter, if any
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation));

            // authentication (bearerAuth) required
            // bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
              localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (apiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            { 
                // The API key is added to the query string.
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            
            // authentication (BasicAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
              // A user name or a password alone enables Basic auth.
              String localVarBasicAuthenticationString =  ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password);
              localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + localVarBasicAuthenticationString);
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<Dictionary<string, Object>>>("/api/v2/docs", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // This returns the response unchecked when no ExceptionFactory is set.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("GetFolderDocuments_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Index a document chosen 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation">Can only be used by the DMAdmin or PortalAdmin to impersonate a specific portal user via the use of the portal users User ID (as per the DMUser table) (optional)</param>
        /// <returns></returns>
        public void IndexDocument(string itemUri, string xImpersonation = default(string))
        {
             // The response is discarded, so errors surface only through an exception from
             // ExceptionFactory.
             IndexDocumentWithHttpInfo(itemUri, xImpersonation);
        }

        /// <summary>
        /// Index a document chosen 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation">Can only be used by the DMAdmin or PortalAdmin to impersonate a specific portal user via the use of the portal users User ID (as per the DMUser table) (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public ApiResponse<Object> IndexDocumentWithHttpInfo(string itemUri, string xImpersonation = default(string))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->IndexDocument");

            // The index request is a POST with no body; the document is identified only by the
            // itemUri query value.
            RequestOptions localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
            // There is no body, so the Content-Type list is empty.
            string _contentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (_contentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", _contentType);

            // to determine the Accept header
            string[] _accepts = new string[] {
                "text/plain",
                "text/csv",
                "application/x-yaml",
                "text/yaml",
                "application/xml",
                "text/xml",
                "application/json",
                "text/json"
            };
            // A wider set of text formats is accepted here because the response body is not used;
            // the returned value is typed only as Object.
            var localVarHttpHeaderAccept = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // add path parameter, if any

            // add form parameter, if any

            // add query parameter, if any
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));

            // add header parameter, if any
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation));

            // authentication (bearerAuth) required
            // bearer authentication required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
              localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (apiKeyHeader) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The prefixed API key is sent in the query string.
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }

            // authentication (BasicAuth) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
              // Credentials are joined as "user:password" before Base64 encoding.
              String localVarBasicAuthenticationString =  ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password);
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + localVarBasicAuthenticationString);
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<Object>("/api/v1/docs/index", localVarRequestOptions, this.Configuration);

            // Without a factory, a failed POST still returns normally.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("IndexDocument", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The response is returned for callers that need the status, since IndexDocument
            // discards it.
            return localVarResponse;
        }

        /// <summary>
        /// Index a document chosen 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation">Can only be used by the DMAdmin or PortalAdmin to impersonate a specific portal user via the use of the portal users User ID (as per the DMUser table) (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task IndexDocumentAsync(string itemUri, string xImpersonation = default(string), CancellationToken cancellationToken = default(CancellationToken))
        {
             // The awaited response is dropped, so the caller sees only completion or an
             // exception.
             await IndexDocumentWithHttpInfoAsync(itemUri, xImpersonation, cancellationToken).ConfigureAwait(false);
        }
    }
}

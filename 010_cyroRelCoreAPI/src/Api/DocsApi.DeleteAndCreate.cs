/*
 * Implements the document delete and create calls of the REST API as sync and async method pairs
 * over the Client and AsynchronousClient transports. Each data-returning method, such as
 * DeleteDoc, delegates to its WithHttpInfo twin and keeps only the response's Data. The
 * WithHttpInfo methods build a fresh RequestOptions with headers, query parameters, an optional
 * body and credentials taken from Configuration, send it, and pass the response to
 * ExceptionFactory, which may turn it into a thrown exception. The delete methods build their
 * options inline, while both create methods share the private CreateDocsRequestOptions builder,
 * which checks its required argument before anything is sent.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class DocsApi
    {
        /// <summary>
        /// DELETE /api/v1/docs
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public bool DeleteDoc(string itemUri, string ifMatch = null, bool? purge = null, string xImpersonation = null)
        {
            // Returns only the deserialized Data, so the status code and response headers are
            // dropped; any failure the ExceptionFactory recognises has already been thrown by
            // DeleteDocWithHttpInfo.
            cyroRel.Core.API.Client.ApiResponse<bool> localVarResponse = DeleteDocWithHttpInfo(itemUri, ifMatch, purge, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// DELETE /api/v1/docs
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.API.Client.ApiResponse<bool> DeleteDocWithHttpInfo(string itemUri, string ifMatch = null, bool? purge = null, string xImpersonation = null)
        {
            // Each call builds its own options object, so header and query entries added below
            // never carry over from one request to the next.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // DELETE on this endpoint carries no body, so no content type is offered to the
            // selector below.
            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // The ContainsKey check leaves a Content-Type already present in HeaderParameters in
            // place instead of adding a second one.
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Same pattern as Content-Type: the selected JSON Accept value is added only when no
            // Accept header is already present.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // A null itemUri is not rejected here; the query parameter is simply left out and the
            // request is still sent, unlike the create builder further down, which throws.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            // If-Match is sent only when the caller supplies it, converted with ParameterToString;
            // passing null sends the delete with no precondition header at all.
            if (ifMatch != null) localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            // Because purge is a nullable bool, null leaves the parameter off the query, while
            // true or false are always written out explicitly.
            if (purge != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "purge", purge)); // query parameter
            // X-Impersonation is added only when non-null; an empty string is still sent, since
            // only null is checked.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // The Bearer header is added whenever AccessToken is neither null nor empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key travels as the query parameter "key" rather than as a header, using
                // whatever prefixed value GetApiKeyWithPrefix returns; the lookup is done twice,
                // once to test and once to send.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are joined with a colon before encoding: Username "u" and
                // Password "p" give Base64 of "u:p"; with Password null, C# concatenation treats
                // it as empty and the encoded text is "u:".
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Delete<bool>("/api/v1/docs", localVarRequestOptions, this.Configuration);

            // With no ExceptionFactory configured, every response, whatever its status, is handed
            // back to the caller unchanged.
            if (this.ExceptionFactory != null)
            {
                // The factory receives the operation name "DeleteDoc" and the raw response, and
                // returns null when it does not consider the response an error.
                Exception _exception = this.ExceptionFactory("DeleteDoc", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full response is returned so callers can read status and headers as well as
            // Data.
            return localVarResponse;
        }

        /// <summary>
        /// DELETE /api/v1/docs
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<bool> DeleteDocAsync(string itemUri, string ifMatch = null, bool? purge = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // ConfigureAwait(false) means the continuation does not resume on the captured
            // synchronization context; the cancellation token is passed straight through to the
            // transport.
            cyroRel.Core.API.Client.ApiResponse<bool> localVarResponse = await DeleteDocWithHttpInfoAsync(itemUri, ifMatch, purge, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// DELETE /api/v1/docs
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<bool>> DeleteDocWithHttpInfoAsync(string itemUri, string ifMatch = null, bool? purge = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Builds the same options as DeleteDocWithHttpInfo; the only differences are the
            // asynchronous transport call and the cancellation token.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A Content-Type already in HeaderParameters is kept, as in the synchronous version.
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Null itemUri again drops the query parameter instead of failing.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            if (ifMatch != null) localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            if (purge != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "purge", purge)); // query parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer token added only when AccessToken is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key sent as the query parameter "key".
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic header built from "Username:Password", with null parts becoming empty
                // text.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.DeleteAsync<bool>("/api/v1/docs", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The factory is consulted only after the awaited request completes, so a cancelled
            // request surfaces as the transport's cancellation exception rather than going through
            // the factory.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("DeleteDoc", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Returned response is the one produced by DeleteAsync.
            return localVarResponse;
        }

        /// <summary>
        /// DELETE /api/v2/docs
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public bool DeleteDoc_0(string itemUri, string ifMatch = null, bool? purge = null, string xImpersonation = null)
        {
            // Same arguments and bool result as DeleteDoc, but the request targets the v2 path.
            cyroRel.Core.API.Client.ApiResponse<bool> localVarResponse = DeleteDoc_0WithHttpInfo(itemUri, ifMatch, purge, xImpersonation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// DELETE /api/v2/docs
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.API.Client.ApiResponse<bool> DeleteDoc_0WithHttpInfo(string itemUri, string ifMatch = null, bool? purge = null, string xImpersonation = null)
        {
            // Options are built exactly as for the v1 delete; only the request path and the
            // operation name given to the factory differ.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // itemUri is optional here too and is omitted from the query when null.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            if (ifMatch != null) localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            // purge follows the same three-state rule: null omits it, true or false are sent.
            if (purge != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "purge", purge)); // query parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer credentials, when configured.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key as the query parameter "key".
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials from "Username:Password".
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Delete<bool>("/api/v2/docs", localVarRequestOptions, this.Configuration);

            if (this.ExceptionFactory != null)
            {
                // The name "DeleteDoc_0" lets an ExceptionFactory tell v2 failures apart from v1
                // ones reported as "DeleteDoc".
                Exception _exception = this.ExceptionFactory("DeleteDoc_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Response returned intact to the data wrapper or caller.
            return localVarResponse;
        }

        /// <summary>
        /// DELETE /api/v2/docs
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<bool> DeleteDoc_0Async(string itemUri, string ifMatch = null, bool? purge = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async v2 wrapper; returns only Data from DeleteDoc_0WithHttpInfoAsync.
            cyroRel.Core.API.Client.ApiResponse<bool> localVarResponse = await DeleteDoc_0WithHttpInfoAsync(itemUri, ifMatch, purge, xImpersonation, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// DELETE /api/v2/docs
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<bool>> DeleteDoc_0WithHttpInfoAsync(string itemUri, string ifMatch = null, bool? purge = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Same option building as the synchronous v2 delete, followed by an awaited send that
            // honours the cancellation token.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Null itemUri is left off the query.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            if (ifMatch != null) localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            if (purge != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "purge", purge)); // query parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer header when an access token is set.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key as the query parameter "key".
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic header when either username or password is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.DeleteAsync<bool>("/api/v2/docs", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (this.ExceptionFactory != null)
            {
                // Error mapping uses the "DeleteDoc_0" operation name, matching the synchronous v2
                // method.
                Exception _exception = this.ExceptionFactory("DeleteDoc_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// DELETE /api/v1/docs/batch
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public List<DocumentDeleteResultDto> DeleteDocs(string itemUri, bool? purge = null, string xImpersonation = null, List<string> requestBody = null)
        {
            // Batch delete wrapper: returns the list of per-document results deserialized from the
            // response, dropping status and headers.
            cyroRel.Core.API.Client.ApiResponse<List<DocumentDeleteResultDto>> localVarResponse = DeleteDocsWithHttpInfo(itemUri, purge, xImpersonation, requestBody);
            return localVarResponse.Data;
        }

        /// <summary>
        /// DELETE /api/v1/docs/batch
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.API.Client.ApiResponse<List<DocumentDeleteResultDto>> DeleteDocsWithHttpInfo(string itemUri, bool? purge = null, string xImpersonation = null, List<string> requestBody = null)
        {
            // Unlike the single deletes, this request has a body and no If-Match header.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // JSON is listed as the content type because the ids in requestBody are sent as the
            // request body of this DELETE.
            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // The target itemUri goes in the query; the list of documents to delete goes in the
            // body.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            // purge applies to the whole batch: null omits it, true or false are sent.
            if (purge != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "purge", purge)); // query parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // requestBody is assigned even when null, in which case the options carry no data.
            localVarRequestOptions.Data = requestBody;

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer header when an access token is set.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key as the query parameter "key".
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic header from "Username:Password".
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Delete<List<DocumentDeleteResultDto>>("/api/v1/docs/batch", localVarRequestOptions, this.Configuration);

            if (this.ExceptionFactory != null)
            {
                // Operation name "DeleteDocs" is what the ExceptionFactory sees for this batch
                // call.
                Exception _exception = this.ExceptionFactory("DeleteDocs", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The response holds the list of DocumentDeleteResultDto entries in Data.
            return localVarResponse;
        }

        /// <summary>
        /// DELETE /api/v1/docs/batch
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<List<DocumentDeleteResultDto>> DeleteDocsAsync(string itemUri, bool? purge = null, string xImpersonation = null, List<string> requestBody = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async batch delete wrapper; the token is forwarded and only Data is returned.
            cyroRel.Core.API.Client.ApiResponse<List<DocumentDeleteResultDto>> localVarResponse = await DeleteDocsWithHttpInfoAsync(itemUri, purge, xImpersonation, requestBody, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// DELETE /api/v1/docs/batch
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<List<DocumentDeleteResultDto>>> DeleteDocsWithHttpInfoAsync(string itemUri, bool? purge = null, string xImpersonation = null, List<string> requestBody = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Builds the same JSON-bodied options as DeleteDocsWithHttpInfo before the awaited
            // send.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
                "application/json"
            };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/json"
            };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Null itemUri is omitted rather than rejected.
            if (itemUri != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            if (purge != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "purge", purge)); // query parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The caller's list becomes the request body; null leaves the body empty.
            localVarRequestOptions.Data = requestBody;

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // Bearer header when configured.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // API key as the query parameter "key".
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic header when either credential part is non-empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.DeleteAsync<List<DocumentDeleteResultDto>>("/api/v1/docs/batch", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (this.ExceptionFactory != null)
            {
                // Same "DeleteDocs" operation name as the synchronous batch delete.
                Exception _exception = this.ExceptionFactory("DeleteDocs", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Deletes multiple documents (v2).
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public List<DocumentDeleteResultDto> DeleteDocs_0(string itemUri, bool? purge = null, string xImpersonation = null, List<string> requestBody = null)
        {
            // Returns only Data from DeleteDocs_0WithHttpInfo, which receives the same four
            // arguments as the v1 batch delete.
            ApiResponse<List<DocumentDeleteResultDto>> localVarResponse = DeleteDocs_0WithHttpInfo(itemUri, purge, xImpersonation, requestBody);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Creates multiple documents: one multipart "contents" part per file, their fields as the JSON array "fields".
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public cyroRel.Core.API.Client.ApiResponse<List<Dictionary<string, object>>> CreateDocsWithHttpInfo(string itemUri, NameUniqueCheckMode? nameUniqueCheckMode = null, bool? disableFulltext = null, bool? continueOnError = null, List<string> xContentMD5 = null, string xImpersonation = null, bool? summary = null, string select = null, List<Dictionary<string, object>> fields = null, List<System.IO.Stream> contents = null)
        {
            // Option building, including the required-itemUri check, is shared with the async
            // version, so both send identical requests to the same path.
            var localVarRequestOptions = CreateDocsRequestOptions(itemUri, nameUniqueCheckMode, disableFulltext, continueOnError, xContentMD5, xImpersonation, summary, select, fields, contents);

            // Creation is a POST to the v2 batch path, with the multipart body assembled by
            // CreateDocsRequestOptions.
            var localVarResponse = this.Client.Post<List<Dictionary<string, object>>>("/api/v2/docs/batch", localVarRequestOptions, this.Configuration);

            // The factory sees the operation name "CreateDocs" for both the sync and async create
            // calls.
            if (this.ExceptionFactory != null)
            {
                Exception _exception = this.ExceptionFactory("CreateDocs", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The result is a list of loosely typed dictionaries, one per entry in the response
            // array.
            return localVarResponse;
        }

        /// <summary>
        /// Creates multiple documents (asynchronous).
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<List<Dictionary<string, object>>> CreateDocsAsync(string itemUri, NameUniqueCheckMode? nameUniqueCheckMode = null, bool? disableFulltext = null, bool? continueOnError = null, List<string> xContentMD5 = null, string xImpersonation = null, bool? summary = null, string select = null, List<Dictionary<string, object>> fields = null, List<System.IO.Stream> contents = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Async create wrapper; forwards all arguments and the token and returns only Data.
            ApiResponse<List<Dictionary<string, object>>> localVarResponse = await CreateDocsWithHttpInfoAsync(itemUri, nameUniqueCheckMode, disableFulltext, continueOnError, xContentMD5, xImpersonation, summary, select, fields, contents, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Creates multiple documents (asynchronous).
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<List<Dictionary<string, object>>>> CreateDocsWithHttpInfoAsync(string itemUri, NameUniqueCheckMode? nameUniqueCheckMode = null, bool? disableFulltext = null, bool? continueOnError = null, List<string> xContentMD5 = null, string xImpersonation = null, bool? summary = null, string select = null, List<Dictionary<string, object>> fields = null, List<System.IO.Stream> contents = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Because this method is async, the ApiException for a null itemUri is not thrown at
            // the call site; it is stored in the returned task and surfaces when the task is
            // awaited.
            var localVarRequestOptions = CreateDocsRequestOptions(itemUri, nameUniqueCheckMode, disableFulltext, continueOnError, xContentMD5, xImpersonation, summary, select, fields, contents);

            // Awaited POST to the same v2 batch path as the synchronous create, with the
            // cancellation token forwarded.
            var localVarResponse = await this.AsynchronousClient.PostAsync<List<Dictionary<string, object>>>("/api/v2/docs/batch", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (this.ExceptionFactory != null)
            {
                // The name "CreateDocs" matches the synchronous method, so one factory rule covers
                // both.
                Exception _exception = this.ExceptionFactory("CreateDocs", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Builds the whole multipart request for both create methods, so a change here affects
        /// sync and async callers alike; it performs no I/O and reads only Configuration.
        /// </summary>
        private cyroRel.Core.API.Client.RequestOptions CreateDocsRequestOptions(string itemUri, NameUniqueCheckMode? nameUniqueCheckMode, bool? disableFulltext, bool? continueOnError, List<string> xContentMD5, string xImpersonation, bool? summary, string select, List<Dictionary<string, object>> fields, List<System.IO.Stream> contents)
        {
            // This is the only argument check in the file: a null itemUri throws ApiException with
            // code 400 before any request is built or sent.
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->CreateDocs");

            // A fresh options object per call, as in the delete methods.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Multipart is required because files and a JSON field list travel together in one
            // body.
            string[] _contentTypes = new string[] {
                "multipart/form-data"
            };
            // Responses are requested as JSON.
            string[] _accepts = new string[] {
                "application/json"
            };

            // The multipart content type is added only if HeaderParameters does not already hold
            // one.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Added unconditionally, since the null case has already thrown.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri)); // query parameter
            // The NameUniqueCheckMode value is formatted by ParameterToMultiMap and sent only when
            // the caller gives one.
            if (nameUniqueCheckMode != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "nameUniqueCheckMode", nameUniqueCheckMode)); // query parameter
            if (disableFulltext != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "disableFulltext", disableFulltext)); // query parameter
            // continueOnError, like disableFulltext, is sent only when not null, so leaving it
            // null sends no value at all.
            if (continueOnError != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "continueOnError", continueOnError)); // query parameter
            // The query names for summary and select carry a leading dollar sign, unlike the other
            // parameters.
            if (summary != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary)); // query parameter
            if (select != null) localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$select", select)); // query parameter
            // One X-Content-MD5 entry is added per list element, in list order, all under the same
            // header name.
            if (xContentMD5 != null) foreach (var md5 in xContentMD5) localVarRequestOptions.HeaderParameters.Add("X-Content-MD5", md5); // header parameter
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The whole fields list is serialized by ClientUtils.Serialize into a single form
            // field named "fields", not one field per document.
            if (fields != null) localVarRequestOptions.FormParameters.Add("fields", cyroRel.Core.API.Client.ClientUtils.Serialize(fields)); // form parameter
            // Every stream is added under the same part name "contents", in list order; nothing
            // here reads, rewinds or disposes them, so the caller owns the streams and they must
            // still be readable when the request is sent.
            if (contents != null) foreach (var content in contents) localVarRequestOptions.FileParameters.Add("contents", content);

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // The options are returned to the caller, which chooses the sync or async transport.
            return localVarRequestOptions;
        }
    }
}

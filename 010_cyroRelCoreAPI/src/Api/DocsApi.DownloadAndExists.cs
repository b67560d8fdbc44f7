using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using RestSharp;

using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;


namespace cyroRel.Core.API.Api
{
    public partial class DocsApi : IDocsApi, IDocsApiSync, cyroRel.Core.API.Client.IApiAccessor, IDocsApiAsync
    {
        /// <summary>
        /// Delete multiple document(s) from in.XP An empty string ( \&quot;\&quot; ) may be supplied as \&quot;itemUri\&quot; to delete all documents in this Indiciummeter...
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="purge"> (optional, default to false)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="requestBody"></param>
        /// <returns>ApiResponse of List&lt;DocumentDeleteResultDto&gt;</returns>
        public ApiResponse<List<DocumentDeleteResultDto>> DeleteDocs_0WithHttpInfo(string itemUri, bool? purge = default(bool?), string xImpersonation = default(string), List<string> requestBody = default(List<string>))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->DeleteDocs_0");

            // Headers start from the configuration's default headers, so any Content-Type or
            // Accept set there takes precedence over the per-call choices below.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Content types the batch endpoint accepts for the JSON list of item URIs in the body;
            // one is picked and sent as Content-Type.
            string[] _contentTypes = new string[] {
                    "application/json-patch+json",
                    "application/json",
                    "text/json",
                    "application/_*+json"
                };
            // Response formats this call can read; the pick is sent as Accept.
            string[] _accepts = new string[] {
                    "application/json",
                    "application/json+hateoas"
                };

            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // Content-Type is added only when nothing was picked before and no default header
            // already holds it, because adding the same key twice to the header map would clash.
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Accept follows the same rule: a default Accept header is kept and the per-call value
            // is dropped.
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // itemUri is always sent, even when empty; only null is rejected, and that check runs
            // before any request is built.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // purge is sent only when given, so leaving it null lets the server apply its own
            // default.
            if (purge != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "purge", purge));
            // The impersonation header is added only when a value is given; without it the request
            // runs as the authenticated caller.
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The list becomes the JSON request body; a null list is passed on unchanged.
            localVarRequestOptions.Data = requestBody;

            // authentication (oauth) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);

            // authentication (Api key and secret) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = this.Client.Delete<List<DocumentDeleteResultDto>>("/api/v2/docs/batch", localVarRequestOptions, this.Configuration);
            // Without an exception factory, an error status does not throw here and the caller
            // must inspect the returned response.
            if (ExceptionFactory != null)
            {
                // The operation name passed here lets the factory build a message that names this
                // call.
                Exception _exception = ExceptionFactory("DeleteDocs_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full response is returned so callers can read status and headers as well as the
            // decoded result list.
            return localVarResponse;
        }

        /// <summary>
        /// Delete multiple document(s) from in.XP An empty string ( \&quot;\&quot; ) may be supplied as \&quot;itemUri\&quot; to delete all documents in this Indiciummeter...
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="purge"> (optional, default to false)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="requestBody"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;DocumentDeleteResultDto&gt;</returns>
        public async System.Threading.Tasks.Task<List<DocumentDeleteResultDto>> DeleteDocs_0Async(string itemUri, bool? purge = default(bool?), string xImpersonation = default(string), List<string> requestBody = default(List<string>), System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) avoids resuming on the caller's synchronization context, which
            // keeps blocking callers from deadlocking on this task.
            ApiResponse<List<DocumentDeleteResultDto>> localVarResponse = await DeleteDocs_0WithHttpInfoAsync(itemUri, purge, xImpersonation, requestBody, cancellationToken).ConfigureAwait(false);
            // Only the decoded body is returned; status code and headers are discarded, so use the
            // WithHttpInfo form when those are needed.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Delete multiple document(s) from in.XP An empty string ( \&quot;\&quot; ) may be supplied as \&quot;itemUri\&quot; to delete all documents in this Indiciummeter...
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="purge"> (optional, default to false)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="requestBody"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;DocumentDeleteResultDto&gt;)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<List<DocumentDeleteResultDto>>> DeleteDocs_0WithHttpInfoAsync(string itemUri, bool? purge = default(bool?), string xImpersonation = default(string), List<string> requestBody = default(List<string>), System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->DeleteDocs_0");

            // Same header precedence as the blocking delete: default headers win over the per-call
            // choices.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // Body content types for the JSON list of item URIs, matching the blocking delete.
            string[] _contentTypes = new string[] {
                    "application/json-patch+json",
                    "application/json",
                    "text/json",
                    "application/_*+json"
                };
            // Readable response formats, sent as Accept.
            string[] _accepts = new string[] {
                    "application/json",
                    "application/json+hateoas"
                };

            // Content-Type is added only when nothing was picked before and the defaults do not
            // already hold it.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A default Accept header is kept and the per-call value is dropped.
            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // itemUri is always sent, even when empty; null was rejected above.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // purge is omitted when null so the server default applies.
            if (purge != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "purge", purge));
            // The impersonation header is sent only when a value is given.
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The list becomes the JSON body, and null is passed on unchanged.
            localVarRequestOptions.Data = requestBody;

            // authentication (oauth) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);

            // authentication (Api key and secret) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.DeleteAsync<List<DocumentDeleteResultDto>>("/api/v2/docs/batch", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);
            // Without an exception factory, error statuses come back as a normal response rather
            // than an exception.
            if (ExceptionFactory != null)
            {
                // The operation name lets the factory report which call failed.
                Exception _exception = ExceptionFactory("DeleteDocs_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The whole response is returned, including status and headers.
            return localVarResponse;
        }

        /// <summary>
        /// Download one Document This method streams the document without requiring the document size to be included in the HTTP Headers
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="timeout">Set a timeout for the download request. If a download would take longer than the timeout, an error is returned instead (optional)</param>
        /// <param name="continueId">Set continueId to continue download. If continueId is set, no Document can be specified in the request (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>System.IO.Stream</returns>
        public System.IO.Stream DownloadDocument(string itemUri, string timeout = default(string), string continueId = default(string), string xImpersonation = default(string))
        {
            // Thin wrapper over the v1 download; validation, headers and error handling all happen
            // in the WithHttpInfo method.
            ApiResponse<System.IO.Stream> localVarResponse = DownloadDocumentWithHttpInfo(itemUri, timeout, continueId, xImpersonation);
            // Only the body stream is returned; status and headers are dropped.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Download one Document This method streams the document without requiring the document size to be included in the HTTP Headers
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="timeout">Set a timeout for the download request. If a download would take longer than the timeout, an error is returned instead (optional)</param>
        /// <param name="continueId">Set continueId to continue download. If continueId is set, no Document can be specified in the request (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of System.IO.Stream</returns>
        public ApiResponse<System.IO.Stream> DownloadDocumentWithHttpInfo(string itemUri, string timeout = default(string), string continueId = default(string), string xImpersonation = default(string))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->DownloadDocument");

            // Default headers are copied in first, so a default Accept overrides the document
            // types listed below.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // A download GET has no request body, so no content type is offered.
            string[] _contentTypes = new string[] {
                };
            // The document is accepted as raw bytes or as PDF.
            string[] _accepts = new string[] {
                    "application/octet-stream",
                    "application/pdf"
                };

            // With no candidates offered, Content-Type is added only if a value is still picked
            // and the defaults do not already set one.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Accept is added only when the defaults do not already set it.
            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // itemUri is always sent, even when it is empty.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // timeout is passed through as text without local checks and is omitted when null.
            if (timeout != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "timeout", timeout));
            // continueId is sent only when given; combining it with a document is left to the
            // server to accept or reject.
            if (continueId != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "continueId", continueId));
            // The impersonation header is sent only when a value is given.
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (oauth) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);

            // authentication (Api key and secret) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = this.Client.Get<System.IO.Stream>("/api/v1/docs/download", localVarRequestOptions, this.Configuration);
            // Without an exception factory, error statuses do not throw and the caller gets the
            // response as is.
            if (ExceptionFactory != null)
            {
                // The operation name lets the factory report which call failed.
                Exception _exception = ExceptionFactory("DownloadDocument", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full response is returned so callers can read headers alongside the stream.
            return localVarResponse;
        }

        /// <summary>
        /// Download one Document This method streams the document without requiring the document size to be included in the HTTP Headers
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="timeout">Set a timeout for the download request. If a download would take longer than the timeout, an error is returned instead (optional)</param>
        /// <param name="continueId">Set continueId to continue download. If continueId is set, no Document can be specified in the request (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of System.IO.Stream</returns>
        public async System.Threading.Tasks.Task<System.IO.Stream> DownloadDocumentAsync(string itemUri, string timeout = default(string), string continueId = default(string), string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) keeps the continuation off the caller's context.
            ApiResponse<System.IO.Stream> localVarResponse = await DownloadDocumentWithHttpInfoAsync(itemUri, timeout, continueId, xImpersonation, cancellationToken).ConfigureAwait(false);
            // Only the stream is returned; use the WithHttpInfo form for status and headers.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Download one Document This method streams the document without requiring the document size to be included in the HTTP Headers
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="timeout">Set a timeout for the download request. If a download would take longer than the timeout, an error is returned instead (optional)</param>
        /// <param name="continueId">Set continueId to continue download. If continueId is set, no Document can be specified in the request (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (System.IO.Stream)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<System.IO.Stream>> DownloadDocumentWithHttpInfoAsync(string itemUri, string timeout = default(string), string continueId = default(string), string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->DownloadDocument");

            // Default headers are copied first and take precedence over the per-call Accept.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // There is no request body, so no content type is offered.
            string[] _contentTypes = new string[] {
                };
            // The document is accepted as raw bytes or as PDF.
            string[] _accepts = new string[] {
                    "application/octet-stream",
                    "application/pdf"
                };

            // Content-Type is added only if a value is picked and no default header already sets
            // it.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A default Accept header is kept in place of the per-call one.
            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // itemUri is always sent, even when empty.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // timeout is forwarded as text and omitted when null.
            if (timeout != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "timeout", timeout));
            // continueId is sent only when given.
            if (continueId != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "continueId", continueId));
            // The impersonation header is sent only when a value is given.
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (oauth) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);

            // authentication (Api key and secret) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<System.IO.Stream>("/api/v1/docs/download", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);
            // Without an exception factory, error statuses do not throw.
            if (ExceptionFactory != null)
            {
                // The operation name lets the factory report which call failed.
                Exception _exception = ExceptionFactory("DownloadDocument", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full response is returned, including status and headers.
            return localVarResponse;
        }

        /// <summary>
        /// Download one Document This method streams the document without requiring the document size to be included in the HTTP Headers
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="timeout">Set a timeout for the download request. If a download would take longer than the timeout, an error is returned instead (optional)</param>
        /// <param name="continueId">Set continueId to continue download. If continueId is set, no Document can be specified in the request (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>System.IO.Stream</returns>
        public System.IO.Stream DownloadDocument_0(string itemUri, string timeout = default(string), string continueId = default(string), string xImpersonation = default(string))
        {
            // Same as DownloadDocument, but it targets the v2 download path.
            ApiResponse<System.IO.Stream> localVarResponse = DownloadDocument_0WithHttpInfo(itemUri, timeout, continueId, xImpersonation);
            // Only the body stream is returned.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Download one Document This method streams the document without requiring the document size to be included in the HTTP Headers
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="timeout">Set a timeout for the download request. If a download would take longer than the timeout, an error is returned instead (optional)</param>
        /// <param name="continueId">Set continueId to continue download. If continueId is set, no Document can be specified in the request (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of System.IO.Stream</returns>
        public ApiResponse<System.IO.Stream> DownloadDocument_0WithHttpInfo(string itemUri, string timeout = default(string), string continueId = default(string), string xImpersonation = default(string))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->DownloadDocument_0");

            // Default headers are copied first and take precedence over the per-call choices.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // There is no request body, so no content type is offered.
            string[] _contentTypes = new string[] {
                };
            // The document is accepted as raw bytes or as PDF.
            string[] _accepts = new string[] {
                    "application/octet-stream",
                    "application/pdf"
                };

            // Content-Type is added only if a value is picked and the defaults do not already set
            // one.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A default Accept header is kept in place of the per-call one.
            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // itemUri is always sent, even when empty.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // timeout is forwarded as text and omitted when null.
            if (timeout != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "timeout", timeout));
            // continueId is sent only when given.
            if (continueId != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "continueId", continueId));
            // The impersonation header is sent only when a value is given.
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (oauth) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);

            // authentication (Api key and secret) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = this.Client.Get<System.IO.Stream>("/api/v2/docs/download", localVarRequestOptions, this.Configuration);
            // Without an exception factory, error statuses do not throw.
            if (ExceptionFactory != null)
            {
                // The operation name lets the factory report which call failed.
                Exception _exception = ExceptionFactory("DownloadDocument_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full response is returned, including status and headers.
            return localVarResponse;
        }

        /// <summary>
        /// Download one Document This method streams the document without requiring the document size to be included in the HTTP Headers
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="timeout">Set a timeout for the download request. If a download would take longer than the timeout, an error is returned instead (optional)</param>
        /// <param name="continueId">Set continueId to continue download. If continueId is set, no Document can be specified in the request (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of System.IO.Stream</returns>
        public async System.Threading.Tasks.Task<System.IO.Stream> DownloadDocument_0Async(string itemUri, string timeout = default(string), string continueId = default(string), string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // ConfigureAwait(false) keeps the continuation off the caller's context.
            ApiResponse<System.IO.Stream> localVarResponse = await DownloadDocument_0WithHttpInfoAsync(itemUri, timeout, continueId, xImpersonation, cancellationToken).ConfigureAwait(false);
            // Only the stream is returned.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Download one Document This method streams the document without requiring the document size to be included in the HTTP Headers
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="timeout">Set a timeout for the download request. If a download would take longer than the timeout, an error is returned instead (optional)</param>
        /// <param name="continueId">Set continueId to continue download. If continueId is set, no Document can be specified in the request (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (System.IO.Stream)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<System.IO.Stream>> DownloadDocument_0WithHttpInfoAsync(string itemUri, string timeout = default(string), string continueId = default(string), string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->DownloadDocument_0");

            // Default headers are copied first and take precedence over the per-call choices.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // There is no request body, so no content type is offered.
            string[] _contentTypes = new string[] {
                };
            // The document is accepted as raw bytes or as PDF.
            string[] _accepts = new string[] {
                    "application/octet-stream",
                    "application/pdf"
                };

            // Content-Type is added only if a value is picked and the defaults do not already set
            // one.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A default Accept header is kept in place of the per-call one.
            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // itemUri is always sent, even when empty.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // timeout is forwarded as text and omitted when null.
            if (timeout != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "timeout", timeout));
            // continueId is sent only when given.
            if (continueId != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "continueId", continueId));
            // The impersonation header is sent only when a value is given.
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (oauth) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);

            // authentication (Api key and secret) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<System.IO.Stream>("/api/v2/docs/download", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);
            // Without an exception factory, error statuses do not throw.
            if (ExceptionFactory != null)
            {
                // The operation name lets the factory report which call failed.
                Exception _exception = ExceptionFactory("DownloadDocument_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full response is returned, including status and headers.
            return localVarResponse;
        }

        /// <summary>
        /// Check if a document exists Answer a HTTP 404 if the document does not exist. Answer a HTTP 200 with the document exists_status if the document exists
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="existsDeleted"> (optional, default to false)</param>
        /// <param name="documentName"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns></returns>
        public void ExistsDocument(string itemUri, bool? existsDeleted = default(bool?), string documentName = default(string), string xImpersonation = default(string))
        {
            // The result is discarded, so existence shows only as an exception, and only when an
            // exception factory is set and reacts to a 404.
            ExistsDocumentWithHttpInfo(itemUri, existsDeleted, documentName, xImpersonation);
        }

        /// <summary>
        /// Check if a document exists Answer a HTTP 404 if the document does not exist. Answer a HTTP 200 with the document exists_status if the document exists
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="existsDeleted"> (optional, default to false)</param>
        /// <param name="documentName"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public ApiResponse<Object> ExistsDocumentWithHttpInfo(string itemUri, bool? existsDeleted = default(bool?), string documentName = default(string), string xImpersonation = default(string))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->ExistsDocument");

            // Default headers are copied first and take precedence over the per-call choices.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // A HEAD request has no body, so no content type is offered.
            string[] _contentTypes = new string[] {
                };
            // Error bodies are read as JSON.
            string[] _accepts = new string[] {
                    "application/json",
                    "application/json+hateoas"
                };

            // Content-Type is added only if a value is picked and the defaults do not already set
            // one.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A default Accept header is kept in place of the per-call one.
            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // itemUri is always sent, even when empty.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // existsDeleted is omitted when null, so the server default applies.
            if (existsDeleted != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "existsDeleted", existsDeleted));
            // documentName is sent only when given.
            if (documentName != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "documentName", documentName));
            // The impersonation header is sent only when a value is given.
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (oauth) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);

            // authentication (Api key and secret) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = this.Client.Head<Object>("/api/v1/docs", localVarRequestOptions, this.Configuration);
            // Without an exception factory, a 404 comes back as an ordinary response, and the
            // status code is the only sign that the document is missing.
            if (ExceptionFactory != null)
            {
                // The operation name lets the factory report which call failed.
                Exception _exception = ExceptionFactory("ExistsDocument", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // Callers should read the status code; a HEAD response carries no body to decode.
            return localVarResponse;
        }

        /// <summary>
        /// Check if a document exists Answer a HTTP 404 if the document does not exist. Answer a HTTP 200 with the document exists_status if the document exists
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="existsDeleted"> (optional, default to false)</param>
        /// <param name="documentName"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task ExistsDocumentAsync(string itemUri, bool? existsDeleted = default(bool?), string documentName = default(string), string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // The response is discarded, so only a thrown exception tells the caller that the
            // document is missing.
            await ExistsDocumentWithHttpInfoAsync(itemUri, existsDeleted, documentName, xImpersonation, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Check if a document exists Answer a HTTP 404 if the document does not exist. Answer a HTTP 200 with the document exists_status if the document exists
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="existsDeleted"> (optional, default to false)</param>
        /// <param name="documentName"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<ApiResponse<Object>> ExistsDocumentWithHttpInfoAsync(string itemUri, bool? existsDeleted = default(bool?), string documentName = default(string), string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->ExistsDocument");

            // Default headers are copied first and take precedence over the per-call choices.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // A HEAD request has no body, so no content type is offered.
            string[] _contentTypes = new string[] {
                };
            // Error bodies are read as JSON.
            string[] _accepts = new string[] {
                    "application/json",
                    "application/json+hateoas"
                };

            // Content-Type is added only if a value is picked and the defaults do not already set
            // one.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A default Accept header is kept in place of the per-call one.
            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // itemUri is always sent, even when empty.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // existsDeleted is omitted when null, so the server default applies.
            if (existsDeleted != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "existsDeleted", existsDeleted));
            // documentName is sent only when given.
            if (documentName != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "documentName", documentName));
            // The impersonation header is sent only when a value is given.
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (oauth) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);

            // authentication (Api key and secret) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.HeadAsync<Object>("/api/v1/docs", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);
            // Without an exception factory, a 404 does not throw; check the status code.
            if (ExceptionFactory != null)
            {
                // The operation name lets the factory report which call failed.
                Exception _exception = ExceptionFactory("ExistsDocument", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The whole response is returned so the status code can be checked.
            return localVarResponse;
        }

        /// <summary>
        /// Check if a document exists Answer a HTTP 404 if the document does not exist. Answer a HTTP 200 with the document exists_status if the document exists
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="existsDeleted"> (optional, default to false)</param>
        /// <param name="documentName"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns></returns>
        public void ExistsDocument_0(string itemUri, bool? existsDeleted = default(bool?), string documentName = default(string), string xImpersonation = default(string))
        {
            // Same as ExistsDocument, but it targets the v2 path; the result is discarded.
            ExistsDocument_0WithHttpInfo(itemUri, existsDeleted, documentName, xImpersonation);
        }

        /// <summary>
        /// Check if a document exists Answer a HTTP 404 if the document does not exist. Answer a HTTP 200 with the document exists_status if the document exists
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="existsDeleted"> (optional, default to false)</param>
        /// <param name="documentName"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public ApiResponse<Object> ExistsDocument_0WithHttpInfo(string itemUri, bool? existsDeleted = default(bool?), string documentName = default(string), string xImpersonation = default(string))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->ExistsDocument_0");

            // Default headers are copied first and take precedence over the per-call choices.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // A HEAD request has no body, so no content type is offered.
            string[] _contentTypes = new string[] {
                };
            // Error bodies are read as JSON.
            string[] _accepts = new string[] {
                    "application/json",
                    "application/json+hateoas"
                };

            // Content-Type is added only if a value is picked and the defaults do not already set
            // one.
            var localVarContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A default Accept header is kept in place of the per-call one.
            var localVarAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // itemUri is always sent, even when empty.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // existsDeleted is omitted when null, so the server default applies.
            if (existsDeleted != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "existsDeleted", existsDeleted));
            // documentName is sent only when given.
            if (documentName != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "documentName", documentName));
            // The impersonation header is sent only when a value is given.
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (oauth) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);

            // authentication (Api key and secret) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));

            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));

            // make the HTTP request
            var localVarResponse = this.Client.Head<Object>("/api/v2/docs", localVarRequestOptions, this.Configuration);
            // Without an exception factory, a 404 does not throw; check the status code.
            if (ExceptionFactory != null)
            {
                // The operation name lets the factory report which call failed.
                Exception _exception = ExceptionFactory("ExistsDocument_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The whole response is returned so the status code can be checked.
            return localVarResponse;
        }

        /// <summary>
        /// Check if a document exists Answer a HTTP 404 if the document does not exist. Answer a HTTP 200 with the document exists_status if the document exists
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="existsDeleted"> (optional, default to false)</param>
        /// <param name="documentName"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task ExistsDocument_0Async(string itemUri, bool? existsDeleted = default(bool?), string documentName = default(string), string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default)
        {
            // The response is discarded, so only a thrown exception tells the caller that the
            // document is missing.
            await ExistsDocument_0WithHttpInfoAsync(itemUri, existsDeleted, documentName, xImpersonation, cancellationToken).ConfigureAwait(false);
        }
    }
}

using System;
using System.Collections.Generic;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class DocsApi : IDocsApi, IDocsApiSync, cyroRel.Core.API.Client.IApiAccessor, IDocsApiAsync
    { 

        /// <summary>
        /// Index requested document Index requested document to make it available for search.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (object)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<object>> IndexDocumentWithHttpInfoAsync(string itemUri, string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->IndexDocument");

            // Each call starts from a fresh options object seeded with the configured default
            // headers, so headers added below do not carry over to other calls.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // This endpoint takes no request body, so no content types are offered.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A Content-Type that comes from the configured default headers wins, because the
            // selected type is added only when the key is absent.
            if (localVarHttpContentType != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                    localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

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

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // An Accept header from the configured default headers is kept, and the selected type
            // is used only when none is set.
            if (localVarHttpHeaderAccept != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                    localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

                    // This call sits outside the nested Accept checks despite its indent, so
                    // itemUri always goes into the query string. A null itemUri never gets here,
                    // but an empty string does and is sent as is.
                    localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Only null skips impersonation, so an empty string is still sent as the header.
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // A bearer token is added only when one is configured. An empty token adds nothing.
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // The API key is sent as the "key" query parameter, with any configured prefix
            // included in the value.
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }

            if (!string.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Username and password are joined with a colon and then Base64-encoded. For
                // example, "user" and "pw" give "user:pw", which is sent as "Basic dXNlcjpwdw==".
                // A null part joins as empty, so setting only a password still sends ":pw"
                // encoded.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<object>("/api/v1/docs/index", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The status is checked only after the response arrives. With no factory set, or with
            // a factory that returns null, the response is handed back as is, whatever its status
            // code.
            if (ExceptionFactory != null)
            {
                // The operation name passed here is the only thing that tells the factory which
                // call failed, so it must match this method.
                Exception _exception = ExceptionFactory("IndexDocument", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // This method posts to the v1 index path, while the _0 variants use the v2 path.
            return localVarResponse;
        }

        /// <summary>
        /// Index requested document Index requested document to make it available for search.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>void</returns>
        public void IndexDocument_0(string itemUri, string xImpersonation = default(string))
        {
            // The response is thrown away here, so only an exception tells the caller that the
            // call failed.
            IndexDocument_0WithHttpInfo(itemUri, xImpersonation);
        }

        /// <summary>
        /// Index requested document Index requested document to make it available for search.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public cyroRel.Core.API.Client.ApiResponse<object> IndexDocument_0WithHttpInfo(string itemUri, string xImpersonation = default(string))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->IndexDocument_0");

            // Each call starts from a fresh options object seeded with the configured default
            // headers, so headers added below do not carry over to other calls.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // This endpoint takes no request body, so no content types are offered.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A Content-Type that comes from the configured default headers wins, because the
            // selected type is added only when the key is absent.
            if (localVarHttpContentType != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                    localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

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

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // An Accept header from the configured default headers is kept, and the selected type
            // is used only when none is set.
            if (localVarHttpHeaderAccept != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                    localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

                    // This call sits outside the nested Accept checks despite its indent, so
                    // itemUri always goes into the query string. A null itemUri never gets here,
                    // but an empty string does and is sent as is.
                    localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Only null skips impersonation, so an empty string is still sent as the header.
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // A bearer token is added only when one is configured. An empty token adds nothing.
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // The API key is sent as the "key" query parameter, with any configured prefix
            // included in the value.
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }

            if (!string.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Username and password are joined with a colon and then Base64-encoded. For
                // example, "user" and "pw" give "user:pw", which is sent as "Basic dXNlcjpwdw==".
                // A null part joins as empty, so setting only a password still sends ":pw"
                // encoded.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<object>("/api/v2/docs/index", localVarRequestOptions, this.Configuration);

            // The status is checked only after the response arrives. With no factory set, or with
            // a factory that returns null, the response is handed back as is, whatever its status
            // code.
            if (ExceptionFactory != null)
            {
                // The operation name passed here is the only thing that tells the factory which
                // call failed, so it must match this method.
                Exception _exception = ExceptionFactory("IndexDocument_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The request is posted to the v2 index path.
            return localVarResponse;
        }

        /// <summary>
        /// Index requested document Index requested document to make it available for search.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task IndexDocument_0Async(string itemUri, string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // The response is thrown away here, so only an exception tells the caller that the
            // call failed.
            await IndexDocument_0WithHttpInfoAsync(itemUri, xImpersonation, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Index requested document Index requested document to make it available for search.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (void)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<object>> IndexDocument_0WithHttpInfoAsync(string itemUri, string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->IndexDocument_0");

            // Each call starts from a fresh options object seeded with the configured default
            // headers, so headers added below do not carry over to other calls.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            // This endpoint takes no request body, so no content types are offered.
            string[] _contentTypes = new string[] {
            };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A Content-Type that comes from the configured default headers wins, because the
            // selected type is added only when the key is absent.
            if (localVarHttpContentType != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                    localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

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

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // An Accept header from the configured default headers is kept, and the selected type
            // is used only when none is set.
            if (localVarHttpHeaderAccept != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                    localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

                    // This call sits outside the nested Accept checks despite its indent, so
                    // itemUri always goes into the query string. A null itemUri never gets here,
                    // but an empty string does and is sent as is.
                    localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Only null skips impersonation, so an empty string is still sent as the header.
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // A bearer token is added only when one is configured. An empty token adds nothing.
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // The API key is sent as the "key" query parameter, with any configured prefix
            // included in the value.
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }

            if (!string.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Username and password are joined with a colon and then Base64-encoded. For
                // example, "user" and "pw" give "user:pw", which is sent as "Basic dXNlcjpwdw==".
                // A null part joins as empty, so setting only a password still sends ":pw"
                // encoded.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<object>("/api/v2/docs/index", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The status is checked only after the response arrives. With no factory set, or with
            // a factory that returns null, the response is handed back as is, whatever its status
            // code.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("IndexDocument_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The request is posted to the v2 index path.
            return localVarResponse;
        }

        /// <summary>
        /// Move requested document Move the document to a new location.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="targetItemUri"></param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="operation"> (optional)</param>
        /// <returns>Dictionary&lt;string, Object&gt;</returns>
        public Dictionary<string, Object> MoveDocument(string itemUri, string targetItemUri, string ifMatch = default(string), string xImpersonation = default(string), bool? summary = default(bool?), List<Operation> operation = default(List<Operation>))
        {
            // Only the body is returned, so a caller that needs the status or headers should use
            // the WithHttpInfo variant.
            ApiResponse<Dictionary<string, Object>> localVarResponse = MoveDocumentWithHttpInfo(itemUri, targetItemUri, ifMatch, xImpersonation, summary, operation);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Move requested document Move the document to a new location.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="targetItemUri"></param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="operation"> (optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, Object&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse<Dictionary<string, Object>> MoveDocumentWithHttpInfo(string itemUri, string targetItemUri, string ifMatch = default(string), string xImpersonation = default(string), bool? summary = default(bool?), List<cyroRel.Core.API.Model.Operation> operation = default(List<cyroRel.Core.API.Model.Operation>))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->MoveDocument");

            // verify the required parameter 'targetItemUri' is set
            if (targetItemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'targetItemUri' when calling DocsApi->MoveDocument");

            // Each call starts from a fresh options object seeded with the configured default
            // headers, so headers added below do not carry over to other calls.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
                        "application/json-patch+json",
                        "application/json",
                        "text/json",
                        "application/_*+json"
          };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A Content-Type that comes from the configured default headers wins, because the
            // selected type is added only when the key is absent.
            if (localVarHttpContentType != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                    localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                        "application/json",
                        "application/json+hateoas"
          };

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // An Accept header from the configured default headers is kept, and the selected type
            // is used only when none is set.
            if (localVarHttpHeaderAccept != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                    localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "targetItemUri", targetItemUri));
            // The summary flag goes out under the query name "$summary" and only when given. False
            // is sent explicitly, while null leaves it out.
            if (summary != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary)); // query parameter
            // When ifMatch is given it is sent as the If-Match header, which makes the move
            // conditional on the value the server holds.
            if (ifMatch != null)
                localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            // Only null skips impersonation, so an empty string is still sent as the header.
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The operation list is optional here, so a null list leaves the request without a
            // body. It is stored as given and serialized later when the request is sent.
            localVarRequestOptions.Data = operation;

            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // A bearer token is added only when one is configured. An empty token adds
                // nothing.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key is sent as the "key" query parameter, with any configured prefix
                // included in the value.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }

            if (!string.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Username and password are joined with a colon and then Base64-encoded. For
                // example, "user" and "pw" give "user:pw", which is sent as "Basic dXNlcjpwdw==".
                // A null part joins as empty, so setting only a password still sends ":pw"
                // encoded.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<Dictionary<string, Object>>("/api/v1/docs/move", localVarRequestOptions, this.Configuration);

            // The status is checked only after the response arrives. With no factory set, or with
            // a factory that returns null, the response is handed back as is, whatever its status
            // code.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("MoveDocument", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The request is posted to the v1 move path, while the _0 variants use the v2 path.
            return localVarResponse;
        }

        /// <summary>
        /// Move requested document Move the document to a new location.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="targetItemUri"></param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="operation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Dictionary&lt;string, Object&gt;</returns>
        public async System.Threading.Tasks.Task<Dictionary<string, Object>> MoveDocumentAsync(string itemUri, string targetItemUri, string ifMatch = default(string), string xImpersonation = default(string), bool? summary = default(bool?), List<Operation> operation = default(List<Operation>), System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            ApiResponse<Dictionary<string, Object>> localVarResponse = await MoveDocumentWithHttpInfoAsync(itemUri, targetItemUri, ifMatch, xImpersonation, summary, operation, cancellationToken).ConfigureAwait(false);
            // The body may be null when the server sends none, and that null is returned
            // unchanged.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Move requested document Move the document to a new location.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="targetItemUri"></param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="operation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (Dictionary&lt;string, Object&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<Dictionary<string, Object>>> MoveDocumentWithHttpInfoAsync(string itemUri, string targetItemUri, string ifMatch = default(string), string xImpersonation = default(string), bool? summary = default(bool?), List<cyroRel.Core.API.Model.Operation> operation = default(List<cyroRel.Core.API.Model.Operation>), System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->MoveDocument");

            // verify the required parameter 'targetItemUri' is set
            if (targetItemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'targetItemUri' when calling DocsApi->MoveDocument");

            // Each call starts from a fresh options object seeded with the configured default
            // headers, so headers added below do not carry over to other calls.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
                        "application/json-patch+json",
                        "application/json",
                        "text/json",
                        "application/_*+json"
          };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A Content-Type that comes from the configured default headers wins, because the
            // selected type is added only when the key is absent.
            if (localVarHttpContentType != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                    localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                        "application/json",
                        "application/json+hateoas"
          };

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // An Accept header from the configured default headers is kept, and the selected type
            // is used only when none is set.
            if (localVarHttpHeaderAccept != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                    localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "targetItemUri", targetItemUri));
            // The summary flag goes out under the query name "$summary" and only when given. False
            // is sent explicitly, while null leaves it out.
            if (summary != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary)); // query parameter
            // When ifMatch is given it is sent as the If-Match header, which makes the move
            // conditional on the value the server holds.
            if (ifMatch != null)
                localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            // Only null skips impersonation, so an empty string is still sent as the header.
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The operation list is optional here, so a null list leaves the request without a
            // body. It is stored as given and serialized later when the request is sent.
            localVarRequestOptions.Data = operation;

            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // A bearer token is added only when one is configured. An empty token adds
                // nothing.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key is sent as the "key" query parameter, with any configured prefix
                // included in the value.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }

            if (!string.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Username and password are joined with a colon and then Base64-encoded. For
                // example, "user" and "pw" give "user:pw", which is sent as "Basic dXNlcjpwdw==".
                // A null part joins as empty, so setting only a password still sends ":pw"
                // encoded.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<Dictionary<string, Object>>("/api/v1/docs/move", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The status is checked only after the response arrives. With no factory set, or with
            // a factory that returns null, the response is handed back as is, whatever its status
            // code.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("MoveDocument", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The request is posted to the v1 move path, while the _0 variants use the v2 path.
            return localVarResponse;
        }

        /// <summary>
        /// Move requested document Move the document to a new location.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="targetItemUri"></param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="operation"> (optional)</param>
        /// <returns>Dictionary&lt;string, Object&gt;</returns>
        public Dictionary<string, Object> MoveDocument_0(string itemUri, string targetItemUri, string ifMatch = default(string), string xImpersonation = default(string), bool? summary = default(bool?), List<Operation> operation = default(List<Operation>))
        {
            ApiResponse<Dictionary<string, Object>> localVarResponse = MoveDocument_0WithHttpInfo(itemUri, targetItemUri, ifMatch, xImpersonation, summary, operation);
            // The body may be null when the server sends none, and that null is returned
            // unchanged.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Move requested document Move the document to a new location.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="targetItemUri"></param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="operation"> (optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, Object&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse<Dictionary<string, Object>> MoveDocument_0WithHttpInfo(string itemUri, string targetItemUri, string ifMatch = default(string), string xImpersonation = default(string), bool? summary = default(bool?), List<cyroRel.Core.API.Model.Operation> operation = default(List<cyroRel.Core.API.Model.Operation>))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->MoveDocument_0");

            // verify the required parameter 'targetItemUri' is set
            if (targetItemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'targetItemUri' when calling DocsApi->MoveDocument_0");

            // Each call starts from a fresh options object seeded with the configured default
            // headers, so headers added below do not carry over to other calls.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
                        "application/json-patch+json",
                        "application/json",
                        "text/json",
                        "application/_*+json"
          };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A Content-Type that comes from the configured default headers wins, because the
            // selected type is added only when the key is absent.
            if (localVarHttpContentType != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                    localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                        "application/json",
                        "application/json+hateoas"
          };

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // An Accept header from the configured default headers is kept, and the selected type
            // is used only when none is set.
            if (localVarHttpHeaderAccept != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                    localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "targetItemUri", targetItemUri));
            // The summary flag goes out under the query name "$summary" and only when given. False
            // is sent explicitly, while null leaves it out.
            if (summary != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary)); // query parameter
            // When ifMatch is given it is sent as the If-Match header, which makes the move
            // conditional on the value the server holds.
            if (ifMatch != null)
                localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            // Only null skips impersonation, so an empty string is still sent as the header.
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The operation list is optional here, so a null list leaves the request without a
            // body. It is stored as given and serialized later when the request is sent.
            localVarRequestOptions.Data = operation;

            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // A bearer token is added only when one is configured. An empty token adds
                // nothing.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key is sent as the "key" query parameter, with any configured prefix
                // included in the value.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }

            if (!string.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Username and password are joined with a colon and then Base64-encoded. For
                // example, "user" and "pw" give "user:pw", which is sent as "Basic dXNlcjpwdw==".
                // A null part joins as empty, so setting only a password still sends ":pw"
                // encoded.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<Dictionary<string, Object>>("/api/v2/docs/move", localVarRequestOptions, this.Configuration);

            // The status is checked only after the response arrives. With no factory set, or with
            // a factory that returns null, the response is handed back as is, whatever its status
            // code.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("MoveDocument_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The request is posted to the v2 move path.
            return localVarResponse;
        }

        /// <summary>
        /// Move requested document Move the document to a new location.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="targetItemUri"></param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="operation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Dictionary&lt;string, Object&gt;</returns>
        public async System.Threading.Tasks.Task<Dictionary<string, Object>> MoveDocument_0Async(string itemUri, string targetItemUri, string ifMatch = default(string), string xImpersonation = default(string), bool? summary = default(bool?), List<Operation> operation = default(List<Operation>), System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            ApiResponse<Dictionary<string, Object>> localVarResponse = await MoveDocument_0WithHttpInfoAsync(itemUri, targetItemUri, ifMatch, xImpersonation, summary, operation, cancellationToken).ConfigureAwait(false);
            // The body may be null when the server sends none, and that null is returned
            // unchanged.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Move requested document Move the document to a new location.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="targetItemUri"></param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="operation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (Dictionary&lt;string, Object&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<Dictionary<string, Object>>> MoveDocument_0WithHttpInfoAsync(string itemUri, string targetItemUri, string ifMatch = default(string), string xImpersonation = default(string), bool? summary = default(bool?), List<cyroRel.Core.API.Model.Operation> operation = default(List<cyroRel.Core.API.Model.Operation>), System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->MoveDocument_0");

            // verify the required parameter 'targetItemUri' is set
            if (targetItemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'targetItemUri' when calling DocsApi->MoveDocument_0");

            // Each call starts from a fresh options object seeded with the configured default
            // headers, so headers added below do not carry over to other calls.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
                        "application/json-patch+json",
                        "application/json",
                        "text/json",
                        "application/_*+json"
          };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A Content-Type that comes from the configured default headers wins, because the
            // selected type is added only when the key is absent.
            if (localVarHttpContentType != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                    localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                        "application/json",
                        "application/json+hateoas"
          };

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // An Accept header from the configured default headers is kept, and the selected type
            // is used only when none is set.
            if (localVarHttpHeaderAccept != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                    localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "targetItemUri", targetItemUri));
            // The summary flag goes out under the query name "$summary" and only when given. False
            // is sent explicitly, while null leaves it out.
            if (summary != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary)); // query parameter
            // When ifMatch is given it is sent as the If-Match header, which makes the patch
            // conditional on the value the server holds.
            if (ifMatch != null)
                localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            // Only null skips impersonation, so an empty string is still sent as the header.
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The operation list is optional here, so a null list leaves the request without a
            // body. It is stored as given and serialized later when the request is sent.
            localVarRequestOptions.Data = operation;

            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // A bearer token is added only when one is configured. An empty token adds
                // nothing.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key is sent as the "key" query parameter, with any configured prefix
                // included in the value.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }

            if (!string.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Username and password are joined with a colon and then Base64-encoded. For
                // example, "user" and "pw" give "user:pw", which is sent as "Basic dXNlcjpwdw==".
                // A null part joins as empty, so setting only a password still sends ":pw"
                // encoded.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<Dictionary<string, Object>>("/api/v2/docs/move", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // The status is checked only after the response arrives. With no factory set, or with
            // a factory that returns null, the response is handed back as is, whatever its status
            // code.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("MoveDocument_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The request is posted to the v2 move path.
            return localVarResponse;
        }

        /// <summary>
        /// Patch requested document Patch requested document with JSON-Patch.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="operation"></param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="disableFulltext"> (optional, default to false)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>Dictionary&lt;string, Object&gt;</returns>
        public Dictionary<string, Object> PatchDocFields(string itemUri, List<Operation> operation, string ifMatch = default(string), bool? disableFulltext = default(bool?), string xImpersonation = default(string), bool? summary = default(bool?))
        {
            ApiResponse<Dictionary<string, Object>> localVarResponse = PatchDocFieldsWithHttpInfo(itemUri, operation, ifMatch, disableFulltext, xImpersonation, summary);
            // The body may be null when the server sends none, and that null is returned
            // unchanged.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Patch requested document Patch requested document with JSON-Patch.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="operation"></param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="disableFulltext"> (optional, default to false)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, Object&gt;</returns>
        public cyroRel.Core.API.Client.ApiResponse<Dictionary<string, Object>> PatchDocFieldsWithHttpInfo(string itemUri, List<cyroRel.Core.API.Model.Operation> operation, string ifMatch = default(string), bool? disableFulltext = default(bool?), string xImpersonation = default(string), bool? summary = default(bool?))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->PatchDocFields");

            // verify the required parameter 'operation' is set
            if (operation == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'operation' when calling DocsApi->PatchDocFields");

            // Each call starts from a fresh options object seeded with the configured default
            // headers, so headers added below do not carry over to other calls.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
                        "application/json-patch+json",
                        "application/json",
                        "text/json",
                        "application/_*+json"
          };

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A Content-Type that comes from the configured default headers wins, because the
            // selected type is added only when the key is absent.
            if (localVarHttpContentType != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                    localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string[] _accepts = new string[] {
                        "application/json",
                        "application/json+hateoas"
          };

            // to determine the Accept header
            string localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // An Accept header from the configured default headers is kept, and the selected type
            // is used only when none is set.
            if (localVarHttpHeaderAccept != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                    localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // disableFulltext is sent only when given. Null leaves the choice to the server, while
            // false is sent explicitly.
            if (disableFulltext != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "disableFulltext", disableFulltext)); // query parameter
            // The summary flag goes out under the query name "$summary" and only when given. False
            // is sent explicitly, while null leaves it out.
            if (summary != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "$summary", summary)); // query parameter
            // When ifMatch is given it is sent as the If-Match header, which makes the patch
            // conditional on the value the server holds.
            if (ifMatch != null)
                localVarRequestOptions.HeaderParameters.Add("If-Match", cyroRel.Core.API.Client.ClientUtils.ParameterToString(ifMatch)); // header parameter
            // Only null skips impersonation, so an empty string is still sent as the header.
            if (xImpersonation != null)
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter
            // The operation list was checked for null above, so a body is always set. An empty
            // list still passes that check and is sent.
            localVarRequestOptions.Data = operation;

            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // A bearer token is added only when one is configured. An empty token adds
                // nothing.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key is sent as the "key" query parameter, with any configured prefix
                // included in the value.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }

            if (!string.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Username and password are joined with a colon and then Base64-encoded. For
                // example, "user" and "pw" give "user:pw", which is sent as "Basic dXNlcjpwdw==".
                // A null part joins as empty, so setting only a password still sends ":pw"
                // encoded.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Patch<Dictionary<string, Object>>("/api/v2/docs/patch", localVarRequestOptions, this.Configuration);

            // The status is checked only after the response arrives. With no factory set, or with
            // a factory that returns null, the response is handed back as is, whatever its status
            // code.
            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("PatchDocFields", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The request is sent with the PATCH method to the v2 patch path.
            return localVarResponse;
        }

        /// <summary>
        /// Patch requested document Patch requested document with JSON-Patch.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="operation"></param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="disableFulltext"> (optional, default to false)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Dictionary&lt;string, Object&gt;</returns>
        public async System.Threading.Tasks.Task<Dictionary<string, Object>> PatchDocFieldsAsync(string itemUri, List<Operation> operation, string ifMatch = default(string), bool? disableFulltext = default(bool?), string xImpersonation = default(string), bool? summary = default(bool?), System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
        {
            ApiResponse<Dictionary<string, Object>> localVarResponse = await PatchDocFieldsWithHttpInfoAsync(itemUri, operation, ifMatch, disableFulltext, xImpersonation, summary, cancellationToken).ConfigureAwait(false);
            // The body may be null when the server sends none, and that null is returned
            // unchanged.
            return localVarResponse.Data;
        }
    }
}

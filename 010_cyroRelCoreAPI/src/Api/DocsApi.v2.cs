using System;
using System.Collections.Generic;
using RestSharp;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class DocsApi : IDocsApi
    {
        /// <summary>
        /// API to partially update fields of an existing document using an array of field operations
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The Lookup URI of the document</param>
        /// <param name="operation">The list of operations to be performed on the document</param>
        /// <param name="ifMatch">Only saves or modifies the object if it has the specified version. (optional, default to *)</param>
        /// <param name="disableFulltext">Disables full text indexing on create. (optional, default to false)</param>
        /// <param name="xImpersonation">Changes the acting user. (optional)</param>
        /// <param name="summary">Request response: add this entry to the query string with a value to request a summarized response. (optional)</param>
        /// <returns>Task of Dictionary&lt;string, Object&gt;</returns>
        public async System.Threading.Tasks.Task<ApiResponse<Dictionary<string, Object>>> PatchDocFieldsWithHttpInfoAsync(string itemUri, List<Operation> operation, string ifMatch = null, bool? disableFulltext = default(bool?), string xImpersonation = null, bool? summary = default(bool?), CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->PatchDocFields");
            // verify the required parameter 'operation' is set
            if (operation == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'operation' when calling DocsApi->PatchDocFields");

            // Every request starts from the configured default headers. This is why the
            // Content-Type and Accept steps below check for an existing key first: a default
            // header always wins over the value chosen here.
            RequestOptions localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            // These are the body media types the endpoint accepts. Only one is picked for the
            // Content-Type header, and it is sent only if no default header already set one.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            // Accept candidates for the response. The reply is read as a string-keyed dictionary,
            // so the chosen type must yield a JSON object.
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };


            // The null check below also covers the case where nothing is selected; then no
            // Content-Type header is added at all.
            var localVarContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Despite its name, this variable only holds the selected Accept value. It is skipped
            // when a default Accept header is already present.
            var localVarHttpSignatureAuthObj2 = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpSignatureAuthObj2 != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpSignatureAuthObj2);

            // The document is addressed by the itemUri query parameter, not by a path segment.
            // This lets one route serve every document. An empty string passes the null check
            // above and is still sent.
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // Optional flags are left out of the query entirely when null, so the server applies
            // its own default. The parameter docs give false.
            if (disableFulltext != null)
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "disableFulltext", disableFulltext));
            }
            if (summary != null)
            {
                // The query key carries a leading dollar sign. It must be sent exactly as
                // "$summary"; "summary" alone would not match it.
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }
            // When null, no If-Match header goes out and the server default applies; the parameter
            // docs give "*". A concrete version makes the patch conditional on the document still
            // having that version.
            if (ifMatch != null)
            {
                localVarRequestOptions.HeaderParameters.Add("If-Match", ClientUtils.ParameterToString(ifMatch)); // header parameter
            }
            // The impersonation header is added only when a value is given; otherwise the request
            // acts as the authenticated user.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }
            // The operation list becomes the request body as given. An empty list passes the null
            // check above and is still sent.
            localVarRequestOptions.Data = operation;

            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // The bearer scheme is used only when a non-empty access token is configured. A
                // null token and an empty one are treated alike.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // apiKey (key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The API key travels in the query string under the name "key", together with any
                // configured prefix. The lookup runs twice: once to test and once to send.
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Basic credentials are sent when either the username or the password is
                // non-empty. The pair is joined with a colon before encoding, so user "a" with no
                // password encodes "a:".
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request


            var localVarResponse = await this.AsynchronousClient.PatchAsync<Dictionary<string, Object>>("/api/v2/docs/patch", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // When no ExceptionFactory is set, error statuses are not turned into exceptions here.
            // The caller then gets the raw response and must check its status.
            if (ExceptionFactory != null)
            {
                // The operation name handed to the factory identifies this call in any error it
                // builds. It should stay in step with the public method name.
                Exception _exception = ExceptionFactory("PatchDocFields", localVarResponse);
                if (_exception != null) throw _exception;
            }

            // The full response goes back, including status code and headers. The plain variants
            // return only its Data.
            return localVarResponse;
        }

        /// <summary>
        /// Request for updating/replacing a document\&#39;s stream (general file) content
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The Lookup URI of the document</param>
        /// <param name="xContentMD5">Mandatory when calling downstream resources. This is the original file\&quot;s MD5 hash that will be checked on the back-end to ensure proper file encoding. Through the API Gateway this is mandatory to be provided by the client and recomputed before sending to the back-end.</param>
        /// <param name="disableFulltext">Disables full text indexing on create. (optional, default to false)</param>
        /// <param name="xImpersonation">Changes the acting user. (optional)</param>
        /// <param name="summary">Request response: add this entry to the query string with a value to request a summarized response. (optional)</param>
        /// <param name="content"></param>
        /// <returns>Dictionary&lt;string, Object&gt;</returns>
        public System.Collections.Generic.Dictionary<string, Object> UpdateDocContent(string itemUri, string xContentMD5 = null, bool? disableFulltext = default(bool?), string xImpersonation = null, bool? summary = default(bool?), System.IO.Stream content = default(System.IO.Stream))
        {
            // This is the blocking wrapper. It forwards every argument unchanged to the variant
            // that keeps the HTTP details.
            ApiResponse<Dictionary<string, Object>> localVarResponse = UpdateDocContentWithHttpInfo(itemUri, xContentMD5, disableFulltext, xImpersonation, summary, content);
            // Only the deserialized body is returned; the status and headers are dropped. Failures
            // reach the caller only as exceptions from the factory or the client.
            return localVarResponse.Data;
        }

        /// <summary>
        /// Request for updating/replacing a document\&#39;s stream (general file) content
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The Lookup URI of the document</param>
        /// <param name="xContentMD5">Mandatory when calling downstream resources. This is the original file\&quot;s MD5 hash that will be checked on the back-end to ensure proper file encoding. Through the API Gateway this is mandatory to be provided by the client and recomputed before sending to the back-end.</param>
        /// <param name="disableFulltext">Disables full text indexing on create. (optional, default to false)</param>
        /// <param name="xImpersonation">Changes the acting user. (optional)</param>
        /// <param name="summary">Request response: add this entry to the query string with a value to request a summarized response. (optional)</param>
        /// <param name="content"></param>
        /// <returns>ApiResponse of Dictionary&lt;string, Object&gt;</returns>
        public ApiResponse<Dictionary<string, Object>> UpdateDocContentWithHttpInfo(string itemUri, string xContentMD5 = null, bool? disableFulltext = default(bool?), string xImpersonation = null, bool? summary = default(bool?), System.IO.Stream content = default(System.IO.Stream))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->UpdateDocContent");

            // Default headers are applied first, as in every call in this class, so a default
            // Content-Type would override the multipart type chosen below.
            RequestOptions localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            // The file is uploaded as a multipart form. The multipart Content-Type is sent only if
            // no default header already set one.
            string[] _contentTypes = new string[] {
                "multipart/form-data"
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };


            var localVarContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarHttpSignatureAuthObj2 = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpSignatureAuthObj2 != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpSignatureAuthObj2);

            // itemUri goes in the query string, as for the field updates. Only the HTTP method and
            // body type set content replacement apart from those calls.
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (disableFulltext != null)
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "disableFulltext", disableFulltext));
            }
            if (summary != null)
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }
            // The MD5 header is sent only when supplied. The parameter docs state that calls
            // through the API gateway must provide it, so leaving it null only suits direct
            // back-end calls.
            if (xContentMD5 != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Content-MD5", ClientUtils.ParameterToString(xContentMD5)); // header parameter
            }
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }
            // A null stream adds no file part, and the request then carries no content. The stream
            // is neither rewound nor disposed here, so its position and lifetime stay with the
            // caller.
            if (content != null)
            {
                // The form part is named "content". The server reads the upload under this name.
                localVarRequestOptions.FileParameters.Add("content", content);
            }

            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // apiKey (key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Put<Dictionary<string, Object>>("/api/v2/docs", localVarRequestOptions, this.Configuration);

            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("UpdateDocContent", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// Request for updating/replacing a document\&#39;s stream (general file) content
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The Lookup URI of the document</param>
        /// <param name="xContentMD5">Mandatory when calling downstream resources. This is the original file\&quot;s MD5 hash that will be checked on the back-end to ensure proper file encoding. Through the API Gateway this is mandatory to be provided by the client and recomputed before sending to the back-end.</param>
        /// <param name="disableFulltext">Disables full text indexing on create. (optional, default to false)</param>
        /// <param name="xImpersonation">Changes the acting user. (optional)</param>
        /// <param name="summary">Request response: add this entry to the query string with a value to request a summarized response. (optional)</param>
        /// <param name="content"></param>
        /// <returns>Task of Dictionary&lt;string, Object&gt;</returns>
        public async System.Threading.Tasks.Task<Dictionary<string, Object>> UpdateDocContentAsync(string itemUri, string xContentMD5 = null, bool? disableFulltext = default(bool?), string xImpersonation = null, bool? summary = default(bool?), System.IO.Stream content = default(System.IO.Stream), CancellationToken cancellationToken = default(CancellationToken))
        {
            // ConfigureAwait(false) keeps the continuation off the caller's captured context.
            // Callers that block on this task therefore do not wait on a context the continuation
            // needs.
            ApiResponse<Dictionary<string, Object>> localVarResponse = await UpdateDocContentWithHttpInfoAsync(itemUri, xContentMD5, disableFulltext, xImpersonation, summary, content, cancellationToken).ConfigureAwait(false);
            // Only the body is returned, as in the blocking wrapper.
            return localVarResponse.Data;

        }

        /// <summary>
        /// Request for updating/replacing a document\&#39;s stream (general file) content
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The Lookup URI of the document</param>
        /// <param name="xContentMD5">Mandatory when calling downstream resources. This is the original file\&quot;s MD5 hash that will be checked on the back-end to ensure proper file encoding. Through the API Gateway this is mandatory to be provided by the client and recomputed before sending to the back-end.</param>
        /// <param name="disableFulltext">Disables full text indexing on create. (optional, default to false)</param>
        /// <param name="xImpersonation">Changes the acting user. (optional)</param>
        /// <param name="summary">Request response: add this entry to the query string with a value to request a summarized response. (optional)</param>
        /// <param name="content"></param>
        /// <returns>Task of ApiResponse (Dictionary&lt;string, Object&gt;)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<Dictionary<string, Object>>> UpdateDocContentWithHttpInfoAsync(string itemUri, string xContentMD5 = null, bool? disableFulltext = default(bool?), string xImpersonation = null, bool? summary = default(bool?), System.IO.Stream content = default(System.IO.Stream), CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->UpdateDocContent");

            // This async copy builds the same request as the blocking
            // UpdateDocContentWithHttpInfo. A change to headers or parameters must be made in
            // both.
            RequestOptions localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
                "multipart/form-data"
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };


            var localVarContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarHttpSignatureAuthObj2 = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpSignatureAuthObj2 != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpSignatureAuthObj2);

            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (disableFulltext != null)
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "disableFulltext", disableFulltext));
            }
            if (summary != null)
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }
            if (xContentMD5 != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Content-MD5", ClientUtils.ParameterToString(xContentMD5)); // header parameter
            }
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }
            // A null stream again means no file part. The stream is read during the awaited send,
            // so it must stay open until the task completes.
            if (content != null)
            {
                localVarRequestOptions.FileParameters.Add("content", content);
            }

            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // apiKey (key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request


            var localVarResponse = await this.AsynchronousClient.PutAsync<Dictionary<string, Object>>("/api/v2/docs", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("UpdateDocContent", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// API to update a field of an existing document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The Lookup URI of the document</param>
        /// <param name="requestBody">The fields to be updated</param>
        /// <param name="ifMatch">Only saves or modifies the object if it has the specified version. (optional, default to *)</param>
        /// <param name="disableFulltext">Disables full text indexing on create. (optional, default to false)</param>
        /// <param name="xImpersonation">Changes the acting user. (optional)</param>
        /// <param name="summary">Request response: add this entry to the query string with a value to request a summarized response. (optional)</param>
        /// <returns>Dictionary&lt;string, Object&gt;</returns>
        public Dictionary<string, Object> UpdateDocFields(string itemUri, Dictionary<string, Object> requestBody, string ifMatch = null, bool? disableFulltext = default(bool?), string xImpersonation = null, bool? summary = default(bool?))
        {
            // This is the blocking wrapper for the field update. It forwards every argument
            // unchanged.
            ApiResponse<Dictionary<string, Object>> localVarResponse = UpdateDocFieldsWithHttpInfo(itemUri, requestBody, ifMatch, disableFulltext, xImpersonation, summary);
            // Only the deserialized body is returned; the status and headers are dropped.
            return localVarResponse.Data;
        }

        /// <summary>
        /// API to update a field of an existing document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The Lookup URI of the document</param>
        /// <param name="requestBody">The fields to be updated</param>
        /// <param name="ifMatch">Only saves or modifies the object if it has the specified version. (optional, default to *)</param>
        /// <param name="disableFulltext">Disables full text indexing on create. (optional, default to false)</param>
        /// <param name="xImpersonation">Changes the acting user. (optional)</param>
        /// <param name="summary">Request response: add this entry to the query string with a value to request a summarized response. (optional)</param>
        /// <returns>ApiResponse of Dictionary&lt;string, Object&gt;</returns>
        public ApiResponse<Dictionary<string, Object>> UpdateDocFieldsWithHttpInfo(string itemUri, Dictionary<string, Object> requestBody, string ifMatch = null, bool? disableFulltext = default(bool?), string xImpersonation = null, bool? summary = default(bool?))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->UpdateDocFields");
            // verify the required parameter 'requestBody' is set
            if (requestBody == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'requestBody' when calling DocsApi->UpdateDocFields");

            // Default headers are applied first. The checks below only add Content-Type and Accept
            // when the defaults lack them.
            RequestOptions localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            // The same body type list is used as for the operation-array patch, though the body
            // here is a plain field dictionary.
            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };


            var localVarContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarHttpSignatureAuthObj2 = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpSignatureAuthObj2 != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpSignatureAuthObj2);

            // The document is chosen by the itemUri query parameter. An empty string passes the
            // null check and is still sent.
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (disableFulltext != null)
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "disableFulltext", disableFulltext));
            }
            if (summary != null)
            {
                // The query key must keep its leading dollar sign.
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }
            // When null, no If-Match header is sent, and the update does not depend on the
            // document's current version.
            if (ifMatch != null)
            {
                localVarRequestOptions.HeaderParameters.Add("If-Match", ClientUtils.ParameterToString(ifMatch)); // header parameter
            }
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }
            // The field dictionary is sent as the body as given. An empty dictionary passes the
            // null check above and is still sent.
            localVarRequestOptions.Data = requestBody;

            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // apiKey (key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Patch<Dictionary<string, Object>>("/api/v2/docs", localVarRequestOptions, this.Configuration);

            if (ExceptionFactory != null)
            {
                // The operation name given to the factory is the one shared by the blocking and
                // async variants of this call.
                Exception _exception = ExceptionFactory("UpdateDocFields", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// API to update a field of an existing document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The Lookup URI of the document</param>
        /// <param name="requestBody">The fields to be updated</param>
        /// <param name="ifMatch">Only saves or modifies the object if it has the specified version. (optional, default to *)</param>
        /// <param name="disableFulltext">Disables full text indexing on create. (optional, default to false)</param>
        /// <param name="xImpersonation">Changes the acting user. (optional)</param>
        /// <param name="summary">Request response: add this entry to the query string with a value to request a summarized response. (optional)</param>
        /// <returns>Task of Dictionary&lt;string, Object&gt;</returns>
        public async System.Threading.Tasks.Task<Dictionary<string, Object>> UpdateDocFieldsAsync(string itemUri, Dictionary<string, Object> requestBody, string ifMatch = null, bool? disableFulltext = default(bool?), string xImpersonation = null, bool? summary = default(bool?), CancellationToken cancellationToken = default(CancellationToken))
        {
            // The continuation does not resume on the caller's context, so a caller blocking on
            // the task does not wait on itself.
            ApiResponse<Dictionary<string, Object>> localVarResponse = await UpdateDocFieldsWithHttpInfoAsync(itemUri, requestBody, ifMatch, disableFulltext, xImpersonation, summary, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;

        }

        /// <summary>
        /// API to update a field of an existing document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The Lookup URI of the document</param>
        /// <param name="requestBody">The fields to be updated</param>
        /// <param name="ifMatch">Only saves or modifies the object if it has the specified version. (optional, default to *)</param>
        /// <param name="disableFulltext">Disables full text indexing on create. (optional, default to false)</param>
        /// <param name="xImpersonation">Changes the acting user. (optional)</param>
        /// <param name="summary">Request response: add this entry to the query string with a value to request a summarized response. (optional)</param>
        /// <returns>Task of ApiResponse (Dictionary&lt;string, Object&gt;)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<Dictionary<string, Object>>> UpdateDocFieldsWithHttpInfoAsync(string itemUri, Dictionary<string, Object> requestBody, string ifMatch = null, bool? disableFulltext = default(bool?), string xImpersonation = null, bool? summary = default(bool?), CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->UpdateDocFields");
            // verify the required parameter 'requestBody' is set
            if (requestBody == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'requestBody' when calling DocsApi->UpdateDocFields");

            // This async copy must build the same request as UpdateDocFieldsWithHttpInfo. Changes
            // belong in both.
            RequestOptions localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/_*+json"
            };
            string[] _accepts = new string[] {
                "application/json",
                "application/json+hateoas"
            };


            var localVarContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarHttpSignatureAuthObj2 = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpSignatureAuthObj2 != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpSignatureAuthObj2);

            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            if (disableFulltext != null)
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "disableFulltext", disableFulltext));
            }
            if (summary != null)
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$summary", summary));
            }
            if (ifMatch != null)
            {
                localVarRequestOptions.HeaderParameters.Add("If-Match", ClientUtils.ParameterToString(ifMatch)); // header parameter
            }
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }
            // The dictionary is sent as the body, as in the blocking variant.
            localVarRequestOptions.Data = requestBody;

            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // apiKey (key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request


            var localVarResponse = await this.AsynchronousClient.PatchAsync<Dictionary<string, Object>>("/api/v2/docs", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("UpdateDocFields", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// API to update the retention date of a document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The Lookup URI of the document</param>
        /// <param name="newRetention">The date to update the retention of the file</param>
        /// <param name="xImpersonation">Changes the acting user. (optional)</param>
        /// <returns></returns>
        public void UpdateDocRetention(string itemUri, DateTime newRetention, string xImpersonation = null)
        {
            // The response is discarded. Failure is reported only through the exceptions raised
            // inside the call.
            UpdateDocRetentionWithHttpInfo(itemUri, newRetention, xImpersonation);
        }

        /// <summary>
        /// API to update the retention date of a document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The Lookup URI of the document</param>
        /// <param name="newRetention">The date to update the retention of the file</param>
        /// <param name="xImpersonation">Changes the acting user. (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public ApiResponse<Object> UpdateDocRetentionWithHttpInfo(string itemUri, DateTime newRetention, string xImpersonation = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->UpdateDocRetention");

            // Default headers are applied first, as for every call here.
            RequestOptions localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            // The list is empty because this call sends no body. The null check below keeps a
            // Content-Type header off the request unless the defaults supply one.
            string[] _contentTypes = new string[] {
            };
            // The response body is not used (the result type is Object), so any of these formats
            // is acceptable.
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


            var localVarContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarHttpSignatureAuthObj2 = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpSignatureAuthObj2 != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpSignatureAuthObj2);

            // Both the document and the new date travel in the query string, because the request
            // has no body.
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // newRetention is a non-nullable DateTime, so it is always sent. Its text form,
            // including any time zone handling, comes from ParameterToMultiMap.
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "newRetention", newRetention));
            // Retention changes take no If-Match header, so they never depend on the document
            // version.
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // apiKey (key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Post<Object>("/api/v1/docs/retention", localVarRequestOptions, this.Configuration);

            if (ExceptionFactory != null)
            {
                // The operation name "UpdateDocRetention" tells factory errors from this route
                // apart from those of the v2 route.
                Exception _exception = ExceptionFactory("UpdateDocRetention", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// API to update the retention date of a document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The Lookup URI of the document</param>
        /// <param name="newRetention">The date to update the retention of the file</param>
        /// <param name="xImpersonation">Changes the acting user. (optional)</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task UpdateDocRetentionAsync(string itemUri, DateTime newRetention, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The awaited response is discarded. Only exceptions tell the caller that the call
            // failed.
            await UpdateDocRetentionWithHttpInfoAsync(itemUri, newRetention, xImpersonation, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// API to update the retention date of a document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The Lookup URI of the document</param>
        /// <param name="newRetention">The date to update the retention of the file</param>
        /// <param name="xImpersonation">Changes the acting user. (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<ApiResponse<Object>> UpdateDocRetentionWithHttpInfoAsync(string itemUri, DateTime newRetention, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->UpdateDocRetention");

            // This async copy must build the same request as UpdateDocRetentionWithHttpInfo,
            // including the v1 route.
            RequestOptions localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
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


            var localVarContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarHttpSignatureAuthObj2 = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpSignatureAuthObj2 != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpSignatureAuthObj2);

            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "newRetention", newRetention));
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // apiKey (key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request


            var localVarResponse = await this.AsynchronousClient.PostAsync<Object>("/api/v1/docs/retention", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            if (ExceptionFactory != null)
            {
                Exception _exception = ExceptionFactory("UpdateDocRetention", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// API to update the retention date of a document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The Lookup URI of the document</param>
        /// <param name="newRetention">The date to update the retention of the file</param>
        /// <param name="xImpersonation">Changes the acting user. (optional)</param>
        /// <returns></returns>
        public void UpdateDocRetention_0(string itemUri, DateTime newRetention, string xImpersonation = null)
        {
            // This is the blocking call to the v2 retention route. The response is discarded.
            UpdateDocRetention_0WithHttpInfo(itemUri, newRetention, xImpersonation);
        }

        /// <summary>
        /// API to update the retention date of a document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The Lookup URI of the document</param>
        /// <param name="newRetention">The date to update the retention of the file</param>
        /// <param name="xImpersonation">Changes the acting user. (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public ApiResponse<Object> UpdateDocRetention_0WithHttpInfo(string itemUri, DateTime newRetention, string xImpersonation = null)
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->UpdateDocRetention_0");

            // The request building matches the v1 variant; only the route and the operation name
            // differ.
            RequestOptions localVarRequestOptions = new RequestOptions(this.Configuration.DefaultHeaders);

            string[] _contentTypes = new string[] {
            };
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


            var localVarContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarHttpSignatureAuthObj2 = ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarHttpSignatureAuthObj2 != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpSignatureAuthObj2);

            // As on the v1 route, the document and the date are query parameters and there is no
            // body.
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "newRetention", newRetention));
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation)); // header parameter
            }

            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // apiKey (key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // http basic authentication required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request

            var localVarResponse = this.Client.Post<Object>("/api/v2/docs/retention", localVarRequestOptions, this.Configuration);

            if (ExceptionFactory != null)
            {
                // The operation name "UpdateDocRetention_0" marks errors from the v2 route.
                Exception _exception = ExceptionFactory("UpdateDocRetention_0", localVarResponse);
                if (_exception != null) throw _exception;
            }

            return localVarResponse;
        }

        /// <summary>
        /// API to update the retention date of a document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">The Lookup URI of the document</param>
        /// <param name="newRetention">The date to update the retention of the file</param>
        /// <param name="xImpersonation">Changes the acting user. (optional)</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task UpdateDocRetention_0Async(string itemUri, DateTime newRetention, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // This async form awaits the v2 call and drops its response. Cancellation reaches the
            // client through the token.
            await UpdateDocRetention_0WithHttpInfoAsync(itemUri, newRetention, xImpersonation, cancellationToken).ConfigureAwait(false);
        }
    }
}

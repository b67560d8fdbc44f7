using RestSharp;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

using cyroRel.Core.API.Client;
using cyroRel.Core.API.Api;
using cyroRel.Core.API.Model;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace cyroRel.Core.API.Extensions;

public static class DocsExtensions
{

    /// <summary>
    /// Create a new document
    /// </summary>
    /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="docsApi"></param>
    /// <param name="itemUri">Item URI</param>
    /// <param name="xContentMD5">Content MD5 (optional)</param>
    /// <param name="xImpersonation">Impersonate user (id) (optional)</param>
    /// <param name="summary">Expand only summary (optional)</param>
    /// <param name="select">Select fields (optional)</param>
    /// <param name="fields">Document fields values (optional)</param>
    /// <param name="content">Document file content stream (optional)</param>
    /// <param name="contentName">Document file content name (required when content is a file stream)</param>
    /// <param name="size">Document file content size (optional)</param>
    /// <param name="nameUniqueCheckMode">Name uniqueness check mode (optional)</param>
    /// <param name="disableFulltext">Disable full-text indexing (optional)</param>
    /// <returns></returns>
    public static Dictionary<string, Object> CreateDoc(this DocsApi docsApi, string itemUri, string xContentMD5 = default(string), string xImpersonation = default(string), bool? summary = default(bool?), string select = default(string), Dictionary<string, Object> fields = default(Dictionary<string, Object>), Stream content = default(Stream), string contentName = default(string), long? size = default(long?), NameUniqueCheckMode? nameUniqueCheckMode = default(NameUniqueCheckMode?), bool? disableFulltext = default(bool?))
    {
        ApiResponse<Dictionary<string, Object>> localVarResponse = CreateDocWithHttpInfo(docsApi, itemUri, xContentMD5, xImpersonation, summary, select, fields, content, contentName, size, nameUniqueCheckMode, disableFulltext);
        return localVarResponse.Data;
    }

    /// <summary>
    /// Create a new document
    /// </summary>
    /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="docsApi"></param>
    /// <param name="itemUri">Item URI</param>
    /// <param name="xContentMD5">Content MD5 (optional)</param>
    /// <param name="xImpersonation">Impersonate user (id) (optional)</param>
    /// <param name="summary">Expand only summary (optional)</param>
    /// <param name="select">Select fields (optional)</param>
    /// <param name="fields">Document fields values (optional)</param>
    /// <param name="content">Document file content stream (optional)</param>
    /// <param name="contentName">Document file content name (required when content is a file stream)</param>
    /// <param name="size">Document file content size (optional)</param>
    /// <param name="nameUniqueCheckMode">Name uniqueness check mode (optional)</param>
    /// <param name="disableFulltext">Disable full-text indexing (optional)</param>
    /// <returns>ApiResponse of Dictionary&lt;string, Object&gt;</returns>
    public static ApiResponse<Dictionary<string, Object>> CreateDocWithHttpInfo(this DocsApi docsApi, string itemUri, string xContentMD5 = default(string), string xImpersonation = default(string), bool? summary = default(bool?), string select = default(string), Dictionary<string, Object> fields = default(Dictionary<string, Object>), Stream content = default(Stream), string contentName = default(string), long? size = default(long?), NameUniqueCheckMode? nameUniqueCheckMode = default(NameUniqueCheckMode?), bool? disableFulltext = default(bool?))
    {
        // verify the required parameter 'itemUri' is set
        if (itemUri == null)
            throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->CreateDoc");

        // The options start from the configuration's default headers. The Content-Type and Accept
        // checks below therefore leave any default values in place.
        RequestOptions localVarRequestOptions = new RequestOptions(docsApi.Configuration.DefaultHeaders);

        String[] _contentTypes = new String[] {
            "multipart/form-data"
        };
        String[] _accepts = new String[] {
            "application/json",
            "application/json+hateoas"
        };

        var localVarContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
        // The multipart type is set only when the default headers have no Content-Type, so a
        // default header takes precedence.
        if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

        var localVarAccept = ClientUtils.SelectHeaderAccept(_accepts);
        if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

        // itemUri is always sent as a query parameter. The null check above guarantees it is
        // present.
        localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
        if (nameUniqueCheckMode != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "nameUniqueCheckMode", nameUniqueCheckMode));
        if (disableFulltext != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "disableFulltext", disableFulltext));
        // The "$summary" and "$select" names keep their dollar prefix as query keys.
        if (summary != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$summary", summary));
        if (select != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$select", select));
        if (xContentMD5 != null) localVarRequestOptions.HeaderParameters.Add("X-Content-MD5", ClientUtils.ParameterToString(xContentMD5)); // header parameter
        if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation)); // header parameter  
        // The stream is sent as the "content" file part. With no stream, the request carries only
        // the fields part, or nothing if there are no fields either.
        if (content != null) localVarRequestOptions.FileParameters.Add("content", content);

        // authentication (OAuth2) required
        // oauth required
        if (!String.IsNullOrEmpty(docsApi.Configuration.AccessToken))
        {
            // Each configured credential is added independently, so a configuration holding
            // several kinds of credential sends all of them.
            localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + docsApi.Configuration.AccessToken);
        }
            // authentication (ApiKey) required
        if (!String.IsNullOrEmpty(docsApi.Configuration.GetApiKeyWithPrefix("key")))
        {
            // The API key is sent in the query string under "key", together with any prefix
            // returned by GetApiKeyWithPrefix.
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", docsApi.Configuration.GetApiKeyWithPrefix("key")));
        }
        // authentication (HttpBasic) required
        if (!String.IsNullOrEmpty(docsApi.Configuration.Username) || !String.IsNullOrEmpty(docsApi.Configuration.Password))
        {
            // Basic credentials are sent when either the user name or the password is set. A
            // missing part becomes an empty string, so a user name alone encodes "user:".
            localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + ClientUtils.Base64Encode(docsApi.Configuration.Username + ":" + docsApi.Configuration.Password));
        }
        
        // make the HTTP request
        var localVarResponse = Post<Dictionary<string, Object>>(docsApi.Client as ApiClient, "/api/v2/docs", localVarRequestOptions, docsApi.Configuration, fields, contentName, size);

        // Without an ExceptionFactory, error responses are returned to the caller unchanged
        // instead of being thrown.
        if (docsApi.ExceptionFactory != null)
        {
            // The operation name passed here lets the handler tell which call failed.
            Exception _exception = docsApi.ExceptionFactory("CreateDoc", localVarResponse);
            if (_exception != null)
                throw _exception;
        }

        // The full response is returned, so callers can read the status and headers along with
        // Data.
        return localVarResponse;
    }

    /// <summary>
    /// Create a new document
    /// </summary>
    /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="docsApi"></param>
    /// <param name="itemUri">Item URI</param>
    /// <param name="xContentMD5">Content MD5 (optional)</param>
    /// <param name="xImpersonation">Impersonate user (id) (optional)</param>
    /// <param name="summary">Expand only summary (optional)</param>
    /// <param name="select">Select fields (optional)</param>
    /// <param name="fields">Document fields values (optional)</param>
    /// <param name="content">Document file content stream (optional)</param>
    /// <param name="contentName">Document file content name (required when content is a file stream)</param>
    /// <param name="size">Document file content size (optional)</param>
    /// <param name="nameUniqueCheckMode">Name uniqueness check mode (optional)</param>
    /// <param name="disableFulltext">Disable full-text indexing (optional)</param>
    /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
    /// <returns>Task of Dictionary&lt;string, Object&gt;</returns>
    public static async Task<Dictionary<string, Object>> CreateDocAsync(this DocsApi docsApi, string itemUri, string xContentMD5 = default(string), string xImpersonation = default(string), bool? summary = default(bool?), string select = default(string), Dictionary<string, Object> fields = default(Dictionary<string, Object>), Stream content = default(Stream), string contentName = default(string), long? size = default(long?), NameUniqueCheckMode? nameUniqueCheckMode = default(NameUniqueCheckMode?), bool? disableFulltext = default(bool?), CancellationToken cancellationToken = default(CancellationToken))
    {
        // CreateDocWithHttpInfoAsync takes the cancellation token before nameUniqueCheckMode and
        // disableFulltext. That differs from this method's own parameter order, so the arguments
        // are passed in the callee's order.
        ApiResponse<Dictionary<string, Object>> localVarResponse = await CreateDocWithHttpInfoAsync(docsApi, itemUri, xContentMD5, xImpersonation, summary, select, fields, content, contentName, size, cancellationToken, nameUniqueCheckMode, disableFulltext).ConfigureAwait(false);
        return localVarResponse.Data;

    }

    /// <summary>
    /// Create a new document
    /// </summary>
    /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="docsApi"></param>
    /// <param name="itemUri">Item URI</param>
    /// <param name="xContentMD5">Content MD5 (optional)</param>
    /// <param name="xImpersonation">Impersonate user (id) (optional)</param>
    /// <param name="summary">Expand only summary (optional)</param>
    /// <param name="select">Select fields (optional)</param>
    /// <param name="fields">Document fields values (optional)</param>
    /// <param name="content">Document file content stream (optional)</param>
    /// <param name="contentName">Document file content name (required when content is a file stream)</param>
    /// <param name="size">Document file content size (optional)</param>
    /// <param name="nameUniqueCheckMode">Name uniqueness check mode (optional)</param>
    /// <param name="disableFulltext">Disable full-text indexing (optional)</param>
    /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
    /// <returns>Task of ApiResponse (Dictionary&lt;string, Object&gt;)</returns>
    public static async Task<ApiResponse<Dictionary<string, Object>>> CreateDocWithHttpInfoAsync(this DocsApi docsApi, string itemUri, string xContentMD5 = default(string), string xImpersonation = default(string), bool? summary = default(bool?), string select = default(string), Dictionary<string, Object> fields = default(Dictionary<string, Object>), Stream content = default(Stream), string contentName = default(string), long? size = default(long?), CancellationToken cancellationToken = default(CancellationToken), NameUniqueCheckMode? nameUniqueCheckMode = default(NameUniqueCheckMode?), bool? disableFulltext = default(bool?))
    {
        // verify the required parameter 'itemUri' is set
        if (itemUri == null)
            throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->CreateDoc");

        // The async path builds the same options as CreateDocWithHttpInfo. Only the client used to
        // send the request and the cancellation differ.
        RequestOptions localVarRequestOptions = new RequestOptions(docsApi.Configuration.DefaultHeaders);

        String[] _contentTypes = new String[] { "multipart/form-data" };
        String[] _accepts = new String[] { "application/json", "application/json+hateoas" };

        var localVarContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
        if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

        var localVarAccept = ClientUtils.SelectHeaderAccept(_accepts);
        if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

        localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));

        if (nameUniqueCheckMode != null)
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "nameUniqueCheckMode", nameUniqueCheckMode));
        if (disableFulltext != null)
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "disableFulltext", disableFulltext));
        if (summary != null)
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$summary", summary));
        if (select != null)
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$select", select));
        if (xContentMD5 != null)
            localVarRequestOptions.HeaderParameters.Add("X-Content-MD5", ClientUtils.ParameterToString(xContentMD5)); // header parameter
        if (xImpersonation != null)
            localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation)); // header parameter
        // The stream is sent as the "content" file part, the same part RepairRequest later names
        // and sizes.
        if (content != null)
        {
            localVarRequestOptions.FileParameters.Add("content", content);
        }

        // authentication (OAuth2) required
        // oauth required
        if (!String.IsNullOrEmpty(docsApi.Configuration.AccessToken))
        {
            localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + docsApi.Configuration.AccessToken);
        }
        // authentication (ApiKey) required
        if (!String.IsNullOrEmpty(docsApi.Configuration.GetApiKeyWithPrefix("key")))
        {
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", docsApi.Configuration.GetApiKeyWithPrefix("key")));
        }
        // authentication (HttpBasic) required
        if (!String.IsNullOrEmpty(docsApi.Configuration.Username) || !String.IsNullOrEmpty(docsApi.Configuration.Password))
        {
            localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + ClientUtils.Base64Encode(docsApi.Configuration.Username + ":" + docsApi.Configuration.Password));
        }
        
        // make the HTTP request
        var localVarResponse = await PostAsync<Dictionary<string, Object>>(docsApi.AsynchronousClient as ApiClient, "/api/v2/docs", localVarRequestOptions, docsApi.Configuration, cancellationToken, fields, contentName, size).ConfigureAwait(false);

        if (docsApi.ExceptionFactory != null)
        {
            // The factory sees the response after the awaited call has finished.
            Exception _exception = docsApi.ExceptionFactory("CreateDoc", localVarResponse);
            if (_exception != null)
            {
                throw _exception;
            }
        }

        return localVarResponse;
    }

    /// <summary>
    /// Builds the POST through the client, then adjusts it with forCreate set, so the file name is
    /// sent in the fields rather than on the file part.
    /// </summary>
    static ApiResponse<T> Post<T>(this ApiClient client, string path, RequestOptions options, IReadableConfiguration configuration = null, Dictionary<string, Object> fields = null, string contentName = null, long? size = null)
    {
        // Falls back to the global configuration when none is given. The same instance is used
        // both to build the request and to run it.
        var tempConfiguration = configuration ?? GlobalConfiguration.Instance;

        var request = client.NewRequest(HttpMethod.Post, path, options, tempConfiguration);
        // This must run after NewRequest, because it reads the file parts from the built request.
        RepairRequest(client, request, tempConfiguration, fields, contentName, size, forCreate: true);

        return client.Exec<T>(request, tempConfiguration);
    }

    /// <summary>
    /// This is the async form of Post. The cancellation token comes before the extra upload
    /// arguments, and the call sites here pass it positionally in that order.
    /// </summary>
    static Task<ApiResponse<T>> PostAsync<T>(this ApiClient client, string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default(CancellationToken), Dictionary<string, Object> fields = null, string contentName = null, long? size = null)
    {
        var tempConfiguration = configuration ?? GlobalConfiguration.Instance;

        var request = client.NewRequest(HttpMethod.Post, path, options, tempConfiguration);
        RepairRequest(client, request, tempConfiguration, fields, contentName, size, forCreate: true);

        return client.ExecAsync<T>(request, tempConfiguration, cancellationToken);
    }

    /// <summary>
    /// Update the document content
    /// </summary>
    /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="docsApi"></param>
    /// <param name="itemUri">Item URI</param>
    /// <param name="xContentMD5">Content MD5 (optional)</param>
    /// <param name="xImpersonation">Impersonate user (id) (optional)</param>
    /// <param name="summary">Expand only summary (optional)</param>
    /// <param name="fields">Document fields values (optional)</param>
    /// <param name="content"></param>
    /// <param name="contentName">Document file content name (required when content is a file stream)</param>
    /// <param name="size">Document file content size (optional)</param>
    /// <param name="disableFulltext">Disable full-text indexing (optional)</param>
    /// <returns></returns>
    public static Dictionary<string, Object> UpdateDocContent(this DocsApi docsApi, string itemUri, string xContentMD5 = default(string), string xImpersonation = default(string), bool? summary = default(bool?), Dictionary<string, Object> fields = default(Dictionary<string, Object>), Stream content = default(Stream), string contentName = default(string), long? size = default(long?), bool? disableFulltext = default(bool?))
    {
        ApiResponse<Dictionary<string, Object>> localVarResponse = UpdateDocContentWithHttpInfo(docsApi, itemUri, xContentMD5, xImpersonation, summary, fields, content, contentName, size, disableFulltext);
        return localVarResponse.Data;
    }

    /// <summary>
    /// Update the document content
    /// </summary>
    /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="docsApi"></param>
    /// <param name="itemUri">Item URI</param>
    /// <param name="xContentMD5">Content MD5 (optional)</param>
    /// <param name="xImpersonation">Impersonate user (id) (optional)</param>
    /// <param name="summary">Expand only summary (optional)</param>
    /// <param name="fields">Document fields values (optional)</param>
    /// <param name="content"></param>
    /// <param name="contentName">Document file content name (required when content is a file stream)</param>
    /// <param name="size">Document file content size (optional)</param>
    /// <param name="disableFulltext">Disable full-text indexing (optional)</param>
    /// <returns>ApiResponse of Dictionary&lt;string, Object&gt;</returns>
    public static ApiResponse<Dictionary<string, Object>> UpdateDocContentWithHttpInfo(this DocsApi docsApi, string itemUri, string xContentMD5 = default(string), string xImpersonation = default(string), bool? summary = default(bool?), Dictionary<string, Object> fields = default(Dictionary<string, Object>), Stream content = default(Stream), string contentName = default(string), long? size = default(long?), bool? disableFulltext = default(bool?))
    {
        // verify the required parameter 'itemUri' is set
        if (itemUri == null)
            throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->UpdateDocContent");

        // This builds the same options as a create, except that nameUniqueCheckMode and $select
        // are not sent.
        RequestOptions localVarRequestOptions = new RequestOptions(docsApi.Configuration.DefaultHeaders);

        String[] _contentTypes = new String[] {
            "multipart/form-data"
        };
        String[] _accepts = new String[] {
            "application/json",
            "application/json+hateoas"
        };

        var localVarContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
        if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

        var localVarAccept = ClientUtils.SelectHeaderAccept(_accepts);
        if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

        localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
        if (disableFulltext != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "disableFulltext", disableFulltext));
        if (summary != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$summary", summary));
        if (xContentMD5 != null) localVarRequestOptions.HeaderParameters.Add("X-Content-MD5", ClientUtils.ParameterToString(xContentMD5)); // header parameter
        if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation)); // header parameter  
        // With a stream, the file name becomes contentName, or "." if that is empty. The name is
        // never placed into the fields.
        if (content != null) localVarRequestOptions.FileParameters.Add("content", content);

        // authentication (OAuth2) required
        // oauth required
        if (!String.IsNullOrEmpty(docsApi.Configuration.AccessToken))
        {
            localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + docsApi.Configuration.AccessToken);
        }
            // authentication (ApiKey) required
        if (!String.IsNullOrEmpty(docsApi.Configuration.GetApiKeyWithPrefix("key")))
        {
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", docsApi.Configuration.GetApiKeyWithPrefix("key")));
        }
        // authentication (HttpBasic) required
        if (!String.IsNullOrEmpty(docsApi.Configuration.Username) || !String.IsNullOrEmpty(docsApi.Configuration.Password))
        {
            localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + ClientUtils.Base64Encode(docsApi.Configuration.Username + ":" + docsApi.Configuration.Password));
        }
        
        // make the HTTP request
        var localVarResponse = Put<Dictionary<string, Object>>(docsApi.Client as ApiClient, "/api/v2/docs", localVarRequestOptions, docsApi.Configuration, fields, contentName, size);

        if (docsApi.ExceptionFactory != null)
        {
            // Errors are reported under "UpdateDocContent" for the handler.
            Exception _exception = docsApi.ExceptionFactory("UpdateDocContent", localVarResponse);
            if (_exception != null)
                throw _exception;
        }

        return localVarResponse;
    }

    /// <summary>
    /// Update the document content
    /// </summary>
    /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="docsApi"></param>
    /// <param name="itemUri">Item URI</param>
    /// <param name="xContentMD5">Content MD5 (optional)</param>
    /// <param name="xImpersonation">Impersonate user (id) (optional)</param>
    /// <param name="summary">Expand only summary (optional)</param>
    /// <param name="fields">Document fields values (optional)</param>
    /// <param name="content">Document file content stream (optional)</param>
    /// <param name="contentName">Document file content name (required when content is a file stream)</param>
    /// <param name="size">Document file content size (optional)</param>
    /// <param name="disableFulltext">Disable full-text indexing (optional)</param>
    /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
    /// <returns>Task of Dictionary&lt;string, Object&gt;</returns>
    public static async Task<Dictionary<string, Object>> UpdateDocContentAsync(this DocsApi docsApi, string itemUri, string xContentMD5 = default(string), string xImpersonation = default(string), bool? summary = default(bool?), Dictionary<string, Object> fields = default(Dictionary<string, Object>), Stream content = default(Stream), string contentName = default(string), long? size = default(long?), bool? disableFulltext = default(bool?), CancellationToken cancellationToken = default(CancellationToken))
    {
        // The arguments are passed in the callee's order, which matches this method's own order,
        // with the cancellation token last.
        ApiResponse<Dictionary<string, Object>> localVarResponse = await UpdateDocContentWithHttpInfoAsync(docsApi, itemUri, xContentMD5, xImpersonation, summary, fields, content, contentName, size, disableFulltext, cancellationToken).ConfigureAwait(false);
        return localVarResponse.Data;

    }

    /// <summary>
    /// Update the document content
    /// </summary>
    /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="docsApi"></param>
    /// <param name="itemUri">Item URI</param>
    /// <param name="xContentMD5">Content MD5 (optional)</param>
    /// <param name="xImpersonation">Impersonate user (id) (optional)</param>
    /// <param name="summary">Expand only summary (optional)</param>
    /// <param name="fields">Document fields values (optional)</param>
    /// <param name="content">Document file content stream (optional)</param>
    /// <param name="contentName">Document file content name (required when content is a file stream)</param>
    /// <param name="size">Document file content size (optional)</param>
    /// <param name="disableFulltext">Disable full-text indexing (optional)</param>
    /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
    /// <returns>Task of ApiResponse (Dictionary&lt;string, Object&gt;)</returns>
    public static async Task<ApiResponse<Dictionary<string, Object>>> UpdateDocContentWithHttpInfoAsync(this DocsApi docsApi, string itemUri, string xContentMD5 = default(string), string xImpersonation = default(string), bool? summary = default(bool?), Dictionary<string, Object> fields = default(Dictionary<string, Object>), Stream content = default(Stream), string contentName = default(string), long? size = default(long?), bool? disableFulltext = default(bool?), CancellationToken cancellationToken = default(CancellationToken))
    {
        // verify the required parameter 'itemUri' is set
        if (itemUri == null)
            throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->UpdateDocContent");

        // The async update builds the same options as UpdateDocContentWithHttpInfo.
        RequestOptions localVarRequestOptions = new RequestOptions(docsApi.Configuration.DefaultHeaders);

        String[] _contentTypes = new String[] { "multipart/form-data" };
        String[] _accepts = new String[] { "application/json", "application/json+hateoas" };

        var localVarContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
        if (localVarContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
            localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

        var localVarAccept = ClientUtils.SelectHeaderAccept(_accepts);
        if (localVarAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
            localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

        localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));

        if (disableFulltext != null)
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "disableFulltext", disableFulltext));
        if (summary != null)
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "$summary", summary));
        if (xContentMD5 != null)
            localVarRequestOptions.HeaderParameters.Add("X-Content-MD5", ClientUtils.ParameterToString(xContentMD5)); // header parameter
        if (xImpersonation != null)
            localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation)); // header parameter
        if (content != null)
        {
            localVarRequestOptions.FileParameters.Add("content", content);
        }

        // authentication (OAuth2) required
        // oauth required
        if (!String.IsNullOrEmpty(docsApi.Configuration.AccessToken))
        {
            localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + docsApi.Configuration.AccessToken);
        }
        // authentication (ApiKey) required
        if (!String.IsNullOrEmpty(docsApi.Configuration.GetApiKeyWithPrefix("key")))
        {
            localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", docsApi.Configuration.GetApiKeyWithPrefix("key")));
        }
        // authentication (HttpBasic) required
        if (!String.IsNullOrEmpty(docsApi.Configuration.Username) || !String.IsNullOrEmpty(docsApi.Configuration.Password))
        {
            localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + ClientUtils.Base64Encode(docsApi.Configuration.Username + ":" + docsApi.Configuration.Password));
        }
        
        // make the HTTP request
        var localVarResponse = await PutAsync<Dictionary<string, Object>>(docsApi.AsynchronousClient as ApiClient, "/api/v2/docs", localVarRequestOptions, docsApi.Configuration, cancellationToken, fields, contentName, size).ConfigureAwait(false);

        if (docsApi.ExceptionFactory != null)
        {
            // The factory decides whether the response counts as an error. A null result means the
            // response is returned unchanged.
            Exception _exception = docsApi.ExceptionFactory("UpdateDocContent", localVarResponse);
            if (_exception != null)
            {
                throw _exception;
            }
        }

        return localVarResponse;
    }

    /// <summary>
    /// Builds the PUT used to replace content. RepairRequest runs without forCreate, so the name
    /// goes onto the file part and is never added to the fields.
    /// </summary>
    static ApiResponse<T> Put<T>(this ApiClient client, string path, RequestOptions options, IReadableConfiguration configuration = null, Dictionary<string, Object> fields = null, string contentName = null, long? size = null)
    {
        var tempConfiguration = configuration ?? GlobalConfiguration.Instance;

        var request = client.NewRequest(HttpMethod.Put, path, options, tempConfiguration);
        RepairRequest(client, request, tempConfiguration, fields, contentName, size);

        return client.Exec<T>(request, tempConfiguration);
    }

    /// <summary>
    /// Adjusts a request that ApiClient.NewRequest has already built: it adds the JSON "fields"
    /// part and sets the name and length of the first file part. For a create, the document name is
    /// sent as the NAME field and the file part keeps its own name. For a content update, the name
    /// goes onto the file part.
    /// </summary>
    private static void RepairRequest(ApiClient client, RestRequest request, IReadableConfiguration config, Dictionary<string, Object> fields = null, string contentName = null, long? size = null, bool forCreate = false)
    {
        // Only a create copies the name into the fields. The copy happens only when a name was
        // given, so an empty contentName leaves NAME out of the fields entirely.
        if (forCreate && !String.IsNullOrEmpty(contentName))
        {
            // A new dictionary is made when none was passed, so a name alone still produces a
            // fields part holding just NAME. When the caller passes a dictionary, NAME is written
            // into that same instance and replaces any NAME value it already held.
            if (fields == null) fields = new Dictionary<string, object>();
            fields["NAME"] = contentName;
        }

        // With null fields on an update, or on a create with no name, no fields part is added at
        // all. An empty dictionary, by contrast, is still sent, serialized as "{}".
        if (fields != null)
        {
            // Dates in the field values are formatted with the client configuration's
            // DateTimeFormat, so the JSON matches how the rest of the client formats dates.
            var serializeSettings = new JsonSerializerSettings { DateFormatString = config.DateTimeFormat };
            var fieldsParameter = JsonConvert.SerializeObject(fields, serializeSettings);
            // This is added as a body parameter with its own content type, so it goes into the
            // multipart upload as a JSON part named "fields" next to the file part.
            request.AddParameter("fields", fieldsParameter, "application/json", ParameterType.RequestBody);
        }

        // Only the first file is adjusted. The callers here add at most one file, under the name
        // "content".
        var file = request.Files.FirstOrDefault();
        if (file != null)
        {
            // A create leaves the file part's name as NewRequest set it, because the name already
            // travels in NAME. An update has no fields-based name, so the file part itself carries
            // it.
            if (!forCreate)
            {
                // An empty or null name becomes "." so that the file part always has a non-empty
                // file name.
                if (String.IsNullOrEmpty(contentName))
                    contentName = ".";
                file.FileName = contentName;
            }

            // The length is set only when the caller gives a size. Otherwise the file part keeps
            // whatever length NewRequest set for it.
            if (size != null)
                file.ContentLength = size.Value;
        }
    }

    /// <summary>
    /// This is the async form of Put, with the same ordering as PutAsync's callers: the
    /// cancellation token comes before the extra upload arguments.
    /// </summary>
    static Task<ApiResponse<T>> PutAsync<T>(this ApiClient client, string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default(CancellationToken), Dictionary<string, Object> fields = null, string contentName = null, long? size = null)
    {
        var tempConfiguration = configuration ?? GlobalConfiguration.Instance;

        var request = client.NewRequest(HttpMethod.Put, path, options, tempConfiguration);
        // This adjusts the request before it runs, just as the synchronous Put does, so both paths
        // send the same multipart layout.
        RepairRequest(client, request, tempConfiguration, fields, contentName, size);

        return client.ExecAsync<T>(request, tempConfiguration, cancellationToken);
    }
}

/*
 * Sends a POST to /api/v2/docs/retention that sets a new retention datetime for one item and
 * returns the raw response. The method starts from the configured default headers. It then picks
 * Content-Type and Accept values, adds the item URI and datetime as query parameters, and adds an
 * optional impersonation header. Next it attaches whichever bearer, API-key or basic credentials
 * the Configuration holds. After awaiting the asynchronous client, it lets the optional
 * ExceptionFactory decide whether the response becomes a thrown exception.
 */
using System;
using System.Net;
using System.Net.Mime;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Core.API.Client;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class DocsApi : IDocsApi, IDocsApiSync, cyroRel.Core.API.Client.IApiAccessor, IDocsApiAsync
    {
        /// <summary>
        /// Updates end of doc retention 
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Item Uri</param>
        /// <param name="newRetention">new retention datetime</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation token (optional, default to default)</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.Core.API.Client.ApiResponse<Object>> UpdateDocRetention_0WithHttpInfoAsync(string itemUri, DateTime newRetention, string xImpersonation = default(string), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // verify the required parameter 'itemUri' is set
            if (itemUri == null)
                throw new cyroRel.Core.API.Client.ApiException(400, "Missing required parameter 'itemUri' when calling DocsApi->UpdateDocRetention_0");

            // Starting from Configuration.DefaultHeaders lets the ContainsKey checks below keep
            // any Content-Type or Accept value already set there.
            cyroRel.Core.API.Client.RequestOptions localVarRequestOptions = new cyroRel.Core.API.Client.RequestOptions(Configuration.DefaultHeaders);

            // No request body is sent, so there are no content types to choose from; the
            // Content-Type header is added only if the selection below returns non-null.
            string[] _contentTypes = new string[] {
            };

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

            // to determine the Content-Type header
            string localVarHttpContentType = cyroRel.Core.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            // A Content-Type already present among the default headers wins and is never replaced.
            if (localVarHttpContentType != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type")) localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarHttpContentType);

            string localVarHttpHeaderAccept = cyroRel.Core.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            // Likewise, an Accept header from the defaults takes precedence over the selected one.
            if (localVarHttpHeaderAccept != null && !localVarRequestOptions.HeaderParameters.ContainsKey("Accept")) localVarRequestOptions.HeaderParameters.Add("Accept", localVarHttpHeaderAccept);

            // ParameterToMultiMap is given an empty collection format for this single string
            // value.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "itemUri", itemUri));
            // How the DateTime is rendered in the query string is left to
            // ClientUtils.ParameterToMultiMap.
            localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "newRetention", newRetention));
            // A null value omits the header entirely, but an empty string is still sent.
            if (xImpersonation != null) localVarRequestOptions.HeaderParameters.Add("X-Impersonation", cyroRel.Core.API.Client.ClientUtils.ParameterToString(xImpersonation)); // header parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // The token is sent only when it is neither null nor empty.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + this.Configuration.AccessToken);
            }
            // authentication (API key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("key")))
            {
                // The key, with any configured prefix, travels as a query parameter named "key"
                // rather than as a header.
                localVarRequestOptions.QueryParameters.Add(cyroRel.Core.API.Client.ClientUtils.ParameterToMultiMap("", "key", this.Configuration.GetApiKeyWithPrefix("key")));
            }
            // authentication (Basic) required
            if (!String.IsNullOrEmpty(this.Configuration.Username) || !String.IsNullOrEmpty(this.Configuration.Password))
            {
                // Either part being non-empty is enough: with Username "u" and a null Password,
                // the string "u:" is what gets Base64-encoded.
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " + cyroRel.Core.API.Client.ClientUtils.Base64Encode(this.Configuration.Username + ":" + this.Configuration.Password));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<Object>("/api/v2/docs/retention", localVarRequestOptions, this.Configuration, cancellationToken).ConfigureAwait(false);

            // When no factory is set, error responses are returned to the caller instead of being
            // thrown.
            if (ExceptionFactory != null)
            {
                Exception exception = ExceptionFactory("UpdateDocRetention_0", localVarResponse);
                // A null result from the factory means the response is accepted as is.
                if (exception != null) throw exception;
            }

            // The payload is typed as Object, so callers judge the outcome by the status code and
            // headers.
            return localVarResponse;
        }
    }
}

/*
 * Builds and sends the GET request for /api/v1/feeds by hand on a FeedsApi. It assembles headers,
 * query parameters and every configured credential into RequestOptions. The response then goes to
 * the accessor's ExceptionFactory before it is returned. GetFeedAsyncFixed wraps the HTTP-info
 * variant and returns just the body text.
 */
using cyroRel.Core.API.Api;
using cyroRel.Core.API.Client;
using Microsoft.Extensions.Logging;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Core.API.Extensions
{
    public static class FeedsExtensions
    {


        /// <summary>
        /// Gets the feed content.
        /// </summary>
        public static async Task<string> GetFeedAsyncFixed(this FeedsApi api, int days = 0, string from = null, string to = null, FeedFormat format = FeedFormat.Default, string xImpersonation = null, CancellationToken cancellationToken = default, ILogger log = null)
        {
			// Drops the status and headers and returns only the body string.
			var localVarResponse = await GetFeedWithHttpInfoAsyncFixed(api, days, from, to, format, xImpersonation, cancellationToken, log).ConfigureAwait(false);
			return localVarResponse.Data;
        }


        /// <summary>
        /// Gets the feed together with the HTTP response information.
        /// </summary>
        public static async Task<ApiResponse<string>> GetFeedWithHttpInfoAsyncFixed(this FeedsApi api, int days = 0, string from = null, string to = null, FeedFormat format = FeedFormat.Rss, string xImpersonation = null, CancellationToken cancellationToken = default, ILogger log = null)
        {
            if (api == null)
                throw new ArgumentNullException(nameof(api));

            // Request options start from the configuration's default headers, so a header set
            // through CallWithDefaultHeader during the call is included.
            var localVarRequestOptions = new RequestOptions(api.Configuration.DefaultHeaders);

            // No content types are offered because the GET has no body. The null check below
            // covers the case where none is selected.
            string[] _contentTypes = new string[] { };

            // to determine the Accept header
            string[] _accepts = new string[] {
                "application/xml"
            };


            var localVarContentType = ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Content-Type"))
                    localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            var localVarAccept = ClientUtils.SelectHeaderAccept(_accepts);
            // Defaults win: an Accept header already present in the default headers is not
            // replaced by application/xml.
            if (localVarAccept != null)
                if (!localVarRequestOptions.HeaderParameters.ContainsKey("Accept"))
                    localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // A days value of 0 equals default(int) and is left out of the query. From and to are
            // sent only when not null.
            if (days != default(int)) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "days", days));
            if (from != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "from", from));
            if (to != null) localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "to", to));
            if (format != default(FeedFormat))
            {
                // Atom maps to "atom" and Rss to "rss". Any other non-default value sends a null
                // format. Default leaves the parameter out entirely.
                string localVarFormat = format == FeedFormat.Atom ? "atom" : format == FeedFormat.Rss ? "rss" : default(string);
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "format", localVarFormat));
            }
            if (xImpersonation != null)
            {
                localVarRequestOptions.HeaderParameters.Add("X-Impersonation", ClientUtils.ParameterToString(xImpersonation));
            }
            // Every configured credential is attached: a bearer token and basic credentials both
            // go to Authorization, and the API key goes into the "key" query parameter.
            if (!String.IsNullOrEmpty(api.Configuration.AccessToken))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Bearer " + api.Configuration.AccessToken);
            if (!String.IsNullOrEmpty(
                api.Configuration.GetApiKeyWithPrefix("key")))
                localVarRequestOptions.QueryParameters.Add(ClientUtils.ParameterToMultiMap("", "key", api.Configuration.GetApiKeyWithPrefix("key")));
            if (!string.IsNullOrEmpty(api.Configuration.Username) ||
                !string.IsNullOrEmpty(api.Configuration.Password))
                localVarRequestOptions.HeaderParameters.Add("Authorization", "Basic " +
                    ClientUtils.Base64Encode(api.Configuration.Username + ":" + api.Configuration.Password));

                // The cancellation token is passed to the async client together with the
                // configuration, which carries the retry policies set by the Set*Config methods.
                var localVarResponse = await api.AsynchronousClient.GetAsync<string>("/api/v1/feeds", localVarRequestOptions, api.Configuration, cancellationToken).ConfigureAwait(false);

                // The factory is consulted on every response, successful or not, and decides
                // whether to throw. Without a factory the response is returned as is.
                if (api.ExceptionFactory != null)
                {
                    Exception _exception = api.ExceptionFactory("GetFeed", localVarResponse);
                    if (_exception != null) throw _exception;
                }
                return localVarResponse;

        }
    }
}

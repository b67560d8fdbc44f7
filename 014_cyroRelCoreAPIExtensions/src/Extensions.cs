/*
 * Extension methods for an API accessor that set up authentication and retry behaviour, run REST
 * requests with error translation, and read response headers. Each Set*Config method validates the
 * accessor's configuration through GetConfiguration, writes credentials into it, then installs
 * fresh sync and async retry policies through AddRetryErrorPolicy. Each returns the same accessor,
 * so calls can be chained. Execute and ExecuteAsync run a request whose body is deserialized into
 * a string-keyed dictionary, and they pass failures to the accessor's ExceptionFactory first.
 * Header lookups prefer a percent-encoded "-utf8" variant of a header over the plain one.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Net;
using RestSharp;
using RestSharp.Authenticators;
using cyroRel.Core.API.Client;
using Polly;

namespace cyroRel.Core.API.Extensions
{
    public static class Extensions
    {
        /// <summary>
        /// Base retry delay. The wait before retry n is this value times n, so the default waits
        /// are 600, 1200 and 1800 ms.
        /// </summary>
        public static readonly TimeSpan RetryDefaultSleep = TimeSpan.FromMilliseconds(600);
        /// <summary>
        /// Number of retries after the first attempt when AddRetryErrorPolicy is given no count.
        /// </summary>
        public const int RetryDefaultCount = 3;

        /// <summary>
        /// Calls the specified method with the specified default header.
        /// </summary>
        public static T CallWithDefaultHeader<T, Q>(this Q api, Func<Q, T> method, string key, string value)
            where Q : IApiAccessor
        {
            // Captures whether the key existed, and its old value, before it is overwritten, so
            // the finally block knows whether to restore it or remove it.
            var hadPrevious = api.Configuration.DefaultHeaders.TryGetValue(key, out var previous);
            try
            {
                // The value passed in is used for the call; an existing value for the key is
                // restored afterwards.
                api.Configuration.DefaultHeaders[key] = value;
                return method(api);
            }
            finally
            {
                // Runs even when the method throws. A header that was already present before the
                // call is put back, so a caller-set default with this key is kept.
                if (hadPrevious)
                    api.Configuration.DefaultHeaders[key] = previous;
                else
                    api.Configuration.DefaultHeaders.Remove(key);
            }
        }

        /// <summary>
        /// On success returns the deserialized Data. On failure it builds an ApiResponse from the
        /// status code, headers and data so ExceptionFactory can choose the exception to throw.
        /// </summary>
        internal static async Task<Dictionary<string, object>> ExecuteAsync(this IApiAccessor api, RestClient restClient, RestRequest request)
        {
            var response = await restClient.ExecuteAsync<Dictionary<string, object>>(request, request.Method);
            if (!response.IsSuccessful)
            {
                if (api.ExceptionFactory != null)
                {
                    var headers = new Multimap<string, string>();
                    foreach (var header in response.Headers)
                        headers.Add(header.Name, header.Value?.ToString());
                    var apiResponse = new ApiResponse<Dictionary<string, object>>(response.StatusCode, headers, response.Data);
                    var exception = api.ExceptionFactory("ExecuteAsync", apiResponse);
                    if (exception != null) throw exception;
                }
                // Reached when no factory is set, and also when the factory returns null for this
                // response.
                throw new Exception($"The upload failed: " + response.ErrorMessage, response.ErrorException);
            }
                

            return response.Data;
        }

        /// <summary>
        /// Synchronous twin of ExecuteAsync with the same failure handling. The factory receives
        /// "Execute" as the method name.
        /// </summary>
        internal static Dictionary<string, object> Execute(this IApiAccessor api, RestClient restClient, RestRequest request)
        {
            var response = restClient.Execute<Dictionary<string, object>>(request, request.Method);
            if (!response.IsSuccessful)
            {
                if (api.ExceptionFactory != null)
                {
                    var headers = new Multimap<string, string>();
                    foreach (var header in response.Headers)
                        headers.Add(header.Name, header.Value?.ToString());
                    var apiResponse = new ApiResponse<Dictionary<string, object>>(response.StatusCode, headers, response.Data);
                    var exception = api.ExceptionFactory("Execute", apiResponse);
                    if (exception != null) throw exception;
                }
                throw new Exception($"The upload failed: " + response.ErrorMessage, response.ErrorException);
            }

            return response.Data;
        }


        /// <summary>
        /// Returns the user name and password of the configuration as Base64 encoded basic credentials
        /// </summary>
        public static string Base64Credentials(this IApiAccessor api)
        {
            // Example: Username "user" and Password "pass" give "user:pass", which is UTF-8
            // encoded and then Base64 encoded to "dXNlcjpwYXNz". A null part concatenates as an
            // empty string.
            string authInfo = api.Configuration.Username + ":" + api.Configuration.Password;
            return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(authInfo));
        }
        /// <summary>
        /// Whether status code is considered retryable
        /// </summary>
        public static bool IsTemporaryServerError(HttpStatusCode errorCode)
        {
            // 408, 429, 500 and every code above 501 count as temporary. For example, 503 passes
            // because 503 > 501, while 501 and other 4xx codes do not.
            return
                errorCode == HttpStatusCode.RequestTimeout ||
                errorCode == HttpStatusCode.TooManyRequests ||
                errorCode == HttpStatusCode.InternalServerError ||
                (int)errorCode > 501 // 502-511
            ;
        }

        /// <summary>
        /// Use NTLM authentication for requests
        /// </summary>
        public static TApi SetNtlmConfig<TApi>(this TApi api)
            where TApi : IApiAccessor
        {
            // Like the other Set*Config methods, this replaces the retry policies with the
            // defaults, discarding any custom policy set earlier.
            GetConfiguration(api).Authenticator = new NtlmAuthenticator();
            AddRetryErrorPolicy(api);
            return api;
        }

        /// <summary>
        /// Use the specified apiKey to authenticate requests
        /// </summary>
        public static TApi SetApiKeyConfig<TApi>(this TApi api, string apiKey)
            where TApi : IApiAccessor
        {
            // A new dictionary replaces any earlier API key entries, and the key is stored under
            // the name "key".
            GetConfiguration(api).ApiKey = new System.Collections.Generic.Dictionary<string, string>
            {
                {"key", apiKey }
            };
            AddRetryErrorPolicy(api);
            return api;
        }

        /// <summary>
        /// Only stores the credentials. Base64Credentials later reads these same two properties to
        /// build a Basic credential string.
        /// </summary>
        public static TApi SetBasicConfig<TApi>(this TApi api, string userName, string passWord)
            where TApi : IApiAccessor
        {
            var configuration = GetConfiguration(api);
            configuration.Username = userName;
            configuration.Password = passWord;
            AddRetryErrorPolicy(api);
            return api;
        }

        /// <summary>
        /// Use the specified access token in the Authorization HTTP header to authenticate requests
        /// </summary>
        public static TApi SetAccessTokenConfig<TApi>(this TApi api, string accessToken)
            where TApi : IApiAccessor
        {
            GetConfiguration(api).AccessToken = accessToken;
            AddRetryErrorPolicy(api);
            return api;
        }

        /// <summary>
        /// Rejects a null accessor and any configuration that is not the concrete Configuration
        /// type, because the setters write properties that exist only on that type. A null
        /// Configuration also fails the pattern match and yields an ArgumentException.
        /// </summary>
        private static Configuration GetConfiguration<TApi>(TApi api) where TApi : IApiAccessor
        {
            if (api == null)
                throw new ArgumentNullException(nameof(api));

            if (!(api.Configuration is Configuration configuration))
                throw new ArgumentException($"{nameof(Configuration)} must be of type {typeof(Configuration)} but was {api.Configuration?.GetType()}", nameof(api));

            return configuration;
        }

        /// <summary>
        /// Add the retry policy for failed requests.
        /// </summary>
        public static IApiAccessor AddRetryErrorPolicy(this IApiAccessor api, int? retries = null, TimeSpan? sleepMultiply = null)
        {
            // This is a direct cast, so a configuration of another type raises
            // InvalidCastException here instead of the ArgumentException that GetConfiguration
            // raises.
            Configuration configuration = (Configuration)api.Configuration;
            // Retries only when a returned response has a temporary status; thrown exceptions are
            // not handled by this policy. Polly passes attempt numbers starting at 1, so with
            // retries 2 and sleepMultiply 1s the waits are 1s and then 2s. When the retries run
            // out, the last response is returned.
            configuration.RetryPolicy = Policy<IRestResponse>
              .HandleResult(restResponse => IsTemporaryServerError(restResponse.StatusCode))
              .WaitAndRetry(
                retries ?? Extensions.RetryDefaultCount,
                  retry =>
                  {
                      var sleepTime = sleepMultiply ?? RetryDefaultSleep;
                      return TimeSpan.FromTicks(sleepTime.Ticks * retry);
                  });
            // The async paths get a separate policy built from the same rules and arguments, so
            // sync and async calls retry identically.
            configuration.AsyncRetryPolicy = Policy<IRestResponse>
              .HandleResult(restResponse => IsTemporaryServerError(restResponse.StatusCode))
              .WaitAndRetryAsync(
                retries ?? Extensions.RetryDefaultCount,
                retry =>
                {
                    var sleepTime = sleepMultiply ?? RetryDefaultSleep;
                    return TimeSpan.FromTicks(sleepTime.Ticks * retry);
                });

            return api;
        }

        /// <summary>
        /// A null exception gives null headers, so the method returns null.
        /// </summary>
        public static string FindHeaderValuePreferUtf8(this ApiException ex, string headerName) =>
            FindHeaderValuePreferUtf8(ex?.Headers, headerName);

        public static string FindHeaderValuePreferUtf8<T>(this ApiResponse<T> response, string headerName) =>
            FindHeaderValuePreferUtf8(response?.Headers, headerName);

        /// <summary>
        /// Example: for "X-Name", the header "X-Name-utf8" is checked first, and its first value,
        /// such as "caf%C3%A9", is decoded to "café". An empty or missing utf8 list falls through
        /// to the first raw value of the plain header, and null is returned if neither has a value.
        /// </summary>
        private static string FindHeaderValuePreferUtf8(Multimap<string, string> headers, string headerName)
        {
            if (headers != null)
            {
                var utf8HeaderName = headerName + "-utf8";

                if (headers.TryGetValue(utf8HeaderName, out var utf8HeaderValues) && utf8HeaderValues != null &&
                    utf8HeaderValues.Count > 0)
                    return System.Uri.UnescapeDataString(utf8HeaderValues[0]);

                if (headers.TryGetValue(headerName, out var headerValues) && headerValues != null &&
                    headerValues.Count > 0)
                    return headerValues[0];
            }

            return null;
        }

        public static IList<string> FindHeaderValuesPreferUtf8(this ApiException ex, string headerName) =>
            FindHeaderValuesPreferUtf8(ex?.Headers, headerName);

        public static IList<string> FindHeaderValuesPreferUtf8<T>(this ApiResponse<T> response, string headerName) =>
            FindHeaderValuesPreferUtf8(response?.Headers, headerName);

        /// <summary>
        /// Unlike the single-value lookup, an empty utf8 list is returned as an empty list rather
        /// than falling through. The plain list is returned as the stored instance, not a copy.
        /// </summary>
        private static IList<string> FindHeaderValuesPreferUtf8(Multimap<string, string> headers, string headerName)
        {
            if (headers != null)
            {
                var utf8HeaderName = headerName + "-utf8";

                if (headers.TryGetValue(utf8HeaderName, out var utf8HeaderValues) && utf8HeaderValues != null)
                    return UnescapeAsList(utf8HeaderValues);

                if (headers.TryGetValue(headerName, out var headerValues)) return headerValues;
            }

            return null;
        }

        /// <summary>
        /// Builds a new list with each value percent-decoded, keeping the input order.
        /// </summary>
        internal static List<string> UnescapeAsList(IList<string> values)
        {
            var unEscapedValues = new List<string>();
            foreach (var value in values) unEscapedValues.Add(System.Uri.UnescapeDataString(value));

            return unEscapedValues;
        }
    }
}

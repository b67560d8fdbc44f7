/*
 * Executes HTTP calls for the generated API classes through RestSharp and wraps each reply in an
 * ApiResponse. Every public verb method goes through Send or SendAsync. These fall back to
 * GlobalConfiguration.Instance when no configuration is given, build a RestRequest with NewRequest
 * and run it through Exec or ExecAsync. Each call creates a fresh RestClient from the
 * configuration, optionally runs it under the configuration's Polly retry policy, and converts the
 * raw response with ToApiResponse. Only the base URL and SerializerSettings persist between calls,
 * and those settings serve both request and response bodies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Polly;
using RestSharp;

namespace cyroRel.WF.API.Client
{
    /// <summary>
    /// Sends the requests of the generated *Api classes over HTTP (RestSharp) and turns the
    /// responses into <see cref="ApiResponse{T}"/>. Bodies are JSON (Newtonsoft.Json). A response
    /// with an error status is returned, not thrown: the *Api method passes it to its
    /// ExceptionFactory.
    /// </summary>
    public partial class ApiClient : ISynchronousClient, IAsynchronousClient
    {
        /// <summary>
        /// Fixed at construction. Every RestClient this instance creates targets this URL, and
        /// request paths are resolved against it.
        /// </summary>
        private readonly string _baseUrl;

        /// <summary>Settings for request and response bodies.</summary>
        public JsonSerializerSettings SerializerSettings { get; set; } = new JsonSerializerSettings
        {
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ContractResolver = new InterfaceContractResolver
            {
                NamingStrategy = new CamelCaseNamingStrategy { OverrideSpecifiedNames = false }
            }
        };

        /// <summary>
        /// Copies BasePath from GlobalConfiguration.Instance once, so a later change there does not
        /// reach this instance.
        /// </summary>
        public ApiClient()
        {
            _baseUrl = GlobalConfiguration.Instance.BasePath;
        }

        /// <summary>
        /// Rejects a null or empty base path with ArgumentException. No other check is made on its
        /// format.
        /// </summary>
        public ApiClient(string basePath)
        {
            if (string.IsNullOrEmpty(basePath))
                throw new ArgumentException("basePath cannot be empty");

            _baseUrl = basePath;
        }

        /// <summary>
        /// Maps the client's HttpMethod to RestSharp's Method. Any other value throws
        /// ArgumentOutOfRangeException from NewRequest, before a client is built.
        /// </summary>
        private static Method ToRestMethod(HttpMethod method) => method switch
        {
            HttpMethod.Get => Method.GET,
            HttpMethod.Post => Method.POST,
            HttpMethod.Put => Method.PUT,
            HttpMethod.Delete => Method.DELETE,
            HttpMethod.Head => Method.HEAD,
            HttpMethod.Options => Method.OPTIONS,
            HttpMethod.Patch => Method.PATCH,
            _ => throw new ArgumentOutOfRangeException(nameof(method))
        };

        /// <summary>
        /// Builds the request: path segments, query, the configuration's default headers, then the
        /// call's headers, and the JSON body.
        /// </summary>
        private RestRequest NewRequest(HttpMethod method, string path, RequestOptions options, IReadableConfiguration configuration)
        {
            // Send and SendAsync have already replaced a null configuration, so these checks
            // mainly catch a null path or null options.
            if (path == null) throw new ArgumentNullException(nameof(path));
            if (options == null) throw new ArgumentNullException(nameof(options));
            if (configuration == null) throw new ArgumentNullException(nameof(configuration));

            var request = new RestRequest(path, ToRestMethod(method));

            // Fills {name} placeholders in the path. For example, "/tasks/{id}" with the path
            // parameter id=5 becomes "/tasks/5".
            foreach (var pathParam in options.PathParameters)
                request.AddUrlSegment(pathParam.Key, pathParam.Value);

            foreach (var queryParam in options.QueryParameters)
            {
                // A key with several values is added once per value. For example, state=[open,
                // done] gives state=open&state=done.
                foreach (var value in queryParam.Value)
                    request.AddQueryParameter(queryParam.Key, value);
            }

            foreach (var headerParam in configuration.DefaultHeaders)
                request.AddHeader(headerParam.Key, headerParam.Value);

            // The body's content type defaults to JSON. A Content-Type header from the call
            // replaces it and is not sent as a plain header.
            string contentType = "application/json";
            foreach (var headerParam in options.HeaderParameters)
            {
                // The Content-Type goes with the body parameter below.
                if (string.Equals(headerParam.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    // Only the first value is used. An empty value list keeps the previous content
                    // type, because FirstOrDefault returns null.
                    contentType = headerParam.Value.FirstOrDefault() ?? contentType;
                    continue;
                }
                foreach (var value in headerParam.Value)
                    request.AddHeader(headerParam.Key, value);
            }

            // Without Data, no body is attached. Otherwise the object is serialized with
            // SerializerSettings, which camel-cases property names but keeps explicitly specified
            // names. The text is labelled with contentType even when that is not JSON.
            if (options.Data != null)
                request.AddParameter(contentType, JsonConvert.SerializeObject(options.Data, SerializerSettings), ParameterType.RequestBody);

            return request;
        }

        private RestClient NewClient(IReadableConfiguration configuration)
        {
            // A new client per call means Timeout, UserAgent, Proxy, certificates and
            // Authenticator always come from that call's configuration.
            var client = new RestClient(_baseUrl)
            {
                Timeout = configuration.Timeout,
                UserAgent = configuration.UserAgent
            };
            // These three are set only when the configuration supplies them; otherwise RestSharp's
            // defaults stay in place.
            if (configuration.Proxy != null)
                client.Proxy = configuration.Proxy;
            if (configuration.ClientCertificates != null)
                client.ClientCertificates = configuration.ClientCertificates;
            if (configuration.Authenticator != null)
                client.Authenticator = configuration.Authenticator;
            return client;
        }

        private ApiResponse<T> ToApiResponse<T>(IRestResponse response)
        {
            // Headers are keyed case-insensitively, so "content-type" and "Content-Type" end up
            // under one key.
            var headers = new Multimap<string, string>(StringComparer.OrdinalIgnoreCase);
            if (response.Headers != null)
            {
                foreach (var header in response.Headers)
                    headers.Add(header.Name, header.Value?.ToString());
            }

            T data = default(T);
            var status = (int)response.StatusCode;
            // Only a 2xx status with a non-empty body is deserialized; otherwise Data stays
            // default(T). For example, a synthetic response from Exec has status 0, and a 404 with
            // a JSON error body also leaves Data unset. Content is passed to ApiResponse in every
            // case.
            if (status >= 200 && status < 300 && !string.IsNullOrEmpty(response.Content))
                data = Deserialize<T>(response.Content);

            // ErrorText holds RestSharp's transport error, or the message of the retry policy's
            // final exception.
            var result = new ApiResponse<T>(response.StatusCode, headers, data, response.Content)
            {
                ErrorText = response.ErrorMessage,
                Cookies = new List<Cookie>()
            };

            if (response.Cookies != null)
            {
                foreach (var restCookie in response.Cookies)
                {
                    result.Cookies.Add(new Cookie(restCookie.Name, restCookie.Value, restCookie.Path, restCookie.Domain)
                    {
                        Expires = restCookie.Expires,
                        HttpOnly = restCookie.HttpOnly,
                        Secure = restCookie.Secure
                    });
                }
            }

            return result;
        }

        /// <summary>A string result is the body text as it is; any other type is read from JSON.</summary>
        private T Deserialize<T>(string content)
        {
            // For a string result the body is returned verbatim, so a JSON-quoted string keeps its
            // quotes. The cast through object is needed for the generic T to accept a string.
            if (typeof(T) == typeof(string))
                return (T)(object)content;

            // Malformed JSON in a 2xx body makes Newtonsoft throw here. The error propagates out
            // of Get or Post rather than becoming an error response.
            return JsonConvert.DeserializeObject<T>(content, SerializerSettings);
        }

        private ApiResponse<T> Exec<T>(RestRequest request, IReadableConfiguration configuration)
        {
            var client = NewClient(configuration);
            IRestResponse response;
            if (configuration.RetryPolicy != null)
            {
                var policyResult = configuration.RetryPolicy.ExecuteAndCapture(() => client.Execute(request));
                // On success the policy's Result is used. When retries are exhausted, the last
                // handled failed response is used, or else a synthetic response carrying the final
                // exception.
                response = policyResult.Outcome == OutcomeType.Successful
                    ? policyResult.Result
                    : policyResult.FinalHandledResult ?? new RestResponse { Request = request, ErrorException = policyResult.FinalException, ErrorMessage = policyResult.FinalException?.Message };
            }
            else
            {
                response = client.Execute(request);
            }

            return ToApiResponse<T>(response);
        }

        private async Task<ApiResponse<T>> ExecAsync<T>(RestRequest request, IReadableConfiguration configuration, CancellationToken cancellationToken)
        {
            var client = NewClient(configuration);
            IRestResponse response;
            if (configuration.AsyncRetryPolicy != null)
            {
                // The caller's token is given to the policy, which passes it on to each
                // ExecuteAsync attempt, so one token governs both the retries and the HTTP calls.
                var policyResult = await configuration.AsyncRetryPolicy.ExecuteAndCaptureAsync(ct => client.ExecuteAsync(request, ct), cancellationToken).ConfigureAwait(false);
                response = policyResult.Outcome == OutcomeType.Successful
                    ? policyResult.Result
                    : policyResult.FinalHandledResult ?? new RestResponse { Request = request, ErrorException = policyResult.FinalException, ErrorMessage = policyResult.FinalException?.Message };
            }
            else
            {
                response = await client.ExecuteAsync(request, cancellationToken).ConfigureAwait(false);
            }

            // RestSharp reports a cancelled call as a failed response; the caller asked to stop.
            cancellationToken.ThrowIfCancellationRequested();
            return ToApiResponse<T>(response);
        }

        private ApiResponse<T> Send<T>(HttpMethod method, string path, RequestOptions options, IReadableConfiguration configuration)
        {
            // A null configuration means GlobalConfiguration.Instance, both for building the
            // request and for the client and retry policy.
            var config = configuration ?? GlobalConfiguration.Instance;
            return Exec<T>(NewRequest(method, path, options, config), config);
        }

        private Task<ApiResponse<T>> SendAsync<T>(HttpMethod method, string path, RequestOptions options, IReadableConfiguration configuration, CancellationToken cancellationToken)
        {
            // SendAsync is not async, so argument errors from NewRequest are thrown directly
            // rather than through the returned Task.
            var config = configuration ?? GlobalConfiguration.Instance;
            return ExecAsync<T>(NewRequest(method, path, options, config), config, cancellationToken);
        }

        /// <summary>
        /// The synchronous verbs differ only in the HttpMethod they pass. T is the type a 2xx body
        /// is read into.
        /// </summary>
        public ApiResponse<T> Get<T>(string path, RequestOptions options, IReadableConfiguration configuration = null) => Send<T>(HttpMethod.Get, path, options, configuration);

        public ApiResponse<T> Post<T>(string path, RequestOptions options, IReadableConfiguration configuration = null) => Send<T>(HttpMethod.Post, path, options, configuration);

        public ApiResponse<T> Put<T>(string path, RequestOptions options, IReadableConfiguration configuration = null) => Send<T>(HttpMethod.Put, path, options, configuration);

        public ApiResponse<T> Delete<T>(string path, RequestOptions options, IReadableConfiguration configuration = null) => Send<T>(HttpMethod.Delete, path, options, configuration);

        public ApiResponse<T> Head<T>(string path, RequestOptions options, IReadableConfiguration configuration = null) => Send<T>(HttpMethod.Head, path, options, configuration);

        public ApiResponse<T> Options<T>(string path, RequestOptions options, IReadableConfiguration configuration = null) => Send<T>(HttpMethod.Options, path, options, configuration);

        public ApiResponse<T> Patch<T>(string path, RequestOptions options, IReadableConfiguration configuration = null) => Send<T>(HttpMethod.Patch, path, options, configuration);

        /// <summary>
        /// The async verbs work the same way. If the token is cancelled, they throw
        /// OperationCanceledException instead of returning a failed response.
        /// </summary>
        public Task<ApiResponse<T>> GetAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default) => SendAsync<T>(HttpMethod.Get, path, options, configuration, cancellationToken);

        public Task<ApiResponse<T>> PostAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default) => SendAsync<T>(HttpMethod.Post, path, options, configuration, cancellationToken);

        public Task<ApiResponse<T>> PutAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default) => SendAsync<T>(HttpMethod.Put, path, options, configuration, cancellationToken);

        public Task<ApiResponse<T>> DeleteAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default) => SendAsync<T>(HttpMethod.Delete, path, options, configuration, cancellationToken);

        public Task<ApiResponse<T>> HeadAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default) => SendAsync<T>(HttpMethod.Head, path, options, configuration, cancellationToken);

        public Task<ApiResponse<T>> OptionsAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default) => SendAsync<T>(HttpMethod.Options, path, options, configuration, cancellationToken);

        public Task<ApiResponse<T>> PatchAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default) => SendAsync<T>(HttpMethod.Patch, path, options, configuration, cancellationToken);
    }
}

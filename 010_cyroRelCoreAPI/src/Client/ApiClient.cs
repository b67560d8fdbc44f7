/*
 * Sends HTTP requests described by RequestOptions through RestSharp and returns typed ApiResponse
 * results. Each verb method (Get, PostAsync and the rest) picks a configuration, falling back to
 * GlobalConfiguration.Instance, builds a RestRequest in NewRequest, then hands it to Exec or
 * ExecAsync. Those create a fresh RestClient whose JSON handling goes through CustomJsonCodec, run
 * the request under a Polly retry policy when one is set, and pass the response to Finish. Finish
 * fixes up stream results, calls the response hook and copies status, headers, cookies and error
 * text into an ApiResponse. The SerializerSettings property is shared by every codec the client
 * creates, for request bodies and response data alike.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Polly;
using RestSharp;
using RestSharp.Deserializers;
using RestSharp.Serialization;
using RestSharp.Serializers;
using RestSharpMethod = RestSharp.Method;

namespace cyroRel.Core.API.Client
{
    /// <summary>
    /// Allows RestSharp to Serialize/Deserialize JSON using our custom logic, but only when ContentType is JSON.
    /// </summary>
    internal class CustomJsonCodec : IRestSerializer, ISerializer, IDeserializer
    {
        /// <summary>
        /// Read only to find the folder where downloaded files are written when a Stream result
        /// carries a file name.
        /// </summary>
        private readonly IReadableConfiguration _configuration;
        /// <summary>
        /// Static value reported by ContentType; the setter refuses any change, so the codec always
        /// announces JSON.
        /// </summary>
        private static readonly string _contentType = "application/json";
        /// <summary>
        /// Defaults used by the single-argument constructor: property names become camel case
        /// unless a name is given explicitly (OverrideSpecifiedNames false keeps JsonProperty
        /// names), and types with non-public default constructors can still be created.
        /// </summary>
        private readonly JsonSerializerSettings _serializerSettings = new JsonSerializerSettings
        {
            // OpenAPI generated types generally hide default constructors.
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ContractResolver = new DefaultContractResolver
            {
                NamingStrategy = new CamelCaseNamingStrategy
                {
                    OverrideSpecifiedNames = false
                }
            }
        };

        /// <summary>
        /// Keeps the default settings declared above.
        /// </summary>
        public CustomJsonCodec(IReadableConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// Replaces the defaults entirely; ApiClient passes its SerializerSettings here, so changes
        /// to that property reach every codec created afterwards.
        /// </summary>
        public CustomJsonCodec(JsonSerializerSettings serializerSettings, IReadableConfiguration configuration)
        {
            _serializerSettings = serializerSettings;
            _configuration = configuration;
        }

        /// <summary>
        /// Serialize the object into a JSON string.
        /// </summary>
        public string Serialize(object obj)
        {
            // With the default settings a property FirstName is written as "firstName".
            return JsonConvert.SerializeObject(obj, _serializerSettings);
        }

        /// <summary>
        /// RestSharp hands over the body as a Parameter; only its Value is serialized.
        /// </summary>
        public string Serialize(Parameter bodyParameter) => Serialize(bodyParameter.Value);

        /// <summary>
        /// Generic entry point used by RestSharp; the cast throws InvalidCastException if the
        /// non-generic result is not a T.
        /// </summary>
        public T Deserialize<T>(IRestResponse response)
        {
            var result = (T)Deserialize(response, typeof(T));
            return result;
        }

        /// <summary>
        /// Deserialize the JSON string into a proper object.
        /// </summary>
        internal object Deserialize(IRestResponse response, Type type)
        {
            // Byte arrays skip JSON entirely: the raw body bytes are returned unchanged.
            if (type == typeof(byte[])) // return byte array
            {
                return response.RawBytes;
            }

            // TODO: ? if (type.IsAssignableFrom(typeof(Stream)))
            if (type == typeof(Stream))
            {
                // For Stream results, the first header that names a file causes the bytes to be
                // saved there and a FileStream over that file to be returned; without such a
                // header the bytes are wrapped in a MemoryStream.
                var bytes = response.RawBytes;
                if (response.Headers != null)
                {
                    // The folder path is joined to the file name by plain concatenation, so a
                    // configured TempFolderPath needs a trailing separator; Path.GetTempPath
                    // already ends with one.
                    var filePath = string.IsNullOrEmpty(_configuration.TempFolderPath)
                        ? Path.GetTempPath()
                        : _configuration.TempFolderPath;
                    // The header is matched in its "Name=Value" text form; group 1 captures the
                    // file name without surrounding quotes, e.g. attachment; filename="report.pdf"
                    // yields report.pdf.
                    var regex = new System.Text.RegularExpressions.Regex(@"Content-Disposition=.*filename=['""]?([^'""\s]+)['""]?$");
                    foreach (var header in response.Headers)
                    {
                        var match = regex.Match(header.ToString());
                        if (match.Success)
                        {
                            // Any quotes left inside the captured name are stripped before the
                            // name is passed to SanitizeFilename.
                            string fileName = filePath + ClientUtils.SanitizeFilename(match.Groups[1].Value.Replace("\"", "").Replace("'", ""));
                            // WriteAllBytes replaces any existing file of the same name before the
                            // file is reopened for reading.
                            File.WriteAllBytes(fileName, bytes);
                            return new FileStream(fileName, FileMode.Open);
                        }
                    }
                }
                // Reached when there are no headers or none of them matches the file-name pattern.
                var stream = new MemoryStream(bytes);
                return stream;
            }

            if (type.Name.StartsWith("System.Nullable`1[[System.DateTime")) // return a datetime object
            {
                return DateTime.Parse(response.Content, null, DateTimeStyles.RoundtripKind);
            }

            if (type == typeof(string) || type.Name.StartsWith("System.Nullable")) // return primitive type
            {
                // For string, Convert.ChangeType returns the body text as it is, with no JSON
                // parsing.
                return Convert.ChangeType(response.Content, type);
            }

            // at this point, it must be a model (json)
            try
            {
                // Any other type is treated as a JSON model and read with the same settings used
                // for serialization.
                return JsonConvert.DeserializeObject(response.Content, type, _serializerSettings);
            }
            catch (Exception e)
            {
                // Every parse failure surfaces as an ApiException with status 500 and the parser's
                // message, whatever HTTP status was actually received.
                throw new ApiException(500, e.Message);
            }
        }

        /// <summary>
        /// Required by RestSharp's serializer interfaces; nothing in this codec reads these three
        /// values.
        /// </summary>
        public string RootElement { get; set; }
        public string Namespace { get; set; }
        public string DateFormat { get; set; }

        public string ContentType
        {
            get { return _contentType; }
            set { throw new InvalidOperationException("Not allowed to set content type."); }
        }

        /// <summary>
        /// Content types for which RestSharp may choose this codec as deserializer; a new array is
        /// built on each read.
        /// </summary>
        public string[] SupportedContentTypes => new[]
        {
            "application/json", "text/json", "text/x-json", "text/javascript", "*+json"
        };

        public DataFormat DataFormat => DataFormat.Json;
    }

    /// <summary>
    /// Provides a default implementation of an Api client (both synchronous and asynchronous implementations),
    /// encapsulating general REST accessor use cases.
    /// </summary>
    public partial class ApiClient : ISynchronousClient, IAsynchronousClient
    {
        /// <summary>
        /// Set once by a constructor; every RestClient made in NewRestClient targets this base, and
        /// request paths are resolved against it.
        /// </summary>
        private readonly string _baseUrl;

        /// <summary>
        /// Specifies the settings on a <see cref="JsonSerializer" /> object.
        /// These settings can be adjusted to accommodate custom serialization rules.
        /// </summary>
        public JsonSerializerSettings SerializerSettings { get; set; } = new JsonSerializerSettings
        {
            // OpenAPI generated types generally hide default constructors.
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ContractResolver = new DefaultContractResolver
            {
                NamingStrategy = new CamelCaseNamingStrategy
                {
                    OverrideSpecifiedNames = false
                }
            }
        };

        /// <summary>
        /// Allows for extending request processing for <see cref="ApiClient"/> generated code.
        /// </summary>
        partial void InterceptRequest(IRestRequest request);

        /// <summary>
        /// Allows for extending response processing for <see cref="ApiClient"/> generated code.
        /// </summary>
        partial void InterceptResponse(IRestRequest request, IRestResponse response);

        /// <summary>
        /// Initializes a new instance of the <see cref="ApiClient" />, defaulting to the global configurations' base url.
        /// </summary>
        public ApiClient()
        {
            // Read once at construction, so later changes to the global BasePath do not affect an
            // existing instance.
            _baseUrl = GlobalConfiguration.Instance.BasePath;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApiClient" />
        /// </summary>
        /// <param name="basePath">The target service's base path in URL format.</param>
        /// <exception cref="ArgumentException"></exception>
        public ApiClient(string basePath)
        {
            // Null or empty is rejected; the string is not otherwise checked to be a URL here.
            if (string.IsNullOrEmpty(basePath))
                throw new ArgumentException("basePath cannot be empty");

            _baseUrl = basePath;
        }

        /// <summary>
        /// Constructs the RestSharp version of an http method
        /// </summary>
        private RestSharpMethod Method(HttpMethod method)
        {
            RestSharpMethod other;
            // One-to-one mapping of the seven verbs; any other value throws
            // ArgumentOutOfRangeException.
            switch (method)
            {
                case HttpMethod.Get:
                    other = RestSharpMethod.GET;
                    break;
                case HttpMethod.Post:
                    other = RestSharpMethod.POST;
                    break;
                case HttpMethod.Put:
                    other = RestSharpMethod.PUT;
                    break;
                case HttpMethod.Delete:
                    other = RestSharpMethod.DELETE;
                    break;
                case HttpMethod.Head:
                    other = RestSharpMethod.HEAD;
                    break;
                case HttpMethod.Options:
                    other = RestSharpMethod.OPTIONS;
                    break;
                case HttpMethod.Patch:
                    other = RestSharpMethod.PATCH;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("method", method, null);
            }

            return other;
        }

        /// <summary>
        /// Provides all logic for constructing a new RestSharp <see cref="RestRequest"/>.
        /// At this point, all information for querying the service is known. Here, it is simply
        /// mapped into the RestSharp request. The default headers travel in the options
        /// (the Api methods build them from Configuration.DefaultHeaders).
        /// </summary>
        /// <param name="method">The http verb.</param>
        /// <param name="path">The target path (or resource).</param>
        /// <param name="options">The additional request options.</param>
        /// <param name="configuration">A per-request configuration object.</param>
        /// <returns>[private] A new RestRequest instance.</returns>
        /// <exception cref="ArgumentNullException"></exception>
        public RestRequest NewRequest(
            HttpMethod method,
            string path,
            RequestOptions options,
            IReadableConfiguration configuration)
        {
            // All three inputs are required and are checked before any request is built.
            if (path == null) throw new ArgumentNullException("path");
            if (options == null) throw new ArgumentNullException("options");
            if (configuration == null) throw new ArgumentNullException("configuration");

            RestRequest request = new RestRequest(path, Method(method));

            if (options.PathParameters != null)
            {
                foreach (var pathParam in options.PathParameters)
                {
                    // UrlSegment parameters fill placeholders in the path, e.g. {id} in
                    // "/items/{id}".
                    request.AddParameter(pathParam.Key, pathParam.Value, ParameterType.UrlSegment);
                }
            }

            if (options.QueryParameters != null)
            {
                foreach (var queryParam in options.QueryParameters)
                {
                    // Query and header maps hold several values per key and each value is added
                    // separately, so a key tag with values a and b yields ?tag=a&tag=b.
                    foreach (var value in queryParam.Value)
                    {
                        request.AddQueryParameter(queryParam.Key, value);
                    }
                }
            }

            if (options.HeaderParameters != null)
            {
                foreach (var headerParam in options.HeaderParameters)
                {
                    foreach (var value in headerParam.Value)
                    {
                        request.AddHeader(headerParam.Key, value);
                    }
                }
            }

            if (options.FormParameters != null)
            {
                foreach (var formParam in options.FormParameters)
                {
                    request.AddParameter(formParam.Key, formParam.Value);
                }
            }

            if (options.Data != null)
            {
                // A Stream body is sent as raw bytes; its content type comes from the first
                // Content-Type header value if given, else application/octet-stream. That header
                // is also already on the request from the loop above.
                if (options.Data is Stream stream)
                {
                    var contentType = "application/octet-stream";
                    if (options.HeaderParameters != null && options.HeaderParameters.TryGetValue("Content-Type", out var contentTypes) && contentTypes.Count > 0)
                    {
                        contentType = contentTypes[0];
                    }

                    // The whole stream is read into memory before the request is sent.
                    var bytes = ClientUtils.ReadAsBytes(stream);
                    request.AddParameter(contentType, bytes, ParameterType.RequestBody);
                }
                else
                {
                    // Any other body is serialized as JSON by a codec built from the current
                    // SerializerSettings.
                    request.RequestFormat = DataFormat.Json;
                    request.JsonSerializer = new CustomJsonCodec(SerializerSettings, configuration);
                    request.AddJsonBody(options.Data);
                }
            }

            if (options.FileParameters != null)
            {
                foreach (var fileParam in options.FileParameters)
                {
                    foreach (var file in fileParam.Value)
                    {
                        // Only a FileStream carries a name; any other stream is uploaded under a
                        // fixed placeholder name.
                        var fileName = file is FileStream fileStream ? Path.GetFileName(fileStream.Name) : "no_file_name_provided";
                        if (file.CanSeek)
                        {
                            // streamed upload: the content is copied into the request body when it is written
                            var length = file.Length - file.Position;
                            // The declared length counts from the current position, so a 1000-byte
                            // stream at position 200 declares 800 bytes and CopyTo sends those
                            // 800. The copy runs when the request is written, so the stream must
                            // stay open until then.
                            request.Files.Add(FileParameter.Create(fileParam.Key, s => file.CopyTo(s), length, fileName));
                        }
                        else
                        {
                            // A stream that cannot seek has no known length, so it is buffered
                            // fully first.
                            var bytes = ClientUtils.ReadAsBytes(file);
                            request.Files.Add(FileParameter.Create(fileParam.Key, bytes, fileName));
                        }
                    }
                }
            }

            if (options.Cookies != null && options.Cookies.Count > 0)
            {
                foreach (var cookie in options.Cookies)
                {
                    // Only name and value are passed on; any path, domain or expiry on the cookie
                    // is not carried into the request.
                    request.AddCookie(cookie.Name, cookie.Value);
                }
            }

            return request;
        }

        /// <summary>
        /// Header names in the result are compared ignoring case, so "content-type" finds a
        /// "Content-Type" header.
        /// </summary>
        private ApiResponse<T> ToApiResponse<T>(IRestResponse<T> response)
        {
            T result = response.Data;
            string rawContent = response.Content;

            var transformed = new ApiResponse<T>(response.StatusCode, new Multimap<string, string>(StringComparer.OrdinalIgnoreCase), result, rawContent)
            {
                ErrorText = response.ErrorMessage,
                Cookies = new List<Cookie>()
            };

            if (response.Headers != null)
            {
                foreach (var responseHeader in response.Headers)
                {
                    // Each header value is turned into text with ParameterToString before being
                    // stored.
                    transformed.Headers.Add(responseHeader.Name, ClientUtils.ParameterToString(responseHeader.Value));
                }
            }

            if (response.Cookies != null)
            {
                foreach (var responseCookies in response.Cookies)
                {
                    // Cookies are rebuilt from name, value, path and domain only; other cookie
                    // attributes are not copied.
                    transformed.Cookies.Add(
                        new Cookie(
                            responseCookies.Name,
                            responseCookies.Value,
                            responseCookies.Path,
                            responseCookies.Domain)
                    );
                }
            }

            return transformed;
        }

        /// <summary>
        /// A new client is built for every call, so each request picks up the configuration it was
        /// given; one codec instance serves both serializing and every registered handler.
        /// </summary>
        private RestClient NewRestClient(IReadableConfiguration configuration)
        {
            RestClient client = new RestClient(_baseUrl);

            var codec = new CustomJsonCodec(SerializerSettings, configuration);
            client.UseSerializer(() => codec);
            // plain text and untyped bodies (e.g. a string result) go through the same codec
            client.AddHandler("text/plain", () => codec);
            // The "*" handler catches response content types that no specific handler claims.
            client.AddHandler("*", () => codec);

            // Timeout is copied as is; proxy, user agent, certificates and authenticator are set
            // only when non-null, leaving RestSharp's defaults otherwise.
            client.Timeout = configuration.Timeout;

            if (configuration.Proxy != null)
            {
                client.Proxy = configuration.Proxy;
            }

            if (configuration.UserAgent != null)
            {
                client.UserAgent = configuration.UserAgent;
            }

            if (configuration.ClientCertificates != null)
            {
                client.ClientCertificates = configuration.ClientCertificates;
            }

            if (configuration.Authenticator != null)
            {
                client.Authenticator = configuration.Authenticator;
            }

            return client;
        }

        /// <summary>
        /// Runs a built request through the configured retry policy (the configuration's own, else
        /// RetryConfiguration's) and maps the result; a call whose retries ran out yields its last response.
        /// </summary>
        public ApiResponse<T> Exec<T>(RestRequest req, IReadableConfiguration configuration)
        {
            RestClient client = NewRestClient(configuration);

            // The hook runs once, before the first attempt; with retries the same request object
            // is reused for every attempt.
            InterceptRequest(req);

            IRestResponse<T> response;
            // A policy on the configuration takes precedence over the static one in
            // RetryConfiguration; with neither, the request is executed once.
            var policy = configuration.RetryPolicy ?? RetryConfiguration.RetryPolicy;
            if (policy != null)
            {
                // ExecuteAndCapture does not throw; the untyped Execute lets the policy inspect
                // each raw response, and deserialization happens once on the final one.
                var policyResult = policy.ExecuteAndCapture(() => client.Execute(req));
                // On failure FinalHandledResult is the last response the policy rejected, e.g. the
                // last 503 after retries ran out; when the failure was an exception it is null.
                var last = policyResult.Outcome == OutcomeType.Successful ? policyResult.Result : policyResult.FinalHandledResult;
                // With no response at all, a synthetic one carries the final exception and its
                // message; its status code is left at the default.
                response = last != null ? client.Deserialize<T>(last) : new RestResponse<T>
                {
                    Request = req,
                    ErrorException = policyResult.FinalException,
                    ErrorMessage = policyResult.FinalException?.Message
                };
            }
            else
            {
                response = client.Execute<T>(req);
            }

            return Finish(req, response);
        }

        /// <summary>
        /// The asynchronous form of <see cref="Exec{T}"/>.
        /// </summary>
        public async Task<ApiResponse<T>> ExecAsync<T>(RestRequest req, IReadableConfiguration configuration, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Mirrors Exec, using the asynchronous retry policies instead.
            RestClient client = NewRestClient(configuration);

            InterceptRequest(req);

            IRestResponse<T> response;
            var policy = configuration.AsyncRetryPolicy ?? RetryConfiguration.AsyncRetryPolicy;
            if (policy != null)
            {
                // The cancellation token is passed to each attempt's ExecuteAsync call.
                var policyResult = await policy.ExecuteAndCaptureAsync(() => client.ExecuteAsync(req, cancellationToken)).ConfigureAwait(false);
                var last = policyResult.Outcome == OutcomeType.Successful ? policyResult.Result : policyResult.FinalHandledResult;
                response = last != null ? client.Deserialize<T>(last) : new RestResponse<T>
                {
                    Request = req,
                    ErrorException = policyResult.FinalException,
                    ErrorMessage = policyResult.FinalException?.Message
                };
            }
            else
            {
                response = await client.ExecuteAsync<T>(req, cancellationToken).ConfigureAwait(false);
            }

            return Finish(req, response);
        }

        /// <summary>
        /// Shared tail of Exec and ExecAsync, so both paths yield identical results.
        /// </summary>
        private ApiResponse<T> Finish<T>(RestRequest req, IRestResponse<T> response)
        {
            // For Stream results, Data is replaced by a fresh MemoryStream over the raw bytes,
            // overwriting whatever the codec produced for it.
            if (typeof(T) == typeof(Stream) && response.RawBytes != null)
            {
                response.Data = (T)(object)new MemoryStream(response.RawBytes);
            }

            // The hook sees the response before mapping, so any change it makes to data or headers
            // shows up in the result.
            InterceptResponse(req, response);

            var result = ToApiResponse(response);
            if (response.ErrorMessage != null)
            {
                result.ErrorText = response.ErrorMessage;
            }

            return result;
        }

        #region IAsynchronousClient
        /// <summary>
        /// Each verb method follows this pattern: a null configuration falls back to
        /// GlobalConfiguration.Instance, used for both building and executing. NewRequest runs
        /// before the task starts, so argument errors throw directly rather than inside the
        /// returned Task.
        /// </summary>
        public Task<ApiResponse<T>> GetAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var config = configuration ?? GlobalConfiguration.Instance;
            return ExecAsync<T>(NewRequest(HttpMethod.Get, path, options, config), config, cancellationToken);
        }

        public Task<ApiResponse<T>> PostAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var config = configuration ?? GlobalConfiguration.Instance;
            return ExecAsync<T>(NewRequest(HttpMethod.Post, path, options, config), config, cancellationToken);
        }

        public Task<ApiResponse<T>> PutAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var config = configuration ?? GlobalConfiguration.Instance;
            return ExecAsync<T>(NewRequest(HttpMethod.Put, path, options, config), config, cancellationToken);
        }

        public Task<ApiResponse<T>> DeleteAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var config = configuration ?? GlobalConfiguration.Instance;
            return ExecAsync<T>(NewRequest(HttpMethod.Delete, path, options, config), config, cancellationToken);
        }

        public Task<ApiResponse<T>> HeadAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var config = configuration ?? GlobalConfiguration.Instance;
            return ExecAsync<T>(NewRequest(HttpMethod.Head, path, options, config), config, cancellationToken);
        }

        public Task<ApiResponse<T>> OptionsAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var config = configuration ?? GlobalConfiguration.Instance;
            return ExecAsync<T>(NewRequest(HttpMethod.Options, path, options, config), config, cancellationToken);
        }

        public Task<ApiResponse<T>> PatchAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var config = configuration ?? GlobalConfiguration.Instance;
            return ExecAsync<T>(NewRequest(HttpMethod.Patch, path, options, config), config, cancellationToken);
        }
        #endregion IAsynchronousClient

        #region ISynchronousClient
        /// <summary>
        /// Blocking counterparts of the methods above, with the same configuration fallback, going
        /// through Exec instead of ExecAsync.
        /// </summary>
        public ApiResponse<T> Get<T>(string path, RequestOptions options, IReadableConfiguration configuration = null)
        {
            var config = configuration ?? GlobalConfiguration.Instance;
            return Exec<T>(NewRequest(HttpMethod.Get, path, options, config), config);
        }

        public ApiResponse<T> Post<T>(string path, RequestOptions options, IReadableConfiguration configuration = null)
        {
            var config = configuration ?? GlobalConfiguration.Instance;
            return Exec<T>(NewRequest(HttpMethod.Post, path, options, config), config);
        }

        public ApiResponse<T> Put<T>(string path, RequestOptions options, IReadableConfiguration configuration = null)
        {
            var config = configuration ?? GlobalConfiguration.Instance;
            return Exec<T>(NewRequest(HttpMethod.Put, path, options, config), config);
        }

        public ApiResponse<T> Delete<T>(string path, RequestOptions options, IReadableConfiguration configuration = null)
        {
            var config = configuration ?? GlobalConfiguration.Instance;
            return Exec<T>(NewRequest(HttpMethod.Delete, path, options, config), config);
        }

        public ApiResponse<T> Head<T>(string path, RequestOptions options, IReadableConfiguration configuration = null)
        {
            var config = configuration ?? GlobalConfiguration.Instance;
            return Exec<T>(NewRequest(HttpMethod.Head, path, options, config), config);
        }

        public ApiResponse<T> Options<T>(string path, RequestOptions options, IReadableConfiguration configuration = null)
        {
            var config = configuration ?? GlobalConfiguration.Instance;
            return Exec<T>(NewRequest(HttpMethod.Options, path, options, config), config);
        }

        public ApiResponse<T> Patch<T>(string path, RequestOptions options, IReadableConfiguration configuration = null)
        {
            var config = configuration ?? GlobalConfiguration.Instance;
            return Exec<T>(NewRequest(HttpMethod.Patch, path, options, config), config);
        }
        #endregion ISynchronousClient
    }
}

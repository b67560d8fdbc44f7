/*
 * Holds the settings a call reads: base path, API keys and their prefixes, default headers,
 * credentials, timeout, proxy, certificates and retry policies. The parameterless constructor
 * fills in defaults. The dictionary constructor runs it first and then copies the given entries
 * into the fresh concurrent dictionaries. MergeConfigurations layers one configuration over
 * another into a new instance. DefaultExceptionFactory turns a failed response into an
 * ApiException.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Polly;
using RestSharp;
using RestSharp.Authenticators;

namespace cyroRel.WF.API.Client
{
    /// <summary>
    /// The settings of the WF API client: base path, API keys, token, headers, timeout, proxy,
    /// retry policies.
    /// </summary>
    public class Configuration : IReadableConfiguration
    {
        /// <summary>Format used for dates in path, query and header values.</summary>
        public const string ISO8601_DATETIME_FORMAT = "o";

        /// <summary>
        /// Status 400 and above become an <see cref="ApiException"/> with the status and the body;
        /// status 0 (no response: connection refused, timeout) becomes one with the error text.
        /// </summary>
        public static readonly ExceptionFactory DefaultExceptionFactory = (methodName, response) =>
        {
            // The cast gives the numeric status. For example, 404 passes the first test, and the
            // raw body becomes both the message text and ErrorContent.
            var status = (int)response.StatusCode;
            if (status >= 400)
            {
                return new ApiException(status,
                    string.Format("Error calling {0}: {1}", methodName, response.RawContent),
                    response.RawContent, response.Headers);
            }
            // With no response there is no body, so ErrorText serves as both message and content,
            // and headers are left null.
            if (status == 0)
            {
                return new ApiException(status,
                    string.Format("Error calling {0}: {1}", methodName, response.ErrorText), response.ErrorText);
            }
            // Any status from 1 to 399 yields null, which means no exception.
            return null;
        };

        private string _basePath;
        private IDictionary<string, string> _apiKey;
        private IDictionary<string, string> _apiKeyPrefix;
        /// <summary>
        /// Starts at "o" so the format is never null, even before the DateTimeFormat setter has
        /// run.
        /// </summary>
        private string _dateTimeFormat = ISO8601_DATETIME_FORMAT;

        public Configuration()
        {
            Proxy = null;
            UserAgent = "OpenAPI-Generator/1.0.0/csharp";
            BasePath = "http://localhost";
            // The ApiKey and ApiKeyPrefix setters reject null, so these fresh dictionaries give
            // every later lookup, Add and merge something to work on.
            DefaultHeaders = new ConcurrentDictionary<string, string>();
            ApiKey = new ConcurrentDictionary<string, string>();
            ApiKeyPrefix = new ConcurrentDictionary<string, string>();
            // 100 seconds, as HttpClient.
            Timeout = 100000;
        }

        /// <summary>
        /// Calling this() first sets the defaults and creates the empty dictionaries that the given
        /// entries are then copied into.
        /// </summary>
        public Configuration(IDictionary<string, string> defaultHeaders, IDictionary<string, string> apiKey, IDictionary<string, string> apiKeyPrefix, string basePath = "http://localhost") : this()
        {
            // A null or blank basePath, or any null dictionary, throws before any entry is copied.
            if (string.IsNullOrWhiteSpace(basePath))
                throw new ArgumentException("The provided basePath is invalid.", nameof(basePath));
            if (defaultHeaders == null)
                throw new ArgumentNullException(nameof(defaultHeaders));
            if (apiKey == null)
                throw new ArgumentNullException(nameof(apiKey));
            if (apiKeyPrefix == null)
                throw new ArgumentNullException(nameof(apiKeyPrefix));

            BasePath = basePath;
            // Entries are copied, so later changes to the caller's dictionaries do not reach this
            // configuration.
            foreach (var keyValuePair in defaultHeaders) DefaultHeaders.Add(keyValuePair);
            foreach (var keyValuePair in apiKey) ApiKey.Add(keyValuePair);
            foreach (var keyValuePair in apiKeyPrefix) ApiKeyPrefix.Add(keyValuePair);
        }

        /// <summary>Base URL of the WF service; a trailing slash is dropped.</summary>
        public virtual string BasePath
        {
            get { return _basePath; }
            set { _basePath = value?.TrimEnd('/'); }
        }

        [Obsolete("Use DefaultHeaders instead.")]
        public virtual IDictionary<string, string> DefaultHeader
        {
            // Both properties share one dictionary, so setting either one replaces it for both.
            get { return DefaultHeaders; }
            set { DefaultHeaders = value; }
        }

        public virtual IDictionary<string, string> DefaultHeaders { get; set; }

        /// <summary>Request timeout in milliseconds.</summary>
        public virtual int Timeout { get; set; }

        public virtual WebProxy Proxy { get; set; }

        public virtual string UserAgent { get; set; }

        public virtual string Username { get; set; }

        public virtual string Password { get; set; }

        /// <summary>Sent as "Authorization: Bearer ..." when set.</summary>
        public virtual string AccessToken { get; set; }

        public virtual string TempFolderPath { get; set; }

        public virtual X509CertificateCollection ClientCertificates { get; set; }

        public virtual IAuthenticator Authenticator { get; set; }

        public virtual Policy<IRestResponse> RetryPolicy { get; set; }

        public virtual AsyncPolicy<IRestResponse> AsyncRetryPolicy { get; set; }

        public virtual string DateTimeFormat
        {
            // Because null also falls back, a Configuration never reports a null format, so in
            // MergeConfigurations second's format wins whenever second is a Configuration.
            get { return _dateTimeFormat; }
            set
            {
                // An empty format falls back to ISO 8601.
                _dateTimeFormat = string.IsNullOrEmpty(value) ? ISO8601_DATETIME_FORMAT : value;
            }
        }

        public virtual IDictionary<string, string> ApiKeyPrefix
        {
            get { return _apiKeyPrefix; }
            // A null collection throws InvalidOperationException here, unlike the
            // ArgumentNullException of the constructor checks.
            set { _apiKeyPrefix = value ?? throw new InvalidOperationException("ApiKeyPrefix collection may not be null."); }
        }

        public virtual IDictionary<string, string> ApiKey
        {
            get { return _apiKey; }
            set { _apiKey = value ?? throw new InvalidOperationException("ApiKey collection may not be null."); }
        }

        /// <summary>
        /// The API key of that name, preceded by its prefix and a space when a prefix is set; null
        /// when there is no key of that name.
        /// </summary>
        public string GetApiKeyWithPrefix(string apiKeyIdentifier)
        {
            // Example: key "k" = "abc" with prefix "Token" gives "Token abc"; an empty or absent
            // prefix gives "abc".
            if (!ApiKey.TryGetValue(apiKeyIdentifier, out var apiKeyValue))
                return null;
            if (ApiKeyPrefix.TryGetValue(apiKeyIdentifier, out var apiKeyPrefix) && !string.IsNullOrEmpty(apiKeyPrefix))
                return apiKeyPrefix + " " + apiKeyValue;
            return apiKeyValue;
        }

        public void AddApiKey(string key, string value)
        {
            // Indexer assignment adds or overwrites, so a repeated key replaces its value instead
            // of throwing.
            ApiKey[key] = value;
        }

        public void AddApiKeyPrefix(string key, string value)
        {
            ApiKeyPrefix[key] = value;
        }

        /// <summary>
        /// A new configuration with the values of <paramref name="second"/> over those of
        /// <paramref name="first"/>: dictionaries are merged key by key, other values are taken
        /// from second unless it leaves them unset (null).
        /// </summary>
        public static IReadableConfiguration MergeConfigurations(IReadableConfiguration first, IReadableConfiguration second)
        {
            // With no second there is nothing to merge, so first itself is returned, not a copy,
            // or the global instance when both are null.
            if (second == null) return first ?? GlobalConfiguration.Instance;
            // A null first becomes a default Configuration, so values second leaves unset fall
            // back to the constructor defaults.
            if (first == null) first = new Configuration();

            // These are copies, so the merge never changes either input; second then overwrites
            // key by key, e.g. first {A:1,B:2} and second {B:3} give {A:1,B:3}.
            Dictionary<string, string> apiKey = first.ApiKey.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            Dictionary<string, string> apiKeyPrefix = first.ApiKeyPrefix.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            Dictionary<string, string> defaultHeaders = first.DefaultHeaders.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

            foreach (var kvp in second.ApiKey) apiKey[kvp.Key] = kvp.Value;
            foreach (var kvp in second.ApiKeyPrefix) apiKeyPrefix[kvp.Key] = kvp.Value;
            foreach (var kvp in second.DefaultHeaders) defaultHeaders[kvp.Key] = kvp.Value;

            // Timeout has no unset state, so second's value is always taken, even when it is only
            // the 100000 default.
            var config = new Configuration
            {
                ApiKey = apiKey,
                ApiKeyPrefix = apiKeyPrefix,
                DefaultHeaders = defaultHeaders,
                BasePath = second.BasePath ?? first.BasePath,
                Timeout = second.Timeout,
                Proxy = second.Proxy ?? first.Proxy,
                UserAgent = second.UserAgent ?? first.UserAgent,
                Username = second.Username ?? first.Username,
                Password = second.Password ?? first.Password,
                AccessToken = second.AccessToken ?? first.AccessToken,
                TempFolderPath = second.TempFolderPath ?? first.TempFolderPath,
                DateTimeFormat = second.DateTimeFormat ?? first.DateTimeFormat,
                ClientCertificates = second.ClientCertificates ?? first.ClientCertificates,
                Authenticator = second.Authenticator ?? first.Authenticator,
                RetryPolicy = second.RetryPolicy ?? first.RetryPolicy,
                AsyncRetryPolicy = second.AsyncRetryPolicy ?? first.AsyncRetryPolicy,
            };
            return config;
        }
    }
}

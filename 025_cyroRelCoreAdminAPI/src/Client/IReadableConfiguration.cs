using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using RestSharp.Authenticators;
using Polly;
using RestSharp;

namespace cyroRel.Core.AdminAPI.Client
{
    /// <summary>
    /// Represents a readable-only configuration contract.
    /// </summary>
    public interface IReadableConfiguration
    {
        /// <summary>
        /// Gets the access token.
        /// </summary>
        /// <value>Access token.</value>
        string AccessToken { get; }

        /// <summary>
        /// API keys by identifier.
        /// </summary>
        IDictionary<string, string> ApiKey { get; }

        /// <summary>
        /// Optional prefix per key identifier, such as a scheme word.
        /// </summary>
        IDictionary<string, string> ApiKeyPrefix { get; }

        /// <summary>
        /// Root address of the server.
        /// </summary>
        string BasePath { get; }

        /// <summary>
        /// Format used to turn dates into strings in requests.
        /// </summary>
        string DateTimeFormat { get; }

        /// <summary>
        /// Old name kept for existing callers.
        /// </summary>
        [System.Obsolete("Use DefaultHeaders instead.")]
        IDictionary<string, string> DefaultHeader { get; }

        /// <summary>
        /// Headers added to every request.
        /// </summary>
        IDictionary<string, string> DefaultHeaders { get; }

        /// <summary>
        /// Folder for downloaded files.
        /// </summary>
        string TempFolderPath { get; }

        /// <summary>
        /// Request timeout, in milliseconds.
        /// </summary>
        int Timeout { get; }

        /// <summary>
        /// Proxy for outgoing requests; null means none.
        /// </summary>
        System.Net.WebProxy Proxy { get; }

        /// <summary>
        /// User-Agent header value.
        /// </summary>
        string UserAgent { get; }

        /// <summary>
        /// Username for basic authentication.
        /// </summary>
        string Username { get; }

        /// <summary>
        /// Password for basic authentication.
        /// </summary>
        string Password { get; }

        /// <summary>
        /// Key for the identifier, joined with its prefix when one is set.
        /// </summary>
        string GetApiKeyWithPrefix(string apiKeyIdentifier);

        /// <summary>
        /// Client certificates offered during the TLS handshake.
        /// </summary>
        X509CertificateCollection ClientCertificates { get; }

        /// <summary>
        /// Gets the configured <see cref="IAuthenticator"/> instance.
        /// </summary>
        /// <value>The configured <see cref="IAuthenticator"/> instance.</value>
        IAuthenticator Authenticator { get; }

        /// <summary>
        /// Gets the configured retry policy for synchronous requests.
        /// </summary>
        /// <value>The configured retry policy for synchronous requests.</value>
        Policy<IRestResponse> RetryPolicy { get; }

        /// <summary>
        /// Gets the configured retry policy for asynchronous requests.
        /// </summary>
        /// <value>The configured retry policy for asynchronous requests.</value>
        AsyncPolicy<IRestResponse> AsyncRetryPolicy { get; }
    }
}

/*
 * A read-only view of the settings, implemented by Configuration; MergeConfigurations takes and
 * returns this type, so any implementation can be layered.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Polly;
using RestSharp;
using RestSharp.Authenticators;

namespace cyroRel.WF.API.Client
{
    /// <summary>
    /// The settings an <see cref="ApiClient"/> reads for a call.
    /// </summary>
    public interface IReadableConfiguration
    {
        string AccessToken { get; }

        IDictionary<string, string> ApiKey { get; }

        IDictionary<string, string> ApiKeyPrefix { get; }

        string BasePath { get; }

        string DateTimeFormat { get; }

        [System.Obsolete("Use DefaultHeaders instead.")]
        IDictionary<string, string> DefaultHeader { get; }

        IDictionary<string, string> DefaultHeaders { get; }

        string TempFolderPath { get; }

        /// <summary>Request timeout in milliseconds.</summary>
        int Timeout { get; }

        System.Net.WebProxy Proxy { get; }

        string UserAgent { get; }

        string Username { get; }

        string Password { get; }

        /// <summary>
        /// As Configuration implements it, this returns the key with its prefix and a space, or
        /// null when no key of that name exists.
        /// </summary>
        string GetApiKeyWithPrefix(string apiKeyIdentifier);

        X509CertificateCollection ClientCertificates { get; }

        IAuthenticator Authenticator { get; }

        Policy<IRestResponse> RetryPolicy { get; }

        AsyncPolicy<IRestResponse> AsyncRetryPolicy { get; }
    }
}

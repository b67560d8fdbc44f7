using System.Collections.Generic;
using cyroRel.WF.API.Client;

namespace cyroRel.WF.API.ClientProvider
{
    /// <summary>
    /// Per-call configuration: the *WithConfigAsync methods let the caller change a clone, never
    /// the shared configuration.
    /// </summary>
    public static class ConfigurationExtensions
    {
        /// <summary>
        /// A copy of the configuration whose dictionaries (API keys, prefixes, default headers) are
        /// copies too, so a change to the clone never reaches the original.
        /// </summary>
        public static Configuration Clone(this Configuration configuration)
        {
            if (configuration == null) return null;

            return new Configuration
            {
                BasePath = configuration.BasePath,
                ApiKey = new Dictionary<string, string>(configuration.ApiKey),
                ApiKeyPrefix = new Dictionary<string, string>(configuration.ApiKeyPrefix),
                DefaultHeaders = new Dictionary<string, string>(configuration.DefaultHeaders),
                Timeout = configuration.Timeout,
                Proxy = configuration.Proxy,
                UserAgent = configuration.UserAgent,
                Username = configuration.Username,
                Password = configuration.Password,
                AccessToken = configuration.AccessToken,
                TempFolderPath = configuration.TempFolderPath,
                DateTimeFormat = configuration.DateTimeFormat,
                ClientCertificates = configuration.ClientCertificates,
                Authenticator = configuration.Authenticator,
                RetryPolicy = configuration.RetryPolicy,
                AsyncRetryPolicy = configuration.AsyncRetryPolicy
            };
        }
    }
}

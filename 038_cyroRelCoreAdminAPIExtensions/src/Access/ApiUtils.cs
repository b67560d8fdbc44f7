/*
 * Builds admin API client Configuration objects from a base path plus one kind of credential, each
 * returned as an already-completed task. Every builder goes through CreateConfiguration, which
 * logs the base path and rejects a null one, and then sets its credential. Only the access-token
 * builder can be called: the others carry Obsolete with the error flag set, so any call to them
 * fails to compile. A single shared instance, created on first use, is exposed through Instance.
 */
using System;
using System.Threading.Tasks;
using cyroRel.Core.AdminAPI.Client;
using cyroRel.Utils;
using Microsoft.Extensions.Logging;
using RestSharp.Authenticators;

namespace cyroRel.Core.AdminAPI.Extensions.Access
{
    public class ApiUtils : IApiUtils
    {
        private static IApiUtils _instance;

        /// <summary>
        /// The instance is created on the first read of this property, and later reads return that
        /// same object.
        /// </summary>
        public static IApiUtils Instance => _instance ?? (_instance = new ApiUtils());

        public Task<Configuration> CreateAccessTokenConfig(string basePath, string accessToken, ILogger logger = null)
        {
            var configuration = CreateConfiguration(basePath, logger);
            // The token is masked as *** in the log message, so its value is never written out.
            logger.WithDebug("Creating new configuration with AccessToken: ***").Log();
            configuration.AccessToken = accessToken;
            return Task.FromResult(configuration);
        }

        [Obsolete("ApiKey-Authentication is currently not configured for AdminAPI", true)]
        public Task<Configuration> CreateApiKeyConfig(string basePath, string apiKey, ILogger logger = null)
        {
            var configuration = CreateConfiguration(basePath, logger);
            logger.WithDebug("Creating new configuration with apiKey: ***").Log();
            // The key is registered under the literal identifier "key".
            configuration.AddApiKey("key", apiKey);
            return Task.FromResult(configuration);
        }

        [Obsolete("Basic-Authentication is currently not configured for AdminAPI", true)]
        public Task<Configuration> CreateBasicConfig(string basePath, string userName, string password,
            ILogger logger = null)
        {
            var configuration = CreateConfiguration(basePath, logger);
            logger.WithDebug("Creating new configuration with userName: {userName}, password: ***").Args(userName).Log();
            configuration.Username = userName;
            configuration.Password = password;
            return Task.FromResult(configuration);
        }

        [Obsolete("NTLM-Authentication is currently not configured for AdminAPI", true)]
        public Task<Configuration> CreateNTLMConfig(string basePath, ILogger logger = null)
        {
            var configuration = CreateConfiguration(basePath, logger);
            logger.WithDebug("Creating new configuration with NTLM-Authenticator").Log();
            configuration.Authenticator = new NtlmAuthenticator();
            return Task.FromResult(configuration);
        }

        private Configuration CreateConfiguration(string basePath, ILogger logger)
        {
            // The scope object covers only the construction of the Configuration. It is disposed
            // when the block exits, whether by return or by the ArgumentNullException.
            using (new LoadNewtonsoftJsonAssemblyResolveScope(logger))
            {
                logger.WithDebug("Creating new configuration with BasePath = {basePath}").Args(basePath).Log();
                // A null basePath throws here, before any Configuration is returned. An empty or
                // whitespace path is accepted as it is.
                return new Configuration
                {
                    BasePath = basePath ?? throw new ArgumentNullException(nameof(basePath))
                };
            }
        }
    }
}

/*
 * Declares asynchronous builders that each turn a base path plus credentials into a client
 * Configuration, with an optional logger. Only the access-token builder is usable; the others
 * carry Obsolete with error set to true, so any call to them fails to compile.
 */
using cyroRel.Core.AdminAPI.Client;

namespace cyroRel.Core.AdminAPI.Extensions.Access;

public interface IApiUtils
{
    Task<Configuration> CreateAccessTokenConfig(string basePath, string accessToken, Microsoft.Extensions.Logging.ILogger logger = null);

    [Obsolete("ApiKey-Authentication is currently not implemented for AdminAPI", true)]
    Task<Configuration> CreateApiKeyConfig(string basePath, string apiKey, Microsoft.Extensions.Logging.ILogger logger = null);

    [Obsolete("Basic-Authentication is currently not implemented for AdminAPI", true)]
    Task<Configuration> CreateBasicConfig(string basePath, string userName, string password, Microsoft.Extensions.Logging.ILogger logger = null);

    [Obsolete("NTLM-Authentication is currently not implemented for AdminAPI", true)]
    Task<Configuration> CreateNTLMConfig(string basePath, Microsoft.Extensions.Logging.ILogger logger = null);
}

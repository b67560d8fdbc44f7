/*
 * Contract for obtaining a token from an identity authority through the client credentials grant;
 * logging, scopes, the retry log level and cancellation are optional.
 */
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Core.API.Common
{
    public interface IIdentityUtils
    {
        Task<string> GetClientCredentialsIdentityToken(string identityAuthority, string clientId, string clientSecret, ILogger logger = null, bool requestApiAccess = true, bool requestAdminApiAccess = true, LogLevel logLevelForRetries = LogLevel.Trace, CancellationToken cancellationToken = default);
    }
}

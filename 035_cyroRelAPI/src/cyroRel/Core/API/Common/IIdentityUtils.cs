/*
 * An injectable wrapper that fetches a client-credentials identity token asynchronously from an
 * identity authority.
 */
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Core.API.Common
{
  /// <summary>
  /// By default it requests both API and admin API access and logs retries at Trace level; the
  /// logger is optional.
  /// </summary>
  public interface IIdentityUtils
  {
    /// <summary>
    /// Wrapper around cyroRel.Utils.Identity.GetClientCredentialsIdentityToken
    /// </summary>
    Task<string> GetClientCredentialsIdentityToken(
      string identityAuthority,
      string clientId,
      string clientSecret,
      ILogger logger = default,
      bool requestApiAccess = true,
      bool requestAdminApiAccess = true,
      LogLevel logLevelForRetries = LogLevel.Trace,
      CancellationToken cancellationToken = default);
  }
}

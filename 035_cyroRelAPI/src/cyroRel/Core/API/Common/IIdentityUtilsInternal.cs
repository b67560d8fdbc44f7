using System.Threading;
using System.Threading.Tasks;
using IdentityModel.Client;
using Microsoft.Extensions.Logging;

namespace cyroRel.Core.API.Common {
    /// <summary>
    /// Internal interface for IdentityUtils methods that need to be mocked dynamically
    /// This interface allows mocking IdentityUtils internal methods using dynamic proxies
    /// </summary>
    public interface IIdentityUtilsInternal {
        /// <summary>
        /// Gets or creates the DiscoveryCache for the given identity authority
        /// </summary>
        DiscoveryCache GetOrCreateDiscoveryCache(string identityAuthority);

        /// <summary>
        /// Gets the discovery document with retry logic
        /// </summary>
        Task<DiscoveryDocumentResponse> GetDiscoveryDocument(string identityAuthority,
            ILogger log, LogLevel logLevelForRetries);

        /// <summary>
        /// Calculates the OpenID Connect scope based on API access requirements
        /// </summary>
        string CalculateScope(bool requestApiAccess, bool requestAdminApiAccess);

        /// <summary>
        /// Requests a client credentials token with retry logic
        /// </summary>
        Task<TokenResponse> RequestClientCredentialsToken(
            ClientCredentialsTokenRequest tokenRequest,
            ILogger log,
            LogLevel logLevelForRetries,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Sends a request to the token endpoint to request a new token set.
        /// Makes a single attempt without retry logic.
        /// </summary>
        Task<TokenResponse> RequestClientCredentialsTokenOnce(
            ClientCredentialsTokenRequest tokenRequest,
            CancellationToken cancellationToken);

        /// <summary>
        /// Gets the access token from the token response.
        /// </summary>
        string GetAccessToken(TokenResponse tokenResponse);
    }
}

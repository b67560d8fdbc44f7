using IdentityModel.Client;
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Core.API.Common
{
    public interface IIdentityUtilsInternal
    {
        /// <summary>
        /// Gets or creates a DiscoveryCache
        /// DiscoveryClient: A client to query an Identity Provider for its discovery document.
        /// DiscoveryCache: A helper class that caches discovery document on a per-IDP basis.
        /// </summary>
        /// <param name="identityAuthority">Identity authority.</param>
        /// <returns>DiscoveryCache</returns>
        DiscoveryCache GetOrCreateDiscoveryCache(string identityAuthority);

        /// <summary>
        /// Gets the discovery document.
        /// </summary>
        /// <param name="identityAuthority">The identity authority.</param>
        /// <returns>DiscoveryDocumentResponse</returns>
        Task<DiscoveryDocumentResponse> GetDiscoveryDocument(string identityAuthority, ILogger log, LogLevel logLevelForRetries);

        /// <summary>
        /// Turns the two access flags into the scope string sent with the token request.
        /// </summary>
        string CalculateScope(bool requestApiAccess, bool requestAdminApiAccess);

        /// <summary>
        /// Gets the token using the client credentials grant.
        /// </summary>
        Task<TokenResponse> RequestClientCredentialsToken(ClientCredentialsTokenRequest tokenRequest, ILogger log, LogLevel logLevelForRetries, CancellationToken cancellationToken = default);
        /// <summary>
        /// Unlike RequestClientCredentialsToken, this takes no logger or retry log level and makes
        /// a single request.
        /// </summary>
        Task<TokenResponse> RequestClientCredentialsTokenOnce(ClientCredentialsTokenRequest tokenRequest, CancellationToken cancellationToken);

        /// <summary>
        /// Pulls the access token string out of a token response.
        /// </summary>
        string GetAccessToken(TokenResponse tokenResponse);
    }
}

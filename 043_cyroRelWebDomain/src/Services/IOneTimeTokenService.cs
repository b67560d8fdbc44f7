using System.Security.Claims;

namespace cyroRel.Web.Domain.Services
{
    /// <summary>
    /// Service for managing one-time tokens.
    /// </summary>
    public interface IOneTimeTokenService
    {
        /// <summary>
        /// Creates a new one-time token with the specified parameters.
        /// </summary>
        /// <param name="itemUri">The item URI the token is scoped to</param>
        /// <param name="user">The authenticated user principal</param>
        /// <param name="ttl">The token lifetime</param>
        /// <returns>The generated one-time token</returns>
        string CreateToken(string itemUri, ClaimsPrincipal user, double ttl = 30);
        
        /// <summary>
        /// Retrieves token information.
        /// </summary>
        /// <param name="token">The one-time token to retrieve</param>
        /// <returns>Token information, or null</returns>
        OneTimeTokenInfo? GetTokenInfo(string token);
    }
}

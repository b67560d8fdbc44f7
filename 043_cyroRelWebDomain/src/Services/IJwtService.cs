/*
 * Reads user id, machine name and access token from a ClaimsPrincipal, checks two permission
 * flags, validates access and logout tokens, and exposes the TokenValidationParameters.
 */
using System.Security.Claims;
using Microsoft.IdentityModel.Tokens;

namespace cyroRel.Web.Domain.Services
{
    public interface IJwtService
    {
        int GetUserId(ClaimsPrincipal user);
        string GetMachineName(ClaimsPrincipal user);
        string GetAccessToken(ClaimsPrincipal user);
        Task<DateTime> ValidateAccessToken(string accessToken);
        /// <summary>
        /// Both the logout token and the returned principal are nullable.
        /// </summary>
        Task<ClaimsPrincipal?> ValidateLogoutToken(string? logoutToken);
        bool IsPasswordChangeAllowed(ClaimsPrincipal user);
        bool Is2FaAllowed(ClaimsPrincipal user);
        Task<TokenValidationParameters> GetTokenValidationParameters();
    }
}

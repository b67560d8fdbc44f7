/*
 * Drops cached document data for a user and item, or cached token data.
 */
using System.Security.Claims;

namespace cyroRel.Web.Domain.Services;

public interface ICacheService
{
    void InvalidateDocCache(ClaimsPrincipal user, string itemUri);

    void InvalidateTokenCache(string token);
}

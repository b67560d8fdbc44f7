/*
 * Exposes a ClaimsPrincipal through a get-only User property.
 */
using System.Security.Claims;

namespace cyroRel.Web.Domain.Services
{
    public interface IUserResolverService
    {
        ClaimsPrincipal User { get; }
    }
}

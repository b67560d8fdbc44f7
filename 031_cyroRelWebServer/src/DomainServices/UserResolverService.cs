/*
 * Exposes the current request's user through IUserResolverService by reading HttpContext.User from
 * the injected accessor.
 */
using Microsoft.AspNetCore.Http;
using System.Security.Claims;
using cyroRel.Web.Domain.Services;

namespace cyroRel.Web.Server.DomainServices
{
    public class UserResolverService : IUserResolverService
    {
        private readonly IHttpContextAccessor _context;

        public UserResolverService(IHttpContextAccessor context)
        {
            _context = context;
        }

        public ClaimsPrincipal User
        {
            get
            {
                // Yields null, not an exception, when there is no request context or reading it
                // throws.
                try
                {
                    return _context.HttpContext?.User;
                }
                catch
                {
                    return null;
                }
            }
        }
    }
}

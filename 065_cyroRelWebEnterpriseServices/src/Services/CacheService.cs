/*
 * Passes token and per-user document cache invalidation straight to the provider given at
 * construction, adding no checks or logic of its own.
 */
using cyroRel.Web.Domain.Services;
using System.Security.Claims;

namespace cyroRel.Web.EnterpriseServices.Services
{
    public class CacheService : ICacheService
    {
        private readonly IProvider provider;
        public CacheService(IProvider provider)
        {
            this.provider = provider;
        }

        public void InvalidateTokenCache(string token)
            => provider.InvalidateTokenCache(token);

        /// <summary>
        /// Both the user principal and the item URI reach the provider unchanged.
        /// </summary>
        public void InvalidateDocCache(ClaimsPrincipal user, string itemUri)
            => provider.InvalidateDocCache(user, itemUri);      
    }
}

using cyroRel.Web.Domain.Extensions;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Localization;
using Microsoft.Extensions.Primitives;

namespace cyroRel.Web.Domain.Providers
{
    /// <summary>
    /// Used for retrieving culture from the user's claims
    /// </summary>
    public class UserRequestCultureProvider : RequestCultureProvider
    {
        /// <summary>
        /// Determines the culture from the locale claim of an authenticated user
        /// </summary>
        /// <param name="httpContext"></param>
        /// <returns></returns>
        public override Task<ProviderCultureResult> DetermineProviderCultureResult(HttpContext httpContext)
        {
            // Anonymous users and a missing locale claim both return null. That lets localization
            // fall through to the next configured culture provider.
            if (httpContext?.User?.Identity?.IsAuthenticated == true)
            {
                string language = httpContext.User.FindLastValue("locale");
                if (language != null)
                    return Task.FromResult(new ProviderCultureResult(new StringSegment(language)));
            }
            return Task.FromResult((ProviderCultureResult)null);
        }
    }
}

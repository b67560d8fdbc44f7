using System.Security.Claims;
using cyroRel.Web.Domain.Abstractions;
using cyroRel.Web.Domain.Services;
using Microsoft.AspNetCore.Authentication;

namespace cyroRel.Web.Domain.Helpers
{
    /// <summary>
    /// Ensures the locale claim is set
    /// </summary>
    public class ClaimsTransformation : IClaimsTransformation
    {
        /// <summary>
        /// DI
        /// </summary>
        private readonly DefaultLanguage defaultLanguage;
        /// <summary>
        /// DI
        /// </summary>
        private readonly IPrincipalService principalService;
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="defaultLanguage"></param>
        /// <param name="principalService"></param>
        public ClaimsTransformation(DefaultLanguage defaultLanguage, IPrincipalService principalService)
        {
            this.defaultLanguage = defaultLanguage;
            this.principalService = principalService;
        }
        /// <summary>
        /// This sets the Locale claim to be the user's best available language, else the systems' default language
        /// 
        /// This assumes they are signed in.
        /// </summary>
        /// <param name="principal"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        public async Task<ClaimsPrincipal> TransformAsync(ClaimsPrincipal principal)
        {
            ArgumentNullException.ThrowIfNull(principal, nameof(principal));
            // ASP.NET Core may run claims transformation more than once per request. Checking
            // first stops a further locale claim being added on each run.
            bool hasLocale = principal.HasClaim(claim => claim.Type == "locale");
            if (!hasLocale)
            {
                string shibLanguage = await principalService.GetCurrentUserLanguage(principal);
                // A null or empty language falls back to the configured default culture, so a
                // principal without a locale always leaves with one.
                if (string.IsNullOrEmpty(shibLanguage))
                    shibLanguage = defaultLanguage.Culture;
                // The claim is added as a separate identity rather than changing existing ones.
                // HasClaim searches all identities, so the check above still finds it next time.
                principal.AddIdentity(new ClaimsIdentity(new List<Claim>{ new Claim("locale", shibLanguage) }));

            }
            return principal;
        }
    }
}

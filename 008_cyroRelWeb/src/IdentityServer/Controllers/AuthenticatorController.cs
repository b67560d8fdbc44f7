using System.Security.Claims;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;

namespace cyroRel.Web.IdentityServer.Controllers
{
    /// <summary>
    /// The second-factor (TOTP) pages are missing from the first commit; only the member the
    /// AccountController calls is written here.
    /// </summary>
    public class AuthenticatorController : Controller
    {
        /// <summary>
        /// The principal kept in the two-factor cookie between password and second factor: the user id
        /// and the sign-in method.
        /// </summary>
        public static ClaimsPrincipal StoreTwoFactorInfo(string userId, string loginProvider)
        {
            var identity = new ClaimsIdentity(IdentityConstants.TwoFactorUserIdScheme);
            identity.AddClaim(new Claim(ClaimTypes.Name, userId));
            if (loginProvider != null)
            {
                identity.AddClaim(new Claim(ClaimTypes.AuthenticationMethod, loginProvider));
            }
            return new ClaimsPrincipal(identity);
        }
    }
}

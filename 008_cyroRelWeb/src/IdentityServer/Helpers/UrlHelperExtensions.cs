/*
 * Builds links to the Account controller's email confirmation and password reset actions, passing
 * userId and code as route values.
 */
using Microsoft.AspNetCore.Mvc;

namespace cyroRel.Web.IdentityServer.Helpers
{
    public static class UrlHelperExtensions
    {
        public static string EmailConfirmationLink(this IUrlHelper urlHelper, string userId, string code, string scheme)
        {
            // Passing scheme makes Action return an absolute URL, and route values the route does
            // not use become query string parameters.
            return urlHelper.Action(
                "ConfirmEmail",
                "Account",
                new {userId, code},
                scheme);
        }

        public static string ResetPasswordCallbackLink(this IUrlHelper urlHelper, string userId, string code,
            string scheme)
        {
            return urlHelper.Action(
                "ResetPassword",
                "Account",
                new {userId, code},
                scheme);
        }
    }
}

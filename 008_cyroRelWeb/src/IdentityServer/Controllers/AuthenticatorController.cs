/*
 * Handles the TOTP second factor through ASP.NET Identity's UserManager, in two flows. During a
 * login, StoreTwoFactorInfo builds the principal that holds the user id and sign-in method under
 * the two-factor user-id scheme, and getUserAsync reads it back. A good code ends in
 * completeLoginAsync, which drops that cookie, signs in through LoginService and redirects. The
 * set-up page works both for a login in progress and for a signed-in user: withSharedKeyAsync
 * supplies the key and otpauth URI, and a first matching code turns two-factor sign-in on.
 */
using System;
using System.Security.Claims;
using System.Threading.Tasks;
using cyroRel.Core.AdminAPI.Model;
using cyroRel.Web.IdentityServer.Helpers;
using IdentityServer4.Services;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

namespace cyroRel.Web.IdentityServer.Controllers
{
    /// <summary>
    /// The second factor (TOTP, ASP.NET Identity's authenticator token provider; the key is kept in
    /// the Admin API): the code page of a login that AccountController started, and the set-up page
    /// that shows the key and turns two-factor sign-in on after a first good code. A login in progress
    /// is held in the two-factor cookie; the set-up page also serves a signed-in user.
    /// </summary>
    public class AuthenticatorController : Controller
    {
        /// <summary>
        /// Used both as the label prefix and as the issuer query value of the otpauth URI, escaped
        /// in both places.
        /// </summary>
        private const string AuthenticatorIssuer = "cyroRel";

        private readonly UserManager<NorneniaUser> _userManager;
        private readonly LoginService _loginService;
        private readonly IIdentityServerInteractionService _interaction;
        private readonly IStringLocalizer<AuthenticatorController> _localizer;
        private readonly ILogger<AuthenticatorController> _logger;

        public AuthenticatorController(UserManager<NorneniaUser> userManager, LoginService loginService,
            IIdentityServerInteractionService interaction, IStringLocalizer<AuthenticatorController> localizer,
            ILogger<AuthenticatorController> logger)
        {
            _userManager = userManager;
            _loginService = loginService;
            _interaction = interaction;
            _localizer = localizer;
            _logger = logger;
        }

        /// <summary>
        /// The principal kept in the two-factor cookie between password and second factor: the user id
        /// and the sign-in method.
        /// </summary>
        public static ClaimsPrincipal StoreTwoFactorInfo(string userId, string loginProvider)
        {
            // The identity's authentication type is the same two-factor scheme that getUserAsync
            // authenticates against when it reads the principal back.
            var identity = new ClaimsIdentity(IdentityConstants.TwoFactorUserIdScheme);
            // The Name claim carries the user id, not the user name; getUserAsync passes it to
            // FindByIdAsync.
            identity.AddClaim(new Claim(ClaimTypes.Name, userId));
            if (loginProvider != null)
            {
                identity.AddClaim(new Claim(ClaimTypes.AuthenticationMethod, loginProvider));
            }
            return new ClaimsPrincipal(identity);
        }

        [HttpGet]
        public async Task<IActionResult> Login(string returnUrl, bool rememberMe)
        {
            // Only a login in progress may show this page; a signed-in user without the two-factor
            // cookie is also sent back to the account login, with the return URL kept.
            var (user, _, signingIn) = await getUserAsync();
            if (user == null || !signingIn)
            {
                return RedirectToAction("Login", "Account", new { returnUrl });
            }
            return View(new AuthenticatorLoginViewModel { ReturnUrl = returnUrl, RememberMe = rememberMe });
        }

        /// <summary>A wrong code counts as a failed access, as a wrong password does.</summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> Login(AuthenticatorLoginViewModel model)
        {
            var (user, identityProvider, signingIn) = await getUserAsync();
            if (user == null || !signingIn)
            {
                return RedirectToAction("Login", "Account", new { returnUrl = model.ReturnUrl });
            }
            // Checked after the user lookup, so an expired login redirects even when the posted
            // form is invalid.
            if (!ModelState.IsValid)
            {
                return View(model);
            }

            // A wrong code goes through AccessFailedAsync, which raises the failed count and, when
            // lockout applies, may set a lockout end; that is checked right after.
            if (!await verifyCodeAsync(user, model.Code))
            {
                _logger.LogTrace("{ns}.{method}: wrong authenticator code for {username}", nameof(AuthenticatorController), nameof(Login), user.Name);
                await _userManager.AccessFailedAsync(user);
                if (await _userManager.IsLockedOutAsync(user))
                {
                    return RedirectToAction("Lockout", "Account");
                }
                ModelState.AddModelError(nameof(model.Code), _localizer["InvalidAuthenticatorCode"]);
                return View(model);
            }

            // A good code clears the failed count, so earlier misses do not carry over to the next
            // login.
            await _userManager.ResetAccessFailedCountAsync(user);
            return await completeLoginAsync(user, identityProvider, model);
        }

        [HttpGet]
        public async Task<IActionResult> EnableAuthenticator(string returnUrl, bool rememberMe, bool asModal = false)
        {
            // Unlike Login, this page does not need a login in progress; a signed-in user gets the
            // key too.
            var (user, _, _) = await getUserAsync();
            if (user == null)
            {
                return RedirectToAction("Login", "Account", new { returnUrl });
            }
            return View(await withSharedKeyAsync(user, new EnableAuthenticatorViewModel { ReturnUrl = returnUrl, RememberMe = rememberMe, AsModal = asModal }));
        }

        /// <summary>
        /// A good first code turns two-factor sign-in on; a login in progress then completes, a modal
        /// page closes.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> EnableAuthenticator(EnableAuthenticatorViewModel model)
        {
            var (user, identityProvider, signingIn) = await getUserAsync();
            if (user == null)
            {
                return RedirectToAction("Login", "Account", new { returnUrl = model.ReturnUrl });
            }
            if (!ModelState.IsValid)
            {
                // The key stays the same across redisplays, because withSharedKeyAsync creates one
                // only when none is stored, so the user's app keeps producing matching codes.
                return View(await withSharedKeyAsync(user, model));
            }
            // No failed-access count here, unlike Login: a wrong first code during set-up only
            // shows an error.
            if (!await verifyCodeAsync(user, model.Code))
            {
                ModelState.AddModelError(nameof(model.Code), _localizer["InvalidAuthenticatorCode"]);
                return View(await withSharedKeyAsync(user, model));
            }

            // Two-factor sign-in is turned on only after a code from the user's app has matched
            // the stored key, so the app is known to be set up.
            await _userManager.SetTwoFactorEnabledAsync(user, true);
            _logger.LogInformation("{ns}.{method}: two-factor sign-in enabled for {username}", nameof(AuthenticatorController), nameof(EnableAuthenticator), user.Name);
            // A login in progress finishes with the model's return URL and remember-me flag, as
            // the Login post does.
            if (signingIn)
            {
                return await completeLoginAsync(user, identityProvider, model);
            }
            // A page opened as a modal gets the close view; otherwise the same page is shown again
            // with a status message.
            if (model.AsModal)
            {
                return View("~/Views/Account/CloseModal.cshtml");
            }
            model.StatusMessage = _localizer["AuthenticatorEnabled"];
            return View(await withSharedKeyAsync(user, model));
        }

        /// <summary>
        /// The user of a login in progress (two-factor cookie, with its sign-in method), else the
        /// signed-in user.
        /// </summary>
        private async Task<(NorneniaUser user, string identityProvider, bool signingIn)> getUserAsync()
        {
            // The two-factor scheme is tried first; the normal signed-in principal counts only
            // when that yields no user id.
            var twoFactor = await HttpContext.AuthenticateAsync(IdentityConstants.TwoFactorUserIdScheme);
            var userId = twoFactor?.Principal?.FindFirstValue(ClaimTypes.Name);
            if (userId != null)
            {
                // The lookup can give a null user; callers treat that as no login and redirect to
                // the account login.
                return (await _userManager.FindByIdAsync(userId), twoFactor.Principal.FindFirstValue(ClaimTypes.AuthenticationMethod), true);
            }
            return (await _userManager.GetUserAsync(User), null, false);
        }

        private Task<bool> verifyCodeAsync(NorneniaUser user, string code)
        {
            // Spaces and dashes are removed, so a code typed as "123 456" or "123-456" is checked
            // as "123456"; a null code stays null.
            code = code?.Replace(" ", String.Empty).Replace("-", String.Empty);
            return _userManager.VerifyTwoFactorTokenAsync(user, _userManager.Options.Tokens.AuthenticatorTokenProvider, code);
        }

        /// <summary>The user's key (a new one when none is stored yet) and its otpauth:// URI.</summary>
        private async Task<EnableAuthenticatorViewModel> withSharedKeyAsync(NorneniaUser user, EnableAuthenticatorViewModel model)
        {
            // A missing or empty key is replaced through ResetAuthenticatorKeyAsync and then read
            // again, because the reset returns only an IdentityResult.
            var key = await _userManager.GetAuthenticatorKeyAsync(user);
            if (String.IsNullOrEmpty(key))
            {
                await _userManager.ResetAuthenticatorKeyAsync(user);
                key = await _userManager.GetAuthenticatorKeyAsync(user);
            }
            model.SharedKey = key;
            model.AuthenticatorUri = String.Format("otpauth://totp/{0}:{1}?secret={2}&issuer={0}&digits=6",
                Uri.EscapeDataString(AuthenticatorIssuer), Uri.EscapeDataString(user.EmailAddress ?? user.Name), key);
            return model;
        }

        private async Task<IActionResult> completeLoginAsync(NorneniaUser user, string identityProvider, AuthenticatorLoginViewModel model)
        {
            // The two-factor cookie is removed before signing in, so getUserAsync no longer sees
            // this user as mid-login.
            await HttpContext.SignOutAsync(IdentityConstants.TwoFactorUserIdScheme);
            await _loginService.Login(user, model.RememberMe, identityProvider, "mfa");
            // The return URL is followed only when IdentityServer accepts it as a return URL or it
            // is local; anything else goes to the site root.
            if (_interaction.IsValidReturnUrl(model.ReturnUrl) || Url.IsLocalUrl(model.ReturnUrl))
            {
                return Redirect(model.ReturnUrl);
            }
            return Redirect("~/");
        }
    }
}

/*
 * Drives interactive sign-in for an IdentityServer4 host. A username/password form routes to one
 * of two logins: local e-mail login through ASP.NET Core Identity, or domain login through Active
 * Directory. Windows integrated and external-provider roundtrips are also handled, along with a
 * multi-user wizard in which several accounts each authenticate before one configured target user
 * is signed in. Two-factor redirection is decided in one shared helper before the final sign-in,
 * which most paths hand to LoginService.Login. State between requests travels in authentication
 * cookies ("idsrv.multi" for wizard progress, the two-factor user-id scheme, the external cookie)
 * and in TempData under "providerUserId". The registration, e-mail confirmation and password
 * reset, change and set flows at the end reuse the same two-factor-aware sign-in helper.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Net.Http;
using System.ComponentModel.DataAnnotations;
using System.DirectoryServices.AccountManagement;
using IdentityModel;
using IdentityServer4;
using IdentityServer4.Events;
using IdentityServer4.Extensions;
using IdentityServer4.Services;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Primitives;
using System.Security.Authentication;
using System.Security;
using IdentityServer4.Stores;
using Microsoft.Extensions.Localization;
using System.Net.Mail;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.HttpOverrides;
using IdentityServer4.Validation;
using cyroRel.Core.AdminAPI.Model;
using cyroRel.Web.Common.Config;
using cyroRel.Web.Common.Utils.IP;
using cyroRel.Web.IdentityServer.Helpers;
using Microsoft.AspNetCore.Identity;

namespace cyroRel.Web.IdentityServer.Controllers
{
    /// <summary>
    /// This controller implements a typical login/logout/provision workflow for local and external accounts.
    /// The interaction service provides a way for the UI to communicate with identityserver for validation and context retrieval
    /// </summary>
    public class AccountController : Controller
    {
        /// <summary>
        /// Resolves the "Error_"-prefixed messages used by getI18nErrorMessage, plus the titles and
        /// texts of the redirect page shown after a password is set.
        /// </summary>
        private readonly IStringLocalizer<AccountController> _localizer;

        /// <summary>
        /// The single source for user lookup, password checks, lockout counters, two-factor flags
        /// and the confirmation and reset tokens used across all flows.
        /// </summary>
        private readonly UserManager<NorneniaUser> _userManager;
        /// <summary>
        /// Supplies the stored two-factor key, the group checks the wizard relies on, and the
        /// sending of registration and forgot-password mails.
        /// </summary>
        private readonly cyroRel.Core.AdminAPI.ClientSDK.IAdminRepository _adminRepository;
        /// <summary>
        /// Tells whether a return URL belongs to a live authorization request; every post-login
        /// redirect is gated on it or on Url.IsLocalUrl.
        /// </summary>
        private readonly IIdentityServerInteractionService _interaction;
        private readonly IEventService _events;

        /// <summary>
        /// Builds the login and logout view models; the controller never assembles those models
        /// itself.
        /// </summary>
        private readonly AccountService accountService;
        /// <summary>
        /// Performs the final cookie sign-in, raises success events and sets the language cookie;
        /// the Windows integrated path calls the last two directly.
        /// </summary>
        private readonly LoginService loginService;
        private readonly ILogger _logger;
        /// <summary>
        /// Feature switches for every path are read from here on each request: Local, Domain,
        /// Windows and MultiUser sections, ForceLogin, the set-password redirect, proxy use and
        /// contact info.
        /// </summary>
        private readonly cyroRel.Web.Identity.Services.IConfigService _configService;
        /// <summary>
        /// Decides whether the caller's IP falls into the two-factor exclusion lists, which lets
        /// that IP skip the second factor.
        /// </summary>
        private readonly cyroRel.Web.Common.Utils.IP.IIPCheckService _ipCheckService;
        /// <summary>
        /// These two fields feed remote-IP resolution, so the forwarded-header rules apply when the
        /// host runs behind a proxy.
        /// </summary>
        private readonly IOptions<ForwardedHeadersOptions> _forwardedHeadersOptions;
        private readonly IHttpContextAccessor _httpContextAccessor;

        /// <summary>
        /// Kept in TempData so a value set before a redirect survives one request; ChangePassword
        /// and SetPassword copy it into their view models.
        /// </summary>
        [TempData]
        public string StatusMessage { get; set; }

        /// <summary>
        /// All collaborators arrive through dependency injection and are only stored; no work
        /// happens in the constructor.
        /// </summary>
        public AccountController(
            IStringLocalizer<AccountController> localizer,
            UserManager<NorneniaUser> userManager,
            cyroRel.Core.AdminAPI.ClientSDK.IAdminRepository adminRepository,
            IIdentityServerInteractionService interaction,
            IEventService events,
            ILogger<AccountController> logger,
            cyroRel.Web.Identity.Services.IConfigService configService,
            AccountService accountService,
            LoginService loginService,
            cyroRel.Web.Common.Utils.IP.IIPCheckService ipCheckService,
            IOptions<ForwardedHeadersOptions> forwardedHeadersOptions,
            IHttpContextAccessor httpContextAccessor)
        {
            this._localizer = localizer;
            this._userManager = userManager;
            this._adminRepository = adminRepository;
            this._interaction = interaction;
            this._events = events;
            this._logger = logger;
            this._configService = configService;
            this.accountService = accountService;
            this.loginService = loginService;
            this._ipCheckService = ipCheckService;
            this._forwardedHeadersOptions = forwardedHeadersOptions;
            this._httpContextAccessor = httpContextAccessor;
        }

        /// <summary>
        /// Entry point into the login workflow
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> Login(string returnUrl)
        {
            // build a model so we know what to show on the login page
            var vm = await accountService.BuildLoginViewModelAsync(returnUrl);

            // The key is set by ExternalLoginCallback or by the Windows integrated path when an
            // external identity has no local account. It is removed here so a page reload does not
            // repeat the error.
            if (TempData.ContainsKey("providerUserId"))
            {
                // windows login with unknown user
                vm.Username = TempData["providerUserId"] as string;
                TempData.Remove("providerUserId");
                // The view shows the unknown external name prefilled in the username field
                // together with the invalid-credentials message, and a failure event is raised.
                return await loginError(vm, "unknown user", "InvalidCredentials");
            }

            // When the only login option is an external provider, the form is skipped and the
            // provider roundtrip starts immediately.
            if (vm.IsExternalLoginOnly)
            {
                // we only have one option for logging in and it's an external provider
                return await ExternalLogin(vm.ExternalLoginScheme, returnUrl, vm?.Username);
            }
            else if (User.Identity?.IsAuthenticated ?? false)
            {
                // With ForceLogin off, an already signed-in user sees their name prefilled. With
                // ForceLogin on, the field stays empty so a different account can be entered.
                if (!_configService.AuthConfig.ForceLogin)
                    vm.Username = User.Identity?.Name;
            }

            // The form is rendered for anonymous users and for authenticated users who came back
            // to the login page.
            return View(vm);
        }

        /// <summary>
        /// Handle postback from username/password login
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> Login(LoginInputModel model, string button)
        {
            // check if we are in the context of an authorization request
            if (button != "login")
            {
                // Any button other than "login" counts as cancel. The browser goes back to the
                // return URL only when IdentityServer knows it as an authorization request;
                // otherwise it goes to the site root.
                var context = await _interaction.GetAuthorizationContextAsync(model.ReturnUrl);
                if (context != null)
                {
                    return Redirect(model.ReturnUrl);
                }

                return Redirect("~/");
            }
            else
            {
                // An invalid model, or a username that is empty or whitespace, falls through to
                // the generic redisplay at the end of this branch.
                if (ModelState.IsValid)
                {
                    if (!(string.IsNullOrWhiteSpace(model.Username)))
                    {
                        // Structured log placeholders are used, so the controller name, method
                        // name and username are logged as separate fields.
                        _logger.LogTrace("{ns}.{method}: login requested by {username}", nameof(AccountController), nameof(Login), model.Username);
                        IActionResult result = null;
                        NorneniaUser user = null;
                        // Overwritten by whichever helper runs; it ends up as the identity
                        // provider recorded at sign-in.
                        string identityProvider = "Local";
                        // The shape of the username picks the login: a name containing "@" goes to
                        // e-mail login if local accounts are enabled, and a name containing a
                        // backslash goes to domain login. A name with both goes to e-mail first. A
                        // plain name takes neither branch, so user stays null.
                        if (model.Username.Contains("@") && this._userManager.SupportsUserPassword && _configService.AuthConfig.Local.Enabled)
                        {
                            (result, user, identityProvider) = await loginByEmail(model);
                        }
                        else if (model.Username.Contains("\\") && _configService.AuthConfig.Domain.Enabled)
                        {
                            (result, user, identityProvider) = await loginByDomain(model);
                        }

                        // The helpers return a non-null result for every error and for every
                        // redirect (lockout, two-factor, wizard). Checking it first keeps such
                        // users from being signed in here.
                        if (result != null)
                        {
                            // we got an error
                            return result;
                        }
                        else if (user == null)
                        {
                            // Reached when no branch applied, for example a plain name without "@"
                            // or backslash, or when the matching login type is disabled.
                            _logger.LogTrace("{ns}.{method}: no EMail, Domain nor Password - cannot login {username}", nameof(AccountController), nameof(Login), model.Username);
                            return await loginError(model, "invalid login", "InvalidCredentials");
                        }
                        // reset AccessFailedCount and LockOutEnabled on login
                        await _userManager.ResetAccessFailedCountAsync(user);
                        // After a successful password login the lockout flag is switched off, so
                        // later failures for this user are counted but do not set a lockout end
                        // date.
                        await this._userManager.SetLockoutEnabledAsync(user, false); // don't lockout remote users

                        // The "pwd" value is passed as the authentication method; the remaining
                        // claims, properties and provider id are not used for form logins.
                        await loginService.Login(user, model.RememberLogin, identityProvider, "pwd", null, null, null);

                        // Only URLs that IdentityServer recognises, or paths on this site, are
                        // followed; anything else falls back to the root.
                        if (_interaction.IsValidReturnUrl(model.ReturnUrl) || Url.IsLocalUrl(model.ReturnUrl))
                        {
                            return Redirect(model.ReturnUrl);
                        }

                        return Redirect("~/");
                    }
                }

                // something went wrong, show form with error
                var vm = await accountService.BuildLoginViewModelAsync(model);
                return View(vm);
            }
        }

        /// <summary>
        /// Checks run in a fixed order: existence, e-mail confirmation, lockout, stored password,
        /// password match, multi-user target, then two-factor. The first check that fails decides
        /// the outcome. A null first element means the caller may sign the returned user in.
        /// </summary>
        private async Task<(IActionResult, NorneniaUser, string)> loginByEmail(LoginInputModel model)
        {
            _logger.LogTrace("{ns}.{method}: trying Email login for {username}", nameof(AccountController), nameof(loginByEmail), model.Username);

            string identityProvider = "Local";
            // The whole typed name is used as the e-mail address, with no splitting.
            var user = await this._userManager.FindByEmailAsync(model.Username);
            if (user == null)
            {
                _logger.LogTrace("{ns}.{method}: user {name} not found", nameof(AccountController), nameof(loginByEmail), model.Username);
                return (await loginError(model, "unknown user", "InvalidCredentials"), null, identityProvider);
            }
            else if (!(await this._userManager.IsEmailConfirmedAsync(user)))
            {
                _logger.LogTrace("{ns}.{method}: {email} not confirmed", nameof(AccountController), nameof(loginByEmail), model.Username);
                // Unconfirmed e-mail shows its own localized message and raises no failure event,
                // unlike the other rejections.
                this.ModelState.AddModelError(string.Empty, _localizer["EmailNotConfirmed"]);
                var viewModel = await accountService.BuildLoginViewModelAsync(model);
                return (View(viewModel), user, identityProvider);
            }
            else if (await this._userManager.IsLockedOutAsync(user))
            {
                _logger.LogTrace("{ns}.{method}: {email} is locked out", nameof(AccountController), nameof(loginByEmail), model.Username);
                // Lockout is tested before the password, so a locked account lands on the Lockout
                // page whatever password was typed.
                await _events.RaiseAsync(new UserLoginFailureEvent(model.Username, "locked out"));
                this.ModelState.AddModelError(string.Empty, _localizer["InvalidCredentials"]);
                return (RedirectToAction("Lockout"), user, identityProvider);
            }

            _logger.LogTrace("{ns}.{method}: trying Password login for {username}", nameof(AccountController), nameof(loginByEmail), model.Username);
            // Accounts without a local password, such as users who only log in externally, are
            // rejected with the generic message so the reason is not disclosed.
            if (!(await this._userManager.HasPasswordAsync(user)))
            {
                _logger.LogTrace("{ns}.{method}: but {username} has no password stored!", nameof(AccountController), nameof(loginByEmail), model.Username);
                return (await loginError(model, "invalid password", "InvalidCredentials"), user, identityProvider);
            }
            else if (!await this._userManager.CheckPasswordAsync(user, model.Password))
            {
                _logger.LogTrace("{ns}.{method}: but password does not match for {username}", nameof(AccountController), nameof(loginByEmail), model.Username);
                await _events.RaiseAsync(new UserLoginFailureEvent(model.Username, "invalid password"));
                // The failed-attempt counter is raised before the lockout is checked again. The
                // attempt that crosses the threshold therefore goes straight to Lockout instead of
                // the error form.
                await this._userManager.AccessFailedAsync(user);
                if (await this._userManager.IsLockedOutAsync(user))
                {
                    _logger.LogTrace("{ns}.{method}: too many wrong passwords trials for {username}, locked-out", nameof(AccountController), nameof(loginByEmail), model.Username);
                    return (RedirectToAction("Lockout"), user, identityProvider);
                }
                return (await loginError(model, "invalid password", "InvalidCredentials"), user, identityProvider);
            }
            else if (isMultiUserLoginUser(user))
            {
                // Accounts configured as multi-user targets may only be entered through the
                // wizard. The user element is null here so the caller cannot sign them in
                // directly.
                _logger.LogTrace("{ns}.{method}: user is multi user login target user", nameof(AccountController), nameof(loginByEmail), model.Username);
                await setModelError(model.Username, "multi user login only", "MultiUserLoginOnly");
                return (RedirectToAction("LoginWizard", new { returnUrl = model.ReturnUrl, userName = model.Username, error = "MultiUserLoginOnly" }), null, identityProvider);
            }

            // The Local section's two-factor settings may be missing; the null-conditional chain
            // then passes null and only the user's own flag decides.
            var tmp = await loginWithTwoFactor(_configService.AuthConfig?.Local?.TwoFactor, model, user, identityProvider);
            if (tmp != null)
            {
                return (tmp, user, identityProvider);
            }

            // Every check has passed and no second factor is required, so the caller signs the
            // user in.
            return (null, user, identityProvider);
        }

        /// <summary>
        /// Follows the same tuple contract as loginByEmail. The directory validates the password,
        /// while the local Identity store must still hold an account under the full typed name.
        /// </summary>
        private async Task<(IActionResult, NorneniaUser, string)> loginByDomain(LoginInputModel model)
        {
            _logger.LogTrace("{ns}.{method}: trying Domain login for {username}", nameof(AccountController), nameof(loginByDomain), model.Username);

            string identityProvider = "Domain";
            NorneniaUser user = null;
            try
            {
                // The boolean result is not used. For "CORP\alice" this yields domain "CORP" and
                // username "alice", and the domain string selects the directory to contact.
                splitName(model.Username, out string username, out string domain);

                // The context is disposed once both directory checks finish; the local lookup
                // below no longer needs it.
                using (PrincipalContext pc = new PrincipalContext(ContextType.Domain, domain))
                {
                    // Credentials are validated with Negotiate against the bare username, without
                    // the domain prefix.
                    if (!(pc.ValidateCredentials(username, model.Password, ContextOptions.Negotiate)))
                    {
                        _logger.LogTrace("{ns}.{method}: Domain login for {username} returned invalid password", nameof(AccountController), nameof(loginByDomain), model.Username);
                        return (await loginError(model, "invalid domain password", "InvalidCredentials"), null, identityProvider);
                    }
                    else if (UserPrincipal.FindByIdentity(pc, username) == null)
                    {
                        // A password that validates but a name that does not resolve to a
                        // directory user is still rejected.
                        _logger.LogTrace("{ns}.{method}: Domain login for {username} returned invalid user", nameof(AccountController), nameof(loginByDomain), model.Username);
                        return (await loginError(model, "invalid domain user", "InvalidCredentials"), null, identityProvider);
                    }
                }

                // The lookup uses the full "DOMAIN\name" string, so local accounts for domain
                // users must be stored under that exact form.
                user = await this._userManager.FindByNameAsync(model.Username);

                if (user == null)
                {
                    _logger.LogTrace("{ns}.{method}: user {name} not found", nameof(AccountController), nameof(loginByDomain), model.Username);
                    return (await loginError(model, "unknown user", "InvalidCredentials"), null, identityProvider);
                }
                else if (isMultiUserLoginUser(user))
                {
                    _logger.LogTrace("{ns}.{method}: user is multi user login target user", nameof(AccountController), nameof(loginByDomain), model.Username);
                    await setModelError(model.Username, "multi user login only", "MultiUserLoginOnly");
                    return (RedirectToAction("LoginWizard", new { returnUrl = model.ReturnUrl, userName = model.Username, error = "MultiUserLoginOnly" }), null, identityProvider);
                }

                // Domain logins use the Domain section's two-factor settings, which are separate
                // from the local ones.
                var tmp = await loginWithTwoFactor(_configService.AuthConfig?.Domain?.TwoFactor, model, user, identityProvider);
                if (tmp != null)
                {
                    return (tmp, user, identityProvider);
                }
            }
            catch (Exception e)
            {
                // Any exception, such as an unreachable domain, becomes the generic
                // invalid-credentials form, and the exception message is included in the failure
                // event text.
                _logger.LogError(e, "{ns}.{method}: Domain login for {username} failed", nameof(AccountController), nameof(loginByDomain), model.Username);
                return (await loginError(model, $"while validating domain user: {e.Message}", "InvalidCredentials"), user, null);
            }

            return (null, user, identityProvider);
        }

        /// <summary>
        /// Returns null when no second factor is needed, either because two-factor is not
        /// supported, not required, or the caller's IP is excluded. Otherwise it returns a redirect
        /// into the authenticator flow.
        /// </summary>
        private async Task<IActionResult> loginWithTwoFactor(TwoFactorAuthenticationConfig twoFactorConfig, LoginInputModel model, NorneniaUser user, string identityProvider)
        {
            // With a user store that lacks two-factor support, the whole check is skipped and
            // every login proceeds directly.
            if (!_userManager.SupportsUserTwoFactor)
            {
                return null;
            }

            var mfaEnabled = await _userManager.GetTwoFactorEnabledAsync(user);
            // A second factor is required when the user has enabled it personally or when the
            // provider's configuration turns it on for everyone.
            if (mfaEnabled || (twoFactorConfig?.Enabled ?? false))
            {
                // Proxy handling follows IdentityHostConfig.UseProxy, so behind a proxy the
                // forwarded headers decide the address instead of the socket peer.
                IPAddress remoteIpAddress = Common.Utils.IP.RemoteIpAddress.GetRemoteIp(_configService.IdentityHostConfig.UseProxy,
                    _logger, this._httpContextAccessor.HttpContext, this._forwardedHeadersOptions.Value);
                // An unknown address blocks the login with its own error instead of silently
                // skipping the IP exclusion test.
                if (remoteIpAddress == null)
                {
                    _logger.LogWarning("{ns}.{method} cannot figure out remote IP address!", nameof(AccountController), nameof(loginWithTwoFactor), remoteIpAddress);
                    return await loginError(model, "unknown remote ip", "InvalidRemoteIP");
                }

                _logger.LogDebug("{ns}.{method} remote IP address: {ip}", nameof(AccountController), nameof(loginWithTwoFactor), remoteIpAddress);
                // Addresses listed in ExcludeIPs or ExcludeIPRanges skip the second factor, and
                // the method returns null at its end.
                if (!_ipCheckService.Contains(remoteIpAddress, twoFactorConfig.ExcludeIPs, twoFactorConfig.ExcludeIPRanges))
                {
                    // Store the initial User ID in the HttpContext so that TOTP can happen.
                    // This schema is signed to prevent tampering.
                    // Create the claims needed for TOTP verification and issue a SignIn for it.
                    await HttpContext.SignInAsync(IdentityConstants.TwoFactorUserIdScheme, AuthenticatorController.StoreTwoFactorInfo(user.Id.Value.ToString(), identityProvider));
                    // Only a user who has both the flag and a stored TwoFactorKey goes to code
                    // entry. A flag without a key, or a key without the flag, leads to enrollment.
                    var userInfo = await this._adminRepository.GetUserLocalLoginInfoAsync(user.Id.Value);
                    if (mfaEnabled && !string.IsNullOrWhiteSpace(userInfo?.TwoFactorKey))
                    {
                        // mfa enabled and configured, send to login screen
                        return RedirectToAction("Login", "Authenticator", new { returnUrl = model.ReturnUrl, rememberMe = model.RememberLogin });
                    }

                    // mfa was not enabled or not configured, so set up a new entry and send the user off
                    // to config his MFA
                    await _userManager.SetTwoFactorEnabledAsync(user, false);
                    // The flag is cleared before enrollment, so until enrollment sets it again
                    // GetTwoFactorEnabledAsync reports false for this user.
                    return RedirectToAction("EnableAuthenticator", "Authenticator", new { returnUrl = model.ReturnUrl, rememberMe = model.RememberLogin });
                }
            }

            return null;
        }

        /// <summary>
        /// Returns true only when the MultiUser configuration is valid and lists this user's id
        /// among its target users. Any exception is logged and treated as false, which lets the
        /// login continue normally.
        /// </summary>
        private bool isMultiUserLoginUser(NorneniaUser user)
        {
            try
            {
                // check if target user or wizard user
                if (this._configService.AuthConfig.MultiUser.IsValid())
                {
                    // TargetUsers may be null, and the null-coalescing operator then yields false;
                    // ids are compared through the nullable Id's Value.
                    if ((this._configService.AuthConfig.MultiUser.TargetUsers?.Any(tUser => (tUser.User == user.Id.Value)) ?? false))
                    {
                        return true;    // must considered as "WizardUser"
                    }
                }

            }
            catch (Exception e)
            {
                this._logger.LogError(e, "{ns}.{method} Cannot check if {user} is multi user login user", nameof(AccountController), nameof(isMultiUserLoginUser), user.Name);

            }
            return false;
        }

        /// <summary>
        /// If the request already carries an application-scheme sign-in, the user named by that
        /// cookie's subject claim wins over the typed name. With a null context or no such claim,
        /// the typed name is looked up as a user name.
        /// </summary>
        private async Task<NorneniaUser> getTargetUser(HttpContext context, string userName)
        {
            // ensure the switcher user is set in the User Object
            if (context != null)
            {
                var auth = await context.AuthenticateAsync(IdentityConstants.ApplicationScheme);
                var imUserId = auth?.Principal?.Claims?.FirstOrDefault(c => c.Type == JwtClaimTypes.Subject)?.Value;
                if (!string.IsNullOrEmpty(imUserId))
                {
                    return await this._userManager.FindByIdAsync(imUserId);
                }
            }

            return await this._userManager.FindByNameAsync(userName);
        }

        private async Task<int[]> getWizardUsers(HttpContext context)
        {
            // Collects every "sub.multi" claim of the wizard cookie as an integer id. Without a
            // wizard cookie the result is an empty array, so the first wizard step counts zero
            // collected users.
            return (await context.AuthenticateAsync("idsrv.multi"))?.Principal?.Claims?.Where(c => c.Type == "sub.multi")?.Select(c => int.Parse(c.Value))?.ToArray() ?? Array.Empty<int>();
        }

        /// <summary>
        /// The configuration entry is matched by user id. A user that is not found gives a null id,
        /// no entry matches, and both parts of the tuple may come back null.
        /// </summary>
        private async Task<(NorneniaUser targetUser, MultiUserTargetUser targetUserConfig)> getTargetUserInfo(string targetUserString, HttpContext context = null)
        {
            var targetUser = await getTargetUser(context, targetUserString);
            var targetUserConfig = _configService.AuthConfig.MultiUser.TargetUsers.FirstOrDefault(config => config.User == targetUser?.Id.Value);

            return (targetUser, targetUserConfig);
        }

        /// <summary>
        /// Handle postback from multi user login workflow
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> LoginWizard(LoginWizardModel model, string button)
        {
            // Users who already passed earlier wizard steps are read from the wizard cookie on
            // every post; the form itself carries only the target and the current credentials.
            var wizardUsers = await getWizardUsers(HttpContext);
            ViewData["EnableDomainLogin"] = _configService.AuthConfig.Domain.Enabled;
            // The counter is one-based: with two users collected, the page shows step 3.
            ViewData["CurrentCount"] = wizardUsers.Length + 1;

            if (button == "cancel")
            {
                // Cancel always drops the collected users. With no target and no collected users
                // it returns to the normal login; otherwise the wizard restarts without a target.
                await HttpContext.SignOutAsync("idsrv.multi");

                if (string.IsNullOrWhiteSpace(model.TargetUser) && wizardUsers.Length == 0)
                {
                    return RedirectToAction("Login", new { returnUrl = model.ReturnUrl });
                }

                return RedirectToAction("LoginWizard", new { returnUrl = model.ReturnUrl, targetUser = string.Empty });
            }
            else
            {
                NorneniaUser targetUser = null;
                MultiUserTargetUser targetUserConfig = null;
                // The target is resolved again on every post, and its canonical stored name
                // replaces whatever was typed.
                if (!string.IsNullOrWhiteSpace(model?.TargetUser))
                {
                    (targetUser, targetUserConfig) = await getTargetUserInfo(model.TargetUser, HttpContext);

                    if (targetUser == null || targetUserConfig == null)
                    {
                        ModelState.AddModelError("TargetUser", getI18nErrorMessage("InvalidTargetUser"));
                        model.TargetUser = string.Empty;
                        // Tag helpers render values from ModelState before the model, so the
                        // cleared value must also be written there for the form to show it empty.
                        ModelState.SetModelValue("TargetUser", new ValueProviderResult(model.TargetUser, CultureInfo.InvariantCulture));
                        return View(model);
                    }

                    model.TargetUser = targetUser.Name;
                    ModelState.SetModelValue("TargetUser", new ValueProviderResult(model.TargetUser, CultureInfo.InvariantCulture));
                }

                if (ModelState.IsValid && !string.IsNullOrWhiteSpace(model.Username))
                {
                    _logger.LogTrace("{ns}.{method}: login requested by {username}", nameof(AccountController), nameof(LoginWizard), model.Username);
                    // RequiredLoginCount comes from the target's configuration entry and is shown
                    // next to CurrentCount on the form.
                    ViewData["RequiredCount"] = targetUserConfig.RequiredLoginCount;
                    IActionResult result = null;
                    NorneniaUser user = null;
                    // Uses the same username routing as the normal login; the provider name each
                    // helper returns is discarded because the final sign-in uses "idsrv.multi".
                    if (model.Username.Contains("@") && this._userManager.SupportsUserPassword && _configService.AuthConfig.Local.Enabled)
                    {
                        (result, user, _) = await loginByEmail(model);
                    }
                    else if (model.Username.Contains("\\") && _configService.AuthConfig.Domain.Enabled)
                    {
                        (result, user, _) = await loginByDomain(model);
                    }

                    // Whatever view or redirect the helper built is discarded. Only the ModelState
                    // errors it added appear on the redisplayed wizard form.
                    if (result != null)
                    {
                        // we got an error
                        return View(model);
                    }
                    else if (user == null)
                    {
                        _logger.LogTrace("{ns}.{method}: no EMail, Domain nor Password - cannot login {username}", nameof(AccountController), nameof(LoginWizard), model.Username);
                        await setModelError(model.Username, "invalid login", "InvalidCredentials");
                        return View(model);
                    }
                    // reset AccessFailedCount and LockOutEnabled on login
                    await this._userManager.ResetAccessFailedCountAsync(user);
                    // Each wizard participant gets the same counter reset and lockout switch-off
                    // as a normal successful login.
                    await this._userManager.SetLockoutEnabledAsync(user, false); // don't lockout remote users

                    // The same account cannot count twice toward the required number of logins.
                    if (wizardUsers.Any(loggedInUserId => loggedInUserId == user.Id.Value))
                    {
                        _logger.LogTrace("{ns}.{method}: {username} already logged in", nameof(AccountController), nameof(LoginWizard), model.Username);
                        ModelState.AddModelError("Username", getI18nErrorMessage("AlreadyLoggedIn"));
                        model.Username = string.Empty;
                        ModelState.SetModelValue("Username", new ValueProviderResult(model.Username, CultureInfo.InvariantCulture));
                        return View(model);
                    }

                    // check that wizard user is in at least one of targetUserConfig.Groups
                    if (!(await this._adminRepository.IsUserInGroupsAsync(user.Id.Value, targetUserConfig.Groups)))
                    {
                        // A participant outside all of the target's configured groups is rejected
                        // and the username field is cleared for another attempt.
                        _logger.LogTrace("{ns}.{method}: {username} is not in groups of {targetUser}", nameof(AccountController), nameof(LoginWizard), model.Username, targetUser.Name);
                        ModelState.AddModelError("Username", getI18nErrorMessage("NotInGroups"));
                        model.Username = string.Empty;
                        ModelState.SetModelValue("Username", new ValueProviderResult(model.Username, CultureInfo.InvariantCulture));
                        return View(model);
                    }

                    // A new array that includes the current user is built here. The distinct-group
                    // check and the count comparison both see this user, but the cookie is not
                    // rewritten until the count test below.
                    wizardUsers = wizardUsers.Append(user.Id.Value).ToArray();
                    if (targetUserConfig.DistinctGroup)
                    {
                        // With DistinctGroup set, the collected users must between them cover
                        // different groups; a participant whose groups are already satisfied is
                        // refused.
                        if (!(await this._adminRepository.IsUserGroupDistinctAsync(wizardUsers, targetUserConfig.Groups)))
                        {
                            _logger.LogTrace("{ns}.{method}: Not distinct! All Groups of {username} are already satisfied for {targetUser}", nameof(AccountController), nameof(LoginWizard), model.Username, targetUser.Name);
                            ModelState.AddModelError("Username", getI18nErrorMessage("GroupsNotDistinct"));
                            model.Username = string.Empty;
                            ModelState.SetModelValue("Username", new ValueProviderResult(model.Username, CultureInfo.InvariantCulture));
                            return View(model);
                        }
                    }

                    // Example: RequiredLoginCount is 3. After the second participant, the array
                    // length is 2, which is less than 3, so the cookie is reissued and step 3 is
                    // shown. After the third, the length is 3 and the target is signed in.
                    if (wizardUsers.Length < targetUserConfig.RequiredLoginCount)
                    {
                        // do not login on IdentityServer; do only login on wizard as current user
                        await HttpContext.SignOutAsync("idsrv.multi");
                        var identity = new ClaimsIdentity("idsrv.multi");
                        // "sub" records the target user, so getTargetUser finds the target from a
                        // cookie subject when one is present.
                        identity.AddClaim(new System.Security.Claims.Claim("sub", targetUser.Id.Value.ToString()));
                        foreach (var userId in wizardUsers)
                        {
                            identity.AddClaim(new System.Security.Claims.Claim("sub.multi", userId.ToString()));
                        }
                        await HttpContext.SignInAsync("idsrv.multi", new ClaimsPrincipal(identity), new AuthenticationProperties());

                        // Clearing ModelState stops the posted username and password from
                        // reappearing in the fresh form for the next participant.
                        ModelState.Clear();
                        ViewData["CurrentCount"] = wizardUsers.Length + 1;
                        return View(new LoginWizardModel()
                        {
                            TargetUser = targetUser.Name,
                            Username = string.Empty,
                            ReturnUrl = model.ReturnUrl
                        });

                    }

                    // do login on IdentityServer as target user
                    await this._userManager.ResetAccessFailedCountAsync(targetUser);
                    await this._userManager.SetLockoutEnabledAsync(targetUser, false); // don't lockout remote users
                    // The wizard cookie is dropped before the real sign-in, so a later wizard
                    // visit starts with an empty list.
                    await HttpContext.SignOutAsync("idsrv.multi");
                    var extraClaims = new List<Claim>();
                    foreach (var userId in wizardUsers)
                    {
                        extraClaims.Add(new Claim("sub.multi", userId.ToString()));
                    }
                    // The ids of every participant travel as "sub.multi" claims in the target's
                    // session, with "idsrv.multi" as the provider and "pwd.multi" as the method.
                    await this.loginService.Login(targetUser, false, "idsrv.multi", "pwd.multi", extraClaims, new AuthenticationProperties(), null);

                    if (_interaction.IsValidReturnUrl(model.ReturnUrl) || Url.IsLocalUrl(model.ReturnUrl))
                    {
                        return Redirect(model.ReturnUrl);
                    }

                    return Redirect("~/");
                }

                // something went wrong, show form with error
                return View(model);
            }
        }

        /// <summary>
        /// Entry point into the multi user login workflow
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> LoginWizard(string returnUrl, string targetUser, string error)
        {
            // Every GET restarts the wizard by discarding any participants collected earlier.
            await HttpContext.SignOutAsync("idsrv.multi");

            // build a model so we know what to show on the login page
            if (!string.IsNullOrWhiteSpace(error))
            {
                // Error codes arrive from redirects such as the multi-user-only rejection and are
                // shown as a localized page-level message.
                ModelState.AddModelError(string.Empty, getI18nErrorMessage(error));
            }

            if (!string.IsNullOrWhiteSpace(targetUser))
            {
                // No HttpContext is passed, so the target is looked up purely by the name in the
                // query string.
                var (TargetUserInfo, targetUserConfig) = await getTargetUserInfo(targetUser);
                if (TargetUserInfo == null || targetUserConfig == null)
                {
                    ModelState.AddModelError("TargetUser", getI18nErrorMessage("InvalidTargetUser"));
                    targetUser = string.Empty;
                    ModelState.SetModelValue("TargetUser", new ValueProviderResult(targetUser, CultureInfo.InvariantCulture));
                }
                else
                {
                    // On success the canonical stored name replaces the query value, and the
                    // required count is exposed to the view.
                    ViewData["RequiredCount"] = targetUserConfig?.RequiredLoginCount;
                    targetUser = TargetUserInfo.Name;
                }
            }
            // A fresh wizard always starts at step 1, matching the cleared cookie above.
            ViewData["CurrentCount"] = 1;
            ViewData["EnableDomainLogin"] = _configService.AuthConfig.Domain.Enabled;
            var vm = new LoginWizardModel()
            {
                TargetUser = targetUser,
                ReturnUrl = returnUrl,
            };

            return View(vm);
        }

        /// <summary>
        /// initiate roundtrip to external authentication provider
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> ExternalLogin(string provider, string returnUrl, string userName = null)
        {
            // These items travel through the authentication roundtrip; ExternalLoginCallback reads
            // "returnUrl" and "scheme" back from them.
            var props = new AuthenticationProperties
            {
                RedirectUri = Url.Action("ExternalLoginCallback"),
                Items =
                { 
                    { "returnUrl", returnUrl },
                    { "scheme", provider }, 
                    { "userName", userName ?? string.Empty },
                }
            };

            // "Windows" is authenticated in-process, "idsrv.multi" goes to the wizard page, and
            // every other value is treated as the name of a registered authentication scheme to
            // challenge.
            switch (provider)
            {
                case "Windows":
                    return await this.loginByWindowsIntegrated(props);
                case "idsrv.multi":
                    return RedirectToAction("LoginWizard", new { returnUrl = returnUrl, userName = userName ?? string.Empty });
                default:
                    // start challenge and roundtrip the return URL and scheme 
                    return Challenge(props, provider);
            }
        }

        /// <summary>
        /// On success it writes an external-cookie sign-in and redirects to ExternalLoginCallback,
        /// so Windows users finish on the same path as other external providers.
        /// </summary>
        private async Task<IActionResult> loginByWindowsIntegrated(AuthenticationProperties props)
        {
            try
            {
                string identityProvider = "Windows";
                // If the browser has not yet sent Windows credentials, this fails. The method then
                // falls through to the Challenge at the end, which starts the negotiate handshake,
                // and the browser repeats the request.
                var windowsPrincipalResult = await HttpContext.AuthenticateAsync(identityProvider);
                if (windowsPrincipalResult?.Succeeded == true)
                {
                    var p = windowsPrincipalResult?.Principal;
                    // Only a WindowsPrincipal is accepted; any other principal type also ends in a
                    // new challenge.
                    if (p is WindowsPrincipal wp)
                    {
#pragma warning disable CA1416  //(auth) Validate platform compatibility
                        // The local account must be stored under the Windows identity name, which
                        // is in "DOMAIN\name" form.
                        var user = await this._userManager.FindByNameAsync(wp.Identity.Name);
#pragma warning restore CA1416  //(auth) Validate platform compatibility
                        if (user != null)
                        {
                            string returnUrl = null;
                            props.Items.TryGetValue("returnUrl", out returnUrl);
                            if (isMultiUserLoginUser(user))
                            {
                                _logger.LogTrace("{ns}.{method}: user is multi user login target user", nameof(AccountController), nameof(loginByWindowsIntegrated), wp.Identity.Name);
                                return RedirectToAction("LoginWizard", new { returnUrl = returnUrl, userName = wp.Identity.Name, error = "MultiUserLoginOnly" });
                            }
                            // Windows logins use their own two-factor section; the input model is
                            // built only to carry the return URL into the redirect.
                            var twoFactorResult = await loginWithTwoFactor(_configService.AuthConfig?.Windows?.TwoFactor, new LoginInputModel() { RememberLogin = false, ReturnUrl = returnUrl }, user, identityProvider);
                            if (twoFactorResult != null)
                            {
                                return twoFactorResult;
                            }

                            // The success event and the language cookie are issued here because
                            // this path signs in to the external cookie instead of calling
                            // LoginService.Login.
                            await this.loginService.RaiseUserLoginSuccessEvent(user, null, null);
                            this.loginService.SetUserLanguageCookie(user.Language);
                            ClaimsIdentity claimsIdentity = new ClaimsIdentity("Windows");
                            // findUserFromExternalProvider reads the subject claim for the
                            // "Windows" scheme, so this claim carries the identity through the
                            // callback.
                            claimsIdentity.AddClaim(new System.Security.Claims.Claim("sub", wp.Identity.Name));
                            if (AccountOptions.IncludeWindowsGroups)
                            {
#pragma warning disable CA1416  //(auth) Validate platform compatibility
                                var wi = wp.Identity as WindowsIdentity;
                                // Group SIDs are translated to account names, and each group
                                // becomes a "role" claim on the external identity.
                                var wclaims = wi.Groups.Translate(typeof(NTAccount)).Select(x => new System.Security.Claims.Claim("role", x.Value));
#pragma warning restore CA1416  //(auth) Validate platform compatibility
                                claimsIdentity.AddClaims(wclaims);
                            }

                            // props carries "scheme" set to "Windows" and the return URL.
                            // RedirectUri points at ExternalLoginCallback, which consumes this
                            // cookie.
                            await this.HttpContext.SignInAsync("idsrv.external", new ClaimsPrincipal(claimsIdentity), props);
                            return Redirect(props.RedirectUri);
                        }
                        else
                        {
                            // An unknown user is reported by storing the name in TempData and
                            // throwing, so that the catch below handles both the event and the
                            // redirect.
                            TempData["providerUserId"] = wp.Identity.Name;

                            throw new ApplicationException("User not found");
                        }
                    }
                }

                _logger.LogWarning("{ns}.{method} No Windows Principal received; challenge", nameof(AccountController), nameof(loginByWindowsIntegrated));
                // Reached when authentication did not succeed or the principal was not a
                // WindowsPrincipal.
                return Challenge("Windows");
            }
            catch (ApplicationException e)
            {
                _logger.LogError(e, "{ns}.{method}: Windows login failed", nameof(AccountController), nameof(loginByWindowsIntegrated));
                // The failure event uses the name stored in TempData; the redirected Login GET
                // then shows the unknown-user error and removes the key.
                await this._events.RaiseAsync(new UserLoginFailureEvent(TempData["providerUserId"].ToString(), e.Message));
                // The redirect carries props.RedirectUri, which is the callback address, as the
                // return URL.
                return RedirectToAction("Login", new { returnUrl = props.RedirectUri });
            }
        }

        /// <summary>
        /// Post processing of external authentication
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> ExternalLoginCallback()
        {
            // read external identity from the temporary cookie
            var result = await HttpContext.AuthenticateAsync(IdentityServerConstants.ExternalCookieAuthenticationScheme);
            // Without the temporary external cookie there is nothing to match, so the request
            // fails with an exception instead of a view.
            if (result?.Succeeded != true)
            {
                throw new Exception("External authentication error");
            }

            // lookup our user and external provider info
            var (user, provider, providerUserId, claims) = await findUserFromExternalProvider(result);

            if (user == null)
            {
                // Login GET reads this key and shows the unknown-user error for the external name.
                TempData["providerUserId"] = providerUserId;
                await _events.RaiseAsync(new UserLoginFailureEvent(providerUserId, "unknown user"));
                return RedirectToAction("Login", new { returnUrl = result.Properties.Items["returnUrl"] });
            }

            var additionalClaims = new List<Claim>();

            // if the external system sent a session id claim, copy it over
            var sid = claims.FirstOrDefault(x => x.Type == JwtClaimTypes.SessionId);
            if (sid != null)
            {
                additionalClaims.Add(new System.Security.Claims.Claim(JwtClaimTypes.SessionId, sid.Value));
            }

            AuthenticationProperties localSignInProps = new AuthenticationProperties();
            // The local session expires together with the external ticket.
            localSignInProps.ExpiresUtc = result.Ticket.Properties.ExpiresUtc;

            // if the external provider issued an id_token, we'll keep it for signout
            string id_token = result.Properties.GetTokenValue("id_token");
            if (id_token != null)
            {
                localSignInProps.StoreTokens(new[] { new AuthenticationToken { Name = "id_token", Value = id_token } });
            }

            // No authentication method is passed; the provider's scheme and its unique user id are
            // recorded instead.
            await loginService.Login(user, false, provider, null, additionalClaims, localSignInProps, providerUserId);

            // delete temporary cookie used during external authentication
            await HttpContext.SignOutAsync(IdentityServerConstants.ExternalCookieAuthenticationScheme);

            // validate return URL and redirect back to authorization endpoint or a local page
            var returnUrl = result.Properties.Items["returnUrl"];
            // The same return-URL rule as the form login: IdentityServer-known or local, otherwise
            // the site root.
            if (_interaction.IsValidReturnUrl(returnUrl) || Url.IsLocalUrl(returnUrl))
            {
                return Redirect(returnUrl);
            }

            return Redirect("~/");
        }

        /// <summary>
        /// Picks one claim per provider as the external user's unique id and resolves the local
        /// account linked to that provider and id.
        /// </summary>
        private async Task<(NorneniaUser user, string provider, string providerUserId, IEnumerable<System.Security.Claims.Claim> claims)>
            findUserFromExternalProvider(AuthenticateResult result)
        {
            // "scheme" was put into the properties by ExternalLogin or by the Windows path; a
            // missing entry makes this indexer throw.
            var provider = result.Properties.Items["scheme"];

            // read external identity from the temporary cookie
            var externalUser = result.Principal;

            // lookup our user and external provider info
            // try to determine the unique id of the external user (issued by the provider)
            // the most common claim type for that are the sub claim and the NameIdentifier
            // depending on the external provider, some other claim type might be used
            var claims = externalUser.Claims.ToList();

            System.Security.Claims.Claim uniqueClaim = null;
            // Windows uses the subject claim, Salesforce its e-mail claim, Azure the Name claim,
            // and every other provider the Email claim.
            if (provider.Equals("Windows"))
            {
                uniqueClaim = claims.FirstOrDefault(x => x.Type == JwtClaimTypes.Subject);
            }
            else if (provider.Equals("Salesforce"))
            {
                uniqueClaim = claims.FirstOrDefault(x => x.Type == "urn:salesforce:email");
            }
            else if (provider.Equals("Azure"))
            {
                uniqueClaim = claims.FirstOrDefault(x => x.Type == ClaimTypes.Name);
            }
            else
            {
                uniqueClaim = claims.FirstOrDefault(x => x.Type == ClaimTypes.Email);
            }

            if (uniqueClaim == null)
            {
                // A provider response without the expected claim aborts the callback with an
                // exception.
                throw new ArgumentException("Unknown user!");
            }

            // The unique claim is removed from the returned list, so the remaining claims do not
            // repeat the id.
            claims.Remove(uniqueClaim);
            string providerUserId = uniqueClaim.Value;

            // Only accounts with a stored external login for this exact provider name and id are
            // found; matching by e-mail alone does not happen.
            var user = await this._userManager.FindByLoginAsync(provider, providerUserId);
            return (user, provider, providerUserId, claims);
        }

        /// <summary>
        /// Show lockout page
        /// </summary>
        [HttpGet]
        [AllowAnonymous]
        public IActionResult Lockout()
        {
            return View();
        }


        /// <summary>
        /// Show logout page
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> Logout(string logoutId)
        {
            // build a model so the logout page knows what to display
            var vm = await accountService.BuildLogoutViewModelAsync(logoutId);

            // When IdentityServer reports the logout request as properly authenticated, no prompt
            // is shown and the POST handler runs directly.
            if (!vm.ShowLogoutPrompt)
            {
                // if the request for logout was properly authenticated from IdentityServer, then
                // we don't need to show the prompt and can just log the user out directly.
                return await Logout(vm);
            }

            return View(vm);
        }

        /// <summary>
        /// Handle logout page postback
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> Logout(LogoutInputModel model)
        {
            // build a model so the logged out page knows what to display
            var vm = await accountService.BuildLoggedOutViewModelAsync(model.LogoutId);

            // The principal is captured before the cookie is removed, so the logout event can
            // still report its subject and display name.
            var user = HttpContext.User;
            if (user?.Identity.IsAuthenticated ?? false)
            {
                // delete local authentication cookie
                await HttpContext.SignOutAsync();

                // raise the logout event
                await _events.RaiseAsync(new UserLogoutSuccessEvent(user.GetSubjectId(), user.GetDisplayName()));
            }

            // check if we need to trigger sign-out at an upstream identity provider
            if (vm.TriggerExternalSignout)
            {
                // build a return URL so the upstream provider will redirect back
                // to us after the user has logged out. this allows us to then
                // complete our single sign-out processing.
                string url = Url.Action("Logout", new { logoutId = vm.LogoutId });

                // this triggers a redirect to the external provider for sign-out
                return SignOut(new AuthenticationProperties { RedirectUri = url }, vm.ExternalAuthenticationScheme);
            }

            // Without an upstream sign-out, the logged-out page is shown directly.
            return View("LoggedOut", vm);
        }

        #region Utilities

        [HttpGet]
        [AllowAnonymous]
        [FormatRegisterResponse]
        public async Task<IActionResult> Register([FromQuery] int userId, [FromQuery] bool sendMail=true, [FromQuery] string culture = null)
        {
            var response = new RegisterResponseDTO() { UserId = userId };
            this._logger.LogInformation($"Register userId={userId}, sendMail={sendMail}");

            try
            {
                // The route's integer id is converted to a string because UserManager looks up
                // users by string id.
                var user = await _userManager.FindByIdAsync(userId.ToString());
                if (user == null)
                {
                    throw new RegistrationFailedException($"User with id {userId} does not exist");
                }

                // only create confirmation email link
                if (!(await this._userManager.IsEmailConfirmedAsync(user)))
                {
                    // Identity's default data-protection token provider embeds the security stamp
                    // in its tokens, so renewing the stamp first invalidates confirmation links
                    // issued earlier.
                    await this._userManager.UpdateSecurityStampAsync(user);
                    var code = await this._userManager.GenerateEmailConfirmationTokenAsync(user);

                    // The link uses the scheme of the current request, so it matches how the
                    // caller reached this host.
                    response.RegistrationUrl = Url.EmailConfirmationLink(user.Id.Value.ToString(),
                        code, Request.Scheme);
                    this._logger.LogInformation($"Created Registration Url for User {userId}");
                }
                else
                {
                    // An already confirmed user gets no new link and the request fails.
                    throw new RegistrationFailedException($"Error: User {userId} is already confirmed");
                }

                if (sendMail)
                {
                    try
                    {
                        // Missing contact settings are passed as empty strings; culture selects
                        // the mail language and may be null.
                        await this._adminRepository.SendRegistrationMail(user, response.RegistrationUrl, this.HttpContext.Request.Host.Host, 
                            _configService?.GeneralConfig?.LocalContactInfo?.Url ?? "", 
                            _configService?.GeneralConfig?.LocalContactInfo?.Email ?? "",
                            _configService?.GeneralConfig?.LocalContactInfo?.Text ?? "", 
                            culture);
                        this._logger.LogInformation($"Succesfully sent RegisterMail to User {userId}");
                    }
                    catch (Exception e)
                    {
                        // A mail failure is wrapped with the code "RegistrationMailNotSent", which
                        // is localized into the response's ErrorCode below.
                        throw new RegistrationFailedException($"Error: Cannot send Registration Email to User {userId}", "RegistrationMailNotSent", e);
                    }
                }

                response.Success = true;
                return Ok(response);
            }
            catch (RegistrationFailedException e)
            {
                this._logger.LogError(e, e.Message);

                response.Success = false;
                // The exception's code is run through the same "Error_" localization the login
                // views use.
                response.ErrorCode = getI18nErrorMessage(e.Code);

                return BadRequest(response);
            }
        }

        /// <summary>
        /// Builds an HTML fragment from the configured contact e-mail and URL. Example: an e-mail
        /// value with an empty URL yields a single mailto link for the first placeholder and an
        /// empty string for the second. The result is empty when there is no contact info or both
        /// values are null.
        /// </summary>
        private string getLocalContactInfo()
        {
            if ((this._configService.GeneralConfig.LocalContactInfo == null) ||
                ((this._configService.GeneralConfig.LocalContactInfo.Email == null) &&
                (this._configService.GeneralConfig.LocalContactInfo.Url == null)))
            {
                return string.Empty;
            }
            else
            {
                var email = string.IsNullOrWhiteSpace(this._configService.GeneralConfig.LocalContactInfo.Email) ? string.Empty :
                    string.Format("<br/><a href=\"mailto:{0}\">{0}</a>", this._configService.GeneralConfig.LocalContactInfo.Email);
                var url = string.IsNullOrWhiteSpace(this._configService.GeneralConfig.LocalContactInfo.Url) ? string.Empty :
                    string.Format("<br/><a href=\"{0}\">{0}</a>", this._configService.GeneralConfig.LocalContactInfo.Url);
                return string.Format(this._localizer["LocalContactMailInfo"], email, url);
            }
        }

        [HttpGet]
        [AllowAnonymous]
        [FormatRegisterResponse]
        public async Task<IActionResult> ConfirmEmail([FromQuery] int userId=-1, [FromQuery] string code=null)
        {
            // -1 and null are the defaults for missing query values; either one sends the visitor
            // home without any lookup.
            if ((userId == -1) || (code == null))
            {
                return RedirectToAction("Index", "Home");
            }
            var user = await this._userManager.FindByIdAsync(userId.ToString());
            if (user == null)
            {
                _logger.LogError($"Unable to load user with ID '{userId}'.");
                return RedirectToAction("Index", "Home");
            }
            // The token must match the one issued by Register; a token invalidated by a later
            // stamp renewal fails here.
            var result = await _userManager.ConfirmEmailAsync(user, code);
            if (result.Succeeded)
            {
                // After confirmation the stamp is renewed and a reset token is issued, so a new
                // user lands directly on password entry with isNewUser set.
                await this._userManager.UpdateSecurityStampAsync(user);
                var resetPasswordToken = await this._userManager.GeneratePasswordResetTokenAsync(user);

                return RedirectToAction("ResetPassword", new { code = resetPasswordToken, isNewUser = true });
            }
            else
            {
                foreach (var error in result.Errors)
                {
                    this._logger.LogError("Unable to confirm E-Mail: {Description} ({Code})", error.Description, error.Code);
                }
                // On failure, Register runs with mailing on and no culture, so a fresh
                // confirmation link is generated and sent, and its response is returned instead of
                // a page.
                return await Register(userId);
            }
        }

        [HttpGet]
        [AllowAnonymous]
        public IActionResult ForgotPassword()
        {
            return View();
        }

        [HttpPost]
        [AllowAnonymous]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> ForgotPassword(ForgotPasswordViewModel model, string button)
        {
            if (button == "cancel")
            {
                // Cancel returns to the login form without validating the model.
                return RedirectToAction("Login");
            }

            if (ModelState.IsValid)
            {
                var user = await this._userManager.FindByEmailAsync(model.Email);
                // Unknown and unconfirmed addresses get the same confirmation page as a real
                // request, so the response does not reveal which addresses exist.
                if ((user == null) || (!(await _userManager.IsEmailConfirmedAsync(user))))
                {
                    // Don't reveal that the user does not exist or is not confirmed
                    return RedirectToAction(nameof(ForgotPasswordConfirmation));
                }

                // Renewing the stamp before issuing the token invalidates reset links sent
                // earlier, under the default token provider.
                await this._userManager.UpdateSecurityStampAsync(user);
                var code = await this._userManager.GeneratePasswordResetTokenAsync(user);
                var callbackUrl = Url.ResetPasswordCallbackLink(user.Id.Value.ToString(), code, Request.Scheme);
                // The reset link is mailed along with the request's host name and the configured
                // contact values, with missing contact values sent as empty strings.
                await this._adminRepository.SendForgotPasswordMail(user, callbackUrl, HttpContext.Request.Host.Host,
                    _configService?.GeneralConfig?.LocalContactInfo?.Url ?? "",
                    _configService?.GeneralConfig?.LocalContactInfo?.Email ?? "",
                    _configService?.GeneralConfig?.LocalContactInfo?.Text ?? "");
                return RedirectToAction(nameof(ForgotPasswordConfirmation));
            }
            return View(model);
        }

        [HttpGet]
        [AllowAnonymous]
        public IActionResult ForgotPasswordConfirmation()
        {
            return View();
        }

        [HttpGet]
        [AllowAnonymous]
        public IActionResult ResetPassword(string code = null, bool isNewUser = false)
        {
            // Without a code there is nothing to validate, so the request fails instead of showing
            // an empty form.
            if (code == null)
            {
                throw new ApplicationException("A code must be supplied for password reset.");
            }
            var model = new ResetPasswordViewModel { Code = code, IsNewUser = isNewUser };
            return View(model);
        }

        /// <summary>
        /// Signs a user in after a password change, but lets the local two-factor rule intercept
        /// first. When no second factor is needed, actionResult is returned, or the site root when
        /// it is null.
        /// </summary>
        private async Task<IActionResult> loginLocalUserWith2FA(NorneniaUser user, IActionResult actionResult = null)
        {
            var twoFactorResult = await loginWithTwoFactor(_configService.AuthConfig?.Local?.TwoFactor, new LoginInputModel() { RememberLogin = false, ReturnUrl = null }, user, "Local");
            if (twoFactorResult != null)
            {
                return twoFactorResult;
            }

            // Provider, method and extra claims are all null here, unlike the "Local"/"pwd" values
            // used by the form login.
            await loginService.Login(user, false, null, null, null, null, null);
            return actionResult ?? Redirect("~/");
        }

        /// <summary>
        /// Returns null when no set-password redirect URL is configured, and callers then use their
        /// own fallback. Example: key "ResetPassword" reads the resources "ResetPasswordTitle",
        /// "ResetPasswordSubtitle" and "ResetPasswordCta".
        /// </summary>
        private IActionResult getSetPasswortActionResult(string key="ChangePassword")
        {
            if (string.IsNullOrEmpty(this._configService.AuthConfig?.SetPasswordRedirectUrl))
            {
                return null;
            }
            var m = new RedirectViewModel()
            {
                Title = this._localizer[key + "Title"],
                Subtitle = this._localizer[key + "Subtitle"],
                Cta = this._localizer[key + "Cta"],
                RedirectUrl = this._configService.AuthConfig.SetPasswordRedirectUrl,
                AutomaticRedirect = this._configService.AuthConfig.AutomaticRedirectAfterSetPassword
            };
            return View("Redirect", m);
        }

        [HttpPost]
        [AllowAnonymous]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> ResetPassword(ResetPasswordViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return View(model);
            }

            // The user is found by the e-mail typed into the form, not by an id carried in the
            // link.
            var user = await this._userManager.FindByEmailAsync(model.Email);
            if (user == null)
            {
                _logger.LogWarning("NorneniaUser to reset password does not exists, silent fail and redirect to Home");
                // An unknown e-mail is not reported on the page; the visitor is simply sent home.
                return Redirect("~/");
            }

            // A wrong or expired code, or a password that violates the policy, returns errors that
            // addErrors localizes.
            var result = await _userManager.ResetPasswordAsync(user, model.Code, model.Password);
            if (result.Succeeded)
            {
                _logger.LogInformation("NorneniaUser reset their password successfully.");
                // A successful reset signs the user in directly, subject to the two-factor rule.
                return await loginLocalUserWith2FA(user, getSetPasswortActionResult("ResetPassword"));
            }
            addErrors(result);
            return View(model);
        }

        [HttpGet]
        public async Task<IActionResult> ChangePassword(bool asModal=false)
        {
            var user = await getCurrentUserAsync();
            if (user == null)
            {
                // An anonymous user can reach the login only in modal mode with ForceLogin on;
                // every other anonymous request fails with an exception.
                if (this._configService.AuthConfig.ForceLogin & asModal)
                {
                    var vm = await accountService.BuildLoginViewModelAsync("~/Account/ChangePassword?asModal=true");
                    return RedirectToAction("Login", vm);
                }
                else
                {
                    throw new ApplicationException($"Unable to load user with ID '{_userManager.GetUserId(User)}'.");
                }
            }

            // Accounts without a password cannot change one, so they are sent to SetPassword
            // instead.
            if (!(await _userManager.HasPasswordAsync(user)))
            {
                return RedirectToAction("SetPassword");
            }

            var model = new ChangePasswordViewModel { 
                StatusMessage = StatusMessage,
                AsModal = asModal
            };
            return View(model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> ChangePassword(ChangePasswordViewModel model, string button)
        {
            if (button == "cancel")
            {
                // Cancel closes the modal when the form was opened as one, and otherwise goes
                // home.
                return model.AsModal ? closeModal() : Redirect("~/");
            }
            if (!ModelState.IsValid)
            {
                return View(model);
            }

            var user = await getCurrentUserAsync();
            if (user == null)
            {
                throw new ApplicationException($"Unable to load user with ID '{_userManager.GetUserId(User)}'.");
            }
            // Identity checks the old password and the policy for the new one; a failure shows
            // each error on the form.
            var changePasswordResult = await _userManager.ChangePasswordAsync(user, model.OldPassword, model.NewPassword);
            if (!changePasswordResult.Succeeded)
            {
                addErrors(changePasswordResult);
                return View(model);
            }

            _logger.LogInformation("NorneniaUser changed their password successfully.");

            // In modal mode the result is the close-modal view; otherwise it is the configured
            // redirect page, or the site root when none is configured.
            return await loginLocalUserWith2FA(user, actionResult: model.AsModal ? closeModal() : getSetPasswortActionResult("ChangePassword"));
        }

        [HttpGet]
        public async Task<IActionResult> SetPassword()
        {
            var user = await getCurrentUserAsync();
            if (user == null)
            {
                throw new ApplicationException($"Unable to load user with ID '{_userManager.GetUserId(User)}'.");
            }

            // Users who already have a password are sent to ChangePassword, because
            // AddPasswordAsync is only meant for accounts without one.
            if (await _userManager.HasPasswordAsync(user))
            {
                return RedirectToAction("ChangePassword");
            }

            var model = new SetPasswordViewModel { StatusMessage = StatusMessage };
            return View(model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> SetPassword(SetPasswordViewModel model)
        {
            if (!ModelState.IsValid)
            {
                return View(model);
            }
            var user = await getCurrentUserAsync();
            if (user == null)
            {
                throw new ApplicationException($"Unable to load user with ID '{_userManager.GetUserId(User)}'.");
            }

            // The new password is added to the account; policy violations come back as
            // IdentityResult errors.
            var addPasswordResult = await _userManager.AddPasswordAsync(user, model.NewPassword);
            if (!addPasswordResult.Succeeded)
            {
                addErrors(addPasswordResult);
                return View(model);
            }

            // As with a reset, the user is signed in again through the two-factor-aware helper
            // after the password is added.
            return await loginLocalUserWith2FA(user, getSetPasswortActionResult("SetPassword"));
        }

        /// <summary>
        /// show error in login/wizard view and raise event
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="error">used for event</param>
        /// <param name="locError">used for view (lozalizer/code)</param>
        /// <returns></returns>
        private async Task setModelError(string userName, string error, string locError)
        {
            await _events.RaiseAsync(new UserLoginFailureEvent(userName, error));
            // With the standard localizer a missing resource yields its key name rather than null,
            // so the raw error text is used only when the lookup itself returns null.
            this.ModelState.AddModelError(string.Empty, getI18nErrorMessage(locError) ?? error);

        }

        /// <summary>
        // show error in login view and raise event
        /// </summary>
        /// <param name="model"></param>
        /// <param name="error">used for event</param>
        /// <param name="locError">used for view (lozalizer/code)</param>
        /// <returns></returns>
        private async Task<ViewResult> loginError(LoginInputModel model, string error, string locError)
        {
            // something went wrong, show form with error
            await setModelError(model.Username, error, locError);
            // The model is rebuilt from the posted input, so the username and the provider choices
            // survive on the redisplayed form.
            var vm = await accountService.BuildLoginViewModelAsync(model);
            return View(vm);
        }

        private IActionResult closeModal()
        {
            return View("CloseModal");
        }

        private Task<NorneniaUser> getCurrentUserAsync()
        {
            // The user is resolved from the current principal's id claim; an anonymous request
            // yields null.
            return _userManager.GetUserAsync(User);
        }

        private void addErrors(IdentityResult result)
        {
            // Each Identity error code is localized through the "Error_" key convention, and its
            // English description is not shown.
            foreach (var error in result.Errors)
            {
                ModelState.AddModelError(string.Empty, getI18nErrorMessage(error.Code));
            }
        }

        private string getI18nErrorMessage(string code)
        {
            // Example: code "PasswordTooShort" reads "Error_PasswordTooShort", and with
            // RequiredLength 8 the value 8 is inserted into that message's placeholder; every
            // other code is returned as localized.
            string errorCode = _localizer["Error_" + code];
            if (code == "PasswordTooShort")
            {
                // PasswordTooShort message has argument
                return String.Format(errorCode, _configService.AuthConfig.Local.Password.RequiredLength);
            }
            else
            {
                return errorCode;
            }
        }

        /// <summary>
        /// Splits an account name.
        /// </summary>
        /// <param name="fullName">The full name.</param>
        /// <param name="name">The user name.</param>
        /// <param name="domain">The domain name.</param>
        /// <returns><c>True</c> upon success; otherwise <c>false</c>.</returns>
        private bool splitName(string fullName, out string name, out string domain)
        {
            // A backslash is tried first. For "CORP\alice", the domain is "CORP" and the name is
            // "alice". A name with two backslashes splits into three parts and falls through to
            // the "@" test.
            string[] splitUser = fullName.Split('\\');
            if (splitUser.Length == 2)
            {
                domain = splitUser[0];
                name = splitUser[1];
                return true;
            }

            // For "alice@corp", the domain is "corp" and the name is "alice". Only exactly one
            // separator counts as a match.
            splitUser = fullName.Split('@');
            if (splitUser.Length == 2)
            {
                domain = splitUser[1];
                name = splitUser[0];
                return true;
            }

            // Without a usable separator, both outputs equal the full input and false is returned.
            name = fullName;
            domain = name;
            return false;
        }

        #endregion
    }
}

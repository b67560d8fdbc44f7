/*
 * Builds the models of the login, logout and logged-out pages from IdentityServer's interaction
 * service, the registered authentication schemes, the current HTTP user and the auth settings of
 * IConfigService. The login model either sends the user straight to a provider named by the
 * authorization request or lists every scheme with a display name next to the configured local
 * login. The logout model decides whether to ask before signing out. The logged-out model carries
 * the client's post-logout data and the external scheme to sign out of, if there is one.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using IdentityServer4;
using IdentityServer4.Services;
using cyroRel.Web.Identity.Services;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;

// The account operations AccountController calls.
namespace cyroRel.Web.IdentityServer
{
    /// <summary>Builds the view models of the login and logout pages.</summary>
    public class AccountService
    {
        private readonly IIdentityServerInteractionService _interaction;
        private readonly IAuthenticationSchemeProvider _schemeProvider;
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly IConfigService _configService;

        public AccountService(
            IIdentityServerInteractionService interaction,
            IAuthenticationSchemeProvider schemeProvider,
            IHttpContextAccessor httpContextAccessor,
            IConfigService configService)
        {
            _interaction = interaction;
            _schemeProvider = schemeProvider;
            _httpContextAccessor = httpContextAccessor;
            _configService = configService;
        }

        /// <summary>
        /// Local login is offered when local or domain login is on; remember-login only when allowed
        /// and login is not forced. An authorization request that names an identity provider leads
        /// straight to that provider.
        /// </summary>
        public async Task<LoginViewModel> BuildLoginViewModelAsync(string returnUrl)
        {
            var auth = _configService.AuthConfig;
            // A returnUrl that is not a valid authorization callback gives a null context; the
            // null-conditional uses below then fall back to the full provider list and no login
            // hint.
            var context = await _interaction.GetAuthorizationContextAsync(returnUrl);
            // The requested IdP is only honoured when a scheme of that name is registered; an
            // unknown name falls through to the normal page.
            if (context?.IdP != null && await _schemeProvider.GetSchemeAsync(context.IdP) != null)
            {
                // Local login off plus exactly one provider makes IsExternalLoginOnly true and
                // ExternalLoginScheme equal to context.IdP; with no DisplayName this provider is
                // left out of VisibleExternalProviders.
                return new LoginViewModel
                {
                    EnableLocalLogin = false,
                    ReturnUrl = returnUrl,
                    Username = context.LoginHint,
                    ExternalProviders = new[] { new ExternalProvider { AuthenticationScheme = context.IdP } }
                };
            }

            var schemes = await _schemeProvider.GetAllSchemesAsync();
            // Schemes registered without a display name, such as the cookie schemes set up in
            // Startup, are not offered as providers.
            var providers = schemes
                .Where(x => x.DisplayName != null)
                .Select(x => new ExternalProvider { DisplayName = x.DisplayName, AuthenticationScheme = x.Name })
                .ToList();

            return new LoginViewModel
            {
                AllowRememberLogin = auth.Local.AllowRememberLogin && !auth.ForceLogin,
                EnableLocalLogin = auth.Local.Enabled || auth.Domain.Enabled,
                ReturnUrl = returnUrl,
                Username = context?.LoginHint,
                ExternalProviders = providers
            };
        }

        /// <summary>
        /// Rebuilds the page after a failed post: providers and flags come fresh from the return
        /// URL, then the posted username and remember choice are put back; the password is not
        /// carried over.
        /// </summary>
        public async Task<LoginViewModel> BuildLoginViewModelAsync(LoginInputModel model)
        {
            var vm = await BuildLoginViewModelAsync(model.ReturnUrl);
            vm.Username = model.Username;
            vm.RememberLogin = model.RememberLogin;
            return vm;
        }

        /// <summary>No prompt when nobody is signed in or when a client asked for the logout.</summary>
        public async Task<LogoutViewModel> BuildLogoutViewModelAsync(string logoutId)
        {
            // Starts from the global option, which only the two checks below can turn off.
            var vm = new LogoutViewModel { LogoutId = logoutId, ShowLogoutPrompt = AccountOptions.ShowLogoutPrompt };

            var user = _httpContextAccessor.HttpContext?.User;
            // The != true test also treats a missing HttpContext or identity as not signed in.
            if (user?.Identity?.IsAuthenticated != true)
            {
                vm.ShowLogoutPrompt = false;
                return vm;
            }

            var context = await _interaction.GetLogoutContextAsync(logoutId);
            // A null context keeps the prompt; only an explicit false from the logout context
            // removes it.
            if (context?.ShowSignoutPrompt == false)
            {
                vm.ShowLogoutPrompt = false;
            }
            return vm;
        }

        /// <summary>A user signed in through an external provider that can sign out is signed out there too.</summary>
        public async Task<LoggedOutViewModel> BuildLoggedOutViewModelAsync(string logoutId)
        {
            var logout = await _interaction.GetLogoutContextAsync(logoutId);
            var vm = new LoggedOutViewModel
            {
                AutomaticRedirectAfterSignOut = AccountOptions.AutomaticRedirectAfterSignOut,
                PostLogoutRedirectUri = logout?.PostLogoutRedirectUri,
                ClientName = string.IsNullOrEmpty(logout?.ClientName) ? logout?.ClientId : logout.ClientName,
                SignOutIframeUrl = logout?.SignOutIFrameUrl,
                LogoutId = logoutId
            };

            var user = _httpContextAccessor.HttpContext?.User;
            if (user?.Identity?.IsAuthenticated == true)
            {
                // The idp claim names the provider of the current sign-in; an absent claim or the
                // local provider needs no external sign-out.
                var idp = user.FindFirst("idp")?.Value;
                if (idp != null && !string.Equals(idp, IdentityServerConstants.LocalIdentityProvider, StringComparison.OrdinalIgnoreCase))
                {
                    var scheme = await _schemeProvider.GetSchemeAsync(idp);
                    // Only handlers that implement IAuthenticationSignOutHandler can sign out
                    // remotely; setting the scheme makes TriggerExternalSignout true.
                    if (scheme != null && typeof(IAuthenticationSignOutHandler).IsAssignableFrom(scheme.HandlerType))
                    {
                        vm.ExternalAuthenticationScheme = idp;
                    }
                }
            }
            return vm;
        }
    }
}

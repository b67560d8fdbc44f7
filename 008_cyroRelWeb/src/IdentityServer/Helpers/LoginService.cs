/*
 * Performs the shared steps of signing a user into IdentityServer's cookie session. Login fills in
 * missing provider and method values from the current principal and picks default persistence
 * settings. It adds a name claim and a host claim holding the caller's reverse-DNS name or IP. It
 * then raises the login success event, writes a language cookie when needed, and finally signs in.
 * SetCookie is the general short-lived cookie writer that SetUserLanguageCookie goes through.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Claims;
using System.Threading.Tasks;
using IdentityServer4;
using IdentityServer4.Events;
using IdentityServer4.Services;
using cyroRel.Core.AdminAPI.Model;
using cyroRel.Web.Common.Utils.IP;
using cyroRel.Web.Identity.Services;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;

namespace cyroRel.Web.IdentityServer.Helpers
{
    public class LoginService
    {
        private readonly IEventService events;
        private readonly ILogger<LoginService> logger;
        private readonly IConfigService configService;
        private readonly IHttpContextAccessor httpContextAccessor;
        private readonly IOptions<ForwardedHeadersOptions> forwardedHeadersOptions;

        public LoginService(IEventService events, 
            ILogger<LoginService> logger,
            IConfigService configService,
            IHttpContextAccessor httpContextAccessor,
            IOptions<ForwardedHeadersOptions> forwardedHeadersOptions)
        {
            this.events = events;
            this.logger = logger;
            this.configService = configService;
            this.httpContextAccessor = httpContextAccessor;
            this.forwardedHeadersOptions = forwardedHeadersOptions;
        }

        public async Task RaiseUserLoginSuccessEvent(
            NorneniaUser user, 
            string provider = null,
            string providerUserId = null)
        {
            // Uses the local-login event form unless both provider and providerUserId are given,
            // in which case the external-login form records them.
            await events.RaiseAsync(string.IsNullOrEmpty(provider) || string.IsNullOrEmpty(providerUserId)
                ? new UserLoginSuccessEvent(user.Name, user.Id.Value.ToString(), user.Name)
                : new UserLoginSuccessEvent(provider, providerUserId, user.Id.Value.ToString(), user.Name));
        }

        public void SetUserLanguageCookie(string userLanguage)
        {
            // Writes the culture cookie only when the user's language is set and differs from the
            // current culture's two-letter code, ignoring case. For example, with current "en",
            // user "de" sets the cookie and user "EN" does not. RequestCulture built from one
            // value sets both culture and UI culture.
            if (!String.IsNullOrWhiteSpace(userLanguage) && 
                !String.Equals(userLanguage,CultureInfo.CurrentCulture.TwoLetterISOLanguageName,
                    StringComparison.InvariantCultureIgnoreCase))
                SetCookie(CookieRequestCultureProvider.DefaultCookieName,
                    CookieRequestCultureProvider.MakeCookieValue(new RequestCulture(userLanguage)));
        }


        /// <summary>
        /// Effective Cookie set, only be valid for 5 minutes
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="serialize"></param>
        /// <param name="options"></param>
        public void SetCookie(String key, Object value, bool serialize = false, CookieOptions options = null)
        {
            // Caller-supplied options replace every default, including the five-minute expiry. The
            // default cookie is HTTPS-only, readable by scripts and sent cross-site. With
            // serialize the value is stored as JSON rather than ToString, and a null value is
            // appended as null.
            httpContextAccessor.HttpContext.Response.Cookies.Append(
                key,
                value == null ? null : (serialize ? JsonConvert.SerializeObject(value) : value.ToString()),
                options ?? new CookieOptions()
                {
                    Secure = true,
                    HttpOnly = false,
                    SameSite = SameSiteMode.None,
                    Expires = DateTime.Now.AddMinutes(5)
                }
            );
        }


        public AuthenticationProperties GetDefaultAuthProps(bool rememberLogin)
        {
            AuthenticationProperties props = null;
            // Returns null unless ForceLogin is off and remembering is both allowed and requested.
            // For example, with RememberLoginDays 30 the cookie persists and expires 30 days from
            // now in UTC.
            if (!configService.AuthConfig.ForceLogin && 
                configService.AuthConfig.Local.AllowRememberLogin && 
                rememberLogin)
            {
                props = new AuthenticationProperties
                {
                    IsPersistent = true,
                    ExpiresUtc = DateTimeOffset.UtcNow
                        .AddDays(configService.AuthConfig.Local.RememberLoginDays)
                };
            }
            return props;
        }
        
        
        public async Task Login(NorneniaUser user, 
            bool rememberLogin = false,
            string identityProvider = null,
            string loginProvider = null,
            List<Claim> claims = null,
            AuthenticationProperties props = null,
            string providerUserId = null)
        {
            // Missing values are taken from the idp and amr claims of the current principal,
            // falling back to "Local" and "pwd".
            if (identityProvider == null) identityProvider = httpContextAccessor.HttpContext.User.Claims
                .FirstOrDefault(c => c.Type.Equals("idp"))?.Value ?? "Local";
            if (loginProvider == null) loginProvider = httpContextAccessor.HttpContext.User.Claims
                .FirstOrDefault(c => c.Type.Equals("amr"))?.Value ?? "pwd";
            // A caller-passed list is modified in place: the name and host claims are appended to
            // it.
            if (claims == null) claims = new List<Claim>();
            // A caller-passed props object overrides rememberLogin entirely.
            if (props == null) props = GetDefaultAuthProps(rememberLogin);

            claims.Add(new Claim("name",user.Name));
            
            IPAddress remoteIp = RemoteIpAddress.GetRemoteIp(
                configService.IdentityHostConfig.UseProxy, 
                logger,
                httpContextAccessor.HttpContext,
                forwardedHeadersOptions.Value);
            // Starts as the IP text, so a failed reverse lookup still leaves a usable value.
            String machineNameOrIp = remoteIp?.ToString();
            try
            {
                // Reverse DNS lookup. A null remoteIp makes GetHostEntry throw, the catch absorbs
                // it, and machineNameOrIp stays null.
                machineNameOrIp = Dns.GetHostEntry(remoteIp).HostName;
            }
            catch (Exception e)
            {
                logger.LogWarning(e,"Cannot resolve IP to machine name, fall back to IP");
            }
            finally
            {
                if (machineNameOrIp == null)
                    logger.LogWarning("Cannot calculate machine name or IP address, fall back to Unknown host");
                
                // Runs in finally, so the host claim is always added, with "Unknown host" when
                // neither name nor IP is known.
                claims.Add(new Claim(LoginConstants.MachineNameClaim, machineNameOrIp ?? "Unknown host"));
            }

            // The event and the language cookie come before sign-in, so both happen on the same
            // response that carries the sign-in cookie.
            await RaiseUserLoginSuccessEvent(user,identityProvider, providerUserId);
            
            SetUserLanguageCookie(user.Language);
            
            // The subject is the user ID as text, and the extra claims are stored with the
            // sign-in.
            var userToSerialize = new IdentityServerUser(user.Id.Value.ToString())
            {
                DisplayName = user.Name,
                IdentityProvider = identityProvider,
                AuthenticationMethods = new[] {loginProvider},
                AdditionalClaims = claims
            };
            
            
            await httpContextAccessor.HttpContext.SignInAsync(
                userToSerialize, 
                props);
        }
    }
}

/*
 * Validates the custom "impersonation" token grant, which lets a configured client obtain a token
 * for a named user without that user's credentials. ValidateAsync first runs validateRequest. That
 * step resolves the caller's IP (proxy-aware), requires HTTPS, and dispatches on the client ID to
 * one of two configuration sections, each with its own enabled flag and IP allow-list. Only after
 * those checks pass does getImpersonationUser look up the user by user name or email, chosen by
 * the optional reftype parameter, and reject unknown or locked-out users. On success the result's
 * subject is the user's ID.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using IdentityServer4.Models;
using IdentityServer4.Validation;
using cyroRel.Core.AdminAPI.Model;
using cyroRel.Web.Common.Utils.IP;
using cyroRel.Web.Identity.Services;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace cyroRel.Web.IdentityServer.Helpers
{
    /// <summary>
    /// Impersonation grant validator impersonates specified user.
    /// </summary>
    public class ImpersonationGrantValidator : IExtensionGrantValidator
    {
        /// <summary>
        /// Value a client sends as grant_type; IdentityServer routes token requests carrying it to
        /// this validator through the GrantType property.
        /// </summary>
        public const String GRANT_TYPE = "impersonation";
        
        /// <summary>
        /// Chooses how the username parameter is matched. Names are parsed case-sensitively from
        /// reftype, so "fqdn" and "email" must be sent in lower case.
        /// </summary>
        public enum ImpersonationTokenUsernameReferenceType {
            fqdn,
            email
        }

        /// <summary>
        /// Used both to find the target user and to check whether that user is locked out.
        /// </summary>
        private readonly UserManager<NorneniaUser> _userManager;
        /// <summary>
        /// Supplies the proxy setting and both impersonation sections (client ID, enabled flag,
        /// allowed IPs and ranges), read afresh on each request.
        /// </summary>
        private readonly IConfigService _configService;
        private readonly IIPCheckService _ipCheckService;
        private readonly IOptions<ForwardedHeadersOptions> _forwardedHeadersOptions;
        /// <summary>
        /// Gives access to the current request's connection and scheme; every check here reads
        /// HttpContext from it.
        /// </summary>
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly ILogger<ImpersonationGrantValidator> _logger;

        public ImpersonationGrantValidator(
            UserManager<NorneniaUser> userManager,
            IConfigService configService,
            IIPCheckService ipCheckService,
            IOptions<ForwardedHeadersOptions> forwardedHeadersOptions,
            IHttpContextAccessor httpContextAccessor,
            ILogger<ImpersonationGrantValidator> logger)
        {
            this._userManager = userManager;
            this._configService = configService;
            this._ipCheckService = ipCheckService;
            this._forwardedHeadersOptions = forwardedHeadersOptions;
            this._httpContextAccessor = httpContextAccessor;
            this._logger = logger;
        }

        public string GrantType => GRANT_TYPE;

        /// <summary>
        /// Raw form value of the token request; null when the request omits username.
        /// </summary>
        private String getUsername(ExtensionGrantValidationContext context)
        {
            return context.Request.Raw.Get("username");
        }

        private ImpersonationTokenUsernameReferenceType getUserRefType(ExtensionGrantValidationContext context)
        {
            // Defaults to fqdn, so a missing or blank reftype matches by user name.
            ImpersonationTokenUsernameReferenceType type = ImpersonationTokenUsernameReferenceType.fqdn;
            try
            {
                String typeStr = context.Request.Raw.Get("reftype");
                // Enum.TryParse also accepts numeric text: "1" yields email, while an undefined
                // number such as "7" parses successfully and reaches the default branch in
                // getImpersonationUser. A failed parse resets type to its default value, fqdn.
                if (!String.IsNullOrWhiteSpace(typeStr) &&
                    !Enum.TryParse(typeStr, out type))
                {
                    _logger.LogWarning("Cannot parse Impersonation userRefType '{refType}'; fallback to fqdn",
                        typeStr);
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed, so the lookup still proceeds instead of the
                // grant failing here.
                _logger.LogError(e,"While parsing Impersonation request");
            }
            return type;
        }


        /// <summary>
        /// Validates the impersonation request.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public async Task ValidateAsync(ExtensionGrantValidationContext context)
        {
            // Network and client checks run before any user lookup, so a rejected caller never
            // reaches the user store.
            if  ( !validateRequest(context) )
            {
                return;
            }
            
            // Null means getImpersonationUser has already set an error result.
            NorneniaUser user = await getImpersonationUser(context);
            if (user == null)
                return;
            
            // Logs the direct connection address, not the proxy-resolved IP used by the checks.
            _logger.LogInformation("{ns} from {ip} impersonation approved to user '{user}' id={user_id}",
                nameof(ImpersonationGrantValidator),
                _httpContextAccessor.HttpContext.Connection.RemoteIpAddress,
                getUsername(context),
                user.Id.Value);
            
            // The user's name is the only extra claim carried into the subject.
            var claims = new[] { new System.Security.Claims.Claim("name", user.Name) };
            
            // In IdentityServer4's GrantValidationResult these arguments are subject,
            // authentication method, claims and identity provider. The token's subject is
            // therefore the user ID, its method is "external", and the requesting client ID is
            // recorded as the identity provider.
            context.Result = new GrantValidationResult(
                user.Id.Value.ToString(),
                "external",
                claims,
                context.Request.Client.ClientId);
        }

        private bool validateRequest(ExtensionGrantValidationContext context)
        {
            // With UseProxy set, the address is taken according to the forwarded-headers options;
            // null means no usable address was found.
            IPAddress remoteIp =
                RemoteIpAddress.GetRemoteIp(
                    _configService.IdentityHostConfig.UseProxy, 
                    _logger,
                    _httpContextAccessor.HttpContext,
                    _forwardedHeadersOptions.Value);

            if (remoteIp == null)
            {
                _logger.LogWarning("{ns} cannot figure out remote IP address",
                    nameof(ImpersonationGrantValidator),
                    remoteIp);
                
                context.Result =
                    new GrantValidationResult(TokenRequestErrors.InvalidRequest, "invalid remoteIpAddress");
                return false;
            }

            // Plain HTTP is rejected even from an allowed address.
            if (!_httpContextAccessor.HttpContext.Request.IsHttps)
            {
                _logger.LogWarning("{ns} from {ip} received HTTP request (only HTTPS allowed)",
                    nameof(ImpersonationGrantValidator),
                    remoteIp);
                
                context.Result =
                    new GrantValidationResult(TokenRequestErrors.InvalidRequest, "only https allowed");
                return false;
            }

            // Client IDs are compared ignoring case. The HTTP section is tested first, so if both
            // sections name the same client, the secure-params rules never apply.
            if (context.Request.Client.ClientId.Equals(_configService.AuthConfig.HttpImpersonation.ClientId,
                    StringComparison.OrdinalIgnoreCase))
                return validateHttpImpersonationRequest(context, remoteIp);
            
            if (context.Request.Client.ClientId.Equals(_configService.AuthConfig.SecureParamsImpersonation.ClientId,
                    StringComparison.OrdinalIgnoreCase))
                return validateSecureParamsImpersonationRequest(context, remoteIp);
            
            // Any other client allowed to use this grant type is rejected with
            // unsupported_grant_type.
            _logger.LogWarning("{ns} from {ip} received unexpected clientId '{clientId}'",
                nameof(ImpersonationGrantValidator),
                remoteIp,
                context.Request.Client.ClientId);
            
            context.Result =
                new GrantValidationResult(TokenRequestErrors.UnsupportedGrantType);
            return false;
        }

        /// <summary>
        /// Passes only when the section is enabled and the caller's IP is in its AllowIPs list or
        /// one of its AllowIPRanges.
        /// </summary>
        private bool validateHttpImpersonationRequest(ExtensionGrantValidationContext context,IPAddress remoteIp)
        {
            if (!_configService.AuthConfig.HttpImpersonation.Enabled)
            {
                _logger.LogError("{ns} from {ip} but httpImpersonation is NOT enabled!",
                    nameof(ImpersonationGrantValidator),
                    remoteIp);
                
                context.Result =
                    new GrantValidationResult(TokenRequestErrors.InvalidRequest, "httpImpersonation disabled");
                return false;
            }
            
            if ( !_ipCheckService.Contains(
                remoteIp,
                _configService.AuthConfig.HttpImpersonation.AllowIPs,
                _configService.AuthConfig.HttpImpersonation.AllowIPRanges) )
            {
                _logger.LogError("{ns} from {ip} but requestor not allowed in httpImpersonation:allowIPs/allowIPRanges whitelist",
                    nameof(ImpersonationGrantValidator),
                    remoteIp);
                
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Same checks as validateHttpImpersonationRequest, made against the
        /// SecureParamsImpersonation section.
        /// </summary>
        private bool validateSecureParamsImpersonationRequest(ExtensionGrantValidationContext context, IPAddress remoteIp)
        {
            if (!_configService.AuthConfig.SecureParamsImpersonation.Enabled)
            {
                _logger.LogError("{ns} from {ip} but secureParamsImpersonation is NOT enabled!",
                    nameof(ImpersonationGrantValidator),
                    remoteIp);
                
                context.Result =
                    new GrantValidationResult(TokenRequestErrors.InvalidRequest, "secureParamsImpersonation disabled");
                return false;
            }
            
            if ( !_ipCheckService.Contains(
                    remoteIp,
                    _configService.AuthConfig.SecureParamsImpersonation.AllowIPs,
                    _configService.AuthConfig.SecureParamsImpersonation.AllowIPRanges) )
            {
                _logger.LogError("{ns} from {ip} but requestor not allowed in secureParamsImpersonation:allowIPs/allowIPRanges whitelist",
                    nameof(ImpersonationGrantValidator),
                    remoteIp);
                
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Resolves the target user and requires that it exists and is not locked out. Otherwise it
        /// sets context.Result and returns null.
        /// </summary>
        private async Task<NorneniaUser> getImpersonationUser(ExtensionGrantValidationContext context)
        {
            String username = getUsername(context);
            ImpersonationTokenUsernameReferenceType refType = getUserRefType(context);
            NorneniaUser user;
            switch (refType)
            {
                case ImpersonationTokenUsernameReferenceType.fqdn:
                    user = await _userManager.FindByNameAsync(username);
                    break;
                case ImpersonationTokenUsernameReferenceType.email:
                    user = await _userManager.FindByEmailAsync(username);
                    break;
                // Reached only by an undefined numeric reftype, which is treated like fqdn.
                default:
                    user = await _userManager.FindByNameAsync(username);
                    break;
            }

            if (user == null)
            {
                _logger.LogWarning("{ns} from {ip} cannot find user '{user}' with refType `{refType}`",
                    nameof(ImpersonationGrantValidator),
                    _httpContextAccessor.HttpContext.Connection.RemoteIpAddress,
                    username,
                    refType
                );
                context.Result =
                    new GrantValidationResult(TokenRequestErrors.InvalidRequest, "unknown user");
                return null;
            }

            // A locked-out user cannot be impersonated; even though the user was found, an error
            // result is returned.
            if (await _userManager.IsLockedOutAsync(user))
            {
                _logger.LogWarning("{ns} from {ip} user '{user}' is locked out!",
                    nameof(ImpersonationGrantValidator),
                    _httpContextAccessor.HttpContext.Connection.RemoteIpAddress,
                    getUsername(context)
                );
                context.Result =
                    new GrantValidationResult(TokenRequestErrors.InvalidRequest, "user locked out");
                return null;
            }

            return user;
        }
        
    }
}

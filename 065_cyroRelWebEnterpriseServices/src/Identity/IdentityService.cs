/*
 * Supplies the endpoint addresses and fixed OpenID client settings used for sign-in, and adds
 * admin role claims to a principal. The constructor waits once on the discovery cache and binds
 * the "Authentication" section into its options. Each endpoint property uses the discovered value
 * and falls back to a fixed path under the configured authority. MatchPrincipal asks the principal
 * service about root and tenant admin status and appends one extra identity holding the matching
 * role claims.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;
using IdentityModel.Client;
using cyroRel.Web.Domain.Services;
using Microsoft.Extensions.Configuration;
using Serilog;

namespace cyroRel.Web.EnterpriseServices.Identity;

public class IdentityService : IIdentityService
{
    private readonly DiscoveryDocumentResponse disco;
    private readonly IPrincipalService principalService;
    private readonly IdentityOptions options;
    private static readonly ILogger logger = Log.ForContext<IdentityService>();

    public IdentityService(IConfiguration configuration, IDiscoveryCache discoveryCache, IPrincipalService principalService)
    {
        ArgumentNullException.ThrowIfNull(configuration, nameof(configuration));
        ArgumentNullException.ThrowIfNull(discoveryCache, nameof(discoveryCache));

        this.principalService = principalService ?? throw new ArgumentNullException(nameof(principalService));

        // Blocks on the discovery fetch during construction; the document is stored and reused,
        // and the service is registered as a singleton.
        disco = discoveryCache.GetAsync().Result;

        options = new();
        configuration.Bind("Authentication", options);
    }

    /// <summary>
    /// A null or relative Authority makes the Uri constructor throw whenever this property is read.
    /// </summary>
    public Uri Authority => new(options.Authority);

    public Uri AuthorizeEndpoint => new(disco.AuthorizeEndpoint ?? Flurl.Url.Combine(options.Authority, "/connect/authorize"));
    public Uri TokenEndpoint => new(disco.TokenEndpoint ?? Flurl.Url.Combine(options.Authority, "/connect/token"));
    public Uri EndSessionEndpoint => new(disco.EndSessionEndpoint ?? Flurl.Url.Combine(options.Authority, "/connect/endsession"));

    public string ClientId => "cyroRel.Web";
    public string Scope => "openid cyroRel.Web.API cyroRel.Core.API";
    public string Resource => null;
    public string ResponseType => "id_token token";
    public string ForceLoginPrompt => "login";

    public Uri IdentityChangePasswordUri => new Uri(Flurl.Url.Combine(options.Authority, "/Account/ChangePassword?asModal=true"));

    public Uri Identity2FaUri => new Uri(Flurl.Url.Combine(options.Authority, "/Authenticator/EnableAuthenticator?asModal=true"));

    public async Task<ClaimsPrincipal> MatchPrincipal(ClaimsPrincipal principal)
    {
        ArgumentNullException.ThrowIfNull(principal);

        // Any failure from the principal service is logged and swallowed, and the principal is
        // still returned. If IsRootAdmin succeeds but IsTenantAdmin throws, the collected
        // RootAdmin claim is dropped too, because AddIdentity is never reached.
        try
        {
            var claims = new List<Claim>();
            if (await principalService.IsRootAdmin(principal))
            {
                claims.Add(new Claim(ClaimTypes.Role, "RootAdmin"));
            }

            if (await principalService.IsTenantAdmin(principal))
            {
                claims.Add(new Claim(ClaimTypes.Role, "TenantAdmin"));
            }

            // The extra identity is added only when at least one role matched, so principals
            // without admin roles come back unchanged.
            if (claims.Count > 0)
            {
                principal.AddIdentity(new ClaimsIdentity(claims));
            }
        }
        catch (Exception e)
        {
            logger.Error(e, "Could not set user claim roles");
        }

        return principal;
    }
}

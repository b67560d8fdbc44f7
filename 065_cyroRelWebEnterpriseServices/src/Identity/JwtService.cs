/*
 * Reads user details from claims and validates JWTs against the identity server's published RSA
 * signing keys. validateJwt gets its parameters from GetTokenValidationParameters, which fetches
 * the discovery document on every call. It validates with inbound claim mapping off, so raw names
 * such as "sub", "sid" and "events" stay as written. ValidateAccessToken and ValidateLogoutToken
 * add their own checks on top. The same validation parameters are also used by the bearer
 * authentication setup.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IdentityModel.Tokens.Jwt;
using System.Security;
using System.Security.Claims;
using System.Threading.Tasks;
using IdentityModel;
using IdentityModel.Client;
using cyroRel.Web.Domain.Services;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json.Linq;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Web.EnterpriseServices.Identity;

public class JwtService : IJwtService
{
    public const string CUSTOM_AUTH_HEADER = "X-cyroRel-Auth";
    public const string MACHINE_NAME_CLAIM = "host";

    private readonly IDiscoveryCache discoveryCache;
    private readonly IConfigService configService;

    public JwtService(IDiscoveryCache discoveryCache, IConfigService configService)
    {
        this.discoveryCache = discoveryCache;
        this.configService = configService;
    }

    public int GetUserId(ClaimsPrincipal user)
    {
        ArgumentNullException.ThrowIfNull(user, nameof(user));
        // A missing "sub" claim yields -1, while a non-integer value makes int.Parse throw a
        // FormatException.
        return int.Parse(user.FindFirst("sub")?.Value ?? "-1", NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    public string GetMachineName(ClaimsPrincipal user)
    {
        ArgumentNullException.ThrowIfNull(user, nameof(user));
        return user.FindFirst(MACHINE_NAME_CLAIM)?.Value ?? "Unknown host";
    }

    public string GetAccessToken(ClaimsPrincipal user)
    {
        ArgumentNullException.ThrowIfNull(user, nameof(user));
        // The raw token is present only if the bootstrap context was filled, either by
        // SaveSigninToken or by OnTokenValidated; otherwise the result is null.
        return (user.Identity as ClaimsIdentity)?.BootstrapContext?.ToString();
    }

    private bool isProvider(ClaimsPrincipal user, string provider)
    {
        ArgumentNullException.ThrowIfNull(user, nameof(user));
        // Exact, case-sensitive comparison; a principal with no "idp" claim never matches.
        return user.FindFirst("idp")?.Value == provider;
    }

    public bool IsPasswordChangeAllowed(ClaimsPrincipal user)
    {
        ArgumentNullException.ThrowIfNull(user, nameof(user));
        return isProvider(user, "Local");
    }

    public bool Is2FaAllowed(ClaimsPrincipal user)
    {
        ArgumentNullException.ThrowIfNull(user, nameof(user));
        // "Local" users are allowed both a password change and 2FA, while "Domain" and "Windows"
        // users get only 2FA.
        return isProvider(user, "Domain") || isProvider(user, "Windows") || isProvider(user, "Local");
    }

    public async Task<System.DateTime> ValidateAccessToken(string accessToken)
    {
        (ClaimsPrincipal principal, var validatedToken) = await validateJwt(accessToken);
        // A token with a valid signature and lifetime is still rejected when it carries no host
        // claim.
        if (string.IsNullOrWhiteSpace(principal.FindFirstValue(MACHINE_NAME_CLAIM)))
        {
            throw new Exception("Machine name missing. Please install latest cyroRel.Web.IdentityServer");
        }

        // ValidTo is the token's expiry in UTC.
        return validatedToken.ValidTo;
    }

    public async Task<ClaimsPrincipal> ValidateLogoutToken(string logoutToken)
    {
        (ClaimsPrincipal principal, var validatedToken) = await validateJwt(logoutToken);

        // A logout token must carry a subject or a session id, must not carry a nonce, and must
        // hold an "events" JSON object containing the backchannel-logout member. Malformed JSON
        // makes JObject.Parse throw.
        if (principal.FindFirst("sub") == null && principal.FindFirst("sid") == null)
        {
            throw new Exception("Invalid logout token");
        }

        if (!string.IsNullOrWhiteSpace(principal.FindFirstValue("nonce")))
        {
            throw new Exception("Invalid logout token");
        }

        var eventsJson = principal.FindFirst("events")?.Value;
        if (string.IsNullOrWhiteSpace(eventsJson))
        {
            throw new Exception("Invalid logout token");
        }

        var events = JObject.Parse(eventsJson);
        // Only the presence of the member is checked; its value is never read.
        var logoutEvent = events.TryGetValue("http://schemas.openid.net/event/backchannel-logout", out var _);

        if (!logoutEvent)
        {
            throw new System.Security.SecurityException("Invalid logout token");
        }

        return principal;
    }

    // https://github.com/IdentityServer/IdentityServer4/blob/6801ae2dfff622c59c28742cfbeb17f17685fd4a/src/IdentityServer4/Configuration/DependencyInjection/BuilderExtensions/Caching.cs#L147
    private static IEnumerable<SecurityKey> getIssuerSigningKeys(DiscoveryDocumentResponse disco = null)
    {
        // With no key set this returns null. The resulting null IssuerSigningKeys is what
        // OnMessageReceived treats as "parameters not built yet", so it retries on the next
        // request.
        if (disco?.KeySet?.Keys == null)
        {
            return null;
        }

        var signingKeys = new List<SecurityKey>();

        foreach (var key in disco.KeySet.Keys)
        {
            // A JWK stores the exponent and modulus as base64url, and these become an RSA public
            // key. The kid is kept so the token header's kid can select the matching key.
            var e = Base64Url.Decode(key.E);
            var n = Base64Url.Decode(key.N);

            var securityKey = new RsaSecurityKey(new System.Security.Cryptography.RSAParameters { Exponent = e, Modulus = n })
            {
                KeyId = key.Kid
            };

            signingKeys.Add(securityKey);
        }

        return signingKeys;
    }

    public async Task<TokenValidationParameters> GetTokenValidationParameters()
    {
        return new TokenValidationParameters
        {
            SaveSigninToken = true,
            RequireSignedTokens = true,
            ValidAudiences = ["cyroRel.Web", "cyroRel.Web.API", configService.AuthConfig.HttpImpersonation.ClientId],
            ValidateAudience = true,
            ValidIssuer = configService.AuthConfig.Authority,
            ValidateIssuer = true,
            IssuerSigningKeys = getIssuerSigningKeys(await discoveryCache?.GetAsync()),
            ClockSkew = TimeSpan.Zero,
            ValidateLifetime = true,
            RequireExpirationTime = true,
            NameClaimType = "name",
            RoleClaimType = "role",
        };
    }

    private async Task<(ClaimsPrincipal, SecurityToken)> validateJwt(string jwt)
    {
        ArgumentNullException.ThrowIfNull(jwt, nameof(jwt));

        TokenValidationParameters validationParameters = await GetTokenValidationParameters();

        var handler = new JwtSecurityTokenHandler
        {
            MapInboundClaims = false
        };

        // ValidateToken throws on any failed check, so callers only ever receive a validated
        // principal.
        var principal = handler.ValidateToken(jwt, validationParameters, out var validatedToken);

        return (principal, validatedToken);
    }
}

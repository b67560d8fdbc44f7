// Stand-in for IdentityServer4 4.x (not served by any registry): signed access and identity tokens, their validation, and the in-memory store of codes, refresh tokens and logout requests.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using IdentityServer4.Configuration;
using IdentityServer4.Models;
using IdentityServer4.Services;
using Microsoft.AspNetCore.Http;
using Microsoft.IdentityModel.Tokens;

namespace IdentityServer4.Hosting
{
    /// <summary>Makes and checks the JWTs the server signs with its signing credential.</summary>
    public class TokenFactory
    {
        /// <summary>Lifetime of identity tokens, in seconds.</summary>
        public const int IdentityTokenLifetime = 300;

        private static readonly HashSet<string> ProtocolClaims = new HashSet<string>
        {
            "sub", "iss", "aud", "exp", "nbf", "iat", "jti", "client_id", "scope", "auth_time", "idp", "amr", "nonce", "at_hash", "c_hash", "sid"
        };

        private readonly IProfileService _profile;
        private readonly InMemoryResources _resources;
        private readonly SigningCredentialStore _signing;
        private readonly IdentityServerOptions _options;

        public TokenFactory(IProfileService profile, InMemoryResources resources, SigningCredentialStore signing, IdentityServerOptions options)
        {
            _profile = profile; _resources = resources; _signing = signing; _options = options;
        }

        /// <summary>
        /// An access token for the client (and the user, when a subject is given) with the scopes as
        /// "scope" claims, the API resources of those scopes as audiences and the user claims those
        /// resources ask for from the profile service.
        /// </summary>
        public async Task<string> CreateAccessTokenAsync(HttpContext context, Client client, IList<string> scopes, ClaimsPrincipal subject)
        {
            var now = DateTime.UtcNow;
            var apiResources = _resources.ApiResources.Where(r => r.Enabled && r.Scopes.Any(scopes.Contains)).ToList();
            var claims = new List<Claim>
            {
                new Claim("client_id", client.ClientId),
                new Claim("jti", Guid.NewGuid().ToString("N").ToUpperInvariant()),
                new Claim("iat", new DateTimeOffset(now).ToUnixTimeSeconds().ToString(), ClaimValueTypes.Integer64)
            };
            claims.AddRange(scopes.Select(s => new Claim("scope", s)));
            claims.AddRange(apiResources.Select(r => new Claim("aud", r.Name)));

            if (subject != null)
            {
                claims.AddRange(SubjectClaims(subject));
                var requestedClaimTypes = apiResources.SelectMany(r => r.UserClaims)
                    .Concat(_resources.ApiScopes.Where(s => scopes.Contains(s.Name)).SelectMany(s => s.UserClaims))
                    .Distinct().ToList();
                var profile = new ProfileDataRequestContext(subject, client, "ClaimsProviderAccessToken", requestedClaimTypes);
                await _profile.GetProfileDataAsync(profile);
                claims.AddRange(profile.IssuedClaims.Where(c => !ProtocolClaims.Contains(c.Type)).Select(c => new Claim(c.Type, c.Value, c.ValueType)));
            }

            var jwt = new JwtSecurityToken(IdentityServerMiddleware.GetIssuer(context), null, claims, now, now.AddSeconds(client.AccessTokenLifetime), _signing.Credentials);
            jwt.Header["typ"] = _options.AccessTokenJwtType;
            return new JwtSecurityTokenHandler().WriteToken(jwt);
        }

        /// <summary>
        /// An identity token for the client: the user's protocol claims, the nonce, and the hashes of
        /// the access token and code it travels with.
        /// </summary>
        public string CreateIdentityToken(HttpContext context, Client client, ClaimsPrincipal subject, string nonce, string accessToken = null, string code = null)
        {
            var now = DateTime.UtcNow;
            var claims = new List<Claim> { new Claim("iat", new DateTimeOffset(now).ToUnixTimeSeconds().ToString(), ClaimValueTypes.Integer64) };
            claims.AddRange(SubjectClaims(subject));
            if (!string.IsNullOrEmpty(nonce)) claims.Add(new Claim("nonce", nonce));
            if (accessToken != null) claims.Add(new Claim("at_hash", HalfHash(accessToken)));
            if (code != null) claims.Add(new Claim("c_hash", HalfHash(code)));

            var jwt = new JwtSecurityToken(IdentityServerMiddleware.GetIssuer(context), client.ClientId, claims, now, now.AddSeconds(IdentityTokenLifetime), _signing.Credentials);
            return new JwtSecurityTokenHandler().WriteToken(jwt);
        }

        /// <summary>The claims of a token this server signed, or null when it is not one (or has expired, if asked).</summary>
        public ClaimsPrincipal Validate(HttpContext context, string token, bool validateLifetime)
        {
            try
            {
                return new JwtSecurityTokenHandler { MapInboundClaims = false }.ValidateToken(token, new TokenValidationParameters
                {
                    ValidIssuer = IdentityServerMiddleware.GetIssuer(context),
                    IssuerSigningKey = _signing.Credentials.Key,
                    ValidateAudience = false,
                    ValidateLifetime = validateLifetime,
                    NameClaimType = "name"
                }, out _);
            }
            catch (Exception e) when (e is SecurityTokenException || e is ArgumentException)
            {
                return null;
            }
        }

        private static IEnumerable<Claim> SubjectClaims(ClaimsPrincipal subject)
        {
            foreach (var type in new[] { "sub", "auth_time", "idp" })
            {
                var c = subject.FindFirst(type);
                if (c != null) yield return new Claim(type, c.Value, c.ValueType);
            }
            foreach (var c in subject.FindAll("amr")) yield return new Claim("amr", c.Value);
        }

        /// <summary>Base64url of the left half of the SHA-256 of the value (at_hash, c_hash).</summary>
        private static string HalfHash(string value)
        {
            var hash = SHA256.HashData(Encoding.ASCII.GetBytes(value));
            return Base64UrlEncoder.Encode(hash, 0, hash.Length / 2);
        }
    }

    /// <summary>An authorization code handed out by the authorize endpoint.</summary>
    public class AuthorizationCode
    {
        public string ClientId { get; set; }
        public ClaimsPrincipal Subject { get; set; }
        public string RedirectUri { get; set; }
        public IList<string> Scopes { get; set; }
        public string Nonce { get; set; }
        public string CodeChallenge { get; set; }
        public DateTime CreationTime { get; set; } = DateTime.UtcNow;
    }

    /// <summary>A refresh token (one use: each refresh hands out a new one).</summary>
    public class RefreshToken
    {
        public string ClientId { get; set; }
        public ClaimsPrincipal Subject { get; set; }
        public IList<string> Scopes { get; set; }
        public DateTime CreationTime { get; set; } = DateTime.UtcNow;
        public DateTime LastUsed { get; set; } = DateTime.UtcNow;
    }

    /// <summary>Codes, refresh tokens and logout requests, kept in memory for the life of the process.</summary>
    public class GrantStore
    {
        public const int AuthorizationCodeLifetime = 300;
        public const int AbsoluteRefreshTokenLifetime = 2592000;
        public const int SlidingRefreshTokenLifetime = 1296000;

        public ConcurrentDictionary<string, AuthorizationCode> Codes { get; } = new ConcurrentDictionary<string, AuthorizationCode>();
        public ConcurrentDictionary<string, RefreshToken> RefreshTokens { get; } = new ConcurrentDictionary<string, RefreshToken>();
        public ConcurrentDictionary<string, LogoutRequest> LogoutRequests { get; } = new ConcurrentDictionary<string, LogoutRequest>();

        public static string NewHandle() => Convert.ToHexString(RandomNumberGenerator.GetBytes(32));

        /// <summary>A refresh token expires 30 days after it was first issued; a sliding one also 15 days after its last use.</summary>
        public static bool IsExpired(RefreshToken token, TokenExpiration expiration, DateTime now)
        {
            if (now > token.CreationTime.AddSeconds(AbsoluteRefreshTokenLifetime)) return true;
            return expiration == TokenExpiration.Sliding && now > token.LastUsed.AddSeconds(SlidingRefreshTokenLifetime);
        }
    }
}

// Stand-in for IdentityServer4 4.x (not served by any registry): discovery, JWKS and token endpoints.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using IdentityServer4.Configuration;
using IdentityServer4.Models;
using IdentityServer4.Services;
using IdentityServer4.Stores;
using IdentityServer4.Validation;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Tokens;

namespace IdentityServer4.Hosting
{
    public class IdentityServerMiddleware
    {
        public const string DiscoveryPath = "/.well-known/openid-configuration";
        public const string JwksPath = "/.well-known/openid-configuration/jwks";
        public const string TokenPath = "/connect/token";

        private readonly RequestDelegate _next;

        public IdentityServerMiddleware(RequestDelegate next) { _next = next; }

        public async Task Invoke(HttpContext context)
        {
            var path = context.Request.Path;
            if (path.Equals(DiscoveryPath, StringComparison.OrdinalIgnoreCase) && HttpMethods.IsGet(context.Request.Method))
            {
                await WriteJson(context, 200, BuildDiscovery(context));
                return;
            }
            if (path.Equals(JwksPath, StringComparison.OrdinalIgnoreCase) && HttpMethods.IsGet(context.Request.Method))
            {
                await WriteJson(context, 200, BuildJwks(context));
                return;
            }
            if (path.Equals(TokenPath, StringComparison.OrdinalIgnoreCase))
            {
                if (!HttpMethods.IsPost(context.Request.Method))
                {
                    context.Response.StatusCode = 405;
                    return;
                }
                var endpoint = context.RequestServices.GetRequiredService<TokenEndpoint>();
                var (status, body) = await endpoint.ProcessAsync(context);
                context.Response.Headers.CacheControl = "no-store, no-cache, max-age=0";
                context.Response.Headers.Pragma = "no-cache";
                await WriteJson(context, status, body);
                return;
            }
            await _next(context);
        }

        public static string GetIssuer(HttpContext context)
        {
            var options = context.RequestServices.GetRequiredService<IdentityServerOptions>();
            var issuer = options.IssuerUri;
            if (string.IsNullOrEmpty(issuer))
            {
                issuer = context.Request.Scheme + "://" + context.Request.Host.ToUriComponent() + context.Request.PathBase.ToUriComponent();
                if (options.LowerCaseIssuerUri) issuer = issuer.ToLowerInvariant();
            }
            return issuer.TrimEnd('/');
        }

        private static Dictionary<string, object> BuildDiscovery(HttpContext context)
        {
            var issuer = GetIssuer(context);
            var resources = context.RequestServices.GetRequiredService<InMemoryResources>();
            var grants = new List<string> { GrantType.ClientCredentials };
            grants.AddRange(context.RequestServices.GetServices<IExtensionGrantValidator>().Select(v => v.GrantType));
            return new Dictionary<string, object>
            {
                ["issuer"] = issuer,
                ["jwks_uri"] = issuer + JwksPath,
                ["token_endpoint"] = issuer + TokenPath,
                ["scopes_supported"] = resources.IdentityResources.Where(r => r.Enabled).Select(r => r.Name)
                    .Concat(resources.ApiScopes.Where(s => s.Enabled).Select(s => s.Name)).Distinct().ToArray(),
                ["claims_supported"] = resources.IdentityResources.Where(r => r.Enabled).SelectMany(r => r.UserClaims).Distinct().ToArray(),
                ["grant_types_supported"] = grants.Distinct().ToArray(),
                ["token_endpoint_auth_methods_supported"] = new[] { "client_secret_basic", "client_secret_post" },
                ["subject_types_supported"] = new[] { "public" },
                ["id_token_signing_alg_values_supported"] = new[] { context.RequestServices.GetRequiredService<SigningCredentialStore>().Credentials.Algorithm },
            };
        }

        private static Dictionary<string, object> BuildJwks(HttpContext context)
        {
            var credentials = context.RequestServices.GetRequiredService<SigningCredentialStore>().Credentials;
            var jwk = JsonWebKeyConverter.ConvertFromX509SecurityKey((X509SecurityKey)credentials.Key, representAsRsaKey: true);
            var key = new Dictionary<string, object>
            {
                ["kty"] = jwk.Kty,
                ["use"] = "sig",
                ["kid"] = jwk.Kid,
                ["x5t"] = jwk.X5t,
                ["e"] = jwk.E,
                ["n"] = jwk.N,
                ["x5c"] = jwk.X5c.ToArray(),
                ["alg"] = credentials.Algorithm
            };
            return new Dictionary<string, object> { ["keys"] = new[] { key } };
        }

        private static async Task WriteJson(HttpContext context, int status, object body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=UTF-8";
            await context.Response.WriteAsync(JsonSerializer.Serialize(body));
        }
    }

    /// <summary>
    /// The token endpoint: authenticates the client (secret in the Basic header or the form), checks
    /// the grant type and scopes, runs the extension grant validator, asks the profile service and
    /// returns a signed JWT access token.
    /// </summary>
    public class TokenEndpoint
    {
        private readonly IClientStore _clients;
        private readonly IEnumerable<IExtensionGrantValidator> _validators;
        private readonly IProfileService _profile;
        private readonly InMemoryResources _resources;
        private readonly SigningCredentialStore _signing;
        private readonly IdentityServerOptions _options;
        private readonly ILogger<TokenEndpoint> _logger;

        private static readonly HashSet<string> ProtocolClaims = new HashSet<string>
        {
            "sub", "iss", "aud", "exp", "nbf", "iat", "jti", "client_id", "scope", "auth_time", "idp", "amr", "nonce", "at_hash", "c_hash", "sid"
        };

        public TokenEndpoint(IClientStore clients, IEnumerable<IExtensionGrantValidator> validators, IProfileService profile,
            InMemoryResources resources, SigningCredentialStore signing, IdentityServerOptions options, ILogger<TokenEndpoint> logger)
        {
            _clients = clients; _validators = validators; _profile = profile; _resources = resources; _signing = signing; _options = options; _logger = logger;
        }

        private static (int, object) Error(string error, string description = null, int status = 400)
        {
            var body = new Dictionary<string, object> { ["error"] = error };
            if (description != null) body["error_description"] = description;
            return (status, body);
        }

        public async Task<(int status, object body)> ProcessAsync(HttpContext context)
        {
            if (!context.Request.HasFormContentType) return Error("invalid_request", "form content expected");
            var form = await context.Request.ReadFormAsync();
            var raw = new NameValueCollection();
            foreach (var kv in form) raw.Add(kv.Key, kv.Value.ToString());

            // Client authentication.
            string clientId = raw["client_id"], secret = raw["client_secret"];
            var auth = context.Request.Headers.Authorization.ToString();
            if (auth.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    var pair = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6).Trim()));
                    var i = pair.IndexOf(':');
                    if (i < 0) return Error("invalid_client", null, 401);
                    clientId = Uri.UnescapeDataString(pair.Substring(0, i).Replace('+', ' '));
                    secret = Uri.UnescapeDataString(pair.Substring(i + 1).Replace('+', ' '));
                }
                catch (FormatException)
                {
                    return Error("invalid_client", null, 401);
                }
            }
            if (string.IsNullOrEmpty(clientId)) return Error("invalid_client", null, 401);
            var client = await _clients.FindClientByIdAsync(clientId);
            if (client == null || !client.Enabled)
            {
                _logger.LogWarning("Token request: unknown or disabled client {clientId}", clientId);
                return Error("invalid_client", null, 401);
            }
            if (client.RequireClientSecret && !SecretMatches(client, secret))
            {
                _logger.LogWarning("Token request: invalid secret for client {clientId}", clientId);
                return Error("invalid_client", null, 401);
            }

            // Grant type.
            var grantType = raw["grant_type"];
            if (string.IsNullOrWhiteSpace(grantType)) return Error("unsupported_grant_type");
            if (!client.AllowedGrantTypes.Contains(grantType)) return Error("unauthorized_client");

            // Scopes.
            var requested = (raw["scope"] ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();
            bool isClientCredentials = grantType == GrantType.ClientCredentials;
            var identityNames = _resources.IdentityResources.Where(r => r.Enabled).Select(r => r.Name).ToHashSet();
            var apiScopeNames = _resources.ApiScopes.Where(s => s.Enabled).Select(s => s.Name).ToHashSet();
            if (requested.Count == 0)
            {
                requested = client.AllowedScopes.Where(s => apiScopeNames.Contains(s) || (!isClientCredentials && identityNames.Contains(s))).ToList();
            }
            foreach (var s in requested)
            {
                if (!client.AllowedScopes.Contains(s)) return Error("invalid_scope", "scope not allowed: " + s);
                if (identityNames.Contains(s) ? isClientCredentials : !apiScopeNames.Contains(s)) return Error("invalid_scope", "invalid scope: " + s);
            }
            if (requested.Count == 0) return Error("invalid_scope", "no scope");

            ClaimsPrincipal subject = null;
            if (!isClientCredentials)
            {
                var validator = _validators.FirstOrDefault(v => v.GrantType == grantType);
                if (validator == null) return Error("unsupported_grant_type");
                var ctx = new ExtensionGrantValidationContext
                {
                    Request = new ValidatedTokenRequest { Raw = raw, Client = client, ClientId = client.ClientId, GrantType = grantType, RequestedScopes = requested }
                };
                await validator.ValidateAsync(ctx);
                if (ctx.Result == null || ctx.Result.IsError)
                {
                    var r = ctx.Result ?? new GrantValidationResult(TokenRequestErrors.InvalidGrant);
                    _logger.LogWarning("Token request for {grantType} by {clientId} refused: {error} {description}", grantType, clientId, r.Error, r.ErrorDescription);
                    return Error(r.Error, r.ErrorDescription);
                }
                subject = ctx.Result.Subject;
                var active = new IsActiveContext(subject, client, "ExtensionGrantValidation");
                await _profile.IsActiveAsync(active);
                if (!active.IsActive) return Error("invalid_grant", "user is not active");
            }

            var token = await CreateAccessTokenAsync(context, client, requested, subject);
            return (200, new Dictionary<string, object>
            {
                ["access_token"] = token,
                ["expires_in"] = client.AccessTokenLifetime,
                ["token_type"] = "Bearer",
                ["scope"] = string.Join(" ", requested)
            });
        }

        private static bool SecretMatches(Client client, string secret)
        {
            if (string.IsNullOrEmpty(secret)) return false;
            var hashed = Encoding.UTF8.GetBytes(secret.Sha256());
            var now = DateTime.UtcNow;
            return client.ClientSecrets.Any(s => !string.IsNullOrEmpty(s.Value)
                && (s.Expiration == null || s.Expiration > now)
                && CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(s.Value), hashed));
        }

        private async Task<string> CreateAccessTokenAsync(HttpContext context, Client client, IList<string> scopes, ClaimsPrincipal subject)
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
                foreach (var type in new[] { "sub", "auth_time", "idp" })
                {
                    var c = subject.FindFirst(type);
                    if (c != null) claims.Add(new Claim(type, c.Value, c.ValueType));
                }
                claims.AddRange(subject.FindAll("amr").Select(c => new Claim("amr", c.Value)));

                var requestedClaimTypes = apiResources.SelectMany(r => r.UserClaims)
                    .Concat(_resources.ApiScopes.Where(s => scopes.Contains(s.Name)).SelectMany(s => s.UserClaims))
                    .Distinct().ToList();
                var profile = new ProfileDataRequestContext(subject, client, "ClaimsProviderAccessToken", requestedClaimTypes);
                await _profile.GetProfileDataAsync(profile);
                claims.AddRange(profile.IssuedClaims.Where(c => !ProtocolClaims.Contains(c.Type)).Select(c => new Claim(c.Type, c.Value, c.ValueType)));
            }

            var handler = new JwtSecurityTokenHandler();
            var jwt = new JwtSecurityToken(
                issuer: IdentityServerMiddleware.GetIssuer(context),
                audience: null,
                claims: claims,
                notBefore: now,
                expires: now.AddSeconds(client.AccessTokenLifetime),
                signingCredentials: _signing.Credentials);
            jwt.Header["typ"] = _options.AccessTokenJwtType;
            return handler.WriteToken(jwt);
        }
    }
}

// Stand-in for IdentityServer4 4.x (not served by any registry): discovery, JWKS and token endpoints, and the dispatch to the browser endpoints.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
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
        public const string AuthorizePath = "/connect/authorize";
        public const string AuthorizeCallbackPath = "/connect/authorize/callback";
        public const string UserInfoPath = "/connect/userinfo";
        public const string EndSessionPath = "/connect/endsession";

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
            bool callback = path.Equals(AuthorizeCallbackPath, StringComparison.OrdinalIgnoreCase);
            if (callback || path.Equals(AuthorizePath, StringComparison.OrdinalIgnoreCase))
            {
                await context.RequestServices.GetRequiredService<AuthorizeEndpoint>().ProcessAsync(context, callback);
                return;
            }
            if (path.Equals(UserInfoPath, StringComparison.OrdinalIgnoreCase))
            {
                var (status, body) = await context.RequestServices.GetRequiredService<UserInfoEndpoint>().ProcessAsync(context);
                await WriteJson(context, status, body);
                return;
            }
            if (path.Equals(EndSessionPath, StringComparison.OrdinalIgnoreCase))
            {
                await context.RequestServices.GetRequiredService<EndSessionEndpoint>().ProcessAsync(context);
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

        /// <summary>The request's parameters: the query of a GET, the form of a POST.</summary>
        public static async Task<NameValueCollection> ReadParametersAsync(HttpContext context)
        {
            var raw = new NameValueCollection();
            if (HttpMethods.IsPost(context.Request.Method) && context.Request.HasFormContentType)
            {
                foreach (var kv in await context.Request.ReadFormAsync()) raw.Add(kv.Key, kv.Value.ToString());
            }
            else
            {
                foreach (var kv in context.Request.Query) raw.Add(kv.Key, kv.Value.ToString());
            }
            return raw;
        }

        private static Dictionary<string, object> BuildDiscovery(HttpContext context)
        {
            var issuer = GetIssuer(context);
            var resources = context.RequestServices.GetRequiredService<InMemoryResources>();
            var grants = new List<string> { GrantType.AuthorizationCode, GrantType.ClientCredentials, TokenEndpoint.RefreshTokenGrant, GrantType.Implicit };
            grants.AddRange(context.RequestServices.GetServices<IExtensionGrantValidator>().Select(v => v.GrantType));
            // The document offers only query and fragment as response modes and only S256 for
            // PKCE, whereas IdentityServer4 also offers form_post and the plain method.
            return new Dictionary<string, object>
            {
                ["issuer"] = issuer,
                ["jwks_uri"] = issuer + JwksPath,
                ["authorization_endpoint"] = issuer + AuthorizePath,
                ["token_endpoint"] = issuer + TokenPath,
                ["userinfo_endpoint"] = issuer + UserInfoPath,
                ["end_session_endpoint"] = issuer + EndSessionPath,
                ["scopes_supported"] = resources.IdentityResources.Where(r => r.Enabled).Select(r => r.Name)
                    .Concat(resources.ApiScopes.Where(s => s.Enabled).Select(s => s.Name)).Append(AuthorizeEndpoint.OfflineAccess).Distinct().ToArray(),
                ["claims_supported"] = resources.IdentityResources.Where(r => r.Enabled).SelectMany(r => r.UserClaims).Distinct().ToArray(),
                ["grant_types_supported"] = grants.Distinct().ToArray(),
                ["response_types_supported"] = AuthorizeEndpoint.ResponseTypes.Keys.ToArray(),
                ["response_modes_supported"] = new[] { "query", "fragment" },
                ["code_challenge_methods_supported"] = new[] { "S256" },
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
    /// The token endpoint: authenticates the client (secret in the Basic header or the form; public
    /// clients by id), checks the grant type and scopes, and answers with signed JWTs: client
    /// credentials and extension grants, authorization codes (with their PKCE verifier) and refresh
    /// tokens.
    /// </summary>
    public class TokenEndpoint
    {
        public const string RefreshTokenGrant = "refresh_token";

        private readonly IClientStore _clients;
        private readonly IEnumerable<IExtensionGrantValidator> _validators;
        private readonly IProfileService _profile;
        private readonly InMemoryResources _resources;
        private readonly TokenFactory _tokens;
        private readonly GrantStore _grants;
        private readonly ILogger<TokenEndpoint> _logger;

        public TokenEndpoint(IClientStore clients, IEnumerable<IExtensionGrantValidator> validators, IProfileService profile,
            InMemoryResources resources, TokenFactory tokens, GrantStore grants, ILogger<TokenEndpoint> logger)
        {
            _clients = clients; _validators = validators; _profile = profile; _resources = resources; _tokens = tokens; _grants = grants; _logger = logger;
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
            var raw = await IdentityServerMiddleware.ReadParametersAsync(context);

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

            // Grant type: codes are redeemed by code and hybrid clients, refresh tokens by clients with offline access.
            var grantType = raw["grant_type"];
            if (string.IsNullOrWhiteSpace(grantType)) return Error("unsupported_grant_type");
            bool allowed = grantType switch
            {
                GrantType.AuthorizationCode => client.AllowedGrantTypes.Contains(GrantType.AuthorizationCode) || client.AllowedGrantTypes.Contains(GrantType.Hybrid),
                RefreshTokenGrant => client.AllowOfflineAccess,
                _ => client.AllowedGrantTypes.Contains(grantType)
            };
            if (!allowed) return Error("unauthorized_client");
            if (grantType == GrantType.AuthorizationCode) return await RedeemCodeAsync(context, client, raw);
            if (grantType == RefreshTokenGrant) return await RefreshAsync(context, client, raw);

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
                if (!await IsActiveAsync(subject, client, "ExtensionGrantValidation")) return Error("invalid_grant", "user is not active");
            }

            var token = await _tokens.CreateAccessTokenAsync(context, client, requested, subject);
            return (200, new Dictionary<string, object>
            {
                ["access_token"] = token,
                ["expires_in"] = client.AccessTokenLifetime,
                ["token_type"] = "Bearer",
                ["scope"] = string.Join(" ", requested)
            });
        }

        /// <summary>
        /// A code is redeemed once, by the client it was issued to, with the same redirect URI, within
        /// five minutes, and with the verifier whose S256 hash was sent as code challenge.
        /// </summary>
        private async Task<(int, object)> RedeemCodeAsync(HttpContext context, Client client, NameValueCollection raw)
        {
            var handle = raw["code"];
            if (string.IsNullOrEmpty(handle) || !_grants.Codes.TryRemove(handle, out var code)) return Error("invalid_grant", "invalid code");
            if (code.ClientId != client.ClientId) return Error("invalid_grant", "code was issued to another client");
            // The code's age is checked against the fixed GrantStore.AuthorizationCodeLifetime,
            // not the client's own AuthorizationCodeLifetime setting that IdentityServer4 uses.
            if (DateTime.UtcNow > code.CreationTime.AddSeconds(GrantStore.AuthorizationCodeLifetime)) return Error("invalid_grant", "code expired");
            if (code.RedirectUri != raw["redirect_uri"]) return Error("invalid_grant", "invalid redirect_uri");
            if (code.CodeChallenge != null)
            {
                var verifier = raw["code_verifier"];
                if (string.IsNullOrEmpty(verifier)) return Error("invalid_grant", "code_verifier missing");
                // Only the S256 transform is applied to the verifier here; IdentityServer4 also
                // accepts codes whose challenge used the plain method.
                var hashed = Base64UrlEncoder.Encode(SHA256.HashData(Encoding.ASCII.GetBytes(verifier)));
                if (!CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(hashed), Encoding.ASCII.GetBytes(code.CodeChallenge)))
                {
                    return Error("invalid_grant", "invalid code_verifier");
                }
            }
            if (!await IsActiveAsync(code.Subject, client, "AuthorizationCodeValidation")) return Error("invalid_grant", "user is not active");
            var now = DateTime.UtcNow;
            return await UserTokensAsync(context, client, code.Subject, code.Scopes, code.Nonce, new RefreshToken { CreationTime = now, LastUsed = now });
        }

        /// <summary>A refresh token is used once; the answer carries its successor, which keeps the first issue time.</summary>
        private async Task<(int, object)> RefreshAsync(HttpContext context, Client client, NameValueCollection raw)
        {
            var handle = raw["refresh_token"];
            if (string.IsNullOrEmpty(handle) || !_grants.RefreshTokens.TryRemove(handle, out var token)) return Error("invalid_grant", "invalid refresh token");
            if (token.ClientId != client.ClientId) return Error("invalid_grant", "refresh token was issued to another client");
            var now = DateTime.UtcNow;
            if (GrantStore.IsExpired(token, client.RefreshTokenExpiration, now)) return Error("invalid_grant", "refresh token expired");
            if (!await IsActiveAsync(token.Subject, client, "RefreshTokenValidation")) return Error("invalid_grant", "user is not active");
            // The refresh token is always replaced by a new handle, whatever the client's
            // RefreshTokenUsage says; IdentityServer4 keeps the same handle for clients set to
            // ReUse.
            return await UserTokensAsync(context, client, token.Subject, token.Scopes, null, new RefreshToken { CreationTime = token.CreationTime, LastUsed = now });
        }

        private async Task<(int, object)> UserTokensAsync(HttpContext context, Client client, ClaimsPrincipal subject, IList<string> scopes, string nonce, RefreshToken next)
        {
            var accessToken = await _tokens.CreateAccessTokenAsync(context, client, scopes, subject);
            var body = new Dictionary<string, object>
            {
                ["access_token"] = accessToken,
                ["expires_in"] = client.AccessTokenLifetime,
                ["token_type"] = "Bearer",
                ["scope"] = string.Join(" ", scopes)
            };
            if (scopes.Contains("openid"))
            {
                body["id_token"] = _tokens.CreateIdentityToken(context, client, subject, nonce, accessToken);
            }
            if (scopes.Contains(AuthorizeEndpoint.OfflineAccess))
            {
                next.ClientId = client.ClientId;
                next.Subject = subject;
                next.Scopes = scopes;
                var handle = GrantStore.NewHandle();
                _grants.RefreshTokens[handle] = next;
                body["refresh_token"] = handle;
            }
            return (200, body);
        }

        private async Task<bool> IsActiveAsync(ClaimsPrincipal subject, Client client, string caller)
        {
            var active = new IsActiveContext(subject, client, caller);
            await _profile.IsActiveAsync(active);
            return active.IsActive;
        }

        /// <summary>
        /// Only the SHA-256 hash of the sent secret is compared, and the type of each stored secret
        /// is ignored; IdentityServer4 also matches a stored SHA-512 hash and skips secrets that
        /// are not shared secrets.
        /// </summary>
        private static bool SecretMatches(Client client, string secret)
        {
            if (string.IsNullOrEmpty(secret)) return false;
            var hashed = Encoding.UTF8.GetBytes(secret.Sha256());
            var now = DateTime.UtcNow;
            return client.ClientSecrets.Any(s => !string.IsNullOrEmpty(s.Value)
                && (s.Expiration == null || s.Expiration > now)
                && CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(s.Value), hashed));
        }
    }
}

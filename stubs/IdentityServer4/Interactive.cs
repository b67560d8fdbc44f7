// Stand-in for IdentityServer4 4.x (not served by any registry): the authorize, userinfo and end-session endpoints.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using IdentityServer4.Configuration;
using IdentityServer4.Models;
using IdentityServer4.Services;
using IdentityServer4.Stores;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace IdentityServer4.Hosting
{
    /// <summary>
    /// The authorize endpoint: checks the client's request (redirect URI, response type against its
    /// grant types, scopes, nonce, PKCE), sends a user who is not signed in to the login page with the
    /// request as return URL (<c>/connect/authorize/callback?…</c>), and answers the client at its
    /// redirect URI with a code, tokens or an error.
    /// </summary>
    public class AuthorizeEndpoint
    {
        public const string OfflineAccess = "offline_access";

        /// <summary>The response types and the grant type each belongs to.</summary>
        public static readonly IReadOnlyDictionary<string, string> ResponseTypes = new Dictionary<string, string>
        {
            ["code"] = GrantType.AuthorizationCode,
            ["token"] = GrantType.Implicit,
            ["id_token"] = GrantType.Implicit,
            ["id_token token"] = GrantType.Implicit,
            ["code id_token"] = GrantType.Hybrid,
            ["code token"] = GrantType.Hybrid,
            ["code id_token token"] = GrantType.Hybrid
        };

        private static readonly string[] ResponseTypeOrder = { "code", "id_token", "token" };

        private readonly IClientStore _clients;
        private readonly IProfileService _profile;
        private readonly InMemoryResources _resources;
        private readonly TokenFactory _tokens;
        private readonly GrantStore _grants;
        private readonly IdentityServerOptions _options;
        private readonly ILogger<AuthorizeEndpoint> _logger;

        public AuthorizeEndpoint(IClientStore clients, IProfileService profile, InMemoryResources resources, TokenFactory tokens,
            GrantStore grants, IdentityServerOptions options, ILogger<AuthorizeEndpoint> logger)
        {
            _clients = clients; _profile = profile; _resources = resources; _tokens = tokens; _grants = grants; _options = options; _logger = logger;
        }

        public async Task ProcessAsync(HttpContext context, bool callback)
        {
            var raw = await IdentityServerMiddleware.ReadParametersAsync(context);

            // Until client and redirect URI are known good, errors are shown here, not sent on.
            var client = await _clients.FindClientByIdAsync(raw["client_id"] ?? string.Empty);
            if (client == null || !client.Enabled)
            {
                // Here a bad client or redirect URI gets a plain-text 400; IdentityServer4 sends
                // the browser to its configured error page instead.
                await ShowError(context, "unknown client");
                return;
            }
            var redirectUri = raw["redirect_uri"];
            if (string.IsNullOrEmpty(redirectUri) || !client.RedirectUris.Contains(redirectUri))
            {
                await ShowError(context, "invalid redirect_uri");
                return;
            }

            var state = raw["state"];
            var parts = (raw["response_type"] ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var responseType = string.Join(" ", ResponseTypeOrder.Where(parts.Contains));
            if (parts.Length == 0 || parts.Distinct().Count() != parts.Length || parts.Any(p => !ResponseTypeOrder.Contains(p))
                || !ResponseTypes.TryGetValue(responseType, out var grantType))
            {
                Answer(context, redirectUri, "query", Failure("unsupported_response_type", null, state));
                return;
            }
            bool returnsCode = parts.Contains("code"), returnsIdToken = parts.Contains("id_token"), returnsToken = parts.Contains("token");
            var responseMode = raw["response_mode"] ?? (responseType == "code" ? "query" : "fragment");
            // Only query and fragment exist in this stub; IdentityServer4 also accepts form_post,
            // which is refused here.
            if (responseMode != "fragment" && (responseMode != "query" || returnsToken || returnsIdToken))
            {
                Answer(context, redirectUri, "fragment", Failure("invalid_request", "invalid response_mode", state));
                return;
            }

            var error = Check(client, raw, grantType, returnsIdToken, returnsToken, out var scopes);
            if (error != null)
            {
                _logger.LogWarning("Authorize request of {clientId} refused: {error}", client.ClientId, error.Value.Description);
                Answer(context, redirectUri, responseMode, Failure(error.Value.Error, error.Value.Description, state));
                return;
            }

            var user = context.User;
            bool signedIn = user?.Identity?.IsAuthenticated == true && user.FindFirst("sub") != null;
            if (signedIn)
            {
                var active = new IsActiveContext(user, client, "AuthorizeEndpoint");
                await _profile.IsActiveAsync(active);
                signedIn = active.IsActive;
            }
            var prompt = (raw["prompt"] ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // prompt=none is not handled here, so a user who is not signed in is sent to the login
            // page, where IdentityServer4 returns login_required to the client.
            if (!signedIn || (!callback && prompt.Contains("login")))
            {
                // The return URL carries the request without its prompt, so the login is asked for once.
                var query = string.Join("&", raw.AllKeys.Where(k => k != "prompt")
                    .SelectMany(k => raw.GetValues(k).Select(v => Uri.EscapeDataString(k) + "=" + Uri.EscapeDataString(v))));
                var returnUrl = context.Request.PathBase + IdentityServerMiddleware.AuthorizeCallbackPath + "?" + query;
                context.Response.Redirect(context.Request.PathBase + _options.UserInteraction.LoginUrl + "?returnUrl=" + Uri.EscapeDataString(returnUrl));
                return;
            }

            // Client.RequireConsent is read nowhere on this path, so no consent step is shown,
            // unlike IdentityServer4 for clients that require consent.
            var response = new Dictionary<string, string>();
            string code = null, accessToken = null;
            if (returnsCode)
            {
                code = GrantStore.NewHandle();
                _grants.Codes[code] = new AuthorizationCode
                {
                    ClientId = client.ClientId,
                    Subject = user,
                    RedirectUri = redirectUri,
                    Scopes = scopes,
                    Nonce = raw["nonce"],
                    CodeChallenge = string.IsNullOrEmpty(raw["code_challenge"]) ? null : raw["code_challenge"]
                };
                response["code"] = code;
            }
            if (returnsToken)
            {
                accessToken = await _tokens.CreateAccessTokenAsync(context, client, scopes, user);
                response["access_token"] = accessToken;
                response["token_type"] = "Bearer";
                response["expires_in"] = client.AccessTokenLifetime.ToString();
                response["scope"] = string.Join(" ", scopes);
            }
            if (returnsIdToken)
            {
                response["id_token"] = _tokens.CreateIdentityToken(context, client, user, raw["nonce"], accessToken, code);
            }
            if (state != null) response["state"] = state;
            _logger.LogInformation("Authorize: {responseType} for user {sub} and client {clientId}", responseType, user.FindFirst("sub").Value, client.ClientId);
            Answer(context, redirectUri, responseMode, response);
        }

        /// <summary>Grant type, scopes, nonce and PKCE of the request; null when they are all right.</summary>
        private (string Error, string Description)? Check(Client client, NameValueCollection raw, string grantType, bool returnsIdToken, bool returnsToken, out List<string> scopes)
        {
            scopes = (raw["scope"] ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();
            if (!client.AllowedGrantTypes.Contains(grantType)) return ("unauthorized_client", "response type not allowed for client");
            if (returnsToken && !client.AllowAccessTokensViaBrowser) return ("unauthorized_client", "client may not receive access tokens via browser");
            if (scopes.Count == 0) return ("invalid_scope", "no scope");

            var identityNames = _resources.IdentityResources.Where(r => r.Enabled).Select(r => r.Name).ToHashSet();
            var apiScopeNames = _resources.ApiScopes.Where(s => s.Enabled).Select(s => s.Name).ToHashSet();
            foreach (var s in scopes)
            {
                if (s == OfflineAccess ? !client.AllowOfflineAccess : !client.AllowedScopes.Contains(s)) return ("invalid_scope", "scope not allowed: " + s);
                if (s != OfflineAccess && !identityNames.Contains(s) && !apiScopeNames.Contains(s)) return ("invalid_scope", "invalid scope: " + s);
            }
            bool openId = scopes.Contains("openid");
            if (!openId && (returnsIdToken || scopes.Any(identityNames.Contains))) return ("invalid_scope", "openid scope missing");
            if (openId && grantType != GrantType.AuthorizationCode && string.IsNullOrEmpty(raw["nonce"])) return ("invalid_request", "nonce required");

            if (grantType != GrantType.Implicit)
            {
                if (string.IsNullOrEmpty(raw["code_challenge"]))
                {
                    if (client.RequirePkce) return ("invalid_request", "code challenge required");
                }
                else if (raw["code_challenge_method"] != "S256")
                {
                    // A missing code_challenge_method is refused here as well; IdentityServer4
                    // takes a missing method as plain, which it accepts only from clients allowed
                    // plain-text PKCE, while this stub refuses plain for every client.
                    return ("invalid_request", "transform algorithm not supported");
                }
            }
            return null;
        }

        private static Dictionary<string, string> Failure(string error, string description, string state)
        {
            var response = new Dictionary<string, string> { ["error"] = error };
            if (description != null) response["error_description"] = description;
            if (state != null) response["state"] = state;
            return response;
        }

        /// <summary>Sends the browser to the client's redirect URI with the answer in its query or fragment.</summary>
        private static void Answer(HttpContext context, string redirectUri, string responseMode, Dictionary<string, string> values)
        {
            var parameters = string.Join("&", values.Select(kv => Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value)));
            var separator = responseMode == "query" ? (redirectUri.Contains('?') ? "&" : "?") : "#";
            context.Response.Redirect(redirectUri + separator + parameters);
        }

        private static async Task ShowError(HttpContext context, string message)
        {
            context.Response.StatusCode = 400;
            context.Response.ContentType = "text/plain; charset=UTF-8";
            await context.Response.WriteAsync("Sign-in request refused: " + message);
        }
    }

    /// <summary>The userinfo endpoint: the profile claims of the identity scopes of a valid access token.</summary>
    public class UserInfoEndpoint
    {
        private readonly IClientStore _clients;
        private readonly IProfileService _profile;
        private readonly InMemoryResources _resources;
        private readonly TokenFactory _tokens;

        public UserInfoEndpoint(IClientStore clients, IProfileService profile, InMemoryResources resources, TokenFactory tokens)
        {
            _clients = clients; _profile = profile; _resources = resources; _tokens = tokens;
        }

        public async Task<(int status, object body)> ProcessAsync(HttpContext context)
        {
            var auth = context.Request.Headers.Authorization.ToString();
            var token = auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? auth.Substring(7).Trim() : null;
            var principal = string.IsNullOrEmpty(token) ? null : _tokens.Validate(context, token, validateLifetime: true);
            var sub = principal?.FindFirst("sub")?.Value;
            if (sub == null)
            {
                context.Response.Headers.WWWAuthenticate = "Bearer error=\"invalid_token\"";
                return (401, new Dictionary<string, object> { ["error"] = "invalid_token" });
            }
            var scopes = principal.FindAll("scope").Select(c => c.Value).ToList();
            if (!scopes.Contains("openid"))
            {
                return (403, new Dictionary<string, object> { ["error"] = "insufficient_scope" });
            }

            var client = await _clients.FindClientByIdAsync(principal.FindFirst("client_id")?.Value ?? string.Empty);
            var active = new IsActiveContext(principal, client, "UserInfoRequestValidator");
            await _profile.IsActiveAsync(active);
            if (!active.IsActive)
            {
                return (401, new Dictionary<string, object> { ["error"] = "invalid_token" });
            }

            var claimTypes = _resources.IdentityResources.Where(r => r.Enabled && scopes.Contains(r.Name)).SelectMany(r => r.UserClaims).Distinct().ToList();
            var profile = new ProfileDataRequestContext(principal, client, "UserInfoEndpoint", claimTypes);
            await _profile.GetProfileDataAsync(profile);
            var body = new Dictionary<string, object> { ["sub"] = sub };
            foreach (var group in profile.IssuedClaims.Where(c => c.Type != "sub").GroupBy(c => c.Type))
            {
                body[group.Key] = group.Count() == 1 ? group.First().Value : group.Select(c => c.Value).ToArray();
            }
            return (200, body);
        }
    }

    /// <summary>
    /// The end-session endpoint: a request with a valid id_token_hint (and, if given, a post-logout
    /// redirect URI of that client) is kept as logout request and the browser is sent to the logout
    /// page with its id.
    /// </summary>
    public class EndSessionEndpoint
    {
        private readonly IClientStore _clients;
        private readonly TokenFactory _tokens;
        private readonly GrantStore _grants;
        private readonly IdentityServerOptions _options;

        public EndSessionEndpoint(IClientStore clients, TokenFactory tokens, GrantStore grants, IdentityServerOptions options)
        {
            _clients = clients; _tokens = tokens; _grants = grants; _options = options;
        }

        public async Task ProcessAsync(HttpContext context)
        {
            var raw = await IdentityServerMiddleware.ReadParametersAsync(context);
            string hint = raw["id_token_hint"], postLogout = raw["post_logout_redirect_uri"], state = raw["state"];
            var url = context.Request.PathBase + _options.UserInteraction.LogoutUrl;

            if (!string.IsNullOrEmpty(hint))
            {
                var principal = _tokens.Validate(context, hint, validateLifetime: false);
                var client = principal == null ? null : await _clients.FindClientByIdAsync(principal.FindFirst("aud")?.Value ?? string.Empty);
                if (client == null)
                {
                    // This refusal and the two below answer with a plain-text 400; IdentityServer4
                    // logs an invalid end-session request and still sends the browser to the
                    // logout page.
                    await refuse(context, "invalid id_token_hint");
                    return;
                }
                var request = new LogoutRequest { ClientId = client.ClientId, ClientName = client.ClientName, SubjectId = principal.FindFirst("sub")?.Value };
                if (!string.IsNullOrEmpty(postLogout))
                {
                    if (!client.PostLogoutRedirectUris.Contains(postLogout))
                    {
                        await refuse(context, "invalid post_logout_redirect_uri");
                        return;
                    }
                    request.PostLogoutRedirectUri = state == null ? postLogout
                        : postLogout + (postLogout.Contains('?') ? "&" : "?") + "state=" + Uri.EscapeDataString(state);
                }
                var logoutId = GrantStore.NewHandle();
                _grants.LogoutRequests[logoutId] = request;
                url += "?logoutId=" + logoutId;
            }
            else if (!string.IsNullOrEmpty(postLogout))
            {
                await refuse(context, "post_logout_redirect_uri needs an id_token_hint");
                return;
            }
            context.Response.Redirect(url);
        }

        private static async Task refuse(HttpContext context, string message)
        {
            context.Response.StatusCode = 400;
            context.Response.ContentType = "text/plain; charset=UTF-8";
            await context.Response.WriteAsync("Logout request refused: " + message);
        }
    }
}

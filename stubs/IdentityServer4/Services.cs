// Stand-in for IdentityServer4 4.x (not served by any registry): service interfaces and their plain implementations.
using System;
using System.Linq;
using System.Threading.Tasks;
using IdentityServer4.Events;
using IdentityServer4.Hosting;
using IdentityServer4.Models;
using IdentityServer4.Stores;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Logging;

namespace IdentityServer4.Stores
{
    public interface IClientStore
    {
        Task<Client> FindClientByIdAsync(string clientId);
    }
}

namespace IdentityServer4.Services
{
    public interface IProfileService
    {
        Task GetProfileDataAsync(ProfileDataRequestContext context);
        Task IsActiveAsync(IsActiveContext context);
    }

    public interface IEventService
    {
        Task RaiseAsync(Event evt);
    }

    public interface IIdentityServerInteractionService
    {
        Task<AuthorizationRequest> GetAuthorizationContextAsync(string returnUrl);
        bool IsValidReturnUrl(string returnUrl);
        Task<LogoutRequest> GetLogoutContextAsync(string logoutId);
    }

    /// <summary>Writes every event to the log.</summary>
    public class DefaultEventService : IEventService
    {
        private readonly ILogger<DefaultEventService> _logger;

        public DefaultEventService(ILogger<DefaultEventService> logger) { _logger = logger; }

        public Task RaiseAsync(Event evt)
        {
            if (evt == null) throw new ArgumentNullException(nameof(evt));
            // Every event is logged here; IdentityServer4's DefaultEventService raises only the
            // event kinds enabled in its event options, all off by default, and hands them to an
            // event sink.
            evt.TimeStamp = DateTime.UtcNow;
            var level = evt.EventType == EventTypes.Failure || evt.EventType == EventTypes.Error ? LogLevel.Warning : LogLevel.Information;
            _logger.Log(level, "{Category} {Name} ({Id}): {Message}", evt.Category, evt.Name, evt.Id, evt.ToString());
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Reads authorization requests from return URLs that point at the authorize callback
    /// (<c>/connect/authorize/callback?client_id=…&amp;redirect_uri=…</c>).
    /// </summary>
    public class DefaultIdentityServerInteractionService : IIdentityServerInteractionService
    {
        public const string AuthorizeCallbackPath = IdentityServerMiddleware.AuthorizeCallbackPath;
        private readonly IClientStore _clients;
        private readonly GrantStore _grants;

        public DefaultIdentityServerInteractionService(IClientStore clients, GrantStore grants) { _clients = clients; _grants = grants; }

        public bool IsValidReturnUrl(string returnUrl)
        {
            if (string.IsNullOrEmpty(returnUrl) || !IsLocalUrl(returnUrl)) return false;
            var path = returnUrl.Split('?')[0];
            return path.EndsWith(AuthorizeCallbackPath, StringComparison.Ordinal);
        }

        public async Task<AuthorizationRequest> GetAuthorizationContextAsync(string returnUrl)
        {
            if (!IsValidReturnUrl(returnUrl)) return null;
            var idx = returnUrl.IndexOf('?');
            var query = idx < 0 ? null : QueryHelpers.ParseQuery(returnUrl.Substring(idx));
            var clientId = query != null && query.TryGetValue("client_id", out var c) ? c.ToString() : null;
            if (string.IsNullOrEmpty(clientId)) return null;
            // Only client and redirect URI are checked here; IdentityServer4 runs the whole
            // authorize-request validation on the return URL and returns null if any of it fails.
            var client = await _clients.FindClientByIdAsync(clientId);
            if (client == null || !client.Enabled) return null;
            var redirectUri = query.TryGetValue("redirect_uri", out var r) ? r.ToString() : null;
            if (redirectUri == null || !client.RedirectUris.Contains(redirectUri)) return null;

            var request = new AuthorizationRequest
            {
                Client = client,
                RedirectUri = redirectUri,
                LoginHint = query.TryGetValue("login_hint", out var lh) ? lh.ToString() : null,
                ScopesRequested = query.TryGetValue("scope", out var s) ? s.ToString().Split(' ', StringSplitOptions.RemoveEmptyEntries) : Array.Empty<string>()
            };
            var acr = query.TryGetValue("acr_values", out var a) ? a.ToString() : null;
            request.IdP = acr?.Split(' ').FirstOrDefault(v => v.StartsWith("idp:", StringComparison.Ordinal))?.Substring(4);
            foreach (var kv in query) request.Parameters.Add(kv.Key, kv.Value.ToString());
            return request;
        }

        /// <summary>
        /// The logout request the end-session endpoint kept under this id; without one the request
        /// names no client and the user is asked to confirm.
        /// </summary>
        public Task<LogoutRequest> GetLogoutContextAsync(string logoutId)
        {
            if (!string.IsNullOrEmpty(logoutId) && _grants.LogoutRequests.TryGetValue(logoutId, out var request))
            {
                return Task.FromResult(request);
            }
            return Task.FromResult(new LogoutRequest());
        }

        private static bool IsLocalUrl(string url)
        {
            if (url[0] == '/') return url.Length == 1 || (url[1] != '/' && url[1] != '\\');
            if (url[0] == '~' && url.Length > 1 && url[1] == '/') return url.Length == 2 || (url[2] != '/' && url[2] != '\\');
            return false;
        }
    }
}

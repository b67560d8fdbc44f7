/*
 * Supplies the IdentityServer4 client definitions through the IClientStore lookup interface. The
 * constructor builds the whole client list once, from configuration values and the hosting
 * environment. FindClientByIdAsync then answers each lookup from that in-memory list, so
 * configuration changes are only picked up when a new store instance is created. Some clients have
 * fixed identifiers and redirect targets, while others take their identifier, secret, lifetime or
 * redirect URL from configuration.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using IdentityServer4.Models;
using cyroRel.Web.Identity.Services;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;

namespace cyroRel.Web.IdentityServer.Config
{
    using IdentityServer4.Stores;
    using System.Linq;

    /// <summary>
    /// The in point client store. This stores the clients used by the cyroRel interface as well as third party
    /// applications.
    /// </summary>
    public class ClientStore : IClientStore
    {
        /// <summary>
        /// Source of every configurable value used in createClients. The AuthConfig and
        /// GeneralConfig sections are read only once, during construction.
        /// </summary>
        private readonly IConfigService _configService;
        /// <summary>
        /// Used only to decide whether the Swagger redirect URL is allowed, which happens when the
        /// environment is not Production.
        /// </summary>
        private readonly IWebHostEnvironment _env;
        /// <summary>
        /// The empty initializer is replaced wholesale by the list built in createClients, so
        /// lookups never see a partly filled list.
        /// </summary>
        private List<Client> _myClients = new List<Client>();

        public ClientStore(IConfigService configService, IWebHostEnvironment env)
        {
            _configService = configService;
            _env = env;
            // Runs last, after both dependencies are assigned, because createClients dereferences
            // them immediately.
            createClients();
        }

        /// <summary>
        /// Lookup is ordinal and case-insensitive, so "CYROREL.WEB" matches "cyroRel.Web". If two
        /// clients share an identifier, the first one in list order is returned.
        /// </summary>
        public Task<Client> FindClientByIdAsync(string clientId)
        {
            // FirstOrDefault yields null when no client matches. IdentityServer treats a null
            // client as unknown.
            var client = _myClients.FirstOrDefault(c => c.ClientId.Equals(clientId,
                                                           System.StringComparison.OrdinalIgnoreCase));

            // The list is already in memory, so a completed task is returned and no asynchronous
            // work happens.
            return Task.FromResult(client);
        }

        /// <summary>
        /// Builds the full set of clients. Each property comes straight from configuration at the
        /// time of the call, so a changed configuration needs a new ClientStore instance.
        /// </summary>
        private void createClients()
        {
            // The same list instance is assigned to the web client and to both impersonation
            // clients. Any URL added to it, such as the Swagger one, is therefore accepted as a
            // redirect by all three.
            List<string> redirectUris = new List<string> {_configService.AuthConfig.RedirectUrl};
            // The Swagger callback is added only outside Production and only when configured. For
            // example, in a Development environment with a non-empty RedirectUrlSwagger, the list
            // holds two entries; in Production it always holds only RedirectUrl.
            if (!_env.IsProduction() && !string.IsNullOrEmpty(_configService.AuthConfig.RedirectUrlSwagger))
            {
                redirectUris.Add(_configService.AuthConfig.RedirectUrlSwagger);
            }

            // Lifetimes are in seconds: 7 * 24 * 60 * 60 = 604800, which is one week, and 86400 is
            // one day. Secrets are passed through the IdentityServer4 Sha256 extension, so the
            // stored value is the hash that presented secrets are compared against. The
            // impersonation clients use a custom "impersonation" grant type string rather than a
            // built-in one, and only the WebDAV client can be switched off through its Enabled
            // flag. The desktop client uses the code flow with PKCE and no client secret, and its
            // refresh tokens use sliding expiration.
            _myClients = new List<Client>
                       {
                           new Client
                           {
                               // The back-channel logout URI is derived by replacing every
                               // "/callback" in RedirectUrl with the configured Api path followed
                               // by "/logout". For example, "/app/callback" with Api "/api"
                               // becomes "/app/api/logout". If RedirectUrl contains no
                               // "/callback", the URI equals RedirectUrl unchanged.
                               ClientId = "cyroRel.Web",
                               ClientName = "cyroRel.Web Client",
                               AllowedGrantTypes = GrantTypes.Implicit,
                               AllowAccessTokensViaBrowser = true,
                               RequireConsent = false,
                               AccessTokenLifetime = 7 * 24 * 60 * 60,
                               RedirectUris = redirectUris,
                               PostLogoutRedirectUris = { _configService.AuthConfig.LogoutRedirectUrl },
                               BackChannelLogoutSessionRequired = false,
                               BackChannelLogoutUri = _configService.AuthConfig.RedirectUrl.Replace("/callback", _configService.GeneralConfig.Api + "/logout"),
                               AllowedScopes = { "openid", "cyroRel.Web.API", "cyroRel.Core.API" },
                               AllowOfflineAccess = true
                           },

                           new Client
                           {
                               Enabled = _configService.AuthConfig.IPWebdav.Enabled,
                               ClientId = _configService.AuthConfig.IPWebdav.ClientId,
                               ClientName = "cyroRel.WebDAV Client",
                               AllowedGrantTypes = GrantTypes.Implicit,
                               AllowAccessTokensViaBrowser = true,
                               RequireConsent = false,
                               AccessTokenLifetime = _configService.AuthConfig.IPWebdav.AccessTokenLifetime,
                               RedirectUris = new List<string> { _configService.AuthConfig.IPWebdav.RedirectUrl },
                               AllowedScopes = { "openid", "cyroRel.Core.API" },
                               AllowOfflineAccess = true
                           },

                           new Client
                           {
                               ClientId = _configService.AuthConfig.HttpImpersonation.ClientId,
                               ClientName = _configService.AuthConfig.HttpImpersonation.ClientId,
                               ClientSecrets = { new Secret(_configService.AuthConfig.HttpImpersonation.ClientSecret.Sha256()) },
                               AllowedGrantTypes = { "impersonation" },
                               AccessTokenLifetime = 86400, // 1 day
                               RedirectUris = redirectUris,
                               PostLogoutRedirectUris = { _configService.AuthConfig.LogoutRedirectUrl },
                               AllowedScopes = { "openid", "cyroRel.Web.API", "cyroRel.Core.API" }
                           },

                           new Client
                           {
                               ClientId = _configService.AuthConfig.SecureParamsImpersonation.ClientId,
                               ClientName = _configService.AuthConfig.SecureParamsImpersonation.ClientId,
                               ClientSecrets = { new Secret(_configService.AuthConfig.SecureParamsImpersonation.ClientSecret.Sha256()) },
                               AllowedGrantTypes = { "impersonation" },
                               AccessTokenLifetime = 86400, // 1 day
                               RedirectUris = redirectUris,
                               PostLogoutRedirectUris = { _configService.AuthConfig.LogoutRedirectUrl },
                               AllowedScopes = { "openid", "cyroRel.Web.API", "cyroRel.Core.API" }
                           },

                           new Client
                           {
                               ClientId = _configService.AuthConfig.ApiAuthentication.Admin.ClientId,
                               ClientName = _configService.AuthConfig.ApiAuthentication.Admin.ClientId,
                               ClientSecrets = { new Secret(_configService.AuthConfig.ApiAuthentication.Admin.ClientSecret.Sha256()) },
                               AllowedGrantTypes = GrantTypes.ClientCredentials,
                               AccessTokenLifetime = _configService.AuthConfig.ApiAuthentication.Admin.AccessTokenLifetime,
                               AllowedScopes = { "cyroRel.Core.API", "cyroRel.Core.AdminAPI" },
                           },

                           new Client
                           {
                               ClientId = "cyroRel.Client",
                               ClientName = "cyroRel.Client WPF login",
                               AllowedGrantTypes = GrantTypes.Code,
                               AllowAccessTokensViaBrowser = true,
                               RequireConsent = false,
                               RequireClientSecret = false,
                               RequirePkce = true,
                               RedirectUris = { "http://localhost/cyroRel.Client.WPF" },
                               RefreshTokenExpiration = TokenExpiration.Sliding,
                               AllowedScopes = { "openid", "cyroRel.Core.API" },
                               AllowOfflineAccess = true
                           },
                           new Client
                           {
                               ClientId = "cyroRel.Docs",
                               ClientName = "cyroRel.Docs Client",
                               AllowedGrantTypes = GrantTypes.Implicit,
                               AllowAccessTokensViaBrowser = true,
                               RequireConsent = false,
                               AccessTokenLifetime = 7 * 24 * 60 * 60,
                               RedirectUris = new[]
                               {
                                   // client side dev
                                   "http://localhost:3001/docs/cyroRel.Enterprise/blog/",
                                   "http://localhost:3001/docs/cyroRel.Web/blog/",
                                   "http://localhost:3001/docs/cyroRel.WF/blog/",
                                   "http://localhost:3000/docs/cyroRel.WF/blog/",
                                   // client side test
                                   "http://docs-test.example/docs/cyroRel.Enterprise/blog/",
                                   "http://docs-test.example/docs/cyroRel.Web/blog/",
                                   "http://docs-test.example/docs/cyroRel.WF/blog/",
                                   // client side production
                                   "https://docs-portal.example/docs/cyroRel.Enterprise/blog/",
                                   "https://docs-portal.example/docs/cyroRel.Web/blog/",
                                   "https://docs-portal.example/docs/cyroRel.WF/blog/"
                               },
                               BackChannelLogoutSessionRequired = false,
                               AllowedScopes = { "openid", "cyroRel.Docs" },
                               AllowOfflineAccess = true
                           },
                           new Client
                           {
                               ClientId = _configService.AuthConfig.IPWorkflow.ClientId,
                               ClientName = "cyroRel.WF UI login",
                               ClientSecrets = { new Secret(_configService.AuthConfig.IPWorkflow.ClientSecret.Sha256()) },
                               RequireConsent = false,
                               AllowedGrantTypes = GrantTypes.Code,
                               AccessTokenLifetime = _configService.AuthConfig.IPWorkflow.AccessTokenLifetime,
                               RedirectUris = { _configService.AuthConfig.IPWorkflow.RedirectUrl?.ToString() },
                               AllowedScopes = new List<string> { "openid", "profile" }
                           },
                       };
        }
    }
}

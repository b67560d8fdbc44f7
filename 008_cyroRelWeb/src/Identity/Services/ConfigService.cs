/*
 * Loads the identity service's settings from IConfiguration into typed sections once, in the
 * constructor. Validated sections fall back to new default instances when absent. The constructor
 * then derives values that were left unset: the authority, the core URL and the workflow redirect
 * from the Urls section, and a base-name-prefixed branding image. Construction fails unless a
 * certificate with a private key is loaded. Two methods project small subsets of the result into
 * anonymous objects for public JSON.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using cyroRel.Web.Common.Config;
using cyroRel.Web.Common.Utils.Config;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.Configuration;

namespace cyroRel.Web.Identity.Services
{
    public class ConfigService : IConfigService
    {
        public X509Certificate2 Certificate { get; private set; }
        public ServerHostConfig IdentityHostConfig { get; private set; }
        public GeneralConfig GeneralConfig { get; private set; }
        public AuthenticationConfig AuthConfig { get; private set; }
        public BrandingConfig BrandingConfig { get; private set; }
        public UrlsConfig UrlsConfig { get; private set; }

        public KestrelServerOptions HostConfig { get; private set; }

        /// <summary>
        /// Order matters here: MaybeFixBrandingImage reads IdentityHostConfig, so the host section
        /// must be loaded first, and every URL rule below reads UrlsConfig.
        /// </summary>
        public ConfigService(IConfiguration configuration, string contentRootPath)
        {
            this.IdentityHostConfig = configuration.GetValidatedConfig<ServerHostConfig>("Identity") ?? new ServerHostConfig();
            this.GeneralConfig = configuration.GetValidatedConfig<GeneralConfig>() ?? new GeneralConfig();
            this.BrandingConfig = configuration.GetValidatedConfig<BrandingConfig>() ?? new BrandingConfig();
            // Unlike the other sections, this one gets no default instance, so UrlsConfig is null
            // when the Urls section is missing; the later checks use null-conditional access for
            // that case.
            this.UrlsConfig = configuration.GetSection("Urls").Get<UrlsConfig>();

            this.AuthConfig = configuration.GetValidatedConfig<AuthenticationConfig>() ?? new AuthenticationConfig();
            this.AuthConfig.Google.IsValid();
            this.AuthConfig.HttpImpersonation.IsValid();
            this.AuthConfig.Microsoft.IsValid();
            this.AuthConfig.Salesforce.IsValid();
            this.AuthConfig.IPWorkflow.IsValid();
            this.AuthConfig.MultiUser.IsValid();

            this.MaybeFixBrandingImage(this.BrandingConfig, this.IdentityHostConfig);

            // An explicit Authority always wins; the Urls value only fills an empty one.
            if (String.IsNullOrEmpty(this.AuthConfig.Authority))
            {
                if (this.UrlsConfig?.cyroRelIdentity != null)
                {
                    this.AuthConfig.Authority = this.UrlsConfig.cyroRelIdentity.ToString();
                }
            }

            // Precedence is explicit CoreUrl, then Urls:cyroRelCore, then the built-in default.
            // The default is also written back to Urls, when present, so both sections agree.
            if (String.IsNullOrEmpty(this.GeneralConfig.CoreUrl))
            {
                if (this.UrlsConfig?.cyroRelCore != null)
                {
                    this.GeneralConfig.CoreUrl = this.UrlsConfig.cyroRelCore.ToString();
                }
                else
                {
                    this.GeneralConfig.CoreUrl = this.GeneralConfig.GetCoreUrl();
                    if (this.UrlsConfig != null)
                    {
                        this.UrlsConfig.cyroRelCore = new Uri(this.GeneralConfig.CoreUrl);
                    }
                }
            }

            if (String.IsNullOrEmpty(this.AuthConfig.IPWorkflow?.RedirectUrl?.ToString()))
            {
                if (this.UrlsConfig?.cyroRelWF == null)
                {
                    this.AuthConfig.IPWorkflow.Enabled = false;
                }
                else
                {
                    this.AuthConfig.IPWorkflow.Enabled = true;
                    var wfUrl = new UriBuilder(this.UrlsConfig.cyroRelWF);
                    wfUrl.Path += "callback";
                    this.AuthConfig.IPWorkflow.RedirectUrl = wfUrl.Uri;
                }
            }

            this.Certificate = configuration.GetCertificate(contentRootPath);
            // A certificate without a private key is rejected here, so the constructor throws
            // instead of returning a half-usable service.
            if (!this.Certificate.HasPrivateKey)
            {
                throw new ArgumentException("The specified Certificate does not have a Private key and cannot be used!");
            }
        }

        /// <summary>
        /// Provides public identity JSON
        /// </summary>
        public object GetPublicAuthenticationJson()
        {
            // Only these four authentication values are exposed; the provider sub-sections are
            // left out.
            return new
            {
                this.AuthConfig.Authority,
                this.AuthConfig.RedirectUrl,
                this.AuthConfig.LogoutRedirectUrl,
                this.AuthConfig.ForceLogin
            };
        }

        /// <summary>
        /// Provides public host JSON
        /// </summary>
        public object GetPublicHostJson()
        {
            return new
            {
                this.IdentityHostConfig.Basename
            };
        }

        #region Private Methods
        /// <summary>
        /// Prefixes the top bar image with the host base name, but only when a base name is set and
        /// the image still equals the default (compared case-insensitively), so custom images are
        /// left alone. After one run the image no longer matches the default, so calling this again
        /// changes nothing.
        /// </summary>
        private void MaybeFixBrandingImage(BrandingConfig branding, ServerHostConfig host)
        {
            if (String.IsNullOrEmpty(host.Basename))
            {
                return;
            }

            if (!branding.Topbar.Image.Equals(new BrandingConfig.BrandingTopBarConfig().Image, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            branding.Topbar.Image = host.Basename + branding.Topbar.Image;
        }
        #endregion
    }
}

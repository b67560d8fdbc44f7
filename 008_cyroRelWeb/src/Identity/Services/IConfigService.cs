namespace cyroRel.Web.Identity.Services
{
    using System.Security.Cryptography.X509Certificates;
    using cyroRel.Web.Common.Config;

    /// <summary>
    /// The ConfigService interface allows accessing the cyroRel configurations as needed within the application.
    /// </summary>
    public interface IConfigService
    {
        /// <summary>
        /// Gets the certificate.
        /// </summary>
        /// <value>
        /// The certificate.
        /// </value>
        X509Certificate2 Certificate { get; }

        /// <summary>
        /// Gets the identity host configuration.
        /// </summary>
        /// <value>
        /// The identity host configuration.
        /// </value>
        ServerHostConfig IdentityHostConfig { get; }

        /// <summary>
        /// Gets the general config.
        /// </summary>
        /// <value>
        /// The general config.
        /// </value>
        GeneralConfig GeneralConfig { get; }

        /// <summary>
        /// Gets the auth config.
        /// </summary>
        /// <value>
        /// The auth config.
        /// </value>
        AuthenticationConfig AuthConfig { get; }

        /// <summary>
        /// Gets the branding config.
        /// </summary>
        /// <value>
        /// The branding config.
        /// </value>
        BrandingConfig BrandingConfig { get; }

        /// <summary>
        /// Gets the urls configuration.
        /// </summary>
        /// <value>
        /// The urls configuration.
        /// </value>
        UrlsConfig UrlsConfig { get; }

        /// <summary>
        /// Gets the public authentication json.
        /// </summary>
        /// <returns>A public version of the authentication config as a json object.</returns>
        object GetPublicAuthenticationJson();

        object GetPublicHostJson();
    }
}

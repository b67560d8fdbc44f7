/*
 * Exposes the loaded host, general, authentication, branding and URL settings. Reload takes an
 * IConfiguration to refresh them, so readers see new values after it returns.
 */
using cyroRel.Web.Common.Config;
using cyroRel.Web.Domain.ConfigDTO;
using Microsoft.Extensions.Configuration;

namespace cyroRel.Web.Domain.Services;

public interface IConfigService
{    
    ServerHostConfig WebHostConfig { get; }

    GeneralConfigWithExtras GeneralConfig { get; }

    AuthenticationConfig AuthConfig { get; }

    BrandingConfig BrandingConfig { get; }

    UrlsConfigExtended UrlsConfig { get; }

    void Reload(IConfiguration configuration);
}

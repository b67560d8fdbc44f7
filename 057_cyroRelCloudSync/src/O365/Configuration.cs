using System.ComponentModel.DataAnnotations;
using System.Globalization;
using Microsoft.Extensions.Configuration;

namespace cyroRel.CloudSync.O365;

/// <summary>
/// O365 configuration.
/// </summary>
public class Configuration
{
    /// <summary>
    /// Gets the URL endpoint for the login instance.
    /// </summary>
    public string Instance { get; set; } = "https://login.microsoftonline.com/{0}";

    /// <summary>
    /// Gets the azure activity directory tenant.
    /// </summary>
    public string Tenant { get; set; }

    /// <summary>
    /// The OAuth authority.
    /// </summary>
    public string Authority
    {
        get
        {
            // An empty or null Instance falls back to the public login template, so Tenant always
            // ends up in the authority.
            if (string.IsNullOrEmpty(Instance))
                return string.Format(CultureInfo.InvariantCulture, "https://login.microsoftonline.com/{0}", Tenant);
            // Instance is a format string. Tenant fills {0}, so a template without {0} drops the
            // tenant, and one with {1} or higher throws FormatException.
            return string.Format(CultureInfo.InvariantCulture, Instance, Tenant);
        }
    }

    /// <summary>
    /// Gets the client ID of the application. Used as part of the OAuth authentication mechanism.
    /// </summary>
    public string ClientId { get; set; }

    /// <summary>
    /// Gets the client ID or returns the default we are using.
    /// </summary>
    public string ClientIdOrDefault { get {

        // When no ClientId is configured, a fixed placeholder id is returned instead of null or
        // empty.
        if (!string.IsNullOrEmpty(ClientId))
            return ClientId;

        return "00000000-0000-0000-0000-000000000000";
    } }

    /// <summary>
    /// Gets the client secret of the application. Used as part of the Client Credential OAuth mechanism.
    /// </summary>
    public string ClientSecret { get; set; }

    /// <summary>
    /// Gets the certificate to use for client certificate authentication. Used as part of the Client Credential OAuth mechanism.
    /// </summary>
    public string ClientCertificate { get; set; }

    /// <summary>
    /// Gets the url that should receive change notifications.
    /// </summary>
    public string NotificationUrl { get; set; }

    /// <summary>
    /// Disabled O365.
    /// </summary>
    public bool Disable { get; set; }
}

using System.Diagnostics;

namespace cyroRel.API;

/// <summary>
/// Stores environment and connection related information about an environment's address, like its name
/// and its services' network address.
/// </summary>
[DebuggerDisplay("{Name} from {Source}")]
public class EnvironmentAddress
{
    public const string DefaultName = "default";

    public EnvironmentAddress(string source, string? name = null, string? description = null)
    {
        // Name is fixed here, so changing Source later does not change Name.
        this.Source = source;
        this.Name = name ?? source;
        // A null or empty description falls back to Name, which falls back to source. For example,
        // new EnvironmentAddress("srv01") gives Name and Description both "srv01".
        this.Description = description == null || string.IsNullOrEmpty(description) ? this.Name : description;
    }

    /// <summary>
    /// The environment name used in the <see cref="EnvironmentManager"/>. Used for searching and sorting on the unique 
    /// identifier.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// The name of the environment displayed to user
    /// </summary>
    public string? Description { get; }

    /// <summary>
    /// The network address of the environment or the devicegroup (URL) in case of HTTP services, network share with cyroRel Samba
    /// </summary>
    public string? ServiceUrl { get; set; }

    /// <summary>
    /// The network address of the Web environment of the environment or the device group (URL)
    /// </summary>
    public string? WebUrl { get; set; }

    /// <summary>
    /// The identity server address of the environment or the devicegroup (URL)
    /// </summary>
    public string? IdentityUrl { get; set; }

    /// <summary>
    /// The core server address of the environment or the devicegroup (URL)
    /// </summary>
    public string? CoreUrl { get; set; }

    /// <summary>
    /// The original server uri/address the settings about the environment were gathered. This helps us back 
    /// track where we got the settings from.
    /// </summary>
    public string? Source { get; set; }

    /// <summary>
    /// Property to store if preferably classic or http clientmode should be used in the Content Browser mobile 
    /// environment selection view 
    /// </summary>
    public string? ForceClientMode { get; set; }
}

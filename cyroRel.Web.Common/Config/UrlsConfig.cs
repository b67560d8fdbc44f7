using System;

namespace cyroRel.Web.Common.Config
{
  /// <summary>
  /// The "Urls" section of the cyroRel configuration: the addresses of the cyroRel services.
  /// Its callers (022, 031, 043, 057, 065, 008) bind it with
  /// <c>GetSection("Urls").Get&lt;UrlsConfig&gt;()</c> and derive their own UrlsConfigExtended from it.
  /// </summary>
  public class UrlsConfig
  {
    /// <summary>
    /// The services that host themselves through UseCustomKestrel; each takes its endpoint from
    /// the key of its name in the "Urls" section.
    /// </summary>
    public enum Service
    {
      Server,
      Identity,
      cloudsync
    }

    /// <summary>URL of the cyroRel web server (ends with a slash; callers append relative paths).</summary>
    public Uri cyroRelWeb { get; set; }

    /// <summary>URL of the cyroRel identity server.</summary>
    public Uri cyroRelIdentity { get; set; }

    /// <summary>URL of the cyroRel Core REST API.</summary>
    public Uri cyroRelCore { get; set; }

    /// <summary>URL of the cyroRel.WF workflow service; null when no workflow service is used.</summary>
    public Uri cyroRelWF { get; set; }
  }
}

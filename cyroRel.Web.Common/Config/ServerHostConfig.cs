using System.Collections.Generic;

namespace cyroRel.Web.Common.Config
{
  /// <summary>
  /// Host settings of a cyroRel web service ("Web" section of the server, "Identity" section of the
  /// identity server). Read by 008, 031, 043 and 065.
  /// </summary>
  public class ServerHostConfig
  {
    /// <summary>Path prefix under which the service is published (e.g. behind a reverse proxy).</summary>
    public string Basename { get; set; }

    /// <summary>The service runs behind a reverse proxy: client address and scheme come from X-Forwarded-* headers.</summary>
    public bool UseProxy { get; set; }

    /// <summary>Addresses of trusted proxies.</summary>
    public List<string> ProxyIPs { get; set; } = new List<string>();

    /// <summary>Networks of trusted proxies in CIDR notation.</summary>
    public List<string> ProxyIPRanges { get; set; } = new List<string>();

    /// <summary>max-age of the Strict-Transport-Security header.</summary>
    public int HstsMaxAgeDays { get; set; } = 365;
  }
}

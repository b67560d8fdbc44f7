using cyroRel.Web.Common.Config;
using System.ComponentModel.DataAnnotations;

namespace cyroRel.WF.Abstractions.Config
{
  /// <summary>
  /// URLs provided via the cyroRel config
  /// </summary>
  public class UrlsConfigExtended : UrlsConfig
  {
    /// <summary>
    /// URL of the cyroRelWF backend
    /// </summary>
    [Required]
    public Uri cyroRelWF { get; set; }
  }
}

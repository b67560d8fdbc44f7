using System.ComponentModel.DataAnnotations;
using System;

namespace cyroRel.WF.Abstractions.Config
{
  public class IdentityConfig
  {
    public enum ProviderEnum
    {
      cyroRelIdentity,
      cyroRelCloudAzure,
      Azure
    }

    public ProviderEnum Provider { get; set; } = ProviderEnum.cyroRelIdentity;
    public Uri Instance { get; set; }

    [Required]
    public string ClientId { get; set; } = "cyroRel.WF"; // is via startup replaced with assembly name

    /// <summary>
    /// The default "cyroRel.WF" has 10 characters, so it passes the five-character minimum.
    /// </summary>
    [Required, MinLength(5)]
    public string ClientSecret { get; set; } = "cyroRel.WF"; // is via startup replaced with assembly name
  }
}

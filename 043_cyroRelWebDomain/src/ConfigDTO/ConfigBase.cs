using System.Collections.Generic;
using System.ComponentModel;

using Newtonsoft.Json;

namespace cyroRel.Web.Domain.ConfigDTO
{
  /// <summary>
  /// Base class for all configuration settings
  /// </summary>
  /// <remarks>
  /// you have to add a translation for each Description to the appropriate module json language file
  /// </remarks>
  public abstract class ConfigBase : IId
  {
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string ItemUriRegex { get; set; }

    public IList<int> FormatIds { get; set; }

    /// <summary>
    /// An array of conditions that must be met for the command to be shown/available
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public IList<string> ShouldBeVisible { get; set; }

    /// <summary>
    /// JsonIgnore keeps Groups out of JSON entirely, so the null handling setting above it has no
    /// effect.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    [JsonIgnore]
    public IList<int> Groups { get; set; }

    public int Order { get; set; }

    /// <summary>
    /// Localized title and description never go to JSON; only Name, Desc and the other plain fields
    /// do.
    /// </summary>
    [JsonIgnore]
    public LocalizedConfig Title { get; set; }

    [JsonIgnore]
    public LocalizedConfig Description { get; set; }

    public string Id { get; set; }

    public string Name { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Desc { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Icon { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public IList<string> Views { get; set; }

    /// <summary>
    /// Items are visible unless the configuration sets this to false.
    /// </summary>
    public bool Visible { get; set; } = true;

    #region Members from Object

    public override string ToString()
    {
      return $"[{nameof(ConfigBase)}] id='{Id}'";
    }

    #endregion
  }
}

/*
 * Describes a group as a principal in an attribute summary, serialized to JSON with a "$type"
 * marker that is always "group". Display name and id are required; description and email are left
 * out when null.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace cyroRel.Web.Domain.DTO;

[UsedImplicitly]
public class AttributeSummaryValueGroup : IAttributeSummaryValuePrincipal
{
    [JsonProperty("$type", Required = Required.Always)] public string Type { get; } = "group";

    [JsonProperty(Required = Required.Always)]
    public string DisplayName { get; set; }

    /// <summary>
    /// Falls back to an empty string, so Value is never null even when DisplayName is unset.
    /// </summary>
    public object Value => DisplayName ?? "";

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Description { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Email { get; set; }

    [JsonProperty(Required = Required.Always)]
    public string Id { get; set; }
}

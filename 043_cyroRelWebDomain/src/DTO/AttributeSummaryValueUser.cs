/*
 * Describes a user as a principal in an attribute summary, serialized to JSON with a "$type"
 * marker that is always "user". Display name and id are required; description and email are left
 * out when null.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace cyroRel.Web.Domain.DTO;

[UsedImplicitly]
public class AttributeSummaryValueUser : IAttributeSummaryValuePrincipal
{
    [JsonProperty("$type", Required = Required.Always)] public string Type { get; } = "user";

    [JsonProperty(Required = Required.Always)]
    public string DisplayName { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Description { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Email { get; set; }

    /// <summary>
    /// Returns an empty string when DisplayName is null, so Value never yields null.
    /// </summary>
    public object Value => DisplayName ?? "";

    [JsonProperty(Required = Required.Always)]
    public string Id { get; set; }
}

/*
 * A share principal whose kind is serialized as a string in a "$type" JSON property.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Web.Domain.DTO;

public interface ISharePrincipalDTO
{
    [JsonProperty("$type"), JsonConverter(typeof(StringEnumConverter))]
    SharePrincipalType Type { get; }
}

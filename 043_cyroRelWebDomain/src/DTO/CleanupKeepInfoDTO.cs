/*
 * Describes which versions a cleanup keeps: the kind is written to JSON as camel-case text, such
 * as "perDay", and the count is left out when it is null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Web.Domain.DTO;

public class CleanupKeepInfoDTO
{
    [JsonConverter(typeof(StringEnumConverter), true)]
    public CleanupKeepVersionTypeDTO Type { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public int? Count { get; set; }

    public enum CleanupKeepVersionTypeDTO
    {
        All,
        Last,
        PerDay,
        PerUser
    }
}

/*
 * Splits service jobs into Generic (1) and Delete (2), written to JSON as those names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// Defines values for ServiceJobType.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ServiceJobType
    {
        [EnumMember(Value = "Generic")]
        Generic = 1,
        [EnumMember(Value = "Delete")]
        Delete = 2
    }
}

/*
 * Orders priorities from Low (1) to Immediately (4), so Priority.High > Priority.Medium holds.
 * JSON carries the names, not the numbers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// Defines values for Priority.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum Priority
    {
        [EnumMember(Value = "Low")]
        Low = 1,
        [EnumMember(Value = "Medium")]
        Medium = 2,
        [EnumMember(Value = "High")]
        High = 3,
        [EnumMember(Value = "Immediately")]
        Immediately = 4
    }
}

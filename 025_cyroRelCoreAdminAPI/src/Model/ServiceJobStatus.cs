/*
 * Reports a service job's status as one of six strings, from Unknown (1) to Pending (6). Unknown
 * is the lowest named value, and 0 matches no member, so a zero does not read as Unknown.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// Defines values for ServiceJobStatus.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ServiceJobStatus
    {
        [EnumMember(Value = "Unknown")]
        Unknown = 1,
        [EnumMember(Value = "Off")]
        Off = 2,
        [EnumMember(Value = "Scheduled")]
        Scheduled = 3,
        [EnumMember(Value = "Working")]
        Working = 4,
        // Names the Admin API extensions (038) use.
        [EnumMember(Value = "Run")]
        Run = 5,
        [EnumMember(Value = "Pending")]
        Pending = 6
    }
}

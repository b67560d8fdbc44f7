/*
 * The numbers run opposite to Priority: High is 2 and Low is 4, so ReminderPriority.High <
 * ReminderPriority.Low is true. Compare these members by name, not by numeric order.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// Defines values for ReminderPriority.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ReminderPriority
    {
        [EnumMember(Value = "NotSet")]
        NotSet = 1,
        [EnumMember(Value = "High")]
        High = 2,
        [EnumMember(Value = "Normal")]
        Normal = 3,
        [EnumMember(Value = "Low")]
        Low = 4
    }
}

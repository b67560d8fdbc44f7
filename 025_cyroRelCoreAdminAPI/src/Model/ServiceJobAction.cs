/*
 * Lists eight service job action values and exchanges them as their EnumMember strings. Unset is
 * 1, so 0 is not a member.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// Defines values for ServiceJobAction.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ServiceJobAction
    {
        [EnumMember(Value = "Unset")]
        Unset = 1,
        [EnumMember(Value = "StartImmediately")]
        StartImmediately = 2,
        [EnumMember(Value = "Start")]
        Start = 3,
        [EnumMember(Value = "Stop")]
        Stop = 4,
        [EnumMember(Value = "Activate")]
        Activate = 5,
        [EnumMember(Value = "Deactivate")]
        Deactivate = 6,
        /// <summary>
        /// AlreadyStarted (7) and AlreadyStopped (8) come after StartImmediately through Deactivate
        /// (2 to 6).
        /// </summary>
        [EnumMember(Value = "AlreadyStarted")]
        AlreadyStarted = 7,
        [EnumMember(Value = "AlreadyStopped")]
        AlreadyStopped = 8
    }
}

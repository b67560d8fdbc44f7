/*
 * Tracks a load as Loading, Loaded or Failed and exchanges the state in JSON as those strings. The
 * numbers run from 1 to 3, which leaves 0 without a member.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// Defines values for LoadingStateValue.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum LoadingStateValue
    {
        [EnumMember(Value = "Loading")]
        Loading = 1,
        [EnumMember(Value = "Loaded")]
        Loaded = 2,
        [EnumMember(Value = "Failed")]
        Failed = 3
    }
}

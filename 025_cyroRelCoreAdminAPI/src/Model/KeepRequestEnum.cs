/*
 * Holds five keep options serialized as their EnumMember strings. NotSet is 1, so an explicit
 * "NotSet" and a field never assigned (0) are different states.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// Defines values for KeepRequestEnum.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum KeepRequestEnum
    {
        [EnumMember(Value = "NotSet")]
        NotSet = 1,
        [EnumMember(Value = "Nothing")]
        Nothing = 2,
        [EnumMember(Value = "Request")]
        Request = 3,
        [EnumMember(Value = "RequestAndItems")]
        RequestAndItems = 4,
        [EnumMember(Value = "RequestAndFolder")]
        RequestAndFolder = 5
    }
}

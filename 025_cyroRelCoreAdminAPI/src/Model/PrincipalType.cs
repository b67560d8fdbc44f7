/*
 * Marks a principal as NotSet (1), User (2) or Group (3), read and written in JSON as those names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// Defines values for PrincipalType.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PrincipalType
    {
        [EnumMember(Value = "NotSet")]
        NotSet = 1,
        [EnumMember(Value = "User")]
        User = 2,
        [EnumMember(Value = "Group")]
        Group = 3
    }
}

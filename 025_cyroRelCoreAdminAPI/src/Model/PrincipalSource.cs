using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// Defines values for PrincipalSource.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PrincipalSource
    {
        /// <summary>
        /// NotSet at 1 keeps the unnamed default 0 apart from an explicit "no source".
        /// </summary>
        [EnumMember(Value = "NotSet")]
        NotSet = 1,
        /// <summary>
        /// The wire string is "cyroRel" with a lower-case first letter, while the member is
        /// CyroRel. Compare against the EnumMember value.
        /// </summary>
        [EnumMember(Value = "cyroRel")]
        CyroRel = 2,
        [EnumMember(Value = "AD")]
        AD = 3,
        [EnumMember(Value = "External")]
        External = 4
    }
}

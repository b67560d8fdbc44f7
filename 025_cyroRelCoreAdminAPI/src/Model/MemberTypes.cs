/*
 * Names kinds of type members and sends them as JSON strings. The values are plain numbers from 1
 * to 9, not the bit flags of System.Reflection.MemberTypes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// Defines values for MemberTypes.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum MemberTypes
    {
        [EnumMember(Value = "Constructor")]
        Constructor = 1,
        [EnumMember(Value = "Event")]
        Event = 2,
        [EnumMember(Value = "Field")]
        Field = 3,
        [EnumMember(Value = "Method")]
        Method = 4,
        [EnumMember(Value = "Property")]
        Property = 5,
        [EnumMember(Value = "TypeInfo")]
        TypeInfo = 6,
        [EnumMember(Value = "Custom")]
        Custom = 7,
        [EnumMember(Value = "NestedType")]
        NestedType = 8,
        /// <summary>
        /// All is 9, not a union of the members above. For example, 9 &amp; Field (3) gives 1,
        /// which is Constructor, so test for All with equality.
        /// </summary>
        [EnumMember(Value = "All")]
        All = 9
    }
}

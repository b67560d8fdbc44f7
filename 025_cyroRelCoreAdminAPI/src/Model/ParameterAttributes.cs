/*
 * Names parameter attributes as single JSON strings. None is 1, not 0, and In, Out and the rest
 * run on up to 11. A parameter that is both in and out therefore cannot be written as one value,
 * as it can with the bit flags of System.Reflection.ParameterAttributes.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// Defines values for ParameterAttributes.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ParameterAttributes
    {
        [EnumMember(Value = "None")]
        None = 1,
        [EnumMember(Value = "In")]
        In = 2,
        [EnumMember(Value = "Out")]
        Out = 3,
        [EnumMember(Value = "Lcid")]
        Lcid = 4,
        [EnumMember(Value = "Retval")]
        Retval = 5,
        [EnumMember(Value = "Optional")]
        Optional = 6,
        [EnumMember(Value = "HasDefault")]
        HasDefault = 7,
        [EnumMember(Value = "HasFieldMarshal")]
        HasFieldMarshal = 8,
        [EnumMember(Value = "Reserved3")]
        Reserved3 = 9,
        [EnumMember(Value = "Reserved4")]
        Reserved4 = 10,
        [EnumMember(Value = "ReservedMask")]
        ReservedMask = 11
    }
}

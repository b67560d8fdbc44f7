/*
 * Data types are written to JSON as their EnumMember text rather than their number. Numbering
 * starts at 1, so the default 0 is not NotSet.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Core.API.Model;

[JsonConverter(typeof(StringEnumConverter))]
public enum TypeEnum
{
    [EnumMember(Value = "NotSet")]
    NotSet = 1,
    [EnumMember(Value = "String")]
    String = 2,
    [EnumMember(Value = "DateTime")]
    DateTime = 3,
    [EnumMember(Value = "Decimal")]
    Decimal = 4,
    [EnumMember(Value = "GeoPoint")]
    GeoPoint = 5,
    [EnumMember(Value = "GeoArea")]
    GeoArea = 6,
    [EnumMember(Value = "GeoRaster")]
    GeoRaster = 7,
    /// <summary>
    /// The FieldOnly members are 8 and 9 here, but 10 and 11 in ValueType.
    /// </summary>
    [EnumMember(Value = "StringFieldOnly")]
    StringFieldOnly = 8,
    [EnumMember(Value = "DecimalFieldOnly")]
    DecimalFieldOnly = 9
}

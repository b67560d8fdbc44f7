/*
 * Value kinds are written to JSON as EnumMember strings. The set adds RelativeDate, FileSize and
 * ItemType to TypeEnum's members and leaves out GeoRaster.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Core.API.Model;

[JsonConverter(typeof(StringEnumConverter))]
public enum ValueType
{
    [EnumMember(Value = "NotSet")]
    NotSet = 1,
    [EnumMember(Value = "String")]
    String = 2,
    [EnumMember(Value = "RelativeDate")]
    RelativeDate = 3,
    /// <summary>
    /// DateTime is 4 here but 3 in TypeEnum, so converting between the two enums must match by
    /// name, not by casting the number.
    /// </summary>
    [EnumMember(Value = "DateTime")]
    DateTime = 4,
    [EnumMember(Value = "FileSize")]
    FileSize = 5,
    [EnumMember(Value = "ItemType")]
    ItemType = 6,
    [EnumMember(Value = "Decimal")]
    Decimal = 7,
    [EnumMember(Value = "GeoPoint")]
    GeoPoint = 8,
    [EnumMember(Value = "GeoArea")]
    GeoArea = 9,
    [EnumMember(Value = "StringFieldOnly")]
    StringFieldOnly = 10,
    [EnumMember(Value = "DecimalFieldOnly")]
    DecimalFieldOnly = 11
}

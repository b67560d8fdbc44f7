/*
 * Lists database column types for Admin API models, and Newtonsoft.Json reads and writes each
 * member as the string in its EnumMember attribute because the enum carries StringEnumConverter.
 * The names follow System.Data.DbType, but the numbers here start at 1 in declaration order,
 * whereas there AnsiString is 0. A plain integer cast between the two types therefore picks a
 * different member, so convert through the name instead.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Runtime.Serialization;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// Defines values for DbType.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DbType
    {
        /// <summary>
        /// AnsiString takes 1 rather than 0, so a field of this type that was never assigned holds
        /// 0 and matches no member.
        /// </summary>
        [EnumMember(Value = "AnsiString")]
        AnsiString = 1,
        [EnumMember(Value = "Binary")]
        Binary = 2,
        [EnumMember(Value = "Byte")]
        Byte = 3,
        [EnumMember(Value = "Boolean")]
        Boolean = 4,
        [EnumMember(Value = "Currency")]
        Currency = 5,
        [EnumMember(Value = "Date")]
        Date = 6,
        [EnumMember(Value = "DateTime")]
        DateTime = 7,
        [EnumMember(Value = "Decimal")]
        Decimal = 8,
        [EnumMember(Value = "Double")]
        Double = 9,
        [EnumMember(Value = "Guid")]
        Guid = 10,
        [EnumMember(Value = "Int16")]
        Int16 = 11,
        [EnumMember(Value = "Int32")]
        Int32 = 12,
        [EnumMember(Value = "Int64")]
        Int64 = 13,
        [EnumMember(Value = "Object")]
        Object = 14,
        [EnumMember(Value = "SByte")]
        SByte = 15,
        [EnumMember(Value = "Single")]
        Single = 16,
        [EnumMember(Value = "String")]
        String = 17,
        [EnumMember(Value = "Time")]
        Time = 18,
        [EnumMember(Value = "UInt16")]
        UInt16 = 19,
        [EnumMember(Value = "UInt32")]
        UInt32 = 20,
        [EnumMember(Value = "UInt64")]
        UInt64 = 21,
        [EnumMember(Value = "VarNumeric")]
        VarNumeric = 22,
        [EnumMember(Value = "AnsiStringFixedLength")]
        AnsiStringFixedLength = 23,
        [EnumMember(Value = "StringFixedLength")]
        StringFixedLength = 24,
        [EnumMember(Value = "Xml")]
        Xml = 25,
        [EnumMember(Value = "DateTime2")]
        DateTime2 = 26,
        [EnumMember(Value = "DateTimeOffset")]
        DateTimeOffset = 27
    }
}

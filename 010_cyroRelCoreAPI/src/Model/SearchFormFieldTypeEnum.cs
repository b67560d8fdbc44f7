/*
 * Describes the value type of a search form field, numbered NotSet (1) through DecimalFieldOnly
 * (9), and serialized in JSON as the EnumMember text.
 */
using System;



using System.Runtime.Serialization;

using Newtonsoft.Json;

using Newtonsoft.Json.Converters;

using Newtonsoft.Json.Linq;



namespace cyroRel.Core.API.Model

{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SearchFormFieldTypeEnum : int

    {

        [EnumMember(Value = "NotSet")]
        NotSet = 1,

        [EnumMember(Value = "String")]
        String = 2,

        [EnumMember(Value = "DateTime")]
        DateTime = 3,

        [EnumMember(Value = "Decimal")]
        Decimal = 4,

        [EnumMember(Value = "Mixed")]
        Mixed = 5,

        [EnumMember(Value = "GeoPoint")]
        GeoPoint = 6,

        [EnumMember(Value = "GeoArea")]
        GeoArea = 7,

        /// <summary>
        /// StringFieldOnly (8) and DecimalFieldOnly (9) are members separate from String (2) and
        /// Decimal (4), so a test for String or Decimal does not match them.
        /// </summary>
        [EnumMember(Value = "StringFieldOnly")]
        StringFieldOnly = 8,

        [EnumMember(Value = "DecimalFieldOnly")]
        DecimalFieldOnly = 9

    }

}

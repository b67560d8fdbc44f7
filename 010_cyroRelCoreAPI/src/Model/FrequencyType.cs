/*
 * Lists frequencies from None (1) through Yearly (8), with Secondly to Yearly ordered from the
 * shortest interval to the longest. Each is serialized in JSON as EnumMember text matching its
 * name, and the default value 0 matches no member.
 */
using System.Runtime.Serialization;

using Newtonsoft.Json;

using Newtonsoft.Json.Converters;

using Newtonsoft.Json.Linq;



namespace cyroRel.Core.API.Model

{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum FrequencyType : int

    {

        [EnumMember(Value = "None")]
        None = 1,

        [EnumMember(Value = "Secondly")]
        Secondly = 2,

        [EnumMember(Value = "Minutely")]
        Minutely = 3,

        [EnumMember(Value = "Hourly")]
        Hourly = 4,

        [EnumMember(Value = "Daily")]
        Daily = 5,

        [EnumMember(Value = "Weekly")]
        Weekly = 6,

        [EnumMember(Value = "Monthly")]
        Monthly = 7,

        [EnumMember(Value = "Yearly")]
        Yearly = 8

    }

}

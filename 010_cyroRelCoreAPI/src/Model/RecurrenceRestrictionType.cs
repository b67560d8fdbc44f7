/*
 * Picks a restriction mode: Default (1), NoRestriction (2), or RestrictSecondly, RestrictMinutely
 * and RestrictHourly (3 to 5). These last three are one higher than the Secondly, Minutely and
 * Hourly members of FrequencyType. JSON uses the EnumMember text.
 */
using System.Runtime.Serialization;

using Newtonsoft.Json;

using Newtonsoft.Json.Converters;

using Newtonsoft.Json.Linq;



namespace cyroRel.Core.API.Model

{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum RecurrenceRestrictionType : int

    {
        [EnumMember(Value = "Default")]
        Default = 1,
        [EnumMember(Value = "NoRestriction")]
        NoRestriction = 2,
        [EnumMember(Value = "RestrictSecondly")]
        RestrictSecondly = 3,
        [EnumMember(Value = "RestrictMinutely")]
        RestrictMinutely = 4,
        [EnumMember(Value = "RestrictHourly")]
        RestrictHourly = 5

    }

}

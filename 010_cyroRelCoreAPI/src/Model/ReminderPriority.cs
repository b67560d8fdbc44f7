/*
 * Ranks reminders as High (2), Normal (3) or Low (4), with NotSet (1) below them. The number falls
 * as priority rises, so sorting by the integer puts High first after NotSet.
 */
using System.Runtime.Serialization;

using Newtonsoft.Json;

using Newtonsoft.Json.Converters;

using Newtonsoft.Json.Linq;



namespace cyroRel.Core.API.Model

{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ReminderPriority : int

    {

        [EnumMember(Value = "NotSet")]
        NotSet = 1,

        [EnumMember(Value = "High")]
        High = 2,

        [EnumMember(Value = "Normal")]
        Normal = 3,

        [EnumMember(Value = "Low")]
        Low = 4

    }

}

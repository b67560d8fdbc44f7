/*
 * Tracks a job's state as NotSet (1), InProgress (2), FinishedWithErrors (3) or Finished (4),
 * written to JSON as the matching EnumMember text instead of the number.
 */
using System.Runtime.Serialization;

using Newtonsoft.Json;

using Newtonsoft.Json.Converters;

using Newtonsoft.Json.Linq;



namespace cyroRel.Core.API.Model

{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum JobStatus : int

    {

        [EnumMember(Value = "NotSet")]
        NotSet = 1,

        [EnumMember(Value = "InProgress")]
        InProgress = 2,

        [EnumMember(Value = "FinishedWithErrors")]
        FinishedWithErrors = 3,

        [EnumMember(Value = "Finished")]
        Finished = 4

    }

}

/*
 * Picks one of three evaluation modes, Default (1), AdjustAutomatically (2) or ThrowException (3),
 * each written to and read from JSON as its EnumMember text.
 */
using System.Runtime.Serialization;

using Newtonsoft.Json;

using Newtonsoft.Json.Converters;

using Newtonsoft.Json.Linq;



namespace cyroRel.Core.API.Model

{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum RecurrenceEvaluationModeType : int

    {

        [EnumMember(Value = "Default")]
        Default = 1,

        [EnumMember(Value = "AdjustAutomatically")]
        AdjustAutomatically = 2,

        [EnumMember(Value = "ThrowException")]
        ThrowException = 3

    }

}

/*
 * Chooses among three modes for checking names for uniqueness, Default, Random and NoCheck,
 * numbered 1 to 3 and serialized in JSON as those same words.
 */
using System;



using System.Runtime.Serialization;

using Newtonsoft.Json;

using Newtonsoft.Json.Converters;

using Newtonsoft.Json.Linq;



namespace cyroRel.Core.API.Model

{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum NameUniqueCheckMode : int

    {

        [EnumMember(Value = "Default")]
        Default = 1,

        [EnumMember(Value = "Random")]
        Random = 2,

        [EnumMember(Value = "NoCheck")]
        NoCheck = 3

    }

}

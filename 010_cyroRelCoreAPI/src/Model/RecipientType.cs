/*
 * Tells whether a recipient is a User (2) or a Group (3), with NotSet (1) for neither; JSON
 * carries the EnumMember text, not the number.
 */
using System.Runtime.Serialization;

using Newtonsoft.Json;

using Newtonsoft.Json.Converters;

using Newtonsoft.Json.Linq;

namespace cyroRel.Core.API.Model

{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum RecipientType : int

    {

        [EnumMember(Value = "NotSet")]
        NotSet = 1,

        [EnumMember(Value = "User")]
        User = 2,

        [EnumMember(Value = "Group")]
        Group = 3

    }

}

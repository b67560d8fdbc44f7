/*
 * Lists the kinds an element can be, numbered Undefined (1) through Register (7), and serialized
 * in JSON as the EnumMember text. The default value 0 matches no member, not even Undefined.
 */
using System.Runtime.Serialization;

using Newtonsoft.Json;

using Newtonsoft.Json.Converters;

using Newtonsoft.Json.Linq;



namespace cyroRel.Core.API.Model

{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ElementType : int

    {

        [EnumMember(Value = "Undefined")]
        Undefined = 1,

        [EnumMember(Value = "Root")]
        Root = 2,

        [EnumMember(Value = "Organization")]
        Organization = 3,

        [EnumMember(Value = "Department")]
        Department = 4,

        [EnumMember(Value = "Shelf")]
        Shelf = 5,

        [EnumMember(Value = "Folder")]
        Folder = 6,

        [EnumMember(Value = "Register")]
        Register = 7

    }

}

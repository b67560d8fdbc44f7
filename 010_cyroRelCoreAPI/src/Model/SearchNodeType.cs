/*
 * Names three search node kinds, AllNodes (1), LeafNode (2) and CustomNode (3), sent in JSON as
 * those names rather than numbers.
 */
using System.Runtime.Serialization;

using Newtonsoft.Json;

using Newtonsoft.Json.Converters;

using Newtonsoft.Json.Linq;



namespace cyroRel.Core.API.Model

{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SearchNodeType : int

    {

        [EnumMember(Value = "AllNodes")]
        AllNodes = 1,

        [EnumMember(Value = "LeafNode")]
        LeafNode = 2,

        [EnumMember(Value = "CustomNode")]
        CustomNode = 3

    }

}

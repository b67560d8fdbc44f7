/*
 * Gives the sort order, Ascending (1) or Descending (2), sent in JSON as those words; the default
 * value 0 is neither.
 */
using System.Runtime.Serialization;

using Newtonsoft.Json;

using Newtonsoft.Json.Converters;

using Newtonsoft.Json.Linq;



namespace cyroRel.Core.API.Model

{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ListSortDirection : int

    {

        [EnumMember(Value = "Ascending")]
        Ascending = 1,

        [EnumMember(Value = "Descending")]
        Descending = 2

    }

}

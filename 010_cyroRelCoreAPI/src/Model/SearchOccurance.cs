using System.Runtime.Serialization;

using Newtonsoft.Json;

using Newtonsoft.Json.Converters;

using Newtonsoft.Json.Linq;



namespace cyroRel.Core.API.Model

{
    /// <summary>
    /// The spelling "Occurance" is part of the type name. Changing it breaks existing references.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SearchOccurance : int

    {

        /// <summary>
        /// This flag indicates that terms or expressions must occur, i.e. are matched based on a logical AND between clauses.
        /// </summary>
        [EnumMember(Value = "Must")]
        Must = 1,

        /// <summary>
        /// This flag indicates that terms or expressions should occur, i.e. are matched based on a logical OR between clauses.
        /// </summary>
        [EnumMember(Value = "Should")]
        Should = 2,

        /// <summary>
        /// This flag indicates that terms or expressions must not occur, i.e. are excluded (NOT).
        /// </summary>
        [EnumMember(Value = "MustNot")]
        MustNot = 3,

        /// <summary>
        /// This flag indicates if a filter capabilities can be used. Default is 'Filter' as most clauses need this flag.
        /// </summary>
        [EnumMember(Value = "Filter")]
        Filter = 4

    }

}

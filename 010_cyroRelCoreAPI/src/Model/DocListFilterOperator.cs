using System.Runtime.Serialization;

using Newtonsoft.Json;

using Newtonsoft.Json.Converters;

using Newtonsoft.Json.Linq;



namespace cyroRel.Core.API.Model

{
    /// <summary>
    /// Sent and read as the member name through StringEnumConverter, so renaming a member or its
    /// EnumMember text changes the exchanged value. NotSet is 1, so a
    /// default(DocListFilterOperator) of 0 names no member and is written as a bare number.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DocListFilterOperator : int

    {
        /// <summary>
        /// Numbering starts at 1 here, as in every list in this library, so 0 never matches a named
        /// member.
        /// </summary>
        [EnumMember(Value = "NotSet")]
        NotSet = 1,

        [EnumMember(Value = "Equal")]
        Equal = 2,

        [EnumMember(Value = "Greater")]
        Greater = 3,

        [EnumMember(Value = "GreaterOrEqual")]
        GreaterOrEqual = 4,

        [EnumMember(Value = "Less")]
        Less = 5,

        [EnumMember(Value = "LessOrEqual")]
        LessOrEqual = 6,

        /// <summary>
        /// "LIKE"-SQL operator with driver-specific wildcards (% or *)
        /// </summary>
        [EnumMember(Value = "Like")]
        Like = 7,

        /// <summary>
        /// The specifed string is converted to search for a substring: (%searchtext%)
        /// </summary>
        [EnumMember(Value = "Contains")]
        Contains = 8,

        /// <summary>
        /// The specifed string is converted to search for substring which is at the beginning of the target string: (searchtext%)
        /// </summary>
        [EnumMember(Value = "StartsWith")]
        StartsWith = 9,
        
        /// <summary>
        /// The specifed string is converted to search for substring which is at the end of the target string: (%searchtext)
        /// </summary>
        [EnumMember(Value = "EndsWith")]
        EndsWith = 10,
        
        /// <summary>
        /// The numbers differ from SearchOperator (In is 11 here, 7 there), so the two lists must
        /// not be cast into each other by value.
        /// </summary>
        [EnumMember(Value = "In")]
        In = 11,

        [EnumMember(Value = "Between")]
        Between = 12

    }

}

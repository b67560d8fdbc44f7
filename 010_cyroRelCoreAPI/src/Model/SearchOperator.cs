/*
 * Lists the operators a search condition can use, numbered 1 to 17 and serialized in JSON as the
 * EnumMember text, which equals each member's name. The default value 0 matches no member.
 */
using System.Runtime.Serialization;

using Newtonsoft.Json;

using Newtonsoft.Json.Converters;

using Newtonsoft.Json.Linq;



namespace cyroRel.Core.API.Model

{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SearchOperator : int

    {

        /// <summary>
        /// The numbers differ from DocListFilterOperator, where Equal is 2 and Like is 7.
        /// Converting between the two through the integer therefore changes meaning:
        /// DocListFilterOperator.Like (7) becomes In here.
        /// </summary>
        [EnumMember(Value = "Equal")]
        Equal = 1,

        [EnumMember(Value = "Like")]
        Like = 2,

        [EnumMember(Value = "Greater")]
        Greater = 3,

        [EnumMember(Value = "GreaterOrEqual")]
        GreaterOrEqual = 4,

        [EnumMember(Value = "Less")]
        Less = 5,

        [EnumMember(Value = "LessOrEqual")]
        LessOrEqual = 6,

        [EnumMember(Value = "In")]
        In = 7,

        [EnumMember(Value = "Between")]
        Between = 8,
        
        [EnumMember(Value = "GeoWithin")]
        GeoWithin = 9,
        
        [EnumMember(Value = "GeoIntersect")]
        GeoIntersect = 10,

        [EnumMember(Value = "SearchAsYouTypeStartsWith")]
        SearchAsYouTypeStartsWith = 11,

        [EnumMember(Value = "SearchAsYouTypeContains")]
        SearchAsYouTypeContains = 12,

        [EnumMember(Value = "Empty")]
        Empty = 13,

        [EnumMember(Value = "LikeKeyword")]
        LikeKeyword = 14,

        [EnumMember(Value = "Script")]
        Script = 15,
                
        [EnumMember(Value = "GroupBegin")]
        GroupBegin = 16,
                
        [EnumMember(Value = "GroupEnd")]
        GroupEnd = 17

    }

}

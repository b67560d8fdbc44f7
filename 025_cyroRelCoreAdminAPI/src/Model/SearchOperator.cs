/*
 * Lists search operators and sends them as EnumMember strings. Undefined takes 1, so a default of
 * 0 is not even Undefined.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// Defines values for SearchOperator.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SearchOperator
    {
        [EnumMember(Value = "Undefined")]
        Undefined = 1,
        [EnumMember(Value = "Equal")]
        Equal = 2,
        [EnumMember(Value = "Like")]
        Like = 3,
        [EnumMember(Value = "Greater")]
        Greater = 4,
        [EnumMember(Value = "GreaterOrEqual")]
        GreaterOrEqual = 5,
        [EnumMember(Value = "Less")]
        Less = 6,
        [EnumMember(Value = "LessOrEqual")]
        LessOrEqual = 7,
        [EnumMember(Value = "In")]
        In = 8,
        [EnumMember(Value = "Between")]
        Between = 9,
        [EnumMember(Value = "IsNull")]
        IsNull = 10,
        /// <summary>
        /// GroupBeginOr, GroupBeginAnd and GroupEnd (11 to 13) come after all the comparison
        /// operators, so a check such as value &gt;= GroupBeginOr picks out just these three.
        /// </summary>
        [EnumMember(Value = "GroupBeginOr")]
        GroupBeginOr = 11,
        [EnumMember(Value = "GroupBeginAnd")]
        GroupBeginAnd = 12,
        [EnumMember(Value = "GroupEnd")]
        GroupEnd = 13
    }
}

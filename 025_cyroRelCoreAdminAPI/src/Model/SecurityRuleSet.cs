/*
 * Selects a security rule set, None, Level1 or Level2, sent as strings. Each number from 1 to 3 is
 * one above the matching value in System.Security.SecurityRuleSet.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// Defines values for SecurityRuleSet.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SecurityRuleSet
    {
        [EnumMember(Value = "None")]
        None = 1,
        [EnumMember(Value = "Level1")]
        Level1 = 2,
        [EnumMember(Value = "Level2")]
        Level2 = 3
    }
}

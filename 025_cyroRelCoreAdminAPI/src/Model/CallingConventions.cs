/*
 * Calling-convention values sent as JSON; the string converter writes and reads each member by its
 * EnumMember name, not its number.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// Defines CallingConventions
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum CallingConventions
    {
        [EnumMember(Value = "Standard")]
        Standard = 1,
        [EnumMember(Value = "VarArgs")]
        VarArgs = 2,
        /// <summary>
        /// Any is 3, the bitwise OR of Standard (1) and VarArgs (2).
        /// </summary>
        [EnumMember(Value = "Any")]
        Any = 3,
        [EnumMember(Value = "HasThis")]
        HasThis = 32,
        [EnumMember(Value = "ExplicitThis")]
        ExplicitThis = 64
    }
}

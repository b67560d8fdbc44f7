/*
 * Gives the result codes for a job class, with OK as 1 and four error cases numbered 2 to 5,
 * written to JSON as the EnumMember strings.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// Defines values for JobClassErrorReasonValue.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum JobClassErrorReasonValue
    {
        /// <summary>
        /// OK is 1, so a zero value is neither success nor any of the errors.
        /// </summary>
        [EnumMember(Value = "OK")]
        OK = 1,
        [EnumMember(Value = "InvalidPath")]
        InvalidPath = 2,
        [EnumMember(Value = "InvalidAssembly")]
        InvalidAssembly = 3,
        [EnumMember(Value = "InvalidType")]
        InvalidType = 4,
        [EnumMember(Value = "TypeLoadError")]
        TypeLoadError = 5
    }
}

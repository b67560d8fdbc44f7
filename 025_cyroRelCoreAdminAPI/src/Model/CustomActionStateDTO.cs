using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// Defines CustomActionStateDTO
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum CustomActionStateDTO
    {
        /// <summary>
        /// Enum NotSet for value: NotSet
        /// </summary>
        [EnumMember(Value = "NotSet")]
        NotSet = 1,

        /// <summary>
        /// Enum NotStarted for value: NotStarted
        /// </summary>
        [EnumMember(Value = "NotStarted")]
        NotStarted = 2,

        /// <summary>
        /// Enum Retry for value: Retry
        /// </summary>
        [EnumMember(Value = "Retry")]
        Retry = 3,

        /// <summary>
        /// Enum Error for value: Error
        /// </summary>
        [EnumMember(Value = "Error")]
        Error = 4,

        /// <summary>
        /// Enum Done for value: Done
        /// </summary>
        [EnumMember(Value = "Done")]
        Done = 5,

        /// <summary>
        /// Enum Abort for value: Abort
        /// </summary>
        [EnumMember(Value = "Abort")]
        Abort = 6
    }

}

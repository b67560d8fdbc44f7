using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
namespace cyroRel.Core.API.Model
{
    /// <summary>
    /// Defines DeletedStatus
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DeletedStatus
    {
        /// <summary>
        /// Enum Active for value: Active
        /// </summary>
        [EnumMember(Value = "Active")]
        Active = 1,

        /// <summary>
        /// Enum Deleted for value: Deleted
        /// </summary>
        [EnumMember(Value = "Deleted")]
        Deleted = 2,

        /// <summary>
        /// Enum Both for value: Both
        /// </summary>
        [EnumMember(Value = "Both")]
        Both = 3
    }

}

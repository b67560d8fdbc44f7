/*
 * Tracks whether a user is Active (1), Deleted (2) or DeletedByAdmin (3), sent as strings. A test
 * for deletion must check both 2 and 3.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace cyroRel.Core.AdminAPI.Model
{
    /// <summary>
    /// Defines values for UserDeletionState.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum UserDeletionState
    {
        [EnumMember(Value = "Active")]
        Active = 1,
        [EnumMember(Value = "Deleted")]
        Deleted = 2,
        [EnumMember(Value = "DeletedByAdmin")]
        DeletedByAdmin = 3
    }
}

/*
 * User deletion states are serialised as JSON strings. DeletedByAdmin is a state of its own,
 * separate from Deleted.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Core.API.Model;

[JsonConverter(typeof(StringEnumConverter))]
public enum UserDeletionState
{
    [EnumMember(Value = "Active")]
    Active = 1,
    [EnumMember(Value = "Deleted")]
    Deleted = 2,
    [EnumMember(Value = "DeletedByAdmin")]
    DeletedByAdmin = 3,
}

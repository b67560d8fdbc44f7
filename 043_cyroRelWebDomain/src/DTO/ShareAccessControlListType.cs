/*
 * Access levels for a share, serialized as the lower-case strings "view", "edit" and "delete" by
 * StringEnumConverter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace cyroRel.Web.Domain.DTO;

[JsonConverter(typeof(StringEnumConverter))]
public enum ShareAccessControlListType
{
    [EnumMember(Value = "view")] View,

    [EnumMember(Value = "edit")] Edit,

    [EnumMember(Value = "delete")] Delete
}

/*
 * User or group; EnumMember supplies the lower-case names "user" and "group".
 */
using System.Runtime.Serialization;

namespace cyroRel.Web.Domain.DTO;

// ReSharper disable once InconsistentNaming
public enum PrincipalType
{
    [EnumMember(Value = "user")] User,

    [EnumMember(Value = "group")] Group
}

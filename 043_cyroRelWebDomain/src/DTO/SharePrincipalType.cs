/*
 * Kinds of share principal, which ISharePrincipalDTO writes as "$type" using these lower-case
 * names.
 */
using System.Runtime.Serialization;

namespace cyroRel.Web.Domain.DTO;

public enum SharePrincipalType
{
    [EnumMember(Value = "share")] Share,

    [EnumMember(Value = "user")] User,

    [EnumMember(Value = "group")] Group
}

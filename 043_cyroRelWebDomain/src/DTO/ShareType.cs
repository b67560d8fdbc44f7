using System.Runtime.Serialization;

namespace cyroRel.Web.Domain.DTO;

/// <summary>
/// EnumMember text is lower case, e.g. WebShare becomes "webshare".
/// </summary>
public enum ShareType
{
    [EnumMember(Value = "anonym")] Anonym,

    [EnumMember(Value = "share")] Share,

    [EnumMember(Value = "webshare")] WebShare,

    [EnumMember(Value = "link")] Link,

    [EnumMember(Value = "attachment")] Attachment,

    [EnumMember(Value = "pdf")] Pdf
}

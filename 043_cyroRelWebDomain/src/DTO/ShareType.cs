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

    [EnumMember(Value = "pdf")] Pdf,

    // members cyroRel.Web.EnterpriseServices (065) names (ShareService.AddShare: Unknown/Direct are
    // refused as not implemented; Email sends the items' links by mail, ShareExtensions.ToEmlStream calls it LinkedContainer)
    [EnumMember(Value = "unknown")] Unknown,

    [EnumMember(Value = "direct")] Direct,

    [EnumMember(Value = "email")] Email
}

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Web.Domain.DTO;

/// <summary>
/// Bit flags; combine with bitwise OR. Default is Link|Web|Share = 1|2|8 = 11; All sets all eight
/// bits = 255.
/// </summary>
[Flags]
public enum AllowedShareAction
{
    /// <summary>
    /// No action allowed; a value of zero has no bits to test.
    /// </summary>
    None = 0,
    Default = Link | Web | Share,
    All = Default | Sync | Attachment | Pdf | Anonym | WebShare,
    Link = 1 << 0,
    Web = 1 << 1,
    Sync = 1 << 2,
    Share = 1 << 3,
    Attachment = 1 << 4,
    Pdf = 1 << 5,
    Anonym = 1 << 6,
    WebShare = 1 << 7,
}

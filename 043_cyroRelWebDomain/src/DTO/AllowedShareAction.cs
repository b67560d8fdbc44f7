using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Web.Domain.DTO;

/// <summary>
/// Bit flags; combine with bitwise OR. Default is Link|Web|Share = 1|2|8 = 11; All sets every action
/// bit (the first eight = 255, plus the five 065 actions appended below).
/// </summary>
[Flags]
public enum AllowedShareAction
{
    /// <summary>
    /// No action allowed; a value of zero has no bits to test.
    /// </summary>
    None = 0,
    Default = Link | Web | Share,
    All = Default | Sync | Attachment | Pdf | Anonym | WebShare | Access | DownloadAsEml | EmailShareExternalUsersEmails | EmailShareExternalUsersLink | CopyCyroRelForExternalUsers, // every action (the twin AllowedShareActionFlags.All says a new action must be added to All too); 065 ShareService.GetShareContext starts from All
    Link = 1 << 0,
    Web = 1 << 1,
    Sync = 1 << 2,
    Share = 1 << 3,
    Attachment = 1 << 4,
    Pdf = 1 << 5,
    Anonym = 1 << 6,
    WebShare = 1 << 7,
    // members cyroRel.Web.EnterpriseServices (065) names (ShareService.GetShareContext, ShareExtensions.ToDTO)
    Access = 1 << 8,
    DownloadAsEml = 1 << 9,
    EmailShareExternalUsersEmails = 1 << 10,
    EmailShareExternalUsersLink = 1 << 11,
    CopyCyroRelForExternalUsers = 1 << 12,
}

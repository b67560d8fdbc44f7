namespace cyroRel.Web.Domain.DTO;

/// <summary>
/// Bit flags of item state; several can be set at once.
/// </summary>
[Flags]
// ReSharper disable once InconsistentNaming
public enum ItemStatusesDTO
{
#pragma warning disable CS1591
    None = 0,
    Reminder = 1,
    Share = 2,
    Relation = 4,
    PDF = 8,
    WFReport = 16,
    Note = 32,
    Link = 64,
    MailHasAttachment = 128,
    MailReplied = 256,
    MailForwarded = 512,
    Locked = 1024,
    Template = 2048,
    Subscribed = 4096,
    CloudSync = 8192,
    AnyParentDeleted = 16384,
    /// <summary>
    /// Bits 29 and 30 are used here, leaving bits 15 to 28 free.
    /// </summary>
    Deleted = 536870912, // 0x20000000
    IsSigned = 1073741824, // 0x40000000
    // member cyroRel.Web.EnterpriseServices (065) names (PdfContextProvider); a free bit
    StatusNotInPdf = 268435456, // 0x10000000
    // member 065 names (SubscriptionService); a free bit
    IsDocOrFolder = 134217728, // 0x08000000
#pragma warning restore CS1591
}

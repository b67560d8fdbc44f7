namespace cyroRel.Web.Domain.DTO;

// ReSharper disable once InconsistentNaming
public enum HierarchySiteTypeDTO
{
    /// <summary>
    /// Explicit numbers fix the stored values; NotSet is the zero default.
    /// </summary>
    NotSet = 0,
    GlobalSites = 1,
    MySites = 2,
    SharedSites = 3,
    RecycleBin = 4,
    MailBox = 5,
    AUSites = 6,
}

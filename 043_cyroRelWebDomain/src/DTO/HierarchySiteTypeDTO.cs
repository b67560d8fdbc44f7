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
    // members cyroRel.Web.EnterpriseServices (065) names and no part declared (DtoExtensions, HierarchyProviderExtensions, BreadcrumbParser); its FlatAU is AUSites
    Fileshare = 7,
    UserFileshare = 8,
    EnvironmentProcess = 9,
    Virtual = 10,
    CD = 11,
    Project = 12,
    Share = 14,
    System = 15,
    // members cyroRel.Web.EnterpriseServices (065) names and no part declared (SidebarItemService)
    Calendar = 16,
    TaskManagement = 17,
    // member cyroRel.Web.EnterpriseServices (065) names and no part declared (FolderService.isBrowseAllowed)
    Home = 18,
}

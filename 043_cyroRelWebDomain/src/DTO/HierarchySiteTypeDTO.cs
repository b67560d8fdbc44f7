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
    // appended members take the number of the HierarchySiteType member of the same job (048), since DtoExtensions.ToDto casts;
    // Share and Home have none there and keep numbers no HierarchySiteType member uses
    // members cyroRel.Web.EnterpriseServices (065) names (DtoExtensions, HierarchyProviderExtensions, BreadcrumbParser); its FlatAU is AUSites
    Fileshare = 192,
    UserFileshare = 193,
    EnvironmentProcess = 194,
    Virtual = 195,
    CD = 196,
    Project = 10,
    Share = 14,
    System = 143,
    // members cyroRel.Web.EnterpriseServices (065) names (SidebarItemService)
    Calendar = 208,
    TaskManagement = 211,
    // member cyroRel.Web.EnterpriseServices (065) names (FolderService.isBrowseAllowed)
    Home = 18,
}

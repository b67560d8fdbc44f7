namespace cyroRel.Web.Domain.ConfigDTO;

/// <summary>
/// Sort key for sidebar entries: configured order or title.
/// </summary>
public enum SidebarConfigSortBy
{
    Order,

    Title,

    // members cyroRel.Web.EnterpriseServices (065) names (SidebarItemService)
    CaptionThenType
}

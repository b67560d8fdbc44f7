namespace cyroRel.Web.Domain.ConfigDTO;

/// <summary>
/// Lower case names, so the text form equals the view name.
/// </summary>
public enum ViewName
{
    folder,

    flat,

    mailbox,

    // members cyroRel.Web.EnterpriseServices (065) names (DtoExtensions)
    Standard,

    Process,

    // members cyroRel.Web.EnterpriseServices (065) names (ViewNameContextProvider)
    Root,

    Group,

    Primary,

    // member 065 names (SidebarService)
    Default,

    // members cyroRel.Web.EnterpriseServices (065) names (SidebarItemService)
    Calendar,

    Tasks,

    DMS
}

namespace cyroRel.Web.Domain.ConfigDTO;

/// <summary>
/// Lower case names, so the text form equals the view name.
/// </summary>
public enum ViewName
{
    folder,

    flat,

    mailbox,

    // members cyroRel.Web.EnterpriseServices (065) names and no part declared (DtoExtensions)
    Standard,

    Process,

    // members cyroRel.Web.EnterpriseServices (065) names and no part declared (ViewNameContextProvider)
    Root,

    Group,

    Primary,

    // member 065 names and no part declared (SidebarService)
    Default,

    // members cyroRel.Web.EnterpriseServices (065) names and no part declared (SidebarItemService)
    Calendar,

    Tasks,

    DMS
}

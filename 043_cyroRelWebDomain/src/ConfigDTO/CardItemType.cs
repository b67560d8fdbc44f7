namespace cyroRel.Web.Domain.ConfigDTO;

/// <summary>
/// Kinds of item a card can hold.
/// </summary>
public enum CardItemType
{
    Folder,

    Doc,

    Search,

    Task,

    SearchForm,

    CommandAction,

    ArchiveTarget,

    // members cyroRel.Web.EnterpriseServices (065) names and no part declared (DtoExtensions)
    Authors,

    Mail,

    Person,

    Process,

    Resource,

    // members cyroRel.Web.EnterpriseServices (065) names and no part declared (ArchiveTargetService)
    LocateTemplate,

    Select,

    // members cyroRel.Web.EnterpriseServices (065) names and no part declared (CardItemConversion)
    File,

    TimeFrame,
    // members cyroRel.Web.EnterpriseServices (065) names and no part declared (WorkflowService)
    Procedure,
    TaskExternalLink
}

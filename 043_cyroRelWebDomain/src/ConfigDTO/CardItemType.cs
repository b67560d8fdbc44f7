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

    // members cyroRel.Web.EnterpriseServices (065) names (DtoExtensions)
    Authors,

    Mail,

    Person,

    Process,

    Resource,

    // members cyroRel.Web.EnterpriseServices (065) names (ArchiveTargetService)
    LocateTemplate,

    Select,

    // members cyroRel.Web.EnterpriseServices (065) names (CardItemConversion)
    File,

    TimeFrame,
    // members cyroRel.Web.EnterpriseServices (065) names (WorkflowService)
    Procedure,
    TaskExternalLink
}

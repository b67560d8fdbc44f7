namespace cyroRel.Web.Domain.DTO;

/// <summary>
/// Kind of item a server event refers to.
/// </summary>
public enum ServerEventItemType
{
    document,

    folder,

    activity,

    task,

    search,

    favorite,

    subscription,

    offline,

    toast,

    // members cyroRel.Web.EnterpriseServices (065) names (DocumentService, FormService)
    DocumentVersion,

    Element,

    // member cyroRel.Web.EnterpriseServices (065) names (SubscriptionService)
    NEWS,

    // member 065 names (SearchService)
    USER
}

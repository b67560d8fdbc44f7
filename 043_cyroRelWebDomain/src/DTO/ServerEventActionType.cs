namespace cyroRel.Web.Domain.DTO;

/// <summary>
/// Action reported by a server event; notSet is the zero default.
/// </summary>
public enum ServerEventActionType
{
    notSet,
    add,
    modify,
    edit,
    delete,
    refresh,
    view,
    // members cyroRel.Web.EnterpriseServices (065) names (DocumentService)
    Update,
    ReStore,
    // member cyroRel.Web.EnterpriseServices (065) names (ReminderService)
    Reminder,
    // member cyroRel.Web.EnterpriseServices (065) names (SubscriptionService)
    FAVORITES,
    // member 065 names (SearchService)
    FAVORITE_ADDED
}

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
    // members cyroRel.Web.EnterpriseServices (065) names and no part declared (DocumentService)
    Update,
    ReStore,
    // member cyroRel.Web.EnterpriseServices (065) names and no part declared (ReminderService)
    Reminder,
    // member cyroRel.Web.EnterpriseServices (065) names and no part declared (SubscriptionService)
    FAVORITES,
    // member 065 names and no part declared (SearchService)
    FAVORITE_ADDED
}

namespace cyroRel.Web.Domain.ConfigDTO;

/// <summary>
/// Kinds of card; the member name is what a string enum converter writes.
/// </summary>
public enum CardType
{
    Rec,

    Fav,

    Task,

    Action,

    Subscription,

    Lock,

    Share,

    Reminder,

    // members cyroRel.Web.EnterpriseServices (065) names (DtoExtensions)
    Folder,

    Document,

    Author,

    Process,

    MailAddress,

    // members cyroRel.Web.EnterpriseServices (065) names (UserHomeService)
    Review,

    RequestAccess,

    // members cyroRel.Web.EnterpriseServices (065) names (CardItemConversion)
    Annotation,

    Version,

    SharedDocument,
    // member cyroRel.Web.EnterpriseServices (065) names (WorkflowService)
    Automatic
}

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

    // members cyroRel.Web.EnterpriseServices (065) names and no part declared (DtoExtensions)
    Folder,

    Document,

    Author,

    Process,

    MailAddress,

    // members cyroRel.Web.EnterpriseServices (065) names and no part declared (UserHomeService)
    Review,

    RequestAccess,

    // members cyroRel.Web.EnterpriseServices (065) names and no part declared (CardItemConversion)
    Annotation,

    Version,

    SharedDocument,
    // member cyroRel.Web.EnterpriseServices (065) names and no part declared (WorkflowService)
    Automatic
}

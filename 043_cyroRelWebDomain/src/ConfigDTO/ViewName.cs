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

    Process
}

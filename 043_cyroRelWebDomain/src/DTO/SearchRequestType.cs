using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Web.Domain.DTO;

/// <summary>
/// Like SearchItemType, with Url and Lookup added.
/// </summary>
public enum SearchRequestType
{
    Favorite,

    Recent,

    Freetext,

    Form,
    Url,
    Lookup,
    // member cyroRel.Web.EnterpriseServices (065) names and no part declared (FormService)
    Custom,
    // member cyroRel.Web.EnterpriseServices (065) names and no part declared (SearchQueryConversion: a stored report form)
    ReportForm,
}

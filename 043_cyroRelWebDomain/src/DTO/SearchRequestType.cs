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
    // member cyroRel.Web.EnterpriseServices (065) names (FormService)
    Custom,
    // member cyroRel.Web.EnterpriseServices (065) names (SearchQueryConversion: a stored report form)
    ReportForm,
}

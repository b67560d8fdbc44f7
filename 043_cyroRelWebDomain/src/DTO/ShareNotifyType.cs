using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace cyroRel.Web.Domain.DTO;

/// <summary>
/// JSON text is lower case: "updated", "all", "none".
/// </summary>
[JsonConverter(typeof(StringEnumConverter))]
public enum ShareNotifyType
{
    [EnumMember(Value = "updated")] Updated,

    [EnumMember(Value = "all")] All,

    [EnumMember(Value = "none")] None,

    // members cyroRel.Web.EnterpriseServices (065) names (ShareService.AddShare default,
    // ShareExtensions.ToUpdatedShareDTO default); its "Daily"/"Anonymous" are Updated/All above
    [EnumMember(Value = "explicitprincipals")] ExplicitPrincipals,

    [EnumMember(Value = "message")] Message
}

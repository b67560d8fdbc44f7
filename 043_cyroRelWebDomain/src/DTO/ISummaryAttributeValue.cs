/*
 * A summary attribute value tagged by a required "$type" string, so JSON without it fails. The
 * principal variant adds id, display name, description and email.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Web.Domain.DTO;

public interface ISummaryAttributeValue
{
    [JsonProperty("$type", Required = Required.Always)]
    string Type { get; }

    object Value { get; }
}

public interface ISummaryAttributeValuePrincipal : ISummaryAttributeValue
{
    string Id { get; set; }
    
    string DisplayName { get; set; }
    
    string Description { get; set; }

    string Email { get; set; }
}

/*
 * Display modes of an item list, written to JSON as member names such as "Grid".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace cyroRel.Web.Domain.DTO;

[JsonConverter(typeof(StringEnumConverter))]
public enum ListViewMode
{
    Thumbnails,
    List,
    Grid,
    Map,
    Calendar,
    // members cyroRel.Web.EnterpriseServices (065) names (SearchExtensions)
    Change,
    Details,
    Explore
}

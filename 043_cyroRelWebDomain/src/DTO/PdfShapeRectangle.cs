using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace cyroRel.Web.Domain.DTO;

/// <summary>
/// A rectangle drawn on a PDF page. Its geometry is the client's own: every member besides "$type"
/// is kept as sent and written back unchanged.
/// </summary>
public class PdfShapeRectangle : IPdfShape
{
    [JsonProperty("$type")]
    [JsonConverter(typeof(StringEnumConverter), true)]
    public PdfShapeType Type => PdfShapeType.Rectangle;

    [JsonExtensionData]
    public IDictionary<string, JToken> Data { get; set; } = new Dictionary<string, JToken>();
}

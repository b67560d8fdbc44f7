using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace cyroRel.WF.Abstractions.DTO
{
    /// <summary>
    /// The diagnostic information of the WF service (api/Diagnostic/diag). No caller reads a
    /// particular entry, so every value of the report is kept by name.
    /// </summary>
    public class DiagnosticInfoDTO
    {
        [JsonExtensionData]
        public IDictionary<string, JToken> Values { get; set; } = new Dictionary<string, JToken>();
    }
}

using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace cyroRel.Web.Domain.DTO;

/// <summary>A language the web client offers (031 UserController, 043 Cultures and UserSettingsResultDTO).</summary>
[ExcludeFromCodeCoverage]
public class LanguageInfoDTO
{
    /// <summary>Culture name, e.g. "de-AT".</summary>
    public string Code { get; set; }
    public string Name { get; set; }
    /// <summary>Region shown after the name; null for a neutral culture.</summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Region { get; set; }
}

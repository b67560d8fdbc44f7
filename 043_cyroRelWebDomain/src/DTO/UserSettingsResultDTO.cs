/*
 * Data for a user settings view: all languages, two identity links left out of the JSON when null,
 * and the current settings.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using cyroRel.Web.Common.Config;
using Newtonsoft.Json;

namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class UserSettingsResultDTO
{
    public IEnumerable<LanguageInfoDTO> AllLanguages { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string IdentityChangePasswordUri { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Identity2FaUri { get; set; }

    /// <summary>
    /// Starts as an empty UserSettingsDTO, so Current is null only when set to null.
    /// </summary>
    public UserSettingsDTO Current { get; set; } = new();
}

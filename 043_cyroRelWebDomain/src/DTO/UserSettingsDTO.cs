using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.DTO;

/// <summary>The settings a user may change in the web client.</summary>
[ExcludeFromCodeCoverage]
public class UserSettingsDTO
{
    public string Language { get; set; }
}

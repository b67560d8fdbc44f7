using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace cyroRel.Web.Domain.DTO;

/// <summary>
/// Temporary DTO class to use in the send notification service.
/// </summary>
[ExcludeFromCodeCoverage]
public class UserEmailInfoDTO
{
    /// <summary>
    /// User name.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// User email address.
    /// </summary>
    public string Email { get; set; }

    /// <summary>
    /// User id.
    /// </summary>
    public int Id { get; set; }
}

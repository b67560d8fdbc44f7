using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace cyroRel.Web.Domain.DTO;

/// <summary>
/// Request subscription information.
/// </summary>
[ExcludeFromCodeCoverage]
public class SubscribeRequestDTO : IItemUri
{
    /// <inheritdoc />
    public string ItemUri { get; set; }

    /// <summary>
    /// Search template name.
    /// </summary>
    public string Name { get; set; }
}

/// <summary>
/// Response with subscription information.
/// </summary>
[ExcludeFromCodeCoverage]
public class SubscribeResponseDTO
{
    /// <summary>
    /// Search template identifier.
    /// </summary>
    public int id { get; set; }

    /// <summary>
    /// Search template name.
    /// </summary>
    public string name { get; set; }

    /// <summary>
    /// Path to the item with configured notification settings.
    /// </summary>
    public string itemUri { get; set; }
}

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace cyroRel.Web.Domain.DTO;

/// <summary>
/// File tree data transfer object.
/// </summary>
[ExcludeFromCodeCoverage]
public class TreeDTO
{
    /// <summary>
    /// A value indicating whether the nodes are root nodes.
    /// </summary>
    public bool IsRoot { get; set; }

    /// <summary>
    /// A value indicating whether nodes are browsable from the JavaScript.
    /// </summary>
    public bool IsBrowsable { get; set; }

    /// <summary>
    /// Items.
    /// </summary>
    public IEnumerable<TreeItemDTO> Items { get; set; } = new List<TreeItemDTO>();

    /// <summary>
    /// Total items count.
    /// </summary>
    public int TotalCount { get; set; }

    /// <summary>
    /// Current page.
    /// </summary>
    public int Page { get; set; }

    /// <summary>
    /// Items per page.
    /// </summary>
    public int PageSize { get; set; } = 20;
}

/// <summary>
/// Tree item DTO.
/// </summary>
[ExcludeFromCodeCoverage]
public class TreeItemDTO : IFolderCustomIcon, IItemUri
{
    /// <summary>
    /// An identifier of the item.
    /// </summary>
    public string Id { get; set; }

    /// <summary>
    /// Item web dav name.
    /// </summary>
    public string WebDavName { get; set; }

    /// <summary>
    /// A value indicating whether the node has children.
    /// </summary>
    public bool HasChildren { get; set; }

    /// <summary>
    /// Resource type.
    /// </summary>
    public ElementTypeDTO ElementType { get; set; }

    /// <inheritdoc />
    public string ItemUri { get; set; }

    /// <summary>
    /// Breadcrumbs information (URI without storage identifier).
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Bc { get; set; }

    /// <inheritdoc />
    public string Icon { get; set; }

    /// <inheritdoc />
    public string Color { get; set; }
}

/*
 * Interfaces for items that carry a custom icon and color. Each variant adds the detail an item
 * kind needs to pick its icon: a file extension, an element type or a site type. Null values are
 * left out of the JSON.
 */
using Newtonsoft.Json;

namespace cyroRel.Web.Domain.DTO;

public interface ICustomIcon
{
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    string Icon { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    string Color { get; set; }
}

public interface IDocumentCustomIcon : ICustomIcon
{
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    string Ext { get; set; }
}

public interface IFolderCustomIcon : ICustomIcon
{
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    ElementTypeDTO ElementType { get; set; }
}

/// <summary>
/// ElementType is nullable here, unlike on IFolderCustomIcon, so NullValueHandling.Ignore can
/// actually drop it.
/// </summary>
public interface ISearchResultCustomIcon : IDocumentCustomIcon, ICustomIcon
{
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    ElementTypeDTO? ElementType { get; set; }
}

public interface ISiteCustomIcon : ICustomIcon
{
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    HierarchySiteTypeDTO SiteType { get; set; }
}

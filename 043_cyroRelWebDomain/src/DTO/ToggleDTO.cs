using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace cyroRel.Web.Domain.DTO;

/// <summary>
/// Toggle DTO.
/// </summary>
[ExcludeFromCodeCoverage]
public class ToggleDTO
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ToggleDTO"/> class.
    /// </summary>
    /// <param name="name">Toggle name.</param>
    public ToggleDTO(string name)
    {
        // Name has [JsonIgnore], so it is never sent to the client and serves only on the server
        // side.
        Name = name;
    }

    /// <summary>
    /// Toggle name.
    /// </summary>
    [JsonIgnore]
    public string Name { get; }

    /// <summary>
    /// A value indicating whether more than one view is allowed to be visible at the same time.
    /// </summary>
    public bool IsMultiple { get; set; }

    /// <summary>
    /// Toggle items.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public IEnumerable<ToggleItemDTO> Toggles { get; set; }
}

/// <summary>
/// Toggle item DTO.
/// </summary>
[ExcludeFromCodeCoverage]
public class ToggleItemDTO
{
    /// <summary>
    /// Toggle value (string is used for unification).
    /// </summary>
    public string Value { get; set; }

    /// <summary>
    /// Toggle display text (can be a key for localized value, for example <c>$test:resources.hello</c>).
    /// </summary>
    public string Text { get; set; }

    /// <summary>
    /// Toggle icon (can be defined as CSS class name.
    /// </summary>
    public string Icon { get; set; }

    /// <summary>
    /// A value indicating whether view is set to visibile state initially.
    /// </summary>
    public bool IsSelected { get; set; }

    /// <summary>
    /// A value indicating whether the toggle should be hidden.
    /// Hidden views are not removed from the browser readonly views and may be shown programmatically.
    /// </summary>
    public bool IsHidden { get; set; }

    /// <summary>
    /// A value indicating whether the toggle view should be disabled.
    /// The view is rendered in the browser and can be shown even if <see cref="IsHidden"/> is <c>true</c>.
    /// </summary>
    public bool IsDisabled { get; set; }
}

/// <summary>
/// Default toggles that follow predefined logic between components.
/// </summary>
[ExcludeFromCodeCoverage]
public static class DefaultToggles
{
    /// <summary>
    /// Gets the home toggle.
    /// </summary>
    /// <remarks>
    /// If <see cref="ToggleDTO.IsMultiple"/> is true, the <see cref="ToggleItemDTO.Value"/> must contain a boolean value.
    /// </remarks>
    public static ToggleDTO Home => new("home")
    {
        Toggles = new List<ToggleItemDTO>
        {
            new ToggleItemDTO { Value = "action", Text = "$home:toggles.action", Icon = "fa-solid fa-thumbtack", IsSelected = true },
            new ToggleItemDTO { Value = "fav", Text = "$home:toggles.fav", Icon = "fa-regular fa-star" },
            new ToggleItemDTO { Value = "rec", Text = "$home:toggles.rec", Icon = "fa-solid fa-clock-rotate-left" }
        }
    };

    /// <summary>
    /// Gets the folder toggle DTO.
    /// </summary>
    public static ToggleDTO Folder => new("folder")
    {
        IsMultiple = true,
        Toggles = new List<ToggleItemDTO>
        {
            new ToggleItemDTO { Value = "tree", Text = "$folder:toggles.tree", Icon = "fa-solid fa-sitemap", IsSelected = true },
            new ToggleItemDTO { Value = "form", Text = "$folder:toggles.form", Icon = "fa-regular fa-pen-to-square", IsSelected = true },
            new ToggleItemDTO { Value = "doclist", Text = "$folder:toggles.doclist", Icon = "fa-solid fa-list", IsSelected = true }
        }
    };

    /// <summary>
    /// Gets the document toggle DTO.
    /// </summary>
    public static ToggleDTO Document => new("document")
    {
        IsMultiple = true,
        Toggles = new List<ToggleItemDTO>
        {
            new ToggleItemDTO { Value = "viewer", Icon = "fa-regular fa-file", Text = "$document:toggles.viewer", IsSelected = true },
            new ToggleItemDTO { Value = "form", Text = "$document:toggles.form", Icon = "fa-regular fa-pen-to-square", IsSelected = true },
            new ToggleItemDTO { Value = "act", Text = "$document:toggles.act", Icon = "fa-solid fa-clock-rotate-left", IsSelected = true }
        }
    };

    /// <summary>
    /// Gets the document toggle DTO for the flat A-U mode.
    /// </summary>
    public static ToggleDTO DocumentInFlatAU => new("document")
    {
        IsMultiple = true,
        Toggles = new List<ToggleItemDTO>
        {
            new ToggleItemDTO { Value = "viewer", Icon = "fa-regular fa-file", Text = "$document:toggles.viewer", IsSelected = true, IsDisabled = true },
            new ToggleItemDTO { Value = "form", Text = "$document:toggles.form", Icon = "fa-regular fa-pen-to-square", IsHidden = true },
            new ToggleItemDTO { Value = "act", Text = "$document:toggles.act", Icon = "fa-solid fa-clock-rotate-left", IsHidden = true }
        }
    };
}

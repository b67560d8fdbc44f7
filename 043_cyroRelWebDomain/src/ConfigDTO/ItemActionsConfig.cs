/*
 * Models the item action panel. ItemActionsConfig holds a Replace flag, a list of categories and a
 * list of actions, both starting empty, and each ItemActionConfig names its category through the
 * Category string. Every level implements Clone so the whole tree can be copied before changes,
 * with lists passed through the Clone extension and null lists kept null.
 */
using System.Collections.Generic;

using cyroRel.Web.Domain.Extensions;

using Newtonsoft.Json;

namespace cyroRel.Web.Domain.ConfigDTO
{
  public class ItemActionsConfig : ICloneable<ItemActionsConfig>
  {
    public bool Replace { get; set; } = false;

    public ItemActionsConfig Clone()
    {
      return new ItemActionsConfig
      {
        Replace = Replace,
        Categories = Categories?.Clone(),
        Actions = Actions?.Clone()
      };
    }

    public IList<ItemActionCategoryConfig> Categories { get; set; } = new List<ItemActionCategoryConfig>();

    public IList<ItemActionConfig> Actions { get; set; } = new List<ItemActionConfig>();
  }

  public class ItemActionCategoryConfig : ConfigBase, ICloneable<ItemActionCategoryConfig>
  {
    public bool RenderHeader { get; set; } = true;

    public bool Expanded { get; set; } = true;

    /// <summary>
    /// Copies RenderHeader and Expanded plus every ConfigBase property; Title and Description go
    /// through the LocalizedConfig copy constructor.
    /// </summary>
    public ItemActionCategoryConfig Clone()
    {
      return new ItemActionCategoryConfig
      {
        RenderHeader = RenderHeader,
        Expanded = Expanded,
        FormatIds = FormatIds?.Clone(),
        Groups = Groups?.Clone(),
        Desc = Desc,
        Name = Name,
        Icon = Icon,
        Id = Id,
        Order = Order,
        Visible = Visible,
        ItemUriRegex = ItemUriRegex,
        ShouldBeVisible = ShouldBeVisible?.Clone(),
        Views = Views?.Clone(),
        Title = Title != null ? new LocalizedConfig(Title) : null,
        Description = Description != null ? new LocalizedConfig(Description) : null
      };
    }

    #region Members from Object

    public override string ToString()
    {
      return $"[{nameof(ItemActionCategoryConfig)}] id='{Id}'";
    }

    #endregion
  }

  public class ItemActionConfig : ConfigBase, ICommandAction, ICloneable<ItemActionConfig>
  {
    /// <summary>
    /// Category and View are omitted from JSON when null.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string Category { get; set; }

    /// <summary>
    /// View is a free-form dictionary; Clone copies it with DeepCopyDictionary rather than the list
    /// Clone extension.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public IDictionary<string, object> View { get; set; }

    public CommandActionPropsDTO CommandAction { get; set; }

    /// <summary>
    /// Uses the same fields as the category clone, minus RenderHeader and Expanded, plus Category,
    /// View and CommandAction. CommandAction uses its own Clone and stays null if unset.
    /// </summary>
    public ItemActionConfig Clone()
    {
      return new ItemActionConfig
      {
        Category = Category,
        View = View?.DeepCopyDictionary(),
        CommandAction = CommandAction?.Clone(),
        Desc = Desc,
        FormatIds = FormatIds?.Clone(),
        Groups = Groups?.Clone(),
        Name = Name,
        Icon = Icon,
        Id = Id,
        Order = Order,
        Visible = Visible,
        ItemUriRegex = ItemUriRegex,
        ShouldBeVisible = ShouldBeVisible?.Clone(),
        Views = Views?.Clone(),
        Title = Title != null ? new LocalizedConfig(Title) : null,
        Description = Description != null ? new LocalizedConfig(Description) : null
      };
    }

    #region Members from Object

    public override string ToString()
    {
      return $"[{nameof(ItemActionConfig)}] id='{Id}'";
    }

    #endregion
  }
}

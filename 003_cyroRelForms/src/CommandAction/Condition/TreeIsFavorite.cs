/*
 * Command condition that decides visibility by whether the active tree node lies in the favorites
 * or favorite-searches tree. IsInFavoritesTree finds this by walking up parent nodes to the root
 * and checking the root's ItemURI.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Forms.Services;
using Prism.Events;
using System;

namespace cyroRel.Forms.CommandAction.Condition;

[System.ComponentModel.Composition.Export(typeof(ICommandCondition))]
[System.ComponentModel.Composition.ExportMetadata("Name", "TreeIsFavorite")]
[System.ComponentModel.Composition.ExportMetadata("Description", "Hides item if belonging to Favorites tree.")]
public class TreeIsFavorite : ICommandCondition
{
  public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
  {
  }

  /// <summary>
  /// A parameter of TRUE, in any case, shows the command only inside those trees; any other value
  /// shows it only outside them.
  /// </summary>
  public bool ShouldBeVisible(string conditionParam)
  {
    var favoriteTree = IsInFavoritesTree();
    if (conditionParam.ToUpperInvariant().Equals("TRUE"))
      return favoriteTree;
    return !favoriteTree;
  }

  public static bool IsInFavoritesTree()
  {
    // With no active node the result is false, so a TRUE condition hides the command and any other
    // value shows it.
    var node = UIStateService.Instance.ActiveTreeNode;
    if (node == null)
      return false;

    while (node.ParentNode != null) node = node.ParentNode;

    return node.Item.ItemURI.Equals("favorites", StringComparison.InvariantCultureIgnoreCase) ||
           node.Item.ItemURI.Equals("favoritesearches", StringComparison.InvariantCultureIgnoreCase);
  }
}

/*
 * The same selection checks as ICommandHelper, but each one reads the selection from the command
 * argument, with plural forms for several selected elements.
 */
using cyroRel.Common;
using Nornenia.Unify.Common;
using System;

namespace cyroRel.API.Plugins.CommandHelpers
{
  /// <summary>
  /// This Obsolete attribute has no error flag, so each use only warns at compile time.
  /// </summary>
  [Obsolete("WIP: Not ready to use!")]
  public interface ICommandHelperWithArgument
  {
    (bool, HierarchyElement) IsValidFolder(object argument);
    bool IsValidFolderItemUri(object argument);
    /// <summary>
    /// This overload takes an already resolved HierarchyElement instead of the raw argument.
    /// </summary>
    bool IsValidFolderItemUri(HierarchyElement selected);
    bool HasValidFolderItemUris(object argument);
    bool IsValidStringFolderItemUri(object argument);
    HierarchySiteType SelectedHierarchySiteType(object argument);
    HierarchySiteType SelectedHierarchySiteTypes(object argument);
    LazyHierarchyElement SelectedHierarchyElement(object argument);
    LazyHierarchyElement[] SelectedHierarchyElements(object argument);
    string SelectedHierarchyElementStringItemUri(object argument);
    bool UseMultipleElements(object argument); 
  }
}

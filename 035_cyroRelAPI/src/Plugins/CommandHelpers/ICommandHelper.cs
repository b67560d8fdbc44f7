/*
 * Parameterless checks and accessors for the selected hierarchy element, its item URI and its site
 * type.
 */
using cyroRel.Common;
using Nornenia.Unify.Common;
using System;

namespace cyroRel.API.Plugins.CommandHelpers
{
  /// <summary>
  /// This Obsolete attribute has no error flag, so each use gives a compiler warning, not an error.
  /// </summary>
  [Obsolete("WIP: Not ready to use!")]
  public interface ICommandHelper
  {
    bool IsValidFolderItemUri();
    (bool IsFolder, HierarchyElement) IsValidFolder();
    bool IsValidStringFolderItemUri();
    HierarchySiteType SelectedHierarchySiteType { get; }
    LazyHierarchyElement SelectedHierarchyElement { get; }
    string SelectedHierarchyElementStringItemUri { get; }
  }
}

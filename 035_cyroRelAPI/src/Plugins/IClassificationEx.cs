/*
 * Synchronous before-save and after-save classification hooks, generic over HierarchyItem
 * subtypes, that take the ItemOperation being saved.
 */
using cyroRel.API.Plugins.Classification.ExtraAttributes;
using Nornenia.Unify.Common;

namespace cyroRel.API.Plugins
{

  /// <summary>
  /// The error flag is true, so any reference to this interface fails compilation;
  /// IClassificationExAsync has the same hooks returning tasks.
  /// </summary>
  [System.Obsolete("Use IClassificationExAsync instead for better async support", true)]
  public interface IClassificationEx
  {
    [System.Obsolete("Use IClassificationExAsync instead for better async support")]
    T BeforeSaveClassification<T>(T hierarchyItem, ItemOperation operation) where T : HierarchyItem;
    [System.Obsolete("Use IClassificationExAsync instead for better async support")]
    void AfterSaveClassification<T>(T hierarchyItem, ItemOperation operation) where T : HierarchyItem;
  }
}
